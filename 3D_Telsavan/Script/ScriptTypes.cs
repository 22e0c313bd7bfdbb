namespace _3D_Telsavan.Script
{
    public enum ParamRegion
    {
        /// <summary>
        /// 系统全局变量
        /// </summary>
        system,
        /// <summary>
        /// 局部变量
        /// </summary>
        local,
        /// <summary>
        /// 函数运行域内
        /// </summary>
        inFun
    };

    /// <summary>
    /// Value kinds for a script parameter: a null kind, integer or string.
    /// </summary>
    public enum ParamType
    {
        Tnull,
        Tint,
        Tstring
    };

    public enum EnumSingleExe
    {
        calc,
        ifFun,
        forFun,
        returnFun,
        breakFun,
        continueFun,
    }

    /// <summary>
    /// Each implementer reports its statement kind through thisType, so code can branch on that
    /// enum value without checking runtime types.
    /// </summary>
    public interface SingleExecution
    {
        EnumSingleExe thisType { get; }
    }
}
