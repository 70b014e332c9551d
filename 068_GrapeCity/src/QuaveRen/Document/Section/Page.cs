using System;
using System.Drawing;
using System.IO;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;
using GrapeCity.QuaveRen.Core.Document.Utility;

namespace GrapeCity.QuaveRen.Document.Section
{
	// Summary:
	//     Provides methods to draw text, lines, rectangles, and ellipses. Use the Page
	//     class from within an event to avoid having each class from scratch.
	public class Page : GrapeCity.QuaveRen.Core.Document.Page
	{
		protected internal override DeviceInfo DeviceInfo => _deviceInfo;

		private static readonly DeviceInfo _deviceInfo = Globals.ReferenceDeviceInfo;
		private ITextLayoutService _textLayoutService;
		private IImagePersistenceService _imagePersistenceService;
		private DrawCanvas _canvas;

		/// <summary>
		/// Installs the GDI text layout and image services before any canvas exists, so the first
		/// Canvas read already uses them.
		/// </summary>
		public Page()
		{
			TextLayoutService = GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.GdiTextLayoutService.Instance;
			ImagePersistenceService = GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.GdiImagePersistenceService.Instance;
		}

		public Page(GrapeCity.QuaveRen.Core.Document.Page corePage)
			: this()
		{
			// Runs after the default constructor, so the copied page state lands on a page that
			// already has its GDI services.
			corePage.FillCloneCore(this);
		}

		public ITextLayoutService TextLayoutService
		{
			get => _textLayoutService;
			internal set
			{
				_textLayoutService = value;
				// Dropping the canvas makes the next Canvas read build a new DrawCanvas around the
				// new service; the old canvas keeps the service it was built with.
				_canvas = null; // in order to recreate canvas
			}
		}

		public IImagePersistenceService ImagePersistenceService
		{
			get => _imagePersistenceService;
			internal set
			{
				_imagePersistenceService = value;
				_canvas = null; // in order to recreate canvas
			}
		}

		/// <summary>
		/// Lazily built and cached. Both service setters clear it, so font, color and other drawing
		/// state held by the canvas is lost whenever a service is replaced.
		/// </summary>
		internal DrawCanvas Canvas => _canvas ?? (_canvas = new DrawCanvas(_deviceInfo, TextLayoutService, ImagePersistenceService, this));

		// Summary:
		//     Gets the width and height of a specified string of text.
		//
		// Parameters:
		//   strText:
		//     The text to measure.
		//
		// Returns:
		//     The SizeF value that represents the width and height of the string.
		public SizeF MeasureText(string strText)
		{
			return MeasureText(strText, Font);
		}
		//
		// Summary:
		//     Gets the width and height of a specified string of text.
		//
		// Parameters:
		//   strText:
		//     The text to measure.
		//
		//   font:
		//     A System.Drawing.Font value.
		//
		// Returns:
		//     The SizeF value that represents the width and height of the string.

		public SizeF MeasureText(string strText, Font font)
		{
			// Lays out with a fixed width of 48 and multi-line on, but without the alignment, wrap
			// or spacing settings that MeasureParagraphHeight passes, so the two measures can
			// differ for the same text.
			var result = Canvas.TextLayoutService.Layout(NormalizeLineFeeds(strText), font, 48, new TextLayoutParams
			{
				MultiLine = true,
			});
			return result.Size;
		}

		// Summary:
		//     Gets the width and height of a specified paragraph.
		//
		// Parameters:
		//   strText:
		//     The text to measure.
		//
		//   width:
		//     The width of the paragraph or 0.
		//
		// Returns:
		//     The SizeF value that represents the width and height of the paragraph.
		public SizeF MeasureParagraphHeight(string strText, float width)
		{
			return MeasureParagraphHeight(strText, width, Font);
		}
		//
		// Summary:
		//     Gets the width and height of a specified paragraph.
		//
		// Parameters:
		//   strText:
		//     The text to measure.
		//
		//   width:
		//     The width of the paragraph or 0.
		//
		//   textFont:
		//     The font of the text.
		//
		//   strFormat:
		//     A System.Drawing.StringFormat value.
		//
		// Returns:
		//     The SizeF value that represents the width and height of the paragraph.
		public SizeF MeasureParagraphHeight(string strText, float width, Font textFont, StringFormat strFormat = null)
		{
			// Lays out at width minus 1/36, a little narrower than asked, using the page's current
			// text settings. With width 2 the layout width is about 1.9722. A width of 0 becomes a
			// negative width.
			var size = Canvas.TextLayoutService.Layout(NormalizeLineFeeds(strText), textFont, width - 1 / 36f, new TextLayoutParams
			{
				HorizontalAlignment = TextAlignment,
				TextJustify = TextJustify,
				TextAngle = TextAngle,
				WrapMode = WrapMode,
				EnableKinsoku = State.EnableKinsoku,
				CharacterSpacing = CharacterSpacing,
				LineSpacing = LineSpacing,
				IsRtl = RightToLeft,
				MultiLine = true,
			}).Size;

			// Only the layout size is returned; the wrapped lines are discarded.
			return size;
		}

		/// <summary>
		/// Replaces CRLF and CR with LF
		/// </summary>
		/// <param name="inputString"></param>
		/// <returns></returns>
		private static string NormalizeLineFeeds(string inputString)
		{
			// Null, empty and text with no CR or LF are returned as given, with no new string.
			if (string.IsNullOrEmpty(inputString) || inputString.IndexOfAny(new[] { '\n', '\r' }) < 0)
				return inputString;
			// CRLF must be replaced before lone CR, or "a\r\nb" would turn into "a\n\nb" with an
			// extra blank line.
			return inputString
				.Replace("\r\n", "\n")
				.Replace("\r", "\n");
		}

		/// <summary>
		/// Passes straight to the canvas; how the range bounds later text is up to DrawCanvas.
		/// </summary>
		public void SetTextBoundsRange(float startPos, float endPos) => Canvas.SetTextBoundsRange(startPos, endPos);

		// Summary:
		//     Draws a rectangle based on the instructions given.
		//
		// Parameters:
		//   left:
		//     The x-coordinate of the upper-left corner of the rectangle.
		//
		//   top:
		//     The y-coordinate of the upper-left corner of the rectangle.
		//
		//   width:
		//     The width of the rectangle.
		//
		//   height:
		//     The height of the rectangle.
		public void DrawRect(float left, float top, float width, float height) => Canvas.DrawRect(left, top, width, height);

		//
		// Summary:
		//     Draws a rectangle based on the instructions given.
		//
		// Parameters:
		//   rc:
		//     The System.Drawing.RectangleF that represents the rectangle.
		public void DrawRect(RectangleF rc) => Canvas.DrawRect(rc);

		//
		// Summary:
		//     Fills the interior of a rectangle based on the instructions given.
		//
		// Parameters:
		//   left:
		//     The x-coordinate of the upper-left corner of the rectangle.
		//
		//   top:
		//     The y-coordinate of the upper-left corner of the rectangle.
		//
		//   width:
		//     The width of the rectangle.
		//
		//   height:
		//     The height of the rectangle.
		public void FillRect(float left, float top, float width, float height) => Canvas.FillRect(left, top, width, height);

		//
		// Summary:
		//     Fills the interior of a rectangle based on the instructions given.
		//
		// Parameters:
		//   rc:
		//     The System.Drawing.RectangleF that represents the rectangle.
		public void FillRect(RectangleF rc) => Canvas.FillRect(rc);

		public void DrawRoundRect(float left, float top, float width, float height, float edgeWidth, float edgeHeight) => Canvas.DrawRoundRect(left, top, width, height, edgeWidth, edgeHeight);

		public void DrawRoundRect(float left, float top, float width, float height, float topLeftEdge, float topRightEdge, float bottomLeftEdge, float bottomRightEdge, float precision) => Canvas.DrawRoundRect(left, top, width, height, topLeftEdge, topRightEdge, bottomLeftEdge, bottomRightEdge, precision);

		// Summary:
		//     Draws an ellipse based on the specified instructions.
		//
		// Parameters:
		//   left:
		//     The x-coordinate of the upper-left corner of the ellipse.
		//
		//   top:
		//     The y-coordinate of the upper-left corner of the ellipse.
		//
		//   width:
		//     The width of the ellipse.
		//
		//   height:
		//     The height of the ellipse.
		public void DrawEllipse(float left, float top, float width, float height) => Canvas.DrawEllipse(left, top, width, height);

		// Summary:
		//     Draws a string based on a specified set of instructions.
		//
		// Parameters:
		//   strText:
		//     A System.String value that represents the text to draw.
		//
		//   left:
		//     The x-coordinate of the upper-left corner of the text.
		//
		//   top:
		//     The y-coordinate of the upper-left corner of the text.
		//
		//   width:
		//     The width of the formatted string.
		//
		//   height:
		//     The height of the formatted string.
		public void DrawText(string strText, float left, float top, float width, float height) => Canvas.DrawText(strText, left, top, width, height);

		//
		// Summary:
		//     Draws a string based on a specified set of instructions.
		//
		// Parameters:
		//   strText:
		//     A System.String value that represents the text to draw.
		//
		//   text:
		//     A System.Drawing.RectangleF structure.
		public void DrawText(string strText, RectangleF text) => Canvas.DrawText(strText, text);

		public void DrawTextFallback(string[] astrText, float left, float top, float width, float height, string[] astrTextFallback) =>
					Canvas.DrawTextFallback(astrText, left, top, width, height, astrTextFallback);

		public void DrawText(string[] astrText, float left, float top, float width, float height) => Canvas.DrawText(astrText, left, top, width, height);

		public void DrawText(string[] astrText, RectangleF text) => Canvas.DrawText(astrText, text);

		public void DrawText(string strText, float left, float top, float width, float height, string strLink)
		{
			Canvas.DrawText(strText, left, top, width, height, strLink);
		}

		public void DrawText(string strText, RectangleF text, string strLink)
		{
			Canvas.DrawText(strText, text, strLink);
		}

		public void DrawTextFallback(string[] astrText, float left, float top, float width, float height, string strLink, string[] astrTextFallback)
		{
			Canvas.DrawTextFallback(astrText, left, top, width, height, strLink, astrTextFallback);
		}

		public void DrawText(string[] astrText, float left, float top, float width, float height, string strLink)
		{
			Canvas.DrawText(astrText, left, top, width, height, strLink);
		}

		public void DrawText(string[] astrText, RectangleF text, string strLink)
		{
			Canvas.DrawText(astrText, text, strLink);
		}

		// Summary:
		//     Draws a link for Evaluation version.
		//
		// Parameters:
		//   text:
		//     A System.String value that represents the text to draw.
		//
		//   link:
		//      System.String value that represents the link to draw.
		//
		//   bounds:
		//      System.Draw.RectangleF for bounds of drawn text and link.
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.ComponentModel.Browsable(false)]
		public void DrawEvaluationTextLink(string text, string link, RectangleF bounds) => Canvas.DrawEvaluationTextLink(text, link, bounds);

		// Summary:
		//     Loads an image and draws it according to the specified instructions.
		//
		// Parameters:
		//   image:
		//      System.Drawing.Image to image to draw.
		//
		//   left:
		//     The x-coordinate of the upper-left corner of the image.
		//
		//   top:
		//     The y-coordinate of the upper-left corner of the image.
		//
		//   width:
		//     The width of the image.
		//
		//   height:
		//     The height of the image.
		public void DrawImage(Image image, float left, float top, float width, float height) => Canvas.DrawImage(image, left, top, width, height);

		public void DrawImage(Image image, float left, float top, float width, float height, string title, string description) => Canvas.DrawImage(image, left, top, width, height, title, description);

		public void DrawImage(Image image, bool managedImage, float left, float top, float width, float height) => Canvas.DrawImage(image, managedImage, left, top, width, height);

		public void DrawImage(Image image, RectangleF bounds) => Canvas.DrawImage(image, bounds);

		public void DrawImage(Image image, bool managedImage, RectangleF bounds) => Canvas.DrawImage(image, managedImage, bounds);

		public void DrawImage(Image image, float left, float top, float width, float height, string strLink)
		{
			Canvas.DrawImage(image, left, top, width, height, strLink);
		}

		public void DrawImage(Image image, float left, float top, float width, float height, string strLink, string title, string description)
		{
			Canvas.DrawImage(image, left, top, width, height, strLink, title, description);
		}

		public void DrawImage(Image image, bool managedImage, float left, float top, float width, float height, string strLink)
		{
			Canvas.DrawImage(image, managedImage, left, top, width, height, strLink);
		}

		public void DrawImage(Image image, RectangleF bounds, string strLink)
		{
			Canvas.DrawImage(image, bounds, strLink);
		}

		public void DrawImage(Image image, bool imageChanged, RectangleF text, string strLink)
		{
			Canvas.DrawImage(image, imageChanged, text, strLink);
		}

		public PageTable DrawTable(RectangleF bounds) => Canvas.DrawTable(bounds);

		public void SaveClip() => Canvas.SaveClip();

		public void RestoreClip() => Canvas.RestoreClip();

		public void IntersectClip(RectangleF clip) => Canvas.IntersectClip(clip);

		public void IntersectClip(float left, float top, float width, float height) => Canvas.IntersectClip(left, top, width, height);

		public void DrawLine(float x1, float y1, float x2, float y2) => Canvas.DrawLine(x1, y1, x2, y2);

		public void DrawBorder(Border border, float left, float top, float width, float height) => Canvas.DrawBorder(border, left, top, width, height);

		public void DrawBorder(Border border, RectangleF bounds) => Canvas.DrawBorder(border, bounds);

		public void DrawBorder(Border border, RectangleF bounds, float bWidthT, float bWidthL, float bWidthB, float bWidthR) => Canvas.DrawBorder(border, bounds, bWidthT, bWidthL, bWidthB, bWidthR);

		/// <summary>
		/// Sealed so derived pages cannot change the notice. The result is the notice split into
		/// lines that fit docWidth.
		/// </summary>
		protected sealed override string[] BuildEvalMessage(float docWidth)
		{
			var fixedVersion = "15.0.3.0".Split('.')[0];
			// The pattern must hold a {0} slot for the major version.
			var noticePattern = IsPro ? CommonResources.EvaluationNoticePro : CommonResources.EvaluationNotice;
			var notice = string.Format(noticePattern, fixedVersion);
			var tlp = new TextLayoutParams
			{
				MultiLine = true,
				WrapMode = WrapMode.WordWrap
			};
			// Word-wrapped in 9-point Arial at docWidth. This uses TextLayoutService directly, not
			// Canvas, so it does not create a canvas. The Font made here is never disposed.
			var evaluationADLink = TextLayoutService.Layout(notice, new Font("Arial", 9), docWidth, tlp);
			return evaluationADLink.Strings;
		}

		public Font Font
		{
			get => Canvas.Font;
			set => Canvas.Font = value;
		}

		public Color ForeColor
		{
			get => Canvas.ForeColor;
			set => Canvas.ForeColor = value;
		}

		public TextAlignment TextAlignment
		{
			get => Canvas.TextAlignment;
			set => Canvas.TextAlignment = value;
		}

		public TextJustify TextJustify
		{
			get => Canvas.TextJustify;
			set => Canvas.TextJustify = value;
		}

		public VerticalTextAlignment VerticalTextAlignment
		{
			get => Canvas.VerticalTextAlignment;
			set => Canvas.VerticalTextAlignment = value;
		}

		[Obsolete("Do not use this property, use WrapMode instead")]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.ComponentModel.Browsable(false)]
		public bool WordWrap
		{
			get => Canvas.WordWrap;
			set => Canvas.WordWrap = value;
		}

		public WrapMode WrapMode
		{
			get => Canvas.WrapMode;
			set => Canvas.WrapMode = value;
		}

		public float CharacterSpacing
		{
			get => Canvas.CharacterSpacing;
			set => Canvas.CharacterSpacing = value;
		}

		public float ScaleX
		{
			get => Canvas.ScaleX;
			set => Canvas.ScaleX = value;
		}

		public float LineSpacing
		{
			get => Canvas.LineSpacing;
			set => Canvas.LineSpacing = value;
		}

		public Color BackColor
		{
			get => Canvas.BackColor;
			set => Canvas.BackColor = value;
		}

		public bool VerticalText
		{
			get => Canvas.VerticalText;
			set => Canvas.VerticalText = value;
		}

		public short PenWidth
		{
			get => Canvas.PenWidth;
			set => Canvas.PenWidth = value;
		}

		public PenStyles PenStyle
		{
			get => Canvas.PenStyle;
			set => Canvas.PenStyle = value;
		}

		public int TextAngle
		{
			get => Canvas.TextAngle;
			set => Canvas.TextAngle = value;
		}

		public TextRenderHint TextRenderHint
		{
			get => Canvas.TextRenderHint;
			set => Canvas.TextRenderHint = value;
		}

		public TabStopsItem.TabStop[] TabStops
		{
			get => Canvas.TabStops;
			set => Canvas.TabStops = value;
		}

		public bool RightToLeft
		{
			get => Canvas.RightToLeft;
			set => Canvas.RightToLeft = value;
		}

		public PaddingEx Padding
		{
			get => Canvas.Padding;
			set => Canvas.Padding = value;
		}

		public void DrawDoubleLine(float x1, float y1, float x2, float y2)
			=> PageDoubleLineExtensions.DrawDoubleLine(Canvas, x1, y1, x2, y2);

		public void DrawEllipseDoubleLine(float left, float top, float width, float height)
			=> PageDoubleLineExtensions.DrawEllipseDoubleLine(Canvas, left, top, width, height);

		public void DrawRoundRectDoubleLine(float left, float top, float width, float height, float topLeftEdge, float topRightEdge, float bottomLeftEdge, float bottomRightEdge, float precision)
			=> PageDoubleLineExtensions.DrawRoundRectDoubleLine(Canvas, left, top, width, height, topLeftEdge, topRightEdge, bottomLeftEdge, bottomRightEdge, precision);

		public bool Load(string strFileName) => Load(strFileName, Canvas.ImageService);

		public bool Load(Stream stm) => Load(stm, Canvas.ImageService);

		/// <summary>
		/// Makes a new page and copies the base state, then deep-copies fonts and drawing state so
		/// the clone shares none of them with this page.
		/// </summary>
		public override object Clone()
		{
			var result = new Page();
			FillCloneCore(result);
			// With no font collection on the source, the clone keeps whatever collection its new
			// canvas starts with.
			if (Canvas.Fonts != null)
			{
				result.Canvas.Fonts = new FontsCollection();
				foreach (Font font in Canvas.Fonts)
				{
					// Each font is cloned, so disposing a font on one page leaves the other page's
					// fonts usable.
					result.Canvas.Fonts.Add(font.Clone() as Font);
				}
			}
			// State is assigned after the fonts. Kinsoku is then turned on for every wrap mode
			// except CharWrap, whatever the source page had.
			result.State = State.Clone();
			result.State.EnableKinsoku = State.WrapMode != WrapMode.CharWrap;
			return result;
		}
	}

	// Summary:
	//     Represents the collection of System.Drawing.Graphics object of a Page
	//     as a collection object.
	public class PagesCollection : GrapeCity.QuaveRen.Core.Document.PagesCollection<Page>
	{
		// Summary:
		//     Initializes a new instance of a PagesCollection
		//     class.
		public PagesCollection()
		{
		}
		public PagesCollection(SectionDocument document) : base(document)
		{
		}

		// Summary:
		//     Returns a range of items.
		//
		// Parameters:
		//   index:
		//     The start of the range.
		//
		//   count:
		//     The number of items to return.
		//
		// Returns:
		//     A PagesCollection which contains
		//     the specified items.
		public PagesCollection GetRange(int index, int count)
		{
			// A negative count passes this check, and the copy loop then adds nothing, giving an
			// empty collection. index + count can overflow for very large values.
			if (index < 0 || index + count > Count)
			{
				throw new ArgumentOutOfRangeException("index", "The combination of the index and count value are out of the range of the PagesCollection");
			}
			var result = new PagesCollection();
			// Reads are made under the collection lock so pages cannot change in the middle of the
			// copy. Page objects are shared, not cloned.
			lock (_lock)
			{
				var indexTo = index + count;
				while (index < indexTo)
				{
					var page = this[index];
					// Pages are added under their own Identifier, so two pages with the same
					// identifier follow the Add rules for duplicate keys.
					result.Add(page.Identifier, page);
					index++;
				}
			}
			return result;
		}

		public override object Clone()
		{
			var result = new PagesCollection();
			FillCloneCore(result);
			return result;
		}
	}

	internal static class TableRenderingExtensions
	{
		/// <summary>
		/// A custom TableRender that returns true takes over the whole table; rows and border lines
		/// are then skipped.
		/// </summary>
		public static void Render(this BaseTable baseTable, IRenderContext context)
		{
			if (baseTable.TableRender != null)
			{
				if (baseTable.TableRender.TableRender(baseTable, context))
				{
					return;
				}
			}
			foreach (Row row in baseTable.Rows)
			{
				if (row.Visible)
				{
					row.Render(context);
				}
			}

			// Border lines are only drawn on a GDI Graphics context; other contexts get rows
			// without borders.
			if (context is GraphicsRenderContext contextExt)
			{
				RenderBorderLines(baseTable.BorderLines, contextExt.Graphics, contextExt.Offset);
			}
		}

		/// <summary>
		/// Line coordinates and thickness are multiplied by DPI, so they are in inches. At 96 DPI a
		/// point at 1.5 in with 0.5 in offset lands at 192 px.
		/// </summary>
		public static void RenderBorderLines(System.Collections.ArrayList borderLines, System.Drawing.Graphics graphics, System.Drawing.PointF offset)
		{
			//Common variables.
			var dpiX = graphics.DpiX;
			var dpiY = graphics.DpiY;
			var start = System.Drawing.PointF.Empty;
			var end = System.Drawing.PointF.Empty;

			var pen = new System.Drawing.Pen(System.Drawing.Color.Black);
			// Square caps extend each segment by half the pen width, so lines meet at corners
			// without gaps.
			pen.SetLineCap(System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.DashCap.Flat);

			var oldSmoothingMode = graphics.SmoothingMode;
			graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
			{
				var count = borderLines.Count;
				BorderLine line;
				for (var i = 0; i < count; i++)
				{
					// An entry that is not a BorderLine becomes null and throws on the next line.
					line = borderLines[i] as BorderLine;
					start.X = line.StartPoint.X * dpiX;
					start.Y = line.StartPoint.Y * dpiY;
					start.X += offset.X * dpiX;
					start.Y += offset.Y * dpiY;
					end.X = line.EndPoint.X * dpiX;
					end.Y = line.EndPoint.Y * dpiY;
					end.X += offset.X * dpiX;
					end.Y += offset.Y * dpiY;

					pen.Color = line.Color;
					// Thickness is scaled by DpiX only, even for vertical lines.
					pen.Width = line.Thickness * dpiX;
					pen.DashStyle = line.Style;
					graphics.DrawLine(pen, start, end);
				}
			}
			pen.Dispose();

			// Smoothing is put back so later drawing on the shared Graphics is not affected. An
			// exception in the loop skips this and the Dispose.
			graphics.SmoothingMode = oldSmoothingMode;
		}

		public static void Render(this Row row, IRenderContext context)
		{
			// A row with no table, or a table with no TableRender, renders its visible cells one
			// by one.
			if (row.Table != null && row.Table.TableRender != null)
			{
				if (row.Table.TableRender.RowRender(row, context))
				{
					return;
				}
			}
			var collection = row.Cells;
			{
				var count = collection.Count;
				IInternalTableCell cell;
				for (var i = 0; i < count; i++)
				{
					cell = collection[i] as IInternalTableCell;
					if ((cell as ITableCell).Visible)
					{
						cell.Render(context);
					}
				}
			}
		}

		/// <summary>
		/// Only PageCells attached to a table with a TableRender draw anything; all other cells
		/// render nothing.
		/// </summary>
		public static void Render(this IInternalTableCell cell, IRenderContext context)
		{
			var pCell = cell as PageCell;
			if (pCell != null && pCell.Site != null && pCell.Site.Table != null)
			{
				if (pCell.Site.Table.TableRender != null)
				{
					pCell.Site.Table.TableRender.CellRender(pCell, context);
				}
				return;
			}
		}
	}
}
