using System.Collections.Generic;

namespace _3D_Telsavan.Script
{
    /// <summary>
    /// 函数的调取的定义，描述调用那个函数，输入了那些参数
    /// </summary>
    public class CallFunction : ErrorBase
    {
        //函数所在的范围，属于哪个命名空间
        public ParamRegion regionType;
        //函数名称
        public string m_name = "";
        //返回值
        public ParamType m_retType;

        //保存参数列表
        public List<CalcElement> m_inputParam = new List<CalcElement>();
    }
}
