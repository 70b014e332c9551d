namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table
{
	/// <summary>
	/// Defines a group of a table.
	/// </summary>
	public interface ITableGroup
	{
		/// <summary>
		/// Gets the table of the group.
		/// </summary>
		ITable Table { get; }

		/// <summary>
		/// Gets the subgroups of the group.
		/// </summary>
		ITableGroupCollection SubGroups { get; }

		/// <summary>
		/// Gets the header rows of the group.
		/// </summary>
		ITableHeaderFooterRows Header { get; }

		/// <summary>
		/// Gets the footer rows of the group.
		/// </summary>
		ITableHeaderFooterRows Footer { get; }

		/// <summary>
		/// Gets the details of the group.
		/// </summary>
		ITableDetailCollection Details { get; }

		/// <summary>
		/// Gets the name of the XML collection element of the group.
		/// </summary>
		string DataCollectionName { get; }

		/// <summary>
		/// Gets the XML Data Element name.
		/// </summary>
		string DataElementName { get; }

		/// <summary>
		/// Gets a value indicating whether the group starts on a new page.
		/// </summary>
		bool PageBreakAtStart { get; }

		/// <summary>
		/// Gets a value indicating whether the group ends on a new page.
		/// </summary>
		bool PageBreakAtEnd { get; }

		/// <summary>
		/// Gets the label of the group.
		/// </summary>
		string Label { get; }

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
		/// Gets a value indicating whether the group cannot be split across pages.
		/// </summary>
		bool KeepTogether { get; }

		/// <summary>
		/// Gets a value indicating whether the footer is kept with the last detail.
		/// </summary>
		bool PreventOrphanedFooter { get; }
	}
}
