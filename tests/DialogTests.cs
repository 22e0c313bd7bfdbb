/*
 * Tests dialogs and controls, using reflection where a member is not public. DrawWord is invoked
 * on a MatrixControl to render GB2312 text into a 16×16 layer. OnMouseDown is called on a Palette
 * to simulate a click, and FormModifyPostion and FormScript are shown and driven directly. The
 * script test counts Config.m_fileChange events, adding its handler and always removing it.
 */
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using _3D_Telsavan;
using _3D_Telsavan.Controls;
using _3D_Telsavan.Forms;
using Xunit;

public class DialogTests
{
    // 写字到16x16层，按从上往下的行返回（层的第15行在最上）
    static string[] Draw(string word)
    {
        var m = new MatrixControl { m_selectColor = 5 };
        var p = new MatrixControl.PannelData();
        m.SetData(p, null);
        // DrawWord is private, so it is found by name and invoked with the word's GB2312 bytes;
        // layer row 15 becomes the first returned string, with '#' marking cells set to colour 5.
        typeof(MatrixControl).GetMethod("DrawWord", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(m, new object[] { Encoding.GetEncoding("gb2312").GetBytes(word) });
        return Enumerable.Range(0, 16).Select(r => new string(Enumerable.Range(0, 16)
            .Select(x => p.buff[(15 - r) * 16 + x] == 5 ? '#' : '.').ToArray())).ToArray();
    }

    [Fact]
    public void WordDrawsLetterCentredAndChineseUpright()
    {
        var a = Draw("A");
        Assert.Equal(".......##.......", a[4]);
        Assert.Equal(".....######.....", a[9]);
        var z = Draw("中");
        Assert.Equal(".......#........", z[0]);
        Assert.Equal("..###########...", z[4]);
        Assert.Equal("..#....#....#...", z[5]);
    }

    [Fact]
    public void ModifyPostionClosesOnlyWhenAccepted()
    {
        bool accept = false;
        int got = 0;
        using (var f = new FormModifyPostion(3, 4))
        {
            // The handler receives the constructor's two numbers (3 and 4, hence 34), and its
            // return value decides acceptance: false leaves DialogResult None, true gives OK.
            f.m_modifyPostion += (s, l) => { got = s * 10 + l; return accept; };
            f.Show();
            f.AcceptButton.PerformClick();
            Assert.Equal(34, got);
            Assert.Equal(DialogResult.None, f.DialogResult);
            accept = true;
            f.AcceptButton.PerformClick();
            Assert.Equal(DialogResult.OK, f.DialogResult);
        }
    }

    static void Click(Palette p, int index)
    {
        // Cells are 12 pixels wide, 8 to a row, after a 2-pixel margin, and +5 lands inside a
        // cell; index 42 is column 2, row 5, so the click goes to point (31, 67).
        typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(p,
            new object[] { new MouseEventArgs(MouseButtons.Left, 1, 2 + 12 * (index % 8) + 5, 2 + 12 * (index / 8) + 5, 0) });
    }

    [Fact]
    public void PaletteClickPicksColourEvenTheSelectedOne()
    {
        // Starting at 3 and at 42 checks that clicking the colour already selected still returns
        // OK.
        foreach (byte start in new byte[] { 3, 42 })
        {
            var f = new FormPalette(start);
            Click(f.Controls.OfType<Palette>().Single(), 42);
            Assert.Equal(42, f.m_lastColor);
            Assert.Equal(DialogResult.OK, f.DialogResult);
        }
    }

    [Fact]
    public void ScriptKeptAsRtfAndFileChangedOnlyWhenEdited()
    {
        int changes = 0;
        Config.FileChangeEvent count = () => changes++;
        // m_fileChange is static, so the counter is removed in finally to keep it from outliving
        // this test.
        Config.m_fileChange += count;
        try
        {
            var script = new CartoonScript();
            var f = new FormScript("a", script);
            f.Show();
            f.Close();
            // Closing without an edit raises no change and leaves the script unmarked as RTF;
            // after one append, closing raises one change and stores RTF whose plain text holds
            // the addition.
            Assert.Equal(0, changes);
            Assert.False(script.m_isRtf);

            f = new FormScript("a", script);
            f.Show();
            f.Controls.OfType<RichTextBox>().Single().AppendText("//x");
            f.Close();
            Assert.Equal(1, changes);
            Assert.True(script.m_isRtf);
            Assert.Contains("//x", new RichTextBox { Rtf = script.m_scriptText }.Text);
        }
        finally
        {
            Config.m_fileChange -= count;
        }
    }
}
