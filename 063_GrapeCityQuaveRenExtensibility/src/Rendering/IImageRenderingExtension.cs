using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// Represents image rendering extension.
	/// </summary>
	public interface IImageRenderingExtension: IRenderingExtension
	{
		/// <summary>
		/// Renders fixed page to image.
		/// </summary>
		/// <param name="graphics">Graphcis objecto to render.</param>
		/// <param name="pageIndex">Page index.</param>
		/// <param name="device">Kind of device.</param>
		void RenderPage(Graphics graphics, int pageIndex, TargetDeviceKind device);
	}
}
