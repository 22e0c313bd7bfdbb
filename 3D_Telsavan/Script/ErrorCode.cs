namespace _3D_Telsavan.Script
{
    /// <summary>
    /// 报错类，用于杯具解析
    /// </summary>
    public class ErrorCode
    {
        //无错误
        public static readonly string Error_0 = Language.Script_Error0;
        //未闭合的注释
        public static readonly string Error_1 = Language.Script_Error1;
        //未闭合的字符串
        public static readonly string Error_2 = Language.Script_Error2;
        //未知标志
        public static readonly string Error_3 = Language.Script_Error3;
        //未结尾
        public static readonly string Error_4 = Language.Script_Error4;

        //未定义的说明符
        public static readonly string Error_5 = Language.Script_Error5;
        //已经存在同名事件
        public static readonly string Error_6 = Language.Script_Error6;
        //已经存在同名函数
        public static readonly string Error_7 = Language.Script_Error7;

        //括号未闭合
        public static readonly string Error_8 = Language.Script_Error8;

        //错误的定义顺序
        public static readonly string Error_9 = Language.Script_Error9;
        //错误的定义顺序
        public static readonly string Error_10 = Language.Script_Error10;
        //缺少(或者参数异常
        public static readonly string Error_11 = Language.Script_Error11;
        //缺少(或者参数异常
        public static readonly string Error_12 = Language.Script_Error12;
        //语句不完整
        public static readonly string Error_13 = Language.Script_Error13;
        //语句不完整
        public static readonly string Error_14 = Language.Script_Error14;
        //缺少(或者参数异常
        public static readonly string Error_15 = Language.Script_Error15;
        //缺少(或者参数异常
        public static readonly string Error_16 = Language.Script_Error16;
        //多余的输入参数
        public static readonly string Error_17 = Language.Script_Error17;
        //缺失数据值
        public static readonly string Error_18 = Language.Script_Error18;
        //数据尝试运算但都不是运算符
        public static readonly string Error_19 = Language.Script_Error19;
        //缺失必要运算符
        public static readonly string Error_20 = Language.Script_Error20;
    }
}
