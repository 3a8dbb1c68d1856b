/*
 * Polls the foreground window until its title is exactly "オセロ", then samples fixed pixels of that
 * window from a background thread every 100 ms. Each newly colored square becomes move text
 * appended to the current-record box. When a sampled pixel or a reference pixel matches given
 * values, the record is saved as a Shift_JIS HTML page with two screenshot strips in a new
 * numbered folder, and the board state is reset. The worker reaches controls only through Invoke,
 * using the callBack delegates. The other handlers list, preview, open, copy and delete saved
 * record folders, and pass lobby commands to LobbyTataki.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Diagnostics;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Text;
using System.Media;
using System.Threading;

namespace きふとりくん
{
	/// <summary>
	/// Form1 の概要の説明です。
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		//画面ビットコピー用定数
		private const int SRCCOPY = 0xcc0020;
        //カレントウィンドウのハンドルを取得用
        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();
        //指定したハンドルのウィンドウにキャプションがあればそれを取得
        [DllImport("user32.dll")]
        private static extern int GetWindowText(IntPtr hWnd, System.Text.StringBuilder lpStr, int nMaxCount);
        //指定したウィンドウのデバイスコンテキストを取得
        [DllImport("user32.dll")]
        public static extern IntPtr GetWindowDC(IntPtr hWnd);
        //指定したウィンドウを使って、座標を変換
        [DllImport("user32.dll")]
        private static extern bool ScreenToClient(IntPtr hWnd, ref Point lpPoint);
        //指定したデバイスコンテキストの特定の座標にある実際のピクセルの色を取得
        [DllImport("gdi32.dll")]
        public static extern int GetPixel(IntPtr hdc, int x, int y); 
        //デバイスコンテキストを解放
        [DllImport("user32.dll")]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDc); 
        //デバイスコンテキスト間でピクセル矩形を転送
        [DllImport("gdi32.dll")]
        private static extern int BitBlt(IntPtr hDestDC, int x, int y, int nWidth, int nHeight, IntPtr hSrcDC, int xSrc, int ySrc, int dwRop);
        //指定したウィンドウ内 (より正確にはそのクライアント エリア内) の点の、画面上におけるスクリーン座標に変換
        [DllImport("USER32.DLL")]
        public static extern bool ClientToScreen(IntPtr hWnd, ref Point lpPoint); 
        //デバイスでのウィンドウの位置とサイズを返す
        [DllImport("User32.Dll")]
        static extern int GetWindowRect(IntPtr hWnd, out RECT rect);
        /// <summary>
        /// Mirrors the Win32 RECT that GetWindowRect fills. The sequential layout maps the fields
        /// to native memory, so their order left, top, right, bottom must stay as it is.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// A 70×160 strip captured at client point (510,120) of the game window. makeKifu saves it
		/// as 1.png, and copyScreen crops it for the previews.
		/// </summary>
		private Image upBmp = new Bitmap(70, 160);
		/// <summary>
		/// The matching 70×160 strip captured at client point (510,388), saved as 2.png.
		/// </summary>
		private Image downBmp = new Bitmap(70, 160);
		/// <summary>
		/// Stays empty until makeKifu saves a record; btnOpenNowKifu_Click uses the empty value to
		/// refuse opening.
		/// </summary>
		private string fileName = "";
        private string dirName = "";
        private LobbyTataki lb = new LobbyTataki();
        //ハンゲームウインドウのハンドルとデバイスコンテキスト
        private IntPtr hanHwnd, hanHDC;
        //スレッドA定義
        private Thread threadA;
        //最後に盤面に置かれた色
        private int lastPutColor;
        //初期配置に自分のスタート位置以外に駒が置かれていたらオセロゲーム開始
        private int startGameFlg = 0; //０なら終了１なら開始
        /// <summary>
        /// The relative path resolves against the current working directory. button8 and button9
        /// replace this object, but makeKifu always writes under the literal relative "棋譜".
        /// </summary>
        private DirectoryInfo hDirInfo = new DirectoryInfo("棋譜");
        private TextBox txt_mainKifu;
        private Label label4;
        public Button btnCopyNowKifu;
        private Button btnOpenNowKifu;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem 棋譜フォルダを開くToolStripMenuItem;
        private ToolStripMenuItem 棋譜フォルダを開くToolStripMenuItem1;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private ToolStripMenuItem ロビーたたきToolStripMenuItem;
        private ToolStripMenuItem ロビーたたき停止ToolStripMenuItem;
        private PictureBox pictureBox1;
        private PictureBox pictureBox2;
        private PictureBox pictureBox3;
        private PictureBox pictureBox4;
        private PictureBox pictureBox5;
        private PictureBox pictureBox6;
        private PictureBox pictureBox7;
        private PictureBox pictureBox8;
        private Label label1;
        private TextBox txt_kakoKifu;
        private Button btnCopyLastKifu;
        private Label label2;
        private Label label3;
        private Button button5;
        private Button btnOpenLastKifu;
        private Label label5;
        private Button btn_skjo;
        private Label label6;
        private FolderBrowserDialog folderBrowserDialog1;
        private Button button8;
        private Button button9;
        private Label label7;
        private TextBox txtkakoDir;
        private CheckedListBox listBox1;
        private ComboBox comboRobby;
        private Label label8;
        private TextBox txtStates;
        private Label label9;
        /// <summary>
        /// 0 while the form is full height and 1 while it is collapsed; button5_Click toggles it.
        /// </summary>
        private int formSizeFlg = 0;//フォームサイズ変更用フラグ
        //スレッド化されたメソッドが代入したデリゲート用メソッド
        private delegate void callBackCopyScreen();
        private delegate void callBackGetKifu(string kifu,int color);
        private delegate void callBackUpDateList();
        /// <summary>
        /// 初期コンストラクタ
        /// </summary>
        public Form1()
		{
			//
			// Windows Form デザイナ サポートに必要です
			//
			InitializeComponent();
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。 
		/// このメソッドの内容をコード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.txt_mainKifu = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.btnCopyNowKifu = new System.Windows.Forms.Button();
            this.btnOpenNowKifu = new System.Windows.Forms.Button();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.棋譜フォルダを開くToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.棋譜フォルダを開くToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.ロビーたたきToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ロビーたたき停止ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.pictureBox5 = new System.Windows.Forms.PictureBox();
            this.pictureBox6 = new System.Windows.Forms.PictureBox();
            this.pictureBox7 = new System.Windows.Forms.PictureBox();
            this.pictureBox8 = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txt_kakoKifu = new System.Windows.Forms.TextBox();
            this.btnCopyLastKifu = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.button5 = new System.Windows.Forms.Button();
            this.btnOpenLastKifu = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.btn_skjo = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.button8 = new System.Windows.Forms.Button();
            this.button9 = new System.Windows.Forms.Button();
            this.label7 = new System.Windows.Forms.Label();
            this.txtkakoDir = new System.Windows.Forms.TextBox();
            this.listBox1 = new System.Windows.Forms.CheckedListBox();
            this.comboRobby = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.txtStates = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.menuStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox8)).BeginInit();
            this.SuspendLayout();
            // 
            // txt_mainKifu
            // 
            this.txt_mainKifu.BackColor = System.Drawing.SystemColors.Window;
            this.txt_mainKifu.Location = new System.Drawing.Point(92, 62);
            this.txt_mainKifu.Multiline = true;
            this.txt_mainKifu.Name = "txt_mainKifu";
            this.txt_mainKifu.ReadOnly = true;
            this.txt_mainKifu.Size = new System.Drawing.Size(195, 75);
            this.txt_mainKifu.TabIndex = 0;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(90, 47);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(29, 12);
            this.label4.TabIndex = 4;
            this.label4.Text = "棋譜";
            // 
            // btnCopyNowKifu
            // 
            this.btnCopyNowKifu.Location = new System.Drawing.Point(12, 171);
            this.btnCopyNowKifu.Name = "btnCopyNowKifu";
            this.btnCopyNowKifu.Size = new System.Drawing.Size(140, 28);
            this.btnCopyNowKifu.TabIndex = 6;
            this.btnCopyNowKifu.Text = "棋譜コピー（クリップボード）";
            this.btnCopyNowKifu.UseVisualStyleBackColor = true;
            this.btnCopyNowKifu.Click += new System.EventHandler(this.btnCopyNowKifu_Click);
            // 
            // btnOpenNowKifu
            // 
            this.btnOpenNowKifu.Location = new System.Drawing.Point(158, 171);
            this.btnOpenNowKifu.Name = "btnOpenNowKifu";
            this.btnOpenNowKifu.Size = new System.Drawing.Size(100, 28);
            this.btnOpenNowKifu.TabIndex = 7;
            this.btnOpenNowKifu.Text = "棋譜を開く";
            this.btnOpenNowKifu.UseVisualStyleBackColor = true;
            this.btnOpenNowKifu.Click += new System.EventHandler(this.btnOpenNowKifu_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.棋譜フォルダを開くToolStripMenuItem,
            this.ロビーたたきToolStripMenuItem,
            this.ロビーたたき停止ToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(412, 26);
            this.menuStrip1.TabIndex = 8;
            this.menuStrip1.Text = "ロビーたたき停止";
            // 
            // 棋譜フォルダを開くToolStripMenuItem
            // 
            this.棋譜フォルダを開くToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.棋譜フォルダを開くToolStripMenuItem1});
            this.棋譜フォルダを開くToolStripMenuItem.Name = "棋譜フォルダを開くToolStripMenuItem";
            this.棋譜フォルダを開くToolStripMenuItem.Size = new System.Drawing.Size(68, 22);
            this.棋譜フォルダを開くToolStripMenuItem.Text = "ファイル";
            // 
            // 棋譜フォルダを開くToolStripMenuItem1
            // 
            this.棋譜フォルダを開くToolStripMenuItem1.Name = "棋譜フォルダを開くToolStripMenuItem1";
            this.棋譜フォルダを開くToolStripMenuItem1.Size = new System.Drawing.Size(184, 22);
            this.棋譜フォルダを開くToolStripMenuItem1.Text = "棋譜フォルダを開く";
            this.棋譜フォルダを開くToolStripMenuItem1.Click += new System.EventHandler(this.棋譜フォルダを開くToolStripMenuItem1_Click);
            // 
            // ロビーたたきToolStripMenuItem
            // 
            this.ロビーたたきToolStripMenuItem.Name = "ロビーたたきToolStripMenuItem";
            this.ロビーたたきToolStripMenuItem.Size = new System.Drawing.Size(116, 22);
            this.ロビーたたきToolStripMenuItem.Text = "ロビーたたき開始";
            this.ロビーたたきToolStripMenuItem.Click += new System.EventHandler(this.ロビーたたきToolStripMenuItem_Click);
            // 
            // ロビーたたき停止ToolStripMenuItem
            // 
            this.ロビーたたき停止ToolStripMenuItem.Name = "ロビーたたき停止ToolStripMenuItem";
            this.ロビーたたき停止ToolStripMenuItem.Size = new System.Drawing.Size(116, 22);
            this.ロビーたたき停止ToolStripMenuItem.Text = "ロビーたたき停止";
            this.ロビーたたき停止ToolStripMenuItem.Click += new System.EventHandler(this.ロビーたたき停止ToolStripMenuItem_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 395);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(412, 23);
            this.statusStrip1.TabIndex = 9;
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(276, 18);
            this.toolStripStatusLabel1.Text = "ハンゲーム オセロのウインドウを探しています...";
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.SystemColors.WindowText;
            this.pictureBox1.Location = new System.Drawing.Point(12, 58);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(70, 40);
            this.pictureBox1.TabIndex = 10;
            this.pictureBox1.TabStop = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackColor = System.Drawing.SystemColors.WindowText;
            this.pictureBox2.Location = new System.Drawing.Point(12, 125);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(70, 40);
            this.pictureBox2.TabIndex = 11;
            this.pictureBox2.TabStop = false;
            // 
            // pictureBox3
            // 
            this.pictureBox3.BackColor = System.Drawing.SystemColors.WindowText;
            this.pictureBox3.Location = new System.Drawing.Point(12, 37);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(70, 15);
            this.pictureBox3.TabIndex = 12;
            this.pictureBox3.TabStop = false;
            // 
            // pictureBox4
            // 
            this.pictureBox4.BackColor = System.Drawing.SystemColors.WindowText;
            this.pictureBox4.Location = new System.Drawing.Point(12, 104);
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new System.Drawing.Size(70, 15);
            this.pictureBox4.TabIndex = 13;
            this.pictureBox4.TabStop = false;
            // 
            // pictureBox5
            // 
            this.pictureBox5.BackColor = System.Drawing.SystemColors.WindowText;
            this.pictureBox5.Location = new System.Drawing.Point(12, 228);
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.Size = new System.Drawing.Size(70, 15);
            this.pictureBox5.TabIndex = 21;
            this.pictureBox5.TabStop = false;
            // 
            // pictureBox6
            // 
            this.pictureBox6.BackColor = System.Drawing.SystemColors.WindowText;
            this.pictureBox6.Location = new System.Drawing.Point(12, 295);
            this.pictureBox6.Name = "pictureBox6";
            this.pictureBox6.Size = new System.Drawing.Size(70, 15);
            this.pictureBox6.TabIndex = 20;
            this.pictureBox6.TabStop = false;
            // 
            // pictureBox7
            // 
            this.pictureBox7.BackColor = System.Drawing.SystemColors.WindowText;
            this.pictureBox7.Location = new System.Drawing.Point(12, 249);
            this.pictureBox7.Name = "pictureBox7";
            this.pictureBox7.Size = new System.Drawing.Size(70, 40);
            this.pictureBox7.TabIndex = 19;
            this.pictureBox7.TabStop = false;
            // 
            // pictureBox8
            // 
            this.pictureBox8.BackColor = System.Drawing.SystemColors.WindowText;
            this.pictureBox8.Location = new System.Drawing.Point(12, 316);
            this.pictureBox8.Name = "pictureBox8";
            this.pictureBox8.Size = new System.Drawing.Size(70, 40);
            this.pictureBox8.TabIndex = 18;
            this.pictureBox8.TabStop = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(90, 228);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 16;
            this.label1.Text = "過去棋譜";
            // 
            // txt_kakoKifu
            // 
            this.txt_kakoKifu.BackColor = System.Drawing.SystemColors.Window;
            this.txt_kakoKifu.Location = new System.Drawing.Point(92, 243);
            this.txt_kakoKifu.Multiline = true;
            this.txt_kakoKifu.Name = "txt_kakoKifu";
            this.txt_kakoKifu.ReadOnly = true;
            this.txt_kakoKifu.Size = new System.Drawing.Size(195, 75);
            this.txt_kakoKifu.TabIndex = 15;
            // 
            // btnCopyLastKifu
            // 
            this.btnCopyLastKifu.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnCopyLastKifu.Location = new System.Drawing.Point(12, 360);
            this.btnCopyLastKifu.Name = "btnCopyLastKifu";
            this.btnCopyLastKifu.Size = new System.Drawing.Size(140, 28);
            this.btnCopyLastKifu.TabIndex = 23;
            this.btnCopyLastKifu.Text = "棋譜コピー（クリップボード）";
            this.btnCopyLastKifu.UseVisualStyleBackColor = true;
            this.btnCopyLastKifu.Click += new System.EventHandler(this.btnCopyLastKifu_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(149, 228);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(59, 12);
            this.label2.TabIndex = 24;
            this.label2.Text = "対局日時：";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(214, 228);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(0, 12);
            this.label3.TabIndex = 25;
            // 
            // button5
            // 
            this.button5.Location = new System.Drawing.Point(307, 170);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(42, 29);
            this.button5.TabIndex = 26;
            this.button5.Text = "▲";
            this.button5.UseVisualStyleBackColor = true;
            this.button5.Click += new System.EventHandler(this.button5_Click);
            // 
            // btnOpenLastKifu
            // 
            this.btnOpenLastKifu.Location = new System.Drawing.Point(158, 360);
            this.btnOpenLastKifu.Name = "btnOpenLastKifu";
            this.btnOpenLastKifu.Size = new System.Drawing.Size(100, 28);
            this.btnOpenLastKifu.TabIndex = 27;
            this.btnOpenLastKifu.Text = "棋譜を開く";
            this.btnOpenLastKifu.UseVisualStyleBackColor = true;
            this.btnOpenLastKifu.Click += new System.EventHandler(this.btnOpenLastKifu_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(333, 230);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(53, 12);
            this.label5.TabIndex = 28;
            this.label5.Text = "棋譜リスト";
            // 
            // btn_skjo
            // 
            this.btn_skjo.Location = new System.Drawing.Point(345, 348);
            this.btn_skjo.Name = "btn_skjo";
            this.btn_skjo.Size = new System.Drawing.Size(49, 23);
            this.btn_skjo.TabIndex = 29;
            this.btn_skjo.Text = "削除";
            this.btn_skjo.UseVisualStyleBackColor = true;
            this.btn_skjo.Click += new System.EventHandler(this.button7_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(269, 155);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(131, 12);
            this.label6.TabIndex = 30;
            this.label6.Text = "過去棋譜の表示、非表示";
            // 
            // button8
            // 
            this.button8.Location = new System.Drawing.Point(292, 348);
            this.button8.Name = "button8";
            this.button8.Size = new System.Drawing.Size(49, 23);
            this.button8.TabIndex = 31;
            this.button8.Text = "参照";
            this.button8.UseVisualStyleBackColor = true;
            this.button8.Click += new System.EventHandler(this.button8_Click);
            // 
            // button9
            // 
            this.button9.Location = new System.Drawing.Point(292, 373);
            this.button9.Name = "button9";
            this.button9.Size = new System.Drawing.Size(102, 23);
            this.button9.TabIndex = 32;
            this.button9.Text = "初期フォルダに戻る";
            this.button9.UseVisualStyleBackColor = true;
            this.button9.Click += new System.EventHandler(this.button9_Click);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(88, 321);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(70, 12);
            this.label7.TabIndex = 33;
            this.label7.Text = "参照フォルダ：";
            // 
            // txtkakoDir
            // 
            this.txtkakoDir.Location = new System.Drawing.Point(90, 337);
            this.txtkakoDir.Name = "txtkakoDir";
            this.txtkakoDir.ReadOnly = true;
            this.txtkakoDir.Size = new System.Drawing.Size(196, 19);
            this.txtkakoDir.TabIndex = 34;
            // 
            // listBox1
            // 
            this.listBox1.FormattingEnabled = true;
            this.listBox1.Location = new System.Drawing.Point(296, 245);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(98, 102);
            this.listBox1.TabIndex = 35;
            this.listBox1.SelectedIndexChanged += new System.EventHandler(this.listBox1_SelectedIndexChanged_1);
            // 
            // comboRobby
            // 
            this.comboRobby.FormattingEnabled = true;
            this.comboRobby.Items.AddRange(new object[] {
            "ロビー１",
            "ロビー２",
            "ロビー３",
            "ロビー４",
            "ロビー５",
            "ロビー６",
            "ロビー７"});
            this.comboRobby.Location = new System.Drawing.Point(305, 47);
            this.comboRobby.Name = "comboRobby";
            this.comboRobby.Size = new System.Drawing.Size(89, 20);
            this.comboRobby.TabIndex = 36;
            this.comboRobby.Text = "ロビー１";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(303, 32);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(95, 12);
            this.label8.TabIndex = 37;
            this.label8.Text = "たたき用ロビー選択";
            // 
            // txtStates
            // 
            this.txtStates.Location = new System.Drawing.Point(305, 85);
            this.txtStates.Multiline = true;
            this.txtStates.Name = "txtStates";
            this.txtStates.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtStates.Size = new System.Drawing.Size(95, 52);
            this.txtStates.TabIndex = 38;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(305, 70);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(29, 12);
            this.label9.TabIndex = 39;
            this.label9.Text = "状態";
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(412, 418);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.txtStates);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.comboRobby);
            this.Controls.Add(this.listBox1);
            this.Controls.Add(this.txtkakoDir);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.button9);
            this.Controls.Add(this.button8);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.btn_skjo);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.btnOpenLastKifu);
            this.Controls.Add(this.button5);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnCopyLastKifu);
            this.Controls.Add(this.pictureBox5);
            this.Controls.Add(this.pictureBox6);
            this.Controls.Add(this.pictureBox7);
            this.Controls.Add(this.pictureBox8);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txt_kakoKifu);
            this.Controls.Add(this.pictureBox4);
            this.Controls.Add(this.pictureBox3);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.btnOpenNowKifu);
            this.Controls.Add(this.btnCopyNowKifu);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txt_mainKifu);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Form1";
            this.Text = "きふとりくん  ver1.4.8";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox8)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
		#endregion

        /// <summary>
        /// The record folder must exist and the list must be filled before the worker starts,
        /// because the worker may call makeKifu and upDateList at any time.
        /// </summary>
        private void Form1_Load(object sender, System.EventArgs e)
        {
            if (!hDirInfo.Exists) hDirInfo.Create();
            FormBorderStyle = FormBorderStyle.FixedSingle;
            txtkakoDir.Text = hDirInfo.FullName;
            upDateList();
            // getOthello never returns on its own; Form1_FormClosing aborts this thread.
            threadA = new Thread(new ThreadStart(this.getOthello));
            threadA.Start();
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Ctrl+A selects all text in whichever TextBox has focus. Returning true marks the key
            // as handled so the base dialog processing does not also act on it.
            if ((keyData == (Keys.A | Keys.Control)) && (this.ActiveControl is TextBox))
            {
                TextBox txtBox = (TextBox)this.ActiveControl;
                txtBox.SelectionStart = 0;
                txtBox.SelectionLength = txtBox.Text.Length;
                return true;
            }
            else
            {
                return base.ProcessDialogKey(keyData);
            }
        }

        /// <summary>
        /// Runs when getKifu accepts the first stone of a game. On the worker thread, each
        /// InvokeRequired check hands a full run of this method to the UI thread; that UI run
        /// clears the current record, captures both strips and draws the previews.
        /// </summary>
        private void copyScreen()
        {
            #region 画面コピー
            if (txt_mainKifu.InvokeRequired)
            {
                callBackCopyScreen d = new callBackCopyScreen(copyScreen);
                this.Invoke(d, new object[] { });
            }
            else
            {
                txt_mainKifu.Text = "";
            }
            // Setting this to 1 stops getKifu from calling copyScreen again, and from applying its
            // opening-square check, until formatBoard resets it.
            startGameFlg = 1;
            Graphics g, g2;
            g = Graphics.FromImage(upBmp);
            g2 = Graphics.FromImage(downBmp);
            // These are client coordinates of the game window. They are converted to screen
            // coordinates because CopyFromScreen takes screen positions, and each capture is
            // upBmp.Size, 70×160.
            Point pen1 = new Point(510, 120);
            Point pen2 = new Point(510, 388);
            ClientToScreen(hanHwnd, ref pen1);
            ClientToScreen(hanHwnd, ref pen2);
            g.CopyFromScreen(pen1, new Point(0, 0), upBmp.Size);
            g2.CopyFromScreen(pen2, new Point(0, 0), downBmp.Size);
            g.Dispose();
            g2.Dispose();
            if (pictureBox1.InvokeRequired || pictureBox2.InvokeRequired|| pictureBox3.InvokeRequired || pictureBox4.InvokeRequired)
            {
                callBackCopyScreen d = new callBackCopyScreen(copyScreen);
                this.Invoke(d, new object[] { });
                return;
            }
            pictureBox1.Image = new Bitmap(70, 40);
            pictureBox2.Image = new Bitmap(70, 40);
            pictureBox3.Image = new Bitmap(70, 15);
            pictureBox4.Image = new Bitmap(70, 15);

            Graphics gr = Graphics.FromImage(pictureBox3.Image);
            Graphics gr2 = Graphics.FromImage(pictureBox4.Image);
            // rectUP takes the top 15 rows of each strip for pictureBox3/4. rectDOWN starts at row
            // 120 with height 40, so it takes rows 120–159, the bottom of the 160-row strip, for
            // pictureBox1/2.
            Rectangle rectUP = new Rectangle(0, 0, 70, 15);
            gr.DrawImage(upBmp, 0, 0, rectUP, GraphicsUnit.Pixel);
            gr2.DrawImage(downBmp, 0, 0, rectUP, GraphicsUnit.Pixel);
            gr.Dispose();
            gr2.Dispose();
            Graphics gr3 = Graphics.FromImage(pictureBox1.Image);
            Graphics gr4 = Graphics.FromImage(pictureBox2.Image);
            Rectangle rectDOWN = new Rectangle(0, 120, 70, 40);
            gr3.DrawImage(upBmp, 0, 0, rectDOWN, GraphicsUnit.Pixel);
            gr4.DrawImage(downBmp, 0, 0, rectDOWN, GraphicsUnit.Pixel);
            gr3.Dispose();
            gr4.Dispose();
            pictureBox1.Invalidate();
            pictureBox2.Invalidate();
            pictureBox3.Invalidate();
            pictureBox4.Invalidate();
            #endregion
        }
		/// <summary>
		/// Appends one move's text to the current record, marshalling to the UI thread when called
		/// from the worker.
		/// </summary>
		private void setKifu(string kifu,int color)
        {
            if (txt_mainKifu.InvokeRequired)
            {
                callBackGetKifu d = new callBackGetKifu(setKifu);
                this.Invoke(d,new object[]{kifu,color});
            }
            else
            {
                if (color == 1)
                {
                    // Only the "-" depends on lastPutColor; the append and the update below run
                    // for every color-1 move. For example, colors 1, 2, 2 with move texts A, B, C
                    // produce "AB-C". Because formatBoard sets lastPutColor to 0, the first move
                    // never gets a "-".
                    if (lastPutColor == 1)
                        txt_mainKifu.AppendText("-");
                        txt_mainKifu.AppendText(kifu);
                        lastPutColor = 1;
                
                }
                else if (color==2)
                {
                    if (lastPutColor == 2)
                        txt_mainKifu.AppendText("-");
                        txt_mainKifu.AppendText(kifu);
                        lastPutColor = 2;
                }
            }
        }

        /// <summary>
        /// Compares one screen sample of all 64 squares against the board state, records new stones
        /// and saves the game when the end condition matches. It returns the same board array,
        /// possibly reset.
        /// </summary>
        private Board[][] getKifu(Board[][] board)
        {

            #region オセロ盤情報取得

            int pixel, pixel2;
            Color c;
            Color c2;

            // GetWindowDC gives a DC for the whole window, so the coordinates below are measured
            // from the window's top-left corner, frame included. The DC is acquired on every pass
            // and released at the end, which the early break also reaches.
            hanHDC = GetWindowDC(hanHwnd);
            pixel2 = GetPixel(hanHDC,600,50);
            // Color.FromArgb reads GetPixel's 0x00BBGGRR value as ARGB. That makes A equal 0 for
            // every valid pixel and puts the screen's blue in R and its red in B, so all
            // thresholds here are written in that swapped order.
            c2 = Color.FromArgb(pixel2);
            for (int i = 0; i < 8; i++)
            {
                for (int i2 = 0; i2 < 8; i2++)
                {
                    // Column i and row i2 are sampled at (50i+75, 50·i2+155). For example, i=2 and
                    // i2=3 give (175,305).
                    pixel = GetPixel(hanHDC, (50 * i) + 75, (50 * i2) + 155);
                    c = Color.FromArgb(pixel);
                    // A pixel with every channel at 10 or below on an empty square marks color 1.
                    // This only happens while the reference pixel at (600,50) reads exactly
                    // 186,199,210.
                    if (board[i][i2].getColor() == 0
                        && c.A == 0 && c.R <= 10 && c.G <= 10 && c.B <= 10
                        && c2.R==186 && c2.G==199 && c2.B==210)
                    {
                        board[i][i2].setColor(1);
                        if (startGameFlg == 0)
                        {
                            // While no game is in progress, the new stone is kept only if one of
                            // squares (2,3),(3,2),(4,5),(5,4) is now colored. A stone at (2,3)
                            // passes because it just set that square. A stone at (0,0) is
                            // reverted, and i=8 with break ends the whole pass.
                            if (board[2][3].getColor() == 0 && board[3][2].getColor() == 0
                                && board[4][5].getColor() == 0 && board[5][4].getColor() == 0)
                            {
                                board[i][i2].setColor(0);
                                i = 8;
                                break;
                            }
                            copyScreen();
                        }
                        setKifu(board[i][i2].getBoard(), 1);
                    }
                    else if (board[i][i2].getColor() == 0
                        && c.A == 0 && c.R >= 190 && c.G >= 190 && c.B >= 190
                        && c.A == 0 && c.R <= 210 && c.G <= 210 && c.B <= 210
                        && c2.R==186 && c2.G==199 && c2.B==210)
                    {
                        board[i][i2].setColor(2);
                        if (startGameFlg == 0)
                        {
                            if (board[2][3].getColor() == 0 && board[3][2].getColor() == 0
                                && board[4][5].getColor() == 0 && board[5][4].getColor() == 0)
                            {
                                board[i][i2].setColor(0);
                                i = 8;
                                break;
                            }
                            copyScreen();
                        }
                        setKifu(board[i][i2].getBoard(), 2);
                    }
                    else if(board[i][i2].getColor()!=0)
                    if (i != 3 || i2 != 3)
                    {
                        if (i != 4 || i2 != 3)
                        {
                            if (i != 3 || i2 != 4)
                            {
                                if (i != 4 || i2 != 4)
                                {
                                    // Because && binds tighter than ||, a reference pixel of
                                    // 41,41,41 triggers the save on its own, and the pixel range
                                    // is the alternative. The reset leaves only the excluded
                                    // centre squares colored, so the save cannot repeat until new
                                    // stones are recorded.
                                    if (c.A == 0 && c.R >= 20 && c.G >= 50 && c.B >= 0
                                        && c.A == 0 && c.R <= 110 && c.G <= 130 && c.B <= 35
                                        || c2.R==41 && c2.G==41 && c2.B==41)
                                    {
                                        // The worker thread may not read the TextBox directly, so
                                        // the text is fetched through Invoke.
                                        string kifu = (string)this.Invoke((Func<string>)delegate { return txt_mainKifu.Text; });
                                        makeKifu(kifu);
                                        board = formatBoard(board);
                                    }

                                }
                            }
                        }
                    }
                }
            }
            #endregion
            ReleaseDC(hanHwnd, hanHDC);
            return board;
        }
        /// <summary>
        /// Writes the finished record to the lowest numbered folder "棋譜/n" that does not exist yet.
        /// For example, if 1, 2 and 3 exist it uses 4; if 2 was deleted, it reuses 2.
        /// </summary>
        private void makeKifu(string kifu)
        {

            int i = 1;
            while (Directory.Exists("棋譜/" + i))
            {
                i++;
            }
            // The format "hh" is the 12-hour clock, so 01:05 and 13:05 give the same name.
            fileName = DateTime.Now.ToString("yyyy_MM_dd hhmm") + ".html";
            dirName = "棋譜/" + Convert.ToString(i);
            Directory.CreateDirectory(dirName);
            upBmp.Save(dirName + "/1.png");
            downBmp.Save(dirName + "/2.png");
            // Code page 932 is Shift_JIS, matching the charset declared in the META line. The file
            // is overwritten if it exists.
            StreamWriter sw = new StreamWriter(dirName + "/" + fileName, false, Encoding.GetEncoding(932));
            sw.WriteLine("<html>");
            sw.WriteLine("<head>");
            sw.WriteLine("	<META HTTP-EQUIV=\"Content-type\" CONTENT=\"text/html;charset=Shift_JIS\">");
            sw.WriteLine("	<Script language=\"javascript\">");
            sw.WriteLine("		<!--");
            sw.WriteLine("			function showBan() {");
            sw.WriteLine("				document.forms[0].ban.value = document.applets[0].b();");
            sw.WriteLine("				setTimeout(\"showBan()\", 50);");
            sw.WriteLine("			}");
            sw.WriteLine("			function setKifu() {");
            sw.WriteLine("				alert(newKifu.value);");
            sw.WriteLine("				document.forms[0].ria.kifu = change.value;");
            sw.WriteLine("			}");
            sw.WriteLine("		//-->");
            sw.WriteLine("	</script>");
            sw.WriteLine("</head>");
            sw.WriteLine("<body>");
            sw.WriteLine("<body bgcolor=\"gray\">");
            sw.WriteLine("<center>");
            sw.WriteLine("<BR>");
            sw.WriteLine("<BR>");
            sw.WriteLine("<table><tr><td rowspan=2>");
            // "../ria.jar" is resolved from the numbered folder, so the jar is expected directly
            // in the folder that holds the numbered folders.
            sw.WriteLine("<APPLET  archive=\"../ria.jar\" CODE=\"a.a.a.class\" WIDTH=\"300\" HEIGHT=\"330\">");
            sw.Write("	<PARAM NAME=\"kifu\" VALUE=\"");
            // The applet parameter gets the record with every "-" removed, while the textarea
            // below keeps it unchanged.
            string kf = kifu.Replace("-", "");
            sw.Write(kf);
            sw.WriteLine("\">");
            sw.WriteLine("	<PARAM NAME=\"width\" VALUE=\"300\">");
            sw.WriteLine("	<PARAM NAME=\"start_move\" VALUE=\"0\">");
            sw.WriteLine("</APPLET>");
            sw.WriteLine("</td><td>");
            sw.WriteLine("<img src=\"1.png\" width=\"70\" height=\"160\">");
            sw.WriteLine("</td><tr><td>");
            sw.WriteLine("<img src=\"2.png\" width=\"70\" height=\"160\">");
            sw.WriteLine("</td></tr></table>");
            // listBox1_SelectedIndexChanged_1 reads the record back from between "rows=4>" and
            // "</textarea>", so both markers must stay exactly as written.
            sw.Write("<br>棋譜<tr><td><textarea cols=50 rows=4>");
            sw.Write(kifu);
            sw.WriteLine("</textarea></td></tr>");
            sw.WriteLine("<br>");
            sw.WriteLine("</center>");
            sw.WriteLine("</body>");
            sw.WriteLine("</html>");
            sw.Close();
            SystemSounds.Asterisk.Play();
            // Called from the worker thread; upDateList marshals itself to the UI thread.
            upDateList();
        }
        /// <summary>
        /// Mutates the array in place. It clears all 64 squares, colors the four centre squares,
        /// and clears lastPutColor and startGameFlg so the next game gets fresh screenshots and no
        /// leading "-".
        /// </summary>
        private Board[][] formatBoard(Board[][] board)
        {
            for (int i = 0; i < 8; i++)
            {
                for (int i2 = 0; i2 < 8; i2++)
                {
                    board[i][i2].setColor(0);
                }
            }
            board[3][3].setColor(2);
            board[4][3].setColor(1);
            board[3][4].setColor(1);
            board[4][4].setColor(2);
            lastPutColor = 0;
            startGameFlg = 0;
            return board;
        }
        /// <summary>
        /// The worker thread body: it finds the window, reports display details, builds the board,
        /// then polls without end.
        /// </summary>
        private void getOthello()
        {
            //ハンゲームオセロのウインドウの検索
            StringBuilder cT = new StringBuilder(100);
            // The window is matched only when it is in the foreground and its title equals "オセロ"
            // exactly, checked every 100 ms.
            while (!cT.ToString().Equals("オセロ"))
            {
                hanHwnd = GetForegroundWindow();
                GetWindowText(hanHwnd, cT, cT.Capacity);
                System.Threading.Thread.Sleep(100);
            }
            //状態バーの変更
            this.Invoke((MethodInvoker)delegate { toolStripStatusLabel1.Text = "ウインドウを認識しました"; });
            //解像度の取得
            Rectangle rect = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
            StringBuilder sb = new StringBuilder();
            int colordepth = System.Windows.Forms.Screen.PrimaryScreen.BitsPerPixel;
            RECT r;
            GetWindowRect(hanHwnd, out r);
            // The window's lower-right corner is converted to client coordinates, and that point
            // is shown as the window size in txtStates.
            Point p=new Point(r.right,r.bottom);
            ScreenToClient(hanHwnd, ref p);
            this.Invoke((MethodInvoker)delegate { txtStates.Text = sb.Append("解像度：\r\n").Append(rect.Width).Append("×" ).Append( rect.Height)
                .Append("\r\nカラー：\r\n").Append(colordepth).Append("ビット").Append("\r\nHanWin：\r\n").Append(p.X).Append("×").Append(p.Y).ToString(); });
            //オセロ盤の初期化
            Board[][] b = new Board[8][];
            // Each Board is created with its column and row, and formatBoard then sets the
            // starting colors.
            for (int i = 0; i < 8; i++)
            {
                b[i] = new Board[8];
                for (int i2 = 0; i2 < 8; i2++)
                {
                    b[i][i2] = new Board(i, i2);
                }
            }
            b = formatBoard(b);
            //オセロ盤の色の取得
            while (true)
            {
                b = getKifu(b);
                System.Threading.Thread.Sleep(100);

            }
        }

        /// <summary>
        /// Stops the lobby action, then aborts the worker, whose loop has no other exit.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            lb.stopTataki();
            threadA.Abort();
        }
        private void btnCopyNowKifu_Click(object sender, EventArgs e)
        {
                Clipboard.SetDataObject(txt_mainKifu.Text);
        }

        private void 棋譜フォルダを開くToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // GetParent only parses the path; the file need not exist. Explorer opens the relative
            // "棋譜" folder, not the current hDirInfo.
            System.IO.DirectoryInfo kifuDir = System.IO.Directory.GetParent("棋譜/ria.jar");
            Process.Start("EXPLORER.EXE", kifuDir.FullName);

        }

        private void btnOpenNowKifu_Click(object sender, EventArgs e)
        {
            if (!fileName.Equals(""))
            {
                String path = System.IO.Path.GetFullPath(dirName + "/" + fileName);
                // Process.Start on an .html path opens it with the associated program.
                Process.Start(path);
            }
            else
            {
                MessageBox.Show("現在は開ける棋譜がありません");
            }

        }




        private void ロビーたたきToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Uses the status text as the sign that getOthello has found the window and set
            // hanHwnd.
            if (toolStripStatusLabel1.Text.Equals("ウインドウを認識しました"))
            {
                lb.tataki(hanHwnd,comboRobby.Text);
            }
            else
            {
                MessageBox.Show("ハンゲームオセロが認識されていません。\nハンゲームオセロのウインドウをアクティブにして下さい。");
            }
        }

        private void ロビーたたき停止ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            lb.stopTataki();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            copyScreen();
        }

        private void tesutoToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Lists the subfolder names of hDirInfo. When the worker calls it, it re-invokes itself on
        /// the UI thread.
        /// </summary>
        private void upDateList()
        {
            if (listBox1.InvokeRequired)
            {
                callBackUpDateList c = new callBackUpDateList(upDateList);
                this.Invoke(c);
            }
            else
            {
                listBox1.Items.Clear();
                foreach (string dirName in System.IO.Directory.GetDirectories(hDirInfo.FullName))
                {
                    // Removing the parent path plus separator leaves only the folder name, for
                    // example "3".
                    string s2 = dirName.Replace(hDirInfo.FullName + Path.DirectorySeparatorChar, "");
                    listBox1.Items.Add(s2);
                }
                // ArrayList.Adapter wraps Items without copying, so the Sort with myReverserClass
                // reorders the list box in place.
                System.Collections.ArrayList targetList = System.Collections.ArrayList.Adapter(
                    listBox1.Items);
                targetList.Sort(new myReverserClass());
            }
        }

        private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void btnCopyLastKifu_Click(object sender, EventArgs e)
        {
            Clipboard.SetDataObject(txt_kakoKifu.Text);

        }

        private void button5_Click(object sender, EventArgs e)
        {
            // The form collapses to 252 px, cutting off the past-record section that starts at
            // y=228, or restores it to 454 px.
            if (formSizeFlg == 0)
            {
                Size = new Size(418, 252);
                formSizeFlg = 1;
                button5.Text = "▼";
            }
            else
            {
                Size = new Size(418, 454);
                formSizeFlg = 0;
                button5.Text = "▲";
            }


        }

        private void btnOpenLastKifu_Click(object sender, EventArgs e)
        {
            // DirectoryInfo's string form is the path it was built from, so this may be relative.
            // With nothing selected, it points at the record folder itself.
            string dir = hDirInfo+"/"+listBox1.Text;
            string[] s = null;
            try
            {
                s = Directory.GetFiles(dir, "*.html");
                // A folder is opened only if it holds 1.png, 2.png and at least one .html, and the
                // first .html found is the one opened.
                if (File.Exists(dir + "/1.png")
                    && File.Exists(dir + "/2.png")
                    && s.Length != 0)
                {
                    string path = s[0];
                    Process.Start(path);
                }
                else if (Convert.ToString(listBox1.SelectedItem).Equals(""))
                {
                    MessageBox.Show("棋譜が選択されていません");
                }
                else
                {
                    MessageBox.Show("有効な棋譜データではありません");
                }
            }
            catch(DirectoryNotFoundException)
            {
                MessageBox.Show("有効な棋譜データではありません");
            }
        }

        private void button7_Click(object sender, EventArgs e)
        {
            string selFolder = string.Empty;
            // The names are copied first because removing items below changes CheckedItems, and
            // changing a collection while enumerating it throws.
            List<object> sel = new List<object>();
            foreach (string str in listBox1.CheckedItems)
            {
                selFolder += str;
                selFolder += "\n";
                sel.Add(str);
                
            }
            if (selFolder != string.Empty && MessageBox.Show("" + selFolder + "を削除しますか？", "削除確認", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                foreach (string str in sel)
                {
                    // txtkakoDir always holds hDirInfo's full path. Each folder is deleted
                    // recursively.
                    string dir = txtkakoDir.Text + "/" + str;
                    pictureBox5.Image = null;
                    pictureBox7.Image = null;
                    pictureBox6.Image = null;
                    pictureBox8.Image = null;
                    Directory.Delete(dir, true);
                    listBox1.Items.Remove(str);
                }
            }
        }

        private void button8_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            fbd.SelectedPath = hDirInfo.FullName;
            fbd.RootFolder = Environment.SpecialFolder.Desktop;
            fbd.Description = "棋譜フォルダの選択";
            DialogResult result = fbd.ShowDialog();

            // Cancelling keeps the current folder, but the list is still refreshed.
            if (result == DialogResult.OK)
            {
                hDirInfo = null;
                hDirInfo = new DirectoryInfo(fbd.SelectedPath);
                txtkakoDir.Text = hDirInfo.FullName;
            }
            upDateList();
        }

        private void button9_Click(object sender, EventArgs e)
        {
            // Returns to the relative "棋譜" folder and blanks the past-record previews and text.
            hDirInfo = null;
            hDirInfo = new DirectoryInfo("棋譜");
            pictureBox7.Image = new Bitmap(70, 40);
            pictureBox8.Image = new Bitmap(70, 40);
            pictureBox5.Image = new Bitmap(70, 15);
            pictureBox6.Image = new Bitmap(70, 15);
            txt_kakoKifu.Text = "";
            txtkakoDir.Text = hDirInfo.FullName;
            upDateList();
        }

        private void listBox1_SelectedIndexChanged_1(object sender, EventArgs e)
        {
            // Applies the same validity check as btnOpenLastKifu_Click, then draws the saved
            // strips with the same crops as copyScreen. Rows 0–14 go to pictureBox5/6 and rows
            // 120–159 go to pictureBox7/8.
            string dir = hDirInfo + "/" + listBox1.Text;
            string[] s = Directory.GetFiles(dir, "*.html");
            if (File.Exists(dir + "/1.png")
                && File.Exists(dir + "/2.png")
                && s.Length != 0)
            {
                string path = s[0];
                Image img = Image.FromFile(dir + "/1.png");
                Image img2 = Image.FromFile(dir + "/2.png");
                pictureBox7.Image = new Bitmap(70, 40);
                pictureBox8.Image = new Bitmap(70, 40);
                pictureBox5.Image = new Bitmap(70, 15);
                pictureBox6.Image = new Bitmap(70, 15);
                Graphics gr = Graphics.FromImage(pictureBox5.Image);
                Graphics gr2 = Graphics.FromImage(pictureBox6.Image);
                Rectangle rectUP = new Rectangle(0, 0, 70, 15);
                gr.DrawImage(img, 0, 0, rectUP, GraphicsUnit.Pixel);
                gr2.DrawImage(img2, 0, 0, rectUP, GraphicsUnit.Pixel);
                gr.Dispose();
                gr2.Dispose();
                Graphics gr3 = Graphics.FromImage(pictureBox7.Image);
                Graphics gr4 = Graphics.FromImage(pictureBox8.Image);
                Rectangle rectDOWN = new Rectangle(0, 120, 70, 40);
                gr3.DrawImage(img, 0, 0, rectDOWN, GraphicsUnit.Pixel);
                gr4.DrawImage(img2, 0, 0, rectDOWN, GraphicsUnit.Pixel);
                gr3.Dispose();
                gr4.Dispose();
                // Image.FromFile keeps its file open until disposal. Disposing both images here
                // lets the folder be deleted later.
                img.Dispose();
                img2.Dispose();
                using (StreamReader sr = new StreamReader(s[0]))
                {
                    string kifu = sr.ReadToEnd();
                    sr.Close();
                    int i1 = kifu.IndexOf("rows=4>");
                    int i2 = kifu.IndexOf("</textarea>");
                    // 7 is the length of "rows=4>". The record is therefore the text between that
                    // marker and "</textarea>", as written by makeKifu.
                    kifu = kifu.Substring(i1 + 7, i2 - (i1 + 7));
                    // The shown date is the creation time of the first .html, not a value stored
                    // inside the page.
                    label3.Text = Convert.ToString(File.GetCreationTime(path));
                    txt_kakoKifu.Text = kifu;
                }
            }
        }
    }
}
