namespace GrapeCity.Olap
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// 表示数据字段
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    struct PivotDataField
    {

        /// <summary>
        /// 名称
        /// </summary>
        internal string _name;

        /// <summary>
        /// 对应 CacheField 在 pivotCacheDefinition 的 cacheFields 中的位置
        /// </summary>
        internal int _field;

        /// <summary>
        ///  Unspecified 为 -1 
        /// </summary>
        internal int _baseField;

        /// <summary>
        ///  Unspecified 为 -1 
        /// </summary>
        internal int _baseItem;

        /// <summary>
        /// 数字格式
        /// </summary>
        internal int _numFmtId;

        /// <summary>
        /// 分类汇总方式
        /// </summary>
        internal DataConsolidateFunction _subtotal;

        /// <summary>
        /// 数据显示方式
        /// </summary>
        internal PivotShowDataAs _showDataAs;
    }
}
