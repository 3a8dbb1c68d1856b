using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using きふとりくん;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// きふとりくんを Program.Main から起動し、そのフォームを外から見る
public class Tool : IDisposable
{
    public Form1 Form;
    public string Dir;
    private Thread ui;

    public Tool()
    {
        Dir = Path.Combine(Path.GetTempPath(), "kifutori-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Dir);
    }

    public string KifuDir { get { return Path.Combine(Dir, "棋譜"); } }

    public Tool Start()
    {
        Environment.CurrentDirectory = Dir;
        Control.CheckForIllegalCrossThreadCalls = true;
        ui = new Thread(() => typeof(Form1).Assembly.EntryPoint.Invoke(null, null));
        ui.SetApartmentState(ApartmentState.STA);
        ui.Start();
        Wait(() => Application.OpenForms.Count > 0 && Application.OpenForms[0].IsHandleCreated && Application.OpenForms[0].Visible);
        Form = (Form1)Application.OpenForms[0];
        Wait(() => Get<Thread>("threadA") != null); // Form1_Load まで済んだ
        return this;
    }

    public T Get<T>(string name, object owner = null)
    {
        owner = owner ?? Form;
        return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
    }

    public void Ui(Action a) { Form.Invoke(a); }

    public void Click(string name)
    {
        Form.BeginInvoke((Action)(() => Get<Button>(name).PerformClick()));
    }

    public void Menu(string name)
    {
        Form.BeginInvoke((Action)(() => Get<ToolStripMenuItem>(name).PerformClick()));
    }

    public string Status { get { return Get<ToolStripStatusLabel>("toolStripStatusLabel1").Text; } }

    // 表示中のメッセージボックスの文を読み、キーで答える
    public string AnswerMessageBox(string keys = "Return")
    {
        Form box = null;
        Wait(() => (box = FindMessageBox()) != null && box.Visible);
        string text = Get<string>("msgbox_text", box);
        Thread.Sleep(300);
        X("mousemove " + (box.Left + 5) + " " + (box.Top + 5) + " key " + keys);
        Wait(() => FindMessageBox() == null);
        Ui(() => { }); // 答えた後の処理が終わるまで待つ
        return text;
    }

    private static Form FindMessageBox()
    {
        foreach (Form f in Application.OpenForms)
            if (f.GetType().Name == "MessageBoxForm") return f;
        return null;
    }

    public static string X(string args) { return Run("xdotool", args); }

    public static string Clipboard() { return Run("xclip", "-o -selection clipboard"); }

    public static string Run(string file, string args)
    {
        var p = Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true });
        string o = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        return o;
    }

    public static void Wait(Func<bool> done, int seconds = 20)
    {
        var end = DateTime.Now.AddSeconds(seconds);
        while (!done())
        {
            Assert.True(DateTime.Now < end, "timed out");
            Thread.Sleep(100);
        }
    }

    public void Dispose()
    {
        if (Form != null && !Form.IsDisposed) Form.Invoke((Action)Form.Close);
        if (ui != null) Assert.True(ui.Join(10000));
    }
}

// 代役のハンゲーム オセロ (stubs/HangameOthello) を別プロセスで動かし、xdotool で操作する
public class Game : IDisposable
{
    public const int Left = 480;
    private Process p;
    private StringBuilder output = new StringBuilder();

    public Game()
    {
        string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HangameOthello.exe");
        p = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
        p.OutputDataReceived += (s, e) => { lock (output) output.Append(e.Data).Append('\n'); };
        p.BeginOutputReadLine();
    }

    public string Output { get { lock (output) return output.ToString(); } }

    // ウインドウ座標 (x, y) をクリックする
    public void Click(int x, int y, int button = 1)
    {
        Tool.X("mousemove " + (Left + x) + " " + y + " click " + button);
        Thread.Sleep(400);
    }

    // ポインタを乗せて前面にし、きふとりくんに認識させる (窓ができるまで待つ)
    public void BringToFront(Tool t)
    {
        Tool.X("mousemove " + (Left + 700) + " 580");
        Tool.Wait(() => t.Status == "ウインドウを認識しました");
    }

    // ロビー一覧の n 番目 (0 から) を選び対局画面に入る
    public void EnterLobby(int n)
    {
        Click(350, 170 + 30 * n);
        Tool.Wait(() => Output.Contains("ロビー"));
    }

    public void Dispose()
    {
        if (!p.HasExited) p.Kill();
        p.WaitForExit();
    }
}
