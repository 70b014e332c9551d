namespace GrapeCity.Olap
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// 表示透视表中的一个对作用项
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    struct PivotItem
    {

        /// <summary>
        /// 重复的项目数
        /// </summary>
        internal int _repeatedItemCount;

        /// <summary>
        /// 数据字段索引，数据字段总是first
        /// </summary>
        internal int _dataFieldIndex;

        /// <summary>
        /// 项目的数据字段
        /// </summary>
        internal int _itemIndex;

        /// <summary>
        /// PivotTableData.FiledSubItems
        /// </summary>
        internal int[] _itemIndexes;

        /// <summary>
        /// 次级索引
        /// </summary>
        internal int _itemIndexLength;

        /// <summary>
        /// <see cref="PivotItemType"/>
        /// </summary>
        internal PivotItemType _itemType;
    }

}
