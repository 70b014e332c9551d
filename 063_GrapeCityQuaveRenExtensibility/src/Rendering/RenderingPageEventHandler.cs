using System.ComponentModel;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// Used by the QuaveRen SDK and is not intended to be called directly from your code
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public delegate void RenderingPageEventHandler(object sender, RenderingPageEventArgs e);
}
