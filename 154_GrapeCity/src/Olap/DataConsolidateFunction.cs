namespace GrapeCity.Olap
{

    /// <summary>
    /// 汇总函数
    /// </summary>
    enum DataConsolidateFunction : byte
    {

        /// <summary>
        /// 平均值
        /// </summary>
        Average,

        /// <summary>
        /// 计数
        /// </summary>
        Count,

        /// <summary>
        /// 数值计数
        /// </summary>
        CountNumbers,

        /// <summary>
        /// 最大值
        /// </summary>
        Max,

        /// <summary>
        /// 最小值
        /// </summary>
        Min,

        /// <summary>
        /// 乘积
        /// </summary>
        Product,

        /// <summary>
        /// 标准差（基于样本）
        /// </summary>
        StdDev,

        /// <summary>
        /// 标准差（基于总体）
        /// </summary>
        StdDevP,

        /// <summary>
        /// 求和
        /// </summary>
        Sum,

        /// <summary>
        /// 统计方差（基于样本）
        /// </summary>
        Var,

        /// <summary>
        /// 统计方差（基于总体）
        /// </summary>
        VarP
    }
}
