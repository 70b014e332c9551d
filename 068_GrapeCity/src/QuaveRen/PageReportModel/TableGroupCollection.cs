using System;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represent a collection of TableGroup elements.
	/// </summary>
	[Serializable()]
	public sealed class TableGroupCollection : ItemCollection<TableGroup>
	{
		/// <summary>
		/// The constructor is internal, so group collections are created only within this assembly.
		/// </summary>
		internal TableGroupCollection() : base() { }
	}
}
