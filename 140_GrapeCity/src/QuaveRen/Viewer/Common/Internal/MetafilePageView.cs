/*
 * Records the wrapped page's drawing into an EMF+ metafile on the first Render and replays it at
 * the origin on every later call. Dispose drops the metafile so the next Render records again;
 * equality compares device, size and wrapped page.
 */
using System;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Implementation;
using GrapeCity.Viewer.Common.Model.PageSetup;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	internal class MetafilePageView : CachedPageView, IGraphicsRenderer, IOrientedPageView
	{
		private readonly GraphicsPageView _view;
		private Image _image;

		public MetafilePageView(GraphicsPageView view) : base(view.Device)
		{
			_view = view;
		}

		public override GrapeCity.Viewer.Common.Size Size => _view.Size;

		public override CachedPageView AsCachable(CacheFormat format)
			=> this;

		public override void Dispose()
		{
			if (_image == null)
				return;
			_image.Dispose();
			_image = null;
		}

		public void Render(Graphics graphics)
		{
			if (_image == null)
			{
				using var memStream = new MemoryStream();
				// A Graphics for the null window handle supplies the reference device context the
				// metafile needs; its HDC is held until ReleaseHdc below.
				using (var graphics1 = Graphics.FromHwndInternal(IntPtr.Zero))
				{
					// Frame size is page size times screen resolution, in pixels.
					_image = new Metafile(
						memStream,
						graphics1.GetHdc(),
						new RectangleF(PointF.Empty, ColorConverter.ToSystem(Size.Scale(GraphicsScaling.ScreenResolution.X, GraphicsScaling.ScreenResolution.Y))),
						MetafileFrameUnit.Pixel,
						EmfType.EmfPlusOnly);
					using (var graphics2 = Graphics.FromImage(_image))
					{
						graphics2.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
						graphics2.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
						graphics2.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
						graphics2.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
						_view.Render(graphics2);
					}
					// Recording ends when graphics2 is disposed, so the reference HDC is released
					// only after that.
					graphics1.ReleaseHdc();
				}
			}

			graphics.DrawImage(_image, Point.Empty);
		}

		public Orientation? Orientation =>
			(_view as IOrientedPageView)?.Orientation;

		public override bool Equals(object obj)
			=> obj is MetafilePageView view && view.Device == Device && view.Size == Size ?
				view._view.Equals(_view) :
				false;
	}
}
