using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// 代役のゲームを相手にした認識、棋譜取り、保存、ロビーたたき
public class GameTests
{
    [Fact]
    public void RecognisesGameWindowAndShowsState()
    {
        using (var t = new Tool().Start())
        using (var g = new Game())
        {
            g.BringToFront(t);
            Tool.Wait(() => t.Get<TextBox>("txtStates").Text != "");
            string state = t.Get<TextBox>("txtStates").Text;
            Assert.Contains("1600×1000", state);
            Assert.Contains("800×600", state);
        }
    }

    [Fact]
    public void RecordsMovesWithPassAndSavesFinishedGame()
    {
        using (var t = new Tool().Start())
        using (var g = new Game())
        {
            g.BringToFront(t);
            g.EnterLobby(0);
            g.Click(325, 355);    // f5
            g.Click(225, 405);    // d6
            g.Click(175, 255);    // c3
            g.Click(400, 500, 3); // 白のパス
            g.Click(175, 305);    // c4
            var kifu = t.Get<TextBox>("txt_mainKifu");
            Tool.Wait(() => kifu.Text == "f5d6c3-c4");
            Assert.NotNull(t.Get<PictureBox>("pictureBox1").Image);
            Assert.NotNull(t.Get<PictureBox>("pictureBox4").Image);

            g.Click(645, 305);    // 終局
            string dir = Path.Combine(t.KifuDir, "1");
            Tool.Wait(() => t.Get<CheckedListBox>("listBox1").Items.Count == 1);
            string html = File.ReadAllText(Directory.GetFiles(dir, "*.html")[0], Encoding.GetEncoding(932));
            Assert.Contains("<PARAM NAME=\"kifu\" VALUE=\"f5d6c3c4\">", html);
            Assert.Contains("<textarea cols=50 rows=4>f5d6c3-c4</textarea>", html);
            Assert.True(File.Exists(Path.Combine(dir, "1.png")) && File.Exists(Path.Combine(dir, "2.png")));
        }
    }

    [Fact]
    public void CopiesCurrentKifuToClipboard()
    {
        using (var t = new Tool().Start())
        {
            t.Ui(() => t.Get<TextBox>("txt_mainKifu").Text = "f5d6c3");
            t.Click("btnCopyNowKifu");
            Tool.Wait(() => Tool.Clipboard() == "f5d6c3");
        }
    }

    [Fact]
    public void OpenKifuBeforeAnyGameSaysNone()
    {
        using (var t = new Tool().Start())
        {
            t.Click("btnOpenNowKifu");
            Assert.Equal("現在は開ける棋譜がありません", t.AnswerMessageBox());
        }
    }

    [Fact]
    public void OpenKifuFolderStartsExplorer()
    {
        using (var t = new Tool().Start())
        {
            string bin = Path.Combine(t.Dir, "bin"), args = Path.Combine(t.Dir, "args");
            Directory.CreateDirectory(bin);
            File.WriteAllText(Path.Combine(bin, "EXPLORER.EXE"), "#!/bin/sh\necho \"$@\" > '" + args + "'\n");
            Tool.Run("chmod", "+x " + Path.Combine(bin, "EXPLORER.EXE"));
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            try
            {
                t.Menu("棋譜フォルダを開くToolStripMenuItem1");
                Tool.Wait(() => File.Exists(args) && File.ReadAllText(args) == t.KifuDir + "\n");
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }
    }

    [Fact]
    public void LobbyTatakiEntersChosenLobbyOnlyWhenRecognised()
    {
        using (var t = new Tool().Start())
        {
            t.Menu("ロビーたたきToolStripMenuItem");
            Assert.StartsWith("ハンゲームオセロが認識されていません。", t.AnswerMessageBox());
        }
        using (var t = new Tool().Start())
        using (var g = new Game())
        {
            g.BringToFront(t);
            t.Ui(() => t.Get<ComboBox>("comboRobby").Text = "ロビー３");
            t.Menu("ロビーたたきToolStripMenuItem");
            Tool.Wait(() => g.Output.Contains("ロビー"));
            Assert.StartsWith("ロビー３\n", g.Output);
            var lb = t.Get<LobbyTataki>("lb");
            Tool.Wait(() => !t.Get<Thread>("threadB", lb).IsAlive);
        }
    }
}
