/*
 * Draws an image report item into its layout area on a graphics canvas. RenderImage computes the
 * padded content rectangle and emits any hyperlink action. It then uses a Clippers instance to
 * push canvas state and clip before drawing, and pops it afterwards. Data visualizer values go to
 * DataVisualizerRenderer; other images go through Render, which places the picture by sizing mode
 * and alignment. Missing image data or a drawing exception falls back to RenderError, and the
 * frame is drawn last, after the clip is removed.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Document.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;

namespace GrapeCity.QuaveRen.Rendering
{
	internal static class ImageRenderer
	{
		private struct RenderSettings
		{
			public ImageAlignment VerticalAlignment;

			public ImageAlignment HorizontalAlignment;

			public ImageSizing Sizing;

			public RectangleF TargetRect;
		}

		/// <summary>
		/// Owns the canvas state pushed for clipping; _isSaved records whether SetClip pushed
		/// state, so ResetClip pops only when a push happened.
		/// </summary>
		private sealed class Clippers
		{
			public bool IsClipped { get; private set; }

			private bool _isSaved;

			private readonly GraphicsRenderContext _context;

			public Clippers(GraphicsRenderContext context)
			{
				_context = context;
				_isSaved = false;
			}

			/// <summary>
			/// Set clip to adjust a picture size in a report control.
			/// </summary>
			public void SetClip(ILayoutArea area)
			{
				// With no area or no static content range nothing is pushed, and the later
				// ResetClip does nothing.
				if (area == null)
					return;

				var contentRange = area.ContentRange as IStaticContentRange;
				if (contentRange == null)
					return;

				_isSaved = true;
				_context.Canvas.PushState();

				PointF pt = new PointF(area.Left, area.Top);
				bool isVertTrans = false;
				IsClipped = false;

				float vertRange = contentRange.StartVertRange;
				float horzRange = contentRange.StartHorzRange;
				// Positive start ranges mean the area shows a later slice of an item split across
				// pages; prepending a negative translation shifts the item so that slice lands in
				// the area, e.g. StartVertRange 500 moves the drawing up by 500.
				if (horzRange > 0 || vertRange > 0)
				{
					_context.Canvas.Transform = MatrixEx.Translate(_context.Canvas.Transform, -horzRange, -vertRange, MatrixOrderEx.Prepend);
					isVertTrans = true;
				}

				// Fit and FitProportional keep the picture inside its rectangle, so only other
				// sizing modes need a clip when the item is not split.
				var image = (GrapeCity.QuaveRen.Extensibility.Rendering.Components.IImage)area.ReportItem;
				bool clipForFitTypes = image.Sizing != ImageSizing.Fit && image.Sizing != ImageSizing.FitProportional;
				IsClipped = isVertTrans || !contentRange.CompleteItemHorizontally || !contentRange.CompleteItemVertically;
				if (IsClipped || clipForFitTypes)
				{
					// The clip is set after the translation, so the start ranges are added back to
					// make it cover the area's real position and size.
					_context.Canvas.IntersectClip(new RectangleF(
						pt.X + horzRange,
						pt.Y + vertRange,
						area.Width,
						area.Height));
				}
			}

			public void ResetClip()
			{
				if (!_isSaved)
					return;

				_context.Canvas.PopState();
				_isSaved = false;
			}
		}

		/// <summary>
		/// Renders one image area; SetClip and ResetClip bracket all image drawing so the clip and
		/// translation never reach the frame.
		/// </summary>
		public static void RenderImage(GraphicsRenderContext context, ILayoutArea area)
		{
			IDrawingCanvas canvas = context.Canvas;
			var iImage = area.ReportItem as GrapeCity.QuaveRen.Extensibility.Rendering.Components.IImage;
			var style = area.GetStyle();
			// Without a style nothing is drawn, not even the frame.
			if (style == null) return;
			// take the padding into account
			float nLeftPos = area.Left + style.PaddingLeft.ToTwips();
			float nTopPos = area.Top + style.PaddingTop.ToTwips();
			float nHorzPadding = style.PaddingLeft.ToTwips() + style.PaddingRight.ToTwips();
			float nVertPadding = style.PaddingBottom.ToTwips() + style.PaddingTop.ToTwips();

			var staticContentRange = area.ContentRange as IStaticContentRange;
			// A split item keeps its full item size here, while an unsplit one uses the area size.
			float nWidth = staticContentRange?.ItemWidth ?? area.Width;
			float nHeight = staticContentRange?.ItemHeight ?? area.Height;

			// The action rectangle starts at the unpadded area corner and uses the item size, tied
			// to the current page number.
			if (canvas is IReportDrawingCanvas rpCanvas && area.Page != null)
			{
				var action = area.GetAction();
				if (!action.IsActionEmpty())
					rpCanvas.RenderAction(action, new RectangleF(area.Left, area.Top, nWidth, nHeight), area.Page.PageNumber);
			}

			Clippers clippers = new Clippers(context);
			clippers.SetClip(area);

			var rect = new RectangleF(nLeftPos, nTopPos, nWidth - nHorzPadding, nHeight - nVertPadding);
			if (DataVisualizerRenderer.IsDataVisualizer(iImage))
			{
				DataVisualizerRenderer.Render((DataVisualizerInfo)iImage.Value, canvas, rect, area.ReportItem?.GetService(typeof(ResourceLocator)) as ResourceLocator);
			}
			else
			{
				// The image data request says whether the target device supports native images.
				var imageData = iImage.GetImageData(context.TargetDevice[Features.NativeImages].Supported);
				if (imageData != null && imageData.Stream != null)
				{
					float width, height;
					// A clipped item is drawn at its full padded item size so the clip cuts out
					// the visible slice; otherwise the padded area size is used.
					if (clippers.IsClipped)
					{
						var size = new SizeF(nWidth, nHeight);
						width = size.Width - (style.PaddingLeft.ToTwips() + style.PaddingRight.ToTwips());
						height = size.Height - (style.PaddingBottom.ToTwips() + style.PaddingTop.ToTwips());
					}
					else
					{
						width = area.Width - (style.PaddingLeft.ToTwips() + style.PaddingRight.ToTwips());
						height = area.Height - (style.PaddingBottom.ToTwips() + style.PaddingTop.ToTwips());
					}

					var renderRect = new RectangleF(nLeftPos, nTopPos, width, height);
					// Any drawing exception is replaced by the error placeholder rather than
					// propagated.
					try
					{
						Render(canvas, imageData, iImage, renderRect);
					}
					catch (Exception)
					{
						RenderError(canvas, area, iImage);
					}
				}
				else
				{
					RenderError(canvas, area, iImage);
				}
			}

			clippers.ResetClip();
			// Borders are drawn only when the parent is not an LRow and the context asks for
			// borders.
			GraphicalUtils.RenderFrame(context, area, false, (!(area.Parent is LRow)) && context.DoBorders);
		}

		/// <summary>
		/// Fills a transparent rectangle over the area, or a 1 by 1 rectangle at its corner for
		/// AutoSize, so nothing visible replaces the image.
		/// </summary>
		private static void RenderError(IDrawingCanvas canvas, ILayoutArea area, GrapeCity.QuaveRen.Extensibility.Rendering.Components.IImage iImage)
		{
			var brush = canvas.CreateSolidBrush(System.Drawing.Color.Transparent);
			var rect = new RectangleF(area.Left, area.Top, area.Width, area.Height);
			if (iImage.Sizing == ImageSizing.AutoSize)
			{
				rect = new RectangleF(area.Left, area.Top, 1, 1);
			}
			canvas.FillRectangle(brush, rect);
			brush.Dispose();
		}

		/// <summary>
		/// Places the decoded image in rect by its sizing mode; the image object is disposed when
		/// drawing ends.
		/// </summary>
		private static void Render(IDrawingCanvas canvas, ImageInfo imageInfo,
			GrapeCity.QuaveRen.Extensibility.Rendering.Components.IImage iImage, RectangleF rect)
		{
			using (var drawingImage = canvas.CreateImage(imageInfo))
			{
				var size = drawingImage.Size;
				if (iImage.Sizing == ImageSizing.AutoSize)
				{
					canvas.DrawImage(drawingImage, rect.Left, rect.Top, size.Width, size.Height, 100f);
				}
				else if (iImage.Sizing == ImageSizing.Fit)
				{
					canvas.DrawImage(drawingImage, rect.Left, rect.Top, rect.Width, rect.Height, 100f);
				}
				else if (iImage.Sizing == ImageSizing.FitProportional && !size.IsEmpty)
				{
					var resultSize = size;
					// For a 200x100 image in a 100x100 rect the multiplier is min(0.5, 1) = 0.5,
					// giving 100x50; with Middle alignment the top is rect.Top + 25.
					var multiplier = Math.Min(rect.Width / resultSize.Width, rect.Height / resultSize.Height);
					resultSize.Width *= multiplier; resultSize.Height *= multiplier;
					float resultLeft, resultTop;

					switch (iImage.GetHorizontalAlignment())
					{
						case ImageAlignment.Center:
							// The scaled image never exceeds the rect, so the difference is the
							// free space to split or put on the left.
							resultLeft = rect.Left + Math.Abs(resultSize.Width - rect.Width) / 2;
							break;
						case ImageAlignment.Right:
							resultLeft = rect.Left + Math.Abs(resultSize.Width - rect.Width);
							break;
						default:
							resultLeft = rect.Left;
							break;
					}

					switch (iImage.GetVerticalAlignment())
					{
						case ImageAlignment.Middle:
							resultTop = rect.Top + Math.Abs(resultSize.Height - rect.Height) / 2;
							break;
						case ImageAlignment.Bottom:
							resultTop = rect.Top + Math.Abs(resultSize.Height - rect.Height);
							break;
						default:
							resultTop = rect.Top;
							break;
					}

					canvas.DrawImage(drawingImage, resultLeft, resultTop, resultSize.Width, resultSize.Height, 100f);
				}
				else
				{
					// Other sizing modes draw at natural size and shift the image so the chosen
					// part shows; a 300-wide image in a 100-wide rect with Center gives drawLeft
					// 100, showing its middle 100.
					var width = rect.Width;
					var height = rect.Height;
					var drawWidth = size.Width;
					var drawHeight = size.Height;
					float drawLeft, drawTop;

					switch (iImage.GetHorizontalAlignment())
					{
						case ImageAlignment.Center:
							drawLeft = (drawWidth - width) / 2;
							break;
						case ImageAlignment.Right:
							drawLeft = drawWidth - width;
							break;
						default:
							drawLeft = 0;
							break;
					}

					switch (iImage.GetVerticalAlignment())
					{
						case ImageAlignment.Middle:
							drawTop = (drawHeight - height) / 2;
							break;
						case ImageAlignment.Bottom:
							drawTop = drawHeight - height;
							break;
						default:
							drawTop = 0;
							break;
					}

					// Pushing state keeps this clip local to the draw; PopState restores the
					// caller's clip.
					canvas.PushState();
					canvas.IntersectClip(new RectangleF(rect.Left, rect.Top, width, height));
					canvas.DrawImage(drawingImage, rect.Left - drawLeft, rect.Top - drawTop, drawWidth, drawHeight, 100f);
					canvas.PopState();
				}
			}
		}
	}
}
