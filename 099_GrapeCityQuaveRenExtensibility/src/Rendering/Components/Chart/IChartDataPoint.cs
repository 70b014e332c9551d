namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart
{
	/// <summary>
	/// Defines a data point of a chart.
	/// </summary>
	public interface IChartDataPoint
	{
		/// <summary>
		/// Gets the value specifying whether to include the data point in the XML output.
		/// </summary>
		DataElementOutput DataElementOutput { get; }

		/// <summary>
		/// Gets the values of the data point.
		/// </summary>
		object[] DataValues { get; }

		/// <summary>
		/// Gets the custom properties of the data point.
		/// </summary>
		CustomPropertyCollection CustomProperties { get; }

		/// <summary>
		/// Gets the XML Data Element name.
		/// </summary>
		string DataElementName { get; }

		/// <summary>
		/// Gets the action associated with the data point.
		/// </summary>
		IAction Action { get; }

		/// <summary>
		/// Gets the image map areas of the data point.
		/// </summary>
		ImageMapAreaCollection MapAreas { get; }
	}
}
