namespace GrapeCity.Olap
{
    using System;

    /// <summary>
    /// 透视图数据显示方式
    /// </summary>
    enum PivotShowDataAs : byte
    {

        /// <summary>
        /// 普通
        /// </summary>
        Normal,

        /// <summary>
        /// 差异
        /// </summary>
        Difference,

        /// <summary>
        /// 百分比
        /// </summary>
        Percentage,

        /// <summary>
        /// 百分比差异
        /// </summary>
        PercentageDifference,

        /// <summary>
        /// 累计汇总
        /// </summary>
        RunningTotal,

        /// <summary>
        /// 行百分比
        /// </summary>
        PercentageOfRow,

        /// <summary>
        /// 列百分比
        /// </summary>
        PercentOfColumn,

        /// <summary>
        /// 总百分比
        /// </summary>
        PercentageOfTotal,

        /// <summary>
        /// 指数
        /// </summary>
        Index
    }
}
