/*
 * Writes report data regions (matrices, tables and tablixes) into worksheets of an Excel workbook
 * writer. Each Visit method skips regions not aimed at the Excel spreadsheet device, and regions
 * that have no rows but do have a no-rows message. It then builds a two-dimensional grid of slots
 * with row and column spans, resolving group headers, hidden rows and columns, moved group columns
 * and right-to-left mirroring, and asks the workbook for a sheet sized by that grid. Rows are
 * added top to bottom until the sheet reports row overflow, and every occupied slot goes through
 * WriteCell. WriteCell turns the report item into a styled value, an image or an empty cell. The
 * only state shared between calls is what the constructor stores; each grid is local to one Visit
 * call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using GrapeCity.QuaveRen.Core.Rendering.Tools;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Export.Excel.Page.TablesExport;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	/// <summary>
	/// Excel рендерер документа.
	/// </summary>
	internal sealed class WorksheetPageVisitor : ITableVisitor
	{
		/// <summary>
		/// Glyphs put in front of a checkbox's value text in WriteCell, chosen by the checkbox's
		/// Checked flag.
		/// </summary>
		private const char Checked = '☑';
		private const char Unchecked = '☐';

		/// <summary>
		/// Receives every sheet. Its SupportStyles and SupportImages flags decide which branches
		/// WriteCell takes, so a writer without style support gets raw values with no formatting.
		/// </summary>
		private readonly IWorkbookWriter workbook;
		/// <summary>
		/// May be null. When it is null, charts, maps and custom items cannot be rasterized, and
		/// only plain images or empty cells are written for graphical items.
		/// </summary>
		private readonly IRenderersFactory renderersFactory;
		/// <summary>
		/// Turns a report font family into the name stored in the cell font. CreateFontInfo calls
		/// it without a null check, so it is needed whenever styles are supported and an item has a
		/// style.
		/// </summary>
		private readonly IFontNameResolver fontNameResolver;
		/// <summary>
		/// Resolution used when charts, maps and backgrounds are rendered to PNG. The constructor
		/// replaces any non-positive component with 96.
		/// </summary>
		private readonly System.Drawing.SizeF dpi;
		/// <summary>
		/// When set, Left and Right alignments of non-checkbox text swap, and text rotation angles
		/// are negated except at exactly plus or minus 90 degrees.
		/// </summary>
		private readonly bool invertAlignment;

		#region constructors

        /// <summary>
        /// Конструктор рендерера.
        /// </summary>
        /// <param name="workBook">Рабочая книга экселя.</param>
        /// <param name="renderersFactory">Renderers Factory.</param>
        /// <param name="dpi">DPI.</param>
        /// <param name="invertAlignment">Horizontal align inverted.</param>
        public WorksheetPageVisitor(IWorkbookWriter workBook, IRenderersFactory renderersFactory, System.Drawing.SizeF dpi, bool invertAlignment, IFontNameResolver fontNameResolver)
		{			
			this.workbook = workBook;
            this.renderersFactory = renderersFactory;
            this.fontNameResolver = fontNameResolver;

			// Each axis falls back to 96 on its own, so an input of (0, 120) becomes (96, 120) and
			// image rendering never receives a zero or negative resolution.
			this.dpi = new System.Drawing.SizeF(dpi.Width <= 0 ? 96 : dpi.Width, dpi.Height <= 0 ? 96 : dpi.Height);
			this.invertAlignment = invertAlignment;
		}

		#endregion

		#region public methods

        /// <summary>
        /// Добавление ячейки в отчет
        /// </summary>
        private void WriteCell(IRowWriter row, float width, float height, int column, int rowSpan, int colSpan, IReportItem item, CancellationToken cancel = default(CancellationToken))
		{
            // Checked once per cell, so after cancellation the callers' row loops still run to the
            // end of the sheet, but no further cells receive content.
            if (cancel.IsCancellationRequested)
                return;
            // Grid slots may carry spans of zero or less, which are clamped to 1 here. If the row
            // writer returns no cell for this column, nothing is written for this position.
            var cell = row.AddCell(column, rowSpan < 1 ? 1 : rowSpan, colSpan < 1 ? 1 : colSpan);
            if (cell == null)
                return;

            // A hidden item still occupies its grid position, so the cell is added but left empty
            // instead of being skipped.
            if (item.Hidden)
            {
                cell.SetEmpty();
                return;
            }

            string hyperlink = null;
            // Only hyperlink actions produce a link; every other action type leaves the link null
            // for the value, image and background paths below.
            if (item.Action != null && item.Action.ActionType == ActionType.Hyperlink)
                hyperlink = item.Action.HyperLink;

            // Text items take the value path. They return early unless their background is
            // rendered as an image instead.
            ITextItem textItem = item as ITextItem;
            if (textItem != null)
            {
                // When the workbook has no style support, style stays null. That also disables the
                // background-image test below, because the null-conditional access yields null
                // there.
                IStyle style = this.workbook.SupportStyles ? item.Style : null;

                //We treat expression type of BackgroundImage.Value as graphical type if DV has user color palette type
                if (this.workbook.SupportImages && style?.BackgroundImageValue is DataVisualizerInfo
                    && renderersFactory != null && renderersFactory.GetRenderer<IImageRenderer>(item) != null)
                {
                    var renderer = renderersFactory.GetRenderer<IImageRenderer>(item);
                    var background = ReportItemImageRenderer.RenderBackground(item, renderer, new System.Drawing.SizeF(width, height), dpi, "image/png");
                    this.WriteImage(cell, background, hyperlink);
                    return;
                }

                // The typed value becomes the Excel cell value, and the content string is passed
                // alongside it. Both may be rewritten by the conversions below before SetValue.
                object value = textItem.Value;
                string content = textItem.ContentValue;

                if (this.workbook.SupportStyles)
                {
                    // The culture comes from the style's Language through CleanUpCultureCode, so
                    // empty or unknown codes fall back to the current culture.
                    CultureInfo culture = style != null ? CleanUpCultureCode(style.Language) : CultureInfo.CurrentCulture;
                    string format = style != null ? style.Format : null;

                    // NaN and infinities are turned into their string form, so they reach the cell
                    // as text rather than as a number.
                    if (value != null && IsInvalidDouble(value))
                    {
                        value = value.ToString();
                    }
                    else if (value is TimeSpan)
                    {
                        // A TimeSpan is written as text in the chosen culture.
                        value = (Convert.ToString(value, culture));
                    }
                    else if (value != null && IsExcelHex(format))
                    {
                        // A hex format such as "X4" is applied here and the format is cleared, so
                        // the number-format conversion below sees a plain string. For example,
                        // 255.4 with "X4" becomes "00FF".
                        value = ArgbHexFormat(value, format);
                        format = null;
                    }

                    if (style != null && style.HeadingLevel > 0)
                    {
                        // For headings, tabs in the display content are replaced by spaces. This
                        // runs only when the item has a style, and content is assumed non-null.
                        content = content.Replace('\t', ' ');
                    }

                    if (textItem is ICheckBox)
                    {
                        var checkBox = textItem as ICheckBox;
                        // The glyph and a space are prepended to the value text. A null value
                        // gives just the glyph and a space, because concatenating null with a
                        // string adds nothing.
                        value = (checkBox.Checked ? Checked : Unchecked) + " " + (value != null ? value.ToString() : null);
                    }

                    CellBorders border = GetExcelBorder(style);

                    // Combines font, background colour (transparent without a style), the Excel
                    // number format derived from value, format and culture, and the borders. A
                    // border set that reports IsNone is replaced by CellBorders.Empty.
                    CellFormat2 cellFormat = new CellFormat2(CreateFontInfo(style, this.fontNameResolver), style != null ? ColorExtension.ToColor(style.BackgroundColor) : System.Drawing.Color.Transparent, CellRenderer.ConvertToExcelFormat(value, format, culture), border.IsNone ? CellBorders.Empty : border);

                    short angle = GetExcelAngle(style, this.invertAlignment);
                    // Direction is compared with "RTL" ignoring case; a null style or direction
                    // counts as left-to-right.
                    bool rtl = string.Equals("RTL", (style != null ? style.Direction : null) ?? string.Empty, StringComparison.InvariantCultureIgnoreCase);
                    // Checkboxes take their alignment from CheckAlignment. Other text uses
                    // TextAlign and TextJustify, where "General" is resolved from the value's
                    // type.
                    HAlign hAlign = (textItem as ICheckBox == null) ? GetExcelHAlign(style != null ? style.TextAlign : null, style != null ? style.TextJustify : null, value) : GetCheckExcelHAlign(((ICheckBox)textItem).CheckAlignment);

                    bool invert = rtl || this.invertAlignment && !(textItem is ICheckBox) && (angle > -90 || angle < 90);
                    // When inverting, Left becomes Right and Right becomes Left; Center, Justify,
                    // Distributed and General are kept.
                    HAlign finalHAlign = invert && hAlign == HAlign.Left ? HAlign.Right : invert && hAlign == HAlign.Right ? HAlign.Left : hAlign;
                    // Vertical alignment follows the same split: the checkbox's CheckAlignment
                    // row, or the style's VerticalAlign with Top as the default.
                    VAlign vAlign = (textItem as ICheckBox == null) ? GetExcelVAlign(style != null ? style.VerticalAlign : null) : GetCheckExcelVAlign(((ICheckBox)textItem).CheckAlignment);
                    // Text wraps unless WrapMode is "NoWrap" (any case); a missing style or mode
                    // means wrap.
                    bool wrap = !"NoWrap".Equals((style != null ? style.WrapMode : null) ?? string.Empty, StringComparison.InvariantCultureIgnoreCase);

                    CellLayout layout = new CellLayout(finalHAlign, vAlign, wrap, rtl, angle);
                    cell.SetStyle(new StyledCellFormat(cellFormat, layout));
                }
                // Without style support none of the conversions above run, and the raw value and
                // content are written unformatted.
                cell.SetValue(value, content, hyperlink);
                return;
            }

            //We treat expression type of Input value as graphical type if DV has user color palette type
            if (this.workbook.SupportImages && renderersFactory != null && renderersFactory.GetRenderer<IImageRenderer>(item) != null && (item is ICustomReportItem || item is GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChart || item is GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV.IChart || item is IMap || item is IImage))
            {
                // The renderer is fetched again after the null check in the condition; the
                // non-null result is what the render calls receive.
                var renderer = renderersFactory.GetRenderer<IImageRenderer>(item);
                ImageInfo img;
                IImage imageItem = item as IImage;
                if (imageItem != null)
                {
                    // An image whose value is a DataVisualizerInfo is drawn through the background
                    // renderer. Any other image uses its stored image data without re-rendering.
                    if (imageItem.Value is DataVisualizerInfo)
                        img = ReportItemImageRenderer.RenderBackground(item, renderer, new System.Drawing.SizeF(width, height), dpi, "image/png");
                    else
                        img = imageItem.GetImageData(false);
                }
                else
                    img = ReportItemImageRenderer.Render(item, renderer, new System.Drawing.SizeF(width, height), dpi, "image/png");

                this.WriteImage(cell, img, hyperlink);
                return;
            }

            // Reached when no renderer applies. Images then use their Value when it already is an
            // ImageInfo, and otherwise their stored data.
            if (this.workbook.SupportImages)
			{
				IImage imageItem = item as IImage;
				if (imageItem != null)
				{
                    ImageInfo imageInfo = imageItem.Value as ImageInfo ?? imageItem.GetImageData(false);
					this.WriteImage(cell, imageInfo, hyperlink);
					return;
				}
			}

			// Items that are neither text nor a writable image end up as empty cells.
			cell.SetEmpty();
		}

		#region Helper Methods

		/// <summary>
		/// Maps a language code to a culture. Null or empty gives the current culture. A neutral
		/// code such as "fr" is widened with CreateSpecificCulture to a specific culture such as
		/// "fr-FR". A name the runtime rejects raises an ArgumentException (culture-not-found
		/// errors derive from it), which is swallowed, and the current culture is returned.
		/// </summary>
		private static CultureInfo CleanUpCultureCode(string code)
		{
			if (string.IsNullOrEmpty(code))
			{
				return CultureInfo.CurrentCulture;
			}
			CultureInfo result = null;
			try
			{
				result = new CultureInfo(code);
				if (result.IsNeutralCulture)
				{
					result = CultureInfo.CreateSpecificCulture(result.Name);
				}
			}
			catch (ArgumentException)
			{
			}
			return result ?? CultureInfo.CurrentCulture;
		}

		/// <summary>
		/// Looks up static IsNaN and IsInfinity methods on the value's runtime type through
		/// reflection and invokes those that exist. A double or float that is NaN or infinite
		/// returns true; a type lacking both methods returns false.
		/// </summary>
		private static bool IsInvalidDouble(object value)
		{
			if (value == null)
			{
				return false;
			}
			Type type = value.GetType();
			object[] parameters = { value };
			var isNan = type.GetMethod("IsNaN");
			bool isNanValue = isNan != null && (bool)isNan.Invoke(null, parameters);
			var isInf = type.GetMethod("IsInfinity");
			bool isInfValue = isInf != null && (bool)isInf.Invoke(null, parameters);
			return isNanValue || isInfValue;
		}

		/// <summary>
		/// Recognises .NET hexadecimal specifiers: "x" or "X" alone, or followed by a digit. "X8"
		/// and "x" give true, while "Xyz", null and empty give false.
		/// </summary>
		private static bool IsExcelHex(string format)
		{
			if (!string.IsNullOrEmpty(format))
			{
				if (format[0] == 'x' || format[0] == 'X')
				{
					return format.Length == 1 || char.IsDigit(format[1]);
				}
			}
			return false;
		}

		/// <summary>
		/// Hex specifiers accept only integral values, so floats and doubles are rounded to int and
		/// decimals to long first. Math.Round rounds halves to even, so 10.6 with "X2" gives "0B"
		/// and 2.5 rounds to 2. Other types are passed to string.Format unchanged.
		/// </summary>
		private static string ArgbHexFormat(object value, string format)
		{
			TypeCode code = Type.GetTypeCode(value.GetType());
			switch (code)
			{
				case TypeCode.Single:
				case TypeCode.Double:
					value = (int)Math.Round(Convert.ToDouble(value));
					break;
				case TypeCode.Decimal:
					value = (long)Math.Round((decimal)value);
					break;
			}

			return string.Format("{0:" + format + "}", value);
		}

		/// <summary>
		/// Compares alignment names ignoring case. Null, empty or unknown names give
		/// HAlign.General, while an explicit "General" is resolved by value: numbers and DateTime
		/// go Right and everything else Left. "Justify" becomes Distributed only when the justify
		/// setting is "DistributeAllLines".
		/// </summary>
		private static GrapeCity.QuaveRen.Export.Excel.Page.TablesExport.HAlign GetExcelHAlign(string alignment, string valignment, object value)
		{
			if (string.IsNullOrEmpty(alignment))
			{
				return GrapeCity.QuaveRen.Export.Excel.Page.TablesExport.HAlign.General;
			}
			switch (alignment.ToUpperInvariant())
			{
				case "GENERAL":
					return value.IsNumber() || value is DateTime ? GrapeCity.QuaveRen.Export.Excel.Page.TablesExport.HAlign.Right : GrapeCity.QuaveRen.Export.Excel.Page.TablesExport.HAlign.Left;
				case "LEFT":
					return GrapeCity.QuaveRen.Export.Excel.Page.TablesExport.HAlign.Left;
				case "RIGHT":
					return GrapeCity.QuaveRen.Export.Excel.Page.TablesExport.HAlign.Right;
				case "CENTER":
					return GrapeCity.QuaveRen.Export.Excel.Page.TablesExport.HAlign.Center;
				case "JUSTIFY":
					if (!((valignment ?? string.Empty).Equals("DistributeAllLines", StringComparison.InvariantCultureIgnoreCase)))
						return GrapeCity.QuaveRen.Export.Excel.Page.TablesExport.HAlign.Justify;
					return GrapeCity.QuaveRen.Export.Excel.Page.TablesExport.HAlign.Distributed;
				default:
					return GrapeCity.QuaveRen.Export.Excel.Page.TablesExport.HAlign.General;
			}
		}

		/// <summary>
		/// Maps "Middle" to Center. Null, empty and unknown names fall back to Top, which is also
		/// Excel's value here for an absent style.
		/// </summary>
		private static GrapeCity.QuaveRen.Export.Excel.Page.TablesExport.VAlign GetExcelVAlign(string alignment)
		{
			if (string.IsNullOrEmpty(alignment))
			{
				return GrapeCity.QuaveRen.Export.Excel.Page.TablesExport.VAlign.Top;
			}
			switch (alignment.ToUpperInvariant())
			{
				case "TOP":
					return GrapeCity.QuaveRen.Export.Excel.Page.TablesExport.VAlign.Top;
				case "MIDDLE":
					return GrapeCity.QuaveRen.Export.Excel.Page.TablesExport.VAlign.Center;
				case "BOTTOM":
					return GrapeCity.QuaveRen.Export.Excel.Page.TablesExport.VAlign.Bottom;
				default:
					return GrapeCity.QuaveRen.Export.Excel.Page.TablesExport.VAlign.Top;
			}
		}

		/// <summary>
		/// Takes the column part of the nine checkbox positions; any other enum value yields
		/// General.
		/// </summary>
		private static GrapeCity.QuaveRen.Export.Excel.Page.TablesExport.HAlign GetCheckExcelHAlign(CheckAlignment alignment)
		{
			switch (alignment)
			{
				case CheckAlignment.TopLeft:
				case CheckAlignment.MiddleLeft:
				case CheckAlignment.BottomLeft:
					return GrapeCity.QuaveRen.Export.Excel.Page.TablesExport.HAlign.Left;
				case CheckAlignment.TopCenter:
				case CheckAlignment.MiddleCenter:
				case CheckAlignment.BottomCenter:
					return GrapeCity.QuaveRen.Export.Excel.Page.TablesExport.HAlign.Center;
				case CheckAlignment.TopRight:
				case CheckAlignment.MiddleRight:
				case CheckAlignment.BottomRight:
					return GrapeCity.QuaveRen.Export.Excel.Page.TablesExport.HAlign.Right;
				default:
					return GrapeCity.QuaveRen.Export.Excel.Page.TablesExport.HAlign.General;
			}
		}

		/// <summary>
		/// Takes the row part of the nine checkbox positions; any other enum value yields Top.
		/// </summary>
		private static GrapeCity.QuaveRen.Export.Excel.Page.TablesExport.VAlign GetCheckExcelVAlign(CheckAlignment alignment)
		{
			switch (alignment)
			{
				case CheckAlignment.TopLeft:
				case CheckAlignment.TopCenter:
				case CheckAlignment.TopRight:
					return GrapeCity.QuaveRen.Export.Excel.Page.TablesExport.VAlign.Top;
				case CheckAlignment.MiddleLeft:
				case CheckAlignment.MiddleCenter:
				case CheckAlignment.MiddleRight:
					return GrapeCity.QuaveRen.Export.Excel.Page.TablesExport.VAlign.Center;
				case CheckAlignment.BottomLeft:
				case CheckAlignment.BottomCenter:
				case CheckAlignment.BottomRight:
					return GrapeCity.QuaveRen.Export.Excel.Page.TablesExport.VAlign.Bottom;
				default:
					return GrapeCity.QuaveRen.Export.Excel.Page.TablesExport.VAlign.Top;
			}
		}

		/// <summary>
		/// Brings the angle into -180..180, clamps it to -90..90, then negates it when inverting
		/// unless it sits at a bound. For example, 270 becomes -90; 200 becomes -160 and then
		/// clamps to -90; -300 becomes 60; 45 with inversion becomes -45.
		/// </summary>
		private static short GetExcelAngle(IStyle style, bool invertAlignment)
		{
			if (style == null || style.Angle == 0)
			{
				return 0;
			}
			short num = (short)(style.Angle % 360);
			if (num > 180)
			{
				num -= 360;
			}
			if (num < -180)
			{
				num += 360;
			}
			if (num < -90)
			{
				num = -90;
			}
			if (num > 90)
			{
				num = 90;
			}
			if (invertAlignment && num != 90 && num != -90)
			{
				num = (short)(0 - num);
			}
			return num;
		}

		/// <summary>
		/// A null style gives CellFont.Default. An extended style supplies a ready FontInfo;
		/// otherwise one is built from the style's members with the size converted to points.
		/// Weight 700 or more counts as bold, and underline, strike-through and overline are read
		/// from the decoration flags. Black is passed to the colour conversion as its fallback.
		/// </summary>
		internal static CellFont CreateFontInfo(IStyle itemStyle, IFontNameResolver fontNameResolver)
		{
			if (itemStyle == null)
				return CellFont.Default;

            FontInfo fi;
            if (itemStyle is IStyleExtended iStyle)
                fi = iStyle.FontInfo;
            else
                fi = new FontInfo(itemStyle.FontFamily, itemStyle.FontSize.ToPoints(), itemStyle.FontStyle, itemStyle.FontWeight, itemStyle.TextDecoration);
			return new CellFont(fontNameResolver.ResolveFontName(fi.Family), fi.Size, (int)fi.Weight >= 700, fi.Style == GrapeCity.QuaveRen.Drawing.FontStyle.Italic, (fi.Decoration & FontDecoration.Underline) != 0, (fi.Decoration & FontDecoration.LineThrough) != 0, (fi.Decoration & FontDecoration.Overline) != 0, ColorExtension.ToColor(itemStyle.Color, System.Drawing.Color.Black));
		}

		/// <summary>
		/// Builds borders in left, top, right, bottom order, with colours, styles and widths in
		/// twips. A side with an empty colour or undefined width takes the default value. Extended
		/// styles supply typed border styles whose null sides fall back to the default style.
		/// </summary>
		private static CellBorders GetExcelBorder(IStyle style)
		{
			if (style == null)
			{
				return CellBorders.Empty;
			}
            string colorL = string.IsNullOrEmpty(style.LeftBorderColor) ? style.DefaultBorderColor : style.LeftBorderColor;
            string colorT = string.IsNullOrEmpty(style.TopBorderColor) ? style.DefaultBorderColor : style.TopBorderColor;
            string colorR = string.IsNullOrEmpty(style.RightBorderColor) ? style.DefaultBorderColor : style.RightBorderColor;
            string colorB = string.IsNullOrEmpty(style.BottomBorderColor) ? style.DefaultBorderColor : style.BottomBorderColor;

            Length widthL = (style.LeftBorderWidth.IsUndefined) ? style.DefaultBorderWidth : style.LeftBorderWidth;
            Length widthT = (style.TopBorderWidth.IsUndefined) ? style.DefaultBorderWidth : style.TopBorderWidth;
            Length widthR = (style.RightBorderWidth.IsUndefined) ? style.DefaultBorderWidth : style.RightBorderWidth;
            Length widthB = (style.BottomBorderWidth.IsUndefined) ? style.DefaultBorderWidth : style.BottomBorderWidth;
            IStyleExtended esStyle = style as IStyleExtended;
			if (esStyle != null)
			{
				BorderDrawingStyle leftStyle = esStyle.LeftBorderStyleValue ?? esStyle.DefaultBorderStyleValue;
				BorderDrawingStyle topStyle = esStyle.TopBorderStyleValue ?? esStyle.DefaultBorderStyleValue;
				BorderDrawingStyle rightStyle = esStyle.RightBorderStyleValue ?? esStyle.DefaultBorderStyleValue;
				BorderDrawingStyle bottomStyle = esStyle.BottomBorderStyleValue ?? esStyle.DefaultBorderStyleValue;

                return new CellBorders(new[] { ColorExtension.ToColor(colorL), ColorExtension.ToColor(colorT), ColorExtension.ToColor(colorR), ColorExtension.ToColor(colorB) },
                        new[] { leftStyle.ToString(), topStyle.ToString(), rightStyle.ToString(), bottomStyle.ToString() },
                        new[] { widthL.ToTwips(), widthT.ToTwips(), widthR.ToTwips(), widthB.ToTwips() });
            }

            // For plain styles, a side style that is empty or exactly "none" (case-sensitive)
            // takes the default style. So Left "none" with default "Solid" yields a solid left
            // border.
            string styleL = (string.IsNullOrEmpty(style.LeftBorderStyle) || ("none".Equals(style.LeftBorderStyle)) ? style.DefaultBorderStyle : style.LeftBorderStyle);
            string styleT = (string.IsNullOrEmpty(style.TopBorderStyle) || ("none".Equals(style.TopBorderStyle)) ? style.DefaultBorderStyle : style.TopBorderStyle);
            string styleR = (string.IsNullOrEmpty(style.RightBorderStyle) || ("none".Equals(style.RightBorderStyle)) ? style.DefaultBorderStyle : style.RightBorderStyle);
            string styleB = (string.IsNullOrEmpty(style.BottomBorderStyle) || ("none".Equals(style.BottomBorderStyle)) ? style.DefaultBorderStyle : style.BottomBorderStyle);

            return new CellBorders(
                new[] { ColorExtension.ToColor(colorL), ColorExtension.ToColor(colorT), ColorExtension.ToColor(colorR), ColorExtension.ToColor(colorB) },
                new[] { styleL, styleT, styleR, styleB },
                new[] { widthL.ToTwips(), widthT.ToTwips(), widthR.ToTwips(), widthB.ToTwips() });
		}
		
		/// <summary>
		/// Writes an image only when a non-empty size can be read from its stream; otherwise the
		/// cell is set empty. The stream is rewound before hashing, before measuring and before
		/// copying, since each step reads from the current position. A stream that rejects seeking
		/// raises NotSupportedException, which leaves the size empty and therefore produces an
		/// empty cell.
		/// </summary>
		private static void WriteImage(ICellWriter cell, ImageInfo image, String hyperlink)
		{
			string hash = string.Empty;
			System.Drawing.SizeF size = System.Drawing.SizeF.Empty;
			if (image != null && image.Stream != null)
			{
				try
				{
					image.Stream.Position = 0;
					hash = HashCalculator.ComputeSimpleStringHash(image.Stream);
					image.Stream.Position = 0;
					size = ImageHelper.GetDimensions(image.Stream);
				}
				catch (NotSupportedException)
				{
				}
			}
			if (size.Width <= 0 || size.Height <= 0 || image == null || image.Stream == null)
			{
				cell.SetEmpty();
				return;
			}
			image.Stream.Position = 0;
			// The copy buffer is sized from the stream's Length, and the bytes are filled by a
			// single Read call.
			var bytes = new Byte[image.Stream.Length];
			image.Stream.Read(bytes, 0, bytes.Length);
			cell.SetImage(bytes, image.MimeType, hash, size, hyperlink);
		}
		#endregion

		#endregion

		#region ITableVisitor Members

		/// <summary>
		/// Builds a grid whose rows are the column-grouping header rows followed by the visible
		/// body rows, and whose columns are the row-grouping header columns followed by the visible
		/// body columns. With 2 row groupings, 1 column grouping, 3 body rows and 4 body columns,
		/// the grid is 4 by 6. The corner sits at [0,0] with RowSpan 1 and ColSpan 2, and body cell
		/// (x, y) lands at [x+1, y+2].
		/// </summary>
		public void VisitMatrix(IMatrix matrix, CancellationToken cancel = default(CancellationToken))
		{
            // TargetDevice is a flag set; a matrix without the Excel spreadsheet bit produces no
            // sheet.
            if ((matrix.TargetDevice & TargetDevice.ExcelSpreadsheet) == 0)
            {
                return;
            }
            // A matrix with no rows is still exported unless it has a no-rows message, in which
            // case no sheet is added.
            if (matrix.NoRows)
            {
                if (!string.IsNullOrEmpty(matrix.NoRowsMessage))
                    return;
            }
            // Index lists of the body cells behind visible leaf members, in display order. Their
            // lengths fix the number of body rows and columns.
            var colI = new List<int>();
            var rowI = new List<int>();
            GetNonHiddenMemberCells(matrix.RowMemberCollection, rowI);
            GetNonHiddenMemberCells(matrix.ColumnMemberCollection, colI);

            var colWidths = GetMatrixCellWidths(matrix, colI).ToList();
            var rowHeights = GetMatrixCellHeights(matrix, rowI).ToList();
            // Heights and widths are in twips; header sizes come from the grouping lengths, placed
            // ahead of body sizes.
            var excelR = matrix.ColumnGroupings.Select(c => c.Length.ToTwips())
                    .Concat(rowHeights).ToList();
            var excelC = matrix.RowGroupings.Select(g => g.Length.ToTwips())
                    .Concat(colWidths).ToList();
            // With no rows or no columns on either axis, nothing is written, not even a sheet.
            if ((excelR.Count == 0) || (excelC.Count == 0)) return;
            var coordinatesAdapter = new MatrixCellBuffer {cellsMatrix = new MatrixCell[excelR.Count, excelC.Count]};
            var cellsMatrix = coordinatesAdapter.cellsMatrix;
            int h = 0, v = 0;
            //Add cornerCell on rowmember (R) and columnmember (C) cross
            cellsMatrix[h, v] = new MatrixCell { RowSpan = Math.Max(matrix.ColumnGroupings.Count, 1), ColSpan = Math.Max(matrix.RowGroupings.Count, 1), Cell = matrix.Corner };
            //Add group header cells
            int row = matrix.RowGroupings.Count, col = matrix.ColumnGroupings.Count;
            // Each list entry is the next free position along the header axis for one grouping
            // level, starting past the opposite header band. Column headers are stored at [level,
            // position]; row headers use the transposed setter, which stores them at [position,
            // level].
            AddGroupsHeaders(Enumerable.Repeat(row, matrix.ColumnGroupings.Count).ToList(), matrix.ColumnMemberCollection, c => c.ColumnSpan, c => c.RowSpan, coordinatesAdapter.SetCellAt);
            AddGroupsHeaders(Enumerable.Repeat(col, matrix.RowGroupings.Count).ToList(), matrix.RowMemberCollection, c => c.RowSpan, c => c.ColumnSpan, coordinatesAdapter.SetCellAtTransposed);
            if (matrix.CellCollection != null)
            {
                // In this loop, col is the row offset (the column-header band height) and row is
                // the column offset (the row-header band width).
                col = matrix.ColumnGroupings.Count;
                row = matrix.RowGroupings.Count;
                for (int x = 0; x < rowHeights.Count; x++)
                {
                    for (int y = 0; y < colWidths.Count; y++)
                    {
                        cellsMatrix[x + col, y + row] = new MatrixCell
                        {
                            RowSpan = 1,
                            ColSpan = 1,
                            Cell = matrix.CellCollection[rowI[x], colI[y]].ReportItem
                        };
                    }
                }
            }


            // Mirrors the grid for right-to-left matrices and reverses excelC in place. It must
            // run before the sheet is created so that the column widths match the mirrored slots.
            AddMemberCells(matrix, excelC, coordinatesAdapter.cellsMatrix);

            // Matrices get no frozen rows or columns.
            using ( var sheet = workbook.AddWorkSheet(matrix.Name, cellsMatrix.GetLength(0), excelC, 0, 0))
            {
                for (h = 0; h < cellsMatrix.GetLength(0); h++)
                {
                    // Once the sheet reports row overflow, the remaining rows are dropped and the
                    // sheet is disposed by the using block.
                    if (sheet.OverflowRows)
                    {
                        return;
                    }
                    // The second argument is true for rows inside the column-header band.
                    using (var row2 = sheet.AddRow(excelR[h], h < matrix.ColumnGroupings.Count))
                    {
                        // k is the first column not yet covered by a cell already written in this
                        // row. Math.Max(v, k) pushes a cell past a wider cell to its left. For
                        // example, a cell at v=0 with ColSpan 3 sets k to 3, so a filled slot at
                        // v=1 would be written at column 3 and k would become 4.
                        int k = 0;
                        for (v = 0; v < cellsMatrix.GetLength(1); v++)
                        {
                            MatrixCell item = cellsMatrix[h, v];
                            if (item.Cell == null)
                            {
                                continue;
                            }
                            WriteCell(row2, excelC[v], excelR[h], Math.Max(v, k), item.RowSpan, item.ColSpan, item.Cell, cancel);
                            k = Math.Max(v, k) + item.ColSpan;
                        }
                    }
                }
            }
		}

		/// <summary>
		/// Walks visible members depth-first and collects body cell indexes in display order.
		/// Hidden members and their subtrees contribute nothing.
		/// </summary>
		private static void GetNonHiddenMemberCells(IEnumerable<IMatrixMember> membersSet, IList<int> memberCells)
		{
			if (membersSet == null) return;
			foreach (IMatrixMember member in membersSet.Where(c => !c.Hidden))
			{
				GetNonHiddenMemberCell(member, memberCells);
			}
		}

		/// <summary>
		/// A member adds its own cell index only when none of its visible descendants added one.
		/// For example, children with indexes 0 and 1 give [0, 1], and if both children are hidden
		/// the parent's own index is used.
		/// </summary>
		private static void GetNonHiddenMemberCell(IMatrixMember member, IList<int> memberCells)
		{
			int count = memberCells.Count;
			GetNonHiddenMemberCells(member.Children, memberCells);
			if (memberCells.Count == count) memberCells.Add(member.MemberCellIndex);
		}

        /// <summary>
        /// Indexes wrap modulo the number of defined widths, so index 5 with two widths uses the
        /// width at position 1. The same rule applies to heights below.
        /// </summary>
        private static IEnumerable<float> GetMatrixCellWidths(IMatrix matrix, IList<int> colIndexes)
        {
            return colIndexes.Select(c => c % matrix.CellWidths.Count).Select(c => matrix.CellWidths[c].ToTwips());
        }

        private static IEnumerable<float> GetMatrixCellHeights(IMatrix matrix, IList<int> rowIndexes)
        {
            return rowIndexes.Select(c => c % matrix.CellHeights.Count).Select(c => matrix.CellHeights[c].ToTwips());
        }

        /// <summary>
        /// Recursively places headers for visible members. span is the size along the header axis:
        /// the member's own span, or the sum over its visible leaves. depthSpan is the number of
        /// grouping levels covered. The method returns true when any visible member at this level
        /// has a report item, which lets a parent decide how deep it should reach.
        /// </summary>
        private static bool AddGroupsHeaders(List<int> indexes, IEnumerable<IMatrixMember> members, Func<IMatrixMember, int> getSpan, Func<IMatrixMember, int> getOppSpan, Action<int, int, IReportItem, int, int> addHeader)
        {
            bool cellExists = false;
            foreach (IMatrixMember member in members.Where(member => !member.Hidden))
            {
                cellExists = cellExists || (member.ReportItem != null);
                int gi = member.GroupingIndex;
                // The member's position is read before its children are placed, because placing
                // children advances the same entries in indexes.
                int i = indexes[gi];
                int span = Math.Max(1, getSpan(member));
                if (member.Children != null && member.Children.Count > 0)
                {
                    span = Math.Max(span, GetHierarchyGroupHeaderSpan(member, getSpan));
                }
                int depthSpan;
                if (member.Children == null || member.Children.Count == 0)
                {
                    // A leaf header covers all remaining grouping levels, so the positions of the
                    // deeper levels are advanced by its span; otherwise later headers at those
                    // levels would overlap it.
                    depthSpan = indexes.Count - gi;
                    IMatrixMember m = member;
                    while (m.Children != null && m.Children.Count != 0)
                    {
                        m = m.Children.First();
                        depthSpan--;
                    }

                    if (depthSpan > 1)
                    {
                        for (int j = 1; j < depthSpan; j++)
                        {
                            indexes[gi + j] = indexes[gi + j] + span;
                        }
                    }
                }
                else
                {
                    // A member with children covers only the levels down to its first child's
                    // grouping level.
                    depthSpan = member.Children.First().GroupingIndex - member.GroupingIndex;
                }

                if (member.Children != null && !AddGroupsHeaders(indexes, member.Children, getSpan, getOppSpan, addHeader))
                {
                    // When no child at the next level has a report item, the member's own span on
                    // the opposite axis decides its depth.
                    if (member.ReportItem != null && member.Children != null && member.Children.Count > 0)
                        depthSpan = getOppSpan(member);
                }

                addHeader(gi, i, member.ReportItem, span, Math.Max(1, depthSpan));

                // After placement, this level and every deeper level move to at least the member's
                // end. With two levels starting at [2,2], a parent over two leaves is placed at
                // (0,2) with span 2, its children at (1,2) and (1,3), and the result is [4,4].
                i += span;
                for (int j = gi; j < indexes.Count; j++)
                {
                    indexes[j] = Math.Max(indexes[j], i);
                }
            }
            return cellExists;
        }

        /// <summary>
        /// Sums the spans of visible leaves, counting each leaf as at least 1. A member whose
        /// children are all hidden yields 0, so the caller's Max keeps its own span.
        /// </summary>
        private static int GetHierarchyGroupHeaderSpan(IMatrixMember member, Func<IMatrixMember, int> getSpan)
        {
            int span = 0;
            if (member.Children != null && member.Children.Count > 0)
                span += member.Children.Where(c => !c.Hidden).Sum(c => GetHierarchyGroupHeaderSpan(c, getSpan));
            else
                return Math.Max(1, getSpan(member));
            return span;
        }

		/// <summary>
		/// For right-to-left matrices, a slot at column c with span s moves to L - c - s, clamped
		/// at 0. With L = 6, a cell at column 1 spanning 2 moves to column 3 and covers columns 3
		/// and 4. The widths list passed in is reversed in place, which changes the caller's list.
		/// </summary>
		private static void AddMemberCells(IMatrix matrix, List<float> cellWidths, MatrixCell[,] reportItems)
		{
            if (matrix.LayoutDirection == LayoutDirection.RTL)
            {
                cellWidths.Reverse();
                var lengthOfGrid = reportItems.GetLength(1);

                // Each row is mirrored through a buffer; a cell spanning columns starts at the
                // mirror of its last column.
                var mirrored = new MatrixCell[lengthOfGrid];
                for (int r = 0; r < reportItems.GetLength(0); r++)
                {
                    Array.Clear(mirrored, 0, lengthOfGrid);
                    for (int c = 0; c < lengthOfGrid; c++)
                        if (reportItems[r, c].Cell != null)
                            mirrored[Math.Max(0, lengthOfGrid - c - Math.Max(1, reportItems[r, c].ColSpan))] = reportItems[r, c];
                    for (int c = 0; c < lengthOfGrid; c++)
                        reportItems[r, c] = mirrored[c];
                }
            }
		}
		#endregion

        #region ExcelAdapters

        /// <summary>
        /// Holds the matrix grid so that AddGroupsHeaders can write through a delegate without
        /// knowing which axis it is filling.
        /// </summary>
        private class MatrixCellBuffer
        {
            public MatrixCell[,] cellsMatrix;

            /// <summary>
            /// Used for column headers: ri is the grouping level and ci the position, range becomes
            /// ColSpan, and dynamic (the level depth) becomes RowSpan.
            /// </summary>
            public void SetCellAt(int ri, int ci, IReportItem report, int range, int dynamic)
            {
                cellsMatrix[ri, ci] = new MatrixCell { RowSpan = dynamic, ColSpan = range, Cell = report };

            }

            /// <summary>
            /// Used for row headers: the indexes are swapped so the level becomes a column, range
            /// becomes RowSpan, and dynamic becomes ColSpan.
            /// </summary>
            public void SetCellAtTransposed(int ri, int ci, IReportItem report, int range, int dynamic)
            {
                cellsMatrix[ci, ri] = new MatrixCell { RowSpan = range, ColSpan = dynamic, Cell = report };
            }
        }
        /// <summary>
        /// A default value has a null Cell, which the write loop treats as an empty slot and skips.
        /// </summary>
        private struct MatrixCell

        {
            public IReportItem Cell;
            public int RowSpan;
            public int ColSpan;
        }

        #endregion


        #region Table

        /// <summary>
        /// Rows are the header rows, then the rows of visible groups (or the detail rows when there
        /// are no groups), then the footer rows. The slot grid covers all columns, including hidden
        /// ones, while the sheet gets only the visible column widths.
        /// </summary>
        public void VisitTable(ITable table, CancellationToken cancel = default(CancellationToken))
		{
            if ((table.TargetDevice & TargetDevice.ExcelSpreadsheet) == 0)
            {
                return;
            }
            if (table.NoRows)
            {
                if (!string.IsNullOrEmpty(table.NoRowsMessage))
                    return;
            }

            // Union drops repeated row references while keeping first-seen order. Hidden rows
            // themselves stay in the list and are handled by the grid merge and the write loop.
            List<ITableRow> rows = GetNontHiddenTableRowsCollection(table).ToList();
            List<float> excelC = table.Columns.Where(x => !x.Hidden).Select(c => c.Width.ToTwips()).ToList();

            if (rows.Count == 0 || excelC.Count == 0)
                return;

            int nestedTables;
            var cells = BuildTableJoinedCellsAddress(rows, table, out nestedTables);

            int rowLevel = 0, colLevel = 0;
            // Only tables implementing IFrozen pass frozen row and column counts to the sheet;
            // others freeze nothing.
            if (table is IFrozen frozenTable)
            {
                rowLevel = frozenTable.FrozenRows;
                colLevel = frozenTable.FrozenColumns;
            }
            // The sheet's row count excludes the hidden rows that were merged away.
            using (var sheet = workbook.AddWorkSheet(table.Name, cells.GetLength(0) - nestedTables, excelC, rowLevel, colLevel))
            {
                for (int rowN = 0; rowN < cells.GetLength(0); rowN++)
                {
                    if (sheet.OverflowRows)
                    {
                        return;
                    }
                    // Grid row indexes line up with the rows list, because the grid was built from
                    // the same list.
                    ITableRow row = rows[rowN];
                    if (row.Hidden)
                        continue;

                    int hiddenColumns = 0;
                    float height = row.Height.ToTwips();
                    // Rows within the table header count are flagged as header rows.
                    using (var wsRow = sheet.AddRow(height, rowN < table.Header.Count))
                    {
                        // hiddenColumns counts hidden columns to the left of colN, so colN -
                        // hiddenColumns is the sheet column. With columns [visible, hidden,
                        // visible], grid column 2 is written to sheet column 1.
                        for (int colN = 0; colN < cells.GetLength(1); colN++)
                        {
                            if (table.Columns[colN].Hidden)
                            {
                                hiddenColumns++;
                                continue;
                            }
                            var cell = cells[rowN,colN];
                            if (cell.Cell == null)
                                continue;

                            // Single requires exactly one report item per table cell and throws
                            // InvalidOperationException otherwise.
                            var reportItem = cell.Cell.ReportItems.Single();
                            // A non-zero Actual span is the span left after merging hidden rows or
                            // columns; zero means the cell's own span applies.
                            int rowSpan = cell.ActualRowSpan != 0 ? cell.ActualRowSpan : cell.Cell.RowSpan;
                            int colSpan = cell.ActualColSpan != 0 ? cell.ActualColSpan : cell.Cell.ColSpan;
                            WriteCell(wsRow, excelC[colN - hiddenColumns], height, (colN - hiddenColumns), rowSpan, colSpan, reportItem, cancel);
                        }
                    }
                }
            }
		}

        /// <summary>
        /// Only hidden groups are filtered here; hidden rows inside visible groups, headers and
        /// footers still pass through.
        /// </summary>
        private static IEnumerable<ITableRow> GetNontHiddenTableRowsCollection(ITable table)
        {
            var tableGroup = table.TableGroups;
            return table.Header
                .Union((tableGroup.Count > 0 ? tableGroup.Where(item => !item.Hidden).SelectMany(GetNontHiddenTableRowsfromTableGroup) : table.Details.SelectMany(detail => detail.Rows)))
                .Union(table.Footer);
        }

        /// <summary>
        /// Applies the same header, visible-subgroups-or-details, footer order to each group,
        /// recursing into nested subgroups.
        /// </summary>
        private static IEnumerable<ITableRow> GetNontHiddenTableRowsfromTableGroup(ITableGroup group)
        {
            var tableGroup = group.SubGroups;
            return group.Header
                .Union((tableGroup.Count > 0 ? tableGroup.Where(item => !item.Hidden).SelectMany(GetNontHiddenTableRowsfromTableGroup) : group.Details.SelectMany(detail => detail.Rows)))
                .Union(group.Footer);
        }

        /// <summary>
        /// Builds a slot grid with one row per entry in rows and one column per table column.
        /// mergedRows returns the number of hidden rows, so the caller can size the sheet.
        /// </summary>
        private static TableCellSlot[,] BuildTableJoinedCellsAddress(IList<ITableRow> rows, ITable rpt, out int mergedRows)
        {
            //Step 1:
            //Collect cell modifiers: rowSpan and colSpan as grid
            var simpleGridHelper = GetSimpleGridHelper(rows, rpt.Columns.Count);
            //Step 2:
            //Place report items(cell values) in correct grid positions
            TableCellSlot[,] reportItems = new TableCellSlot[simpleGridHelper.GetLength(0), simpleGridHelper.GetLength(1)];
            // Each row's cells are assigned left to right to the positions the helper marks as
            // free (0); positions marked 1 are covered by spans of earlier cells. A row runs out
            // when its cells are used up, and a row without cells stays empty.
            for (int i = 0; i < simpleGridHelper.GetLength(0); i++)
            {
                ITableCell[] cells = rows[i].Cells.ToArray();
                if (cells.Length < 1) continue;
                int x = 0;
                for (int j = 0; j < simpleGridHelper.GetLength(1); j++)
                {
                    if (cells.Length <= x)
                        break;
                    if (simpleGridHelper[i, j] == 0)
                    {
                        reportItems[i,j] = new TableCellSlot {ActualRowSpan = 0, ActualColSpan = 0, Cell = cells[x]};
                        x++;
                    }
                }
            }
            //Step3:
            //Remove hidden rows and merge actual grid
            mergedRows = 0;
            // Hidden rows are merged one at a time in index order, each shortening the spans that
            // crossed it.
            if (rows.Any(r => r.Hidden))
            {
                foreach (var hiddenRow in rows.AsIndexed().Where(r => r.Item.Hidden))
                {
                    mergedRows++;
                    MergeRow(hiddenRow.Index, reportItems);
                }
            }
            //Step4:
            //Remove hidden columns and merge actual grid
            if (rpt.Columns.Any(x => x.Hidden))
            {
                // Hidden columns are merged after rows, shortening column spans in the same way.
                foreach (var hiddenColumn in rpt.Columns.AsIndexed().Where(c => c.Item.Hidden))
                {
                    MergeColumn(hiddenColumn.Index, reportItems);
                }
            }
            return reportItems;
        }

        /// <summary>
        /// In each column, the nearest filled slot above the hidden row is the parent only if its
        /// span reaches the row; its span then shrinks by one. For example, a cell at row 1 with
        /// RowSpan 3 over hidden row 2 drops to 2, while a RowSpan 1 cell at row 1 ends before row
        /// 2 and is left alone.
        /// </summary>
        private static void MergeRow(int rowIndex, TableCellSlot[,] cells)
        {
            int mergedRowIndex = rowIndex + 1;
            for (int i = 0; i < cells.GetLength(1); i++)
            {
                int parentIndex = -1;
                // The search stops at the first filled slot above, whether or not that slot
                // reaches the hidden row.
                for (int r = rowIndex - 1; r >= 0; r--)
                {
                    var potentialParentCell = cells[r, i];
                    if (potentialParentCell.Cell != null)
                    {
                        // this one belongs to different row group
                        if ((potentialParentCell.ActualRowSpan != 0 ? potentialParentCell.ActualRowSpan : potentialParentCell.Cell.RowSpan) + r <= rowIndex)
                            break;
                        parentIndex = r;
                        break;
                    }
                }
                var parentCell = parentIndex < 0 ? default(TableCellSlot) : cells[parentIndex, i];
                var columnCell = cells[rowIndex, i];
                if (parentCell.Cell != null)
                {
                    var rs = (parentCell.ActualRowSpan != 0 ? parentCell.ActualRowSpan : parentCell.Cell.RowSpan) - 1;
                    cells[parentIndex, i] = new TableCellSlot { ActualRowSpan = rs, ActualColSpan = parentCell.ActualColSpan, Cell = parentCell.Cell};
                }

                // A cell starting in the hidden row that spans more rows moves down into an empty
                // next slot with one row less. For example, RowSpan 2 at hidden row 2 reappears at
                // row 3 with span 1.
                if (mergedRowIndex < cells.GetLength(0))
                {
                    var emergedRow = cells[mergedRowIndex, i];
                    if (emergedRow.Cell == null && columnCell.Cell != null)
                    {
                        var rs = columnCell.ActualRowSpan != 0 ? columnCell.ActualRowSpan : columnCell.Cell.RowSpan;
                        if (rs > 1)
                            cells[mergedRowIndex, i] = new TableCellSlot { ActualRowSpan = rs - 1, ActualColSpan = parentCell.ActualColSpan, Cell = columnCell.Cell};
                    }
                }
                // The hidden row's slot is always cleared, so the write loop finds nothing there.
                cells[rowIndex, i] = default(TableCellSlot);
            }
        }
        
        /// <summary>
        /// Same merge as MergeRow along columns: the nearest filled slot to the left shrinks its
        /// column span if it crosses the hidden column.
        /// </summary>
        private static void MergeColumn(int columnIndex, TableCellSlot[,] cells)
        {
            int mergedColumnIndex = columnIndex + 1;
            for (int i = 0; i < cells.GetLength(0); i++)
            {
                int parentIndex = -1;
                for (int c = columnIndex - 1; c >= 0; c--)
                {
                    var potentialParentCell = cells[i, c];
                    if (potentialParentCell.Cell != null)
                    {
                        // this one belongs to different column group
                        if ((potentialParentCell.ActualColSpan != 0 ? potentialParentCell.ActualColSpan : potentialParentCell.Cell.ColSpan) + c <= columnIndex)
                            break;
                        parentIndex = c;
                        break;
                    }
                }
                var parentCell = parentIndex < 0 ? default(TableCellSlot) : cells[i, parentIndex];
                var rowCell = cells[i,columnIndex];
                if (parentCell.Cell != null)
                {
                    var cs = (parentCell.ActualColSpan != 0 ? parentCell.ActualColSpan : parentCell.Cell.ColSpan) - 1;
                    cells[i, parentIndex] = new TableCellSlot { ActualRowSpan = parentCell.ActualRowSpan, ActualColSpan = cs, Cell = parentCell.Cell };
                }

                // A cell starting in the hidden column that spans further moves right into an
                // empty next slot with one column less.
                if (mergedColumnIndex < cells.GetLength(1))
                {
                    var emergedColumn = cells[i,mergedColumnIndex];
                    if (emergedColumn.Cell == null && rowCell.Cell != null)
                    {
                        var cs = rowCell.ActualColSpan != 0 ? rowCell.ActualColSpan : rowCell.Cell.ColSpan;
                        if (cs > 1)
                            cells[i, mergedColumnIndex] = new TableCellSlot { ActualRowSpan = parentCell.ActualRowSpan, ActualColSpan = cs - 1, Cell = rowCell.Cell };
                    }
                }
                cells[i, columnIndex] = default(TableCellSlot);
            }
        }

        /// <summary>
        /// Returns a byte grid where 1 marks positions covered by an earlier cell's span and 0
        /// marks positions free for the next cell to start.
        /// </summary>
        private static byte[,] GetSimpleGridHelper(IList<ITableRow> rows, int columns)
        {
            var controlGrid = new byte[rows.Count, columns];
            var rs = rows.Select(x => x.Cells.Select(y => new Tuple<int, int>(y.RowSpan, y.ColSpan)).ToArray()).ToArray();

            for (int rw = 0; rw < rs.Length; rw++)
            {
                for (int cl = 0; cl < rs[rw].Length; cl++)
                {
                    //Find next free position
                    int columnIndex = cl;
                    // The start column moves right past every covered position up to and including
                    // itself. If position 0 is covered by a row span from above, the row's first
                    // cell starts at column 1.
                    for (int q = 0; q <= columnIndex; q++)
                        if (controlGrid[rw, q] > 0)
                            columnIndex++;

                    int rowIndex = rw;
                    // The start row then moves down past covered positions in that column.
                    for (; controlGrid[rowIndex, columnIndex] > 0; rowIndex++) { };


                    //Mark the positions covered by the cell spans
                    var currentRowSpan = rs[rw][cl].Item1;
                    var currentColSpan = rs[rw][cl].Item2;
                    // When a cell spans in both directions, the extra rows are marked from the
                    // shifted columnIndex, and the cell's first row is marked from rw.
                    if (currentRowSpan > 1 && currentColSpan > 1)
                    {
                        //L way grid merge
                        for (int i = 1; i < currentRowSpan; i++)
                        {
                            controlGrid[rowIndex + i, columnIndex] = 1;
                            for (int j = 1; j < currentColSpan; j++)
                            {
                                controlGrid[rw, columnIndex + j] = 1;
                                controlGrid[rowIndex + i, columnIndex + j] = 1;
                            }
                        }
                    }
                    else
                    {
                        //Single row merge
                        if (currentRowSpan > 1)
                            for (int i = 1; i < currentRowSpan; i++)
                                controlGrid[rowIndex + i, columnIndex] = 1;
                        //Single column merge
                        if (currentColSpan > 1)
                            for (int i = 1; i < currentColSpan; i++)
                                controlGrid[rowIndex, columnIndex + i] = 1;
                    }
                }
            }
            return controlGrid;
        }

        /// <summary>
        /// A default slot has a null Cell and is skipped. Actual spans of 0 mean the cell's own
        /// RowSpan and ColSpan apply.
        /// </summary>
        private struct TableCellSlot
        {
            //We need to keep actual value in our matrix
            public ITableCell Cell;
            public int ActualRowSpan;
            public int ActualColSpan;
        }

        #endregion

        #region Tablix

        /// <summary>
        /// Rows are the column-hierarchy levels followed by the body rows in member order, and
        /// columns are the row-hierarchy levels followed by the body columns. Level sizes are used
        /// as they are, while body sizes are converted to twips. BuildTablixGrid may reorder and
        /// mirror the columns list in place, so the sheet is created only after the grid is built.
        /// </summary>
        public void VisitTablix(ITablix tablix, CancellationToken cancel = default(CancellationToken))
		{
            if ((tablix.TargetDevice & TargetDevice.ExcelSpreadsheet) == 0)
            {
                return;
            }
            if (tablix.NoRows)
            {
                if (!string.IsNullOrEmpty(tablix.NoRowsMessage))
                    return;
            }
            var colI = new List<int>();
            var rowI = new List<int>();
            // Each axis gets its own set, so a body index reached through several members appears
            // once.
            GetTablixOrderedCells(tablix.RowHierarchy.MemberCollection, rowI, new HashSet<int>());
            GetTablixOrderedCells(tablix.ColumnHierarchy.MemberCollection, colI, new HashSet<int>());
            var rowHeights = GetTablixRowHeights(tablix, rowI);
            var colWidths = GetTablixColumnWidths(tablix, colI);
            var rows = rowHeights.ToList();
            var columns = colWidths.ToList();
            if (rows.Count == 0 || columns.Count == 0)
                return;
            // The grid has as many columns as the columns list, so the widths and slots stay
            // aligned even after they are rearranged.
            TablixCell[,] cellsMatrix = BuildTablixGrid(tablix, rowI, colI, columns, rows.Count);
            int rowLevel = 0, colLevel = 0;
            if (tablix is IFrozen frozenTablix)
            {
                rowLevel = frozenTablix.FrozenRows;
                colLevel = frozenTablix.FrozenColumns;
            }
            using (var sheet = workbook.AddWorkSheet(tablix.Name, cellsMatrix.GetLength(0), columns, rowLevel, colLevel))
            {
                for (int h = 0; h < cellsMatrix.GetLength(0); h++)
                {
                    if (sheet.OverflowRows)
                    {
                        return;
                    }
                    // Rows within the column-hierarchy levels are flagged as header rows.
                    using (var wsRow = sheet.AddRow(rows[h], h < tablix.ColumnHierarchy.LevelSizes.Count))
                    {
                        int k = 0;
                        for (int v = 0; v < cellsMatrix.GetLength(1); v++)
                        {
                            TablixCell item = cellsMatrix[h, v];
                            if (item.Cell == null)
                            {
                                continue;
                            }
                            // Uses the same running k as the matrix loop, so a cell is never
                            // placed inside the span of a cell written to its left.
                            WriteCell(wsRow, columns[v], rows[h], Math.Max(v, k), item.RowSpan, item.ColSpan, item.Cell, cancel);
                            k = Math.Max(v, k) + item.ColSpan;
                        }
                    }
                }
            }
		}

        /// <summary>
        /// The order matters: corner, body and member headers are placed in unshifted coordinates,
        /// then group columns are moved and the grid is mirrored. Both of those last steps rewrite
        /// the grid and the columns list in place.
        /// </summary>
        internal static TablixCell[,] BuildTablixGrid(ITablix tablix, List<int> rowIndexes, List<int> colIndexes, List<float> columns, int rowCount)
        {
            var cells = new TablixCell[rowCount, columns.Count];
            AddCorner(tablix, cells);
            AddBody(tablix, rowIndexes, colIndexes, cells);
            AddRowMembers(tablix.RowHierarchy.MemberCollection.Where(c => !c.Hidden), tablix.ColumnHierarchy.LevelSizes.Count, 0, cells);
            AddColumnMembers(tablix.ColumnHierarchy.MemberCollection.Where(c => !c.Hidden), 0, tablix.RowHierarchy.LevelSizes.Count, cells);
            AddColumnGroupSpace(tablix, columns, cells);
            AddRowGroupSpace(tablix, columns, cells);
            return cells;
        }

        /// <summary>
        /// Visits visible members depth-first, adding children's indexes before the member's own.
        /// So a member with index 2 and a child with index 0 gives [0, 2]. Index -1 marks a member
        /// without a body cell, and indexes already in the set are skipped.
        /// </summary>
        private static void GetTablixOrderedCells(IEnumerable<ITablixMember> membersSet, IList<int> indexOutput, HashSet<int> processedIndexes)
		{
			if (membersSet == null)
			{
                return;
			}
			foreach (var member in membersSet.Where(c => !c.Hidden))
			{
                GetTablixOrderedCells(member.Children, indexOutput, processedIndexes);
				var cellIndex = member.MemberCellIndex;
				if (cellIndex == -1)
				{
					continue;
				}
				if (processedIndexes.Contains(cellIndex))
				{
					continue;
				}
				indexOutput.Add(cellIndex);
				processedIndexes.Add(cellIndex);
			}
		}

        /// <summary>
        /// Row-hierarchy level sizes come first, then one width per collected body column index.
        /// </summary>
        private static IEnumerable<float> GetTablixColumnWidths(ITablix tablix, IList<int> columnIndexes)
        {
            return tablix.RowHierarchy.LevelSizes.Select(c => (float)c)
                .Concat(columnIndexes.Select(c => tablix.Body.ColumnCollection[c])
                .Select(c => c.Width.ToTwips()));
        }

        private static IEnumerable<float> GetTablixRowHeights(ITablix tablix, IList<int> rowIndexes)
        {
            return tablix.ColumnHierarchy.LevelSizes.Select(c => (float)c).
                Concat(rowIndexes.Select(c => tablix.Body.RowCollection[c])
                .Select(c => c.Height.ToTwips()));
        }

        /// <summary>
        /// Corner cells land at their own row and column, inside the header bands. Cells without
        /// contents leave their slot empty.
        /// </summary>
        private static void AddCorner(ITablix tablix, TablixCell[,] matrix)
        {
            var corner = tablix.Corner;
            if (corner == null) return;
            for (int i = 0; i < corner.RowCollection.Count; i++)
            {
                var row = corner.RowCollection[i];
                for (int j = 0; j < row.CellCollection.Count; j++)
                {
                    var cell = row.CellCollection[j];
                    if (cell.CellContents == null) continue;
                    matrix[i, j] = new TablixCell
                    {
                        RowSpan = cell.CellContents.RowSpan,
                        ColSpan = cell.CellContents.ColSpan,
                        Cell = cell.CellContents.ReportItem
                    };
                }
            }
        }

        /// <summary>
        /// The body row for rowIndexes[n] lands at grid row n plus the column-level count, and
        /// columns are offset by the row-level count. With 2 column levels and 1 row level, the
        /// first body cell lands at [2,1].
        /// </summary>
        private static void AddBody(ITablix tablix, IList<int> rowIndexes, IList<int> colIndexes, TablixCell[,] matrix)
        {
            if (tablix.Body == null) return;
            for (int bodyRowN = 0; bodyRowN < rowIndexes.Count; bodyRowN++)
            {
                var rowIndex = rowIndexes[bodyRowN];
                var bodyRow = tablix.Body.RowCollection[rowIndex];
                var actualRow = bodyRowN + tablix.ColumnHierarchy.LevelSizes.Count;
                for (int bodyColN = 0; bodyColN < colIndexes.Count; bodyColN++)
                {
                    var actualCol = bodyColN + tablix.RowHierarchy.LevelSizes.Count;
                    var cCell = colIndexes[bodyColN];
                    var cell = bodyRow.Cells[cCell];
                    if (cell.CellContents == null) continue;
                    matrix[actualRow, actualCol] = new TablixCell
                    {
                        RowSpan = cell.CellContents.RowSpan,
                        ColSpan = cell.CellContents.ColSpan,
                        Cell = cell.CellContents.ReportItem
                    };
                }
            }
        }

        /// <summary>
        /// Places visible row headers at (targetRow, columnsOffset), using the header SpanCount as
        /// ColSpan and the leaf count as RowSpan. A collection member's children keep the same
        /// column, while other members shift their children one column right when they have a
        /// header. targetRow then advances by the member's leaf count.
        /// </summary>
        private static void AddRowMembers(IEnumerable<ITablixMember> rootNodes, int targetRow, int columnsOffset, TablixCell[,] matrix)
        {
            foreach (var child in rootNodes.Where(c => !c.Hidden))
            {
                AddTablixHeader(child, targetRow, columnsOffset, matrix, c => c.TablixHeader.SpanCount, GetTablixMemberSpan);

                if (child.IsCollection)
                    AddRowMembers(child.Children, targetRow, columnsOffset, matrix);
                else AddRowMembers(child.Children, targetRow, columnsOffset + (int)(child.TablixHeader != null ? 1 : 0), matrix);
                targetRow += GetTablixMemberSpan(child);
            }
        }

        /// <summary>
        /// Mirror of AddRowMembers: headers use the leaf count as ColSpan and SpanCount as RowSpan.
        /// Non-collection children move down by their parent's SpanCount (0 without a header), and
        /// columnsOffset advances by the leaf count.
        /// </summary>
        private static void AddColumnMembers(IEnumerable<ITablixMember> rootNodes, int targetRow, int columnsOffset, TablixCell[,] matrix)
        {
            foreach (var child in rootNodes.Where(c => !c.Hidden))
            {
                AddTablixHeader(child, targetRow, columnsOffset, matrix, GetTablixMemberSpan, c => c.TablixHeader.SpanCount);
                if (child.IsCollection)
                    AddColumnMembers(child.Children, targetRow, columnsOffset, matrix);
                else AddColumnMembers(child.Children, targetRow + (child.TablixHeader?.SpanCount ?? 0), columnsOffset, matrix);
                columnsOffset += GetTablixMemberSpan(child);
            }
        }

        /// <summary>
        /// Members without a header or without header contents leave their slot untouched.
        /// </summary>
        private static void AddTablixHeader(ITablixMember child, int currentRow, int currentColumn, TablixCell[,] matrix,
            Func<ITablixMember, int> colSpanSize, Func<ITablixMember, int> rowSpanSize)
        {
            if (child.TablixHeader is null ||
                child.TablixHeader.CellContents is null)
                return;
            matrix[currentRow, currentColumn] = new TablixCell
            {
                RowSpan = rowSpanSize(child),
                ColSpan = colSpanSize(child),
                Cell = child.TablixHeader.CellContents.ReportItem
            };
        }

        /// <summary>
        /// Counts the body cells under a member: a visible leaf with a cell index counts 1, a
        /// member with neither index nor children counts 0, and hidden members count 0. Children
        /// are summed, so children [leaf, hidden leaf, leaf] give 2.
        /// </summary>
        private static int GetTablixMemberSpan(ITablixMember child)
        {
            if (child.MemberCellIndex == -1 &&
                child.Children.Count == 0)
            {
                return 0;
            }
            if (!child.Hidden)
            {
                if (child.Children.Count != 0)
                    return child.Children.Sum(c => GetTablixMemberSpan(c));

                return 1;
            }
            return 0;
        }

        /// <summary>
        /// When groups should appear before the row headers and the first column member is not
        /// static, the first extraGroups body columns move to the left of the row-header columns.
        /// Both widths and slots move. For example, widths [R1, R2, B1, B2, B3] with one such group
        /// become [B1, R1, R2, B2, B3].
        /// </summary>
        private static void AddColumnGroupSpace(ITablix tablix, List<float> colWidths, TablixCell[,] cells)
        {
            if (tablix.GroupsBeforeRowHeaders == 0) return;
            var firstCol = tablix.ColumnHierarchy.MemberCollection.FirstOrDefault();
            if (firstCol != null && firstCol.IsStatic) return;

            var useGroupsOffset = tablix.RowHierarchy.LevelSizes.Count;
            //determine widths of each column
            int extraGroups = tablix.GroupsBeforeRowHeaders;
            // The moved count is capped at the number of body columns.
            if (extraGroups > cells.GetLength(1) - tablix.RowHierarchy.LevelSizes.Count)
                extraGroups = cells.GetLength(1) - useGroupsOffset;

            var resultWidths = colWidths.Skip(useGroupsOffset).Take(extraGroups).Concat(
                              colWidths.Take(useGroupsOffset)).Concat(
                              colWidths.Skip(useGroupsOffset).Skip(extraGroups).Take(colWidths.Count - useGroupsOffset - extraGroups)).ToList();
            colWidths.Clear();
            colWidths.AddRange(resultWidths);
            // The buffer keeps each row's header and moved columns while the slots are rewritten.
            // Slots beyond the buffer stay where they are.
            var buffer = new TablixCell[useGroupsOffset + extraGroups];

            for (int rw = 0; rw < cells.GetLength(0); rw++)
            {
                for (int col = 0; col < buffer.Length; col++)
                    buffer[col] = cells[rw, col];
                for (int col = 0; col < extraGroups; col++)
                    cells[rw, col] = buffer[useGroupsOffset + col];
                for (int col = 0; col < useGroupsOffset; col++)
                    cells[rw, col + extraGroups] = buffer[col];
            }
        }

        /// <summary>
        /// For right-to-left tablixes, slots are mirrored as in the matrix case and the widths list
        /// is reversed in place, changing the list the caller later passes to the sheet.
        /// </summary>
        private static void AddRowGroupSpace(ITablix tablix, List<float> cellWidths, TablixCell[,] reportItems)
        {
            if (tablix.LayoutDirection == TablixLayoutDirection.RTL)
            {
                cellWidths.Reverse();
                var lengthOfGrid = reportItems.GetLength(1);

                // A cell spanning columns starts at the mirror of its last column.
                var mirrored = new TablixCell[lengthOfGrid];
                for (int r = 0; r < reportItems.GetLength(0); r++)
                {
                    Array.Clear(mirrored, 0, lengthOfGrid);
                    for (int c = 0; c < lengthOfGrid; c++)
                        if (reportItems[r, c].Cell != null)
                            mirrored[Math.Max(0, lengthOfGrid - c - Math.Max(1, reportItems[r, c].ColSpan))] = reportItems[r, c];
                    for (int c = 0; c < lengthOfGrid; c++)
                        reportItems[r, c] = mirrored[c];
                }
            }
        }

        /// <summary>
        /// A default value has a null Cell and is skipped when writing. This grid slot type is
        /// returned by BuildTablixGrid.
        /// </summary>
        internal struct TablixCell
        {
            public IReportItem Cell;
            public int RowSpan;
            public int ColSpan;
        }

        #endregion
    }
}
