namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics
{
	/// <summary>
	/// Marks the chart object that owns a drawn shape (a series view hands itself out as its
	/// ControlMouseHandler). The image map keeps it with each shape area, and the chart renderer
	/// reads the series index back from it; the page chart has no mouse events, so nothing more is
	/// asked of it.
	/// </summary>
	internal interface IMouseHandler
	{
	}
}
