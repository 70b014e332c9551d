namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table
{
	/// <summary>
	/// Defines the header or footer rows of a table or a group.
	/// </summary>
	public interface ITableHeaderFooterRows : ITableRowCollection
	{
		/// <summary>
		/// Gets a value indicating whether the rows repeat on a new page.
		/// </summary>
		bool RepeatOnNewPage { get; }
	}
}
