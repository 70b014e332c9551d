using System;

namespace GrapeCity.QuaveRen.PageReportModel
{
	#region ColumnGroupingCollection
	/// <summary>
	/// A collection of ColumnGrouping objects.
	/// </summary>
    [Serializable]
    public sealed class ColumnGroupingCollection : ItemCollection<ColumnGrouping> 
    {
        /// <summary>
        /// Only code in this assembly can create this collection.
        /// </summary>
        internal ColumnGroupingCollection() { }
	}
	#endregion ColumnGroupingCollection
}
