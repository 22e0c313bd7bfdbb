/*
 * Collects the parsed content of a whole script: variable definitions, top-level calculations,
 * calls in m_before, events and functions, each event or function as an ExecutionFunction.
 */
using System.Collections.Generic;

namespace _3D_Telsavan.Script
{
    /// <summary>
    /// 全部脚本的变量与函数的集
    /// </summary>
    public class ScriptDescribe
    {
        //变量定义
        public List<DefineVariable> m_defVar = new List<DefineVariable>();
        //默认执行的内容
        public List<CalcElement> m_calcs = new List<CalcElement>();
        //包含预定义类
        public List<CallFunction> m_before = new List<CallFunction>();
        //包含可执行事件
        public List<ExecutionFunction> m_events = new List<ExecutionFunction>();
        //包含可执行函数
        public List<ExecutionFunction> m_functions = new List<ExecutionFunction>();

        //外部函数集
        public static List<ExtFunctionDefine> m_extFunction = new List<ExtFunctionDefine>();
        /// <summary>
        /// Static, so external function and variable definitions are shared by every ScriptDescribe
        /// instance.
        /// </summary>
        public static List<ExtVariable> m_extVar = new List<ExtVariable>();

        /// <summary>
        /// Empties only the per-script lists, so an instance can be reused for another script. The
        /// static external tables keep their entries.
        /// </summary>
        public void Clear()
        {
            m_defVar.Clear();
            m_calcs.Clear();
            m_before.Clear();
            m_events.Clear();
            m_functions.Clear();
        }
    }
}
