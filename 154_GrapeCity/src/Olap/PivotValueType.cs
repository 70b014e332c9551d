namespace GrapeCity.Olap
{
    using System;

    /// <summary>
    /// 值类型
    /// </summary>
    enum PivotValueType : byte
    {

        /// <summary>
        /// 空
        /// </summary>
        Empty,

        /// <summary>
        /// 错误
        /// </summary>
        Error,

        /// <summary>
        /// 布尔值
        /// </summary>
        Logical,

        /// <summary>
        /// 字符串
        /// </summary>
        Text,

        /// <summary>
        /// 数字
        /// </summary>
        Number,

        /// <summary>
        /// 日期
        /// </summary>
        DateTime,

        /// <summary>
        /// 索引
        /// </summary>
        SharedIndex = 255

    }
}
