using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using きふとりくん;

// 起動、表示の切り替え、Ctrl+A、終了
public class StartTests
{
    [Fact]
    public void StartOpensWindowMakesKifuFolderAndSearches()
    {
        using (var t = new Tool())
        {
            Tool.X("mousemove 1500 900");
            t.Start();
            Assert.Equal("きふとりくん  ver1.4.8", t.Form.Text);
            Assert.True(Directory.Exists(t.KifuDir));
            Thread.Sleep(500);
            Assert.Equal("ハンゲーム オセロのウインドウを探しています...", t.Status);
        }
    }

    [Fact]
    public void ArrowButtonHidesAndShowsPastGames()
    {
        using (var t = new Tool().Start())
        {
            var button5 = t.Get<Button>("button5");
            t.Click("button5");
            Tool.Wait(() => button5.Text == "▼");
            Assert.Equal(252, t.Form.Height);
            t.Click("button5");
            Tool.Wait(() => button5.Text == "▲");
            Assert.Equal(454, t.Form.Height);
        }
    }

    [Fact]
    public void CtrlASelectsAllOfTextBox()
    {
        using (var t = new Tool().Start())
        {
            // Mono の TextBox は自分でも Ctrl+A を扱うので、フォームの ProcessDialogKey を直接呼ぶ
            var box = t.Get<TextBox>("txtStates");
            var key = typeof(Form1).GetMethod("ProcessDialogKey", BindingFlags.Instance | BindingFlags.NonPublic);
            object handled = null, selected = null;
            t.Ui(() =>
            {
                box.Text = "解像度：1600×1000";
                t.Form.ActiveControl = box;
                box.Select(0, 0);
                handled = key.Invoke(t.Form, new object[] { Keys.Control | Keys.A });
                selected = box.SelectedText;
            });
            Assert.Equal(true, handled);
            Assert.Equal("解像度：1600×1000", selected);
        }
    }

    [Fact]
    public void ClosingEndsWatchingThread()
    {
        var t = new Tool().Start();
        var watching = t.Get<Thread>("threadA");
        Assert.True(watching.IsAlive);
        t.Dispose();
        Tool.Wait(() => !watching.IsAlive);
    }
}
