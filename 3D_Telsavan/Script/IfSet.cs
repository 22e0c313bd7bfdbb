/*
 * Describes an if statement as an ordered chain of condition-and-body pairs in m_logical. Each
 * LogicClass holds one condition, null until set, and its own list of statements.
 */
using System.Collections.Generic;

namespace _3D_Telsavan.Script
{
    /// <summary>
    /// if语句的定义，由一条或多条if--else组合
    /// </summary>
    public class IfSet : ErrorBase, SingleExecution
    {
        public EnumSingleExe thisType
        {
            get { return EnumSingleExe.ifFun; }
        }

        //存储多个if--else语句
        public List<LogicClass> m_logical = new List<LogicClass>();

        //if--else语句定义
        public class LogicClass
        {
            public CalcElement m_logical = null;   //逻辑
            public List<SingleExecution> m_do = new List<SingleExecution>(); //可执行的语句集
        }
    }
}
