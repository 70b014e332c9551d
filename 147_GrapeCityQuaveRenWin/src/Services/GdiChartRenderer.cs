/*
 * Draws a chart into a GDI+ image and wraps the result as a document image, either as an EMF
 * metafile or as a PNG. Both routes go through DrawContentOnImage into DrawContent. DrawContent
 * saves the graphics state and clips, then builds a canvas from ChartCanvasFactory. It lets the
 * chart draw onto that canvas and finally restores the saved state.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

using GrapeCity.QuaveRen.Document.Drawing;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Chart;
using GrapeCity.QuaveRen.Document.Drawing.Imaging;
using GrapeCity.QuaveRen.Core.Document;
using ImageFormat = GrapeCity.QuaveRen.Document.Drawing.Imaging.ImageFormat;

namespace GrapeCity.QuaveRen.Win.Services
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public sealed class GdiChartRenderer : IGdiChartRenderer
    {
        public static readonly GdiChartRenderer Instance = new GdiChartRenderer();

				public Document.Drawing.Image RenderToMetafile(SharpGraphCore chart, Rectangle boundsRect, IFontResolver fonts)
				{
					MemoryStream emfs = new MemoryStream();
					// The metafile is built under the shared metafile lock against a 1×1 bitmap's
					// HDC, which is released as soon as the Metafile exists.
					lock (DocumentBase<Page>.MetafileLockObject)
					{
						using (Bitmap bmp = new Bitmap(1, 1))
						using (Graphics g = Graphics.FromImage(bmp))
						{
							IntPtr hdc = g.GetHdc();
							using(Metafile mf = new Metafile(emfs, hdc, EmfType.EmfPlusDual))
							{
								g.ReleaseHdc(hdc);
								DrawContentOnImage(chart, false, mf, boundsRect, boundsRect, fonts);
							}
						}
					}

					// Rewound so the image reads the EMF from its start, described as boundsRect's
					// size at 96 DPI.
					emfs.Position = 0;

					return Document.Drawing.Image.FromStream(emfs, ImageFormat.Emf, boundsRect.Width, boundsRect.Height, 96f, 96f);
				}

        public Document.Drawing.Image RenderToPng(SharpGraphCore chart, float w, float h, Rectangle boundsRect, Rectangle clipRect, IFontResolver fonts)
        {
            // Width and height are truncated to whole pixels, e.g. 200.7 × 100.2 gives a 200×100
            // bitmap.
            using (Bitmap b = new Bitmap((int)w, (int)h))
            {
                DrawContentOnImage(chart, false, b, boundsRect, boundsRect, fonts);
                MemoryStream imageStream = new MemoryStream();
                b.Save(imageStream, System.Drawing.Imaging.ImageFormat.Png);
                imageStream.Position = 0;

                return Document.Drawing.Image.FromStream(imageStream);
            }
        }

        private void DrawContentOnImage(SharpGraphCore chart, bool designTime, System.Drawing.Image image, Rectangle rectangle, Rectangle clipRect, IFontResolver fonts)
        {
            using (Graphics graphics = Graphics.FromImage(image))
            {
                graphics.DrawRectangle(Pens.Transparent, rectangle);
				DrawContent(chart, designTime, graphics, rectangle, clipRect, fonts);
			}
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public void DrawContent(SharpGraphCore chart, bool designTime, Graphics graphics, Rectangle rectangle, Rectangle clipRect, IFontResolver fonts, bool crossplat=false)
		{
				// Stays null until Save succeeds, so the finally block restores only a state that
				// was actually saved.
				System.Drawing.Drawing2D.GraphicsState graphicsState = null;

				try
				{
					graphicsState = graphics.Save();
					graphics.IntersectClip(clipRect);
					// The design-mode flag is set on the chart itself and stays set after this
					// call returns.
					chart.IsDesignMode = designTime;
					var canvasFactory = new ChartCanvasFactory();
					var canvas = canvasFactory.CreateCanvas(graphics, crossplat, fonts);
					// A canvas that is not IDisposable gives null here, which using accepts, so
					// only disposable canvases get disposed.
					using (canvas as IDisposable)
					{
						chart.DrawContent(canvas, rectangle);
					}
				}
				finally
				{
					if (graphicsState != null)
						graphics.Restore(graphicsState);
				}
		}
    }
}
