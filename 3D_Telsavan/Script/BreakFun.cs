/*
 * Marks a break statement. It carries only the source position inherited from ErrorBase and the
 * breakFun statement tag.
 */
namespace _3D_Telsavan.Script
{
    /// <summary>
    /// break语句的定义
    /// </summary>
    public class BreakFun : ErrorBase, SingleExecution
    {
        public EnumSingleExe thisType
        {
            get { return EnumSingleExe.breakFun; }
        }
    }
}
