/*
 * Renders one laid-out report item, and then its children, onto an RDF page, with all coordinates
 * converted from twips to inches. Render skips hidden areas unless they are delayed-visibility
 * text boxes, brackets the subclass's RenderContents between ControlInfoBegin and ControlInfoEnd,
 * and then recurses into the children through RendererFactory. Subclasses call RenderBorder and
 * RenderBackgroundImage from their contents. RenderBorder resolves a color and style for each
 * side, taking them from an enclosing grid when Excel borders are on. It then either hands the
 * whole border to the page or draws the sides as separate lines whose ends are extended to form
 * square corners. Pen color, style and width are state kept on the Page, and every drawing step
 * overwrites that state.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using GrapeCity.QuaveRen.Document.Drawing;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Export.Rdf.Compiler;
using GrapeCity.QuaveRen.Export.Rdf.Tools;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.ReportsCore.Tools;
using GrapeCity.Documents.Imaging;
using Stream = System.IO.Stream;
using MemoryStream = System.IO.MemoryStream;
using Image = GrapeCity.QuaveRen.Document.Drawing.Image;
using Color = System.Drawing.Color;

namespace GrapeCity.QuaveRen.Export.Rdf.Renderer
{
	//Render a report item on a given page.
	internal abstract partial class ReportItemRenderer : IRdfRenderer
	{
		/// <summary>
		/// Fallback DPI for images that report a zero resolution; also the fixed DPI for
		/// rasterizing SVG and for data visualizer images.
		/// </summary>
		private const float DefaultResolution = 96f;
		/// <summary>
		/// Images of this MIME type are rasterized to PNG (PngImageType) before drawing; other
		/// types are loaded directly.
		/// </summary>
		private const string SvgImageType = "image/svg+xml";
		private const string PngImageType = "image/png";

		/// <summary>
		/// Identifies the kind of control that ControlInfoBegin records for this area.
		/// </summary>
		public abstract ControlType GetControlType();

		/// <summary>
		/// The item's own drawing is grouped between ControlInfoBegin and ControlInfoEnd, so its
		/// control record covers only its contents. Children render after ControlInfoEnd, so each
		/// one opens its own record instead of nesting. A delayed-visibility text box is rendered
		/// even when IsHidden reports it hidden.
		/// </summary>
		public virtual void Render(RdfRenderContext context, ILayoutArea area, Page page)
		{
			if (!Utils.IsDelayedVisibilityTextBox(area) && Utils.IsHidden(area))
			{
				return;
			}
			// Bounds are in inches and are passed to both the control info and the content and
			// child rendering.
			var bounds = CalculateBounds(area);
			page.ControlInfoBegin(GetControlType(), area.Name, bounds);
			RenderContents(context, area, page, bounds);
			page.ControlInfoEnd();
			RenderChildren(context, area, page, bounds);
		}

		/// <summary>
		/// Subclasses draw the item's own content inside bounds, given in inches, while the control
		/// record is open.
		/// </summary>
		public abstract void RenderContents(RdfRenderContext context, ILayoutArea area, Page page, RectangleF bounds);

		/// <summary>
		/// A null Children collection renders nothing. SortedChildren sets the drawing order. Each
		/// child picks its renderer from its own report item and context.Target and applies its own
		/// hidden check through Render.
		/// </summary>
		public virtual void RenderChildren(RdfRenderContext context, ILayoutArea area, Page page, RectangleF bounds)
		{
			if (area.Children == null)
			{
				return;
			}

			foreach (var child in area.SortedChildren())
			{
				RendererFactory.GetReportItemRenderer(child.ReportItem, context.Target)
					.Render(context, child, page);
			}
		}

		/// <summary>
		/// Layout values are in twips, and 1440 twips make an inch. For example, Left 2880 and
		/// Width 720 give X 2.0 and Width 0.5.
		/// </summary>
		protected RectangleF CalculateBounds(ILayoutArea area)
		{
			return new RectangleF
			{
				Y = area.Top / 1440,
				X = area.Left / 1440,
				Height = area.Height / 1440,
				Width = area.Width / 1440
			};
		}

		/// <summary>
		/// Resolves each side's color and style, then draws all four sides. With Excel borders, a
		/// side of the area that coincides with the same side of an enclosing grid takes the grid's
		/// border for that side first. The area's own style supplies any side that is still None.
		/// </summary>
		protected void RenderBorder(RdfRenderContext context, ILayoutArea area, Page page, RectangleF bounds)
		{
			var style = area.GetStyle();

			IStyle adjacentParentStyle = null;
			bool aligndWithLeftAdjacentParent = false;
			bool alignedWithTopAdjacentParent = false;
			bool alignedWithRightAdjacentParent = false;
			bool alignedWithBottomAdjacentParent = false;
			bool excelBorders = context.ExcelBorders;
			if (excelBorders)
			{
				// Only the direct parent and the grandparent are examined for an IGrid. A null
				// parent leaves adjacentParent null, and the IGrid test below then fails.
				var adjacentParent = area.Parent;
				if (!(adjacentParent is IGrid) && adjacentParent != null)
				{
					adjacentParent = adjacentParent.Parent;
				}
				
				if (adjacentParent is IGrid) 
				{
					// Edges are compared in twips with a tolerance below 0.01, so float rounding
					// in the layout does not break the alignment test.
					aligndWithLeftAdjacentParent = ApproxEquals(area.Left, adjacentParent.Left);
					alignedWithTopAdjacentParent = ApproxEquals(area.Top, adjacentParent.Top);
					alignedWithRightAdjacentParent = ApproxEquals(area.Left + area.Width, adjacentParent.Left + adjacentParent.Width);
					alignedWithBottomAdjacentParent = ApproxEquals(area.Top + area.Height, adjacentParent.Top + adjacentParent.Height);
					adjacentParentStyle = adjacentParent.GetStyle();
				}
			}

			// Rendering continues when any side lines up with the grid, even if the area's own
			// style needs no border, so the grid's outline is still drawn along the area's edges.
			if (!aligndWithLeftAdjacentParent && !alignedWithTopAdjacentParent && !alignedWithRightAdjacentParent && !alignedWithBottomAdjacentParent && !Utils.NeedRenderBorder(style))
			{
				return;
			}

			var border = new GrapeCity.QuaveRen.Border();

			var borderColor = Color.Empty;
			var borderStyle = BorderLineStyle.None;

			// A side width of zero twips falls back to DefaultBorderWidth. For example,
			// TopBorderWidth 0 with a default of 15 twips gives a top width of 15. These resolved
			// widths only set the drawn thickness; the raw style widths are what
			// GetBorderColorAndStyle receives.
			var defaultBorderWidth = style.DefaultBorderWidth;
			var topBorderWidth = style.TopBorderWidth;
			if (topBorderWidth.ToTwips() == 0)
			{
				topBorderWidth = defaultBorderWidth;
			}
			var leftBorderWidth = style.LeftBorderWidth;
			if (leftBorderWidth.ToTwips() == 0)
			{
				leftBorderWidth = defaultBorderWidth;
			}
			var bottomBorderWidth = style.BottomBorderWidth;
			if (bottomBorderWidth.ToTwips() == 0)
			{
				bottomBorderWidth = defaultBorderWidth;
			}
			var rightBorderWidth = style.RightBorderWidth;
			if (rightBorderWidth.ToTwips() == 0)
			{
				rightBorderWidth = defaultBorderWidth;
			}
			// The grid's left border is tried first when aligned. If it yields None, or the side
			// is not aligned, the area's own left border is used. Because borderStyle starts as
			// None, the own-style lookup always runs when the side is not aligned.
			if (aligndWithLeftAdjacentParent)
			{
				GetBorderColorAndStyle(adjacentParentStyle, adjacentParentStyle.LeftBorderColor, adjacentParentStyle.LeftBorderStyle, adjacentParentStyle.LeftBorderWidth, out borderColor, out borderStyle);
			}
			if (borderStyle == BorderLineStyle.None)
			{
				GetBorderColorAndStyle(style, style.LeftBorderColor, style.LeftBorderStyle, style.LeftBorderWidth, out borderColor, out borderStyle);
			}
			border.LeftColor = borderColor;
			border.LeftStyle = borderStyle;

			// Reset before each side so a style found for the previous side does not skip this
			// side's own-style lookup.
			borderStyle = BorderLineStyle.None;
			if (alignedWithTopAdjacentParent)
			{
				GetBorderColorAndStyle(adjacentParentStyle, adjacentParentStyle.TopBorderColor, adjacentParentStyle.TopBorderStyle, adjacentParentStyle.TopBorderWidth, out borderColor, out borderStyle);
			}
			if (borderStyle == BorderLineStyle.None)
			{
				GetBorderColorAndStyle(style, style.TopBorderColor, style.TopBorderStyle, style.TopBorderWidth, out borderColor, out borderStyle);
			}
			border.TopColor = borderColor;
			border.TopStyle = borderStyle;

			borderStyle = BorderLineStyle.None;
			if (alignedWithRightAdjacentParent)
			{
				GetBorderColorAndStyle(adjacentParentStyle, adjacentParentStyle.RightBorderColor, adjacentParentStyle.RightBorderStyle, adjacentParentStyle.RightBorderWidth, out borderColor, out borderStyle);
			}
			if (borderStyle == BorderLineStyle.None)
			{
				GetBorderColorAndStyle(style, style.RightBorderColor, style.RightBorderStyle, style.RightBorderWidth, out borderColor, out borderStyle);
			}
			border.RightColor = borderColor;
			border.RightStyle = borderStyle;

			borderStyle = BorderLineStyle.None;
			if (alignedWithBottomAdjacentParent)
			{
				GetBorderColorAndStyle(adjacentParentStyle, adjacentParentStyle.BottomBorderColor, adjacentParentStyle.BottomBorderStyle, adjacentParentStyle.BottomBorderWidth, out borderColor, out borderStyle);
			}
			if (borderStyle == BorderLineStyle.None)
			{
				GetBorderColorAndStyle(style, style.BottomBorderColor, style.BottomBorderStyle, style.BottomBorderWidth, out borderColor, out borderStyle);
			}
			border.BottomColor = borderColor;
			border.BottomStyle = borderStyle;

			// The per-side thicknesses go in the order DrawBorder expects: left, right, top,
			// bottom.
			DrawBorder(page, border, bounds, leftBorderWidth, rightBorderWidth, topBorderWidth, bottomBorderWidth, excelBorders);
			// Border drawing sets page.ForeColor, so the context is brought in line with the
			// page's current pen color for whatever renders next.
			context.ForeColor = page.ForeColor;
		}

		/// <summary>
		/// Draws the area's background image at the image's own pixel resolution, clipped or tiled
		/// to the area size. The image is not scaled. Nothing is drawn when there is no style, no
		/// image locator service, no image data, or no decodable image.
		/// </summary>
		protected void RenderBackgroundImage(ILayoutArea area, Page page, RectangleF bounds, IImageRenderer renderer)
		{
			var style = area.GetStyle();
			if (style == null)
			{
				return;
			}

			// Parsing ignores case; an unrecognized or missing repeat value falls back to
			// NoRepeat.
			var repeatOption = Enum.TryParse<BackgroundRepeatOption>(style.BackgroundRepeat, true, out var repeat) ? repeat : BackgroundRepeatOption.NoRepeat;
			// A data visualizer value is rendered straight to a stream sized to the area; any
			// other value is resolved through IImageLocatorService.
			var valueAsInfo = area.GetStyle().BackgroundImageValue as DataVisualizerInfo;
			ImageInfo data;
			if (valueAsInfo != null)
			{
				data = new ImageInfo(GetDataVisualizerImage(valueAsInfo, area.Width, area.Height, repeatOption), area.GetStyle().BackgroundImageMimeType);
			}
			else
			{
				// For a section, the service comes from its Report; otherwise it comes from the
				// report item. A null report item yields a null service and nothing is drawn.
				var service = area is ILayoutSection ? ((IServiceProvider)((ILayoutSection)area).Report).GetService(typeof(IImageLocatorService)) as IImageLocatorService : ((IServiceProvider)area.ReportItem)?.GetService(typeof(IImageLocatorService)) as IImageLocatorService;
				if (service == null)
				{
					return;
				}

				data = service.GetImageData(area, true);
			}

			// Passes false, so an SVG source is rasterized as a regular image, not as a
			// background.
			var srcImage = data != null && data.Stream != null ? GetImageForArea(area, data, renderer, false) : null;
			if (srcImage == null)
			{
				return;
			}

			RectangleF rec = bounds;
			// A resolution of zero falls back to 96 DPI on that axis.
			float dpiX = srcImage.HorizontalResolution != 0 ? srcImage.HorizontalResolution : DefaultResolution;
			float dpiY = srcImage.VerticalResolution != 0 ? srcImage.VerticalResolution : DefaultResolution;

			// The area size in image pixels is inches times DPI. For example, a 2-inch-wide area
			// at 96 DPI is 192 px. A 300 px wide image is clipped to 192, while a 100 px image
			// stays at 100.
			int areaWidth = (int)(bounds.Width * dpiX);
			int areaHeight = (int)(bounds.Height * dpiY);

			int width = srcImage.Width > areaWidth ? areaWidth : srcImage.Width;

			int height = srcImage.Height > areaHeight ? areaHeight : srcImage.Height;

			var srcGcImage = new GcBitmap();
			const string key = "YOUR_LICENSE_KEY";
			srcGcImage.ApplyLicenseKey(key);

			GcBitmap maskImage;
			// Repeat fills the whole area. RepeatX spans the full width with the height clipped to
			// the image, and RepeatY does the reverse. NoRepeat uses the clipped width and height
			// for both.
			switch (repeatOption)
			{
				case BackgroundRepeatOption.Repeat:
					maskImage = DrawRepeatImage(srcImage, (int)(bounds.Width * dpiX), (int)(bounds.Height * dpiY), dpiX, dpiY);
					break;
				case BackgroundRepeatOption.RepeatX:
					maskImage = DrawRepeatXImage(srcImage, (int)(bounds.Width * dpiX), height, dpiX, dpiY);
					break;
				case BackgroundRepeatOption.RepeatY:
					maskImage = DrawRepeatYImage(srcImage, width, (int)(bounds.Height * dpiY), dpiX, dpiY);
					break;
				default:
					maskImage = DrawNoRepeatImage(srcImage, width, height, dpiX, dpiY);
					break;
			}

			float x = rec.Left;
			float y = rec.Top;
			// Canvas pixels are converted back to inches at the same DPI, so the image lands at
			// native size. For example, 192 px at 96 DPI is 2 inches, drawn from the area's
			// top-left corner.
			float imageWidth = maskImage.Width / dpiX;
			float imageHeight = maskImage.Height / dpiY;
			// The bitmap is encoded as PNG, which keeps the transparent canvas background, and
			// reloaded as the page's Image type.
			MemoryStream mem = new MemoryStream();
			maskImage.SaveAsPng(mem);
			mem.Position = 0;

			Image image = Image.FromStream(mem);
			page.DrawImage(image, x, y, imageWidth, imageHeight);
		}

		/// <summary>
		/// SVG data is rasterized to PNG at 96 DPI; any other MIME type is decoded straight from
		/// imageData.Stream. The background flag chooses between the background render and the
		/// normal render. A rasterization that yields no stream returns null.
		/// </summary>
		protected static Image GetImageForArea(ILayoutArea area, ImageInfo imageData, IImageRenderer renderer, bool background)
		{
			if (imageData.MimeType == SvgImageType) //Svg
			{
				System.Drawing.SizeF dpi = new System.Drawing.SizeF(DefaultResolution, DefaultResolution);

				ImageInfo imgInfo;
				if (area.ReportItem != null)
				{
					// Uses the report item's declared size in twips. It falls back to the layout
					// area size unless both dimensions are positive.
					var width = area.ReportItem?.Width.ToTwips() ?? 0;
					var height = area.ReportItem?.Height.ToTwips() ?? 0;

					System.Drawing.SizeF size = width > 0 && height > 0 ? new System.Drawing.SizeF(width, height) : new System.Drawing.SizeF(area.Width, area.Height);
					imgInfo = background ? ReportItemImageRenderer.RenderBackground(area.ReportItem, renderer, size, dpi, PngImageType) : ReportItemImageRenderer.Render(area.ReportItem, renderer, size, dpi, PngImageType);
				}
				else
					imgInfo = background ? renderer.RenderBackground(area, PngImageType, dpi) : renderer.Render(area, PngImageType, dpi);

				return imgInfo.Stream == null ? null : Image.FromStream(imgInfo.Stream);
			}

			return Image.FromStream(imageData.Stream);
		}

		/// <summary>
		/// Converts twips to pixels at 96 DPI, so 1440 twips (1 inch) becomes 96 px. Only the
		/// resulting stream is kept.
		/// </summary>
		private Stream GetDataVisualizerImage(DataVisualizerInfo dataVisualizer, float width, float height, BackgroundRepeatOption repeatOption)
		{
			float dpiX = DefaultResolution;
			float dpiY = DefaultResolution;
			return dataVisualizer.GetImage((int)(width * dpiX / 1440), (int)(height * dpiY / 1440), dpiX, dpiY, repeatOption, null).Stream;
		}

		/// <summary>
		/// Creates a transparent canvas of the given pixel size and draws the source once at the
		/// origin at its full pixel size; any part past the canvas edge falls outside it.
		/// </summary>
		private GcBitmap DrawNoRepeatImage(Image srcImage, int width, int height, float dpiX, float dpiY)
		{
			GcBitmap image = new GcBitmap(width, height, false, dpiX, dpiY, false);
			const string key = "YOUR_LICENSE_KEY";
			image.ApplyLicenseKey(key);
			GcBitmap imsrice = new GcBitmap(srcImage.Data, 0, null, false);
			imsrice.ApplyLicenseKey(key);
			using (GcBitmapGraphics g = image.CreateGraphics(System.Drawing.Color.Transparent))
			{
				g.DrawImage(imsrice, new RectangleF(0, 0, srcImage.Width, srcImage.Height),
					  new RectangleF(0, 0, srcImage.Width, srcImage.Height));
			}
			return image;
		}

		/// <summary>
		/// Canvas width spans the full area and height is clipped to the image. One draw is issued
		/// for each horizontal tile position, at srcWidth times x.
		/// </summary>
		private GcBitmap DrawRepeatXImage(Image srcImage, int width, int height, float dpiX, float dpiY)
		{
			int srcWidth = srcImage.Width;
			GcBitmap image = new GcBitmap(width, height, false, dpiX, dpiY, false);
			GcBitmap imsrice = new GcBitmap(srcImage.Data, 0, null, false);
			const string key = "YOUR_LICENSE_KEY";
			image.ApplyLicenseKey(key);
			imsrice.ApplyLicenseKey(key);
			using (GcBitmapGraphics g = image.CreateGraphics(System.Drawing.Color.Transparent))
			{
				// Decimal division gives an exact ceiling. For example, width 250 with srcWidth
				// 100 gives 3 tiles at x = 0, 100 and 200, and the last one runs past the 250 px
				// canvas.
				int srcCountX = (int)Math.Ceiling(width / (decimal)srcWidth);
				for (int x = 0; x < srcCountX; x++)
				{
					g.DrawImage(imsrice, new RectangleF(srcWidth * x, 0, srcImage.Width, srcImage.Height), 
					  new RectangleF(srcWidth * x, 0, srcImage.Width, srcImage.Height));
				}
			}
			
			return image;
		}

		/// <summary>
		/// Tiles the source over the whole canvas in a grid of columns and rows.
		/// </summary>
		private GcBitmap DrawRepeatImage(Image srcImage, int width, int height, float dpiX, float dpiY)
		{
			int srcWidth = srcImage.Width;
			int srcHeight = srcImage.Height;
			GcBitmap image = new GcBitmap(width, height, false, dpiX, dpiY, false);
			GcBitmap imsrice = new GcBitmap(srcImage.Data, 0, null, false);
			const string key = "YOUR_LICENSE_KEY";
			image.ApplyLicenseKey(key);
			imsrice.ApplyLicenseKey(key);
			using (GcBitmapGraphics g = image.CreateGraphics(System.Drawing.Color.Transparent))
			{
				// For example, a 250×120 canvas with a 100×50 source gives 3 columns and 3 rows,
				// so 9 draws.
				int srcCountX =(int) Math.Ceiling(width / (decimal)srcWidth);
				int srcCountY =(int) Math.Ceiling(height / (decimal)srcHeight);
				for (int x = 0; x < srcCountX; x++)
				{
					for (int y = 0; y < srcCountY; y++)
					{
						g.DrawImage(imsrice, new RectangleF(srcWidth * x, srcHeight * y, srcImage.Width, srcImage.Height), 
							new RectangleF(srcWidth * x, srcHeight * y, srcImage.Width, srcImage.Height));
					}
				}
			}

			return image;
		}

		/// <summary>
		/// Vertical counterpart of DrawRepeatXImage: the width is clipped to the image and one draw
		/// is issued per row at srcHeight times y.
		/// </summary>
		private GcBitmap DrawRepeatYImage(Image srcImage, int width, int height, float dpiX, float dpiY)
		{
			int srcHeight = srcImage.Height;
			GcBitmap image = new GcBitmap(width, height, false, dpiX, dpiY, false);
			GcBitmap imsrice = new GcBitmap(srcImage.Data, 0, null, false);
			const string key = "YOUR_LICENSE_KEY";
			image.ApplyLicenseKey(key);
			imsrice.ApplyLicenseKey(key);
			using (GcBitmapGraphics g = image.CreateGraphics(System.Drawing.Color.Transparent))
			{
				int srcCountY = (int)Math.Ceiling(height / (decimal)srcHeight);
				for (int y = 0; y < srcCountY; y++)
				{
					g.DrawImage(imsrice, new RectangleF(0, srcHeight * y, srcImage.Width, srcImage.Height), 
						new RectangleF(0, srcHeight * y, srcImage.Width, srcImage.Height));
				}
			}

			return image;
		}

		/// <summary>
		/// None maps to Transparent, which every Draw*Border method treats as "skip this side".
		/// Thick variants share the thin dash pattern, because thickness comes from the pen width.
		/// Every other style, including Double and ThickDouble, maps to Solid.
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
		/// Unit suffix appended to bounds numbers to build Length strings; every unit other than
		/// centimeters or pixels becomes inches.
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
		/// Takes coordinates in twips and passes them to the page in inches.
		/// </summary>
		private static void DrawLine(Page page, float x1, float y1, float x2, float y2)
		{
			float left = GrapeCity.QuaveRen.PageReportModel.Length.FromTwips(x1).ToInches();
			float top = GrapeCity.QuaveRen.PageReportModel.Length.FromTwips(y1).ToInches();
			float right = GrapeCity.QuaveRen.PageReportModel.Length.FromTwips(x2).ToInches();
			float bottom = GrapeCity.QuaveRen.PageReportModel.Length.FromTwips(y2).ToInches();
			page.DrawLine(left, top, right, bottom);
		}

		/// <summary>
		/// Draws the top side in its own color and pen style, and skips it when transparent. A
		/// neighbouring side that is not drawn has its thickness zeroed, so the line is not
		/// extended into an empty corner.
		/// </summary>
		private static void DrawTopBorder(Page page, GrapeCity.QuaveRen.Border border,
			RectangleF bounds,
			GrapeCity.QuaveRen.PageReportModel.Length leftThickness, 
			GrapeCity.QuaveRen.PageReportModel.Length rightThickness, 
			GrapeCity.QuaveRen.PageReportModel.Length topThickness)
		{
			var unit = GetUnitString(page.Units);

			page.ForeColor = border.TopColor;
			page.PenStyle = ConvertToPenStyle(border.TopStyle);

			if (page.PenStyle == PenStyles.Transparent)
			{
				// Do not draw the border if it is disabled
				return;
			}

			page.PenWidth = Utils.GetPenWidth(topThickness);
			if (ConvertToPenStyle(border.LeftStyle) == PenStyles.Transparent)
			{
				leftThickness = GrapeCity.QuaveRen.PageReportModel.Length.Empty;
			}
			if (ConvertToPenStyle(border.RightStyle) == PenStyles.Transparent)
			{
				rightThickness = GrapeCity.QuaveRen.PageReportModel.Length.Empty;
			}

			// Invariant formatting keeps a '.' decimal separator, so the Length strings parse the
			// same under any culture.
			var left = bounds.Left.ToString(CultureInfo.InvariantCulture);
			var top = bounds.Top.ToString(CultureInfo.InvariantCulture);
			var right = bounds.Right.ToString(CultureInfo.InvariantCulture);
			var bottom = bounds.Bottom.ToString(CultureInfo.InvariantCulture);

			float borderValue, val1, val2, val3, val4;
			// Double styles draw two lines, each a third of the pen width, spaced a third of the
			// thickness on either side of the edge. All other styles draw one line.
			switch (border.TopStyle)
			{
			case BorderLineStyle.Double:
			case BorderLineStyle.ThickDouble:
				// Increase inner and outer borders to prevent unwanted area to appear between the coordinates
				page.PenWidth = page.PenWidth / 3;
				borderValue = topThickness.ToTwips() / 3;

                // Outer line, a third of the thickness above the edge and extended by half of each
                // side thickness. For example, with a left thickness of 30 twips it starts 15
                // twips left of the edge.
                val1 = new GrapeCity.QuaveRen.PageReportModel.Length(left + unit).ToTwips() - leftThickness.ToTwips() / 2;
				val2 = new GrapeCity.QuaveRen.PageReportModel.Length(top + unit).ToTwips() - borderValue;
				val3 = new GrapeCity.QuaveRen.PageReportModel.Length(right + unit).ToTwips() + rightThickness.ToTwips() / 2;
				val4 = new GrapeCity.QuaveRen.PageReportModel.Length(top + unit).ToTwips() - borderValue;
				DrawLine(page, val1, val2, val3, val4);

				// Inner line, below the edge. Its ends are moved inward by one sixth of the side
				// thickness (half minus a third); with a left thickness of 30 twips it starts 5
				// twips inside the left edge.
				val1 = new GrapeCity.QuaveRen.PageReportModel.Length(left + unit).ToTwips() + leftThickness.ToTwips() / 2 - leftThickness.ToTwips() / 3;
				val2 = new GrapeCity.QuaveRen.PageReportModel.Length(top + unit).ToTwips() + borderValue;
				val3 = new GrapeCity.QuaveRen.PageReportModel.Length(right + unit).ToTwips() - rightThickness.ToTwips() / 2 + rightThickness.ToTwips() / 3;
				val4 = new GrapeCity.QuaveRen.PageReportModel.Length(top + unit).ToTwips() + borderValue;
				DrawLine(page, val1, val2, val3, val4);
				break;
			default:
				// x-coordinate is extended to support sharp corners
				// we do this by extending border values in both directions which is not allowed in rdf by default
				val1 = new GrapeCity.QuaveRen.PageReportModel.Length(left + unit).ToTwips() - leftThickness.ToTwips() / 2;
				// Single line on the top edge, extended by half of each neighbouring thickness.
				val2 = new GrapeCity.QuaveRen.PageReportModel.Length(top + unit).ToTwips();
				val3 = new GrapeCity.QuaveRen.PageReportModel.Length(right + unit).ToTwips() + rightThickness.ToTwips() / 2;
				val4 = new GrapeCity.QuaveRen.PageReportModel.Length(top + unit).ToTwips();
				DrawLine(page, val1, val2, val3, val4);
				break;
			}
		}

		/// <summary>
		/// Mirror of DrawTopBorder for the bottom edge, using the bottom color, style and
		/// thickness.
		/// </summary>
		private static void DrawBottomBorder(Page page, GrapeCity.QuaveRen.Border border,
			RectangleF bounds,
			GrapeCity.QuaveRen.PageReportModel.Length leftThickness,
			GrapeCity.QuaveRen.PageReportModel.Length rightThickness,
			GrapeCity.QuaveRen.PageReportModel.Length bottomThickness)
		{
			var unit = GetUnitString(page.Units);

			page.ForeColor = border.BottomColor;
			page.PenStyle = ConvertToPenStyle(border.BottomStyle);

			if (page.PenStyle == PenStyles.Transparent)
			{
				return;
			}

			page.PenWidth = Utils.GetPenWidth(bottomThickness);
			if (ConvertToPenStyle(border.LeftStyle) == PenStyles.Transparent)
			{
				leftThickness = GrapeCity.QuaveRen.PageReportModel.Length.Empty;
			}
			if (ConvertToPenStyle(border.RightStyle) == PenStyles.Transparent)
			{
				rightThickness = GrapeCity.QuaveRen.PageReportModel.Length.Empty;
			}

			var left = bounds.Left.ToString(CultureInfo.InvariantCulture);
			var right = bounds.Right.ToString(CultureInfo.InvariantCulture);
			var bottom = bounds.Bottom.ToString(CultureInfo.InvariantCulture);

			float borderValue, val1, val2, val3, val4;
			switch (border.BottomStyle)
			{
			case BorderLineStyle.Double:
			case BorderLineStyle.ThickDouble:
										  // Increase inner and outer borders to prevent unwanted area to appear between the coordinates
				page.PenWidth = page.PenWidth / 3;
				borderValue = bottomThickness.ToTwips() / 3;

				// Inner line, above the bottom edge, with its ends moved inward by one sixth of
				// the side thickness.
				val1 = new GrapeCity.QuaveRen.PageReportModel.Length(left + unit).ToTwips() + leftThickness.ToTwips() / 2 - leftThickness.ToTwips() / 3;
				val2 = new GrapeCity.QuaveRen.PageReportModel.Length(bottom + unit).ToTwips() - borderValue;
				val3 = new GrapeCity.QuaveRen.PageReportModel.Length(right + unit).ToTwips() - rightThickness.ToTwips() / 2 + rightThickness.ToTwips() / 3;
				val4 = new GrapeCity.QuaveRen.PageReportModel.Length(bottom + unit).ToTwips() - borderValue;
				DrawLine(page, val1, val2, val3, val4);

				// Outer line, below the bottom edge, extended by half of each side thickness.
				val1 = new GrapeCity.QuaveRen.PageReportModel.Length(left + unit).ToTwips() - leftThickness.ToTwips() / 2;
				val2 = new GrapeCity.QuaveRen.PageReportModel.Length(bottom + unit).ToTwips() + borderValue;
				val3 = new GrapeCity.QuaveRen.PageReportModel.Length(right + unit).ToTwips() + rightThickness.ToTwips() / 2;
				val4 = new GrapeCity.QuaveRen.PageReportModel.Length(bottom + unit).ToTwips() + borderValue;
				DrawLine(page, val1, val2, val3, val4);
				break;
			default:
				// x-coordinate is extended to support sharp corners
				// we do this by extending border values in both directions which is not allowed in rdf by default
				val1 = new GrapeCity.QuaveRen.PageReportModel.Length(left + unit).ToTwips() - leftThickness.ToTwips() / 2;
				val2 = new GrapeCity.QuaveRen.PageReportModel.Length(bottom + unit).ToTwips();
				val3 = new GrapeCity.QuaveRen.PageReportModel.Length(right + unit).ToTwips() + rightThickness.ToTwips() / 2;
				val4 = new GrapeCity.QuaveRen.PageReportModel.Length(bottom + unit).ToTwips();
				DrawLine(page, val1, val2, val3, val4);
				break;
			}
		}

		/// <summary>
		/// Vertical counterpart for the left edge. Line ends are extended or shortened by the top
		/// and bottom thicknesses in place of the left and right ones.
		/// </summary>
		private static void DrawLeftBorder(Page page, GrapeCity.QuaveRen.Border border,
			RectangleF bounds,
			GrapeCity.QuaveRen.PageReportModel.Length leftThickness,
			GrapeCity.QuaveRen.PageReportModel.Length bottomThickness,
			GrapeCity.QuaveRen.PageReportModel.Length topThickness)
		{
			var unit = GetUnitString(page.Units);

			page.ForeColor = border.LeftColor;
			page.PenStyle = ConvertToPenStyle(border.LeftStyle);

			if (page.PenStyle == PenStyles.Transparent)
			{
				return;
			}

			page.PenWidth = Utils.GetPenWidth(leftThickness);
			if (ConvertToPenStyle(border.TopStyle) == PenStyles.Transparent)
			{
				topThickness = GrapeCity.QuaveRen.PageReportModel.Length.Empty;
			}
			if (ConvertToPenStyle(border.BottomStyle) == PenStyles.Transparent)
			{
				bottomThickness = GrapeCity.QuaveRen.PageReportModel.Length.Empty;
			}

			var left = bounds.Left.ToString(CultureInfo.InvariantCulture);
			var top = bounds.Top.ToString(CultureInfo.InvariantCulture);
			var right = bounds.Right.ToString(CultureInfo.InvariantCulture);
			var bottom = bounds.Bottom.ToString(CultureInfo.InvariantCulture);

			float borderValue, val1, val2, val3, val4;
			switch (border.LeftStyle)
			{
			case BorderLineStyle.Double:
			case BorderLineStyle.ThickDouble:
				// Increase inner and outer borders to prevent unwanted area to appear between the coordinates
				page.PenWidth = page.PenWidth / 3;
				borderValue = leftThickness.ToTwips() / 3;

				// Outer line, left of the edge, extended by half of the top and bottom
				// thicknesses.
				val1 = new GrapeCity.QuaveRen.PageReportModel.Length(left + unit).ToTwips() - borderValue;
				val2 = new GrapeCity.QuaveRen.PageReportModel.Length(top + unit).ToTwips() - topThickness.ToTwips() / 2;
				val3 = new GrapeCity.QuaveRen.PageReportModel.Length(left + unit).ToTwips() - borderValue;
				val4 = new GrapeCity.QuaveRen.PageReportModel.Length(bottom + unit).ToTwips() + bottomThickness.ToTwips() / 2;
				DrawLine(page, val1, val2, val3, val4);

				// Inner line, right of the edge, with its ends moved inward by one sixth of the
				// top and bottom thicknesses.
				val1 = new GrapeCity.QuaveRen.PageReportModel.Length(left + unit).ToTwips() + borderValue;
				val2 = new GrapeCity.QuaveRen.PageReportModel.Length(top + unit).ToTwips() + topThickness.ToTwips() / 2 - topThickness.ToTwips() / 3;
				val3 = new GrapeCity.QuaveRen.PageReportModel.Length(left + unit).ToTwips() + borderValue;
				val4 = new GrapeCity.QuaveRen.PageReportModel.Length(bottom + unit).ToTwips() - bottomThickness.ToTwips() / 2 + bottomThickness.ToTwips() / 3;
				DrawLine(page, val1, val2, val3, val4);
				break;
			default:
				// Single line on the left edge, extended vertically by half of each neighbouring
				// thickness.
				val1 = new GrapeCity.QuaveRen.PageReportModel.Length(left + unit).ToTwips();
				val2 = new GrapeCity.QuaveRen.PageReportModel.Length(top + unit).ToTwips() - topThickness.ToTwips() / 2;
				val3 = new GrapeCity.QuaveRen.PageReportModel.Length(left + unit).ToTwips();
				val4 = new GrapeCity.QuaveRen.PageReportModel.Length(bottom + unit).ToTwips() + bottomThickness.ToTwips() / 2;
				DrawLine(page, val1, val2, val3, val4);
				break;
			}
		}

		/// <summary>
		/// Vertical counterpart for the right edge. The parameters come in the order bottom, right,
		/// top, and DrawBorder passes them to match.
		/// </summary>
		private static void DrawRightBorder(Page page, GrapeCity.QuaveRen.Border border,
			RectangleF bounds,
			GrapeCity.QuaveRen.PageReportModel.Length bottomThickness,
			GrapeCity.QuaveRen.PageReportModel.Length rightThickness,
			GrapeCity.QuaveRen.PageReportModel.Length topThickness)
		{
			var unit = GetUnitString(page.Units);

			page.ForeColor = border.RightColor;
			page.PenStyle = ConvertToPenStyle(border.RightStyle);

			if (page.PenStyle == PenStyles.Transparent)
			{
				return;
			}

			page.PenWidth = Utils.GetPenWidth(rightThickness);
			if (ConvertToPenStyle(border.TopStyle) == PenStyles.Transparent)
			{
				topThickness = GrapeCity.QuaveRen.PageReportModel.Length.Empty;
			}
			if (ConvertToPenStyle(border.BottomStyle) == PenStyles.Transparent)
			{
				bottomThickness = GrapeCity.QuaveRen.PageReportModel.Length.Empty;
			}

			var left = bounds.Left.ToString(CultureInfo.InvariantCulture);
			var top = bounds.Top.ToString(CultureInfo.InvariantCulture);
			var right = bounds.Right.ToString(CultureInfo.InvariantCulture);
			var bottom = bounds.Bottom.ToString(CultureInfo.InvariantCulture);

			float borderValue, val1, val2, val3, val4;
			switch (border.RightStyle)
			{
			case BorderLineStyle.Double:
			case BorderLineStyle.ThickDouble:
				// Increase inner and outer borders to prevent unwanted area to appear between the coordinates
				page.PenWidth = page.PenWidth / 3;
				borderValue = rightThickness.ToTwips() / 3;

				// Inner line, left of the right edge, with its ends moved inward by one sixth of
				// the top and bottom thicknesses.
				val1 = new GrapeCity.QuaveRen.PageReportModel.Length(right + unit).ToTwips() - borderValue;
				val2 = new GrapeCity.QuaveRen.PageReportModel.Length(top + unit).ToTwips() + topThickness.ToTwips() / 2 - topThickness.ToTwips() / 3;
				val3 = new GrapeCity.QuaveRen.PageReportModel.Length(right + unit).ToTwips() - borderValue;
				val4 = new GrapeCity.QuaveRen.PageReportModel.Length(bottom + unit).ToTwips() - bottomThickness.ToTwips() / 2 + bottomThickness.ToTwips() / 3;
				DrawLine(page, val1, val2, val3, val4);

				// Outer line, right of the edge, extended by half of the top and bottom
				// thicknesses.
				val1 = new GrapeCity.QuaveRen.PageReportModel.Length(right + unit).ToTwips() + borderValue;
				val2 = new GrapeCity.QuaveRen.PageReportModel.Length(top + unit).ToTwips() - topThickness.ToTwips() / 2;
				val3 = new GrapeCity.QuaveRen.PageReportModel.Length(right + unit).ToTwips() + borderValue;
				val4 = new GrapeCity.QuaveRen.PageReportModel.Length(bottom + unit).ToTwips() + bottomThickness.ToTwips() / 2;
				DrawLine(page, val1, val2, val3, val4);

				break;
			default:
				// Single line on the right edge, extended vertically by half of each neighbouring
				// thickness.
				val1 = new GrapeCity.QuaveRen.PageReportModel.Length(right + unit).ToTwips();
				val2 = new GrapeCity.QuaveRen.PageReportModel.Length(top + unit).ToTwips() - topThickness.ToTwips() / 2;
				val3 = new GrapeCity.QuaveRen.PageReportModel.Length(right + unit).ToTwips();
				val4 = new GrapeCity.QuaveRen.PageReportModel.Length(bottom + unit).ToTwips() + bottomThickness.ToTwips() / 2;
				DrawLine(page, val1, val2, val3, val4);
				break;
			}
		}

		/// <summary>
		/// In Excel mode the page receives the whole Border object, and the thickness arguments go
		/// unused. Otherwise the four sides are drawn in the order top, bottom, left, right, and
		/// each one overwrites the page's pen state.
		/// </summary>
		private static void DrawBorder(Page page, GrapeCity.QuaveRen.Border border,
									   RectangleF bounds,
									   GrapeCity.QuaveRen.PageReportModel.Length leftThickness,
									   GrapeCity.QuaveRen.PageReportModel.Length rightThickness,
									   GrapeCity.QuaveRen.PageReportModel.Length topThickness,
									   GrapeCity.QuaveRen.PageReportModel.Length bottomThickness,
									   bool isExcelBorder)
		{
			if (isExcelBorder)
			{
				page.DrawBorder(border, bounds);
			}
			else
			{
				DrawTopBorder(page, border, bounds, leftThickness, rightThickness, topThickness);
				DrawBottomBorder(page, border, bounds, leftThickness, rightThickness, bottomThickness);
				DrawLeftBorder(page, border, bounds, leftThickness, bottomThickness, topThickness);
				DrawRightBorder(page, border, bounds, bottomThickness, rightThickness, topThickness);
			}
		}

		/// <summary>
		/// Tolerance used by RenderBorder when testing whether an area's edges meet its grid's
		/// edges.
		/// </summary>
		private static bool ApproxEquals(float op1, float op2)
		{
			return Math.Abs(op2 - op1) < 0.01f;
		}
	}
}
