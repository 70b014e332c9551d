namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Marks the chart object that owns a drawn shape: the shapes, drawing scopes and device shape
	/// areas keep it, and a series view hands itself out as its ControlMouseHandler (written from
	/// those callers; the page chart has no mouse events, so nothing more is asked of it).
	/// </summary>
	internal interface MouseHandler : GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.IMouseHandler
	{
	}

	/// <summary>
	/// The mouse handler a series view implements (SeriesView2.ControlMouseHandler returns it).
	/// </summary>
	internal interface IMouseHandler2 : MouseHandler
	{
	}
}
