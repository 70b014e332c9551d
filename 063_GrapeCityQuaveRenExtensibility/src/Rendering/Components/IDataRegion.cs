namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Represents a data region report item.
	/// </summary>
	public interface IDataRegion : IOverflowItem, ISectionRegion, IPageRegion
	{
		/// <summary>
		/// Gets the name of the data set.
		/// </summary>
		string DataSetName { get; }

		/// <summary>
		/// Gets the message displayed when there are no rows.
		/// </summary>
		string NoRowsMessage { get; }

		/// <summary>
		/// Gets a value indicating whether there are no rows.
		/// </summary>
		bool NoRows { get; }

		/// <summary>
		/// Gets the text box displayed when there are no rows.
		/// </summary>
		ITextBox NoRowsTextBox { get; }
	}
}
