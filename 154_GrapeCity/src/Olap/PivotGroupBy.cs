namespace GrapeCity.Olap
{
    using System;

    /// <summary>
    /// 分组依据
    /// </summary>
    enum PivotGroupBy : byte
    {

        /// <summary>
        /// 范围
        /// </summary>
        Range,

        /// <summary>
        /// 秒
        /// </summary>
        Seconds,

        /// <summary>
        /// 分
        /// </summary>
        Minutes,

        /// <summary>
        /// 时
        /// </summary>
        Hours,

        /// <summary>
        /// 天
        /// </summary>
        Days,

        /// <summary>
        /// 月
        /// </summary>
        Months,

        /// <summary>
        /// 季度
        /// </summary>
        Quarters,

        /// <summary>
        /// 年
        /// </summary>
        Years
    }
}
