/*
 * Draws a barcode report item's layout area onto a drawing canvas. Render checks that the area
 * holds a barcode with a style, then works out a background rectangle and a padded content
 * rectangle in twips. It passes both to RenderBarcode, which fills the background and lets
 * BarcodeUtils.RenderImpl draw the bars through a DrawingCanvasDrawingDevice built by
 * CreateDevice. Canvas state is pushed and popped in matching try/finally blocks:
 * SetClip/ResetClip around the whole item, and RenderBarcode and DrawErrorMessage each around
 * their own work. Failures are drawn as error text inside the padded bounds.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.Rendering.Text;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.ReportsCore.Rendering.IntrinsicRenderers;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Rendering
{
	sealed class BarcodeGraphicalRenderer : IGraphicsRenderer
	{
		#region IGraphicsRenderer Members

		public void Render(IGraphicsRenderContext context, IReportItem reportItem)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// The area's ReportItem must be an IBarcodeReportItem with a StyleEvaluator; otherwise a
		/// diagnostic is raised and nothing is drawn.
		/// </summary>
		public void Render(IGraphicsRenderContext context, ILayoutArea area)
		{
			IDrawingCanvas canvas = context.Canvas;
			IBarcodeReportItem barcode = area.ReportItem as IBarcodeReportItem;
			if (barcode == null)
			{
				DiagContext.Data.Assert(false, "Invalid barcode item");
				return;
			}
			IStyle style = barcode.StyleEvaluator;
			if (style == null)
			{
				DiagContext.Data.Fail("Failed to get barcode style service");
				return;
			}

			try
			{
				SetClip(area, context);
				string barcodeData = barcode.FormattedValue;

				// An explicit, valid item size wins over the layout area's size, so the barcode
				// keeps its designed size even when the area is larger or smaller.
				float areaWidth = barcode.Width.IsValid && !barcode.Width.IsUndefined ? barcode.Width.ToTwips() : area.Width;
				float areaHeight = barcode.Height.IsValid && !barcode.Height.IsUndefined ? barcode.Height.ToTwips() : area.Height;

				var bgBounds = new RectangleF(area.Left, area.Top, areaWidth, areaHeight);
				// The content box is the background box shrunk by padding; e.g. Left 100, width
				// 1000, PaddingLeft 20, PaddingRight 30 gives X 120 and width 950.
				var bounds = new RectangleF(
						area.Left + style.PaddingLeft.ToTwips(),
						area.Top + style.PaddingTop.ToTwips(),
						areaWidth - (style.PaddingLeft.ToTwips() + style.PaddingRight.ToTwips()),
						areaHeight - (style.PaddingTop.ToTwips() + style.PaddingBottom.ToTwips())
					);
				// Text metrics come from the report item's services when it offers them, else from
				// a new TextMetricsProvider with no source.
				var metricsProvider =
					(area.ReportItem != null ? (ITextMetricsProvider)((IServiceProvider)area.ReportItem).GetService(typeof(ITextMetricsProvider)) : null)
					?? new TextMetricsProvider(null);

				RenderBarcode(barcodeData, barcode, bounds, bgBounds, canvas, metricsProvider);
				// The frame is drawn after the barcode so borders sit on top of the bars and
				// background.
				GraphicalUtils.RenderFrame(canvas, area, false, true);
			}
			finally
			{
				ResetClip(context);
			}
		}

		#endregion

		#region Private methods
		private static ColorEx ToColorEx(Color color)
		{
			return ColorEx.FromArgb(color.A, color.R, color.G, color.B);
		}

		private static RectangleFEx ToRectangleFEx(RectangleF rect)
		{
			return new RectangleFEx(rect.X, rect.Y, rect.Width, rect.Height);
		}

		/// <summary>
		/// Clips to the background box first, so neither the fill nor the bars can spill outside
		/// the item; any exception is traced and replaced by the item's InvalidBarcodeText.
		/// </summary>
		private static void RenderBarcode(string barcodeData,
											IBarcodeReportItem barcode,
											RectangleF bounds,
											RectangleF bgBounds,
											IDrawingCanvas canvas,
											ITextMetricsProvider metricsProvider)
		{
			canvas.PushState();
			try
			{
				canvas.IntersectClip(ToRectangleFEx(bgBounds));

				try
				{
					// An unparsable or missing background color falls back to transparent, and a
					// zero alpha skips the fill entirely.
					var backColor = Utils.ColorFromString(barcode.StyleEvaluator.BackgroundColor, Color.Transparent);
					if (backColor.A != 0)
					{
						using (var brush = canvas.CreateSolidBrush(ToColorEx(backColor)))
						{
							canvas.FillRectangle(brush, ToRectangleFEx(bgBounds));
						}
					}

					// RenderImpl gets a factory that builds a drawing device for a given rectangle
					// and a callback for when the barcode does not fit; the font lives only for
					// this call.
					using ( var font = MapFont(barcode, canvas) )
						BarcodeUtils.RenderImpl(b => CreateDevice(canvas, metricsProvider, barcode, b), () => RenderError(canvas, font, bounds), barcode, bounds, barcodeData);
				}
				catch (Exception ex)
				{
					DiagContext.Data.TraceError("Unable to render barcode.  " + ex);
					DrawErrorMessage(barcode, bounds, canvas);
				}
			}
			finally
			{
				canvas.PopState();
			}
		}

		private static IDrawingDevice CreateDevice(IDrawingCanvas canvas, ITextMetricsProvider metricsProvider,
			IBarcodeReportItem barcode,
			RectangleF bounds)
		{
			// An unparsable foreground color becomes Color.Empty; the item's Rotation is cast by
			// value to the barcode engine's direction.
			Color color = Utils.ColorFromString(barcode.StyleEvaluator.Color, Color.Empty);

			return new DrawingCanvasDrawingDevice(canvas, metricsProvider, barcode.FontDescriptor, color, (GrapeCity.QuaveRen.BarCodes.BarEngine.Direction)barcode.Rotation, bounds);
		}

		/// <summary>
		/// Draws the "barcode does not fit" message as white text on a filled black box, trimming
		/// at word boundaries.
		/// </summary>
		private static void RenderError(IDrawingCanvas canvas, FontEx font, RectangleF bounds)
		{
			using (var brush = canvas.CreateSolidBrush(ToColorEx(Color.Black)))
			{
				canvas.FillRectangle(brush, new RectangleFEx(bounds.X, bounds.Y, bounds.Width, bounds.Height));
			}

			using (var foreBrush = canvas.CreateSolidBrush(ToColorEx(Color.White)))
			{
				using (StringFormat stringFormat = (StringFormat)StringFormat.GenericDefault.Clone())
				{
					stringFormat.Trimming = StringTrimming.Word;
					using (var stringFormatEx = canvas.CreateStringFormat(stringFormat))
					{
						canvas.DrawString(Resources.ErrBarcodeFit, font, foreBrush, ToRectangleFEx(bounds), stringFormatEx);
					}
				}
			}
		}

		private static void DrawErrorMessage(IBarcodeReportItem barcode, RectangleF bounds, IDrawingCanvas canvas)
		{
			// State is pushed because the text rendering hint is changed for this message only.
			canvas.PushState();
			try
			{
				canvas.TextRenderingHint = TextRenderingHintEx.SystemDefault;
				using (FontEx font = MapFont(barcode, canvas))
				{
					using (BrushEx brush = canvas.CreateSolidBrush(ToColorEx(Color.Black)))
					{
						using (StringFormat tmpFormat = MapStringFormat(barcode, barcode.Rotation))
						using (StringFormatEx format = canvas.CreateStringFormat(tmpFormat))
						{
							canvas.DrawString(barcode.InvalidBarcodeText, font, brush, ToRectangleFEx(bounds), format);
						}
					}
				}
			}
			finally
			{
				canvas.PopState();
			}
		}

		/// <summary>
		/// For an item split across pages, shifts the canvas so the portion that starts
		/// StartHorzRange/StartVertRange into the item lands at the area's position. E.g.
		/// StartVertRange 500 moves drawing up 500 twips, and the clip at Top + 500 in the shifted
		/// space equals Top on the page. Non-static areas are left untouched.
		/// </summary>
		private static void SetClip(ILayoutArea area, IGraphicsRenderContext context)
		{
			IStaticContentRange staticRange = area.ContentRange as IStaticContentRange;
			if (staticRange == null)
				return;

			context.Canvas.PushState();

			PointF topLeft = new PointF(area.Left, area.Top);
			bool translate = false;
			float vertOffset = staticRange.StartVertRange;
			float horzOffset = staticRange.StartHorzRange;
			if (horzOffset > 0 || vertOffset > 0)
			{
				context.Canvas.TranslateTransform(-horzOffset, -vertOffset);
				translate = true;
			}

			if (translate || !staticRange.CompleteItemHorizontally || !staticRange.CompleteItemVertically)
				context.Canvas.IntersectClip(new RectangleFEx(
					topLeft.X + horzOffset,
					topLeft.Y + vertOffset,
					area.Width,
					area.Height));
		}

		private static void ResetClip(IGraphicsRenderContext context)
		{
			context.Canvas.PopState();
		}

		/// <summary>
		/// The returned font is owned by the caller; the font descriptor is disposed here once the
		/// font is created.
		/// </summary>
		private static FontEx MapFont(IBarcodeReportItem barcode, IDrawingCanvas canvas)
		{
			IFontInfo info = barcode.FontDescriptor;
			FontEx font = canvas.CreateFont(info);
			if (info != null)
				info.Dispose();
			return font;
		}

		/// <summary>
		/// Clearing LineLimit and NoClip lets partial lines show and clips text to the rectangle;
		/// 90 and 270 degree rotations lay the text out vertically.
		/// </summary>
		private static StringFormat MapStringFormat(IBarcodeReportItem barcode, Rotation rotation)
		{
			StringFormat format = new StringFormat(StringFormat.GenericTypographic);
			format.FormatFlags &= ~(StringFormatFlags.LineLimit | StringFormatFlags.NoClip);
			format.Trimming = StringTrimming.Character;
			format.LineAlignment = StringAlignment.Center;
			format.Alignment = barcode.CaptionAlignment;
			switch (rotation)
			{
				case Rotation.Rotate90Degrees:
				case Rotation.Rotate270Degrees:
					format.FormatFlags |= StringFormatFlags.DirectionVertical;
					break;
			}
			return format;
		}
		#endregion
	}
}
