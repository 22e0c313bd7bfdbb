using System.Collections.Generic;

namespace _3D_Telsavan.Script
{
    /// <summary>
    /// 方法的定义，可以作为自定义函数库的构建元始
    /// </summary>
    public class ExtFunctionDefine
    {
        //使用范围（自定义|系统|全局）
        public ParamRegion regionType;
        //参数定义表
        public List<ParamType> param = new List<ParamType>();
        //返回值类型
        public ParamType retParam;
        //函数名称
        public string name = "";
    }
}
