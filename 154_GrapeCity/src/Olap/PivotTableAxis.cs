namespace GrapeCity.Olap
{
    /// <summary>
    /// 透视图轴
    /// </summary>
    enum PivotTableAxis : byte
    {
        /// <summary>
        /// 隐藏
        /// </summary>
        Hidden,

        /// <summary>
        /// 行
        /// </summary>
        Row,

        /// <summary>
        /// 列
        /// </summary>
        Column,

        /// <summary>
        /// 页面
        /// </summary>
        Page,

        /// <summary>
        /// 值
        /// </summary>
        Values
    }
}
