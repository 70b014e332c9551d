namespace GrapeCity.QuaveRen.PageReportModel
{
	using System;

	/// <summary>
	/// Represents a collection of <see cref="ColumnGrouping"/> objects.
	/// </summary>
	[Serializable]
	public sealed class ColumnGroupingCollection : ItemCollection<ColumnGrouping>
	{
		/// <summary>
		/// Internal so only this assembly creates the collection, usually as the owner's property.
		/// </summary>
		internal ColumnGroupingCollection() { }
	}
}
