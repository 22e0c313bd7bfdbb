/*
 * Checks cartoon scripts with Compile.CheckScript, which marks the script compiled on success,
 * reports errors by line and fills m_des. CompileScript.Compile then turns m_des into 32-bit
 * words. The tests read the top 16 bits of each word as the operation type and, for a GOTO, the
 * low 16 bits as a signed offset. Check wraps a body after two global ints a and b inside an
 * OnLoop event.
 */
using System.Collections.Generic;
using _3D_Telsavan;
using _3D_Telsavan.Script;
using Xunit;
using CompileAll = _3D_Telsavan.Compile.Compile;
using Op = _3D_Telsavan.Script.CompileScript.CommandElement.ElementType;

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

    static bool Check(string body, out CartoonScript script, out string error, string functions = "")
    {
        script = new CartoonScript();
        script.m_scriptText = "int a;\r\nint b;\r\n" + functions + "event OnLoop()\r\n{\r\n" + body + "\r\n}\r\n";
        return CompileAll.CheckScript(ref script, out error);
    }

    static List<uint> Code(string body, string functions = "", CompileScript compiler = null)
    {
        CartoonScript script;
        string error;
        Assert.True(Check(body, out script, out error, functions), error);
        List<uint> words;
        // A compiler passed in is reused; otherwise a new one compiles the checked description.
        Assert.True((compiler ?? new CompileScript()).Compile(script.m_des, out words, out error), error);
        return words;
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

    [Fact]
    public void CompiledCodeKeepsJumpsStackAndOperands()
    {
        // else 分支末尾的 POP 不能与其后的 PUSH 合并：if 分支的 GOTO 要落在下一条调用的 PUSH 上
        List<uint> words = Code("  if (a) { Wait(1); } else { Wait(2); }\r\n  Wait(3);");
        // The search starts at the index held in words[1] and finds the first GOTO. Its low 16
        // bits read as a signed offset plus one give the target: a GOTO at 20 with offset 3 lands
        // on word 24, which must be a PUSH.
        int at = words.FindIndex((int)words[1], w => (Op)(w >> 16) == Op.GOTO);
        Assert.Equal(Op.PUSH, (Op)(words[at + (short)words[at] + 1] >> 16));

        // 负号作用于变量、!作用于括号内的比较
        words = Code("  a = -b;\r\n  a = !(1 > b);");
        Assert.Contains(words, w => (Op)(w >> 16) == Op.minus);
        Assert.Contains(words, w => (Op)(w >> 16) == Op.big_then);

        // 只有变量定义的函数也要弹出变量再返回
        Assert.Equal(Code("  F();", "function F()\r\n{\r\n}\r\n"), Code("  F();", "function F()\r\n{\r\n  int c;\r\n}\r\n"));

        // 调用参数编译失败后，同一个编译器再编译时参数的栈位置不变
        CompileScript compiler = new CompileScript();
        CartoonScript script;
        string error;
        Assert.True(Check("  Wait(One());", out script, out error, "function int One()\r\n{\r\n  return 1;\r\n}\r\n"), error);
        // Clearing m_functions leaves One undefined, so this compile fails. Afterwards the same
        // compiler must still produce for Show(1) the words a new compiler produces.
        script.m_des.m_functions.Clear();
        Assert.False(compiler.Compile(script.m_des, out words, out error));
        string show = "function Show(int x)\r\n{\r\n  Wait(x);\r\n}\r\n";
        Assert.Equal(Code("  Show(1);", show), Code("  Show(1);", show, compiler));
    }
}
