/*
 * Draws one page of a rendering extension, chosen by index, onto a GDI+ surface. Before drawing,
 * it converts the current translation offset to twips. The graphics state is saved and restored
 * around the call, so the changed transform does not outlive the call.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Viewer.Win.Printing;
using GrapeCity.QuaveRen.Viewer.Win.Rendering;
using GrapeCity.Viewer.Common;
using Size = GrapeCity.Viewer.Common.Size;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
	internal sealed class RdlxPageView : GraphicsPageView
	{
		private readonly Size _pageSize;
		private readonly IRenderingExtensionInternal _renderingExtension;
		private readonly int _index;

		public RdlxPageView( IRenderingExtensionInternal renderingExtension, int index, Size sizeIn )
		{
			_renderingExtension=renderingExtension;
			_index = index;
			_pageSize=sizeIn;
		}

		public override Size Size
		{
			get
			{
				return _pageSize;
			}
		}

		public override void Render( Graphics graphics )
		{
			var state=graphics.Save();
			// Printer surfaces are treated as 100 units per inch. The offset is rescaled to twips
			// by appending a translation of the difference. For example, an OffsetX of 96 at 96
			// DPI gives dx of 1440, so the surface is moved by 1344 to land on 1440.
			var dpi = graphics.IsPrinter()? new Size( 100, 100 ) : new Size( graphics.DpiX, graphics.DpiY );
			Matrix transform=graphics.Transform;
			float dx=(float)(transform.OffsetX / dpi.Width * RdlxPage.TwipsPerInch);
			float dy=(float)(transform.OffsetY / dpi.Height * RdlxPage.TwipsPerInch);

			transform.Translate( dx-transform.OffsetX, dy-transform.OffsetY, MatrixOrder.Append );
			graphics.Transform=transform;

			_renderingExtension.RenderPage( graphics, _index );
			graphics.Restore( state );
		}
	}
}
