using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;
using きふとりくん;

// 過去棋譜: 棋譜リスト、コピー、開く、削除、初期フォルダに戻る
public class PastGameTests
{
    // makeKifu と同じ形で 棋譜/name を書く
    private static void WriteGame(Tool t, string name, string kifu, bool pictures = true)
    {
        string dir = Path.Combine(t.KifuDir, name);
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "2026_12_11 0123.html"),
            "<html><body><br>棋譜<tr><td><textarea cols=50 rows=4>" + kifu + "</textarea></td></tr></body></html>", Encoding.GetEncoding(932));
        if (pictures)
        {
            new Bitmap(70, 160).Save(Path.Combine(dir, "1.png"));
            new Bitmap(70, 160).Save(Path.Combine(dir, "2.png"));
        }
    }

    private static Tool StartWithGames()
    {
        var t = new Tool();
        WriteGame(t, "10", "f5d6c3d3c4");
        WriteGame(t, "2", "f5f6e6");
        WriteGame(t, "abc", "c4c3");
        WriteGame(t, "3", "d3c5", false);
        return t.Start();
    }

    private static string[] Rows(Tool t)
    {
        var items = t.Get<CheckedListBox>("listBox1").Items;
        var rows = new string[items.Count];
        items.CopyTo(rows, 0);
        return rows;
    }

    private static void Choose(Tool t, string row)
    {
        t.Ui(() => t.Get<CheckedListBox>("listBox1").SelectedItem = row);
    }

    [Fact]
    public void ListsGamesInNumericOrderAndShowsChosenOne()
    {
        using (var t = StartWithGames())
        {
            Assert.Equal(new[] { "2", "3", "10", "abc" }, Rows(t));
            Choose(t, "10");
            Assert.Equal("f5d6c3d3c4", t.Get<TextBox>("txt_kakoKifu").Text);
            Assert.NotEqual("", t.Get<Label>("label3").Text);
            Assert.NotNull(t.Get<PictureBox>("pictureBox7").Image);

            // n.n.nn.n の形は区切りごとに数で比べる
            Directory.CreateDirectory(Path.Combine(t.KifuDir, "10.0.0.1"));
            Directory.CreateDirectory(Path.Combine(t.KifuDir, "9.0.0.1"));
            t.Click("button9");
            t.Ui(() => { });
            Assert.Equal(new[] { "2", "3", "10", "9.0.0.1", "10.0.0.1", "abc" }, Rows(t));
        }
    }

    [Fact]
    public void CopiesChosenKifuToClipboard()
    {
        using (var t = StartWithGames())
        {
            Choose(t, "2");
            t.Click("btnCopyLastKifu");
            Tool.Wait(() => Tool.Clipboard() == "f5f6e6");
        }
    }

    [Fact]
    public void OpenChosenKifuSaysWhenNoneOrInvalid()
    {
        using (var t = StartWithGames())
        {
            t.Click("btnOpenLastKifu");
            Assert.Equal("棋譜が選択されていません", t.AnswerMessageBox());
            Choose(t, "3");
            t.Click("btnOpenLastKifu");
            Assert.Equal("有効な棋譜データではありません", t.AnswerMessageBox());
        }
    }

    [Fact]
    public void DeletesCheckedGamesOnlyWhenConfirmed()
    {
        using (var t = StartWithGames())
        {
            var list = t.Get<CheckedListBox>("listBox1");
            t.Ui(() => { list.SetItemChecked(0, true); list.SetItemChecked(2, true); });
            t.Click("btn_skjo");
            Assert.Equal("2\n10\nを削除しますか？", t.AnswerMessageBox("Tab Return"));
            Assert.Equal(4, Rows(t).Length);
            Assert.True(Directory.Exists(Path.Combine(t.KifuDir, "2")) && Directory.Exists(Path.Combine(t.KifuDir, "10")));

            t.Click("btn_skjo");
            t.AnswerMessageBox();
            Assert.Equal(new[] { "3", "abc" }, Rows(t));
            Assert.False(Directory.Exists(Path.Combine(t.KifuDir, "2")) || Directory.Exists(Path.Combine(t.KifuDir, "10")));
        }
    }

    [Fact]
    public void BackToFirstFolderShowsKifuGamesAgain()
    {
        using (var t = StartWithGames())
        {
            // 参照で別のフォルダを選んだ後の状態
            t.Ui(() =>
            {
                typeof(Form1).GetField("hDirInfo", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(t.Form, new DirectoryInfo(t.Dir));
                typeof(Form1).GetMethod("upDateList", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(t.Form, null);
            });
            Assert.Equal(new[] { "棋譜" }, Rows(t));
            t.Click("button9");
            t.Ui(() => { });
            Assert.Equal(t.KifuDir, t.Get<TextBox>("txtkakoDir").Text);
            Assert.Equal(new[] { "2", "3", "10", "abc" }, Rows(t));
        }
    }
}
