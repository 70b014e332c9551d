namespace GrapeCity.Olap
{
    using System;

    /// <summary>
    /// 项的值属性
    /// </summary>
    [Flags]
    enum PivotValueAttributes : byte
    {

        /// <summary>
        /// 未使用的项
        /// </summary>
        UnusedItem = 0x01,

        /// <summary>
        /// 计算字段项
        /// </summary>
        CalculatedItem = 0x02,

        /// <summary>
        /// 斜体
        /// </summary>
        Italic = 0x04,

        /// <summary>
        /// 下划线
        /// </summary>
        Underline = 0x08,

        /// <summary>
        /// 删除线
        /// </summary>
        Strikethrough = 0x10,

        /// <summary>
        /// 粗体
        /// </summary>
        Bold = 0x20
    }
}
