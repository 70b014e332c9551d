namespace GrapeCity.Olap
{
    /// <summary>
    /// 透视项的类型
    /// </summary>
    enum PivotItemType : byte
    {

        /// <summary>
        /// 数据
        /// </summary>
        Data,

        /// <summary>
        /// 缺省
        /// </summary>
        Default,

        /// <summary>
        /// 求和
        /// </summary>
        Sum,

        /// <summary>
        /// 计数
        /// </summary>
        CountA,

        /// <summary>
        /// 平均值
        /// </summary>
        Average,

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
        /// 数值计数
        /// </summary>
        Count,

        /// <summary>
        /// 标准差（样本）
        /// </summary>
        StdDev,

        /// <summary>
        /// 标准差（总体）
        /// </summary>
        StdDevP,

        /// <summary>
        /// 统计方差（样本）
        /// </summary>
        Var,

        /// <summary>
        /// 统计方差（总体）
        /// </summary>
        VarP,

        /// <summary>
        /// 总和
        /// </summary>
        GrandTotalItem,

        /// <summary>
        /// 空项
        /// </summary>
        BlankPivotItem
    }

}
