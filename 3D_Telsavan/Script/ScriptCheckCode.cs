/*
 * Checks a script held as RTF and turns it into a ScriptDescribe tree, marking the first error in
 * the text. ChangeText loads the RTF into a hidden RichTextBox and has ClassParticiple split it
 * into tokens. CheckData then walks those tokens through one shared cursor, m_complieCount, by
 * recursive descent: top-level declarations, function and event bodies, statements, and flat
 * expressions that CheckCalcElement folds by precedence. Every parser method returns false on the
 * first error, after a RetError overload has coloured the bad span and set ErrorInfo, so failures
 * unwind without further parsing. The RTF is written back either way, so the caller sees the
 * highlight.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace _3D_Telsavan.Script
{
    /// <summary>
    /// Holds the state of one check: the token list, the cursor into it, the script being built and
    /// the names local to the current function. An instance can run ChangeText again, because each
    /// run resets the cursor, the script and the highlighting. Calls on one instance must not
    /// overlap, since all of this state is shared by its methods.
    /// </summary>
    class ScriptCheckCode
    {
        //存储错误类型
        private string m_errorInfo = "";
        /// <summary>
        /// Cleared to empty once the tokenizer succeeds. After a failed run it holds either the
        /// tokenizer's own message or the text built by the last RetError call, so callers read it
        /// after ChangeText returns false.
        /// </summary>
        public string ErrorInfo
        {
            get
            {
                return m_errorInfo;
            }
        }

        //处理错误信息
        private RichTextBox boxBuff = new RichTextBox();

        /// <summary>
        /// Colours whatever boxBuff currently has selected, white text on red, so every RetError
        /// overload first selects a span and then calls this. The offsets used for selecting are
        /// character positions in boxBuff's text, which is the same text ClassParticiple tokenized,
        /// so token indexes line up with it.
        /// </summary>
        private void ChangeErrorDisplay(RichTextBox box)
        {
            box.SelectionBackColor = Color.Red;
            box.SelectionColor = Color.White;
        }

        /// <summary>
        /// Marks one token as the error. It selects the token's characters in boxBuff, colours
        /// them, and fills ErrorInfo from the Error_1 template with the message, the token's line
        /// and its text. It always returns false, so callers can write return RetError(...) or cond
        /// || RetError(...) and let the failure pass up through every parser method.
        /// </summary>
        private bool RetError(string error, ClassParticiple.ElementString ele)
        {
            boxBuff.Select(ele.m_index, ele.m_str.Length);
            ChangeErrorDisplay(boxBuff);
            m_errorInfo = string.Format(ErrorCode.Error_1, error, ele.m_line, ele.m_str);  //出错字符
            return false;
        }

        /// <summary>
        /// Works like the token overload but takes an already built node, such as a CalcElement or
        /// a function definition. The highlight covers the node's whole merged span, from
        /// startIndex for lenth characters. The message shows its description, which for a merged
        /// expression is the joined text of all its tokens.
        /// </summary>
        private bool RetError(string error, ErrorBase ele)
        {
            boxBuff.Select(ele.startIndex, ele.lenth);
            ChangeErrorDisplay(boxBuff);
            m_errorInfo = string.Format(ErrorCode.Error_1, error, ele.line, ele.description);  //出错字符
            return false;
        }

        /// <summary>
        /// Reports that the tokens ran out before a construct was complete. With no token to point
        /// at, it highlights the last character of the text. ErrorInfo gets Error_2 as it is, with
        /// no line or token formatted into it.
        /// </summary>
        private bool RetError()
        {
            // Steps back one from the length to reach the last character; on empty text curIndex
            // stays 0.
            int curIndex = boxBuff.Text.Length;
            if (curIndex > 0)
            {
                curIndex--;
            }
            boxBuff.Select(curIndex, 1);
            // Instead of colouring a trailing newline, a space is appended after it and that space
            // is coloured. Example: text "ab" plus a newline has length 3, so curIndex 2 selects
            // the newline; the text becomes "ab", newline, space, and Select(3, 1) picks the
            // space. The added space is part of the RTF that ChangeText hands back.
            if (boxBuff.SelectedText == "\n")
            {
                boxBuff.AppendText(" ");
                boxBuff.Select(curIndex + 1, 1);
            }
            ChangeErrorDisplay(boxBuff);
            m_errorInfo = ErrorCode.Error_2;
            return false;
        }

        //解析相关  
        private List<ClassParticiple.ElementString> m_elementString = null;
        /// <summary>
        /// Cursor into m_elementString, shared by every parser method. A method given isNext false
        /// starts on the token under the cursor. Each construct leaves the cursor on its own last
        /// token (the ';', ')' or '}' that ended it), so the caller's next GetElement(..., true)
        /// moves onto the following token. ChangeText resets it to 0 before each check.
        /// </summary>
        private int m_complieCount = 0;

        //获取下个单词
        private bool GetElement(out ClassParticiple.ElementString element, bool isNext)
        {
            // Reads the token under the cursor, advancing first when isNext is true. The cursor
            // still moves when it runs past the end, so after a false return it sits beyond the
            // list; callers treat false as end of input and call RetError().
            if (isNext)
            {
                m_complieCount++;
            }
            if (m_complieCount < m_elementString.Count)
            {
                element = m_elementString[m_complieCount];
                return true;
            }
            element = null;
            return false;
        }

        //获取后几个单词
        private bool GetElement(out ClassParticiple.ElementString element, int count)
        {
            // Peeks count tokens ahead of the cursor without moving it, giving null and false when
            // that position is past the end.
            int elementIndex = m_complieCount + count;
            if (elementIndex < m_elementString.Count)
            {
                element = m_elementString[elementIndex];
                return true;
            }
            element = null;
            return false;
        }

        //改变读取数量
        private void ChangeElementCount(int count)
        {
            // Moves the cursor by count without any bounds check; GetIfElement passes -1 to hand
            // back the token it read ahead when no else follows.
            m_complieCount += count;
        }

        //脚本描述内容
        private static SystemFunctionDef m_funDef = new SystemFunctionDef();
        /// <summary>
        /// Script being built by the current CheckData run. FindVariable always reads its global
        /// variables, and FindFunction reads its functions whenever isBefore is false, so it must
        /// be set before either of those lookups runs.
        /// </summary>
        private ScriptDescribe m_script;

        //获取系统已定义的函数
        public static List<ExtFunctionDefine> SystemFunctions
        {
            // These four properties return the live lists of one static SystemFunctionDef that
            // every instance shares, so a change made through any of them is seen by all checks.
            get
            {
                return m_funDef.m_Functions;
            }
        }

        //获取系统已定义的变量
        public static List<ExtVariable> SystemVariables
        {
            get
            {
                return m_funDef.m_Vars;
            }
        }

        //获取对应模块可用的调用初始化函数
        public static List<ExtFunctionDefine> BeforeFunctions
        {
            get
            {
                return m_funDef.m_BeforeFunctions;
            }
        }

        //获取对应模块可用的事件处理函数
        public static List<string> EventFunctions
        {
            get
            {
                return m_funDef.m_events;
            }
        }

        //将字符串转换为有效的int变量
        public static bool StringToInt(string str, out int value)
        {
            // value is set to 0 first, so it is 0 whenever false is returned. A string longer than
            // two characters that starts with 0x or 0X is parsed as hexadecimal after the prefix.
            // Everything else goes to int.Parse, so "0x" on its own fails as a decimal number.
            value = 0;
            char[] check = str.ToCharArray();
            if (check.Length > 2 && check[0] == '0' && (check[1] == 'x' || check[1] == 'X'))
            {
                try
                {
                    // With HexNumber the digits fill all 32 bits, so "0x1F" gives 31 and
                    // "0xFFFFFFFF" gives -1. More than eight significant hex digits overflow, and
                    // the caught exception makes the method return false.
                    value = int.Parse(str.Substring(2), System.Globalization.NumberStyles.HexNumber);
                }
                catch (System.Exception)
                {
                    return false;
                }
            }
            else
            {
                try
                {
                    // Decimal parsing uses int.Parse's default integer style and the current
                    // culture, so a leading sign and surrounding white space are accepted. Any
                    // failure, overflow included, is caught and reported as false.
                    value = int.Parse(str);
                }
                catch (System.Exception)
                {
                    return false;
                }
            }
            return true;
        }

        //寻找函数
        private ExtFunctionDefine FindFunction(string name, bool isBefore)
        {
            //调用函数
            if (isBefore)
            {
                // After a before keyword only BeforeFunctions is searched. Otherwise the order is
                // system functions, external functions, then this script's finished functions, and
                // the first name match wins.
                foreach (ExtFunctionDefine func in BeforeFunctions)
                {
                    if (func.name == name)
                    {
                        return func;
                    }
                }
            }
            else
            {
                //系统已定义
                foreach (ExtFunctionDefine func in SystemFunctions)
                {
                    if (func.name == name)
                    {
                        return func;
                    }
                }
                //外部定义
                foreach (ExtFunctionDefine func in ScriptDescribe.m_extFunction)
                {
                    if (func.name == name)
                    {
                        return func;
                    }
                }
                //本脚本函数
                foreach (ExecutionFunction func in m_script.m_functions)
                {
                    if (func.name == name)
                    {
                        // Script functions are stored as ExecutionFunction. A match is turned into
                        // a fresh ExtFunctionDefine with regionType local, the declared return
                        // type and the parameter types in declaration order, which is all
                        // GetCallFunction checks against.
                        ExtFunctionDefine defFun = new ExtFunctionDefine();
                        defFun.regionType = ParamRegion.local;
                        defFun.name = name;
                        defFun.retParam = func.m_retType;
                        foreach (DefineVariable var in func.m_inputParam)
                        {
                            defFun.param.Add(var.type);
                        }
                        return defFun;
                    }
                }
            }
            return null;
        }

        //寻找变量
        private ExtVariable FindVariable(string name)
        {
            //系统已定义
            foreach (ExtVariable var in SystemVariables)
            {
                // Lookup order is system variables, external variables, this script's globals,
                // then m_inFunVar, and the first match wins. GetVarDef and GetFunctionDef reject
                // any new variable or parameter name this already resolves, so a newly declared
                // name never repeats one visible here.
                if (var.name == name)
                {
                    return var;
                }
            }
            //外部定义
            foreach (ExtVariable var in ScriptDescribe.m_extVar)
            {
                if (var.name == name)
                {
                    return var;
                }
            }
            //本脚本定义
            foreach (DefineVariable var in m_script.m_defVar)
            {
                if (var.name == name)
                {
                    // Globals are kept as DefineVariable, so a match is wrapped in a new
                    // ExtVariable marked local with the declared type; each lookup builds a new
                    // object.
                    ExtVariable defVar = new ExtVariable();
                    defVar.regionType = ParamRegion.local;
                    defVar.name = name;
                    defVar.retParam = var.type;
                    return defVar;
                }
            }
            //本函数定义
            foreach (ExtVariable var in m_inFunVar)
            {
                // m_inFunVar holds the parameters and locals of the function being parsed.
                // GetFunctionDef and GetVarDef add to it, and CheckData empties it before each
                // top-level item. Two functions may therefore reuse the same local names, but a
                // name declared inside an inner block stays visible until its function ends, and
                // declaring it again in a later block fails.
                if (var.name == name)
                {
                    return var;
                }
            }
            return null;
        }

        //获取带效果的字符串
        private string GetValidString(string str)
        {
            // Turns the two-character sequences backslash-r, backslash-n and backslash-t into
            // carriage return, line feed and tab. It then deletes every double-quote character,
            // not only the enclosing pair. Example: the token "a\tb", written with a real
            // backslash, becomes the three characters a, tab, b.
            return str.Replace("\\r", "\r").Replace("\\n", "\n").Replace("\\t", "\t").Replace("\"", "");
        }

        /// <summary>
        /// Ignores StringToInt's result, so an int token that cannot be parsed, such as one too
        /// large for 32 bits, becomes the value 0 without an error.
        /// </summary>
        private int GetIntValue(string str)
        {
            int value;
            StringToInt(str, out value);
            return value;
        }

        /// <summary>
        /// Reduces a flat, source-ordered list of operands and operators in place to one
        /// CalcElement. It runs separate left-to-right passes: unary + and -, then ++ -- ! ~, then
        /// * / %, + -, &lt;&lt; &gt;&gt;, the four comparisons, == !=, &amp; | ^, &amp;&amp; ||,
        /// and last assignment. Each merge replaces an operator and its operands with one node. If
        /// every operand is an unchanged literal, the result is computed now; otherwise the node
        /// keeps its operands. An empty list returns true untouched, so the caller reports the
        /// empty expression.
        /// </summary>
        private bool CheckCalcElement(ref List<CalcElement> calcs)
        {
            if (calcs.Count == 0)
            {
                return true;
            }
            // m_isChange marks a node already built by an earlier merge. Every operator pass skips
            // such nodes even when their calcType names an operator. Constant folding only uses
            // operands whose m_isChange is false and whose paramType1 is valueType.
            int index = 0;
            CalcElement newCalc;
            //合并左边静态数据
            for (index = 0; index < calcs.Count - 1; index++)
            {
                // A + or - counts as unary only at the start of the list or right after a raw '=',
                // and only in front of an int single value. Example: a = -3 * 2 starts as [a, =,
                // -, 3, *, 2]. At index 2 the previous element is the assignment, so - and 3
                // become the literal -3, which later folds with 2 to -6. In 5 - 3 the minus
                // follows 5 and stays binary.
                if (index == 0 || (!calcs[index - 1].m_isChange && (calcs[index - 1].calcType == CalcElement.CalcType.assign)))
                {
                    if((calcs[index].calcType == CalcElement.CalcType.sub) || (calcs[index].calcType == CalcElement.CalcType.add))
                    {
                        if(calcs[index + 1].calcType == CalcElement.CalcType.singleValue && calcs[index + 1].retType == ParamType.Tint)
                        {
                            newCalc = new CalcElement();
                            // An unchanged int literal is folded into its signed value. Anything
                            // else, such as a variable or a call, becomes a minus node for '-'.
                            // For '+' it becomes a single value that reuses the operand with a
                            // wider span.
                            if (!calcs[index + 1].m_isChange && calcs[index + 1].paramType1 == CalcElement.thisParamType.valueType)
                            {
                                //左边静态数据有效
                                int value = (int)calcs[index + 1].obj1;
                                newCalc.calcType = CalcElement.CalcType.singleValue;
                                if (calcs[index].calcType == CalcElement.CalcType.sub)
                                {
                                    newCalc.obj1 = (-value);
                                }
                                else
                                {
                                    newCalc.obj1 = value;
                                }
                            }
                            else
                            {
                                //+-；
                                if (calcs[index].calcType == CalcElement.CalcType.sub)
                                {
                                    newCalc.m_isChange = true;
                                    newCalc.calcType = CalcElement.CalcType.minus;
                                }
                                else
                                {
                                    newCalc.calcType = CalcElement.CalcType.singleValue;
                                }
                                newCalc.obj1 = calcs[index + 1].obj1;
                            }
                            //后面继承
                            newCalc.paramType1 = calcs[index + 1].paramType1;
                            newCalc.retType = calcs[index + 1].retType;
                            newCalc.startIndex = calcs[index].startIndex;
                            newCalc.line = calcs[index].line;
                            // The merged span runs from the operator's start to the end of the
                            // operand. Example: '-' at 10 and '5' at 11 with length 1 give lenth
                            // 11 - 10 + 1 = 2. The list loses one element, and the next iteration
                            // looks at the element after the merged one.
                            newCalc.lenth = calcs[index + 1].startIndex - calcs[index].startIndex + calcs[index + 1].lenth;
                            newCalc.description = calcs[index].description + calcs[index + 1].description;
                            calcs.RemoveAt(index);
                            calcs[index] = newCalc;
                        }
                    }
                }
            }
            //处理前后缀~、!、++、--
            for (index = 0; index < calcs.Count; index++)
            {
                // The test calcType > singleValue treats every CalcType declared after singleValue
                // as an operator. This pass and each later one rely on that ordering of the enum.
                if (!calcs[index].m_isChange && calcs[index].calcType > CalcElement.CalcType.singleValue)
                {
                    if (calcs[index].calcType == CalcElement.CalcType.addsBrefore || calcs[index].calcType == CalcElement.CalcType.subsBrefore)
                    {
                        // ++ and -- first try the prefix form, which needs an int variable right
                        // after them. Only if that fails do they try the postfix form, with an int
                        // variable right before. When neither neighbour is an int variable leaf,
                        // the operator is reported with Error_4.
                        if ((index < (calcs.Count - 1)) && (calcs[index + 1].calcType == CalcElement.CalcType.singleValue) && calcs[index + 1].paramType1 == CalcElement.thisParamType.varType && calcs[index + 1].retType == ParamType.Tint)
                        {
                            //组合静态数据 前缀
                            newCalc = new CalcElement();
                            newCalc.m_isChange = true;
                            newCalc.calcType = calcs[index].calcType;
                            newCalc.paramType1 = calcs[index + 1].paramType1;
                            newCalc.obj1 = calcs[index + 1].obj1;
                            newCalc.retType = calcs[index + 1].retType;
                            newCalc.startIndex = calcs[index].startIndex;
                            newCalc.line = calcs[index].line;
                            newCalc.lenth = calcs[index + 1].startIndex - calcs[index].startIndex + calcs[index + 1].lenth;
                            newCalc.description = calcs[index].description + calcs[index + 1].description;
                            calcs.RemoveAt(index);
                            calcs[index] = newCalc;
                            // continue still runs the loop's index++, so the scan resumes at the
                            // element after the merged prefix node.
                            continue;
                        }
                        else if ((index > 0) && (calcs[index - 1].calcType == CalcElement.CalcType.singleValue) && calcs[index - 1].paramType1 == CalcElement.thisParamType.varType && calcs[index - 1].retType == ParamType.Tint)
                        {
                            //组合静态数据 后缀
                            newCalc = new CalcElement();
                            newCalc.m_isChange = true;
                            // The postfix node takes the CalcType value right after the prefix
                            // one, so each postfix member must be declared directly after its
                            // prefix member. The node starts at the variable and is stored at
                            // index - 1. index is stepped back so that index++ lands on the
                            // element after it. Example: i++ as [i, ++] becomes one node at index
                            // 0 spanning both tokens.
                            newCalc.calcType = (CalcElement.CalcType)(((int)calcs[index].calcType) + 1);
                            newCalc.paramType1 = calcs[index - 1].paramType1;
                            newCalc.obj1 = calcs[index - 1].obj1;
                            newCalc.retType = calcs[index - 1].retType;
                            newCalc.startIndex = calcs[index - 1].startIndex;
                            newCalc.line = calcs[index - 1].line;
                            newCalc.lenth = calcs[index].startIndex - calcs[index - 1].startIndex + calcs[index].lenth;
                            newCalc.description = calcs[index - 1].description + calcs[index].description;
                            calcs.RemoveAt(index);
                            calcs[--index] = newCalc;
                            continue;
                        }
                        else
                        {
                            return RetError(ErrorCode.Error_4, calcs[index]);
                        }
                    }
                    else if (calcs[index].calcType == CalcElement.CalcType.notLogic || calcs[index].calcType == CalcElement.CalcType.notCalc)
                    {
                        // ! and ~ need an int operand directly after them. An unchanged int
                        // literal is folded: !0 gives 1, !7 gives 0, and ~5 gives -6 because ~
                        // flips all 32 bits. Any other int operand, including an unfolded
                        // bracketed expression, becomes a node whose single operand is taken
                        // through ChangeCommValue.
                        if (index < calcs.Count - 1 && calcs[index + 1].retType == ParamType.Tint)
                        {
                            //组合静态数据
                            newCalc = new CalcElement();
                            if (!calcs[index + 1].m_isChange && calcs[index + 1].paramType1 == CalcElement.thisParamType.valueType)
                            {
                                newCalc.calcType = CalcElement.CalcType.singleValue;
                                newCalc.paramType1 = CalcElement.thisParamType.valueType;
                                if (calcs[index].calcType == CalcElement.CalcType.notLogic)
                                {
                                    newCalc.obj1 = ((int)calcs[index + 1].obj1 == 0) ? 1 : 0;
                                }
                                else if (calcs[index].calcType == CalcElement.CalcType.notCalc)
                                {
                                    newCalc.obj1 = ~(int)calcs[index + 1].obj1;
                                }
                            }
                            else
                            {
                                newCalc.m_isChange = true;
                                newCalc.calcType = calcs[index].calcType;
                                ChangeCommValue(calcs[index + 1], ref newCalc.paramType1, ref newCalc.obj1);  //括号内的表达式整体取非
                            }
                            newCalc.retType = calcs[index + 1].retType;
                            newCalc.startIndex = calcs[index].startIndex;
                            newCalc.line = calcs[index].line;
                            newCalc.lenth = calcs[index + 1].startIndex - calcs[index].startIndex + calcs[index + 1].lenth;
                            newCalc.description = calcs[index].description + calcs[index + 1].description;
                            calcs.RemoveAt(index);
                            calcs[index] = newCalc;
                        }
                        else
                        {
                            return RetError(ErrorCode.Error_4, calcs[index]);
                        }
                    }
                }
            }
            //处理*、/、%
            for (index = 0; index < calcs.Count; index++)
            {
                if (!calcs[index].m_isChange && calcs[index].calcType > CalcElement.CalcType.singleValue)
                {
                    if ((calcs[index].calcType == CalcElement.CalcType.div) || (calcs[index].calcType == CalcElement.CalcType.mul) || (calcs[index].calcType == CalcElement.CalcType.mod))
                    {
                        // A binary operator needs an operand on each side, and both must be int;
                        // otherwise Error_7 is reported on the operator. Example: 2 * 3 * 4 is [2,
                        // *, 3, *, 4]. At index 1 the first three become 6, leaving [6, *, 4], and
                        // index is stepped back so the remaining * is reached next, giving 24.
                        if (index > 0 && index < (calcs.Count - 1) && calcs[index + 1].retType == ParamType.Tint && calcs[index - 1].retType == ParamType.Tint)
                        {
                            //组合静态数据
                            newCalc = new CalcElement();
                            if (!calcs[index - 1].m_isChange && calcs[index - 1].paramType1 == CalcElement.thisParamType.valueType
                                && !calcs[index + 1].m_isChange && calcs[index + 1].paramType1 == CalcElement.thisParamType.valueType)
                            {
                                //静态数据计算
                                newCalc.calcType = CalcElement.CalcType.singleValue;
                                newCalc.paramType1 = CalcElement.thisParamType.valueType;
                                int firstValue = (int)calcs[index - 1].obj1;
                                int secondValue = (int)calcs[index + 1].obj1;
                                // A zero right-hand literal is rejected only for / and %, and only
                                // in this branch where both sides are literals; a divisor that is
                                // not a literal is not checked here.
                                if (secondValue == 0 && calcs[index].calcType != CalcElement.CalcType.mul)
                                {
                                    return RetError(ErrorCode.Error_6, calcs[index + 1]);  //除数为0，表达式无法计算
                                }
                                if (calcs[index].calcType == CalcElement.CalcType.div)
                                {
                                    // Folding uses C# integer arithmetic: / truncates toward zero
                                    // and % keeps the sign of the left side, so -7 / 2 gives -3
                                    // and -7 % 2 gives -1.
                                    newCalc.obj1 = firstValue / secondValue;
                                }
                                else if (calcs[index].calcType == CalcElement.CalcType.mul)
                                {
                                    newCalc.obj1 = firstValue * secondValue;
                                }
                                else
                                {
                                    newCalc.obj1 = firstValue % secondValue;
                                }
                            }
                            else
                            {
                                newCalc.m_isChange = true;
                                newCalc.calcType = calcs[index].calcType;
                                // When either side is not a literal, ChangeCommValue stores each
                                // operand as its plain value or as the merged node itself; this is
                                // how nested expression trees form.
                                ChangeCommValue(calcs[index - 1], ref newCalc.paramType1, ref newCalc.obj1);  //参数1
                                ChangeCommValue(calcs[index + 1], ref newCalc.paramType2, ref newCalc.obj2);  //参数2
                            }
                            //后面继承
                            newCalc.retType = calcs[index + 1].retType;
                            newCalc.startIndex = calcs[index - 1].startIndex;
                            newCalc.line = calcs[index - 1].line;
                            newCalc.lenth = calcs[index + 1].startIndex - newCalc.startIndex + calcs[index + 1].lenth;
                            newCalc.description = calcs[index - 1].description + calcs[index].description + calcs[index + 1].description;
                            // The operator and the right operand are removed and the left slot
                            // takes the merged node, so the list shrinks by two. --index puts the
                            // loop back on that node, so index++ continues at the element that
                            // followed the right operand.
                            calcs.RemoveAt(index);
                            calcs.RemoveAt(index);
                            calcs[--index] = newCalc;
                        }
                        else
                        {
                            return RetError(ErrorCode.Error_7, calcs[index]);  //非法数据
                        }
                    }
                }
            }
            //处理+、-
            for (index = 0; index < calcs.Count; index++)
            {
                if (!calcs[index].m_isChange && calcs[index].calcType > CalcElement.CalcType.singleValue)
                {
                    if ((calcs[index].calcType == CalcElement.CalcType.add) || (calcs[index].calcType == CalcElement.CalcType.sub))
                    {
                        // + also accepts two strings, while - does not; mixing an int with a
                        // string is reported with Error_7.
                        if (index > 0 && index < (calcs.Count - 1) && ((calcs[index + 1].retType == ParamType.Tint && calcs[index - 1].retType == ParamType.Tint) || (calcs[index].calcType == CalcElement.CalcType.add && calcs[index + 1].retType == ParamType.Tstring && calcs[index - 1].retType == ParamType.Tstring)))
                        {
                            //组合静态数据
                            newCalc = new CalcElement();
                            if (!calcs[index - 1].m_isChange && calcs[index - 1].paramType1 == CalcElement.thisParamType.valueType
                                && !calcs[index + 1].m_isChange && calcs[index + 1].paramType1 == CalcElement.thisParamType.valueType)
                            {
                                //静态数据计算
                                newCalc.calcType = CalcElement.CalcType.singleValue;
                                newCalc.paramType1 = CalcElement.thisParamType.valueType;
                                if (calcs[index + 1].retType == ParamType.Tstring)
                                {
                                    //对于两个字符串的加法有效
                                    string firstValue = (string)calcs[index - 1].obj1;
                                    string secondValue = (string)calcs[index + 1].obj1;
                                    // Two string literals are joined now, so "ab" + "cd" becomes
                                    // the literal abcd, whose quotes GetValidString has already
                                    // removed.
                                    newCalc.obj1 = firstValue + secondValue;
                                }
                                else
                                {
                                    int firstValue = (int)calcs[index - 1].obj1;
                                    int secondValue = (int)calcs[index + 1].obj1;
                                    if (calcs[index].calcType == CalcElement.CalcType.add)
                                    {
                                        newCalc.obj1 = firstValue + secondValue;
                                    }
                                    else
                                    {
                                        newCalc.obj1 = firstValue - secondValue;
                                    }
                                }
                            }
                            else
                            {
                                newCalc.m_isChange = true;
                                newCalc.calcType = calcs[index].calcType;
                                ChangeCommValue(calcs[index - 1], ref newCalc.paramType1, ref newCalc.obj1);  //参数1
                                ChangeCommValue(calcs[index + 1], ref newCalc.paramType2, ref newCalc.obj2);  //参数2
                            }
                            //后面继承
                            newCalc.retType = calcs[index + 1].retType;
                            newCalc.startIndex = calcs[index - 1].startIndex;
                            newCalc.line = calcs[index - 1].line;
                            newCalc.lenth = calcs[index + 1].startIndex - newCalc.startIndex + calcs[index + 1].lenth;
                            newCalc.description = calcs[index - 1].description + calcs[index].description + calcs[index + 1].description;
                            calcs.RemoveAt(index);
                            calcs.RemoveAt(index);
                            calcs[--index] = newCalc;
                        }
                        else
                        {
                            return RetError(ErrorCode.Error_7, calcs[index]);  //非法数据
                        }
                    }
                }
            }
            //处理<<、>>
            for (index = 0; index < calcs.Count; index++)
            {
                if (!calcs[index].m_isChange && calcs[index].calcType > CalcElement.CalcType.singleValue)
                {
                    if ((calcs[index].calcType == CalcElement.CalcType.shiftL) || (calcs[index].calcType == CalcElement.CalcType.shiftR))
                    {
                        if (index > 0 && index < (calcs.Count - 1) && calcs[index + 1].retType == ParamType.Tint && calcs[index - 1].retType == ParamType.Tint)
                        {
                            //组合静态数据
                            newCalc = new CalcElement();
                            if (!calcs[index - 1].m_isChange && calcs[index - 1].paramType1 == CalcElement.thisParamType.valueType
                                && !calcs[index + 1].m_isChange && calcs[index + 1].paramType1 == CalcElement.thisParamType.valueType)
                            {
                                //静态数据计算
                                newCalc.calcType = CalcElement.CalcType.singleValue;
                                newCalc.paramType1 = CalcElement.thisParamType.valueType;
                                int firstValue = (int)calcs[index - 1].obj1;
                                int secondValue = (int)calcs[index + 1].obj1;
                                if (calcs[index].calcType == CalcElement.CalcType.shiftL)
                                {
                                    // Shifts follow the C# rule that only the low five bits of the
                                    // count are used, so 1 << 33 folds to 2. >> on a negative
                                    // value keeps the sign, so -8 >> 1 gives -4.
                                    newCalc.obj1 = firstValue << secondValue;
                                }
                                else
                                {
                                    newCalc.obj1 = firstValue >> secondValue;
                                }
                            }
                            else
                            {
                                newCalc.m_isChange = true;
                                newCalc.calcType = calcs[index].calcType;
                                ChangeCommValue(calcs[index - 1], ref newCalc.paramType1, ref newCalc.obj1);  //参数1
                                ChangeCommValue(calcs[index + 1], ref newCalc.paramType2, ref newCalc.obj2);  //参数2
                            }
                            //后面继承
                            newCalc.retType = calcs[index + 1].retType;
                            newCalc.startIndex = calcs[index - 1].startIndex;
                            newCalc.line = calcs[index - 1].line;
                            newCalc.lenth = calcs[index + 1].startIndex - newCalc.startIndex + calcs[index + 1].lenth;
                            newCalc.description = calcs[index - 1].description + calcs[index].description + calcs[index + 1].description;
                            calcs.RemoveAt(index);
                            calcs.RemoveAt(index);
                            calcs[--index] = newCalc;
                        }
                        else
                        {
                            return RetError(ErrorCode.Error_7, calcs[index]);  //非法数据
                        }
                    }
                }
            }
            //处理>、<
            for (index = 0; index < calcs.Count; index++)
            {
                if (!calcs[index].m_isChange && calcs[index].calcType > CalcElement.CalcType.singleValue)
                {
                    if ((calcs[index].calcType == CalcElement.CalcType.smallThen) || (calcs[index].calcType == CalcElement.CalcType.bigThen) || (calcs[index].calcType == CalcElement.CalcType.bigEThen) || (calcs[index].calcType == CalcElement.CalcType.smallEThen))
                    {
                        // Only int operands are allowed here, so ordering two strings with < or >
                        // is reported with Error_7.
                        if (index > 0 && index < (calcs.Count - 1) && calcs[index + 1].retType == ParamType.Tint && calcs[index - 1].retType == ParamType.Tint)
                        {
                            //组合静态数据
                            newCalc = new CalcElement();
                            if (!calcs[index - 1].m_isChange && calcs[index - 1].paramType1 == CalcElement.thisParamType.valueType
                                && !calcs[index + 1].m_isChange && calcs[index + 1].paramType1 == CalcElement.thisParamType.valueType)
                            {
                                //静态数据计算
                                newCalc.calcType = CalcElement.CalcType.singleValue;
                                newCalc.paramType1 = CalcElement.thisParamType.valueType;
                                int firstValue = (int)calcs[index - 1].obj1;
                                int secondValue = (int)calcs[index + 1].obj1;
                                if (calcs[index].calcType == CalcElement.CalcType.smallThen)
                                {
                                    newCalc.obj1 = (firstValue < secondValue) ? 1 : 0;
                                }
                                else if (calcs[index].calcType == CalcElement.CalcType.bigThen)
                                {
                                    newCalc.obj1 = (firstValue > secondValue) ? 1 : 0;
                                }
                                else if (calcs[index].calcType == CalcElement.CalcType.smallEThen)
                                {
                                    // <= is computed as not greater-than and >= as not less-than.
                                    // With 3 and 3 both give 1, while 3 < 3 and 3 > 3 give 0.
                                    newCalc.obj1 = (firstValue > secondValue) ? 0 : 1;
                                }
                                else
                                {
                                    newCalc.obj1 = (firstValue < secondValue) ? 0 : 1;
                                }
                            }
                            else
                            {
                                newCalc.m_isChange = true;
                                newCalc.calcType = calcs[index].calcType;
                                ChangeCommValue(calcs[index - 1], ref newCalc.paramType1, ref newCalc.obj1);  //参数1
                                ChangeCommValue(calcs[index + 1], ref newCalc.paramType2, ref newCalc.obj2);  //参数2
                            }
                            //后面继承
                            newCalc.retType = calcs[index + 1].retType;
                            newCalc.startIndex = calcs[index - 1].startIndex;
                            newCalc.line = calcs[index - 1].line;
                            newCalc.lenth = calcs[index + 1].startIndex - newCalc.startIndex + calcs[index + 1].lenth;
                            newCalc.description = calcs[index - 1].description + calcs[index].description + calcs[index + 1].description;
                            calcs.RemoveAt(index);
                            calcs.RemoveAt(index);
                            calcs[--index] = newCalc;
                        }
                        else
                        {
                            return RetError(ErrorCode.Error_7, calcs[index]);  //非法数据
                        }
                    }
                }
            }
            //处理==、！=
            for (index = 0; index < calcs.Count; index++)
            {
                if (!calcs[index].m_isChange && calcs[index].calcType > CalcElement.CalcType.singleValue)
                {
                    if ((calcs[index].calcType == CalcElement.CalcType.equal) || (calcs[index].calcType == CalcElement.CalcType.notEqual))
                    {
                        // == and != accept two ints or two strings. String literals are compared
                        // by value with the C# string operators, so "a" == "a" folds to 1.
                        if (index > 0 && index < (calcs.Count - 1) && ((calcs[index + 1].retType == ParamType.Tint && calcs[index - 1].retType == ParamType.Tint) || (calcs[index + 1].retType == ParamType.Tstring && calcs[index - 1].retType == ParamType.Tstring)))
                        {
                            //组合静态数据
                            newCalc = new CalcElement();
                            if (!calcs[index - 1].m_isChange && calcs[index - 1].paramType1 == CalcElement.thisParamType.valueType
                                && !calcs[index + 1].m_isChange && calcs[index + 1].paramType1 == CalcElement.thisParamType.valueType)
                            {
                                //静态数据计算
                                newCalc.calcType = CalcElement.CalcType.singleValue;
                                newCalc.paramType1 = CalcElement.thisParamType.valueType;
                                if (calcs[index + 1].retType == ParamType.Tstring)
                                {
                                    //对于两个字符串的比较有效
                                    string firstValue = (string)calcs[index - 1].obj1;
                                    string secondValue = (string)calcs[index + 1].obj1;
                                    if (calcs[index].calcType == CalcElement.CalcType.equal)
                                    {
                                        newCalc.obj1 = (firstValue == secondValue) ? 1 : 0;
                                    }
                                    else
                                    {
                                        newCalc.obj1 = (firstValue != secondValue) ? 1 : 0;
                                    }
                                }
                                else
                                {
                                    int firstValue = (int)calcs[index - 1].obj1;
                                    int secondValue = (int)calcs[index + 1].obj1;
                                    if (calcs[index].calcType == CalcElement.CalcType.equal)
                                    {
                                        newCalc.obj1 = (firstValue == secondValue) ? 1 : 0;
                                    }
                                    else
                                    {
                                        newCalc.obj1 = (firstValue == secondValue) ? 0 : 1;
                                    }
                                }
                            }
                            else
                            {
                                newCalc.m_isChange = true;
                                newCalc.calcType = calcs[index].calcType;
                                ChangeCommValue(calcs[index - 1], ref newCalc.paramType1, ref newCalc.obj1);  //参数1
                                ChangeCommValue(calcs[index + 1], ref newCalc.paramType2, ref newCalc.obj2);  //参数2
                            }
                            //后面继承
                            newCalc.retType = ParamType.Tint;
                            newCalc.startIndex = calcs[index - 1].startIndex;
                            newCalc.line = calcs[index - 1].line;
                            newCalc.lenth = calcs[index + 1].startIndex - newCalc.startIndex + calcs[index + 1].lenth;
                            newCalc.description = calcs[index - 1].description + calcs[index].description + calcs[index + 1].description;
                            calcs.RemoveAt(index);
                            calcs.RemoveAt(index);
                            calcs[--index] = newCalc;
                        }
                        else
                        {
                            return RetError(ErrorCode.Error_7, calcs[index]);  //非法数据
                        }
                    }
                }
            }
            //处理&、|、^
            for (index = 0; index < calcs.Count; index++)
            {
                if (!calcs[index].m_isChange && calcs[index].calcType > CalcElement.CalcType.singleValue)
                {
                    // &, | and ^ share one pass and are merged strictly left to right, so 6 ^ 3 &
                    // 1 folds as (6 ^ 3) & 1 = 5 & 1 = 1.
                    if ((calcs[index].calcType == CalcElement.CalcType.addCalc) || (calcs[index].calcType == CalcElement.CalcType.orCalc) || (calcs[index].calcType == CalcElement.CalcType.xor))
                    {
                        if (index > 0 && index < (calcs.Count - 1) && calcs[index + 1].retType == ParamType.Tint && calcs[index - 1].retType == ParamType.Tint)
                        {
                            //组合静态数据
                            newCalc = new CalcElement();
                            if (!calcs[index - 1].m_isChange && calcs[index - 1].paramType1 == CalcElement.thisParamType.valueType
                                && !calcs[index + 1].m_isChange && calcs[index + 1].paramType1 == CalcElement.thisParamType.valueType)
                            {
                                //静态数据计算
                                newCalc.calcType = CalcElement.CalcType.singleValue;
                                newCalc.paramType1 = CalcElement.thisParamType.valueType;
                                int firstValue = (int)calcs[index - 1].obj1;
                                int secondValue = (int)calcs[index + 1].obj1;
                                if (calcs[index].calcType == CalcElement.CalcType.addCalc)
                                {
                                    newCalc.obj1 = firstValue & secondValue;
                                }
                                else if (calcs[index].calcType == CalcElement.CalcType.orCalc)
                                {
                                    newCalc.obj1 = firstValue | secondValue;
                                }
                                else
                                {
                                    newCalc.obj1 = firstValue ^ secondValue;
                                }
                            }
                            else
                            {
                                newCalc.m_isChange = true;
                                newCalc.calcType = calcs[index].calcType;
                                ChangeCommValue(calcs[index - 1], ref newCalc.paramType1, ref newCalc.obj1);  //参数1
                                ChangeCommValue(calcs[index + 1], ref newCalc.paramType2, ref newCalc.obj2);  //参数2
                            }
                            //后面继承
                            newCalc.retType = calcs[index + 1].retType;
                            newCalc.startIndex = calcs[index - 1].startIndex;
                            newCalc.line = calcs[index - 1].line;
                            newCalc.lenth = calcs[index + 1].startIndex - newCalc.startIndex + calcs[index + 1].lenth;
                            newCalc.description = calcs[index - 1].description + calcs[index].description + calcs[index + 1].description;
                            calcs.RemoveAt(index);
                            calcs.RemoveAt(index);
                            calcs[--index] = newCalc;
                        }
                        else
                        {
                            return RetError(ErrorCode.Error_7, calcs[index]);  //非法数据
                        }
                    }
                }
            }
            //处理&&、||
            for (index = 0; index < calcs.Count; index++)
            {
                if (!calcs[index].m_isChange && calcs[index].calcType > CalcElement.CalcType.singleValue)
                {
                    if ((calcs[index].calcType == CalcElement.CalcType.andLogic) || (calcs[index].calcType == CalcElement.CalcType.orLogic))
                    {
                        if (index > 0 && index < (calcs.Count - 1) && calcs[index + 1].retType == ParamType.Tint && calcs[index - 1].retType == ParamType.Tint)
                        {
                            //组合静态数据
                            newCalc = new CalcElement();
                            if (!calcs[index - 1].m_isChange && calcs[index - 1].paramType1 == CalcElement.thisParamType.valueType
                                && !calcs[index + 1].m_isChange && calcs[index + 1].paramType1 == CalcElement.thisParamType.valueType)
                            {
                                //静态数据计算
                                newCalc.calcType = CalcElement.CalcType.singleValue;
                                newCalc.paramType1 = CalcElement.thisParamType.valueType;
                                // && and || also share one pass, left to right. Literal operands
                                // count as true when non-zero and the result is 1 or 0, so 5 && 2
                                // folds to 1 and 0 || 0 folds to 0.
                                bool firstValue = ((int)calcs[index - 1].obj1 == 0) ? false : true;
                                bool secondValue = ((int)calcs[index + 1].obj1 == 0) ? false : true;
                                if (calcs[index].calcType == CalcElement.CalcType.andLogic)
                                {
                                    newCalc.obj1 = (firstValue && secondValue) ? 1 : 0;
                                }
                                else
                                {
                                    newCalc.obj1 = (firstValue || secondValue) ? 1 : 0;
                                }
                            }
                            else
                            {
                                newCalc.m_isChange = true;
                                newCalc.calcType = calcs[index].calcType;
                                ChangeCommValue(calcs[index - 1], ref newCalc.paramType1, ref newCalc.obj1);  //参数1
                                ChangeCommValue(calcs[index + 1], ref newCalc.paramType2, ref newCalc.obj2);  //参数2
                            }
                            //后面继承
                            newCalc.retType = calcs[index + 1].retType;
                            newCalc.startIndex = calcs[index - 1].startIndex;
                            newCalc.line = calcs[index - 1].line;
                            newCalc.lenth = calcs[index + 1].startIndex - newCalc.startIndex + calcs[index + 1].lenth;
                            newCalc.description = calcs[index - 1].description + calcs[index].description + calcs[index + 1].description;
                            calcs.RemoveAt(index);
                            calcs.RemoveAt(index);
                            calcs[--index] = newCalc;
                        }
                        else
                        {
                            return RetError(ErrorCode.Error_7, calcs[index]);  //非法数据
                        }
                    }
                }
            }
            //处理赋值(left right形式)
            for (index = 0; index < calcs.Count; index++)
            {
                if (!calcs[index].m_isChange && calcs[index].calcType > CalcElement.CalcType.singleValue)
                {
                    if (calcs[index].calcType == CalcElement.CalcType.assign)
                    {
                        // The left side must be a leaf whose paramType1 is varType. Both sides
                        // must have the same type, and that type must not be Tnull. A literal or
                        // call on the left, or an int assigned to a string variable, is reported
                        // with Error_7. An assignment node is never folded; it keeps both
                        // operands.
                        if (index > 0 && index < (calcs.Count - 1) && calcs[index - 1].paramType1 == CalcElement.thisParamType.varType 
                            && calcs[index - 1].retType == calcs[index + 1].retType && calcs[index - 1].retType != ParamType.Tnull)
                        {
                            //left=right
                            newCalc = new CalcElement();
                            newCalc.m_isChange = true;
                            newCalc.calcType = calcs[index].calcType;
                            ChangeCommValue(calcs[index - 1], ref newCalc.paramType1, ref newCalc.obj1);  //参数1
                            ChangeCommValue(calcs[index + 1], ref newCalc.paramType2, ref newCalc.obj2);  //参数2
                            //后面继承
                            newCalc.retType = calcs[index + 1].retType;
                            newCalc.startIndex = calcs[index - 1].startIndex;
                            newCalc.line = calcs[index - 1].line;
                            newCalc.lenth = calcs[index + 1].startIndex - newCalc.startIndex + calcs[index + 1].lenth;
                            newCalc.description = calcs[index - 1].description + calcs[index].description + calcs[index + 1].description;
                            calcs.RemoveAt(index);
                            calcs.RemoveAt(index);
                            calcs[--index] = newCalc;
                        }
                        else
                        {
                            return RetError(ErrorCode.Error_7, calcs[index]);  //非法数据
                        }
                    }
                }
            }
            // More than one element left means operands with no operator between them, such as a b
            // or 5 5; the second element is reported with Error_6.
            if (calcs.Count > 1)
            {
                return RetError(ErrorCode.Error_6, calcs[1]);  //合并后还有数据
            }
            if (calcs[0].calcType != CalcElement.CalcType.singleValue && !calcs[0].m_isChange)
            {
                return RetError(ErrorCode.Error_6, calcs[0]);  //合并后不能计算
            }
            return true;
        }

        //改变数据 标志 引用
        private void ChangeCommValue(CalcElement source, ref CalcElement.thisParamType paramType, ref object obj)
        {
            // Decides how an operand is stored inside a parent node. A merged expression, meaning
            // m_isChange is set and it is not a single value, is stored as the CalcElement itself
            // with paramType calcType, forming a subtree. A leaf is stored as its own paramType1
            // and obj1, so the parent holds the literal, CallVariable or CallFunction directly.
            // Leaves include the single value left by a unary plus.
            if (source.m_isChange && source.calcType != CalcElement.CalcType.singleValue)
            {
                //表达式
                paramType = CalcElement.thisParamType.calcType;
                obj = source;
            }
            else
            {
                //单一数值
                paramType = source.paramType1;
                obj = source.obj1;
            }
        }

        //获取函数调用
        #region
        private bool GetCallFunction(bool isNext, out CallFunction calc, bool isBefore)
        {
            // Parses name(arguments). The cursor starts on the name or just before it, depending
            // on isNext, and ends on the closing ')'. The name must resolve through FindFunction,
            // and isBefore limits that to BeforeFunctions. Arguments are matched to the definition
            // by count and by type.
            calc = null;

            //处理函数名
            ClassParticiple.ElementString element;
            if (!GetElement(out element, isNext))
            {
                return RetError();
            }
            if (element.m_type != ClassParticiple.StringType.otherObject)
            {
                return RetError(ErrorCode.Error_4, element);  //当前错误
            }
            string thisFunName = element.m_str;
            ExtFunctionDefine callFun = FindFunction(thisFunName, isBefore);
            if (callFun == null)
            {
                return RetError(ErrorCode.Error_8, element);  //函数名未定义
            }
            // The node records the definition's return type and region. Its span covers only the
            // name, and argument spans are not added to lenth.
            calc = new CallFunction();
            calc.m_name = thisFunName;
            calc.m_retType = callFun.retParam;
            calc.regionType = callFun.regionType;
            calc.description = thisFunName;
            calc.startIndex = element.m_index;
            calc.line = element.m_line;
            calc.lenth = thisFunName.Length;

            //处理参数
            if (!GetElement(out element, true))
            {
                return RetError();
            }
            if (element.m_type != ClassParticiple.StringType.brackL)
            {
                return RetError(ErrorCode.Error_4, element);  //丢失
            }
            int index;
            do
            {
                index = calc.m_inputParam.Count;
                // Reached only when the definition has no parameters, since for any other count
                // the loop condition stops right after the last argument. It then requires ')'
                // immediately, so f() is read as '(' followed by ')'.
                if (index == callFun.param.Count)
                {
                    //处理结束
                    if (!GetElement(out element, true))
                    {
                        return RetError();
                    }
                    return (element.m_type == ClassParticiple.StringType.brackR || RetError(ErrorCode.Error_4, element));  //函数调用处理结束
                }
                CalcElement paramCalc;
                // Every argument but the last must end on the splitDot separator, and the last
                // must end on ')'. Example: for f with two int parameters, the first argument is
                // parsed up to splitDot and the second up to ')', both as int. A string as the
                // second argument gives Error_14. A single argument fails because it ends on ')'
                // where splitDot was required.
                ClassParticiple.StringType endType = ClassParticiple.StringType.splitDot;
                if (index + 1 == callFun.param.Count)
                {
                    //最后一个
                    endType = ClassParticiple.StringType.brackR;
                }
                if (!GetCalcElement(out paramCalc, true, callFun.param[index], endType))
                {
                    return false;
                }
                calc.m_inputParam.Add(paramCalc);
            } while (index + 1 != callFun.param.Count);
            return true;
        }
        #endregion

        //计算编译
        #region 
        private bool GetCalcElement(ref List<CalcElement> calcs, bool isNext, bool isBrackEnd = false)
        {
            // Parses one expression and wraps it in a new list, replacing whatever list the caller
            // passed in. The expression must end on ';', or on ')' when isBrackEnd is true. Any
            // other end is reported at the token under the cursor, which is the end token
            // GetCalcBrack stopped on.
            calcs = new List<CalcElement>();
            ParamType retType;
            ClassParticiple.StringType endType;
            CalcElement calc;
            if (!GetCalcBrack(isNext, out calc, out retType, out endType))
            {
                return false;
            }
            if (endType != (isBrackEnd ? ClassParticiple.StringType.brackR : ClassParticiple.StringType.split))
            {
                ClassParticiple.ElementString element;
                GetElement(out element, false);
                return RetError(ErrorCode.Error_4, element);  //结束字符不符
            }
            calcs.Add(calc);
            return true;
        }

        /// <summary>
        /// Makes the same end check as the list overload but returns the single node, which is
        /// already set when a wrong end token is reported.
        /// </summary>
        private bool GetCalcElement(out CalcElement calc, bool isNext, bool isBrackEnd = false)
        {
            calc = null;
            ParamType retType;
            ClassParticiple.StringType endType;
            if (!GetCalcBrack(isNext, out calc, out retType, out endType))
            {
                return false;
            }
            if (endType != (isBrackEnd ? ClassParticiple.StringType.brackR : ClassParticiple.StringType.split))
            {
                ClassParticiple.ElementString element;
                GetElement(out element, false);
                return RetError(ErrorCode.Error_4, element);  //结束字符不符
            }
            return true;
        }

        //获取重整表达式
        private bool GetCalcElement(out CalcElement calc, bool isNext, out ClassParticiple.StringType endType)
        {
            // Returns the expression together with the token that ended it and does not check
            // which one it was. GetVarDef uses it because it accepts either ';' or the splitDot
            // separator after a declarator.
            calc = null;
            ParamType retType;
            if (!GetCalcBrack(isNext, out calc, out retType, out endType))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Used for call arguments and if conditions. The end token must be the given one, and the
        /// expression's type must equal thisType; otherwise Error_14 marks the whole expression.
        /// </summary>
        private bool GetCalcElement(out CalcElement calc, bool isNext, ParamType thisType, ClassParticiple.StringType endType)
        {
            calc = null;
            ParamType retType;
            ClassParticiple.StringType thisEndType;
            if (!GetCalcBrack(isNext, out calc, out retType, out thisEndType))
            {
                return false;
            }
            if (thisEndType != endType)
            {
                ClassParticiple.ElementString element;
                GetElement(out element, false);
                return RetError(ErrorCode.Error_4, element);  //结束字符不符
            }
            return (thisType == retType || RetError(ErrorCode.Error_14, calc));  //类型需要和参数定义一致
        }

        //一个单元
        private bool GetCalcBrack(bool isNext, out CalcElement thisCalc, out ParamType outType, out ClassParticiple.StringType endType)
        {
            // Collects one bracket level of an expression into a flat list until it meets ')', the
            // splitDot separator or ';'. It then reduces the list with CheckCalcElement and
            // returns the single node, its type and the end token, leaving the cursor on that
            // token. A '(' recurses one level deeper, and the inner result joins this list as one
            // operand; that is how brackets override the pass order.
            outType = ParamType.Tnull;
            endType = ClassParticiple.StringType.error;
            thisCalc = null;
            ClassParticiple.ElementString element;
            if (!GetElement(out element, isNext))
            {
                return RetError();
            }
            CalcElement calc;
            List<CalcElement> calcs = new List<CalcElement>();
            do
            {
                // Any of the three end tokens stops this level, and which one it was goes out in
                // endType so the caller can demand the right one.
                if ((element.m_type == ClassParticiple.StringType.brackR || element.m_type == ClassParticiple.StringType.splitDot
                    || element.m_type == ClassParticiple.StringType.split))
                {
                    //处理结束
                    endType = element.m_type;
                    // An empty list passes CheckCalcElement but fails the count test, so return;
                    // in a function with a return type, or an empty (), ends up here. If
                    // CheckCalcElement reported an error itself, its highlight stays, the end
                    // token is highlighted too, and ErrorInfo takes the Error_4 message.
                    if (CheckCalcElement(ref calcs) && calcs.Count == 1)
                    {
                        thisCalc = calcs[0];
                        outType = thisCalc.retType;
                        return true;
                    }
                    if (!GetElement(out element, false))
                    {
                        return RetError();
                    }
                    return RetError(ErrorCode.Error_4, element);  //处理括号分离结尾不符或结构错误
                }
                //单个处理
                if (element.m_type == ClassParticiple.StringType.brackL)
                {
                    if (!GetCalcBrack(true, out calc, out outType, out endType))
                    {
                        return false;
                    }
                    // The inner level must have ended on ')'. Ending it on ';' or the splitDot
                    // separator is reported at the '(' that opened it. Otherwise the inner node
                    // counts as one operand here, and continue moves past the ')'.
                    if (endType != ClassParticiple.StringType.brackR)
                    {
                        return RetError(ErrorCode.Error_4, element);  //处理括号分离结尾不符
                    }
                    calcs.Add(calc);
                    continue;
                }
                else if (element.m_type == ClassParticiple.StringType.otherObject)
                {
                    string name = element.m_str;
                    // A name is looked up as a function first, and as a variable only if no
                    // function has it, so a function hides a variable of the same name. The call
                    // is parsed from the current token and becomes a single-value leaf with
                    // paramType1 call carrying the CallFunction. The cursor ends on the call's
                    // ')'.
                    if (FindFunction(name, false) != null)
                    {
                        //处理函数调用
                        CallFunction callFun;
                        if (!GetCallFunction(false, out callFun, false))
                        {
                            return false;
                        }
                        calc = new CalcElement();
                        calc.startIndex = callFun.startIndex;
                        calc.line = callFun.line;
                        calc.lenth = callFun.lenth;
                        calc.description = callFun.description;
                        calc.calcType = CalcElement.CalcType.singleValue;  //单一值
                        calc.paramType1 = CalcElement.thisParamType.call;  //函数调用
                        calc.retType = callFun.m_retType;  //返回类型
                        calc.obj1 = callFun;
                        calcs.Add(calc);
                    }
                    else
                    {
                        //处理变量调用
                        ExtVariable var = FindVariable(name);
                        if (var != null)
                        {
                            // Each use of a variable makes a new CallVariable with the type and
                            // region found by FindVariable and the span of this occurrence. It is
                            // wrapped in a single-value leaf with paramType1 varType, the kind of
                            // leaf that assignment and ++ -- later require on their variable side.
                            CallVariable callVar = new CallVariable();
                            callVar.m_retType = var.retParam;
                            callVar.regionType = var.regionType;
                            callVar.m_name = name;
                            callVar.startIndex = element.m_index;
                            callVar.line = element.m_line;
                            callVar.lenth = name.Length;
                            callVar.description = name;
                            calc = new CalcElement();
                            calc.startIndex = callVar.startIndex;
                            calc.line = callVar.line;
                            calc.lenth = callVar.lenth;
                            calc.description = callVar.description;
                            calc.calcType = CalcElement.CalcType.singleValue;  //单一值
                            calc.paramType1 = CalcElement.thisParamType.varType;  //变量调用
                            calc.retType = callVar.m_retType;  //返回类型
                            calc.obj1 = callVar;
                            calcs.Add(calc);
                        }
                        else
                        {
                            return RetError(ErrorCode.Error_8, element);  //函数名或变量名未定义
                        }
                    }
                    continue;
                }
                else
                {
                    calc = new CalcElement();
                    calc.startIndex = element.m_index;
                    calc.line = element.m_line;
                    calc.lenth = element.m_str.Length;
                    calc.description = element.m_str;
                    // Literals become leaves carrying their value. Each operator token becomes an
                    // element with only calcType set, left for CheckCalcElement to combine. ++ and
                    // -- are always mapped to the prefix types here, and CheckCalcElement switches
                    // them to postfix when the variable stands before them. Any other token, such
                    // as a keyword or '{', is reported with Error_4.
                    switch (element.m_type)
                    {
                        case ClassParticiple.StringType.intValue:
                            calc.calcType = CalcElement.CalcType.singleValue;  //单一值
                            calc.paramType1 = CalcElement.thisParamType.valueType;  //单一值
                            calc.retType = ParamType.Tint;  //返回类型
                            calc.obj1 = GetIntValue(element.m_str);
                            break;
                        case ClassParticiple.StringType.stringValue:
                            calc.calcType = CalcElement.CalcType.singleValue;  //单一值
                            calc.paramType1 = CalcElement.thisParamType.valueType;  //单一值
                            calc.retType = ParamType.Tstring;  //返回类型
                            calc.obj1 = GetValidString(element.m_str);
                            break;
                        case ClassParticiple.StringType.add:
                            calc.calcType = CalcElement.CalcType.add;
                            break;
                        case ClassParticiple.StringType.sub:
                            calc.calcType = CalcElement.CalcType.sub;
                            break;
                        case ClassParticiple.StringType.mul:
                            calc.calcType = CalcElement.CalcType.mul;
                            break;
                        case ClassParticiple.StringType.div:
                            calc.calcType = CalcElement.CalcType.div;
                            break;
                        case ClassParticiple.StringType.mod:
                            calc.calcType = CalcElement.CalcType.mod;
                            break;
                        case ClassParticiple.StringType.shiftL:
                            calc.calcType = CalcElement.CalcType.shiftL;
                            break;
                        case ClassParticiple.StringType.shiftR:
                            calc.calcType = CalcElement.CalcType.shiftR;
                            break;
                        case ClassParticiple.StringType.addCalc:
                            calc.calcType = CalcElement.CalcType.addCalc;
                            break;
                        case ClassParticiple.StringType.orCalc:
                            calc.calcType = CalcElement.CalcType.orCalc;
                            break;
                        case ClassParticiple.StringType.notCalc:
                            calc.calcType = CalcElement.CalcType.notCalc;
                            break;
                        case ClassParticiple.StringType.xor:
                            calc.calcType = CalcElement.CalcType.xor;
                            break;
                        case ClassParticiple.StringType.adds:
                            calc.calcType = CalcElement.CalcType.addsBrefore;
                            break;
                        case ClassParticiple.StringType.subs:
                            calc.calcType = CalcElement.CalcType.subsBrefore;
                            break;
                        case ClassParticiple.StringType.equal:
                            calc.calcType = CalcElement.CalcType.equal;
                            break;
                        case ClassParticiple.StringType.addLogic:
                            calc.calcType = CalcElement.CalcType.andLogic;
                            break;
                        case ClassParticiple.StringType.orLogic:
                            calc.calcType = CalcElement.CalcType.orLogic;
                            break;
                        case ClassParticiple.StringType.big:
                            calc.calcType = CalcElement.CalcType.bigThen;
                            break;
                        case ClassParticiple.StringType.small:
                            calc.calcType = CalcElement.CalcType.smallThen;
                            break;
                        case ClassParticiple.StringType.bigE:
                            calc.calcType = CalcElement.CalcType.bigEThen;
                            break;
                        case ClassParticiple.StringType.smallE:
                            calc.calcType = CalcElement.CalcType.smallEThen;
                            break;
                        case ClassParticiple.StringType.notLogic:
                            calc.calcType = CalcElement.CalcType.notLogic;
                            break;
                        case ClassParticiple.StringType.notEqual:
                            calc.calcType = CalcElement.CalcType.notEqual;
                            break;
                        case ClassParticiple.StringType.assign:
                            calc.calcType = CalcElement.CalcType.assign;
                            break;
                        default:
                            return RetError(ErrorCode.Error_4, element);  //当前错误
                    }
                    calcs.Add(calc);
                    continue;
                }
            } while (GetElement(out element, true));
            // Every path inside the loop either returns or continues, so the loop only ends by
            // running out of tokens, and an unfinished expression is reported at the end of the
            // text.
            return RetError();
        }
        #endregion

        //变量定义
        #region
        private bool GetVarDef(ref List<DefineVariable> defVar, ref List<SingleExecution> exes)
        {
            // Handles a declaration inside a function body. The initialiser nodes are collected in
            // a temporary list and appended to the statement list, since each CalcElement is also
            // a SingleExecution; the names go into exeFun.m_varDef through the ref list.
            List<CalcElement> varCalcs = new List<CalcElement>();
            if (!GetVarDef(true, ref defVar, ref varCalcs))
            {
                return false;
            }
            foreach (CalcElement calc in varCalcs)
            {
                exes.Add(calc);
            }
            return true;
        }
        /// <summary>
        /// Handles the init part of a for, where the initialisers go straight into the given list.
        /// This overload and the one above both pass true, so their names are also registered in
        /// m_inFunVar.
        /// </summary>
        private bool GetVarDef(ref List<DefineVariable> defVar, ref List<CalcElement> calcs)
        {
            if (!GetVarDef(true, ref defVar, ref calcs))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Parses int or string followed by one or more declarators, starting on the type token and
        /// ending on ';'. Each declarator is parsed as an expression that begins with the
        /// variable's own name, so int a = 5 yields the assignment a = 5 and int a alone yields a
        /// bare variable leaf, which is dropped. Example: int a, b = 2; records a and b and adds
        /// one node, b = 2.
        /// </summary>
        private bool GetVarDef(bool isInFun, ref List<DefineVariable> defVar, ref List<CalcElement> calcs)
        {
            ClassParticiple.ElementString element;
            if (!GetElement(out element, false))
            {
                return RetError();
            }
            ParamType varType = ParamType.Tnull;
            if (element.m_type == ClassParticiple.StringType.intType)
            {
                varType = ParamType.Tint;
            }
            else if (element.m_type == ClassParticiple.StringType.stringType)
            {
                varType = ParamType.Tstring;
            }
            else
            {
                return RetError(ErrorCode.Error_4, element);  //当前错误
            }
            while (GetElement(out element, true))
            {
                //声明变量存储空间
                if (element.m_type != ClassParticiple.StringType.otherObject)
                {
                    return RetError(ErrorCode.Error_4, element);  //当前错误
                }
                string thisVarName = element.m_str;
                // A name already visible through FindVariable, including an earlier local or
                // parameter of the same function, is rejected with Error_11.
                if (FindVariable(thisVarName) != null)
                {
                    return RetError(ErrorCode.Error_11, element);  //当前错误
                }
                DefineVariable define = new DefineVariable();
                define.InitBase(element);
                define.type = varType;
                define.name = thisVarName;
                defVar.Add(define);
                // The name is recorded before its initialiser is parsed, so the initialiser's
                // first token, the name itself, resolves. Globals are then found through
                // m_script.m_defVar, which is the list passed in as defVar. Function locals are
                // not searched in exeFun.m_varDef, so they need the ExtVariable added to
                // m_inFunVar.
                if (isInFun)
                {
                    ExtVariable tempVar = new ExtVariable();
                    tempVar.name = thisVarName;
                    tempVar.regionType = ParamRegion.inFun;
                    tempVar.retParam = varType;
                    m_inFunVar.Add(tempVar);
                }

                //处理之前的定义
                CalcElement calc;
                ClassParticiple.StringType outEnd;
                if (!GetCalcElement(out calc, false, out outEnd))
                {
                    return false;
                }
                // Only a bare variable leaf is skipped; any other result, such as the assignment
                // from int a = 5, is kept for execution.
                if (calc.calcType != CalcElement.CalcType.singleValue || calc.paramType1 != CalcElement.thisParamType.varType)
                {
                    //忽略单一变量定义
                    calcs.Add(calc);
                }
                // A ';' ends the declaration. The splitDot separator means another declarator
                // follows, so the loop reads the next name. A ')' or any other end is reported as
                // an error.
                if (outEnd == ClassParticiple.StringType.split)
                {
                    return true;
                }
                else if (outEnd != ClassParticiple.StringType.splitDot)
                {
                    GetElement(out element, false);
                    return RetError(ErrorCode.Error_4, element);  //当前错误
                }
            }
            return RetError();
        }
        #endregion

        //获取for定义
        #region
        private bool GetForElement(ref ExecutionFunction exeFun, out ForSet forSet, bool isInFor)
        {
            // Parses for (init; condition; step) body with the cursor on the for keyword. The init
            // is either an int declaration or an expression starting with a name, so a string
            // declaration or an empty init is rejected. The condition must be an int expression
            // ending on ';' and the step one expression ending on ')', so none of the three parts
            // may be empty. The body is always parsed with break and continue allowed.
            forSet = new ForSet();
            ClassParticiple.ElementString element;
            if (!GetElement(out element, false))
            {
                return RetError();
            }
            if (element.m_type != ClassParticiple.StringType.forFun)
            {
                return RetError(ErrorCode.Error_4, element);  //当前错误
            }
            forSet.InitBase(element);
            if (!GetElement(out element, true))
            {
                return RetError();
            }
            if (element.m_type != ClassParticiple.StringType.brackL)
            {
                return RetError(ErrorCode.Error_4, element);  //当前错误
            }
            if (!GetElement(out element, true))
            {
                return RetError();
            }
            //变量定义或赋值
            if (element.m_type == ClassParticiple.StringType.intType)
            {
                // GetVarDef starts on the current token, the int keyword, and stops on the ';'
                // that ends the init, so the condition below is read with isNext true.
                if (!GetVarDef(ref exeFun.m_varDef, ref forSet.m_init))
                {
                    return false;
                }
            }
            else if (element.m_type == ClassParticiple.StringType.otherObject)
            {
                // An init that starts with a name is a full expression, such as i = 0, and must
                // end on ';'.
                if (!GetCalcElement(ref forSet.m_init, false))
                {
                    return false;
                }
            }
            else
            {
                return RetError(ErrorCode.Error_4, element);  //当前错误
            }
            //逻辑判断
            if (!GetCalcElement(out forSet.m_logical, true))
            {
                return false;
            }
            // A condition of string type, such as a lone string variable, is rejected with
            // Error_14.
            if (forSet.m_logical.retType != ParamType.Tint)
            {
                return RetError(ErrorCode.Error_14, forSet.m_logical);  //类型需要和参数定义一致
            }
            //循环调用
            if (!GetCalcElement(ref forSet.m_after, true, true))
            {
                return false;
            }
            //循环执行体
            if (!GetElement(out element, true))
            {
                return RetError();
            }
            // A lone ';' gives an empty body, '{' parses a block up to its '}', and anything else
            // is one statement starting on this token. In every case the cursor ends on the body's
            // last token.
            if (element.m_type == ClassParticiple.StringType.split)
            {
                //OK
            }
            else if (element.m_type == ClassParticiple.StringType.bBrackL)
            {
                //OK
                if (!GetFunctionElement(ref exeFun, ref forSet.m_do, true))
                {
                    return false;
                }
            }
            else
            {
                SingleExecution exe;
                if (!GetSingleFunctionElement(ref exeFun, out exe, true))
                {
                    return false;
                }
                if (exe != null)
                {
                    forSet.m_do.Add(exe);
                }
            }
            return true;
        }
        #endregion

        //获取if定义
        #region
        private bool GetIfElement(ref ExecutionFunction exeFun, out IfSet ifSet, bool isInFor)
        {
            // Parses if (cond) body with any chain of else if and an optional final else, starting
            // on the if keyword. Each branch becomes a LogicClass in ifSet.m_logical, in source
            // order. Condition branches set m_logical and m_do; the final else is added without
            // assigning m_logical. After the first body one token is read ahead to look for else,
            // and when none follows the cursor is stepped back one.
            ifSet = new IfSet();
            ClassParticiple.ElementString element;
            if (!GetElement(out element, false))
            {
                return RetError();
            }
            if (element.m_type != ClassParticiple.StringType.ifFun)
            {
                return RetError(ErrorCode.Error_4, element);  //当前错误
            }
            ifSet.InitBase(element);
            if (!GetElement(out element, true))
            {
                return RetError();
            }
            if (element.m_type != ClassParticiple.StringType.brackL)
            {
                return RetError(ErrorCode.Error_4, element);  //当前错误
            }
            //逻辑判断
            IfSet.LogicClass ifLogic = new IfSet.LogicClass();
            CalcElement calc;
            if (!GetCalcElement(out calc, true, ParamType.Tint, ClassParticiple.StringType.brackR))
            {
                return false;
            }
            ifLogic.m_logical = calc;
            ifSet.m_logical.Add(ifLogic);
            //循环执行体
            if (!GetElement(out element, true))
            {
                return RetError();
            }

            // A body is either a block in braces or a single statement. isInFor is passed through,
            // so break and continue inside an if are accepted only when that if is itself inside a
            // for loop.
            if (element.m_type == ClassParticiple.StringType.bBrackL)
            {
                //OK
                if (!GetFunctionElement(ref exeFun, ref ifLogic.m_do, isInFor))
                {
                    return false;
                }
            }
            else
            {
                SingleExecution exe;
                if (!GetSingleFunctionElement(ref exeFun, out exe, isInFor))
                {
                    return false;
                }
                if (exe != null)
                {
                    ifLogic.m_do.Add(exe);
                }
            }

            //检查后续代码
            if (!GetElement(out element, true))
            {
                return RetError();
            }
            while (true)
            {
                ifLogic = new IfSet.LogicClass();
                // After else, a '{' or any statement other than if closes the chain. else if adds
                // one more condition branch and loops to read the next look-ahead token.
                if (element.m_type == ClassParticiple.StringType.elseFun)
                {
                    if (!GetElement(out element, true))
                    {
                        return RetError();
                    }
                    if (element.m_type == ClassParticiple.StringType.bBrackL)
                    {
                        //OK
                        if (!GetFunctionElement(ref exeFun, ref ifLogic.m_do, isInFor))
                        {
                            return false;
                        }
                        ifSet.m_logical.Add(ifLogic);
                        break;  //结束
                    }
                    else if (element.m_type == ClassParticiple.StringType.ifFun)
                    {
                        if (!GetElement(out element, true))
                        {
                            return RetError();
                        }
                        if (element.m_type != ClassParticiple.StringType.brackL)
                        {
                            return RetError(ErrorCode.Error_4, element);    //当前错误
                        }


                        //逻辑判断
                        if (!GetCalcElement(out calc, true, ParamType.Tint, ClassParticiple.StringType.brackR))
                        {
                            return false;
                        }
                        if (calc.retType != ParamType.Tint)
                        {
                            return RetError(ErrorCode.Error_14, calc);
                        }
                        ifLogic.m_logical = calc;
                        //循环执行体
                        if (!GetElement(out element, true))
                        {
                            return RetError();
                        }
                        if (element.m_type == ClassParticiple.StringType.bBrackL)
                        {
                            //OK
                            if (!GetFunctionElement(ref exeFun, ref ifLogic.m_do, isInFor))
                            {
                                return false;
                            }
                        }
                        else
                        {
                            SingleExecution exe;
                            if (!GetSingleFunctionElement(ref exeFun, out exe, isInFor))
                            {
                                return false;
                            }
                            if (exe != null)
                            {
                                ifLogic.m_do.Add(exe);
                            }
                        }
                        ifSet.m_logical.Add(ifLogic);
                    }
                    else
                    {
                        // A plain else statement, for example else x = 1;, is parsed from the
                        // token under the cursor. An else followed only by ';' yields a branch
                        // with an empty m_do.
                        SingleExecution exe;
                        if (!GetSingleFunctionElement(ref exeFun, out exe, isInFor))
                        {
                            return false;
                        }
                        if (exe != null)
                        {
                            ifLogic.m_do.Add(exe);
                        }
                        ifSet.m_logical.Add(ifLogic);
                        break;  //结束
                    }
                }
                else
                {
                    // The token is not else, so it belongs to the next statement. Stepping back
                    // one leaves the cursor on the last token of this if, which every caller
                    // expects before it advances.
                    ChangeElementCount(-1);  //恢复
                    break;  //结束
                }

                //坚持后续代码
                if (!GetElement(out element, true))
                {
                    return RetError();
                }
            }
            return true;
        }
        #endregion

        //单条命令处理
        #region
        private bool GetSingleFunctionElement(ref ExecutionFunction exeFun, out SingleExecution exe, bool isInFor = false)
        {
            // Parses exactly one statement starting on the token under the cursor and returns it
            // in exe, which stays null for a lone ';'. Unlike GetFunctionElement it has no case
            // for int or string declarations or for statements starting with ++ or --, so those
            // are reported with Error_4 when used as an unbraced body.
            exe = null;
            ClassParticiple.ElementString element;
            if (!GetElement(out element, false))
            {
                return RetError();
            }
            switch (element.m_type)
            {
                case ClassParticiple.StringType.breakFun:
                    if (!isInFor)
                    {
                        return RetError(ErrorCode.Error_4, element);  //当前错误
                    }
                    if (!GetElement(out element, true))
                    {
                        return RetError();
                    }
                    if (element.m_type != ClassParticiple.StringType.split)
                    {
                        return RetError(ErrorCode.Error_4, element);  //当前错误
                    }
                    // break and continue record the position of the ';' that follows them, since
                    // element now holds that token.
                    BreakFun breakFun = new BreakFun();
                    breakFun.InitBase(element);
                    exe = breakFun;
                    break;
                case ClassParticiple.StringType.continueFun:
                    if (!isInFor)
                    {
                        return RetError(ErrorCode.Error_4, element);  //当前错误
                    }
                    if (!GetElement(out element, true))
                    {
                        return RetError();
                    }
                    if (element.m_type != ClassParticiple.StringType.split)
                    {
                        return RetError(ErrorCode.Error_4, element);  //当前错误
                    }
                    ContinueFun continueFun = new ContinueFun();
                    continueFun.InitBase(element);
                    exe = continueFun;
                    break;
                case ClassParticiple.StringType.otherObject:
                    CalcElement calc;
                    if (!GetCalcElement(out calc, false))
                    {
                        return false;
                    }
                    exe = calc;
                    break;
                case ClassParticiple.StringType.forFun:
                    ForSet forFun;
                    if (!GetForElement(ref exeFun, out forFun, isInFor))
                    {
                        return false;
                    }
                    exe = forFun;
                    break;
                case ClassParticiple.StringType.ifFun:
                    IfSet ifFun;
                    if (!GetIfElement(ref exeFun, out ifFun, isInFor))
                    {
                        return false;
                    }
                    exe = ifFun;
                    break;
                case ClassParticiple.StringType.retFun:
                    RetrunFun ret = new RetrunFun();
                    // In a function whose return type is Tnull, return must be followed directly
                    // by ';', and the statement takes that token's position. Otherwise an
                    // expression ending on ';' is required, its type must match the function's,
                    // and the statement takes the expression's position.
                    if (exeFun.m_retType == ParamType.Tnull)
                    {
                        if (!GetElement(out element, true))
                        {
                            return RetError();
                        }
                        if (element.m_type != ClassParticiple.StringType.split)
                        {
                            return RetError(ErrorCode.Error_4, element);  //当前错误
                        }
                        ret.InitBase(element);
                    }
                    else
                    {
                        if (!GetCalcElement(out ret.m_calc, true))
                        {
                            return false;
                        }
                        if (ret.m_calc.retType != exeFun.m_retType)
                        {
                            return RetError(ErrorCode.Error_14, ret.m_calc);  //返回类型错误
                        }
                        ret.InitBase(ret.m_calc);
                    }
                    exe = ret;
                    break;
                case ClassParticiple.StringType.split:
                    break;
                default:
                    return RetError(ErrorCode.Error_4, element);  //当前错误
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Parses statements after a '{' until the matching '}', appending each to exes. It starts
        /// by advancing, so the cursor must be on the '{', and it ends on the '}'. Declarations add
        /// their names to exeFun.m_varDef and their initialisers to exes. Nested blocks come only
        /// through for and if bodies; a bare '{' here is reported with Error_4.
        /// </summary>
        private bool GetFunctionElement(ref ExecutionFunction exeFun, ref List<SingleExecution> exes, bool isInFor = false)
        {
            ClassParticiple.ElementString element;
            while (GetElement(out element, true))
            {
                switch (element.m_type)
                {
                    case ClassParticiple.StringType.breakFun:
                        if (!isInFor)
                        {
                            return RetError(ErrorCode.Error_4, element);  //当前错误
                        }
                        if (!GetElement(out element, true))
                        {
                            return RetError();
                        }
                        if (element.m_type != ClassParticiple.StringType.split)
                        {
                            return RetError(ErrorCode.Error_4, element);  //当前错误
                        }
                        BreakFun breakFun = new BreakFun();
                        breakFun.InitBase(element);
                        exes.Add(breakFun);
                        break;
                    case ClassParticiple.StringType.continueFun:
                        if (!isInFor)
                        {
                            return RetError(ErrorCode.Error_4, element);  //当前错误
                        }
                        if (!GetElement(out element, true))
                        {
                            return RetError();
                        }
                        if (element.m_type != ClassParticiple.StringType.split)
                        {
                            return RetError(ErrorCode.Error_4, element);  //当前错误
                        }
                        ContinueFun continueFun = new ContinueFun();
                        continueFun.InitBase(element);
                        exes.Add(continueFun);
                        break;
                    case ClassParticiple.StringType.forFun:
                        ForSet forFun;
                        if (!GetForElement(ref exeFun, out forFun, isInFor))
                        {
                            return false;
                        }
                        exes.Add(forFun);
                        break;
                    case ClassParticiple.StringType.ifFun:
                        IfSet ifFun;
                        if (!GetIfElement(ref exeFun, out ifFun, isInFor))
                        {
                            return false;
                        }
                        exes.Add(ifFun);
                        break;
                    case ClassParticiple.StringType.retFun:
                        RetrunFun ret = new RetrunFun();
                        if (exeFun.m_retType == ParamType.Tnull)
                        {
                            if (!GetElement(out element, true))
                            {
                                return RetError();
                            }
                            if (element.m_type != ClassParticiple.StringType.split)
                            {
                                return RetError(ErrorCode.Error_4, element);  //当前错误
                            }
                            ret.InitBase(element);
                        }
                        else
                        {
                            if (!GetCalcElement(out ret.m_calc, true))
                            {
                                return false;
                            }
                            if (ret.m_calc.retType != exeFun.m_retType)
                            {
                                return RetError(ErrorCode.Error_14, ret.m_calc);  //返回类型错误
                            }
                            ret.InitBase(ret.m_calc);
                        }
                        exes.Add(ret);
                        break;
                    case ClassParticiple.StringType.intType:
                    case ClassParticiple.StringType.stringType:
                        if (!GetVarDef(ref exeFun.m_varDef, ref exes))
                        {
                            return false;
                        }
                        break;
                    case ClassParticiple.StringType.otherObject:
                    // Expression statements may begin with a name or with ++ or --, and the whole
                    // statement must end on ';'.
                    case ClassParticiple.StringType.adds:
                    case ClassParticiple.StringType.subs:
                        {
                            CalcElement calc;
                            if (!GetCalcElement(out calc, false))
                            {
                                return false;
                            }
                            exes.Add(calc);
                        }
                        break;
                    case ClassParticiple.StringType.bBrackR:
                        // The closing brace ends this block, and the cursor stays on it.
                        return true;  //结束
                    case ClassParticiple.StringType.split:
                        break;
                    default:
                        return RetError(ErrorCode.Error_4, element);  //当前错误
                }

            }
            // The tokens ran out before the closing '}'.
            return RetError();
        }

        //获取函数定义
        #region
        private bool GetFunctionDef(bool isEvent, ref List<ExecutionFunction> exeFuns)
        {
            // Parses one function or event definition, starting on its keyword. A function has an
            // optional int or string return type, a name no function lookup already knows, an
            // optional parameter list and a body. An event has a name from EventFunctions that no
            // earlier event used, an empty () or no list, a Tnull return type and a body.
            ExecutionFunction exeFun = new ExecutionFunction();
            ClassParticiple.ElementString element;
            if (!GetElement(out element, true))
            {
                return RetError();
            }
            if (isEvent)
            {
                //匹配事件处理函数名
                if (element.m_type != ClassParticiple.StringType.otherObject)
                {
                    return RetError(ErrorCode.Error_4, element);  //当前错误
                }
                exeFun.m_retType = ParamType.Tnull;
            }
            else
            {
                //匹配返回值类型
                if (element.m_type != ClassParticiple.StringType.otherObject)
                {
                    // Reaching here means the first token is not a name, so it must be int or
                    // string followed by the name. When the first token is already a name this
                    // block is skipped, and m_retType keeps whatever value ExecutionFunction
                    // starts with.
                    if (element.m_type == ClassParticiple.StringType.intType)
                    {
                        exeFun.m_retType = ParamType.Tint;
                    }
                    else if (element.m_type == ClassParticiple.StringType.stringType)
                    {
                        exeFun.m_retType = ParamType.Tstring;
                    }
                    else
                    {
                        return RetError(ErrorCode.Error_4, element);  //当前错误
                    }
                    if (!GetElement(out element, true))
                    {
                        return RetError();
                    }
                    if (element.m_type != ClassParticiple.StringType.otherObject)
                    {
                        return RetError(ErrorCode.Error_4, element);  //当前错误
                    }
                }
            }
            string funName = element.m_str;
            if (isEvent)
            {
                bool isExist = false;
                foreach (string ev in EventFunctions)
                {
                    if (ev == funName)
                    {
                        isExist = true;
                        break;
                    }
                }
                if (!isExist)
                {
                    return RetError(ErrorCode.Error_8, element);  //事件函数名未定义
                }
                // isExist first meant that the name is a known event. It is reused here with a
                // different sense: true means no earlier event in exeFuns has this name, so a
                // second handler for the same event fails with Error_13.
                isExist = true;
                foreach (ExecutionFunction func in exeFuns)
                {
                    if (func.name == funName)
                    {
                        isExist = false;
                        break;
                    }
                }
                if (!isExist)
                {
                    return RetError(ErrorCode.Error_13, element);  //事件函数名已使用
                }
            }
            else
            {
                // Function names are checked only through FindFunction, so a function may share a
                // name with a variable; in expressions the function is tried first and wins.
                if (FindFunction(funName, false) != null)
                {
                    return RetError(ErrorCode.Error_12, element);  //函数名已使用
                }
            }
            exeFun.name = funName;
            exeFun.InitBase(element);
            //处理输入参数
            if (!GetElement(out element, true))
            {
                return RetError();
            }
            // A '{' right after the name means there is no parameter list. Otherwise a '(' must
            // follow here, and a '{' after the list.
            if (element.m_type != ClassParticiple.StringType.bBrackL)
            {
                if (element.m_type != ClassParticiple.StringType.brackL)
                {
                    return RetError(ErrorCode.Error_4, element);  //当前错误
                }
                //计算输入参数
                if (!GetElement(out element, true))
                {
                    return RetError();
                }
                if (isEvent)
                {
                    if (element.m_type != ClassParticiple.StringType.brackR)
                    {
                        return RetError(ErrorCode.Error_4, element);  //当前错误
                    }
                }
                else
                {
                    // isFirst allows ')' straight after '(' only for an empty list. After the
                    // splitDot separator another type must follow, so a trailing separator is an
                    // error.
                    bool isFirst = true;
                    while (true)
                    {
                        DefineVariable inputParam = new DefineVariable();
                        if (isFirst && element.m_type == ClassParticiple.StringType.brackR)
                        {
                            //结束
                            break;
                        }
                        if (element.m_type == ClassParticiple.StringType.intType)
                        {
                            inputParam.InitBase(element);
                            inputParam.type = ParamType.Tint;
                        }
                        else if (element.m_type == ClassParticiple.StringType.stringType)
                        {
                            inputParam.InitBase(element);
                            inputParam.type = ParamType.Tstring;
                        }
                        else
                        {
                            return RetError(ErrorCode.Error_4, element);  //当前错误
                        }
                        if (!GetElement(out element, true))
                        {
                            return RetError();
                        }
                        if (element.m_type != ClassParticiple.StringType.otherObject)
                        {
                            return RetError(ErrorCode.Error_4, element);  //当前错误
                        }
                        // Parameter names are checked against all visible variables, including
                        // globals and earlier parameters. They are then added to m_inFunVar, so
                        // the body and later parameter checks can see them.
                        if (FindVariable(element.m_str) != null)
                        {
                            return RetError(ErrorCode.Error_11, element);  //当前错误
                        }
                        inputParam.name = element.m_str;
                        // The span starts at the startIndex InitBase took from the type token and
                        // ends after the name. Example: a type token at 10 and the name count at
                        // 14 give lenth 5 + 14 - 10 = 9, covering int count.
                        inputParam.lenth = element.m_str.Length + element.m_index - inputParam.startIndex;
                        inputParam.description += " " + element.m_str;
                        exeFun.m_inputParam.Add(inputParam);
                        ExtVariable tempVar = new ExtVariable();
                        tempVar.name = element.m_str;
                        tempVar.regionType = ParamRegion.inFun;
                        tempVar.retParam = inputParam.type;
                        m_inFunVar.Add(tempVar);

                        //继续处理
                        if (!GetElement(out element, true))
                        {
                            return RetError();
                        }
                        if (element.m_type == ClassParticiple.StringType.splitDot)
                        {
                            //OK
                            if (!GetElement(out element, true))
                            {
                                return RetError();
                            }
                            isFirst = false;
                        }
                        else if (element.m_type == ClassParticiple.StringType.brackR)
                        {
                            break;  //结束
                        }
                        else
                        {
                            return RetError(ErrorCode.Error_4, element);  //当前错误
                        }
                    }
                }
                if (!GetElement(out element, true))
                {
                    return RetError();
                }
                if (element.m_type != ClassParticiple.StringType.bBrackL)
                {
                    return RetError(ErrorCode.Error_4, element);  //当前错误
                }
            }
            //处理执行体
            if (!GetFunctionElement(ref exeFun, ref exeFun.m_exes))
            {
                return false;
            }
            //处理返回值
            if (exeFun.m_retType != ParamType.Tnull)
            {
                // Only the last top-level statement is checked. A function with a return type must
                // end with a return, and a return that is the last statement inside an if or for
                // does not count. An empty body fails too.
                int count = exeFun.m_exes.Count;
                if (count == 0 || exeFun.m_exes[count - 1].thisType != EnumSingleExe.returnFun)
                {
                    return RetError(ErrorCode.Error_16, exeFun);  //函数未处理返回
                }
            }
            // The function is added only now, after its whole body has parsed, so FindFunction
            // cannot see it while its own body is checked. Code can call functions defined earlier
            // but not itself or later ones.
            exeFuns.Add(exeFun);
            return true;
        }
        #endregion

        /// <summary>
        /// Parses the whole token list as a sequence of top-level items: function and event
        /// definitions, before calls, global declarations and stray ';'. script is assigned only on
        /// success, so on failure the caller's reference is left as it was while m_script keeps the
        /// partial result. An empty token list gives a valid empty script.
        /// </summary>
        private bool CheckData(ref ScriptDescribe script)
        {
            m_script = new ScriptDescribe();
            ClassParticiple.ElementString element;
            if (!GetElement(out element, false))
            {
                script = this.m_script;
                return true;  //转换结束
            }            
            do
            {
                // m_inFunVar is emptied before each top-level item, so the parameters and locals
                // of one function are not visible in the next; global names stay in
                // m_script.m_defVar.
                m_inFunVar.Clear();
                switch (element.m_type)
                {
                    case ClassParticiple.StringType.function:
                        if (!GetFunctionDef(false, ref m_script.m_functions))
                        {
                            return false;
                        }
                        break;
                    case ClassParticiple.StringType.eventFunction:
                        if (!GetFunctionDef(true, ref m_script.m_events))
                        {
                            return false;
                        }
                        break;
                    case ClassParticiple.StringType.before:
                        CallFunction beforeFunc;
                        // A before call is parsed from the token after the keyword, restricted to
                        // BeforeFunctions, and must be followed by ';'. The continue below still
                        // runs the loop condition, which advances past that ';'.
                        if (!GetCallFunction(true, out beforeFunc, true))
                        {
                            return false;
                        }
                        m_script.m_before.Add(beforeFunc);
                        if (GetElement(out element, true))
                        {
                            if (element.m_type == ClassParticiple.StringType.split)
                            {
                                //OK
                                continue;
                            }
                            else
                            {
                                return RetError(ErrorCode.Error_4, element);  //当前错误
                            }
                        }
                        else
                        {
                            return RetError();
                        }
                    case ClassParticiple.StringType.intType:
                    case ClassParticiple.StringType.stringType:
                        // Global declarations pass false, so their names are found through
                        // m_script.m_defVar rather than m_inFunVar, and their initialisers go to
                        // m_script.m_calcs.
                        if (!GetVarDef(false, ref m_script.m_defVar, ref m_script.m_calcs))
                        {
                            return false;
                        }
                        break;
                    case ClassParticiple.StringType.split:
                        break;
                    default:
                        return RetError(ErrorCode.Error_4, element);  //当前错误
                }
            } while (GetElement(out element, true));
            script = this.m_script;
            return true;  //转换结束
        }

        //处理界面背景关键字
        public bool ChangeText(ref string rtfText, ref ScriptDescribe script)
        {
            // The caller's RTF goes through boxBuff. All text is reset to a white background and a
            // regular 12-point font in the box's font family, which also clears red marks from an
            // earlier run. The plain text is then tokenized and checked. rtfText is replaced with
            // the box's RTF whether or not the check passed, so the caller gets the reset
            // formatting plus any error highlight.
            boxBuff.Rtf = rtfText;
            boxBuff.SelectAll();
            boxBuff.SelectionBackColor = Color.White;
            Font textFont = new Font(boxBuff.Font.FontFamily, 12, FontStyle.Regular);
            boxBuff.SelectionFont = textFont;

            ClassParticiple participle = new ClassParticiple();
            bool checkState = false;
            // On a tokenizer failure its message goes straight into m_errorInfo and CheckData is
            // not run. On success the message is cleared, the new tokens replace the old list and
            // the cursor returns to 0.
            if (participle.SplitString(this.boxBuff, out m_errorInfo))
            {
                m_errorInfo = "";
                m_elementString = participle.Element;
                m_complieCount = 0;
                if (CheckData(ref script))
                {
                    checkState = true;
                }
            }
            rtfText = boxBuff.Rtf;
            // The font is disposed only after the RTF has been read back from the box.
            textFont.Dispose();
            return checkState;
        }

        //辅助内容
        private List<ExtVariable> m_inFunVar = new List<ExtVariable>();   //函数内变量临时添加
    }
}
