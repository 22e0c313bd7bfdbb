namespace _3D_Telsavan.Script
{
    /// <summary>
    /// 静态变量描述
    /// </summary>
    public class ExtVariable
    {
        //使用范围
        public ParamRegion regionType;
        //类型
        public ParamType retParam;
        //名称
        public string name = "";
    }
}
