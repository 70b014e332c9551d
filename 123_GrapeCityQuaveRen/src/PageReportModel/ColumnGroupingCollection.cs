namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents a collection of ColumnGrouping objects.
	/// </summary>
	[System.Serializable]
	public sealed class ColumnGroupingCollection : ItemCollection<ColumnGrouping>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ColumnGroupingCollection"/> class.
		/// </summary>
		internal ColumnGroupingCollection()
		{
		}
	}
}
