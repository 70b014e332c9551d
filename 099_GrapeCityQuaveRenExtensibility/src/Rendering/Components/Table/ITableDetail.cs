namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table
{
	/// <summary>
	/// Defines a detail of a table.
	/// </summary>
	public interface ITableDetail
	{
		/// <summary>
		/// Gets the rows of the detail.
		/// </summary>
		ITableRowCollection Rows { get; }
	}
}
