using _3D_Telsavan;
using Xunit;
using CompileAll = _3D_Telsavan.Compile.Compile;

public class ScriptTests
{
    [Fact]
    public void CheckShowsFirstErrorLineThenAcceptsTheCorrectedText()
    {
        var script = new CartoonScript();
        script.m_scriptText = "event OnLoop()\r\n{\r\n  Wait(;\r\n}\r\n";
        string error;
        Assert.False(CompileAll.CheckScript(ref script, out error));
        Assert.Contains("第3行", error);
        Assert.False(script.m_isCompile);

        script.m_scriptText = "event OnLoop()\r\n{\r\n  Wait(10);\r\n}\r\n";
        script.m_isRtf = false;
        Assert.True(CompileAll.CheckScript(ref script, out error), error);
        Assert.True(script.m_isCompile);
    }

    static bool Check(string body, out CartoonScript script, out string error)
    {
        script = new CartoonScript();
        script.m_scriptText = "int a;\r\nint b;\r\nevent OnLoop()\r\n{\r\n" + body + "\r\n}\r\n";
        return CompileAll.CheckScript(ref script, out error);
    }

    [Fact]
    public void CheckerAcceptsAndRejectsPerTheLanguage()
    {
        CartoonScript script;
        string error;
        foreach (string good in new[] { "  b = +a * 2;\r\n  a = -b;", "  if (a) a = 1; else a = 2;", "  if (a) a = 1; else Wait(2);" })
        {
            Assert.True(Check(good, out script, out error), good + ": " + error);
        }
        foreach (string bad in new[] { "  a = 1 / 0;", "  a = 5 % (2 - 2);", "  if (a) a = 1; else break;" })
        {
            Assert.False(Check(bad, out script, out error), bad);
            Assert.Contains("第5行", error);
        }
    }
}
