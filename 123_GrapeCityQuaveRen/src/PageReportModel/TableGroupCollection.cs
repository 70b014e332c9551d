using System;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// A collection of TableGroups.
    /// </summary>
    [Serializable]
    public sealed class TableGroupCollection : ItemCollection<TableGroup>
    {
        /// <summary>
        /// Only this model can construct the collection.
        /// </summary>
        internal TableGroupCollection() : base()
        {
        }
    }
}
