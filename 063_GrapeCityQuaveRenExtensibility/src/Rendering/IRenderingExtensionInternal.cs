using System.ComponentModel;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	using GrapeCity.QuaveRen.Extensibility.Layout;

	/// <summary>
	/// Used by the QuaveRen SDK and is not intended to be called directly from your code
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface IRenderingExtensionInternal: IRenderingExtension
	{
		/// <summary>
		/// Gets computed layout tree information for a report, could used for diagnostics/inspection.
		/// </summary>
		ILayoutTree LayoutTree { get; }

		/// <summary>
		/// Fires when new page of report has been rendered.
		/// </summary>
		event RenderingPageEventHandler PageReady;
	}
}
