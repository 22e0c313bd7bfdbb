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
}
