/*
 * Renders one report item and, recursively, its children onto an RDF export page, and gives
 * subclasses shared helpers for borders and background images. Render converts the layout area
 * from twips into bounds, wraps the subclass's RenderContents in a ControlInfoBegin/ControlInfoEnd
 * pair, then asks RendererFactory for a renderer for each child. RenderBorder works out the colour
 * and style of each side, in Excel-border mode first trying the enclosing grid's border on sides
 * that touch the grid's edge. It then either hands the whole Border to the page or strokes each
 * side as twip-based lines. RenderBackgroundImage loads an image, tiles or clips it into a bitmap
 * sized to the bounds at the image's own DPI, and draws it at the item's top-left corner.
 */
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Export.Rdf.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.ReportsCore;
using GrapeCity.QuaveRen.ReportsCore.Tools;
using System;
using System.Drawing;
using System.Globalization;

using Page = GrapeCity.QuaveRen.Document.Section.Page;

namespace GrapeCity.QuaveRen.Export.Rdf.Renderer
{
	/// <summary>
	/// Subclasses supply the control type tag and the content drawing; this base class handles the
	/// bracketing, child traversal, and the border and background helpers they can call from
	/// RenderContents.
	/// </summary>
	internal abstract class ReportItemRenderer : IRdfRenderer
	{
		/// <summary>
		/// The tag recorded by ControlInfoBegin for this item's control block.
		/// </summary>
		public abstract ControlType GetControlType();

		/// <summary>
		/// Called only between ControlInfoBegin and ControlInfoEnd, with the bounds Render already
		/// computed, so subclasses should draw with those bounds rather than recomputing them.
		/// </summary>
		public abstract void RenderContents(RdfRenderContext context, ILayoutArea area, Page page, RectangleF bounds);

		public virtual void Render(RdfRenderContext context, ILayoutArea area, Page page)
		{
			// Do not render invisible non-delayed
			if (!Utils.IsDelayedVisibilityTextBox(area) && Utils.IsHidden(area))
				return;

			// Children are not drawn when this returns early, because the early return comes
			// before RenderChildren.
			RectangleF bounds = CalculateBounds(area);
			// Only this item's own contents fall inside the control block; children are drawn
			// after ControlInfoEnd, so each child opens its own block instead of being nested in
			// the parent's.
			page.ControlInfoBegin(GetControlType(), area.Name, bounds);
			RenderContents(context, area, page, bounds);
			page.ControlInfoEnd();

			RenderChildren(context, area, page, bounds);
		}

		public virtual void RenderChildren(RdfRenderContext context, ILayoutArea area, Page page, RectangleF bounds)
		{
			// A null child collection means a leaf item and is not an error.
			if (area.Children == null)
			{
				return;
			}
			// SortedChildren decides paint order, so later children can draw over earlier ones.
			foreach (var childArea in area.SortedChildren())
			{
				// Each child gets a renderer chosen from its report item and the export target,
				// which recurses through that renderer's Render and its own visibility check.
				RendererFactory.GetReportItemRenderer(childArea.ReportItem, context.Target).Render(context, childArea, page);
			}
		}

		/// <summary>
		/// Divides the twip-based area geometry by Twips.InchInTwips; for example, with 1440 twips
		/// per inch a Left of 2160 gives X = 1.5.
		/// </summary>
		protected RectangleF CalculateBounds(ILayoutArea area)
		{
			return new RectangleF
			{
				Y = area.Top / Twips.InchInTwips,
				X = area.Left / Twips.InchInTwips,
				Height = area.Height / Twips.InchInTwips,
				Width = area.Width / Twips.InchInTwips
			};
		}

		/// <summary>
		/// Resolves each side's colour and style, picks a drawing thickness, and then draws.
		/// Nothing is drawn when no grid edge applies and the style reports no border.
		/// </summary>
		protected void RenderBorder(RdfRenderContext context, ILayoutArea area, Page page, RectangleF bounds)
		{
			IStyle style = area.GetStyle();

			// check that a surrounded grid has the same borders
			IStyle gridStyle = null;
			bool needCheckLeft = false;
			bool needCheckTop = false;
			bool needCheckRight = false;
			bool needCheckBottom = false;
			// Excel-border mode looks for a grid one or two levels up and takes the grandparent
			// when the parent itself is not an IGrid.
			var isExcelBorder = context.ExcelBorders;
			if (isExcelBorder)
			{
				var gridArea = area.Parent;
				if (!(gridArea is IGrid) && gridArea != null)
				{
					gridArea = gridArea.Parent;
				}
				if (gridArea is IGrid)
				{
					// A side is checked against the grid only when the item's edge lies within
					// ApproxEquals tolerance of the grid's matching edge, in the area's twip
					// units.
					needCheckLeft = ApproxEquals(area.Left, gridArea.Left);
					needCheckTop = ApproxEquals(area.Top, gridArea.Top);
					needCheckRight = ApproxEquals(area.Left + area.Width, gridArea.Left + gridArea.Width);
					needCheckBottom = ApproxEquals(area.Top + area.Height, gridArea.Top + gridArea.Height);
					gridStyle = gridArea.GetStyle();
				}
			}

			if (!needCheckLeft && !needCheckTop && !needCheckRight && !needCheckBottom)
			{
				// When any grid edge coincides, this test is skipped, so a borderless item can
				// still inherit the grid's border on that side.
				if (!Utils.NeedRenderBorder(style))
				{
					return; // no border to render
				}
			}

			Border border = new Border();

			Color color = Color.Empty;
			BorderLineStyle borderStyle = BorderLineStyle.None;

			// A zero-twip side width falls back to DefaultBorderWidth. This only affects the
			// stroke thickness; GetBorderColorAndStyle receives the raw side width and applies its
			// own fallback when that width is undefined.
			Length defaultWidth = style.DefaultBorderWidth;

			Length borderTopThickness = style.TopBorderWidth;
			if (borderTopThickness.ToTwips() == 0)
				borderTopThickness = defaultWidth;

			Length borderLeftThickness = style.LeftBorderWidth;
			if (borderLeftThickness.ToTwips() == 0)
				borderLeftThickness = defaultWidth;

			Length borderBottomThickness = style.BottomBorderWidth;
			if (borderBottomThickness.ToTwips() == 0)
				borderBottomThickness = defaultWidth;

			Length borderRightThickness = style.RightBorderWidth;
			if (borderRightThickness.ToTwips() == 0)
				borderRightThickness = defaultWidth;

			// The grid's side is tried first. If it resolves to None, or the side was not checked,
			// the item's own side style is used, and its colour replaces the grid's.
			if (needCheckLeft)
			{
				GetBorderColorAndStyle(gridStyle, gridStyle.LeftBorderColor, gridStyle.LeftBorderStyle, gridStyle.LeftBorderWidth, out color, out borderStyle);
			}
			if (borderStyle == BorderLineStyle.None)
			{
				GetBorderColorAndStyle(style, style.LeftBorderColor, style.LeftBorderStyle, style.LeftBorderWidth, out color, out borderStyle);
			}
			border.LeftColor = color;
			border.LeftStyle = borderStyle;
			// The reset is needed so the next side's None test does not see this side's result and
			// skip its own fallback.
			borderStyle = BorderLineStyle.None;

			if (needCheckTop)
			{
				GetBorderColorAndStyle(gridStyle, gridStyle.TopBorderColor, gridStyle.TopBorderStyle, gridStyle.TopBorderWidth, out color, out borderStyle);
			}
			if (borderStyle == BorderLineStyle.None)
			{
				GetBorderColorAndStyle(style, style.TopBorderColor, style.TopBorderStyle, style.TopBorderWidth, out color, out borderStyle);
			}
			border.TopColor = color;
			border.TopStyle = borderStyle;
			borderStyle = BorderLineStyle.None;

			if (needCheckRight)
			{
				GetBorderColorAndStyle(gridStyle, gridStyle.RightBorderColor, gridStyle.RightBorderStyle, gridStyle.RightBorderWidth, out color, out borderStyle);
			}
			if (borderStyle == BorderLineStyle.None)
			{
				GetBorderColorAndStyle(style, style.RightBorderColor, style.RightBorderStyle, style.RightBorderWidth, out color, out borderStyle);
			}
			border.RightColor = color;
			border.RightStyle = borderStyle;
			borderStyle = BorderLineStyle.None;

			if (needCheckBottom)
			{
				GetBorderColorAndStyle(gridStyle, gridStyle.BottomBorderColor, gridStyle.BottomBorderStyle, gridStyle.BottomBorderWidth, out color, out borderStyle);
			}
			if (borderStyle == BorderLineStyle.None)
			{
				GetBorderColorAndStyle(style, style.BottomBorderColor, style.BottomBorderStyle, style.BottomBorderWidth, out color, out borderStyle);
			}
			border.BottomColor = color;
			border.BottomStyle = borderStyle;

			// Thicknesses only matter in line-drawing mode; Excel mode passes only the Border and
			// bounds to the page.
			DrawBorder(page, border, bounds, borderLeftThickness, borderRightThickness, borderTopThickness, borderBottomThickness, isExcelBorder);

			// The per-side drawing overwrites page.ForeColor, so this copies the page's current
			// colour back into the context to keep the two in step.
			context.ForeColor = page.ForeColor;
		}

		/// <summary>
		/// Does nothing when the area has no style, no image source or service can be found, or the
		/// source yields no stream.
		/// </summary>
		protected void RenderBackgroundImage(ILayoutArea area, Page page, RectangleF bounds)
		{
			var style = area.GetStyle();
			if (style == null)
			{
				return;
			}

			BackgroundRepeatOption repeatOption;
			// The parsed option, case-insensitive and defaulting to RepeatXY, is passed only to
			// the data visualizer. The switch below matches the raw BackgroundRepeat string
			// exactly.
			if (!Enum.TryParse(style.BackgroundRepeat, true, out repeatOption))
			{
				repeatOption = BackgroundRepeatOption.RepeatXY;
			}

			ImageInfo imageData;
			// A data visualizer draws its own image at the area's size. Other items load their
			// image through an IImageLocatorService.
			var dataVisualizer = (area.GetStyle().BackgroundImageValue as DataVisualizerInfo);
			if (dataVisualizer != null)
			{
				imageData = new ImageInfo(GetDataVisualizerImage(dataVisualizer, area.Width, area.Height, repeatOption), style.BackgroundImageMimeType);
			}
			else
			{
				var section = area as ILayoutSection;
				// Sections get the service from their report, and other areas from their report
				// item. A missing report item yields null and ends the method.
				var imageLocatorService = (section != null ? section.Report.GetService(typeof(IImageLocatorService)) : area.ReportItem?.GetService(typeof(IImageLocatorService)))
					as IImageLocatorService;
				if (imageLocatorService == null)
				{
					return;
				}
				imageData = imageLocatorService.GetImageData(area, true);
			}

			var srcImage = imageData?.Stream == null ? null : System.Drawing.Image.FromStream(imageData.Stream);
			if (srcImage == null)
			{
				return;
			}

			var rect = bounds;
			// The target size in pixels is bounds times the image's own DPI; for example, a width
			// of 2 at 96 DPI gives 192 pixels.
			var horizontalDpi = srcImage.HorizontalResolution;
			var verticalDpi = srcImage.VerticalResolution;
			var width = (int)(bounds.Width * horizontalDpi);
			var height = (int)(bounds.Height * verticalDpi);
			Bitmap dstImage = null;
			switch (style.BackgroundRepeat)
			{
				// Tiles horizontally across the full width. The height is the smaller of the image
				// height and the target height, so a short image is not stretched vertically.
				case "RepeatX":
					int dstHeight;
					if (srcImage.Height <= height)
					{
						dstHeight = srcImage.Height;
					}
					else
						dstHeight = height;

					dstImage = this.DrawRepeatXImage(srcImage, width, dstHeight, horizontalDpi, verticalDpi);
					break;
				// Mirror of RepeatX: tiles down the full height, with the width limited to the
				// smaller of the image width and the target width.
				case "RepeatY":
					int dstWidth;
					if (srcImage.Width <= width)
					{
						dstWidth = srcImage.Width;
					}
					else
						dstWidth = width;
					dstImage = this.DrawRepeatYImage(srcImage, dstWidth, height, horizontalDpi, verticalDpi);
					break;
				case "Repeat":
					if (srcImage.Width <= width)
					{
						dstWidth = srcImage.Width;
					}
					else
						dstWidth = width;

					if (srcImage.Height <= height)
					{
						dstHeight = srcImage.Height;
					}
					else
						dstHeight = height;

					// Repeat tiles in both directions over the full target width and height.
					dstImage = this.DrawRepeatImage(srcImage, width, height, horizontalDpi, verticalDpi);
					break;
				default:

					if (srcImage.Width <= width)
					{
						dstWidth = srcImage.Width;
					}
					else
						dstWidth = width;

					if (srcImage.Height <= height)
					{
						dstHeight = srcImage.Height;
					}
					else
						dstHeight = height;

					// Any other value, including "NoRepeat", an empty value or differently cased
					// text, draws the image once and clips it to the smaller of the image size and
					// the bounds.
					dstImage = DrawNoRepeatImage(srcImage, dstWidth, dstHeight, horizontalDpi, verticalDpi);
					break;
			}

			var x = rect.Left;
			var y = rect.Top;
			// Converting pixels back through the same DPI keeps the bitmap at its natural physical
			// size. For example, 100 pixels at 96 DPI is about 1.04 wide, so a clamped image is
			// not stretched across the bounds.
			var w = dstImage.Width / horizontalDpi;
			var h = dstImage.Height / verticalDpi;

			page.DrawImage(dstImage, x, y, w, h);
			// Only the source image and stream are disposed here; the drawn bitmap is passed to
			// the page.
			srcImage.Dispose();
			imageData.Stream.Dispose();
		}

		/// <summary>
		/// Converts twips to device pixels at the reference graphics DPI; for example, 1440 twips
		/// at 96 DPI gives 96 pixels.
		/// </summary>
		private System.IO.Stream GetDataVisualizerImage(DataVisualizerInfo dataVisualizer, float width, float height, BackgroundRepeatOption repeatOption)
		{
			var dpiX = SafeGraphics.ReferenceGraphics.DpiX;
			var dpiY = SafeGraphics.ReferenceGraphics.DpiY;

			return dataVisualizer.GetImage(
				(int)(width * dpiX / Twips.InchInTwips),
				(int)(height * dpiY / Twips.InchInTwips),
				dpiX,
				dpiY,
				repeatOption).Stream;
		}

		/// <summary>
		/// The bitmap gets the source's resolution, so the image is drawn one-to-one at (0,0), and
		/// anything beyond the bitmap's size is clipped.
		/// </summary>
		private Bitmap DrawNoRepeatImage(System.Drawing.Image srcImage, int width, int height, float dpiX, float dpiY)
		{
			var img = new Bitmap(width, height);
			img.SetResolution(dpiX, dpiY);
			using (var g = Graphics.FromImage(img))
			{
				g.DrawImage(srcImage, 0, 0);
			}
			return img;
		}

		private Bitmap DrawRepeatXImage(System.Drawing.Image srcImage, int width, int height, float dpiX, float dpiY)
		{
			var imgWidth = srcImage.Width;
			var img = new Bitmap(width, height);
			img.SetResolution(dpiX, dpiY);
			using (var g = Graphics.FromImage(img))
			{
				// Rounds up so the last, partial tile still covers the edge; for example, a width
				// of 250 with a 100-pixel image gives 3 tiles, the third clipped.
				int byWidth = (int)Math.Ceiling((decimal)width / imgWidth);
				for (int i = 0; i < byWidth; i++)
				{
					g.DrawImage(srcImage, imgWidth * i, 0);
				}
			}
			return img;
		}

		private Bitmap DrawRepeatImage(System.Drawing.Image srcImage, int width, int height, float dpiX, float dpiY)
		{
			var imgWidth = srcImage.Width;
			var imgHeight = srcImage.Height;
			var img = new Bitmap(width, height);
			img.SetResolution(dpiX, dpiY);
			using (var g = Graphics.FromImage(img))
			{
				// Tiles form a grid of byWidth columns by byHeight rows, each at a multiple of the
				// image's pixel size.
				int byWidth = (int)Math.Ceiling((decimal)width / imgWidth);
				int byHeight = (int)Math.Ceiling((decimal)height / imgHeight);
				for (int i = 0; i < byWidth; i++)
				{
					for (int j = 0; j < byHeight; j++)
					{
						g.DrawImage(srcImage, imgWidth * i, imgHeight * j);
					}
				}
			}
			return img;
		}

		private Bitmap DrawRepeatYImage(System.Drawing.Image srcImage, int width, int height, float dpiX, float dpiY)
		{
			var imgHeight = srcImage.Height;
			var img = new Bitmap(width, height);
			img.SetResolution(dpiX, dpiY);
			using (var g = Graphics.FromImage(img))
			{
				// Same rounding as the horizontal case, applied to rows.
				int byHeight = (int)Math.Ceiling((decimal)height / imgHeight);
				for (int i = 0; i < byHeight; i++)
				{
					g.DrawImage(srcImage, 0, imgHeight * i);
				}
			}
			return img;
		}

		/// <summary>
		/// Thick variants map to the same dash pattern because thickness is carried by the pen
		/// width. None becomes Transparent, which the side drawers use to skip a side, and any
		/// other style, such as Solid or Double, strokes solid.
		/// </summary>
		private static PenStyles ConvertToPenStyle(BorderLineStyle borderLineStyle)
		{
			switch (borderLineStyle)
			{
				case BorderLineStyle.None:
					return PenStyles.Transparent;
				case BorderLineStyle.Dash:
				case BorderLineStyle.ThickDash:
					return PenStyles.Dash;
				case BorderLineStyle.Dot:
				case BorderLineStyle.ThickDot:
					return PenStyles.Dot;
				case BorderLineStyle.DashDot:
				case BorderLineStyle.ThickDashDot:
					return PenStyles.DashDot;
				case BorderLineStyle.DashDotDot:
				case BorderLineStyle.ThickDashDotDot:
					return PenStyles.DashDotDot;
				default:
					return PenStyles.Solid;
			}
		}

		/// <summary>
		/// Gives the unit suffix for building Length strings from bounds numbers. Any unit other
		/// than centimetres or pixels is treated as inches.
		/// </summary>
		private static string GetUnitString(Units units)
		{
			switch (units)
			{
				case Units.Centimeters:
					return "cm";
				case Units.Pixels:
					return "px";
				default:
					return "in";
			}
		}

		/// <summary>
		/// The border math is done in twips; the endpoints are converted to inches only here, right
		/// before the page call.
		/// </summary>
		private static void DrawLine(Page page, float x1, float y1, float x2, float y2)
		{
			var lx1 = Length.FromTwips(x1, Length.Unit.Inches).ToInches();
			var ly1 = Length.FromTwips(y1, Length.Unit.Inches).ToInches();
			var lx2 = Length.FromTwips(x2, Length.Unit.Inches).ToInches();
			var ly2 = Length.FromTwips(y2, Length.Unit.Inches).ToInches();
			page.DrawLine(lx1, ly1, lx2, ly2);
		}

		private static void DrawTopBorder(Page page, Border border, RectangleF bounds, Length leftThickness, Length rightThickness, Length topThickness)
		{
			var unitString = GetUnitString(page.Units);
			page.ForeColor = border.TopColor;
			page.PenStyle = ConvertToPenStyle(border.TopStyle);
			if (page.PenStyle == PenStyles.Transparent)
				return;
			page.PenWidth = topThickness.GetPenWidth();
			if (ConvertToPenStyle(border.LeftStyle) == PenStyles.Transparent)
				leftThickness = Length.Empty;
			if (ConvertToPenStyle(border.RightStyle) == PenStyles.Transparent)
				rightThickness = Length.Empty;
			// The invariant culture makes the decimal separator '.', so the strings concatenated
			// with the unit suffix are formatted the same way under every current culture.
			var left = bounds.Left.ToString(CultureInfo.InvariantCulture);
			var top = bounds.Top.ToString(CultureInfo.InvariantCulture);
			var right = bounds.Right.ToString(CultureInfo.InvariantCulture);
			var bottom = bounds.Bottom.ToString(CultureInfo.InvariantCulture);
			float x1, y1, x2, y2;
			switch (border.TopStyle)
			{
				// A double border uses a pen one third as wide and two lines at edge ±
				// thickness/3. For example, with a thickness of 30 twips the lines sit at top−10
				// and top+10; the outer line keeps the full corner overhang, while the inner one
				// starts at left + t/6 (+5 for a 30-twip left side).
				case BorderLineStyle.Double:
				case BorderLineStyle.ThickDouble:
					page.PenWidth /= 3;
					var augend = topThickness.ToTwips() / 3;
					x1 = new Length(left + unitString).ToTwips() - leftThickness.ToTwips() / 2;
					y1 = new Length(top + unitString).ToTwips() - augend;
					x2 = new Length(right + unitString).ToTwips() + rightThickness.ToTwips() / 2;
					y2 = new Length(top + unitString).ToTwips() - augend;
					DrawLine(page, x1, y1, x2, y2);
					x1 = new Length(left + unitString).ToTwips() + leftThickness.ToTwips() / 2 - leftThickness.ToTwips() / 3;
					y1 = new Length(top + unitString).ToTwips() + augend;
					x2 = new Length(right + unitString).ToTwips() - rightThickness.ToTwips() / 2 + rightThickness.ToTwips() / 3;
					y2 = new Length(top + unitString).ToTwips() + augend;
					DrawLine(page, x1, y1, x2, y2);
					break;
				default:
					x1 = new Length(left + unitString).ToTwips() - leftThickness.ToTwips() / 2;
					y1 = new Length(top + unitString).ToTwips();
					x2 = new Length(right + unitString).ToTwips() + rightThickness.ToTwips() / 2;
					y2 = new Length(top + unitString).ToTwips();
					DrawLine(page, x1, y1, x2, y2);
					break;
			}
		}

		/// <summary>
		/// Same corner extension as the top border, with the line placed at bounds.Bottom.
		/// </summary>
		private static void DrawBottomBorder(Page page, Border border, RectangleF bounds, Length leftThickness, Length rightThickness, Length bottomThickness)
		{
			var unitString = GetUnitString(page.Units);
			page.ForeColor = border.BottomColor;
			page.PenStyle = ConvertToPenStyle(border.BottomStyle);
			if (page.PenStyle == PenStyles.Transparent)
				return;
			page.PenWidth = bottomThickness.GetPenWidth();
			if (ConvertToPenStyle(border.LeftStyle) == PenStyles.Transparent)
				leftThickness = Length.Empty;
			if (ConvertToPenStyle(border.RightStyle) == PenStyles.Transparent)
				rightThickness = Length.Empty;
			var left = bounds.Left.ToString(CultureInfo.InvariantCulture);
			var right = bounds.Right.ToString(CultureInfo.InvariantCulture);
			var bottom = bounds.Bottom.ToString(CultureInfo.InvariantCulture);
			float x1, y1, x2, y2;
			switch (border.BottomStyle)
			{
				// Mirror of the top double line: here the line above the edge is the inner,
				// shortened one, and the line below it is the outer, full-length one.
				case BorderLineStyle.Double:
				case BorderLineStyle.ThickDouble:
					page.PenWidth /= 3;
					var augend = bottomThickness.ToTwips() / 3;
					x1 = new Length(left + unitString).ToTwips() + leftThickness.ToTwips() / 2 - leftThickness.ToTwips() / 3;
					y1 = new Length(bottom + unitString).ToTwips() - augend;
					x2 = new Length(right + unitString).ToTwips() - rightThickness.ToTwips() / 2 + rightThickness.ToTwips() / 3;
					y2 = new Length(bottom + unitString).ToTwips() - augend;
					DrawLine(page, x1, y1, x2, y2);
					x1 = new Length(left + unitString).ToTwips() - leftThickness.ToTwips() / 2;
					y1 = new Length(bottom + unitString).ToTwips() + augend;
					x2 = new Length(right + unitString).ToTwips() + rightThickness.ToTwips() / 2;
					y2 = new Length(bottom + unitString).ToTwips() + augend;
					DrawLine(page, x1, y1, x2, y2);
					break;
				default:
					x1 = new Length(left + unitString).ToTwips() - leftThickness.ToTwips() / 2;
					y1 = new Length(bottom + unitString).ToTwips();
					x2 = new Length(right + unitString).ToTwips() + rightThickness.ToTwips() / 2;
					y2 = new Length(bottom + unitString).ToTwips();
					DrawLine(page, x1, y1, x2, y2);
					break;
			}
		}

		/// <summary>
		/// Vertical counterpart of the top border: the line runs from top − topThickness/2 to
		/// bottom + bottomThickness/2, with transparent top or bottom sides contributing no
		/// overhang.
		/// </summary>
		private static void DrawLeftBorder(Page page, Border border, RectangleF bounds, Length leftThickness, Length bottomThickness, Length topThickness)
		{
			var unitString = GetUnitString(page.Units);

			page.ForeColor = border.LeftColor;
			page.PenStyle = ConvertToPenStyle(border.LeftStyle);
			if (page.PenStyle == PenStyles.Transparent)
				return;
			page.PenWidth = leftThickness.GetPenWidth();
			if (ConvertToPenStyle(border.TopStyle) == PenStyles.Transparent)
				topThickness = Length.Empty;
			if (ConvertToPenStyle(border.BottomStyle) == PenStyles.Transparent)
				bottomThickness = Length.Empty;
			var left = bounds.Left.ToString(CultureInfo.InvariantCulture);
			var top = bounds.Top.ToString(CultureInfo.InvariantCulture);
			var right = bounds.Right.ToString(CultureInfo.InvariantCulture);
			var bottom = bounds.Bottom.ToString(CultureInfo.InvariantCulture);
			float x1, y1, x2, y2;
			switch (border.LeftStyle)
			{
				// The outer line at left − thickness/3 spans the full overhang, while the inner
				// line at left + thickness/3 is pulled in by a sixth of each neighbour's
				// thickness.
				case BorderLineStyle.Double:
				case BorderLineStyle.ThickDouble:
					page.PenWidth /= 3;
					var augend = leftThickness.ToTwips() / 3;
					x1 = new Length(left + unitString).ToTwips() - augend;
					y1 = new Length(top + unitString).ToTwips() - topThickness.ToTwips() / 2;
					x2 = new Length(left + unitString).ToTwips() - augend;
					y2 = new Length(bottom + unitString).ToTwips() + bottomThickness.ToTwips() / 2;
					DrawLine(page, x1, y1, x2, y2);
					x1 = new Length(left + unitString).ToTwips() + augend;
					y1 = new Length(top + unitString).ToTwips() + topThickness.ToTwips() / 2 - topThickness.ToTwips() / 3;
					x2 = new Length(left + unitString).ToTwips() + augend;
					y2 = new Length(bottom + unitString).ToTwips() - bottomThickness.ToTwips() / 2 + bottomThickness.ToTwips() / 3;
					DrawLine(page, x1, y1, x2, y2);
					break;
				default:
					x1 = new Length(left + unitString).ToTwips();
					y1 = new Length(top + unitString).ToTwips() - topThickness.ToTwips() / 2;
					x2 = new Length(left + unitString).ToTwips();
					y2 = new Length(bottom + unitString).ToTwips() + bottomThickness.ToTwips() / 2;
					DrawLine(page, x1, y1, x2, y2);
					break;
			}
		}

		/// <summary>
		/// The parameter order (bottom, right, top) differs from the other side drawers; DrawBorder
		/// passes the arguments in this same order.
		/// </summary>
		private static void DrawRightBorder(Page page, Border border, RectangleF bounds, Length bottomThickness, Length rightThickness, Length topThickness)
		{
			var unitString = GetUnitString(page.Units);

			page.ForeColor = border.RightColor;
			page.PenStyle = ConvertToPenStyle(border.RightStyle);
			if (page.PenStyle == PenStyles.Transparent)
				return;
			page.PenWidth = rightThickness.GetPenWidth();
			if (ConvertToPenStyle(border.TopStyle) == PenStyles.Transparent)
				topThickness = Length.Empty;
			if (ConvertToPenStyle(border.BottomStyle) == PenStyles.Transparent)
				bottomThickness = Length.Empty;
			var right = bounds.Right.ToString(CultureInfo.InvariantCulture);
			var top = bounds.Top.ToString(CultureInfo.InvariantCulture);
			var bottom = bounds.Bottom.ToString(CultureInfo.InvariantCulture);
			float x1, y1, x2, y2;
			switch (border.RightStyle)
			{
				// For the right side, the inner line at right − thickness/3 is the shortened one,
				// and the outer line at right + thickness/3 spans the full overhang.
				case BorderLineStyle.Double:
				case BorderLineStyle.ThickDouble:
					page.PenWidth /= 3;
					var augend = rightThickness.ToTwips() / 3;
					x1 = new Length(right + unitString).ToTwips() - augend;
					y1 = new Length(top + unitString).ToTwips() + topThickness.ToTwips() / 2 - topThickness.ToTwips() / 3;
					x2 = new Length(right + unitString).ToTwips() - augend;
					y2 = new Length(bottom + unitString).ToTwips() - bottomThickness.ToTwips() / 2 + bottomThickness.ToTwips() / 3;
					DrawLine(page, x1, y1, x2, y2);
					x1 = new Length(right + unitString).ToTwips() + augend;
					y1 = new Length(top + unitString).ToTwips() - topThickness.ToTwips() / 2;
					x2 = new Length(right + unitString).ToTwips() + augend;
					y2 = new Length(bottom + unitString).ToTwips() + bottomThickness.ToTwips() / 2;
					DrawLine(page, x1, y1, x2, y2);
					break;
				default:
					x1 = new Length(right + unitString).ToTwips();
					y1 = new Length(top + unitString).ToTwips() - topThickness.ToTwips() / 2;
					x2 = new Length(right + unitString).ToTwips();
					y2 = new Length(bottom + unitString).ToTwips() + bottomThickness.ToTwips() / 2;
					DrawLine(page, x1, y1, x2, y2);
					break;
			}
		}

		/// <summary>
		/// Excel mode hands the page the whole Border and bounds and ignores the thicknesses.
		/// Otherwise the sides are drawn top, bottom, left, right, and each leaves its colour and
		/// pen settings on the page.
		/// </summary>
		private static void DrawBorder(Page page, Border border, RectangleF bounds, Length leftThickness, Length rightThickness, Length topThickness, Length bottomThickness, bool isExcelBorder)
		{
			if (isExcelBorder)
			{
				page.DrawBorder(border, bounds);
				return;
			}

			DrawTopBorder(page, border, bounds, leftThickness, rightThickness, topThickness);
			DrawBottomBorder(page, border, bounds, leftThickness, rightThickness, bottomThickness);
			DrawLeftBorder(page, border, bounds, leftThickness, bottomThickness, topThickness);
			DrawRightBorder(page, border, bounds, bottomThickness, rightThickness, topThickness);
		}

		private static bool ApproxEquals(float op1, float op2)
		{
			// The tolerance is 0.01 in the callers' units (twips in RenderBorder), to absorb float
			// rounding when comparing edges.
			return Math.Abs(op2 - op1) < .01F;
		}

		/// <summary>
		/// Empty colour or style strings fall back to the given style's defaults. When a grid style
		/// is passed, the defaults therefore come from the grid. An undefined width uses
		/// DefaultBorderWidth in points, and Utils.GetBorderStyle resolves the final style from the
		/// colour and that width.
		/// </summary>
		private static void GetBorderColorAndStyle(IStyle style, string borderColorString, string borderStyleString, Length borderWidth, out Color borderColor, out BorderLineStyle borderStyle)
		{
			borderColor = Utils.GetColor(string.IsNullOrEmpty(borderColorString) ? style.DefaultBorderColor : borderColorString);
			borderStyle = Utils.GetBorderStyle(string.IsNullOrEmpty(borderStyleString) ? style.DefaultBorderStyle : borderStyleString, borderColor, borderWidth.IsUndefined ? style.DefaultBorderWidth.ToPoints() : borderWidth.ToPoints());
		}
	}
}
