namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Provides access to the properties that identify a CustomReportItem report item instance.
	/// </summary>
	public interface ICustomReportItem : IReportItem
	{
		/// <summary>
		/// Gets the element &lt;CustomData&gt; of this report item.
		/// </summary>
		CustomData CustomData { get; }

		/// <summary>
		/// Gets the serialized element &lt;CustomData&gt; of this report item.
		/// </summary>
		string DataElementValue { get; }
	}
}
