/*
 * Turns the text of a RichTextBox into a flat list of typed tokens and recolours the box to match.
 * SplitString walks the text one character at a time as a small state machine (line comment, block
 * comment, string, word, or between tokens) and appends each finished token through ListAdd. A
 * word is looked up in the keyword table built by the constructor, then tested as an integer, and
 * otherwise becomes a name. After the scan ChangeColor paints every token by type; only then are
 * comments dropped. On an unknown character or an unclosed string or comment, the bad span is
 * highlighted and false returned.
 */
using System;
using System.Collections.Generic;

namespace _3D_Telsavan.Script
{
    /// <summary>
    /// 对脚本编译，分词
    /// </summary>
    public class ClassParticiple
    {
        //最后一个进入的字符串类型
        StringType m_lastType;
        //类型字符串对应表
        List<TypeName> m_typeName = new List<TypeName>();
        //分词的最后结果
        List<ElementString> m_list = new List<ElementString>();
        /// <summary>
        /// 构造函数，初始化一些东西
        /// </summary>
        public ClassParticiple()
        {
            //建立类型-字符串对应表
            InitTypeClass();
        }
        //类型名枚举
        public enum StringType
        {
            /// <summary>
            /// error is also what FindTypeByName returns for a non-keyword and the starting value
            /// of m_lastType. Every ListAdd call passes a concrete type, so no emitted token ever
            /// carries error.
            /// </summary>
            error,
            /// <summary>
            /// note tokens are produced for both comment styles. They exist so ChangeColor can
            /// colour comments, and they are removed from m_list before SplitString returns true.
            /// </summary>
            note,                   //注释
            /// <summary>
            /// Emitted for a lone '#' character only; whatever follows it is tokenised normally.
            /// </summary>
            before,                 //预定

            eventFunction,          //事件
            function,               //函数

            ifFun,                  //如果
            elseFun,                //否则
            forFun,                 //循环
            retFun,                 //返回
            breakFun,               //跳出函数
            continueFun,            //跳到下一次循环

            intType,                //整数类型定义
            stringType,             //字符串类型定义

            otherObject,            //其他字
            /// <summary>
            /// Covers decimal words and 0x-prefixed hexadecimal words that fit in Int32, as decided
            /// by StringToInt.
            /// </summary>
            intValue,               //数值（也就是存储的数值）
            /// <summary>
            /// The token text keeps its enclosing quote characters.
            /// </summary>
            stringValue,            //字符串（也就是存储的字符串）

            /// <summary>
            /// Keep add through assign contiguous and in this order, because ChangeColor gives the
            /// operator colour to every value in that range by comparison.
            /// </summary>
            add,                    //+加法
            sub,                    //-减法
            mul,                    //*乘法
            div,                    ///除法
            mod,                    //%模

            shiftL,                 //<<左移
            shiftR,                 //>>右移
            addCalc,                //&位与
            orCalc,                 //|位或
            notCalc,                //~位非
            xor,                    //^异或

            /// <summary>
            /// One adds token is produced for "++" wherever it appears; prefix and postfix are not
            /// told apart at this stage.
            /// </summary>
            adds,                   //++自加
            subs,                   //--自减

            notEqual,               //!=不等于
            equal,                  //==等于
            addLogic,               //&&且
            orLogic,                //||或
            big,                    //>大于
            bigE,                   //>=大于等于
            small,                  //<小于
            smallE,                 //<=小于等于
            notLogic,               //!非

            assign,                 //=赋值

            brackL,                 //(左括号
            brackR,                 //)右括号
            bBrackL,                //{左大括号
            bBrackR,                //}右大括号

            splitDot,               //,分割段的符号
            /// <summary>
            /// Consecutive split tokens with nothing but whitespace between them are collapsed into
            /// one by SplitString.
            /// </summary>
            split,                  //;段落结束符
        }
        //获取脚本编译的数组
        public List<ElementString> Element
        {
            // Returns the list object itself, so what a caller holds changes when SplitString runs
            // again.
            get { return m_list; }
        }
        //类型和名称的一一对应
        class TypeName
        {
            public string m_name;       //名称
            public StringType m_type;   //类型
            //构造函数
            public TypeName(string name, StringType type)
            {
                m_name = name;
                m_type = type;
            }
        }
        //查询类型
        StringType FindTypeByName(string name)
        {
            // Linear, exact and case-sensitive match. "If" or "IF" is not a keyword and ends up as
            // a name, and if a name were listed twice the first entry would win.
            foreach (TypeName entry in m_typeName)
            {
                if (entry.m_name == name)
                {
                    return entry.m_type;
                }
            }
            // error here means "not a keyword", after which SplitString tries the integer check.
            return StringType.error;
        }
        //添加类型定义
        void InitTypeClass()
        {
            // Each of the ten keyword types is registered under two spellings, English and
            // Chinese. The token type is the same whichever spelling is used, while the token text
            // keeps the spelling as written.
            m_typeName.Add(new TypeName("function", StringType.function));
            m_typeName.Add(new TypeName("函数", StringType.function));

            m_typeName.Add(new TypeName("event", StringType.eventFunction));
            m_typeName.Add(new TypeName("事件", StringType.eventFunction));

            m_typeName.Add(new TypeName("int", StringType.intType));
            m_typeName.Add(new TypeName("整数", StringType.intType));

            m_typeName.Add(new TypeName("string", StringType.stringType));
            m_typeName.Add(new TypeName("字符串", StringType.stringType));

            m_typeName.Add(new TypeName("if", StringType.ifFun));
            m_typeName.Add(new TypeName("如果", StringType.ifFun));

            m_typeName.Add(new TypeName("else", StringType.elseFun));
            m_typeName.Add(new TypeName("否则", StringType.elseFun));

            m_typeName.Add(new TypeName("for", StringType.forFun));
            m_typeName.Add(new TypeName("循环", StringType.forFun));

            m_typeName.Add(new TypeName("return", StringType.retFun));
            m_typeName.Add(new TypeName("返回", StringType.retFun));

            m_typeName.Add(new TypeName("break", StringType.breakFun));
            m_typeName.Add(new TypeName("跳出循环", StringType.breakFun));

            m_typeName.Add(new TypeName("continue", StringType.continueFun));
            m_typeName.Add(new TypeName("继续", StringType.continueFun));
        }
        //替换颜色的颜色定义
        readonly System.Drawing.Color DefaultColor = System.Drawing.Color.Black;
        readonly System.Drawing.Color BeforeColor = System.Drawing.Color.Blue;
        readonly System.Drawing.Color KeyColor = System.Drawing.Color.Red;
        readonly System.Drawing.Color NameColor = System.Drawing.Color.FromArgb(255, 255, 127, 0);
        readonly System.Drawing.Color NoteColor = System.Drawing.Color.Green;
        readonly System.Drawing.Color IntColor = System.Drawing.Color.FromArgb(255, 0, 255, 255);
        readonly System.Drawing.Color StringColor = System.Drawing.Color.FromArgb(255, 255, 0, 255);
        readonly System.Drawing.Color CalcColor = System.Drawing.Color.FromArgb(255, 127, 127, 127);
        //替换颜色
        void ChangeColor(System.Windows.Forms.RichTextBox box)
        {
            // Resets the whole text to the default colour first. Spans not matched below, such as
            // brackets, braces, ',' , ';' and whitespace, therefore lose any earlier colouring.
            box.SelectAll();
            box.SelectionColor = DefaultColor;
            foreach (ElementString element in m_list)
            {
                if (element.m_type == StringType.note)
                {
                    // Each branch selects the token by its character index and text length. This
                    // lines up with the box because token indices are taken from box.Text with
                    // only a newline appended at its end.
                    box.Select(element.m_index, element.m_str.Length);
                    box.SelectionColor = NoteColor;
                }
                else
                {
                    if (element.m_type == StringType.before)
                    {
                        box.Select(element.m_index, element.m_str.Length);
                        box.SelectionColor = BeforeColor;
                    }
                    else if (element.m_type >= StringType.eventFunction && element.m_type < StringType.otherObject)
                    {
                        box.Select(element.m_index, element.m_str.Length);
                        box.SelectionColor = KeyColor;
                    }
                    else if (element.m_type == StringType.otherObject)
                    {
                        box.Select(element.m_index, element.m_str.Length);
                        box.SelectionColor = NameColor;
                    }
                    else if (element.m_type == StringType.intValue)
                    {
                        box.Select(element.m_index, element.m_str.Length);
                        box.SelectionColor = IntColor;
                    }
                    else if (element.m_type == StringType.stringValue)
                    {
                        box.Select(element.m_index, element.m_str.Length);
                        box.SelectionColor = StringColor;
                    }
                    else if (element.m_type >= StringType.add && element.m_type <= StringType.assign)
                    {
                        box.Select(element.m_index, element.m_str.Length);
                        box.SelectionColor = CalcColor;
                    }
                }
            }
        }
        /// <summary>
        /// 分割脚本
        /// </summary>
        /// <param name="box">需要分词的脚本</param>
        /// <param name="errorString">如果有分词错误，则返回描述</param>
        /// <returns>是否成功</returns>
        public bool SplitString(System.Windows.Forms.RichTextBox box, out string errorString)
        {
            // Cleared up front so a successful call always returns an empty message.
            errorString = "";
            #region 全局变量
            int elementStart = 0;       //字符串所在头的下标
            int curLine = 1;            //当前所在的行
            int elementLine = 1;        //字符串所在的行

            // At most one of these four mode flags is true at a time. New modes are entered only
            // from the between-tokens switch, and only while no other mode is active.
            bool isInNote = false;              ////
            bool isInLongNote = false;          ///**/
            bool isInStringValue = false;       //"白痴"
            bool isInWord = false;              //用于区分整数，名称和关键字
            // Reset here so that a ';' at the very start of a new run is not dropped because of
            // the previous run's last token.
            m_lastType = StringType.error;      //上一个类型

            // The appended newline guarantees that every operator character has a following
            // character to peek at. It also forces a trailing word or line comment to be flushed
            // before the loop ends.
            char[] chSrc = (box.Text + '\n').ToCharArray();     //脚本字符串
            m_list.Clear();                                     //用于保存结果的备用存储器
            string elementText = "";                            //用于临时存储的一个字符串

            int nextIndex = 0;          //用于检查下一个是否是特殊符号的下标
            // Despite its name this is the loop cursor into chSrc. Branches that consume a
            // two-character token advance it one extra step.
            int Length;                 //字符串长度
            #endregion
            #region 对每个char做具体分析，检测到一段文字结束，就添加到结果集中
            for (Length = 0; Length < chSrc.Length; Length++)
            {
                char curChar = chSrc[Length];  //需要处理的单个char
                // Mode checks come first. Inside a comment or string every character, including
                // operators and the other kind of delimiter, is taken literally until the closing
                // sequence.
                if (isInNote)             //在单行注释中？
                {
                    // The newline ends the comment but is not part of its text; curLine is still
                    // advanced at the bottom of the loop.
                    if (curChar != '\n')     //单行注释是以回车结尾
                    {
                        elementText = elementText + curChar;     //单行注释添加到结果
                    }
                    else
                    {
                        //添加注释到结果
                        ListAdd(new ElementString(StringType.note, elementText, elementStart, elementLine));
                        //不在单行注释中
                        isInNote = false;
                    }
                }
                else if (isInLongNote)     //在长注释中？
                {
                    elementText = elementText + curChar;         //注释一定要添加到结果
                    if (curChar == '*')                //判断是否为注释结尾
                    {
                        nextIndex = Length + 1;          //下一个特征
                        if (nextIndex < chSrc.Length &&     //判断这个特征合法
                            chSrc[nextIndex] == '/')
                        {
                            // Skipping the '/' here keeps it from being read again as a division
                            // or as a new comment opener.
                            Length = Length + 1;      //找到这个特征，所以提前
                            //添加注释到结果
                            ListAdd(new ElementString(StringType.note, elementText + '/', elementStart, elementLine));
                            //不在长注释中
                            isInLongNote = false;
                        }
                    }
                }
                else if (isInStringValue)   //在字符串中？
                {
                    elementText = elementText + curChar;//注释一定要添加到结果
                    // There is no escape handling: the first '"' after the opening one closes the
                    // string. A string may span lines and keeps the line of its opening quote.
                    if (curChar == '"')        //判断是否是字符串结尾
                    {
                        //添加字符串到结果
                        ListAdd(new ElementString(StringType.stringValue, elementText, elementStart, elementLine));
                        //不在字符串中
                        isInStringValue = false;
                    }
                }
                else    //不在注释中,不在字符串中
                {
                    if (isInWord)    //在名称或关键字中
                    {
                        // Only the characters listed below end a word. Any other character,
                        // including '.', '#', '"' or any non-ASCII character, is appended to the
                        // word.
                        switch (curChar)  //判断是否是名称或关键字的结尾
                        {
                            case '\t':  //tab
                            case '\n':  //回车
                            case '\r':  //换行
                            case ' ':   //空格
                            case ',':   //方法分割
                            case ';':   //表达式分割
                            case '(':   //方法结尾
                            case ')':   //方法结尾
                            case '+':   //加法
                            case '-':   //减法
                            case '*':   //乘法
                            case '/':   //除法
                            case '%':   //模
                            case '>':   //大于
                            case '<':   //小于
                            case '=':   //赋值
                            case '&':   //位与逻辑与
                            case '|':   //位或逻辑或
                            case '{':   //左大括号
                            case '}':   //右大括号
                            case '!':   //非
                            case '~':   //位非
                            case '^':   //异或
                                {
                                    //检查是否为关键字，并添加到结果集
                                    StringType calcType = FindTypeByName(elementText);
                                    if (calcType != StringType.error)
                                    {
                                        // curLine equals elementLine here, because a word can
                                        // never contain a line break.
                                        ListAdd(new ElementString(calcType, elementText, elementStart, curLine));
                                    }
                                    else if (IsNumber(elementText))
                                    {
                                        //是整数
                                        ListAdd(new ElementString(StringType.intValue, elementText, elementStart, curLine));
                                    }
                                    else
                                    {
                                        //是名称
                                        ListAdd(new ElementString(StringType.otherObject, elementText, elementStart, curLine));
                                    }
                                    //不在名称或关键字中，继续处理当前字符
                                    isInWord = false;
                                }
                                // This break leaves only the inner switch. With isInWord now
                                // false, the same character is handled again by the switch below,
                                // so in "a+b" the '+' becomes its own add token.
                                break;
                            default:
                                {
                                    //名称或关键字的一部分
                                    elementText = elementText + curChar;
                                }
                                // The word keeps growing; nothing is emitted until a terminator
                                // arrives.
                                break;
                        }
                    }
                    //是否不在名称或关键字中
                    if (!isInWord)
                    {
                        // Between tokens, each character does one of five things: completes a one-
                        // or two-character token, opens a comment, string or word, is skipped as
                        // whitespace, or stops the scan as unknown.
                        switch (curChar)
                        {
                            //判断单行或多行注释
                            case '/':
                                nextIndex = Length + 1;          //下一个特征
                                if (nextIndex < chSrc.Length)
                                {
                                    if (chSrc[nextIndex] == '/')
                                    {
                                        isInNote = true;
                                        elementText = "//";
                                        // elementStart records the index of the first '/', and the
                                        // post-increment skips the second opener character, which
                                        // is already in elementText.
                                        elementStart = Length++;   //处理的注释下标
                                        elementLine = curLine;
                                    }
                                    else if (chSrc[nextIndex] == '*')
                                    {
                                        isInLongNote = true;
                                        elementText = "/*";
                                        elementStart = Length++;   //处理的注释下标
                                        elementLine = curLine;
                                    }
                                    else
                                    {
                                        // A '/' not followed by '/' or '*' is division.
                                        ListAdd(new ElementString(StringType.div, "/", Length, curLine));
                                    }
                                }
                                break;
                            //判断字符串
                            case '"':
                                isInStringValue = true;
                                // The string keeps the index and line of its opening quote; the
                                // quote itself starts the text.
                                elementStart = Length;
                                elementLine = curLine;
                                elementText = "\"";  //"
                                break;
                            //判断特殊符号
                            case '!':
                                nextIndex = Length + 1;          //下一个特征
                                if (nextIndex < chSrc.Length)
                                {
                                    // Two-character operators are matched greedily by peeking one
                                    // character ahead. "!=" wins over "!", and Length++ both
                                    // records the start index and consumes the second character.
                                    if (chSrc[nextIndex] == '=')
                                    {
                                        ListAdd(new ElementString(StringType.notEqual, "!=", Length++, curLine));
                                    }
                                    else
                                    {
                                        ListAdd(new ElementString(StringType.notLogic, "!", Length, curLine));
                                    }
                                }
                                break;
                            case '=':
                                nextIndex = Length + 1;          //下一个特征
                                if (nextIndex < chSrc.Length)
                                {
                                    if (chSrc[nextIndex] == '=')
                                    {
                                        ListAdd(new ElementString(StringType.equal, "==", Length++, curLine));
                                    }
                                    else
                                    {
                                        ListAdd(new ElementString(StringType.assign, "=", Length, curLine));
                                    }
                                }
                                break;
                            case '&':
                                nextIndex = Length + 1;          //下一个特征
                                if (nextIndex < chSrc.Length)
                                {
                                    if (chSrc[nextIndex] == '&')
                                    {
                                        ListAdd(new ElementString(StringType.addLogic, "&&", Length++, curLine));
                                    }
                                    else
                                    {
                                        ListAdd(new ElementString(StringType.addCalc, "&", Length, curLine));
                                    }
                                }
                                break;
                            case '|':
                                nextIndex = Length + 1;          //下一个特征
                                if (nextIndex < chSrc.Length)
                                {
                                    if (chSrc[nextIndex] == '|')
                                    {
                                        ListAdd(new ElementString(StringType.orLogic, "||", Length++, curLine));
                                    }
                                    else
                                    {
                                        ListAdd(new ElementString(StringType.orCalc, "|", Length, curLine));
                                    }
                                }
                                break;
                            case '>':
                                nextIndex = Length + 1;          //下一个特征
                                if (nextIndex < chSrc.Length)
                                {
                                    // Tried in order ">>", ">=", then ">". So ">>=" yields ">>"
                                    // followed by a separate assign token.
                                    if (chSrc[nextIndex] == '>')
                                    {
                                        ListAdd(new ElementString(StringType.shiftR, ">>", Length++, curLine));
                                    }
                                    else if (chSrc[nextIndex] == '=')
                                    {
                                        ListAdd(new ElementString(StringType.bigE, ">=", Length++, curLine));
                                    }
                                    else
                                    {
                                        ListAdd(new ElementString(StringType.big, ">", Length, curLine));
                                    }
                                }
                                break;
                            case '<':
                                nextIndex = Length + 1;          //下一个特征
                                if (nextIndex < chSrc.Length)
                                {
                                    // Same order as for '>': "<<=" becomes "<<" followed by "=".
                                    if (chSrc[nextIndex] == '<')
                                    {
                                        ListAdd(new ElementString(StringType.shiftL, "<<", Length++, curLine));
                                    }
                                    else if (chSrc[nextIndex] == '=')
                                    {
                                        ListAdd(new ElementString(StringType.smallE, "<=", Length++, curLine));
                                    }
                                    else
                                    {
                                        ListAdd(new ElementString(StringType.small, "<", Length, curLine));
                                    }
                                }
                                break;
                            case '+':
                                nextIndex = Length + 1;          //下一个特征
                                if (nextIndex < chSrc.Length)
                                {
                                    // Pairs are taken left to right, so "a+++b" tokenises as a,
                                    // "++", "+", b.
                                    if (chSrc[nextIndex] == '+')
                                    {
                                        ListAdd(new ElementString(StringType.adds, "++", Length++, curLine));
                                    }
                                    else
                                    {
                                        ListAdd(new ElementString(StringType.add, "+", Length, curLine));
                                    }
                                }
                                break;
                            case '-':
                                nextIndex = Length + 1;          //下一个特征
                                if (nextIndex < chSrc.Length)
                                {
                                    if (chSrc[nextIndex] == '-')
                                    {
                                        ListAdd(new ElementString(StringType.subs, "--", Length++, curLine));
                                    }
                                    else
                                    {
                                        // Numbers are never signed at this stage. "-5" becomes a
                                        // sub token followed by intValue "5", because '-' also
                                        // ends any word before it.
                                        ListAdd(new ElementString(StringType.sub, "-", Length, curLine));
                                    }
                                }
                                break;
                            case '*':
                                // Single-character operators need no lookahead.
                                ListAdd(new ElementString(StringType.mul, curChar.ToString(), Length, curLine));
                                break;
                            case '%':
                                ListAdd(new ElementString(StringType.mod, curChar.ToString(), Length, curLine));
                                break;
                            case '~':
                                ListAdd(new ElementString(StringType.notCalc, curChar.ToString(), Length, curLine));
                                break;
                            case '^':
                                ListAdd(new ElementString(StringType.xor, curChar.ToString(), Length, curLine));
                                break;
                            //添加括号
                            case '(':
                                ListAdd(new ElementString(StringType.brackL, curChar.ToString(), Length, curLine));
                                break;
                            case ')':
                                ListAdd(new ElementString(StringType.brackR, curChar.ToString(), Length, curLine));
                                break;
                            case '{':
                                ListAdd(new ElementString(StringType.bBrackL, curChar.ToString(), Length, curLine));
                                break;
                            case '}':
                                ListAdd(new ElementString(StringType.bBrackR, curChar.ToString(), Length, curLine));
                                break;
                            case '#':
                                ListAdd(new ElementString(StringType.before, curChar.ToString(), Length, curLine));
                                break;
                            case ',':
                                ListAdd(new ElementString(StringType.splitDot, curChar.ToString(), Length, curLine));
                                break;
                            case ';':
                                // Collapses runs: ";;;" and "; ;" each yield one split token. A
                                // comment between them, as in ";//x\n;", sets m_lastType to note,
                                // so both semicolons are kept.
                                if (m_lastType == StringType.split)
                                    break;
                                ListAdd(new ElementString(StringType.split, ";", Length, curLine));
                                break;
                            default:
                                //是否是数字，字母，_，汉字
                                if (curChar > 0xFF ||
                                    curChar <= '9' && curChar >= '0' ||
                                    curChar <= 'z' && curChar >= 'a' ||
                                    curChar <= 'Z' && curChar >= 'A' ||
                                    curChar == '_')
                                {
                                    isInWord = true;
                                    elementStart = Length;
                                    elementLine = curLine;
                                    elementText = curChar.ToString();
                                }
                                else if (!char.IsWhiteSpace(curChar))
                                {
                                    //未知标志
                                    ChangeColor(box);
                                    box.Select(Length, 1);
                                    box.SelectionBackColor = System.Drawing.Color.Red;
                                    box.SelectionColor = System.Drawing.Color.White;
                                    errorString = string.Format(ErrorCode.Error_1, ErrorCode.Error_3, curLine, curChar);
                                    return false;
                                }
                                break;
                        } 
                    }
                }
                //行号递增
                if (curChar == '\n')
                {
                    // Counted after the character is handled, so each token's line is that of its
                    // first character. Newlines inside comments and strings are counted too.
                    curLine++;
                }
            }
            #endregion
            #region 完结检查
            //查看是否还没处理完毕
            if (isInLongNote)
            {
                //注释一定要添加到结果
                ListAdd(new ElementString(StringType.note, elementText, elementStart, elementLine));
            }
            else if (isInStringValue)
            {
                //字符串一定要添加到结果
                ListAdd(new ElementString(StringType.stringValue, elementText, elementStart, elementLine));
            }
            //替换颜色 
            ChangeColor(box);
            //查看是否没有结束
            if (isInStringValue | isInLongNote)
            {
                // Only an unclosed block comment or string can still be open at this point, since
                // the appended newline closes any line comment and flushes any word. The partial
                // token was just added last, so it is the span highlighted.
                Length = m_list.Count - 1;   //获取最后一个下标
                box.Select(m_list[Length].m_index, m_list[Length].m_str.Length);  //获取此字符串
                box.SelectionBackColor = System.Drawing.Color.Red;
                box.SelectionColor = System.Drawing.Color.White;
                errorString = ErrorCode.Error_2;
                return false;
            }
            //删除所有注释
            Length = m_list.Count;      //获取总数
            // Comments are removed only now, after ChangeColor has coloured them. The index does
            // not advance after a removal, so adjacent comments are all caught.
            nextIndex = 0;                 //下标
            //检查
            while (nextIndex < Length)
            {
                if (m_list[nextIndex].m_type == StringType.note)
                {
                    m_list.RemoveAt(nextIndex);  //删除
                    Length = Length - 1;        //减少总数                   
                }
                else
                {
                    nextIndex = nextIndex + 1;       //上移下标
                }
            }
            #endregion
            // On success m_list holds every non-comment token in source order, with the index and
            // line of each.
            return true;
        }
        #region 辅助函数
        //整数检查
        static bool StringToInt(string str, out int value)
        {
            // A word longer than two characters that starts with "0x" or "0X" is parsed as
            // hexadecimal from its third character; anything else goes to plain Int32.Parse. For
            // example, "0x1F" gives 31 and "0xFFFFFFFF" gives -1.
            value = 0;
            char[] chSrc = str.ToCharArray();
            // A bare "0x" has only two characters, so it skips this branch, fails the decimal
            // parse and becomes a name.
            if (chSrc.Length > 2 && chSrc[0] == '0')
            {
                if (chSrc[1] == 'x' || chSrc[1] == 'X')
                {
                    try
                    {
                        value = Int32.Parse(str.Substring(2), System.Globalization.NumberStyles.HexNumber);
                        return true;
                    }
                    catch
                    {
                        // A malformed hex word returns false here without trying a decimal parse.
                        return false;
                    }

                }
            }
            try
            {
                // Format and overflow failures alike land in the catch below, so any word outside
                // Int32 range is not a number.
                value = Int32.Parse(str);
                return true;
            }
            catch
            {
                return false;
            }
        }
        //添加到结果集，还会保存最后一个插入的字符串类型
        void ListAdd(ElementString ele)
        {
            // Every token must go through here so that m_lastType stays in step with the last
            // entry of m_list for the semicolon check.
            m_list.Add(ele);
            m_lastType = ele.m_type;
        }
        //是否是数字
        static bool IsNumber(string str)
        {
            int value;
            // The parsed value is discarded; tokens keep only their text.
            return StringToInt(str, out value);
        }
        #endregion
        #region 临时类，保存分词的临时存放
        /// <summary>
        /// 临时类，保存分词的临时存放
        /// </summary>
        public class ElementString
        {
            public StringType m_type;   //类型
            public string m_str;        //字符串
            /// <summary>
            /// Zero-based character offset into the box text, used with m_str.Length to select the
            /// token.
            /// </summary>
            public int m_index;         //字符串所在字符串编辑框里的下标
            /// <summary>
            /// One-based, since the line counter in SplitString starts at 1.
            /// </summary>
            public int m_line;          //字符串所在字符串编辑框里的行数
            //构造函数
            public ElementString()
            { }
            //构造函数
            public ElementString(StringType type, string str, int index, int line)
            {
                m_type = type;
                m_str = str;
                m_index = index;
                m_line = line;
            }
        }
        #endregion
    }
}
