using System;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

	/// <summary>
	/// Represents an engine that builds the layout tree of a report.
	/// </summary>
	public interface ILayoutEngine : IDisposable
	{
		/// <summary>
		/// Builds the layout of the report for the target device.
		/// </summary>
		/// <param name="report">Report to lay out.</param>
		/// <param name="targetDevice">Target device.</param>
		/// <returns>Layout tree.</returns>
		ILayoutTree BuildLayout(IReport report, ITargetDevice targetDevice);

		/// <summary>
		/// Builds the layout described by the layout information.
		/// </summary>
		/// <param name="layoutInfo">Layout information.</param>
		/// <returns>Layout tree.</returns>
		ILayoutTree BuildLayout(LayoutInfo layoutInfo);
	}
}
