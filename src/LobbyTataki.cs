using System;
using System.Text;
using System.Drawing;
using System.Threading;
using System.Runtime.InteropServices;
public class LobbyTataki{
    //エディタを准備するImport *.dll
    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    public static extern IntPtr GetWindowDC(IntPtr hWnd);
    [DllImport("USER32.dll", CharSet = CharSet.Auto)]
    //メッセージ送信
    //SendMessageのインポート
    //SendMessage(hWnd,Message,パラメータ1、パラメータ２),実際送信
    //エディタを準備するImport 終了
    static extern int SendMessage(IntPtr hWnd, int msg, IntPtr wp, IntPtr lp);
    [DllImport("USER32.dll", CharSet = CharSet.Auto)]
    //機能キー送信メッセージ
    static extern int PostMessage(IntPtr hWnd, int msg, IntPtr wp, IntPtr lp);
    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    //ウィンドウハンドルを得る
    static extern IntPtr WindowFromPoint(System.Drawing.Point p);

    //定数　　（必要に応じて続きを定義する）
    public const int WM_LBUTTONDOWN   = 0x0201;
    public const int WM_LBUTTONUP     = 0x0202;
    public const int WM_LBUTTONDBLCLK = 0x0203;
    public const int WM_CLOSE = 0x0010;
    public const int WM_KEYDOWN = 0x0100;
    public const int WM_KEYUP = 0x0101;
    public const int VK_RETURN = 0x0D;
    //=============パターンを作る時は座標変換が必要==========
    [DllImport("USER32.DLL", CharSet = CharSet.Auto)]
    //座標を変換するためのインポート
    public static extern bool ClientToScreen(IntPtr hWnd, ref System.Drawing.Point lpPoint);
    //押すための座標
    private IntPtr robbyButtonHwnd;
    private IntPtr refreshButtonHwnd;

    private System.Threading.Thread threadB;
    private int tatakiSwitch = 0;

    private IntPtr hanHwnd;
    private IntPtr hanHDC;
    private string robbyText;
    [DllImport("User32.dll")]
    static extern IntPtr FindWindow(string lpszClass, string lpszWindow);    
    [DllImport("user32.dll")]
    private static extern int GetWindowText(IntPtr hWnd, StringBuilder lpStr, int nMaxCount);

    //エディタを準備する
    //色にアクセスするメソッド、カラーがゲット
    [DllImport("gdi32.dll", CharSet = CharSet.Auto)]
    public static extern int GetPixel(IntPtr hdc, int x, int y);
    [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDc);
    //メッセージを送る関数
        private static IntPtr MakeLParam(int LoWord, int HiWord)
        {
            return (IntPtr)((HiWord << 16) | (LoWord & 0xffff));
        }
    //引数にハンドルを渡す
    public void tataki(IntPtr hanHwnd, string robbyText){   
    //引数を代入
        this.robbyText = robbyText;
        this.hanHwnd = hanHwnd;

        //ローカル変数用意
        System.Drawing.Point ppointA;
        tatakiSwitch = 1;
        ppointA = new System.Drawing.Point();

        //ロビーボタンのハンドルを取得する
        ppointA.X = 350;
        ppointA.Y = 170;
        ClientToScreen(this.hanHwnd, ref ppointA);
        robbyButtonHwnd = WindowFromPoint(ppointA);
        //再接続ボタンのハンドルを取得する
        ppointA.X = 510;
        ppointA.Y = 135;
        ClientToScreen(this.hanHwnd, ref ppointA);
        refreshButtonHwnd = WindowFromPoint(ppointA);      

        //スレッド作成、起動
        threadB = new System.Threading.Thread(new System.Threading.ThreadStart(startTataki));	
	    threadB.Start();

    }

    //メッセージ発信スタート
    public void startTataki(){
        while (tatakiSwitch == 1){
            //既に最新情報になっている場合、このループで終了
            //DCを取得する
            hanHDC = GetWindowDC(hanHwnd);
            IntPtr intPtrA;
            Color pixcelColorA;
            int incA = GetPixel(hanHDC, 500, 135);
            pixcelColorA = System.Drawing.Color.FromArgb(incA);
            ReleaseDC(hanHwnd, hanHDC);
            //判定
            if (pixcelColorA.R == 239 && pixcelColorA.G == 239 && pixcelColorA.B == 239)
            {
                tatakiSwitch = 0;
            }
            SendMessage(refreshButtonHwnd, WM_LBUTTONDOWN, IntPtr.Zero, IntPtr.Zero);
            SendMessage(refreshButtonHwnd, WM_LBUTTONUP, IntPtr.Zero, IntPtr.Zero);
            Thread.Sleep(500);
            //ロビー選択画面表示
            int robbyNo = 0;
            switch (robbyText){
                case "ロビー１":
                    robbyNo = 0;
                    break;
                case "ロビー２":
                    robbyNo = 1;
                    break;
                case "ロビー３":
                    robbyNo = 2;
                    break;
                case "ロビー４":
                    robbyNo = 3;
                    break;
                case "ロビー５":
                    robbyNo = 4;
                    break;
                case "ロビー６":
                    robbyNo = 5;
                    break;
                case "ロビー７":
                    robbyNo = 6;
                    break;
                default:
                    robbyNo = 0;
                    break;

            }
            PostMessage(robbyButtonHwnd, WM_LBUTTONDOWN, IntPtr.Zero, MakeLParam(160, 15 + (30 * robbyNo)));
            PostMessage(robbyButtonHwnd, WM_LBUTTONUP, IntPtr.Zero, MakeLParam(160, 15 + (30 * robbyNo)));
            Thread.Sleep(1000);
            intPtrA = FindWindow("#32770", "");
            //再接続を表示させる
            PostMessage(intPtrA, WM_KEYDOWN, (IntPtr)VK_RETURN, IntPtr.Zero);
            PostMessage(intPtrA, WM_KEYUP, (IntPtr)VK_RETURN, IntPtr.Zero);
            Thread.Sleep(1000);
        }
    }
    //連打機指令用stop
    public void stopTataki()
    {
        tatakiSwitch = 0;
    }
}
