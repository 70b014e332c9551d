/*
 * Records the wrapped page view's drawing into an in-memory EMF+ metafile on the first Render
 * call, then replays that metafile onto each target Graphics at the origin. The frame is the page
 * size scaled by the screen resolution in pixels. Dispose drops the metafile, so a later Render
 * records it again. Size and Orientation come from the wrapped view.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Implementation;
using GrapeCity.Viewer.Common.Model.PageSetup;
using Point = System.Drawing.Point;
using Size = GrapeCity.Viewer.Common.Size;

namespace GrapeCity.QuaveRen.Viewer.Win.Rendering
{
	// mainly intended to handle highly-resolutioned displays with scaling (eg. 200%)
	// to prevent blury raster images: rendering to metafile allows full-fidelity upscaling
	internal class MetafileCachedPageView : CachedPageView, IGraphicsRenderer, IOrientedPageView
	{
		/// <summary>
		/// Null until the first Render and again after Dispose; a null value is what triggers
		/// recording.
		/// </summary>
		Image _image;
		private readonly GraphicsPageView _view;

		public MetafileCachedPageView(GraphicsPageView view) : base(view.Device)
		{
			_view = view;
		}

		public override Size Size => _view.Size;
		/// <summary>
		/// Returns itself for any format because this view already is the cached form.
		/// </summary>
		public override CachedPageView AsCachable(CacheFormat format) => this;

		public override void Dispose()
		{
			if (_image != null)
			{
				_image.Dispose();
				_image = null;
			}
		}

		public void Render(Graphics graphics)
		{
			if (_image == null)
			{
				var resolution = GraphicsPageView.ScreenResolution;

				using (var stream = new MemoryStream())
				{
					using (var graph = Graphics.FromHwndInternal(IntPtr.Zero))
					{
						// The device context from the Graphics made on a zero window handle serves
						// as the metafile's reference device.
						_image = new Metafile(
							stream, graph.GetHdc(),
							new RectangleF(Point.Empty, Size.Scale(resolution.X, resolution.Y).ToSystem()),
							MetafileFrameUnit.Pixel, EmfType.EmfPlusOnly);

						using (var g = Graphics.FromImage(_image))
						{
							g.CompositingQuality = CompositingQuality.HighQuality;
							g.InterpolationMode = InterpolationMode.High;
							g.SmoothingMode = SmoothingMode.None;
							g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
							// The wrapped view draws into the metafile here with these quality
							// settings, not onto the screen.
							_view.Render(g);
						}

						// Pairs with GetHdc above and runs before that Graphics is disposed.
						graph.ReleaseHdc();
					}
				}
			}

			graphics.DrawImage(_image, Point.Empty);
		}

		public Orientation? Orientation => (_view as IOrientedPageView)?.Orientation;
	}
}
