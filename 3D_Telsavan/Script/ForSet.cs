/*
 * Describes a for loop. It holds a list of initialisation expressions, one condition expression, a
 * list of after-step expressions and a body of statements, and tags itself forFun.
 */
using System.Collections.Generic;

namespace _3D_Telsavan.Script
{
    /// <summary>
    /// for函数的定义
    /// </summary>
    public class ForSet : ErrorBase, SingleExecution
    {
        public EnumSingleExe thisType
        {
            get { return EnumSingleExe.forFun; }
        }

        //初始化
        public List<CalcElement> m_init = new List<CalcElement>();
        //逻辑
        public CalcElement m_logical = new CalcElement();
        //后续
        public List<CalcElement> m_after = new List<CalcElement>();
        //可执行
        public List<SingleExecution> m_do = new List<SingleExecution>();
    }
}
