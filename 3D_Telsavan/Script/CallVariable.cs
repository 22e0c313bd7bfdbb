namespace _3D_Telsavan.Script
{
    /// <summary>
    /// 静态变量调用
    /// </summary>
    public class CallVariable : ErrorBase
    {
        //函数所在的范围，属于哪个命名空间
        public ParamRegion regionType;
        //函数名称
        public string m_name = "";
        //返回值
        public ParamType m_retType;
    }
}
