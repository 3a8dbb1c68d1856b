using System;

public class Board
{
    private string x;
    private string y;
    private int color; 
    public Board(int x,int y){
        switch (x){
            case 0:
                this.x = "a";
                break;
            case 1:
                this.x = "b";
                break;
            case 2:
                this.x = "c";
                break;
            case 3:
                this.x = "d";
                break;
            case 4:
                this.x = "e";
                break;
            case 5:
                this.x = "f";
                break;
            case 6:
                this.x = "g";
                break;
            case 7:
                this.x = "h";
                break;
        }
        this.y = Convert.ToString(y + 1);
    }
    public void setColor(int color){
        this.color = color;
    }

    public int getColor(){
        return color;
    }
    public string getBoard(){
        return x + y;
    }
}
