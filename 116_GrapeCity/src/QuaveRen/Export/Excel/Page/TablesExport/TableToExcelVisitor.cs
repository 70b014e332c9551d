/*
 * Walks matrix, table and tablix report items and writes each as its own worksheet. Each visit
 * method first flattens the item's corner, headers and body into a two-dimensional grid of cell
 * descriptors. It then adds one worksheet row per grid row and calls ExportCell for each occupied
 * slot. ExportCell turns one report item into an Excel cell: styled text, a rendered image or an
 * empty cell, depending on the item type and what the workbook supports. Hidden rows, columns and
 * members are removed before writing, with neighbouring spans shrunk or moved so the layout still
 * lines up. Right-to-left layouts mirror both the grid and the column-width list, so cells and
 * widths are always reordered together.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering.Tools;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using IImage = GrapeCity.QuaveRen.Extensibility.Rendering.Components.IImage;

namespace GrapeCity.QuaveRen.Export.Excel.Page.TablesExport
{
	/// <summary>
	/// Rendering Matrix and Table items to Excel-file.
	/// </summary>
	internal sealed class TableToExcelVisitor : Traversal.ITablesVisitor
	{
		// Checked & Unchecked characters.
		private const char Checked = '\u2611';
		private const char Unchecked = '\u2610';

		/// <summary>
		/// Target workbook; its SupportStyles and SupportImages flags decide whether ExportCell
		/// writes styles and images or falls back to plain values and empty cells.
		/// </summary>
		private readonly IWorkBook _workBook;
		/// <summary>
		/// May be null; every use is guarded by a null-conditional GetRenderer check. Without a
		/// factory, charts, maps and custom items become empty cells, while plain images still
		/// export from their own data.
		/// </summary>
		private readonly IRenderersFactory _renderersFactory;
		/// <summary>
		/// Resolution handed to the image renderers; the constructor replaces any non-positive axis
		/// with 96.
		/// </summary>
		private readonly SizeF _dpi;
		/// <summary>
		/// When set, ConvertOrientation flips the text rotation and ExportCell swaps left and right
		/// alignment of non-checkbox cells.
		/// </summary>
		private readonly bool _invertAlignment;
		
		public TableToExcelVisitor(IWorkBook workBook, IRenderersFactory renderersFactory, SizeF dpi, bool invertAlignment)
		{
			_workBook = workBook;
			_renderersFactory = renderersFactory;
			// Each axis falls back to 96 on its own, so (0, 120) becomes (96, 120).
			_dpi = new SizeF(dpi.Width <= 0.0f ? 96.0f : dpi.Width, dpi.Height <= 0.0f ? 96.0f : dpi.Height);
			_invertAlignment = invertAlignment;
		}

		/// <summary>
		/// Adds one cell at colIndex to the row and fills it from contentItem. Width and height are
		/// the slot size taken from the callers' size lists and are used only as the render size
		/// for images.
		/// </summary>
		private void ExportCell(IRow row, float width, float height, int colIndex, int rowSpan, int colSpan,
			IReportItem contentItem, System.Threading.CancellationToken cancel = default)
		{
			// A cancelled export skips the cell without adding it, so the row just ends up with
			// fewer cells rather than an error.
			if (cancel.IsCancellationRequested)
				return;

			// Spans below 1 are clamped to 1, so every added cell covers at least one slot; a null
			// result from AddCell ends work on this slot.
			var cell = row.AddCell(colIndex, rowSpan < 1 ? 1 : rowSpan, colSpan < 1 ? 1 : colSpan);
			if (cell == null)
				return;

			// Hidden items still occupy their slot, so neighbouring columns keep their positions;
			// only the content is dropped.
			if (contentItem.Hidden)
			{
				cell.SetEmpty();
				return;
			}

			// Only hyperlink actions become a link; any other action type leaves hyperLink null,
			// and that null is what SetValue or SetImage receives.
			string hyperLink = null;
			if (contentItem.Action != null &&
				contentItem.Action.ActionType == ActionType.HyperLink)
			{
				hyperLink = contentItem.Action.HyperLink;
			}

			var textItem = contentItem as ITextItem;
			if (textItem != null)
			{
				// The style is read only when the workbook can store it; with a null style every
				// later converter falls back to its default.
				var style = _workBook.SupportStyles ? contentItem.Style : null;
				// A text item whose background is a data visualizer is exported as a PNG of that
				// background instead of text, provided images are supported and a renderer exists
				// for the item.
				if (_workBook.SupportImages && style?.BackgroundImageValue is Rendering.GraphicalRenderers.DataVisualizerInfo && _renderersFactory?.GetRenderer<IImageRenderer>(contentItem) != null)
				{
					var imageRenderer = _renderersFactory.GetRenderer<IImageRenderer>(contentItem);
					var image = Rendering.GraphicalRenderers.ReportItemImageRenderer.RenderBackground(contentItem, imageRenderer, new SizeF(width, height), _dpi, "image/png");
					SetImage(cell, image, hyperLink);
					return;
				}

				// Value is what the sheet stores, while ContentValue becomes the tooltip.
				var cellValue = textItem.Value;
				var toolTip = textItem.ContentValue;

				if (_workBook.SupportStyles)
				{
					// The style's language picks the culture for format conversion; without a
					// style the current culture is used.
					var culture = style != null ? CultureFromLanguage(style.Language) : System.Globalization.CultureInfo.CurrentCulture;
					var format = style?.Format;
					// The three conversions are exclusive and checked in order. NaN or infinity
					// becomes its ToString form, a TimeSpan is converted with the chosen culture,
					// and a value with a hex format is formatted here. Anything else keeps its
					// original type for ConvertFormatString.
					if (null != cellValue && IsNaNOrInfValue(cellValue))
						cellValue = cellValue.ToString();
					else if (cellValue is TimeSpan)
						cellValue = Convert.ToString(cellValue, culture);
					else if (null != cellValue && IsHexFormat(format))
					{
						cellValue = FormatIntValue(cellValue, format);
						format = null;					// because we have already formatted it
					}

					// Only styled cells with a positive heading level get tabs in the tooltip
					// replaced by spaces; the cell value itself is untouched.
					if (style != null && style.HeadingLevel > 0)
					{
						toolTip = toolTip.Replace('\t', ' ');
					}

					// for checkboxes add Checked/Unchecked character before cellValue
					var checkBox = textItem as ICheckBox;
					if (checkBox != null)
					{
						// The mark and a space are prepended, so a checked box with value Yes
						// becomes the checked mark, a space and Yes. A null value leaves just the
						// mark and a trailing space. The value is a string from here on.
						cellValue = (checkBox.Checked ? Checked : Unchecked) + " " + cellValue;
					}

					// When the converted borders report IsNone, Borders.Empty is stored in the
					// format instead.
					var borders = ConvertBorders(style);
					// The background color is transparent when there is no style. The number
					// format is built by ConvertFormatString from the possibly rewritten value,
					// the remaining format and the culture.
					var cellFormat = new CellFormat(ConvertFont(style),
													style != null ? style.BackgroundColor.ToColor() : Color.Transparent,
													TextItemExcelRenderer.ConvertFormatString(cellValue, format, culture),
													borders.IsNone ? Borders.Empty : borders);

					var textOrientation = ConvertOrientation(style, _invertAlignment); // Excel: -90 = "vertical text"
					// Direction is compared case-insensitively, so rtl also marks the cell
					// right-to-left; a missing style or direction counts as left-to-right.
					bool isRtl = "RTL".Equals(style?.Direction ?? string.Empty, StringComparison.InvariantCultureIgnoreCase);
					// Checkboxes take both alignments from their check alignment. Other items use
					// TextAlign and TextJustify, and for General the type of the value.
					var align = (checkBox == null) ?
						ConvertHorizontalAlign(style?.TextAlign, style?.TextJustify, cellValue) :
						ConvertCheckBoxHorizontalAlign(checkBox.CheckAlignment);
					// If RTL then swap Left and Right HAligns
					bool invertHAligns = isRtl || (_invertAlignment
												&& checkBox == null
												&& (textOrientation > (-90)
														|| textOrientation < 90));
					// Only Left and Right are swapped; Center, Justify, Distributed and General
					// stay as they are. Wrapping is on unless WrapMode is NoWrap in any case.
					var cellStyleFormat = new CellStyleFormat((invertHAligns && align == HAlign.Left) ? HAlign.Right :
																(invertHAligns && align == HAlign.Right) ? HAlign.Left :
																align,
															  checkBox == null ? ConvertVerticalAlign(style?.VerticalAlign) : ConvertCheckBoxVerticalAlign(checkBox.CheckAlignment),
															  !"NoWrap".Equals(style?.WrapMode ?? string.Empty, StringComparison.InvariantCultureIgnoreCase),
															  isRtl,
															  textOrientation);

					// Styles are set before the value and only when the workbook supports them.
					cell.SetStyle(new CellStyle(cellFormat, cellStyleFormat));
				}

				// Text items in a workbook without style support still get their raw value,
				// tooltip and link.
				cell.SetValue(cellValue, toolTip, hyperLink);
			}
			else if (_workBook.SupportImages
				&& _renderersFactory?.GetRenderer<IImageRenderer>(contentItem) != null)
			{
				// Only these item kinds are rendered to a picture; any other non-text item that
				// has an image renderer leaves an empty cell.
				if (contentItem is ICustomReportItem
					|| contentItem is Extensibility.Rendering.Components.Chart.IChart
					|| contentItem is Extensibility.Rendering.Components.DV.IChart
					|| contentItem is Extensibility.Rendering.Components.Map.IMap
					|| contentItem is IImage)
				{
					var imageRenderer = _renderersFactory.GetRenderer<IImageRenderer>(contentItem);
					ImageInfo image;
					// An image whose value is a data visualizer is rendered at the slot size, like
					// a background; any other image uses its own stored data.
					if (contentItem is IImage img)
					{
						image = img.Value is Rendering.GraphicalRenderers.DataVisualizerInfo ? Rendering.GraphicalRenderers.ReportItemImageRenderer.RenderBackground(contentItem, imageRenderer, new SizeF(width, height), _dpi, "image/png") : Rendering.Components.ImageExtensions.GetImageData(img, false);
					}
					else
					{
						// Charts, maps and custom items are rendered as PNG at the slot width and
						// height with the configured DPI.
						image = Rendering.GraphicalRenderers.ReportItemImageRenderer.Render(contentItem, imageRenderer, new SizeF(width, height), _dpi, "image/png");
					}

					SetImage(cell, image, hyperLink);
				}
				else
				{
					cell.SetEmpty();
				}
			}
			else if (_workBook.SupportImages
					 && contentItem is IImage image)
			{
				// Without a renderer, an image whose value is already an ImageInfo is used
				// directly; otherwise its data is fetched from the item.
				var data = image.Value as ImageInfo ?? Rendering.Components.ImageExtensions.GetImageData(image, false);
				SetImage(cell, data, hyperLink);
			}
			else
			{
				// Any remaining non-text item, including every image when images are unsupported,
				// leaves an empty cell.
				cell.SetEmpty();
			}
		}

		/// <summary>
		/// Maps a language name to a formatting culture. A neutral name such as de becomes its
		/// specific culture, de-DE, through CreateSpecificCulture. An empty name, or one the
		/// constructor rejects with an ArgumentException-derived error, falls back to the current
		/// culture.
		/// </summary>
		private static System.Globalization.CultureInfo CultureFromLanguage(string languageName)
		{
			if (string.IsNullOrEmpty(languageName))
				return System.Globalization.CultureInfo.CurrentCulture;

			System.Globalization.CultureInfo culture = null;
			try
			{
				culture = new System.Globalization.CultureInfo(languageName);
				if (culture.IsNeutralCulture)
					culture = System.Globalization.CultureInfo.CreateSpecificCulture(culture.Name);
			}
			catch (ArgumentException)
			{	// e.g. "InvariantCulture"
			}

			return culture ?? System.Globalization.CultureInfo.CurrentCulture;
		}

		/// <summary>
		/// Uses reflection, so any value whose type exposes IsNaN or IsInfinity is checked. For a
		/// double NaN, Double.IsNaN is found and invoked with the value, giving true. For types
		/// without these methods both lookups return null and the result is false.
		/// </summary>
		private static bool IsNaNOrInfValue(object value)
		{
			if (value == null)
				return false;
			var info = value.GetType();
			var arguments = new object[] {value};
			var isNaNMethod = info.GetMethod("IsNaN");
			// Invoke is called with a null target, so this relies on the found methods being
			// static and taking one argument of the value's type.
			var isNaNByExt = null != isNaNMethod && (bool)isNaNMethod.Invoke(null, arguments);
			var isInfMethod = info.GetMethod("IsInfinity");
			var isInfByExt = null != isInfMethod && (bool)isInfMethod.Invoke(null, arguments);
			return isNaNByExt || isInfByExt;
		}

		/// <summary>
		/// Recognises the .NET hexadecimal standard format: X, x and X8 count as hex, while Xyz,
		/// N2, null and an empty string do not.
		/// </summary>
		private static bool IsHexFormat(string dotNetNumberFormat)
		{
			if (!string.IsNullOrEmpty(dotNetNumberFormat))
			{
				if (dotNetNumberFormat[0] == 'x' || dotNetNumberFormat[0] == 'X')
					return dotNetNumberFormat.Length == 1 || char.IsDigit(dotNetNumberFormat[1]);	// the pure 'x' or 'x' followed by a precision digit
			}
			return false;
		}

		/// <summary>
		/// Hex formatting needs integral values, so float and double are rounded to int and decimal
		/// to long first. Math.Round rounds halves to even, so 254.6 with X gives FF but 2.5 gives
		/// 2. Other types are passed to string.Format unchanged.
		/// </summary>
		private static string FormatIntValue(object value, string format)
		{
			switch (Type.GetTypeCode(value.GetType()))
			{
				case TypeCode.Single:
				case TypeCode.Double:
					value = (int)Math.Round(Convert.ToDouble(value)); break;
				case TypeCode.Decimal:
					value = (long)Math.Round((decimal)value); break;
			}
			return string.Format("{0:" + format + "}", value);
		}

		// note: <https://www.w3.org/TR/CSS21/text.html#propdef-text-align>
		private static HAlign ConvertHorizontalAlign(string align, string justify, object value)
		{
			// A missing alignment gives Excel's General alignment, and unknown keywords also fall
			// through to General. Matching is case-insensitive through ToUpperInvariant.
			if (string.IsNullOrEmpty(align))
				return HAlign.General;
			switch (align.ToUpperInvariant())
			{
				case "GENERAL":
					// GENERAL - default - depending on value it can be be aligned to the left or to the right
					if (!value.IsNumber() && !(value is System.DateTime))
						return HAlign.Left;
					// Numbers and DateTime values resolve to Right, e.g. 42 or a date, while a
					// string such as abc or a null value resolves to Left.
					return HAlign.Right;
				case "LEFT":
					return HAlign.Left;
				case "RIGHT":
					return HAlign.Right;
				case "CENTER":
					return HAlign.Center;
				// Justify becomes Distributed only when TextJustify is DistributeAllLines, in any
				// case; any other or missing justify gives Justify.
				case "JUSTIFY":
					// https://www.w3.org/TR/css-text-3/
					return "DistributeAllLines".Equals(justify ?? string.Empty, StringComparison.InvariantCultureIgnoreCase)
							? HAlign.Distributed
							: HAlign.Justify;
			}
			return HAlign.General;
		}

		/// <summary>
		/// Middle maps to Excel's Center; a missing or unknown value defaults to Top.
		/// </summary>
		private static VAlign ConvertVerticalAlign(string align)
		{
			if (string.IsNullOrEmpty(align))
				return VAlign.Top;
			switch (align.ToUpperInvariant())
			{
				case "TOP":
					return VAlign.Top;
				case "MIDDLE":
					return VAlign.Center;
				case "BOTTOM":
					return VAlign.Bottom;
			}
			return VAlign.Top;
		}

		/// <summary>
		/// Uses only the horizontal part of the nine check alignments; an unlisted value yields
		/// General.
		/// </summary>
		private static HAlign ConvertCheckBoxHorizontalAlign(PageReportModel.CheckAlignment checkAlignment)
		{
			switch (checkAlignment)
			{
				case PageReportModel.CheckAlignment.TopLeft:
				case PageReportModel.CheckAlignment.MiddleLeft:
				case PageReportModel.CheckAlignment.BottomLeft:
					return HAlign.Left;
				case PageReportModel.CheckAlignment.TopCenter:
				case PageReportModel.CheckAlignment.MiddleCenter:
				case PageReportModel.CheckAlignment.BottomCenter:
					return HAlign.Center;
				case PageReportModel.CheckAlignment.TopRight:
				case PageReportModel.CheckAlignment.MiddleRight:
				case PageReportModel.CheckAlignment.BottomRight:
					return HAlign.Right;
				default:
					return HAlign.General;
			}
		}

		/// <summary>
		/// Uses only the vertical part; an unlisted value yields Top, the same default as
		/// ConvertVerticalAlign.
		/// </summary>
		private static VAlign ConvertCheckBoxVerticalAlign(PageReportModel.CheckAlignment checkAlignment)
		{
			switch (checkAlignment)
			{
				case PageReportModel.CheckAlignment.TopLeft:
				case PageReportModel.CheckAlignment.TopCenter:
				case PageReportModel.CheckAlignment.TopRight:
					return VAlign.Top;
				case PageReportModel.CheckAlignment.MiddleLeft:
				case PageReportModel.CheckAlignment.MiddleCenter:
				case PageReportModel.CheckAlignment.MiddleRight:
					return VAlign.Center;
				case PageReportModel.CheckAlignment.BottomLeft:
				case PageReportModel.CheckAlignment.BottomCenter:
				case PageReportModel.CheckAlignment.BottomRight:
					return VAlign.Bottom;
			}
			return VAlign.Top;
		}

		/// <summary>
		/// Maps the style angle into Excel's rotation range of -90 to 90 degrees. The angle modulo
		/// 360 is truncated to a whole number, moved into -180 to 180 and then clamped. So 270
		/// becomes -90, 135 is clamped to 90, and -200 becomes 160 and then 90.
		/// </summary>
		private static short ConvertOrientation(IStyle style, bool invertAlignment)
		{
			if (style == null || style.Angle == 0.0f)
				return 0;
			short orientation = (short)(style.Angle % 360);
			if (orientation > 180)
				orientation -= 360;
			if (orientation < -180)
				orientation += 360;
			if (orientation < -90)
				orientation = -90;
			if (orientation > 90)
				orientation = 90;

			// With inverted alignment the sign flips, e.g. 30 becomes -30; the two vertical
			// extremes, 90 and -90, are kept.
			if (invertAlignment
				&& orientation != 90
				&& orientation != -90)
				orientation = (short)(0 - orientation);

			return orientation;
		}

		/// <summary>
		/// An extended style supplies a ready FontInfo; otherwise one is assembled from family,
		/// size in points, style, weight and decoration. Without a style the default font is used,
		/// and the color is converted with black as the fallback.
		/// </summary>
		private static FontData ConvertFont(IStyle style)
		{
			if (style == null)
				return FontData.Default;

			Drawing.FontInfo fontInfo;
			var styleEx = style as IStyleExtended;
			if (styleEx != null)
				fontInfo = styleEx.FontInfo;
			else
				fontInfo = new Drawing.FontInfo(style.FontFamily, (style.FontSize.ToPoints()), style.FontStyle, style.FontWeight, style.TextDecoration);

			return new FontData(fontInfo.Family,
								fontInfo.Size,

				// Attention: Excel support only 'bold' vs. 'non-bold'.
								fontInfo.Weight >= Drawing.FontWeight.Bold,		// 700+

				// Attention: Excel does NOT support 'lighter'
								fontInfo.Style == Drawing.FontStyle.Italic,		// 'oblique' will be handled as 'non-italic'
								(fontInfo.Decoration & Drawing.FontDecoration.Linethrough) != 0,	// StrikeOut
								(fontInfo.Decoration & Drawing.FontDecoration.Overline) != 0,		// Overline
								(fontInfo.Decoration & Drawing.FontDecoration.Underline) != 0,		// Underline
								style.Color.ToColor(Color.Black));
		}

		/// <summary>
		/// Resolves each side's color, width and style from its own value or the default border
		/// value. All three arrays are in left, top, right, bottom order. An extended style
		/// provides style values whose ToString is used, while a plain style uses its style
		/// strings.
		/// </summary>
		private static Borders ConvertBorders(IStyle style)
		{
			if (style == null)
				return Borders.Empty;

			// An empty side color falls back to the default border color.
			var leftColor = string.IsNullOrEmpty(style.LeftBorderColor) ? style.DefaultBorderColor : style.LeftBorderColor;
			var topColor = string.IsNullOrEmpty(style.TopBorderColor) ? style.DefaultBorderColor : style.TopBorderColor;
			var rightColor = string.IsNullOrEmpty(style.RightBorderColor) ? style.DefaultBorderColor : style.RightBorderColor;
			var bottomColor = string.IsNullOrEmpty(style.BottomBorderColor) ? style.DefaultBorderColor : style.BottomBorderColor;

			// Undefined side widths use the default width; all widths are converted to twips.
			var leftWidth = style.LeftBorderWidth.IsUndefined ? style.DefaultBorderWidth : style.LeftBorderWidth;
			var topWidth = style.TopBorderWidth.IsUndefined ? style.DefaultBorderWidth : style.TopBorderWidth;
			var rightWidth = style.RightBorderWidth.IsUndefined ? style.DefaultBorderWidth : style.RightBorderWidth;
			var bottomWidth = style.BottomBorderWidth.IsUndefined ? style.DefaultBorderWidth : style.BottomBorderWidth;

			var styleEx = style as IStyleExtended;
			if (styleEx != null)
			{
				// A null per-side style value counts as unset and takes the default style value.
				var leftStyleValue = styleEx.LeftBorderStyleValue ?? styleEx.DefaultBorderStyleValue;
				var topStyleValue = styleEx.TopBorderStyleValue ?? styleEx.DefaultBorderStyleValue;
				var rightStyleValue = styleEx.RightBorderStyleValue ?? styleEx.DefaultBorderStyleValue;
				var bottomStyleValue = styleEx.BottomBorderStyleValue ?? styleEx.DefaultBorderStyleValue;

				return new Borders(new[] {leftColor.ToColor(), topColor.ToColor(), rightColor.ToColor(), bottomColor.ToColor()},
								   new[] {leftStyleValue.ToString(), topStyleValue.ToString(), rightStyleValue.ToString(), bottomStyleValue.ToString()},
								   new[] {leftWidth.ToTwips(), topWidth.ToTwips(), rightWidth.ToTwips(), bottomWidth.ToTwips()});
			}

			// Here an empty side style and the exact lowercase string none both count as unset, so
			// such a side takes the default border style.
			var leftStyle = string.IsNullOrEmpty(style.LeftBorderStyle) || "none".Equals(style.LeftBorderStyle) ? style.DefaultBorderStyle : style.LeftBorderStyle;
			var topStyle = string.IsNullOrEmpty(style.TopBorderStyle) || "none".Equals(style.TopBorderStyle) ? style.DefaultBorderStyle : style.TopBorderStyle;
			var rightStyle = string.IsNullOrEmpty(style.RightBorderStyle) || "none".Equals(style.RightBorderStyle) ? style.DefaultBorderStyle : style.RightBorderStyle;
			var bottomStyle = string.IsNullOrEmpty(style.BottomBorderStyle) || "none".Equals(style.BottomBorderStyle) ? style.DefaultBorderStyle : style.BottomBorderStyle;

			return new Borders(new[] { leftColor.ToColor(), topColor.ToColor(), rightColor.ToColor(), bottomColor.ToColor() },
							   new[] { leftStyle, topStyle, rightStyle, bottomStyle },
							   new[] { leftWidth.ToTwips(), topWidth.ToTwips(), rightWidth.ToTwips(), bottomWidth.ToTwips() });
		}

		/// <summary>
		/// Writes image bytes into the cell together with a hash of the stream and its dimensions.
		/// The stream position is reset to 0 before each of the three reads, so each starts from
		/// the beginning wherever the previous one stopped. If the data or stream is missing, or
		/// the width or height is not positive, the cell is emptied instead.
		/// </summary>
		private static void SetImage(ICell cell, ImageInfo data, string hyperlink)
		{
			var hash = string.Empty;
			var dimensions = SizeF.Empty;
			// A NotSupportedException from hashing or measuring is swallowed, which leaves the
			// dimensions empty so the cell is emptied below.
			try
			{
				if (data != null && data.Stream != null)
				{
					data.Stream.Position = 0;
					hash = Rendering.Tools.HashCalculator.ComputeSimpleStringHash(data.Stream);

					data.Stream.Position = 0;
					dimensions = Rendering.Image.ImageHelper.GetDimensions(data.Stream);
				}
			}
			catch (NotSupportedException)		// e.g. image/tiff during tests
			{}

			if (dimensions.Width <= 0.0f
				|| dimensions.Height <= 0.0f
				|| data == null
				|| data.Stream == null)
			{
				cell.SetEmpty();
			}
			else
			{
				data.Stream.Position = 0;
				// The whole stream, sized by its Length, is copied into a byte array for the cell.
				var bytes = new byte[data.Stream.Length];
				data.Stream.Read(bytes, 0, bytes.Length);
				cell.SetImage(bytes, data.MimeType, hash, dimensions, hyperlink);
			}
		}

		/// <summary>
		/// Exports a matrix as one worksheet. The grid has column-grouping header rows above the
		/// body and row-grouping header columns left of it. The corner fills the top-left block,
		/// AddTablixHeaderCells places the headers, and each visible body cell comes from
		/// CellCollection through the visible-member index maps.
		/// </summary>
		public void VisitMatrix(IMatrix matrix, System.Threading.CancellationToken cancel = default)
		{
			// Items not targeted at export, and empty items that show a NoRows message, produce no
			// worksheet.
			if ((matrix.TargetDevice & PageReportModel.TargetDeviceKind.Export) == 0)
				return;
			if (matrix.NoRows && !string.IsNullOrEmpty(matrix.NoRowsMessage))
				return;

			// These maps list, in display order, the body cell index of each visible leaf member;
			// they drive both the sizes and the body cell lookup.
			var visibleRows = new List<int>();
			var visibleColumns = new List<int>();

			CollectMatrixVisibleMembers(matrix.RowMemberCollection, visibleRows);
			CollectMatrixVisibleMembers(matrix.ColumnMemberCollection, visibleColumns);

			var rowHeights = GetMatrixRowHeights(matrix, visibleRows).ToList();
			var columnWidths = GetMatrixColumnWidths(matrix, visibleColumns).ToList();

			// Grouping lengths come first and visible body sizes follow, all in twips. E.g. two
			// column groupings and three visible body rows give five row sizes.
			var rowSizes = matrix.ColumnGroupings.Select(x => x.Length.ToTwips()).Concat(rowHeights).ToList();
			var colSizes = matrix.RowGroupings.Select(x => x.Length.ToTwips()).Concat(columnWidths).ToList();

			if (rowSizes.Count == 0 || colSizes.Count == 0)
				return;

			var cellsMatrix = new MatrixCellDescriptor[rowSizes.Count, colSizes.Count];

			// The corner spans all header rows and columns, at least 1 each. E.g. two column
			// groupings and one row grouping give a 2 by 1 corner.
			cellsMatrix[0, 0] = new MatrixCellDescriptor()
			{
				RowSpan = Math.Max(matrix.ColumnGroupings.Count, 1),
				ColSpan = Math.Max(matrix.RowGroupings.Count, 1),
				Cell = matrix.Corner,
			};

			// Each grouping level starts at the first body position past the opposite headers. The
			// callbacks swap coordinates, so one routine fills both column headers, where level is
			// the row, and row headers, where level is the column.
			var rowHeaderLevel = matrix.RowGroupings.Count;
			var columnHeaderLevel = matrix.ColumnGroupings.Count;

			// taking into account childs
			AddTablixHeaderCells(Enumerable.Repeat(rowHeaderLevel, matrix.ColumnGroupings.Count).ToList(),
				matrix.ColumnMemberCollection,
				member => member.ColumnSpan,
				member => member.RowSpan,
				(level, index, cell, span, spanOrt) => { cellsMatrix[level, index] = new MatrixCellDescriptor() { RowSpan = spanOrt, ColSpan = span, Cell = cell }; });

			// For row headers the span comes from RowSpan and the orthogonal span from ColumnSpan,
			// and the callback writes at index, level so level becomes the column.
			AddTablixHeaderCells(Enumerable.Repeat(columnHeaderLevel, matrix.RowGroupings.Count).ToList(),
				matrix.RowMemberCollection,
				member => member.RowSpan,
				member => member.ColumnSpan,
				(level, index, cell, span, spanOrt) => { cellsMatrix[index, level] = new MatrixCellDescriptor() { RowSpan = span, ColSpan = spanOrt, Cell = cell }; });

			if (matrix.CellCollection != null)
			{
				columnHeaderLevel = matrix.ColumnGroupings.Count;
				rowHeaderLevel = matrix.RowGroupings.Count;

				for (int rw = 0; rw < rowHeights.Count; rw++)
				{
					for (int cw = 0; cw < columnWidths.Count; cw++)
					{
						// Body cells sit below the column headers and right of the row headers.
						// E.g. with 2 column groupings and 1 row grouping, body cell (0, 0) lands
						// at grid (2, 1).
						cellsMatrix[rw + columnHeaderLevel, cw + rowHeaderLevel] = new MatrixCellDescriptor
						{
							ColSpan = 1,
							RowSpan = 1,
							Cell = matrix.CellCollection[visibleRows[rw], visibleColumns[cw]].ReportItem,
						};
					}
				}
			}

			// Body cells are placed first, so the whole layout is mirrored with the widths.
			ProcessMatrixDirection(matrix, colSizes, cellsMatrix);

			// The sheet gets the full grid row count and the possibly mirrored widths; matrices
			// never freeze panes here.
			using (var worksheet = _workBook.AddWorkSheet(matrix.Name, cellsMatrix.GetLength(0), colSizes, 0, 0))
			{
				for (int x = 0; x < cellsMatrix.GetLength(0); x++)
				{
					// Once the workbook reports too many rows, the remaining rows are dropped.
					if (worksheet.OverflowRows)	// overflow
						break;

					// Rows inside the column-header band are flagged as header rows.
					using (var row = worksheet.AddRow(rowSizes[x], x < matrix.ColumnGroupings.Count))
					{
						// A cell spanning columns pushes the next cell's start past its span, so a
						// later descriptor never lands inside it. E.g. a cell at 0 with ColSpan 3
						// makes the next cell start at 3, even if its descriptor sits at 1.
						int lastDeterminedColumn = 0;
						for (var y = 0; y < cellsMatrix.GetLength(1); y++)
						{
							var descriptor = cellsMatrix[x, y];
							if (descriptor.Cell != null)
							{
								ExportCell(row, colSizes[y], rowSizes[x], Math.Max(y, lastDeterminedColumn),
									descriptor.RowSpan, descriptor.ColSpan, descriptor.Cell, cancel);

								lastDeterminedColumn = (Math.Max(y, lastDeterminedColumn)) + descriptor.ColSpan;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Collects visible members depth-first; a hidden member is skipped together with its whole
		/// subtree.
		/// </summary>
		private static void CollectMatrixVisibleMembers(IEnumerable<IMatrixMember> members, IList<int> map)
		{
			if (members == null)
				return;

			foreach (var matrixMember in members.Where(m => !m.Hidden))
			{
				CollectMatrixVisibleMembers(matrixMember, map);
			}
		}

		/// <summary>
		/// A member adds its own MemberCellIndex only when no descendant added one. So only leaves,
		/// or members whose children are all hidden, appear in the map.
		/// </summary>
		private static void CollectMatrixVisibleMembers(IMatrixMember member, IList<int> map)
		{
			var containerIndex = map.Count;
			CollectMatrixVisibleMembers(member.Children, map);

			// If we didn't go any deeper in the hierarchy, then member has its own cell.
			if (map.Count == containerIndex)
				map.Add(member.MemberCellIndex);
		}

		/// <summary>
		/// Indexes wrap with the modulo, so an index beyond CellWidths reuses a width; e.g. index 5
		/// with 2 widths uses width 1.
		/// </summary>
		private static IEnumerable<float> GetMatrixColumnWidths(
			IMatrix matrix,
			IList<int> visibleColumns)
		{
			return visibleColumns
				.Select(colId => colId % matrix.CellWidths.Count)
				.Select(colId => matrix.CellWidths[colId].ToTwips());
		}

		/// <summary>
		/// Heights wrap the same way: with 3 heights, index 4 uses height 1.
		/// </summary>
		private static IEnumerable<float> GetMatrixRowHeights(IMatrix matrix, IList<int> visibleRow)
		{
			return visibleRow
				.Select(rowId => rowId % matrix.CellHeights.Count)
				.Select(rowId => matrix.CellHeights[rowId].ToTwips());
		}

		/// <summary>
		/// Places the header cells of one hierarchy recursively. levelCellsIndexes holds, per
		/// grouping level, the next free position along the header direction. Each member goes to
		/// its level's position with a span equal to the larger of its own span and the sum of its
		/// visible leaves. Returns whether any visible member at this depth has a report item.
		/// </summary>
		private static bool AddTablixHeaderCells(
			List<int> levelCellsIndexes,
			IEnumerable<IMatrixMember> members,
			Func<IMatrixMember, int> getSpan,
			Func<IMatrixMember, int> getOrtSpan,
			Action<int, int, IReportItem, int, int> setCell)
		{
			bool bDataCells = false;

			foreach (var member in members.Where(m => !m.Hidden))
			{
				bDataCells = bDataCells || member.ReportItem != null;

				// GroupingIndex must be a valid index into levelCellsIndexes, that is, below the
				// number of groupings.
				var level = member.GroupingIndex;
				var index = levelCellsIndexes[level];
				var span = Math.Max(1, getSpan(member));
				// E.g. a member with span 1 whose two visible leaf children span 1 each takes span
				// 2.
				if (member.Children != null && member.Children.Count > 0)
					span = Math.Max(span, CalcMatrixSpan(member, getSpan));

				int spanOrt;
				// A leaf spans across all deeper levels down to the last grouping; e.g. a leaf at
				// level 0 of 3 levels gets an orthogonal span of 3.
				if (member.Children == null || member.Children.Count == 0)
				{
					spanOrt = levelCellsIndexes.Count - level;
					var pMember = member;
					while(pMember.Children != null && pMember.Children.Count > 0)
					{
						pMember = pMember.Children.First();
						--spanOrt;
					}
					// The deeper levels this leaf covers are advanced by its span, so later
					// members at those levels start after it.
					if (spanOrt > 1)
					{
						// Update subsequent level start with proper index (index += span)
						for (int childIndex = 1; childIndex < spanOrt; childIndex++)
						{
							levelCellsIndexes[level + childIndex] += span;
						}
					}
				}
				else
				{
					// A parent spans the levels between itself and its first child, e.g. 1 when
					// the child sits on the next level.
					spanOrt = member.Children.First().GroupingIndex - member.GroupingIndex;
				}

				// When no child at the next depth has a report item, a parent with its own item
				// uses its declared orthogonal span instead.
				if (member.Children != null && !AddTablixHeaderCells(levelCellsIndexes, member.Children, getSpan, getOrtSpan, setCell))
				{
					if(member.ReportItem != null && member.Children != null && member.Children.Count > 0)
						spanOrt = getOrtSpan(member);
				}

				// The orthogonal span is at least 1.
				setCell(level, index, member.ReportItem, span, Math.Max(1,spanOrt));

				index += span;
				// This level and every deeper one move at least to the end of this member, so
				// later siblings and their children never overlap it.
				for (int i = level; i < levelCellsIndexes.Count; i++)
					levelCellsIndexes[i] = Math.Max(levelCellsIndexes[i], index);
			}

			return bDataCells;
		}

		/// <summary>
		/// Sums the spans of the visible leaves below a member, where a leaf counts its own span,
		/// at least 1. E.g. leaves with spans 1 and 2 give 3, and a parent whose children are all
		/// hidden gives 0.
		/// </summary>
		private static int CalcMatrixSpan(
			IMatrixMember member,
			Func<IMatrixMember, int> getSpan)
		{
			int span = 0;
			if (member.Children != null && member.Children.Count > 0)
			{
				span += member.Children
					.Where(m => !m.Hidden)
					.Sum(child => CalcMatrixSpan(child, getSpan));
			}
			else
			{
				return Math.Max(1, getSpan(member));
			}

			return span;
		}

		/// <summary>
		/// For non-LTR layouts, mirrors each grid row and the column widths. A cell at column j
		/// spanning s columns moves to x - j - s. E.g. in 5 columns a cell at 1 with span 2 moves
		/// to 2, covering 2 and 3, the mirror of 1 and 2.
		/// </summary>
		private static void ProcessMatrixDirection(IMatrix tablix, List<float> columnWidths, MatrixCellDescriptor[,] input)
		{
			if (tablix.LayoutDirection == PageReportModel.LayoutDirection.LTR)
				return;

			columnWidths.Reverse();

			int x = input.GetLength(1);
			// One buffer row is reused and cleared for each grid row, so cells from the previous
			// row never carry over.
			var row = new MatrixCellDescriptor[x];
			for (int i = 0; i < input.GetLength(0); i++)
			{
				// A cell spanning columns starts at the mirror of its last column.
				Array.Clear(row, 0, x);
				// The start is clamped at 0, so a span wider than the columns left still stays in
				// range.
				for (int j = 0; j < x; j++)
					if (input[i, j].Cell != null)
						row[Math.Max(0, x - j - Math.Max(1, input[i, j].ColSpan))] = input[i, j];
				for (int j = 0; j < x; j++)
					input[i, j] = row[j];
			}
		}

		/// <summary>
		/// Exports a table as one worksheet. Rows are the header rows, then group or detail rows,
		/// then the footer, and columns are the visible table columns. GetTableMatrix places the
		/// cells into a grid and removes hidden rows and columns. Frozen rows and columns are
		/// passed on when the table implements IFrozen.
		/// </summary>
		public void VisitTable(ITable table, System.Threading.CancellationToken cancel = default)
		{
			if ((table.TargetDevice & PageReportModel.TargetDeviceKind.Export) == 0)
				return;
			if (table.NoRows && !string.IsNullOrEmpty(table.NoRowsMessage))
				return;

			// Union drops duplicate row objects, keeping the first occurrence.
			var rowDescriptors = GetTableRows(table).ToList();

			var colDescriptors = table.Columns
									  .Where(c => !c.Hidden)
									  .Select(c => c.Width.ToTwips())
									  .ToList();

			if (rowDescriptors.Count == 0 || colDescriptors.Count == 0)
				return;

			int hiddenRows;
			// hiddenRows lets the sheet's declared row count match the rows actually written,
			// since hidden grid rows are skipped below.
			var cellMatrix = GetTableMatrix(rowDescriptors, table, out hiddenRows);

			int frozenRowCount = 0;
			int frozenColumnCount = 0;

			var frozenReportItem = table as IFrozen;
			if (frozenReportItem != null)
			{
				frozenRowCount = frozenReportItem.FrozenRows;
				frozenColumnCount = frozenReportItem.FrozenColumns;
			}

			using (var worksheet = _workBook.AddWorkSheet(table.Name, cellMatrix.GetLength(0) - hiddenRows, colDescriptors,
				frozenRowCount, frozenColumnCount))
			{
				for (int r = 0; r < cellMatrix.GetLength(0); r++)
				{
					if (worksheet.OverflowRows)	// overflow
						break;

					var rowDescriptor = rowDescriptors[r];
					// Hidden rows are skipped here; HideTableRowInMatrix has already removed or
					// moved their cells.
					if (rowDescriptor.Hidden)
						continue;

					// Counts the hidden columns passed so far in this row, so grid column c maps
					// to sheet column c minus that count. E.g. with column 1 hidden, grid column 3
					// is written to sheet column 2.
					var hiddenColumns = 0;
					var height = rowDescriptor.Height.ToTwips();
					// Rows with an index below the header row count are flagged as header rows.
					using (var row = worksheet.AddRow(height, r < ((IItemCollection<ITableRow>)table.Header).Count))
					{
						for (int c = 0; c < cellMatrix.GetLength(1); c++)
						{
							// The grid has exactly table.Columns.Count columns, as
							// GetTableBinaryMatrix builds it, so c indexes the table's columns
							// directly.
							if (table.Columns[c].Hidden)
							{
								hiddenColumns++;
								continue;
							}

							var cellDescriptor = cellMatrix[r, c];
							if (cellDescriptor.Cell == null)
								continue;

							// Each table cell must hold exactly one report item, since Single
							// throws otherwise.
							var reportItem = cellDescriptor.Cell.ReportItems.Single();
							// An adjusted span left by hiding takes precedence; 0 means none was
							// set, and the cell's own span is used.
							var rowSpan = cellDescriptor.ActualRowSpan != 0 ? cellDescriptor.ActualRowSpan : cellDescriptor.Cell.RowSpan;
							var colSpan = cellDescriptor.ActualColSpan != 0 ? cellDescriptor.ActualColSpan : cellDescriptor.Cell.ColSpan;

							ExportCell(row, colDescriptors[c - hiddenColumns], height, c - hiddenColumns,
								rowSpan, colSpan, reportItem, cancel);
						}
					}
				}
			}
		}

		/// <summary>
		/// Header rows come first, then visible groups recursively or, when there are no groups,
		/// every detail row, then the footer.
		/// </summary>
		private static IEnumerable<ITableRow> GetTableRows(ITable table)
		{
			return table.Header
				.Union(table.TableGroups.Any()
						? table.TableGroups.Where(g => !g.Hidden).SelectMany(GetTableRows)
						: table.Details.SelectMany(d => d.Rows))
				.Union(table.Footer);
		}

		/// <summary>
		/// Same order within a group: its header, then visible subgroups or details, then its
		/// footer.
		/// </summary>
		private static IEnumerable<ITableRow> GetTableRows(ITableGroup group)
		{
			return group.Header
				.Union(group.SubGroups.Any()
						? group.SubGroups.Where(g => !g.Hidden).SelectMany(GetTableRows)
						: group.Details.SelectMany(d => d.Rows))
				.Union(group.Footer);
		}

		/// <summary>
		/// First marks the slots covered by spans with GetTableBinaryMatrix, then deals each row's
		/// cells in order into that row's unmarked slots. E.g. if column 0 of row 2 is covered by a
		/// row span from above, row 2's first cell goes to column 1. Hidden rows and then hidden
		/// columns are removed afterwards.
		/// </summary>
		private static TableCellDescriptor[,] GetTableMatrix(
			IList<ITableRow> rowDescriptors, ITable table,
			out int hiddenRows)
		{
			var binaryMatrix = GetTableBinaryMatrix(rowDescriptors, table.Columns.Count);
			var matrix = new TableCellDescriptor[binaryMatrix.GetLength(0), binaryMatrix.GetLength(1)];

			for (int row = 0; row < binaryMatrix.GetLength(0); row++)
			{
				var cells = rowDescriptors[row].Cells.ToArray();
				// Rows with no cells stay entirely empty in the grid.
				if (cells.Length < 1)
					continue;

				var cellDescriptorIndex = 0;
				for (int col = 0; col < binaryMatrix.GetLength(1); col++)
				{
					// Once all of this row's cells are placed, the remaining slots stay empty.
					if (cells.Length <= cellDescriptorIndex)
						break;
					if (binaryMatrix[row, col] != 0)
						continue;

					matrix[row, col] = new TableCellDescriptor()
					{
						ActualRowSpan = 0,
						ActualColSpan = 0,
						Cell = cells[cellDescriptorIndex],
					};
					cellDescriptorIndex++;
				}
			}

			// Transform matrix and count hidden rows during this process
			hiddenRows = 0;
			// Hidden rows are handled in ascending order, each cleared in place, so grid indexes
			// never shift.
			if (rowDescriptors.Any(r => r.Hidden))
			{
				foreach (var indexedRow in rowDescriptors.AsIndexed().Where(r => r.Item.Hidden))
				{
					hiddenRows++;

					HideTableRowInMatrix(indexedRow.Index, matrix);
				}
			}
			// Columns are handled after rows, so column hiding sees the spans already reduced by
			// row hiding.
			if (table.Columns.Any(c => c.Hidden))
			{
				foreach (var indexedColumn in table.Columns.AsIndexed().Where(c => c.Item.Hidden))
				{
					HideTableColInMatrix(indexedColumn.Index, matrix);
				}
			}

			return matrix;
		}

		/// <summary>
		/// Removes one row's content from the grid without deleting the row. For each column, the
		/// nearest cell above has its row span shrunk by 1 if that span reaches into the hidden
		/// row. A cell starting in the hidden row that spans further moves down one row with one
		/// less span, and the hidden slot is cleared.
		/// </summary>
		private static void HideTableRowInMatrix(int hiddenRowIndex, TableCellDescriptor[,] input)
		{
			int nextRowIndex = hiddenRowIndex + 1;
			for (int i = 0; i < input.GetLength(1); i++)
			{
				int controlCellRow = -1;
				TableCellDescriptor controlCell;

				// Manually searching parent cell for hiddenRowIndex
				for (int j = hiddenRowIndex - 1; j >= 0; j--)
				{
					var cell = input[j, i];
					if (cell.Cell != null)
					{
						var rowSpann = cell.ActualRowSpan != 0 ? cell.ActualRowSpan : cell.Cell.RowSpan;
						// Only the nearest cell above is checked. E.g. a cell at row 1 with span 2
						// covers rows 1 and 2, so for hidden row 3 the search stops without a
						// parent.
						if (rowSpann + j <= hiddenRowIndex)
							break;

						controlCellRow = j;
						break;
					}
				}
				// A default descriptor stands for no parent, and its null Cell skips the shrink
				// below.
				controlCell = controlCellRow < 0
					? new TableCellDescriptor()
					: input[controlCellRow, i];

				// Decrease rowspan for parent
				if (controlCell.Cell != null)
				{
					var rowSpan = controlCell.ActualRowSpan != 0 ? controlCell.ActualRowSpan : controlCell.Cell.RowSpan;
					input[controlCellRow, i] = new TableCellDescriptor()
					{
						ActualRowSpan = rowSpan - 1,
						ActualColSpan = controlCell.ActualColSpan,
						Cell = controlCell.Cell,
					};
				}

				// Add new parent candidate on the next row
				if (nextRowIndex < input.GetLength(0))
				{
					var nextCell = input[nextRowIndex, i];
					var hiddenCell = input[hiddenRowIndex, i];
					// The move happens only when the next row's slot is free. E.g. a cell at
					// hidden row 2 with span 3 becomes a cell at row 3 with span 2.
					if (nextCell.Cell == null && hiddenCell.Cell != null)
					{
						var rowSpan = hiddenCell.ActualRowSpan != 0 ? hiddenCell.ActualRowSpan : hiddenCell.Cell.RowSpan;
						if (rowSpan > 1)
						{
							input[nextRowIndex, i] = new TableCellDescriptor()
							{
								ActualRowSpan = rowSpan - 1,
								ActualColSpan = controlCell.ActualColSpan,
								Cell = hiddenCell.Cell,
							};
						}
					}
				}

				// The hidden slot is emptied whether or not anything was moved.
				input[hiddenRowIndex, i] = new TableCellDescriptor();
			}
		}

		/// <summary>
		/// Does the same as HideTableRowInMatrix along columns. A cell to the left spanning into
		/// the hidden column loses one column of span. A cell starting in the hidden column that
		/// spans further moves one column right with one less span, and the hidden slot is cleared.
		/// </summary>
		private static void HideTableColInMatrix(int hiddenColIndex, TableCellDescriptor[,] input)
		{
			int nextColIndex = hiddenColIndex + 1;
			for (int i = 0; i < input.GetLength(0); i++)
			{
				int controlCellCol = -1;
				TableCellDescriptor controlCell;

				// Manually searching parent cell for hiddenColIndex
				for (int j = hiddenColIndex - 1; j >= 0; j--)
				{
					var cell = input[i, j];
					if (cell.Cell != null)
					{
						var colSpann = cell.ActualColSpan != 0 ? cell.ActualColSpan : cell.Cell.ColSpan;
						// E.g. a cell at column 0 with span 3 covers columns 0 to 2, so for hidden
						// column 1 it becomes the parent and its span drops to 2.
						if (colSpann + j <= hiddenColIndex)
							break;

						controlCellCol = j;
						break;
					}
				}
				controlCell = controlCellCol < 0
					? new TableCellDescriptor()
					: input[i, controlCellCol];

				// Decrease colspan for parent
				if (controlCell.Cell != null)
				{
					var colSpan = controlCell.ActualColSpan != 0 ? controlCell.ActualColSpan : controlCell.Cell.ColSpan;
					input[i, controlCellCol] = new TableCellDescriptor()
					{
						ActualRowSpan = controlCell.ActualRowSpan,
						ActualColSpan = colSpan - 1,
						Cell = controlCell.Cell,
					};
				}

				// Add new parent candidate on the next col
				if (nextColIndex < input.GetLength(1))
				{
					var nextCell = input[i, nextColIndex];
					var hiddenCell = input[i, hiddenColIndex];
					if (nextCell.Cell == null && hiddenCell.Cell != null)
					{
						var colSpan = hiddenCell.ActualColSpan != 0 ? hiddenCell.ActualColSpan : hiddenCell.Cell.ColSpan;
						if (colSpan > 1)
						{
							input[i, nextColIndex] = new TableCellDescriptor()
							{
								ActualRowSpan = controlCell.ActualRowSpan,
								ActualColSpan = colSpan - 1,
								Cell = hiddenCell.Cell,
							};
						}
					}
				}

				// The slot is cleared after any move, so nothing remains in the hidden column.
				input[i, hiddenColIndex] = new TableCellDescriptor();
			}
		}

		/// <summary>
		/// Builds a row-by-column map where 1 marks a slot covered by another cell's span and 0
		/// marks a slot where a cell starts or nothing is. Each row's cells are walked in order. A
		/// cell's physical column is its logical position pushed right by covered slots before it,
		/// and every slot its spans cover beyond its own is marked.
		/// </summary>
		private static byte[,] GetTableBinaryMatrix(IList<ITableRow> rows, int tableColumnsCount)
		{
			var spanMatrix = rows
					.Select(row => row.Cells.Select(c => new Tuple<int, int>(c.RowSpan, c.ColSpan)).ToArray())
					.ToArray();

			var binaryMatrix = new byte[rows.Count, tableColumnsCount];

			// Resolving matrix for it's rowspans and colspans...
			for (int row = 0; row < spanMatrix.Length; row++)
			{
				for (int col = 0; col < spanMatrix[row].Length; col++)
				{
					// NOTE: col is an rows logical index with all removed colspans out.
					// In the code below we need a physical column index, which points to the
					// binary matrix, we have to look for it.
					int currentCol = col;
					// Each covered slot found extends the scan by one. E.g. with column 0 covered,
					// logical cell 0 lands on column 1 and logical cell 1 on column 2.
					for (int x = 0; x <= currentCol; x++)
					{
						if (binaryMatrix[row, x] > 0)
							currentCol++;
					}

					int currentRow = row;
					while (binaryMatrix[currentRow, currentCol] > 0)
						currentRow++;

					var rowSpan = spanMatrix[row][col].Item1;
					var colSpan = spanMatrix[row][col].Item2;
					// A cell with both spans marks the whole block; e.g. a 2 by 2 cell at (0, 0)
					// marks (1, 0), (0, 1) and (1, 1).
					if (rowSpan > 1 && colSpan > 1)
					{
						for (int r = 1; r < rowSpan; r++)
						{
							binaryMatrix[currentRow + r, currentCol] = 1;
							for (int c = 1; c < colSpan; c++)
							{
								binaryMatrix[row, currentCol + c] = 1;
								binaryMatrix[currentRow + r, currentCol + c] = 1;
							}
						}
					}
					else
					{
						// A single-direction span marks only that line; e.g. row span 3 at (0, 2)
						// marks (1, 2) and (2, 2).
						if (rowSpan > 1)
						{
							for (int r = 1; r < rowSpan; r++)
							{
								binaryMatrix[currentRow + r, currentCol] = 1;
							}
						}
						if (colSpan > 1)
						{
							for (int c = 1; c < colSpan; c++)
							{
								binaryMatrix[currentRow, currentCol + c] = 1;
							}
						}
					}
				}
			}

			return binaryMatrix;
		}

		/// <summary>
		/// Exports a tablix as one worksheet, with the grid built by CreateCellMatrix. Rows are the
		/// column-hierarchy level sizes followed by the visible body row heights. Columns are the
		/// row-hierarchy level sizes followed by the visible body column widths. Frozen rows and
		/// columns come from IFrozen when implemented, and writing follows the same
		/// column-advancing rule as VisitMatrix.
		/// </summary>
		public void VisitTablix(ITablix tablix, System.Threading.CancellationToken cancel = default)
		{
			if ((tablix.TargetDevice & PageReportModel.TargetDeviceKind.Export) == 0)
				return;
			if (tablix.NoRows && !string.IsNullOrEmpty(tablix.NoRowsMessage))
				return;

			var idxVisibleRows = new List<int>();
			var idxVisibleCols = new List<int>();

			// A fresh set for each hierarchy keeps any body index from being listed twice within
			// that hierarchy.
			CollectTablixVisibleMembers(tablix.RowHierarchy.MemberCollection, idxVisibleRows, new HashSet<int>());
			CollectTablixVisibleMembers(tablix.ColumnHierarchy.MemberCollection, idxVisibleCols, new HashSet<int>());

			var rowSizes = GetTablixRowHeights(tablix, idxVisibleRows).ToList();
			var colSizes = GetTablixColumnWidths(tablix, idxVisibleCols).ToList();

			if (rowSizes.Count == 0 || colSizes.Count == 0)
				return;

			// colSizes is passed in so CreateCellMatrix can reorder it together with the grid
			// columns; the reordered list is what the sheet then receives.
			var input = CreateCellMatrix(tablix, idxVisibleRows, idxVisibleCols, colSizes, rowSizes.Count);

			int frozenRowCount = 0;
			int frozenColumnCount = 0;

			var frozenReportItem = tablix as IFrozen;
			if (frozenReportItem != null)
			{
				frozenRowCount = frozenReportItem.FrozenRows;
				frozenColumnCount = frozenReportItem.FrozenColumns;
			}

			using (var worksheet = _workBook.AddWorkSheet(tablix.Name, input.GetLength(0), colSizes, frozenRowCount, frozenColumnCount))
			{
				for (int x = 0; x < input.GetLength(0); x++)
				{
					if (worksheet.OverflowRows)	// overflow
						break;

					// Rows within the column-hierarchy levels are flagged as header rows.
					using (var row = worksheet.AddRow(rowSizes[x], x < tablix.ColumnHierarchy.LevelSizes.Count))
					{
						int lastDeterminedColumn = 0;
						for (var y = 0; y < input.GetLength(1); y++)
						{
							var descriptor = input[x, y];

							if (descriptor.Cell != null)
							{
								ExportCell(row, colSizes[y], rowSizes[x], Math.Max(y, lastDeterminedColumn),
									descriptor.RowSpan, descriptor.ColSpan, descriptor.Cell, cancel);

								lastDeterminedColumn = (Math.Max(y, lastDeterminedColumn)) + descriptor.ColSpan;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Fills the grid in a fixed order: corner and body, then row and column headers, then the
		/// groups-before-row-headers move, then right-to-left mirroring. The last two steps reorder
		/// both the grid and columnWidths, so they must run after all cells are placed, and the
		/// caller must use the updated widths.
		/// </summary>
		internal static TablixCellDescriptor[,] CreateCellMatrix(ITablix tablix, List<int> visibleRows,
			List<int> visibleColumns, List<float> columnWidths, int rowCount)
		{
			var input = new TablixCellDescriptor[rowCount, columnWidths.Count];

			FillTablixCorner(tablix, input);
			FillTablixBody(tablix, visibleRows, visibleColumns, input);
			ProcessTablixRows(tablix.RowHierarchy.MemberCollection.Where(tm => !tm.Hidden), tablix.ColumnHierarchy.LevelSizes.Count, 0, input);
			ProcessTablixColumns(tablix.ColumnHierarchy.MemberCollection.Where(tm => !tm.Hidden), 0, tablix.RowHierarchy.LevelSizes.Count, input);
			ProcessGroupsBeforeRow(tablix, columnWidths, input);
			ProcessTablixDirection(tablix, columnWidths, input);

			return input;
		}

		/// <summary>
		/// Adds visible body indexes depth-first, children before their parent. Index -1 means no
		/// body cell, and indexes already in the cache are skipped, so a parent sharing an index
		/// with a child adds nothing.
		/// </summary>
		private static void CollectTablixVisibleMembers(IEnumerable<ITablixMember> members, IList<int> map, HashSet<int> cache)
		{
			if (members == null)
				return;

			foreach (var member in members.Where(m => !m.Hidden))
			{
				CollectTablixVisibleMembers(member.Children, map, cache);

				var memberCellIndex = member.MemberCellIndex;
				if (memberCellIndex == -1 || cache.Contains(memberCellIndex))
					continue;

				map.Add(memberCellIndex);
				cache.Add(memberCellIndex);
			}
		}

		private static IEnumerable<float> GetTablixColumnWidths(ITablix tablix, IList<int> visibleColumns)
		{
			// Level sizes are cast to float as they are, while body widths are converted with
			// ToTwips.
			return tablix.RowHierarchy.LevelSizes.Select(s => (float)s)
				.Concat(visibleColumns.Select(i => tablix.Body.ColumnCollection[i])
									   .Select(column => column.Width.ToTwips()));
		}

		private static IEnumerable<float> GetTablixRowHeights(ITablix tablix, IList<int> visibleRows)
		{
			return tablix.ColumnHierarchy.LevelSizes.Select(s => (float)s)
				.Concat(visibleRows.Select(i => tablix.Body.RowCollection[i])
								   .Select(row => row.Height.ToTwips()));
		}

		/// <summary>
		/// Copies corner cells to their own row and cell positions; cells with no contents leave
		/// their slot unset.
		/// </summary>
		private static void FillTablixCorner(ITablix tablix, TablixCellDescriptor[,] input)
		{
			var tablixCorner = tablix.Corner;
			if (tablixCorner == null)
				return;

			for (var rowIndex = 0; rowIndex < tablixCorner.RowCollection.Count; rowIndex++)
			{
				var tablixCornerRow = tablixCorner.RowCollection[rowIndex];
				for (var cellIndex = 0; cellIndex < tablixCornerRow.CellCollection.Count; cellIndex++)
				{
					var tablixCornerCell = tablixCornerRow.CellCollection[cellIndex];
					if (tablixCornerCell.CellContents == null)
						continue;

					input[rowIndex, cellIndex] = new TablixCellDescriptor()
					{
						RowSpan = tablixCornerCell.CellContents.RowSpan,
						ColSpan = tablixCornerCell.CellContents.ColSpan,
						Cell = tablixCornerCell.CellContents.ReportItem,
					};
				}
			}
		}

		private static void FillTablixBody(ITablix tablix, IList<int> visibleRows, IList<int> visibleColumns, TablixCellDescriptor[,] input)
		{
			if (tablix.Body == null)
				return;

			for (var visibleRowIndex = 0; visibleRowIndex < visibleRows.Count; visibleRowIndex++)
			{
				var tablixRow = tablix.Body.RowCollection[visibleRows[visibleRowIndex]];
				// Body rows start after the column-hierarchy levels, and body columns after the
				// row-hierarchy levels.
				int rowIndex = visibleRowIndex + tablix.ColumnHierarchy.LevelSizes.Count;

				for (var visibleCellIndex = 0; visibleCellIndex < visibleColumns.Count; visibleCellIndex++)
				{
					int cellIndex = visibleCellIndex + tablix.RowHierarchy.LevelSizes.Count;

					var tablixCell = tablixRow.Cells[visibleColumns[visibleCellIndex]];
					if (tablixCell.CellContents == null)
						continue;

					input[rowIndex, cellIndex] = new TablixCellDescriptor()
					{
						RowSpan = tablixCell.CellContents.RowSpan,
						ColSpan = tablixCell.CellContents.ColSpan,
						Cell = tablixCell.CellContents.ReportItem,
					};
				}
			}
		}

		/// <summary>
		/// Places the row-hierarchy headers: row is the current member's grid row, level its header
		/// column. A collection member gives its children the same position; otherwise children
		/// move one column right when the member has a header. After each member, row advances by
		/// its leaf count, so two visible leaves move the next sibling down two rows.
		/// </summary>
		private static void ProcessTablixRows(IEnumerable<ITablixMember> collection, int row, int level, TablixCellDescriptor[,] input)
		{
			foreach (var tm in collection)
			{
				if (tm.Hidden)
					continue;

				// For row headers the column span is the header's SpanCount and the row span is
				// the member's leaf count.
				ProcessTablixMember(tm, row, level, input, member => member.TablixHeader.SpanCount, GetTablixRowSpan);

				if (tm.IsCollection)
				{
					ProcessTablixRows(tm.Children, row, level, input);
				}
				else
				{
					ProcessTablixRows(tm.Children, row, level + (tm.TablixHeader == null ? 0 : 1), input);
				}

				row += GetTablixRowSpan(tm);
			}
		}

		/// <summary>
		/// Does the same for the column hierarchy: row is the header row, level the grid column.
		/// Children of a non-collection member start below its header by SpanCount rows, and after
		/// each member the column advances by its leaf count.
		/// </summary>
		private static void ProcessTablixColumns(IEnumerable<ITablixMember> collection, int row, int level, TablixCellDescriptor[,] input)
		{
			foreach (var tm in collection)
			{
				if (tm.Hidden)
					continue;

				ProcessTablixMember(tm, row, level, input, GetTablixRowSpan, member => member.TablixHeader.SpanCount);

				if (tm.IsCollection)
				{
					ProcessTablixColumns(tm.Children, row, level, input);
				}
				else
				{
					ProcessTablixColumns(tm.Children, row + (tm.TablixHeader?.SpanCount ?? 0), level, input);
				}

				level += GetTablixRowSpan(tm);
			}
		}

		/// <summary>
		/// Writes one header cell at row, level only when the member has header contents; the two
		/// span functions decide whether SpanCount or the leaf count goes to rows or to columns.
		/// </summary>
		private static void ProcessTablixMember(ITablixMember tm, int row, int level, TablixCellDescriptor[,] input,
			Func<ITablixMember, int> columnSpanFunc, Func<ITablixMember, int> rowSpanFunc)
		{
			if (tm.TablixHeader == null || tm.TablixHeader.CellContents == null)
				return;

			input[row, level] = new TablixCellDescriptor()
			{
				RowSpan = rowSpanFunc.Invoke(tm),
				ColSpan = columnSpanFunc.Invoke(tm),
				Cell = tm.TablixHeader.CellContents.ReportItem,
			};
		}

		/// <summary>
		/// Counts the visible leaves below a member, used as the header span along the hierarchy. A
		/// hidden member, or a childless member without a body cell, counts 0, and a visible leaf
		/// counts 1. E.g. two visible leaves and one hidden leaf give 2.
		/// </summary>
		private static int GetTablixRowSpan(ITablixMember tm)
		{
			if (tm.MemberCellIndex == -1 && tm.Children.Count == 0)
				return 0;
			if (tm.Hidden)
				return 0;

			return tm.Children.Count == 0 ? 1 : tm.Children.Sum(GetTablixRowSpan);
		}

		/// <summary>
		/// Moves the first GroupsBeforeRowHeaders body columns in front of the row headers, in both
		/// the widths and the grid. E.g. with header columns H0 H1 and position 1, H0 H1 B0 B1
		/// becomes B0 H0 H1 B1. It does nothing when the count is zero or the first column member
		/// is static.
		/// </summary>
		private static void ProcessGroupsBeforeRow(ITablix tablix, List<float> columnWidths, TablixCellDescriptor[,] input)
		{
			if (tablix.GroupsBeforeRowHeaders == 0)
				return;

			var firstLevelMember = tablix.ColumnHierarchy.MemberCollection.FirstOrDefault();
			if (firstLevelMember != null && firstLevelMember.IsStatic)
				return;

			var rowHeaderCount = tablix.RowHierarchy.LevelSizes.Count;
			var position = tablix.GroupsBeforeRowHeaders;
			// The position is capped at the number of body columns, so the move stays inside the
			// grid.
			if (position > input.GetLength(1) - tablix.RowHierarchy.LevelSizes.Count)
				position = input.GetLength(1) - rowHeaderCount;

			// change width of columns
			var tmp = columnWidths.Skip(rowHeaderCount).Take(position)
				.Concat(columnWidths.Take(rowHeaderCount))
				.Concat(columnWidths.Skip(rowHeaderCount).Skip(position)
								.Take(columnWidths.Count - (rowHeaderCount + position)))
				.ToList();
			columnWidths.Clear();
			columnWidths.AddRange(tmp);

			// Change data and members columns.
			TablixCellDescriptor[] temp = new TablixCellDescriptor[rowHeaderCount + position];
			// For each grid row, the first header-plus-position slots are copied to the buffer and
			// written back with the body part first; later columns are untouched.
			for (int i = 0; i < input.GetLength(0); i++)
			{
				for (int j = 0; j < temp.Length; j++)
				{
					temp[j] = input[i, j];
				}
				for (int j = 0; j < position; j++)
				{
					input[i, j] = temp[rowHeaderCount + j];
				}
				for (int j = 0; j < rowHeaderCount; j++)
				{
					input[i, position + j] = temp[j];
				}
			}
		}

		/// <summary>
		/// Applies the same mirroring as ProcessMatrixDirection to any non-LTR tablix; it runs
		/// last, after the groups have been moved.
		/// </summary>
		private static void ProcessTablixDirection(ITablix tablix, List<float> columnWidths, TablixCellDescriptor[,] input)
		{
			if (tablix.LayoutDirection == TablixLayoutDirection.LTR)
				return;

			columnWidths.Reverse();

			var maxCount = input.GetLength(1);
			var row = new TablixCellDescriptor[maxCount];
			for (int i = 0; i < input.GetLength(0); i++)
			{
				// A cell spanning columns starts at the mirror of its last column.
				Array.Clear(row, 0, maxCount);
				for (int j = 0; j < maxCount; j++)
					if (input[i, j].Cell != null)
						row[Math.Max(0, maxCount - j - Math.Max(1, input[i, j].ColSpan))] = input[i, j];
				for (int j = 0; j < maxCount; j++)
					input[i, j] = row[j];
			}
		}

		/// <summary>
		/// A matrix grid slot; a null Cell means nothing starts there, either because the slot is
		/// empty or because another cell's span covers it.
		/// </summary>
		private struct MatrixCellDescriptor
		{
			public IReportItem Cell;
			public int RowSpan;
			public int ColSpan;
		}

		/// <summary>
		/// A table grid slot; the Actual spans override the cell's own spans after hiding, and 0
		/// means no override.
		/// </summary>
		private struct TableCellDescriptor
		{
			public ITableCell Cell;
			public int ActualRowSpan;
			public int ActualColSpan;
		}

		/// <summary>
		/// A tablix grid slot, internal as it is the element type CreateCellMatrix returns; its
		/// spans are copied from cell contents or headers.
		/// </summary>
		internal struct TablixCellDescriptor
		{
			public IReportItem Cell;
			public int RowSpan;
			public int ColSpan;
		}
	}
}
