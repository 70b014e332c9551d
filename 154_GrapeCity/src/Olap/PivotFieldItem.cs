namespace GrapeCity.Olap
{
    using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Auto)]
    struct PivotFieldItem
    {
        /// <summary>
        /// Options a new item starts with: 0x0004 | 0x0080 = 0x0084. A default struct has no
        /// options set instead.
        /// </summary>
        internal const PivotFieldItemOptions DEFAULT_OPTIONS = PivotFieldItemOptions.HideDetails | PivotFieldItemOptions.DrillAcrossAttributes;

        /// <summary>
        /// 自定义标签
        /// </summary>
        internal string _itemUserCaption;

        /// <summary>
        /// 值在 PivotCacheSrouceData 字段集合的中索引
        /// </summary>
        internal int _itemIndex;

        /// <summary>
        /// 分组项的选项
        /// </summary>
        internal PivotFieldItemOptions _options;

        /// <summary>
        /// 见 <see cref="PivotItemType"/>
        /// </summary>
        internal PivotItemType _itemType;
    }
}
