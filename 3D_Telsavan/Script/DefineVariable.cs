namespace _3D_Telsavan.Script
{
    /// <summary>
    /// 定义的变量
    /// </summary>
    public class DefineVariable : ErrorBase
    {
        //类型
        public ParamType type;
        //名称
        public string name = "";
    }
    
}
