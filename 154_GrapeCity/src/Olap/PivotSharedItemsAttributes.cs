namespace GrapeCity.Olap
{
    using System;

    /// <summary>
    /// 字段项的属性
    /// </summary>
    [Flags]
    enum PivotSharedItemsAttributes : ushort
    {

        /// <summary>
        /// 子切片类型。(需要相关 Sapce 参考 MSDN SharedItems Class 定义。)
        /// </summary>
        SemiMixedTypes = 0x0001,

        /// <summary>
        /// 特定于字段类型。
        /// </summary>
        NonDateTime = 0x0002,

        /// <summary>
        /// 类型是DateTime
        /// </summary>
        DateTime = 0x0004,

        /// <summary>
        /// string类型
        /// </summary>
        Text = 0x0008,

        /// <summary>
        /// 有为空的项目
        /// </summary>
        Blank = 0x0010,

        /// <summary>
        /// 混合类型
        /// </summary>
        MixedType = 0x0020,

        /// <summary>
        /// 数值
        /// </summary>
        Number = 0x0040,

        /// <summary>
        /// 字段类型是整数
        /// </summary>
        Integer = 0x0080,

        /// <summary>
        /// 长文本
        /// </summary>
        LongText = 0x0100
    }

}
