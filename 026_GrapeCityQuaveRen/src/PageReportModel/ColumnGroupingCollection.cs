using System;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Describes a strongly typed <see cref="System.Collections.Generic.List{T}"/> of <see cref="ColumnGrouping"/> objects that belong to <see cref="Table"/>.
    /// </summary>
    [Serializable]
    public sealed class ColumnGroupingCollection : ItemCollection<ColumnGrouping>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ColumnGroupingCollection"/> class.
        /// </summary>
        internal ColumnGroupingCollection() 
            : base()
        {
        }
    }
}
