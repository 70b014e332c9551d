namespace GrapeCity.Olap
{
    /// <summary>
    /// 字段排序类型
    /// </summary>
    enum FieldSortType : byte
    {

        /// <summary>
        /// 手动排序
        /// </summary>
        Manual,


        /// <summary>
        /// 升序
        /// </summary>
        Ascending,

        /// <summary>
        /// 降序
        /// </summary>
        Descending
    }
}
