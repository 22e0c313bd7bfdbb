/*
 * Describes one computable node of a parsed expression. calcType holds the operation, paramType1
 * and paramType2 say what kind each of the two operand slots is, obj1 and obj2 hold their
 * payloads, and retType holds the result type. Its thisType tag is calc, so an expression node can
 * sit directly in any SingleExecution statement list, next to if, for and return statements.
 */
using System;

namespace _3D_Telsavan.Script
{
    /// <summary>
    /// 表达式中的可计算部分
    /// </summary>
    public class CalcElement : ErrorBase, SingleExecution
    {
        //计算类型
        public enum CalcType
        {
            singleValue,                //单值表达式
            minus,                      //负号

            notCalc,                    //位运算非
            notLogic,                   //逻辑运算非

            /// <summary>
            /// Increment and decrement each have separate before and after members here. The
            /// tokenizer, by contrast, emits a single adds or subs token for "++" or "--" wherever
            /// it appears.
            /// </summary>
            addsBrefore,                //自增在符号前
            addsAfter,                  //自增在符号后
            subsBrefore,                //自减在符号前
            subsAfter,                  //自减在符号后

            add,                        //加法
            sub,                        //减法
            mul,                        //乘法
            div,                        //除法
            mod,                        //模
            shiftL,                     //左移
            shiftR,                     //右移
            addCalc,                    //位运算与
            orCalc,                     //位运算或
            xor,                        //异或
            equal,                      //等于
            notEqual,                   //不等于
            andLogic,                   //逻辑运算与
            orLogic,                    //逻辑运算或

            bigThen,
            bigEThen,
            smallThen,
            smallEThen,       

            assign,                     //赋值
        }
        public enum thisParamType
        {
            valueType,    
            varType,     
            calcType,    
            call,      
        }

        //存储的数据类型
        public bool m_isChange;         //是否已由运算符和操作数合并成运算
        public CalcType calcType;       //计算类型
        //判断类型
        public thisParamType paramType1, paramType2;   //左右判断
        /// <summary>
        /// Declared as Object, so they can hold any value. paramType1 and paramType2 are the only
        /// kind tags on this class.
        /// </summary>
        public Object obj1, obj2;           //最终结果参考
        //返回值类型标记（编译变量）
        public ParamType retType;       //返回值类型

        /// <summary>
        /// Implementing SingleExecution with this tag lets a CalcElement be stored directly in
        /// lists such as ForSet.m_do or IfSet.LogicClass.m_do.
        /// </summary>
        public EnumSingleExe thisType
        {
            get { return EnumSingleExe.calc; }
        }
    }
}
