/*
 * Builds the table of built-in script functions and events that the compiler checks scripts
 * against. The constructor registers 14 functions in m_Functions, each with a return type and its
 * parameter types in call order, all tagged ParamRegion.system. It registers OnLoop as the only
 * event. Each instance fills its own lists from scratch, so instances share no state.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace _3D_Telsavan.Script
{
    /// <summary>
    /// 预定义的系统函数，方便编译器判断
    /// 每个函数对应修改脚本运行类即可
    /// </summary>
    public class SystemFunctionDef
    {
        /// <summary>
        /// 系统函数的定义
        /// </summary>
        public List<ExtFunctionDefine> m_Functions = new List<ExtFunctionDefine>();
        public List<ExtFunctionDefine> m_BeforeFunctions = new List<ExtFunctionDefine>();
        /// <summary>
        /// 系统变量的定义
        /// </summary>
        public List<ExtVariable> m_Vars = new List<ExtVariable>();
        /// <summary>
        /// 系统的所有事件定义
        /// </summary>
        public List<string> m_events = new List<string>();

        public SystemFunctionDef()
        {
            #region 预定义的函数
            // The second argument is the return type and the rest are parameter types in order;
            // TraceN is declared with return type Tnull and a single string parameter.
            AddNewFunction(m_Functions, "TraceN", ParamType.Tnull, ParamType.Tstring);
            AddNewFunction(m_Functions, "String", ParamType.Tstring, ParamType.Tint);
            AddNewFunction(m_Functions, "Wait", ParamType.Tnull, ParamType.Tint);
            AddNewFunction(m_Functions, "Clean", ParamType.Tnull, ParamType.Tint);
            // Point is declared with five int parameters, Line with eight, and Graph with two
            // strings followed by six ints.
            AddNewFunction(m_Functions, "Point", ParamType.Tnull, ParamType.Tint, ParamType.Tint, ParamType.Tint, ParamType.Tint, ParamType.Tint);
            AddNewFunction(m_Functions, "Line", ParamType.Tnull, ParamType.Tint, ParamType.Tint, ParamType.Tint, ParamType.Tint, ParamType.Tint, ParamType.Tint, ParamType.Tint, ParamType.Tint);
            AddNewFunction(m_Functions, "Graph", ParamType.Tnull, ParamType.Tstring, ParamType.Tstring, ParamType.Tint, ParamType.Tint, ParamType.Tint, ParamType.Tint, ParamType.Tint, ParamType.Tint);
            AddNewFunction(m_Functions, "GetIndex", ParamType.Tint, ParamType.Tstring, ParamType.Tint, ParamType.Tint);
            // Functions given only a return type, such as GetRandomColor, GetTick and GetKey,
            // receive an empty params array and so get an empty parameter list.
            AddNewFunction(m_Functions, "GetRandomColor", ParamType.Tint);
            AddNewFunction(m_Functions, "GetTick", ParamType.Tint);
            AddNewFunction(m_Functions, "GetAdc", ParamType.Tint, ParamType.Tint);
            AddNewFunction(m_Functions, "GetRealAdc", ParamType.Tint, ParamType.Tint);
            AddNewFunction(m_Functions, "EnabledKey", ParamType.Tnull, ParamType.Tint);
            AddNewFunction(m_Functions, "GetKey", ParamType.Tint);
            #endregion

            #region 添加预定义事件
            // OnLoop is the only event name registered.
            AddNewEvent("OnLoop");
            #endregion
        }

        /// <summary>
        /// 添加预定义的函数
        /// </summary>
        /// <param name="functions"></param>
        /// <param name="name"></param>
        /// <param name="retType"></param>
        /// <param name="inputType"></param>
        void AddNewFunction(List<ExtFunctionDefine> functions, string name, ParamType retType, params ParamType[] inputType)
        {
            // Each entry built here is tagged ParamRegion.system, as are the variables built by
            // AddNewVariable.
            ExtFunctionDefine newFun = new ExtFunctionDefine();
            newFun.name = name;
            newFun.regionType = ParamRegion.system;
            newFun.retParam = retType;
            // A params array is non-null whenever values or nothing are passed, but a caller can
            // pass null explicitly; this check turns that case into an empty parameter list.
            if (inputType != null)
            {
                foreach (ParamType Type in inputType)
                {
                    newFun.param.Add(Type);
                }
            }
            // Names aren't checked for duplicates, so adding the same name twice gives two
            // entries.
            functions.Add(newFun);
        }

        /// <summary>
        ///添加预定义的变量
        /// </summary>
        /// <param name="name"></param>
        /// <param name="type"></param>
        void AddNewVariable(string name, ParamType type)
        {
            // Built the same way as a function entry, but with a single type in place of a return
            // and parameter list, and appended to m_Vars.
            ExtVariable newVar = new ExtVariable();
            newVar.name = name;
            newVar.regionType = ParamRegion.system;
            newVar.retParam = type;
            m_Vars.Add(newVar);
        }
        /// <summary>
        /// 添加预定义的事件
        /// </summary>
        /// <param name="name"></param>
        void AddNewEvent(string name)
        {
            // Events are stored by name only, with no type information.
            m_events.Add(name);
        }
    }
}
