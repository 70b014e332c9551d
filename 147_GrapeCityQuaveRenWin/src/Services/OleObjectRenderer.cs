/*
 * Turns an OLE object into a document image by letting the OLE handler draw itself into a GDI+
 * surface. Render sizes the surface from the object's size in inches times the screen DPI. It
 * chooses an EMF metafile only with full trust outside cross-platform mode, and otherwise uses a
 * bitmap. It then fits the drawing rectangle by the size mode, and DrawContent invokes the
 * handler's Draw method through reflection with a device context. A bitmap is returned as PNG,
 * while a metafile is returned as EMF from the stream it recorded into.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.SectionReportModel.Interfaces;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Document.Section;

using DocImage = GrapeCity.QuaveRen.Document.Drawing.Image;

namespace GrapeCity.QuaveRen.Win.Services
{
	/// <exclude/>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public sealed class OleObjectRenderer : IOleObjectRenderer
	{
		#region Draw

		public DocImage Render(OleObject ole, PointF pageOffset, float startPos, float endPos, bool fullTrust)
		{
			MemoryStream imageData = new MemoryStream();
			Image image;
			int width, height;
			float dpiX, dpiY;

			using (Bitmap refBitmap = new Bitmap(1, 1))
			using (Graphics refGraphics = Graphics.FromImage(refBitmap))
			{
				dpiX = refGraphics.DpiX;
				dpiY = refGraphics.DpiY;
				// Floor keeps the pixel size from exceeding the object's frame; for example, 1.5
				// inches at 96 dpi gives 144 pixels.
				width = (int)Math.Floor((ole).Size.Width * dpiX);
				height = (int)Math.Floor((ole).Size.Height * dpiY);

				if (!fullTrust || (ole).CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
				{
					image = new Bitmap(width, height);
				}
				else
				{
					try
					{
						// Metafile creation is serialized on the shared document lock, and any
						// failure falls back to a plain bitmap of the same size.
						lock (DocumentBase<Page>.MetafileLockObject)
							image = CreateMetafile(imageData, refGraphics);
					}
					catch
					{
						image = new Bitmap(width, height);
					}
				}
			}

			Graphics graphics = Graphics.FromImage(image);
			Rectangle rectangle = new Rectangle(0, 0, width, height);
			// clipRect keeps the full frame, so content moved or enlarged by the size mode is
			// still clipped to the object's bounds in DrawContent.
			Rectangle clipRect = rectangle;
			graphics.DrawRectangle(Pens.Transparent, rectangle); // the image must be non-empty, since the instance 
			// of EMF-metafile isn't created with the empty image

			switch (ole.SizeMode)
			{
				case SizeModes.Stretch:
					break;
				case SizeModes.Zoom:
				{
					SizeF sizeF = ole.ContentSize;
					const float epsilon = 1e-10F;

					var kw = sizeF.Width / (ole).Size.Width;
					var kh = sizeF.Height / (ole).Size.Height;

					// When kw < kh, the content is relatively taller, so it fills the full height
					// and is centered horizontally. For example, a 2 x 1 inch frame with 1 x 1
					// content at 96 dpi gives w = 96 and X = (192 - 96) / 2 = 48.
					if (kw < kh)
					{
						var w = sizeF.Height > epsilon
							? (ole).Size.Height / sizeF.Height * sizeF.Width * dpiX
							: 0f;
						rectangle.X = (int)(rectangle.Left + (rectangle.Width - w) / 2);
						rectangle.Width = (int)w;
					}
					else
					{
						// A content size at or below epsilon yields 0 instead of dividing by
						// nearly zero.
						var h = sizeF.Width > epsilon
							? (ole).Size.Width / sizeF.Width * sizeF.Height * dpiY
							: 0f;
						rectangle.Y = (int)(rectangle.Top + (rectangle.Height - h) / 2);
						rectangle.Height = (int)h;
					}

					break;
				}
				case SizeModes.Clip:
				{
					SizeF contentSize = ole.ContentSize;
					// In clip mode the content keeps its own size and is only positioned;
					// alignments not listed below leave it at the top-left corner.
					Size actualSize = new Size((int)(contentSize.Width * dpiX), (int)(contentSize.Height * dpiY));
					Rectangle target = rectangle;
					target.Size = actualSize;

					switch (ole.PictureAlignment)
					{
						case PictureAlignment.TopRight:
							target.Offset(rectangle.Width - actualSize.Width, 0);
							break;
						case PictureAlignment.Center:
							target.Offset((rectangle.Width - actualSize.Width) / 2,
								(rectangle.Height - actualSize.Height) / 2);
							break;
						case PictureAlignment.BottomLeft:
							target.Offset(0, rectangle.Height - actualSize.Height);
							break;
						case PictureAlignment.BottomRight:
							target.Offset(rectangle.Width - actualSize.Width, rectangle.Height - actualSize.Height);
							break;
						default:
							break;
					}

					rectangle = target;
					break;
				}
			}

			DrawContent(ole, graphics, rectangle, clipRect);
			graphics.Dispose();
			var graphicsData = image as Bitmap;

			// Disposing the metafile ends its recording, after which imageData holds the EMF bytes
			// that are read below.
			if (graphicsData == null)
			{
				image.Dispose();
			}

			if (graphicsData != null)
			{
				graphicsData.Save(imageData, ImageFormat.Png);
				graphicsData.Dispose();
				imageData.Position = 0;

				return DocImage.FromStream(imageData);
			}

			imageData.Position = 0;

			// The EMF image is tagged with the frame size in pixels and a fixed 96 dpi.
			return DocImage.FromStream(imageData, Document.Drawing.Imaging.ImageFormat.Emf, width, height, 96f, 96f);
		}

		private class ReflectionMethodInvoker
		{
			/// <summary>
			/// Looks up a public method by name and invokes it; it returns null when the method is
			/// missing or when anything throws.
			/// </summary>
			public static object CallMethod(object obj, string methodName, object[] parms)
			{
				object res = null;

				try
				{
					Type oType = obj.GetType();
					MethodInfo info = oType.GetMethod(methodName);

					if (info != null)
					{
						res = info.Invoke(obj, parms);
					}
				}
				catch (Exception)
				{
				}

				return res;
			}
		}

		public static readonly OleObjectRenderer Instance = new OleObjectRenderer();

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public void DrawContent(OleObject ole, Graphics graphics, Rectangle rectangle, Rectangle clipRect)
		{
			// Nothing is drawn when the object has no OLE handler.
			object hOleObject = ole.OleHandler;

			if (hOleObject != null)
			{
				bool clipChanged = false;
				System.Drawing.Region oldRegion = null;

				// The clip is narrowed only when the target rectangle extends past clipRect, and
				// the previous region is restored and disposed afterwards.
				if (clipRect.Left > rectangle.Left || clipRect.Top > rectangle.Top ||
					clipRect.Right < rectangle.Right || clipRect.Bottom < rectangle.Bottom)
				{
					clipChanged = true;
					oldRegion = graphics.Clip.Clone();
					graphics.IntersectClip(clipRect);
				}

                // The handler's Draw receives the raw HDC, the target rectangle, and the clip
                // rectangle as separate integers, and the HDC is released even if the call fails.
                var dc = graphics.GetHdc();

                try
                {
                    ReflectionMethodInvoker.CallMethod(ole.OleHandler, "Draw", new object[] {dc,
	                    rectangle.Left, rectangle.Top, rectangle.Width, rectangle.Height,
	                    clipRect.Left, clipRect.Top, clipRect.Width, clipRect.Height});
                }
                catch
                {
                }

                graphics.ReleaseHdc(dc);

				if (clipChanged)
				{
					graphics.Clip = oldRegion;
					oldRegion.Dispose();
				}
			}
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Image CreateMetafile(Stream stream, Graphics refGfx)
        {
            // Records into the supplied stream, using the reference graphics' HDC for device
            // metrics, and releases that HDC right after construction.
            var metafile = new Metafile(stream, refGfx.GetHdc(), EmfType.EmfPlusDual);
            refGfx.ReleaseHdc();

            return metafile;
        }

		#endregion Draw
	}
}
