// ハンゲーム オセロのクライアントの代わり (stand-in for the Hangame Othello client).
// きふとりくんが読む点だけを持つ窓: ロビー画面 (再接続ボタンとロビーの一覧) と対局画面 (盤と対局者パネル)。
// 盤は左クリックで手番の石を置き、右クリックでパスする。ほかのルールはない。終局ボタンで初期配置に戻る。
using System;
using System.Drawing;
using System.Windows.Forms;

public class HangameOthello : Form
{
    private Panel lobby = new Panel();
    private Panel game = new Panel();
    private ListBox lobbyList = new ListBox();
    private Panel board = new Panel();
    private Label lobbyName = new Label();
    private int[,] discs = new int[8, 8]; // 0 空き 1 黒 2 白
    private int turn = 1;
    private Brush white = new SolidBrush(Color.FromArgb(200, 200, 200));

    public HangameOthello()
    {
        Text = "オセロ";
        FormBorderStyle = FormBorderStyle.None;
        StartPosition = FormStartPosition.Manual;
        Location = new Point(480, 0);
        ClientSize = new Size(800, 600);

        lobby.SetBounds(0, 0, 800, 600);
        lobby.BackColor = Color.White;
        Button reconnect = new Button();
        reconnect.Text = "再接続";
        reconnect.SetBounds(505, 120, 90, 30);
        reconnect.Click += delegate { loadLobbies(); };
        lobbyList.SetBounds(190, 155, 220, 210);
        lobbyList.BorderStyle = BorderStyle.None;
        lobbyList.DrawMode = DrawMode.OwnerDrawFixed;
        lobbyList.ItemHeight = 30;
        lobbyList.DrawItem += delegate(object s, DrawItemEventArgs e) {
            e.DrawBackground();
            if (e.Index >= 0)
                TextRenderer.DrawText(e.Graphics, (string)lobbyList.Items[e.Index], Font, e.Bounds, e.ForeColor, TextFormatFlags.VerticalCenter);
        };
        lobbyList.SelectedIndexChanged += delegate { if (lobbyList.SelectedIndex >= 0) enterLobby((string)lobbyList.SelectedItem); };
        loadLobbies();
        lobby.Controls.Add(reconnect);
        lobby.Controls.Add(lobbyList);

        game.SetBounds(0, 0, 800, 600);
        game.BackColor = Color.FromArgb(40, 40, 90);
        game.Visible = false;
        Panel side = new Panel();
        side.SetBounds(490, 0, 310, 600);
        side.BackColor = Color.FromArgb(239, 239, 239);
        Panel box = new Panel();
        box.SetBounds(90, 35, 40, 30); // (600,50) を囲む
        box.BackColor = Color.FromArgb(210, 199, 186);
        side.Controls.Add(box);
        side.Controls.Add(player("プレイヤー１", 120));
        side.Controls.Add(player("プレイヤー２", 388));
        Button end = new Button();
        end.Text = "終局";
        end.SetBounds(110, 290, 90, 30);
        end.Click += delegate { startPosition(); };
        side.Controls.Add(end);
        lobbyName.SetBounds(160, 35, 140, 30);
        side.Controls.Add(lobbyName);
        board.SetBounds(50, 130, 400, 400);
        board.Paint += paintBoard;
        board.MouseDown += clickBoard;
        game.Controls.Add(board);
        game.Controls.Add(side);

        Controls.Add(lobby);
        Controls.Add(game);
        startPosition();
    }

    private Label player(string name, int y)
    {
        Label l = new Label();
        l.Text = name;
        l.SetBounds(20, y, 70, 160);
        l.BackColor = Color.White;
        l.BorderStyle = BorderStyle.FixedSingle;
        return l;
    }

    private void loadLobbies()
    {
        lobbyList.Items.Clear();
        for (int n = 1; n <= 7; n++)
            lobbyList.Items.Add("ロビー" + (char)('０' + n));
    }

    private void enterLobby(string name)
    {
        lobbyName.Text = name;
        lobby.Visible = false;
        game.Visible = true;
        Console.WriteLine(name);
    }

    private void startPosition()
    {
        discs = new int[8, 8];
        discs[3, 3] = discs[4, 4] = 2;
        discs[4, 3] = discs[3, 4] = 1;
        turn = 1;
        board.Invalidate();
    }

    private void paintBoard(object sender, PaintEventArgs e)
    {
        e.Graphics.Clear(Color.FromArgb(20, 100, 60));
        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                e.Graphics.DrawRectangle(Pens.Black, 50 * i, 50 * j, 50, 50);
                if (discs[i, j] != 0)
                    e.Graphics.FillEllipse(discs[i, j] == 1 ? Brushes.Black : white, 50 * i + 5, 50 * j + 5, 40, 40);
            }
        }
    }

    private void clickBoard(object sender, MouseEventArgs e)
    {
        int i = e.X / 50, j = e.Y / 50;
        if (e.Button == MouseButtons.Left && i < 8 && j < 8 && discs[i, j] == 0)
            discs[i, j] = turn;
        else if (e.Button != MouseButtons.Right)
            return;
        turn = 3 - turn;
        board.Invalidate();
    }

    [STAThread]
    static void Main()
    {
        Application.Run(new HangameOthello());
    }
}
