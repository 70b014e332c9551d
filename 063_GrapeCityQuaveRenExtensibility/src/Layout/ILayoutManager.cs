namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

	/// <summary>
	/// Represents a manager that lays out a report item.
	/// </summary>
	public interface ILayoutManager
	{
		/// <summary>
		/// Initializes the manager for the report item and the target device.
		/// </summary>
		/// <param name="forReportItem">Report item to lay out.</param>
		/// <param name="targetDevice">Target device.</param>
		void Initialize(IReportItem forReportItem, ITargetDevice targetDevice);

		/// <summary>
		/// Gets the layout capabilities.
		/// </summary>
		LayoutCapabilities Capabilities { get; }

		/// <summary>
		/// Measures the report item.
		/// </summary>
		/// <param name="context">Layout context.</param>
		/// <returns>Layout result.</returns>
		LayoutResult Measure(LayoutContext context);

		/// <summary>
		/// Lays out the report item.
		/// </summary>
		/// <param name="context">Layout context.</param>
		/// <returns>Layout result.</returns>
		LayoutResult Layout(LayoutContext context);
	}
}
