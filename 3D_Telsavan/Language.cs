/*
 * Holds every user-facing Chinese string as a compile-time constant. The strings are grouped by
 * where they appear: resources, animation types, menus, editors, views, field labels, dialog
 * buttons and titles, messages, serial-port debugging, compiler output and script-check errors.
 * Because they are const, each value is copied into every use at compile time. Several entries are
 * format strings whose placeholders must be kept intact when the text is changed.
 */
namespace _3D_Telsavan
{
    /// <summary>
    /// 界面文字
    /// </summary>
    public class Language
    {
        public const string CompanyName = "示例科技";
        public const string WebUrl = "http://www.studio.example";
        public const string Hint = "提示";
        public const string Default = "默认";

        // 资源
        public const string Source = "资源";
        public const string SourceCartoon = "动画";
        public const string SourceGraph = "图形";
        public const string SourcePalette = "调色板";
        public const string SourceIndex = "索引";

        // 动画类型
        public const string CartoonType1 = "帧动画";
        public const string CartoonType2 = "脚本动画";
        public const string CartoonType3 = "音频动画";

        // 菜单
        public const string MenuAdd = "添加";
        public const string MenuDelete = "删除";
        public const string MenuRename = "重命名";
        public const string MenuCopy = "复制";
        public const string MenuPaste = "粘贴";
        public const string MenuMoveUp = "上移";
        public const string MenuMoveDown = "下移";
        public const string MenuMax = "最大化";
        public const string MenuSet = "设置颜色";
        public const string MenuChangeColor = "替换颜色";
        public const string MenuWord = "写字";
        public const string MenuGraphFun = "图形功能";
        /// <summary>
        /// MenuGraphFun2, MenuBallFun2 and MenuTitleFun2 are the short forms (graph, ball, caption)
        /// of the entries just above them.
        /// </summary>
        public const string MenuGraphFun2 = "图形";
        public const string MenuBallFun = "球功能";
        public const string MenuBallFun2 = "球";
        public const string MenuTitleFun = "字幕功能";
        public const string MenuTitleFun2 = "字幕";
        public const string MenuAboutAs = "关于";
        public const string MenuHelp = "帮助";
        public const string MenuFile = "文件";
        public const string MenuNew = "新建";
        public const string MenuOpen = "打开...";
        public const string MenuSave = "保存";
        public const string MenuSaveAs = "另存为...";
        public const string MenuCompile = "编译";
        public const string MenuCheck = "检查";
        public const string MenuBuild = "生成固件";
        public const string MenuSerial = "串口";

        // 编辑
        public const string EditScript = "编辑脚本";
        public const string EditByte = "字节";
        public const string EditWord = "字";
        public const string EditDWord = "双字";
        public const string EditSign = "有符号";
        public const string EditColorMix = "混合";
        public const string EditStyle_1 = "从右到左";
        public const string EditStyle_2 = "从左到右";

        // 视图
        public const string ViewFront = "正视图";
        public const string ViewTop = "俯视图";
        public const string ViewLeft = "左视图";

        // 标签
        public const string LabelName = "名称";
        public const string LabelSize = "尺寸";
        public const string LabelIndex = "层";
        /// <summary>
        /// LabelStart and LabelLenth label the two boxes of FormModifyPostion.
        /// </summary>
        public const string LabelStart = "开始";
        public const string LabelEnd = "结束";
        public const string LabelLocation = "位置";
        public const string LabelAngle = "角度";
        public const string LabelAxis = "旋转轴";
        public const string LabelCenter = "中心";
        public const string LabelRadius = "半径";
        public const string LabelColorIn = "内部颜色";
        public const string LabelColorOut = "外部颜色";
        public const string LabelEmpty = "空心";
        public const string LabelGraphType = "绘制方式";
        public const string LabelHigh = "高度";
        public const string LabelStyle = "方向";
        /// <summary>
        /// The unit is part of the text, so the delay is presented in milliseconds.
        /// </summary>
        public const string LabelDelay = "延时(ms)";
        public const string LabelLoop = "循环次数";
        public const string LabelFrameCount = "帧数";
        public const string LabelExeTime = "执行时间";
        public const string LabelAudioType = "音频类型";
        public const string LabelLenth = "长度";

        // 对话框
        public const string ButtonOK = "确定";
        public const string ButtonCancel = "取消";
        public const string ButtonCheck = "检查";
        /// <summary>
        /// TitleColor titles FormPalette and TitleModifyPostion titles FormModifyPostion.
        /// </summary>
        public const string TitleColor = "选择颜色";
        public const string TitleModifyPostion = "修改位置";

        // 消息
        public const string MsgMakeupSureDelete = "确定要删除“{0}”吗？";
        public const string MsgFileInvalid = "无法打开工程文件“{0}”";
        public const string FileFilter = "工程文件";
        public const string MsgSerialOpenFail = "串口打开失败";
        public const string MsgSerialNotOpen = "串口未打开";
        /// <summary>
        /// The message spells out the expected input: hex bytes separated by spaces.
        /// </summary>
        public const string MsgSerialDataError = "数据格式错误，请输入十六进制字节，如 01 02 0A";

        // 串口调试
        public const string SerialTitle = "串口调试";
        public const string SerialPort = "端口";
        /// <summary>
        /// The label itself tells the user that a baud rate of 0 means automatic.
        /// </summary>
        public const string SerialBaud = "波特率(0自动)";
        public const string SerialOpen = "打开";
        public const string SerialClose = "关闭";
        public const string SerialSendChar = "发送文字";
        public const string SerialSendData = "发送数据";
        public const string SerialUpdate = "升级";
        public const string SerialStop = "停止";

        // 编译
        public const string Compile_ErrorLenth = "{0}名称“{1}”过长";
        public const string Compile_ErrorCalc = "{0}名称“{1}”的表达式错误";
        public const string Compile_NotFound = "找不到{0}“{1}”";
        /// <summary>
        /// {0:P1} formats a fraction as a percentage with one decimal, so 0.8234 prints as 82.3
        /// with a percent sign, spaced according to the current culture.
        /// </summary>
        public const string Compile_Size = "数据超出存储空间（{0:P1}）";
        public const string Compile_Output = "编译成功，存储空间使用 {0:P1}";

        // 脚本错误
        public const string Script_Error0 = "脚本检查通过";
        /// <summary>
        /// {1} fills the line-number position in the text; {0} comes before it and {2} after it,
        /// separated by a full-width comma and colon.
        /// </summary>
        public const string Script_Error1 = "{0}，第{1}行：{2}";
        public const string Script_Error2 = "脚本未结尾（注释或字符串未闭合）";
        public const string Script_Error3 = "未知标志";
        public const string Script_Error4 = "语法错误";
        public const string Script_Error5 = "未定义的说明符";
        public const string Script_Error6 = "表达式无法计算";
        public const string Script_Error7 = "非法数据";
        public const string Script_Error8 = "函数名或变量名未定义";
        public const string Script_Error9 = "错误的定义顺序";
        public const string Script_Error10 = "错误的定义顺序";
        public const string Script_Error11 = "缺少(或者参数异常";
        public const string Script_Error12 = "已经存在同名函数";
        public const string Script_Error13 = "已经存在同名事件";
        public const string Script_Error14 = "类型与定义不一致";
        public const string Script_Error15 = "缺少(或者参数异常";
        public const string Script_Error16 = "函数缺少返回值";
        public const string Script_Error17 = "多余的输入参数";
        public const string Script_Error18 = "缺失数据值";
        public const string Script_Error19 = "数据尝试运算但都不是运算符";
        public const string Script_Error20 = "缺失必要运算符";
    }
}
