namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Defines the components of a Data Region.
	/// </summary>
	public interface IDataRegion : IReportItem
	{
		/// <summary>
		/// Gets the name of the dataset being used in the data region.
		/// </summary>
		string DataSetName { get; }
		/// <summary>
		/// Gets the message that appears when a data region has no data to show.
		/// NoRows is true if the data region has no data.
		/// </summary>
		string NoRowsMessage { get; }
		/// <summary>
		/// Gets a boolean value indicating whether or not the data region has no data to show.
		/// </summary>
		bool NoRows { get; }

		/// <summary>
		/// Gets a value indicating whether or not the table cannot be split across pages.
		/// </summary>
		bool KeepTogether { get; }

		/// <summary>
		/// Gets a value indicating whether this <see cref="IDataRegion"/> starts on a new page.
		/// </summary>
		bool PageBreakAtStart { get; }

		/// <summary>
		/// Gets a value indicating whether this <see cref="IDataRegion"/> ends on a new page.
		/// </summary>
		bool PageBreakAtEnd { get; }

		///<summary>
		/// Gets the message <see cref="ITextBox">ITextBox</see> that appears when the data region has no data to show.
		/// NoRows is true if the data region has no data.
		/// </summary>
		ITextBox NoRowsTextBox{get;}

		///<summary>
		/// For internal use only. Returns report item's overflow group name.
		/// </summary>
		string OverflowName { get; }
	}
}
