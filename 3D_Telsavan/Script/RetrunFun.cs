/*
 * Describes a return statement whose optional expression lives in m_calc, null until set, tagged
 * returnFun.
 */
namespace _3D_Telsavan.Script
{
    /// <summary>
    /// return语句的定义
    /// </summary>
    public class RetrunFun : ErrorBase, SingleExecution
    {
        public EnumSingleExe thisType
        {
            get { return EnumSingleExe.returnFun; }
        }

        //可计算的表达式
        public CalcElement m_calc = null;
    }
}
