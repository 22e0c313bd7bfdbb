using System.Collections.Generic;

namespace _3D_Telsavan.Script
{
    /// <summary>
    /// 定义的事件|函数，可执行的函数域
    /// </summary>
    public class ExecutionFunction : ErrorBase
    {
        //返回值类型
        public ParamType m_retType;
        //函数名称
        public string name = "";

        //存储输入量的构建器
        public List<DefineVariable> m_inputParam = new List<DefineVariable>();
        //函数域的定义变量表
        public List<DefineVariable> m_varDef = new List<DefineVariable>();
        //可执行函数域
        public List<SingleExecution> m_exes = new List<SingleExecution>();
    }
}
