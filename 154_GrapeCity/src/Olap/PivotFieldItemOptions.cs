namespace GrapeCity.Olap
{
    using System;

    /// <summary>
    /// Bit flags in a ushort, but every member fits the low byte, from 0x0001 to 0x0080. Zero means
    /// no option.
    /// </summary>
    [Flags]
    enum PivotFieldItemOptions : ushort
    {

        /// <summary>
        /// 隐藏
        /// </summary>
        Hidden = 0x0001,

        /// <summary>
        /// 字符
        /// </summary>
        Character = 0x0002,

        /// <summary>
        /// 隐藏明细
        /// </summary>
        HideDetails = 0x0004,

        /// <summary>
        /// 计算字段
        /// </summary>
        CalculatedMember = 0x0008,

        /// <summary>
        /// 缺失的
        /// </summary>
        Missing = 0x0010,

        /// <summary>
        /// 子项
        /// </summary>
        ChildItems = 0x0020,

        /// <summary>
        /// 已扩展
        /// </summary>
        Expanded = 0x0040,

        /// <summary>
        /// 向下钻取特性
        /// </summary>
        DrillAcrossAttributes = 0x0080,
    }
}
