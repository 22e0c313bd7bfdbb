/*
 * Marks a continue statement, carrying only position data and the continueFun tag.
 */
namespace _3D_Telsavan.Script
{
    public class ContinueFun : ErrorBase, SingleExecution
    {
        public EnumSingleExe thisType
        {
            get { return EnumSingleExe.continueFun; }
        }
    }
}
