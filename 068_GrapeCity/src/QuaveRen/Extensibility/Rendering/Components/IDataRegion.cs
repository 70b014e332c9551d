namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	///<summary>Provides access to the properties that identify a DataRegion report item instance during rendering.</summary>
	public interface IDataRegion : IOverflowItem, ISectionRegion, IPageRegion
	{
		/// <summary>
		/// Gets the element &lt;DataSetName&gt; of the report definition, which is the name of the data set associated with the data region.
		/// </summary>
		string DataSetName { get; }

		/// <summary>
		/// Gets the text that is displayed when the data region has no data.
		/// </summary>
		string NoRowsMessage { get; }

		/// <summary>
		/// Gets a value indicating whether the resultset of the data region is empty.
		/// </summary>
		bool NoRows { get; }

		/// <summary>
		/// Gets the report item object for the NoRows message contained in this DataRegion instance.
		/// </summary>
		ITextBox NoRowsTextBox { get; }
	}
}
