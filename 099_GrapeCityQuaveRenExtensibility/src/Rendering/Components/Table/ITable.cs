namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table
{
	/// <summary>
	/// Defines the components of a table data region.
	/// </summary>
	public interface ITable : IDataRegion
	{
		/// <summary>
		/// Gets the header rows.
		/// </summary>
		ITableHeaderFooterRows Header { get; }

		/// <summary>
		/// Gets the footer rows.
		/// </summary>
		ITableHeaderFooterRows Footer { get; }

		/// <summary>
		/// Gets the groups of the table.
		/// </summary>
		ITableGroupCollection TableGroups { get; }

		/// <summary>
		/// Gets the details of the table.
		/// </summary>
		ITableDetailCollection Details { get; }

		/// <summary>
		/// Gets the columns of the table.
		/// </summary>
		ITableColumnCollection Columns { get; }

		/// <summary>
		/// Gets the value specifying whether to include the details in the XML output.
		/// </summary>
		DataElementOutput DetailDataElementOutput { get; }

		/// <summary>
		/// Gets the name of the XML collection element of the details.
		/// </summary>
		string DetailDataCollectionName { get; }

		/// <summary>
		/// Gets the XML Data Element name of the details.
		/// </summary>
		string DetailDataElementName { get; }

		/// <summary>
		/// Gets a value indicating whether the footer is kept with the last detail.
		/// </summary>
		bool PreventOrphanedFooter { get; }
	}
}
