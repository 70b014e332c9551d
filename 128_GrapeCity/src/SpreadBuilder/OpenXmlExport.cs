/*
 * Writes a workbook model out as an Excel Open XML spreadsheet, either to a file path or to a
 * stream, and encrypts it when the workbook has a password. Each public Export call stores the
 * workbook in a field, builds the workbook part, worksheets, shared strings and styles in that
 * order, then clears the field again. Worksheets are streamed with OpenXmlWriter, and shared Row,
 * Cell and Column objects are reused and overwritten for each record. Drawings for images and
 * lines are built as DOM trees and saved into their own parts. When the Transitional standard is
 * chosen, the finished package is patched as a last step.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Drawing.Spreadsheet;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using GrapeCity.QuaveRen.Export.Excel;
using GrapeCity.QuaveRen.Export.Excel.AR;
using GrapeCity.QuaveRen.Export.Excel.Section;
using GrapeCity.SpreadBuilder.Cells;
using GrapeCity.SpreadBuilder.Imaging;
using GrapeCity.SpreadBuilder.Printing;
using GrapeCity.SpreadBuilder.Style;
using A = DocumentFormat.OpenXml.Drawing;
using Alpha = DocumentFormat.OpenXml.Drawing.Alpha;
using Color = System.Drawing.Color;

namespace GrapeCity.SpreadBuilder
{
	internal sealed class OpenXmlExport : IExport
	{
		/// <summary>
		/// Holds the workbook being exported. Every private helper reads it, so it is set only for
		/// the length of one Export call and reset to null at the end.
		/// </summary>
		private Workbook _workbook;
		/// <summary>
		/// Cached CellValue objects, one per shared-string code, indexed by a label cell's
		/// StringIndex. They are rebuilt before each worksheet is written.
		/// </summary>
		private CellValue[] _labelValues;

		/// <summary>
		/// Chooses whether the finished package goes through the Transitional patcher in
		/// PatchDocument.
		/// </summary>
		public OpenXmlStandard OpenXmlStandard { get; set; }

		/// <summary>
		/// Without a password, the package is written straight to the path and then patched. With
		/// one, it is built and patched in memory first, and only the encrypted result reaches the
		/// path.
		/// </summary>
		public void Export(Workbook workbook, string path)
		{
			_workbook = workbook;
			var password = workbook.Security.Password;
			if (String.IsNullOrEmpty(password))
			{
				using (var spreadDocument = SpreadsheetDocument.Create(path, SpreadsheetDocumentType.Workbook))
				{
					ExportCore(spreadDocument);
				}
				// Patching runs after the using block has disposed the document, so the package
				// has been fully written to disk before it is reopened by path.
				PatchDocument(path);
			}
			else
			{
				using (var stream = new MemoryStream())
				{
					ExportToStream(stream);
					PatchDocument(stream);
					EncryptedOpenXmlTools.Export(stream, path, password);
				}
			}
			_labelValues = null;
			_workbook = null;
		}

		/// <summary>
		/// Works like the path overload. When a password is set, the unencrypted package exists
		/// only in the MemoryStream, and the encrypted bytes are written to outputStream.
		/// </summary>
		public void Export(Workbook workbook, Stream outputStream)
		{
			_workbook = workbook;
			var password = workbook.Security.Password;
			if (String.IsNullOrEmpty(password))
			{
				ExportToStream(outputStream);
				PatchDocument(outputStream);
			}
			else
			{
				using (var stream = new MemoryStream())
				{
					ExportToStream(stream);
					PatchDocument(stream);
					EncryptedOpenXmlTools.Export(stream, outputStream, password);
				}
			}
			_labelValues = null;
			_workbook = null;
		}

		/// <summary>
		/// Turns each integer string code into a CellValue holding its decimal text. For example,
		/// codes {0, 3} become CellValues "0" and "3", which a shared-string cell then uses as its
		/// index into the shared string table.
		/// </summary>
		private CellValue[] InitLabelValues(int[] stringCodes)
		{
			return stringCodes.Select(v => new CellValue(v.ToString())).ToArray();
		}

		/// <summary>
		/// Does nothing for any standard other than Transitional. For Transitional, the package is
		/// rewritten with the position, size and namespace adjustments set.
		/// </summary>
		private void PatchDocument(Stream stream)
		{
			if ( OpenXmlStandard == OpenXmlStandard.Transitional )
			{
				OpenXmlTransitionalPatcher.Patch(stream, OpenXmlTransitionalPatchSettings.Position | OpenXmlTransitionalPatchSettings.Size | OpenXmlTransitionalPatchSettings.Ns);
			}
		}
		private void PatchDocument(string path)
		{
			if ( OpenXmlStandard == OpenXmlStandard.Transitional )
			{
				OpenXmlTransitionalPatcher.Patch(path, OpenXmlTransitionalPatchSettings.Position | OpenXmlTransitionalPatchSettings.Size | OpenXmlTransitionalPatchSettings.Ns);
			}
		}
		private void ExportToStream(Stream outputStream)
		{
			using (var spreadDocument = SpreadsheetDocument.Create(outputStream, SpreadsheetDocumentType.Workbook))
			{
				ExportCore(spreadDocument);
			}
		}

		/// <summary>
		/// ExportWorkbook has to run first, because every later step adds its part under
		/// doc.WorkbookPart, which is null until that call creates it. Compression is turned off
		/// only when the workbook asks for that.
		/// </summary>
		private void ExportCore(SpreadsheetDocument doc)
		{
			if (!_workbook.UseCompression)
			{
				doc.CompressionOption = CompressionOption.NotCompressed;
			}
			ExportWorkbook(doc);
			ExportWorksheets(doc, _workbook.Sheets);
			ExportSharedStrings(doc, _workbook.SharedStrings);
			ExportStyles(doc);
		}

		private static Uri CreateUri(string uriStr)
		{
			// Example: "a%20b c" is escaped to "a%2520b%20c", and the regex then turns "%2520"
			// back into "%20", giving "a%20b%20c".
			Uri uri = null;
			try
			{
				// Backslashes become slashes, so Windows paths turn into URI paths. Any parse
				// failure returns null, and callers treat null as an invalid link.
				// Existing percent-escapes are kept rather than escaped again.
				uriStr = Regex.Replace(Uri.EscapeUriString(uriStr.Replace('\\', '/')), "%25([0-9A-Fa-f]{2})", "%$1");
				uri = new Uri(uriStr, UriKind.RelativeOrAbsolute);
			}
			catch
			{
			}
			return uri;
		}

		private Color GetColor(ushort index)
		{
			return _workbook.GetColor(index);
		}

		/// <summary>
		/// Maps a cell's original XF index through UniqueXfIndexList to the position of its format
		/// in cellXfs. A missing list or an index outside the list gives -1, which ExportCell
		/// treats as "no style attribute".
		/// </summary>
		private int GetXfIndex(int originXfIndex)
		{
			var list = _workbook.UniqueXfIndexList;
			if (list == null || originXfIndex < 0 || originXfIndex >= list.Length)
			{
				return -1;
			}
			return list[originXfIndex];
		}

		/// <summary>
		/// Writes the palette color as eight ARGB hex digits, alpha first. For example, opaque red
		/// becomes "FFFF0000". It returns the same object so callers can cast it back to the
		/// concrete color element type.
		/// </summary>
		private ColorType SetColorRgb(ColorType colorType, ushort index)
		{
			colorType.Rgb = new HexBinaryValue(GetColor(index).ToArgb().ToString("X8"));
			return colorType;
		}

		/// <summary>
		/// Indexed by a cell's CellValueTypes cast to int. Slot 1 gives Boolean, slot 2 gives Error
		/// and slot 3 gives SharedString. Slots 0 and 4 are null, which leaves out the cell's t
		/// attribute, and Open XML then reads the value as a number.
		/// </summary>
		private static readonly EnumValue<CellValues>[] _dataTypes = new[] {
			null,
			new EnumValue<CellValues>(CellValues.Boolean),
			new EnumValue<CellValues>(CellValues.Error),
			new EnumValue<CellValues>(CellValues.SharedString),
			null
		};

		/// <summary>
		/// The prefixes are joined with a 1-based sheet number or a running count to form
		/// relationship ids, such as "rSheet1" or "rDrawing2".
		/// </summary>
		private const string R_SHEET_PREFIX = "rSheet";
		private const string R_HYPERLINK_PREFIX = "rHyperlink";
		private const string R_DRAWING_PREFIX = "rDrawing";

		/// <summary>
		/// Builds a range such as the one used for dimension and mergeCell references, from two
		/// zero-based corners.
		/// </summary>
		private string GetReferenceString(int colIndex1, int rowIndex1, int colIndex2, int rowIndex2)
		{
			return GetCellReferenceString(colIndex1, rowIndex1) + ":" + GetCellReferenceString(colIndex2, rowIndex2);
		}

		/// <summary>
		/// Converts zero-based indexes to an A1-style reference. The column is passed to
		/// ColumnNumToLetter as a 1-based number, and the row is written 1-based. For example,
		/// colIndex 2 and rowIndex 4 give ColumnNumToLetter(3) followed by "5".
		/// </summary>
		private string GetCellReferenceString(int colIndex, int rowIndex)
		{
			return SpreadUtility.ColumnNumToLetter(colIndex + 1) + (rowIndex + 1).ToString();
		}

		/// <summary>
		/// Creates the workbook part and its root element. Protection, book views and file sharing
		/// are added only when the workbook settings call for them.
		/// </summary>
		private void ExportWorkbook(SpreadsheetDocument doc)
		{
			var workbookPart = doc.AddWorkbookPart();
			var workbookDoc = new DocumentFormat.OpenXml.Spreadsheet.Workbook();
			workbookPart.Workbook = workbookDoc;
			ExportWorkbookProtection(workbookDoc, _workbook.ProtectWorkBookStructure, _workbook.ProtectWorkbookWindows);
			ExportBookViews(workbookDoc, _workbook.Sheets.GetAndInitSelectedIndexes());
			ExportFileSharing(workbookDoc, _workbook.Security.ReadOnlyRecommended, _workbook.Security.WritePassword, _workbook.Security.ProtectedBy);
		}

		/// <summary>
		/// Returns without adding anything when neither lock is requested. Each lock attribute is
		/// set only when true, and the workbook password is stored as its 16-bit verifier written
		/// as four hex digits.
		/// </summary>
		private void ExportWorkbookProtection(DocumentFormat.OpenXml.Spreadsheet.Workbook workbookDoc, bool lockStructure, bool lockWindows)
		{
			if (!lockStructure && !lockWindows)
			{
				return;
			}
			var workbookProtection = new WorkbookProtection();
			if (lockStructure)
			{
				workbookProtection.LockStructure = lockStructure;
			}
			if (lockWindows)
			{
				workbookProtection.LockWindows = lockWindows;
			}
			if (!string.IsNullOrEmpty(_workbook.ProtectWorkbookPassword))
			{
				workbookProtection.WorkbookPassword = XORObfuscation.CreatePasswordVerifier1(_workbook.ProtectWorkbookPassword).ToString("X4");
			}
			workbookDoc.WorkbookProtection = workbookProtection;
		}

		/// <summary>
		/// Only the first selected sheet index is used, as the active tab. An empty list leaves out
		/// bookViews altogether.
		/// </summary>
		private void ExportBookViews(DocumentFormat.OpenXml.Spreadsheet.Workbook workbookDoc, IList<int> selectedIndexes)
		{
			var numSelected = selectedIndexes.Count;
			if (numSelected > 0)
			{
				var firstIndex = selectedIndexes[0];
				var bookViews = new BookViews();
				bookViews.AppendChild(new WorkbookView()).ActiveTab = (uint)firstIndex;
				workbookDoc.BookViews = bookViews;
			}
		}

		/// <summary>
		/// A fileSharing element is written only when read-only is recommended or a write password
		/// exists. The write password is stored as a four-hex-digit verifier. UserName falls back
		/// to SpreadUtility.DEFAULT_PROTECTEDBY when protectedBy is empty.
		/// </summary>
		private void ExportFileSharing(DocumentFormat.OpenXml.Spreadsheet.Workbook workbookDoc, bool readOnlyRecommended, string wpw, string protectedBy)
		{
			if (readOnlyRecommended || !string.IsNullOrEmpty(wpw))
			{
				var fileSharing = new FileSharing();
				if (readOnlyRecommended)
				{
					fileSharing.ReadOnlyRecommended = readOnlyRecommended;
				}
				if (!string.IsNullOrEmpty(wpw))
				{
					fileSharing.ReservationPassword = XORObfuscation.CreatePasswordVerifier1(wpw).ToString("X4");
				}
				fileSharing.UserName = !string.IsNullOrEmpty(protectedBy) ? protectedBy : SpreadUtility.DEFAULT_PROTECTEDBY;
				workbookDoc.FileSharing = fileSharing;
			}
		}

		/// <summary>
		/// Builds the stylesheet. cellXfs is built from the workbook's unique XF records, and its
		/// entries point into the borders, fills, fonts and number formats lists added here by
		/// index.
		/// </summary>
		private void ExportStyles(SpreadsheetDocument doc)
		{
			var stylesPart = doc.WorkbookPart.AddNewPart<WorkbookStylesPart>();
			var sse = new Stylesheet();
			stylesPart.Stylesheet = sse;
			ExportCellFormats(sse, _workbook.XFRecords);
			ExportDefaultCellStyleFormats(sse);
			ExportBorders(sse, _workbook.Borders);
			ExportFills(sse, _workbook.Fills);
			ExportFonts(sse, _workbook.m_fonts);
			ExportNumberingFormats(sse, _workbook.m_formats);
		}

		/// <summary>
		/// Excel reseves for itself standard numeric formats from 0 to 9,
		/// 14-21, 45-53 and @ (textual) format with code 49 (0x31).
		/// Other numeric formats start from value 164 (0xA4).
		/// </summary>
		internal static void ExportNumberingFormats(Stylesheet sse, NumberFormats numberFormats)
		{
			// Entries 0 to 7 of the workbook's format list are never written. Only entries from
			// index 8 on become numFmt elements, and their count is count - 8. For example, a list
			// of 10 formats writes 2 numFmts, each with its stored id, and any '<' or '>' is
			// removed from the code.
			int count = numberFormats.Count;
			if ( count > 8 )
			{
				for (int i = 8; i < count; i++)
				{
					if (sse.NumberingFormats == null)
					{
						sse.NumberingFormats = new NumberingFormats();
						sse.NumberingFormats.Count = (uint)(count - 8);
					}
					var nf = sse.NumberingFormats.AppendChild(new NumberingFormat());
					nf.NumberFormatId = UInt32.Parse(numberFormats.Ids[i].ToString());
					nf.FormatCode = RemoveInvalidXMLChars(numberFormats.FormatStrings[i]);
				}
			}
		}

		/// <summary>
		/// Matches only the angle brackets. RemoveInvalidXMLChars removes them from format codes
		/// and turns a null code into an empty string.
		/// </summary>
		private static readonly Regex InvalidXMLChars = new Regex(@"[<>]", RegexOptions.Compiled);

		private static string RemoveInvalidXMLChars(string text)
		{
			if (text != null)
			{
				return InvalidXMLChars.Replace(text, string.Empty);
			}
			else
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Writes exactly one cell style format, with every index set to 0. Because forCellStyle is
		/// true, it carries no xfId of its own.
		/// </summary>
		private void ExportDefaultCellStyleFormats(Stylesheet sse)
		{
			sse.CellStyleFormats = new CellStyleFormats();
			sse.CellStyleFormats.Count = 1;
			ExportCellFormat(sse.CellStyleFormats, null, true);
		}


		/// <summary>
		/// When the workbook has no unique XF records, one default cellXf is written so that style
		/// index 0 still exists. Otherwise the records are written in list order, so each record's
		/// position matches the index GetXfIndex returns.
		/// </summary>
		private void ExportCellFormats(Stylesheet sse, XFRecords cellXfs)
		{
			var uniqueXfs = cellXfs.UniqueXfs;
			var count = uniqueXfs.Count;
			var cellFormats = new CellFormats();
			sse.CellFormats = cellFormats;
			if (count == 0)
			{
				cellFormats.Count = 1;
				ExportCellFormat(cellFormats, null, false);
			}
			else
			{
				cellFormats.Count = (uint)count;
				for (var i = 0; i < count; i++)
				{
					ExportCellFormat(cellFormats, uniqueXfs[i], false);
				}
			}
		}

		/// <summary>
		/// A null xf writes an all-zero format, and xfId is written only for a cellXfs entry. A
		/// real record copies its border, fill, font, format and parent indexes. The Alignment
		/// element is created only when some setting differs from the default: horizontal 0,
		/// vertical Bottom, rotation 0, no wrap.
		/// </summary>
		private void ExportCellFormat(OpenXmlElement parent, XFRecord8 xf, bool forCellStyle)
		{
			var cellFormat = parent.AppendChild(new CellFormat());
			if (xf == null)
			{
				cellFormat.BorderId = 0;
				cellFormat.FillId = 0;
				cellFormat.FontId = 0;
				cellFormat.NumberFormatId = 0;
				if (!forCellStyle)
				{
					cellFormat.FormatId = 0;
				}
			}
			else
			{
				cellFormat.BorderId = (uint)xf.borderIndex;
				cellFormat.FillId = (uint)xf.fillIndex;
				cellFormat.FontId = (uint)xf.fontIndex;
				cellFormat.NumberFormatId = (uint)xf.formatIndex;
				cellFormat.FormatId = (uint)xf.xfParent;

				if (xf.hAlignment != 0)
				{
					cellFormat.Alignment = new Alignment();
					cellFormat.Alignment.Horizontal = xf.hAlignment;
				}
				if (xf.vAlignment != XFRecord8_vAlignments.Bottom)
				{
					if (cellFormat.Alignment == null)
					{
						cellFormat.Alignment = new Alignment();
					}
					cellFormat.Alignment.Vertical = xf.vAlignment;
				}
				if (xf.textRotation != 0)
				{
					if (cellFormat.Alignment == null)
					{
						cellFormat.Alignment = new Alignment();
					}
					cellFormat.Alignment.TextRotation = (uint)xf.textRotation;
				}
				if (xf.bWrap)
				{
					if (cellFormat.Alignment == null)
					{
						cellFormat.Alignment = new Alignment();
					}
					cellFormat.Alignment.WrapText = xf.bWrap;
				}
			}
		}

		/// <summary>
		/// With no fonts, one empty font is written so that font index 0 exists. The first font is
		/// written in full. Each later font gets only the properties that differ from that first
		/// font, except the face name, which is written whenever it is non-empty.
		/// </summary>
		private void ExportFonts(Stylesheet sse, ExcelFonts fonts)
		{
			var count = fonts.Items.Count;
			var fs = new DocumentFormat.OpenXml.Spreadsheet.Fonts();
			sse.Fonts = fs;
			if (count == 0)
			{
				fs.Count = 1;
				fs.AppendChild(new DocumentFormat.OpenXml.Spreadsheet.Font());
			}
			else
			{
				fs.Count = (uint)count;
				var font = fs.AppendChild(new DocumentFormat.OpenXml.Spreadsheet.Font());
				var fontInfo = fonts.Items[0];
				// A weight of exactly 700 counts as bold. Any other weight leaves bold unset.
				if (fontInfo.lfWeight.Equals(700))
				{
					font.Bold = new Bold();
					font.Bold.Val = true;
				}
				font.Color = (DocumentFormat.OpenXml.Spreadsheet.Color)SetColorRgb(new DocumentFormat.OpenXml.Spreadsheet.Color(), fontInfo.colorIndex);
				if (fontInfo.lfItalic)
				{
					font.Italic = new Italic();
					font.Italic.Val = true;
				}
				// The placeholder face name is left out for the first font. Later fonts replace it
				// with Workbook.DefaultFontName.
				if (!string.IsNullOrEmpty(fontInfo.lfFaceName) && !fontInfo.lfFaceName.Equals("XXXXXXXXXXUnused"))
				{
					font.FontName = new FontName();
					font.FontName.Val = fontInfo.lfFaceName;
				}
				font.FontSize = new FontSize();
				font.FontSize.Val = fontInfo.lfHeight * 0.05; //Scale factor of SpreadBuilder Font to docx.Font size. 
				if (fontInfo.lfStrikeOut)
				{
					font.Strike = new Strike();
					font.Strike.Val = true;
				}
				var uv = SpreadUtility.ToUnderlineValues(fontInfo.underlineStyle);
				// An underline element without a val attribute means single underline, so Val is
				// set only for other styles.
				if (!uv.Equals(UnderlineValues.None))
				{
					font.Underline = new DocumentFormat.OpenXml.Spreadsheet.Underline();
					if (!uv.Equals(UnderlineValues.Single))
					{
						font.Underline.Val = uv;
					}
				}
				for (var i = 1; i < count; i++)
				{
					var fTemp = fs.AppendChild(new DocumentFormat.OpenXml.Spreadsheet.Font());
					var fontInfo0 = fonts.Items[i];
					// When the weight differs, Bold is written with an explicit true or false. For
					// example, a first font of 700 and a later font of 400 gives b val="0".
					if (!fontInfo0.lfWeight.Equals(fontInfo.lfWeight))
					{
						fTemp.Bold = new Bold();
						fTemp.Bold.Val = (fontInfo0.lfWeight == 700);
					}

					if (!fontInfo0.colorIndex.Equals(fontInfo.colorIndex))
					{
						fTemp.Color = (DocumentFormat.OpenXml.Spreadsheet.Color)SetColorRgb(new DocumentFormat.OpenXml.Spreadsheet.Color(), fontInfo0.colorIndex);
					}
					if (!fontInfo0.lfItalic.Equals(fontInfo.lfItalic))
					{
						fTemp.Italic = new Italic();
						fTemp.Italic.Val = fontInfo0.lfItalic;
					}
					if (!string.IsNullOrEmpty(fontInfo0.lfFaceName))
					{
						fTemp.FontName = new FontName();
						if (fontInfo0.lfFaceName.Equals("XXXXXXXXXXUnused"))
						{
							fTemp.FontName.Val = Workbook.DefaultFontName;
						}
						else
						{
							fTemp.FontName.Val = fontInfo0.lfFaceName;
						}
					}
					// A height of 0 never produces a size element, even when it differs from the
					// first font's height.
					if (!fontInfo0.lfHeight.Equals(fontInfo.lfHeight) && fontInfo0.lfHeight != 0)
					{
						fTemp.FontSize = new FontSize();
						fTemp.FontSize.Val = fontInfo0.lfHeight * 0.05;
					}
					if (!fontInfo0.lfStrikeOut.Equals(fontInfo.lfStrikeOut))
					{
						fTemp.Strike = new Strike();
						fTemp.Strike.Val = fontInfo0.lfStrikeOut;
					}
					// When the underline style differs from the first font's, an underline element
					// is always added. Its val is left unset for single and set to the converted
					// value for any other style, including None.
					if (!fontInfo0.underlineStyle.Equals(fontInfo.underlineStyle))
					{
						var uv0 = SpreadUtility.ToUnderlineValues(fontInfo0.underlineStyle);
						fTemp.Underline = new DocumentFormat.OpenXml.Spreadsheet.Underline();
						if (!uv0.Equals(UnderlineValues.Single))
						{
							fTemp.Underline.Val = uv0;
						}
					}
				}

			}
		}

		/// <summary>
		/// With no fills, one empty fill is written. Otherwise each fill is read as a pattern fill
		/// and gets its pattern type and foreground color, in list order, so that XF fill indexes
		/// line up.
		/// </summary>
		private void ExportFills(Stylesheet sse, INoRepeatList<GrapeCity.SpreadBuilder.Style.Fill> fills)
		{
			var count = fills.Count;
			if (count == 0)
			{
				sse.Fills = new Fills();
				sse.Fills.Count = 1;
				sse.Fills.AppendChild(new DocumentFormat.OpenXml.Spreadsheet.Fill());
			}
			else
			{
				sse.Fills = new Fills();
				sse.Fills.Count = (uint)count;
				for (var i = 0; i < count; i++)
				{
					var fill = fills[i] as GrapeCity.SpreadBuilder.Style.PatternFill;
					var f = sse.Fills.AppendChild(new DocumentFormat.OpenXml.Spreadsheet.Fill());
					f.PatternFill = new DocumentFormat.OpenXml.Spreadsheet.PatternFill();
					f.PatternFill.ForegroundColor = (DocumentFormat.OpenXml.Spreadsheet.ForegroundColor)SetColorRgb(new DocumentFormat.OpenXml.Spreadsheet.ForegroundColor(), fill.ForeColor);
					f.PatternFill.PatternType = fill.PatternType;
				}
			}
		}

		/// <summary>
		/// Each border always gets all five side elements, even empty ones. A side receives color
		/// and style only when its style is not None. With no borders, one border of empty sides is
		/// written so that index 0 exists.
		/// </summary>
		private void ExportBorders(Stylesheet sse, INoRepeatList<CellBorder> borders)
		{
			var count = borders.Count;
			if (count == 0)
			{
				sse.Borders = new DocumentFormat.OpenXml.Spreadsheet.Borders();
				sse.Borders.Count = 1;
				var b = sse.Borders.AppendChild(new DocumentFormat.OpenXml.Spreadsheet.Border());
				b.LeftBorder = new DocumentFormat.OpenXml.Spreadsheet.LeftBorder();
				b.TopBorder = new DocumentFormat.OpenXml.Spreadsheet.TopBorder();
				b.RightBorder = new DocumentFormat.OpenXml.Spreadsheet.RightBorder();
				b.BottomBorder = new DocumentFormat.OpenXml.Spreadsheet.BottomBorder();
				b.DiagonalBorder = new DiagonalBorder();
			}
			else
			{
				sse.Borders = new DocumentFormat.OpenXml.Spreadsheet.Borders();
				sse.Borders.Count = (uint)count;
				for (var i = 0; i < count; i++)
				{
					var b0 = borders[i];
					var b = sse.Borders.AppendChild(new DocumentFormat.OpenXml.Spreadsheet.Border());
					b.LeftBorder = new DocumentFormat.OpenXml.Spreadsheet.LeftBorder();
					var border = b0.Left;
					var bsv = border.Style;
					if (!bsv.Equals(BorderStyleValues.None))
					{
						((BorderPropertiesType)b.LeftBorder).Color = (DocumentFormat.OpenXml.Spreadsheet.Color)SetColorRgb(new DocumentFormat.OpenXml.Spreadsheet.Color(), border.Color);
						b.LeftBorder.Style = bsv;
					}
					b.TopBorder = new DocumentFormat.OpenXml.Spreadsheet.TopBorder();
					border = b0.Top;
					bsv = border.Style;
					if (!bsv.Equals(BorderStyleValues.None))
					{
						((BorderPropertiesType)b.TopBorder).Color = (DocumentFormat.OpenXml.Spreadsheet.Color)SetColorRgb(new DocumentFormat.OpenXml.Spreadsheet.Color(), border.Color);
						b.TopBorder.Style = bsv;
					}
					b.RightBorder = new DocumentFormat.OpenXml.Spreadsheet.RightBorder();
					border = b0.Right;
					bsv = border.Style;
					if (!bsv.Equals(BorderStyleValues.None))
					{
						((BorderPropertiesType)b.RightBorder).Color = (DocumentFormat.OpenXml.Spreadsheet.Color)SetColorRgb(new DocumentFormat.OpenXml.Spreadsheet.Color(), border.Color);
						b.RightBorder.Style = bsv;
					}
					b.BottomBorder = new DocumentFormat.OpenXml.Spreadsheet.BottomBorder();
					border = b0.Bottom;
					bsv = border.Style;
					if (!bsv.Equals(BorderStyleValues.None))
					{
						((BorderPropertiesType)b.BottomBorder).Color = (DocumentFormat.OpenXml.Spreadsheet.Color)SetColorRgb(new DocumentFormat.OpenXml.Spreadsheet.Color(), border.Color);
						b.BottomBorder.Style = bsv;
					}
					b.DiagonalBorder = new DiagonalBorder();
					border = b0.Diagonal;
					bsv = border.Style;
					if (!bsv.Equals(BorderStyleValues.None))
					{
						// A diagonal with a style is written only when at least one direction flag
						// is set. Each flag is written only when true.
						if (b0.DiagonalDown || b0.DiagonalUp)
						{
							if (b0.DiagonalDown)
							{
								b.DiagonalDown = b0.DiagonalDown;
							}
							if (b0.DiagonalUp)
							{
								b.DiagonalUp = b0.DiagonalUp;
							}
							((BorderPropertiesType)b.DiagonalBorder).Color = (DocumentFormat.OpenXml.Spreadsheet.Color)SetColorRgb(new DocumentFormat.OpenXml.Spreadsheet.Color(), border.Color);
							((BorderPropertiesType)b.DiagonalBorder).Style = bsv;
						}
					}
				}
			}
		}

		/// <summary>
		/// Strings are written in list order, so a cell's shared-string index selects the same
		/// string. Null becomes an empty item. A leading or trailing space sets
		/// xml:space="preserve" so that readers keep the whitespace.
		/// </summary>
		private void ExportSharedStrings(SpreadsheetDocument doc, SharedStrings sharedStrings)
		{
			var shareStringPart = doc.WorkbookPart.AddNewPart<SharedStringTablePart>();
			shareStringPart.SharedStringTable = new SharedStringTable();
			var sst = shareStringPart.SharedStringTable;
			var sis = sharedStrings.Values;
			var sc = sis.Count;
			for (var i = 0; i < sc; i++)
			{
				var str = sis[i];
				str = str ?? string.Empty;
				var tItem = sst.AppendChild(new SharedStringItem());
				tItem.Text = new DocumentFormat.OpenXml.Spreadsheet.Text(str);
				if (str.Length > 0 && (str.Substring(0, 1) == " " || str.Substring(str.Length - 1, 1) == " "))
				{
					tItem.Text.Space = SpaceProcessingModeValues.Preserve;
				}
			}
		}

		/// <summary>
		/// Sheet numbers are 1-based and taken from the number of sheet elements already added. For
		/// example, the third sheet gets SheetId 3 and relationship id "rSheet3", and that same id
		/// is used to create its worksheet part.
		/// </summary>
		private void ExportWorksheets(SpreadsheetDocument doc, DDSheets ddsheets)
		{
			var numSheets = ddsheets.Count;
			if (numSheets > 0)
			{
				var sheets = doc.WorkbookPart.Workbook.AppendChild(new Sheets());
				for (var i = 0; i < numSheets; i++)
				{
					var ddsheet = ddsheets[i];

					var sheetIndex = sheets.ChildElements.Count + 1;
					var sheetName = ddsheet.Name;
					var relId = R_SHEET_PREFIX + sheetIndex.ToString();

					var sheet = new Sheet()
					{
						Id = relId,
						SheetId = (uint)sheetIndex,
						Name = sheetName
					};
					sheets.AppendChild(sheet);

					_labelValues = InitLabelValues(_workbook.SharedStrings.StringCodes);

					ExportWorksheet(ddsheet, sheetIndex, relId, doc);
				}
			}
		}

		/// <summary>
		/// The write calls follow the element order that the SpreadsheetML worksheet schema
		/// requires: sheetPr, dimension, sheetViews, sheetFormatPr, cols, sheetData, mergeCells,
		/// hyperlinks, pageMargins, pageSetup, rowBreaks, colBreaks, drawing. Moving a call
		/// produces a worksheet the schema rejects.
		/// </summary>
		private void ExportWorksheet(DDSheet sheet, int sheetId, string relationshipId, SpreadsheetDocument doc)
		{
			var worksheetPart = doc.WorkbookPart.AddNewPart<WorksheetPart>(relationshipId);
			using (var writer = OpenXmlWriter.Create(worksheetPart))
			{
				writer.WriteStartElement(new Worksheet());
				ExportSheetPr(writer, sheet.PageSetup.FitToPage);
				var dimension = sheet.GetDimensions();
				writer.WriteElement(new SheetDimension()
				{
					Reference = GetReferenceString(dimension.FirstColumn, dimension.FirstRow, dimension.LastColumn, dimension.LastRow)
				});
				ExportSheetViews(writer, sheet.DisplayGridLines, sheet.Selected);
				ExportSheetFormatPr(writer);
				ExportColInfos(writer, sheet.ColInfos);
				ExportSheetData(writer, sheet.BiffRows);
				ExportMergeCells(writer, sheet.FixedMergedCells);
				ExportHyperlinks(writer, worksheetPart, sheet);
				ExportPageMargins(writer, sheet.PageSetup);
				ExportPageSetup(writer, sheet.PageSetup);
				ExportPageBreaks(writer, sheet.PageBreaksHorizontal, true);
				ExportPageBreaks(writer, sheet.PageBreaksVertical, false);
				ExportDrawing(writer, worksheetPart, sheetId, sheet);
				writer.WriteEndElement();
			}
		}

		private void ExportSheetFormatPr(OpenXmlWriter writer)
		{
			var prop = new SheetFormatProperties
			{
				DefaultRowHeight = SpreadUtility.DefaultRowHeight
			};
			writer.WriteElement(prop);
		}

		/// <summary>
		/// sheetPr is written only for fit-to-page, and it holds just the pageSetUpPr flag.
		/// </summary>
		private void ExportSheetPr(OpenXmlWriter writer, bool fitToPage)
		{
			if (!fitToPage)
			{
				return;
			}
			writer.WriteStartElement(new SheetProperties());
			writer.WriteElement(new PageSetupProperties()
			{
				FitToPage = fitToPage
			});
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes a single sheet view tied to workbook view 0. Window protection, hidden gridlines
		/// and tab selection are written only when they differ from their defaults.
		/// </summary>
		private void ExportSheetViews(OpenXmlWriter writer, bool showGridLines, bool isSelected)
		{
			var sv = new SheetView() { WorkbookViewId = 0 };
			if (_workbook.ProtectWorkbookWindows)
			{
				sv.WindowProtection = true;
			}
			if (!showGridLines)
			{
				sv.ShowGridLines = showGridLines;
			}
			if (isSelected)
			{
				sv.TabSelected = isSelected;
			}

			writer.WriteStartElement(new SheetViews());
			writer.WriteElement(sv);
			writer.WriteEndElement();
		}

		/// <summary>
		/// The hyperlinks element is opened on the first link with a target and closed only if it
		/// was opened. cnt also counts links with empty targets, so relationship ids stay unique
		/// but may skip numbers. For example, links with targets empty, "x" and "y" get
		/// "rHyperlink2" and "rHyperlink3".
		/// </summary>
		private void ExportHyperlinks(OpenXmlWriter writer, WorksheetPart worksheetPart, DDSheet sheet)
		{
			bool newList = true;
			int cnt = 0;
			foreach (var link in sheet.GetAllHyperlinks())
			{
				cnt++;
				if (!string.IsNullOrEmpty(link.Target))
				{
					if (newList)
					{
						writer.WriteStartElement(new Hyperlinks());
						newList = false;
					}
					var uri = CreateUri(link.Target);
					var hl = new DocumentFormat.OpenXml.Spreadsheet.Hyperlink();
					hl.Reference = GetCellReferenceString(link.ColumnIndex, link.RowIndex);
					if (uri != null)
					{
						var relId = R_HYPERLINK_PREFIX + cnt.ToString();
						worksheetPart.AddHyperlinkRelationship(uri, true, relId);
						hl.Id = relId;
					}
					else
					{
						// A target that CreateUri cannot parse still gets a hyperlink element at
						// its cell. It has no relationship, only the invalid-URI tooltip.
						hl.Tooltip = Resources.InvalidURIError;
					}
					writer.WriteElement(hl);
				}
			}

			if (!newList)
			{
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Optional attributes are set to null when they hold their default, so they are left out
		/// of the XML. A zoom of 100 writes no scale, for example.
		/// </summary>
		private void ExportPageSetup(OpenXmlWriter writer, GrapeCity.SpreadBuilder.Printing.PageSetup pageSetup)
		{
			var ps = new DocumentFormat.OpenXml.Spreadsheet.PageSetup
			{
				BlackAndWhite = pageSetup.BlackAndWhite ? new BooleanValue(true) : null,
				Draft = pageSetup.Draft ? new BooleanValue(true) : null,
				FitToHeight = (uint)pageSetup.FitToPagesTall,
				FitToWidth = (uint)pageSetup.FitToPagesWide,
				Orientation = pageSetup.Orientation,
				PaperSize = (uint)pageSetup.PaperSize,
				Scale = pageSetup.Zoom != 100 ? new UInt32Value((uint)pageSetup.Zoom) : null
			};
			if ( pageSetup.PrintNotes )
			{
				ps.CellComments = CellCommentsValues.AsDisplayed;
			}
			// A first page number is written only when it is not the automatic value, and then
			// useFirstPageNumber is also set so that readers honor it.
			if (pageSetup.FirstPageNumber != GrapeCity.SpreadBuilder.Printing.PageSetup.FirstPageNumberAuto)
			{
				ps.FirstPageNumber = (uint)pageSetup.FirstPageNumber;
				ps.UseFirstPageNumber = true;
			}
			if ( pageSetup.Order != PageOrderValues.DownThenOver )
			{
				ps.PageOrder = pageSetup.Order;
			}
			writer.WriteElement(ps);
		}

		/// <summary>
		/// Margins are divided by 72, which turns points into inches. For example, a left margin of
		/// 54 becomes 0.75.
		/// </summary>
		private void ExportPageMargins(OpenXmlWriter writer, GrapeCity.SpreadBuilder.Printing.PageSetup pageSetup)
		{
			var pm = new PageMargins
			{
				Left = pageSetup.LeftMargin / 72d,
				Top = pageSetup.TopMargin / 72d,
				Right = pageSetup.RightMargin / 72d,
				Bottom = pageSetup.BottomMargin / 72d,
				Header = pageSetup.HeaderMargin / 72d,
				Footer = pageSetup.FooterMargin / 72d
			};
			writer.WriteElement(pm);
		}

		/// <summary>
		/// One Row and one Cell object are reused for every record. This works because the writer
		/// serializes each element as soon as it is written, but it means every optional property
		/// has to be set or reset to null on each pass, or a value would carry over from the
		/// previous row.
		/// </summary>
		private void ExportSheetData(OpenXmlWriter writer, BiffRowTable biffRowTable)
		{
			writer.WriteStartElement(new SheetData());
			var rowElement = new Row();
			var cellElement = new Cell();
			foreach (var row in biffRowTable)
			{
				var rowIndex = row.Row;
				rowElement.RowIndex = (uint)(rowIndex + 1);
				if (!row.GetAutoHeight())
				{
					// The stored height is divided by 20. For example, 300 becomes a 15-point row,
					// marked as a custom height. An auto-height row clears both attributes.
					rowElement.Height = row.m_rowHeight / 20.0;
					rowElement.CustomHeight = true;
				}
				else
				{
					rowElement.Height = null;
					rowElement.CustomHeight = null;
				}
				writer.WriteStartElement(rowElement);
				foreach (var cell in row.BiffCells)
				{
					ExportCell(writer, cell, cellElement);
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Nothing is written when there are no column infos or when Compact yields none. One
		/// Column object is overwritten for each entry.
		/// </summary>
		private void ExportColInfos(OpenXmlWriter writer, BiffColInfos biffColInfos)
		{
			if (biffColInfos == null)
			{
				return;
			}
			var columnInfos = new List<BiffColInfo>();
			biffColInfos.Compact(columnInfos);
			if (columnInfos.Count == 0)
			{
				return;
			}

			writer.WriteStartElement(new Columns());

			var column = new DocumentFormat.OpenXml.Spreadsheet.Column();
			foreach (var biffColInfo in columnInfos)
			{
				UpdateColumn(column, biffColInfo);
				writer.WriteElement(column);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Each entry covers exactly one column, since min and max are the same. The width is
		/// divided by 256 and rounded to three decimals. For example, firstCol 0 with a width of
		/// 2560 gives min 1, max 1 and width 10.
		/// </summary>
		internal static void UpdateColumn(DocumentFormat.OpenXml.Spreadsheet.Column column, BiffColInfo colInfo)
		{
			column.Min = (uint)(colInfo.firstCol + 1);
			column.Max = (uint)(colInfo.firstCol + 1);
			column.Width = Math.Round(colInfo.width / 256.0, 3);
			column.CustomWidth = true;
		}

		/// <summary>
		/// A null or empty list writes nothing. Otherwise each area becomes a mergeCell range built
		/// from its zero-based corners.
		/// </summary>
		private void ExportMergeCells(OpenXmlWriter writer, IList<MergeArea> mergeAreasRecord)
		{
			if (mergeAreasRecord == null)
			{
				return;
			}
			var mergeCount = mergeAreasRecord.Count;
			if (mergeCount == 0)
			{
				return;
			}

			writer.WriteStartElement(new MergeCells()
			{
				Count = (uint)mergeCount
			});
			for (int i = 0; i < mergeCount; i++)
			{
				var range = mergeAreasRecord[i];
				writer.WriteElement(new MergeCell()
				{
					Reference = GetReferenceString(range.ColumnFrom, range.RowFrom, range.ColumnTo, range.RowTo)
				});
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// isRow chooses rowBreaks or colBreaks. Both the count and the manual count equal the
		/// number of breaks, and each break maps pri, secStart and secEnd to id, min and max.
		/// </summary>
		private void ExportPageBreaks(OpenXmlWriter writer, PageBreaks pageBreaks, bool isRow)
		{
			var numBorders = pageBreaks.Count;
			if (numBorders == 0)
			{
				return;
			}

			var breaks = isRow ? (PageBreakType)new RowBreaks() : new ColumnBreaks();
			breaks.ManualBreakCount = (uint)numBorders;
			breaks.Count = (uint)numBorders;
			writer.WriteStartElement(breaks);
			for (int i = 0; i < numBorders; i++)
			{
				var pb = pageBreaks[i];
				writer.WriteElement(new DocumentFormat.OpenXml.Spreadsheet.Break()
				{
					Id = (uint)pb.pri,
					Min = (uint)pb.secStart,
					Max = (uint)pb.secEnd,
					ManualPageBreak = true
				});
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Resets every property of the shared Cell element before writing it. Label cells take
		/// their cached shared-string index from _labelValues. Other cells write their Value text.
		/// </summary>
		private void ExportCell(OpenXmlWriter writer, CellBase cell, Cell cElement)
		{
			cElement.CellReference = GetCellReferenceString(cell.Column, cell.ParentRow.Row);
			var cvt = cell.CellValueType;
			if (cvt != GrapeCity.SpreadBuilder.Cells.CellValueTypes.Empty)
			{
				cElement.DataType = _dataTypes[(int)cell.CellValueType];
			}
			else
			{
				cElement.DataType = null;
			}
			var label = cell as CellLabel;
			if (!string.IsNullOrEmpty(cell.Value))
			{
				cElement.CellValue = label == null ? new CellValue(cell.Value) : _labelValues[label.StringIndex];
			}
			else
			{
				cElement.CellValue = null;
			}
			// Style indexes 0 and -1 both leave out the s attribute, so such cells use the first
			// cellXf.
			int ri = GetXfIndex(cell.XFIndex);
			if (ri > 0)
			{
				cElement.StyleIndex = (uint)ri;
			}
			else
			{
				cElement.StyleIndex = null;
			}
			writer.WriteElement(cElement);
		}

		/// <summary>
		/// Adds a drawing part only when the sheet has images or lines. The part's relationship id
		/// is "rDrawing" followed by the sheet number. The drawing tree is saved into the part
		/// before the drawing element that points at it is written to the sheet.
		/// </summary>
		private void ExportDrawing(OpenXmlWriter writer, WorksheetPart worksheetPart, int sheetId, DDSheet sheet)
		{
			var imagesList = sheet.imagesList;
			var linesList = sheet.m_linelist;
			if ((imagesList == null || imagesList.Count == 0) && (linesList == null || linesList.Count == 0))
			{
				return;
			}
			var relId = R_DRAWING_PREFIX + sheetId.ToString();
			var drawingsPart = worksheetPart.AddNewPart<DrawingsPart>(relId);
			var wsd = new DocumentFormat.OpenXml.Drawing.Spreadsheet.WorksheetDrawing();

			if (imagesList != null && imagesList.Count > 0)
			{
				ExportImages(drawingsPart, wsd, imagesList, sheetId, sheet);
			}

			if (linesList != null)
			{
				ExportLines(wsd, linesList, sheet);
			}

			wsd.Save(drawingsPart);
			writer.WriteElement(new DocumentFormat.OpenXml.Spreadsheet.Drawing() { Id = relId });
		}

		/// <summary>
		/// Each line becomes a two-cell anchored line shape. Lines with the OldTransparent style
		/// are skipped, and the shape id is the line's list position.
		/// </summary>
		private void ExportLines(DocumentFormat.OpenXml.Drawing.Spreadsheet.WorksheetDrawing wsd, IList<OBJ_line> linesList, DDSheet sheet)
		{
			if (linesList == null || linesList.Count == 0)
			{
				return;
			}

			var numLines = linesList.Count;
			var emusPerPoint = SpreadUtility.EMUS_PER_POINT;
			for (var lineIndex = 0; lineIndex < numLines; ++lineIndex)
			{
				var olLine = linesList[lineIndex];
				var ilLineStyle = (LineStyles)olLine.biff8linestyle;
				if (ilLineStyle == LineStyles.OldTransparent)
				{
					continue;
				}
				var lineName = "line" + lineIndex;
				var objDir = (ObjectDirection)olLine.tail.iqu;

				var twoCellAnchor = new TwoCellAnchor();
				// fMove sets oneCell editing. With neither fMove nor fAutoSize set, the line is
				// absolute. fAutoSize alone leaves editAs out.
				if (olLine.head.grbit.fMove)
				{
					twoCellAnchor.EditAs = EditAsValues.OneCell;
				}
				else if (!olLine.head.grbit.fMove && !olLine.head.grbit.fAutoSize)
				{
					twoCellAnchor.EditAs = EditAsValues.Absolute;
				}
				var fromMarker = new FromMarker();
				fromMarker.ColumnId = new ColumnId(olLine.head.colL.ToString());
				fromMarker.ColumnOffset = new ColumnOffset(GetColumnOffset(olLine.head.colL, olLine.head.dxL, sheet));
				fromMarker.RowId = new RowId(olLine.head.rwT.ToString());
				fromMarker.RowOffset = new RowOffset(GetRowOffset(olLine.head.rwT, olLine.head.dyT, sheet));
				var toMarker = new ToMarker();
				toMarker.ColumnId = new ColumnId(olLine.head.colR.ToString());
				toMarker.ColumnOffset = new ColumnOffset(GetColumnOffset(olLine.head.colR, olLine.head.dxR, sheet));
				toMarker.RowId = new RowId(olLine.head.rwB.ToString());
				toMarker.RowOffset = new RowOffset(GetRowOffset(olLine.head.rwB, olLine.head.dyB, sheet));
				twoCellAnchor.FromMarker = fromMarker;
				twoCellAnchor.ToMarker = toMarker;
				var shape = new DocumentFormat.OpenXml.Drawing.Spreadsheet.Shape();
				var nvShapeProps = new DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualShapeProperties();
				var nonVisualDrawingProperties = new DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualDrawingProperties() { Id = (uint)lineIndex, Name = lineName };
				var nonVisualShapeDrawingProperties = new DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualShapeDrawingProperties();
				var shapeLocks = new ShapeLocks();
				nonVisualShapeDrawingProperties.Append(shapeLocks);
				nvShapeProps.Append(nonVisualDrawingProperties);
				nvShapeProps.Append(nonVisualShapeDrawingProperties);
				var shapeProperties = new DocumentFormat.OpenXml.Drawing.Spreadsheet.ShapeProperties();
				var transform2D = new A.Transform2D();
				// The direction picks the flips. Any direction not listed leaves both flip
				// attributes unset.
				switch (objDir)
				{
					case ObjectDirection.UpperLeftToLowerRight:
						transform2D.VerticalFlip = true;
						transform2D.HorizontalFlip = true;
						break;
					case ObjectDirection.UpperRightToLowerLeft:
						transform2D.VerticalFlip = true;
						transform2D.HorizontalFlip = false;
						break;
					case ObjectDirection.LowerLeftToUpperRight:
						transform2D.VerticalFlip = false;
						transform2D.HorizontalFlip = true;
						break;
				}
				// Shape Geometry
				var presetGeometry = new PresetGeometry { Preset = A.ShapeTypeValues.Line };
				var adjustValueList = new AdjustValueList();
				presetGeometry.Append(adjustValueList);
				// Fill
				var noFill = new A.NoFill();
				// Outline
				var lineProperties = new A.Outline();
				// The weight is multiplied by SpreadUtility.EMUS_PER_POINT to get the outline
				// width in EMUs.
				lineProperties.Width = olLine.biff8lineweight * emusPerPoint;
				if (ilLineStyle == LineStyles.RoundDot)
				{
					lineProperties.CapType = LineCapValues.Round;
				}

				var solidFill = new SolidFill();
				var lineColorHex = new RgbColorModelHex();
				// Takes the eight-digit ARGB hex and drops the first two alpha digits, so FF336699
				// becomes 336699.
				lineColorHex.Val = new HexBinaryValue(GetColor(olLine.colorIndex).ToArgb().ToString("X8").Substring(2));
				solidFill.Append(lineColorHex);
				lineProperties.Append(solidFill);

				var presetDash = new PresetDash();
				presetDash.Val = SpreadUtility.ToPresetLineDashValues(ilLineStyle);
				lineProperties.Append(presetDash);
				// Line Join Type for Shapes
				var round = new Round();
				lineProperties.Append(round);

				// Arrow heads are added only when their style is not None. Width and length are
				// cast directly from the stored numbers to the Open XML enums.
				var head = (LineArrowHeadStyles)olLine.ah.startstyle;
				if (head != LineArrowHeadStyles.None)
				{
					var headEnd = new HeadEnd();
					headEnd.Type = SpreadUtility.ToLineEndValues(head);
					headEnd.Width = (LineEndWidthValues)(int)olLine.ah.startwidth;
					headEnd.Length = (LineEndLengthValues)(int)olLine.ah.startlength;
					lineProperties.Append(headEnd);
				}
				// TailEnd
				var tail = (LineArrowHeadStyles)olLine.ah.endstyle;
				if (tail != LineArrowHeadStyles.None)
				{
					var tailEnd = new TailEnd();
					tailEnd.Type = SpreadUtility.ToLineEndValues(tail);
					tailEnd.Width = (LineEndWidthValues)(int)olLine.ah.endwidth;
					tailEnd.Length = (LineEndLengthValues)(int)olLine.ah.endlength;
					lineProperties.Append(tailEnd);
				}
				shapeProperties.Append(transform2D);
				shapeProperties.Append(presetGeometry);
				shapeProperties.Append(noFill);
				shapeProperties.Append(lineProperties);
				shape.Append(nvShapeProps);
				shape.Append(shapeProperties);
				twoCellAnchor.Append(shape);
				twoCellAnchor.Append(new ClientData());
				wsd.Append(twoCellAnchor);
			}
		}

		/// <summary>
		/// Images with the same CRC share one image part. The first one creates the part, named
		/// "image{sheetId}_{index}", and later copies reuse that relationship id in their blip.
		/// Each picture is then given its link, crop, size, fill, outline and anchor.
		/// </summary>
		private void ExportImages(DrawingsPart drawingsPart, DocumentFormat.OpenXml.Drawing.Spreadsheet.WorksheetDrawing worksheetDrawing, IList<OBJImage> imagesList, int sheetId, DDSheet sheet)
		{
			if (imagesList == null || imagesList.Count == 0)
			{
				return;
			}
			float emusPerInch = SpreadUtility.EMUS_PER_INCH;
			int numImages = imagesList.Count;
			Dictionary<string, string> imageRelations = new Dictionary<string, string>();

			for (int imageIndex = 0; imageIndex < numImages; ++imageIndex)
			{
				String imageName = string.Format("image{0}_{1}", sheetId.ToString(), imageIndex.ToString());
				string imageId;
				OBJImage obj = imagesList[imageIndex];
				String crc = SpreadUtility.BytesToString(obj.GetCRC(), ",");
				if (imageRelations.ContainsKey(crc))
				{
					imageId = imageRelations[crc];
				}
				else
				{
					var imagePart = drawingsPart.AddImagePart(SpreadUtility.MSOBLIPTYPEToImagePartType(obj.ImageType), imageName);
					using (Stream imageStream = new MemoryStream(obj.pmf))
					{
						imagePart.FeedData(imageStream);
					}
					imageRelations.Add(crc, imageName);
					imageId = imageName;
				}
				var nonVisualDrawingProperties = new DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualDrawingProperties()
				{
					Id = (uint)imageIndex,
					Name = imageName
				};
				ExportHyperlinkOnClick(nonVisualDrawingProperties, drawingsPart, obj, imageIndex);
				var picLocks = new PictureLocks
				{
					NoChangeAspect = true
				};
				var nonVisualPictureDrawingProperties = new DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualPictureDrawingProperties
				{
					PictureLocks = picLocks
				};
				var nonVisualPictureProperties = new DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualPictureProperties
				{
					NonVisualDrawingProperties = nonVisualDrawingProperties,
					NonVisualPictureDrawingProperties = nonVisualPictureDrawingProperties
				};
				var blipFill = new DocumentFormat.OpenXml.Drawing.Spreadsheet.BlipFill();
				var blip = new DocumentFormat.OpenXml.Drawing.Blip() { Embed = imageId };
				blipFill.Blip = blip;
				ExportImageSourceRectangle(blipFill, obj);
				var stretch = new A.Stretch { FillRectangle = new A.FillRectangle() };
				blipFill.AppendChild(stretch);
				// Shape Properties
				var transform2D = new A.Transform2D();
				A.Offset offset = new A.Offset()
				{
					X = 0L,
					Y = 0L
				};
				transform2D.Offset = offset;
				// The per-pixel EMU factor is cast to a whole number before it is multiplied by
				// the pixel width or height.
				A.Extents extents = new A.Extents()
				{
					Cx = obj.Width * (long)(emusPerInch / obj.DpiX),
					Cy = obj.Height * (long)(emusPerInch / obj.DpiY)
				};
				transform2D.Extents = extents;
				DocumentFormat.OpenXml.Drawing.Spreadsheet.ShapeProperties sp = new DocumentFormat.OpenXml.Drawing.Spreadsheet.ShapeProperties();
				sp.BlackWhiteMode = A.BlackWhiteModeValues.Auto;
				sp.Transform2D = transform2D;
				var presetGeometry = new PresetGeometry();
				presetGeometry.Preset = A.ShapeTypeValues.Rectangle;
				presetGeometry.AdjustValueList = new A.AdjustValueList();
				sp.AppendChild(presetGeometry);
				ExportImageFillStyle(sp, obj);
				ExportImageLineStyle(sp, obj);

				var picture = new DocumentFormat.OpenXml.Drawing.Spreadsheet.Picture()
				{
					NonVisualPictureProperties = nonVisualPictureProperties,
					BlipFill = blipFill,
					ShapeProperties = sp
				};

				ExportImageAnchor(worksheetDrawing, sheet, obj, picture);
			}
		}

		/// <summary>
		/// Only one-cell and two-cell anchors are written. Any other anchor type returns without
		/// adding the picture. ClientData is appended after the picture inside the anchor.
		/// </summary>
		internal static void ExportImageAnchor(DocumentFormat.OpenXml.Drawing.Spreadsheet.WorksheetDrawing worksheetDrawing, DDSheet sheet, OBJImage oImage, OpenXmlElement picture)
		{
			OpenXmlElement anchor;
			switch (oImage.AnchorType)
			{
				case AnchorType.OneCellAnchor:
					anchor = CreateImageOneCellAnchor(sheet, oImage);
					break;
				case AnchorType.TwoCellAnchor:
					anchor = CreateImageTwoCellAnchor(sheet, oImage);
					break;
				default:
					return;
			}
			anchor.Append(picture, new ClientData());
			worksheetDrawing.AppendChild(anchor);
		}



		/// <summary>
		/// The one-cell anchor takes its size from the display width and height, converted from
		/// pixels to EMUs.
		/// </summary>
		private static OpenXmlElement CreateImageOneCellAnchor(DDSheet sheet, OBJImage oImage)
		{
			var oneCellAnchor = new OneCellAnchor()
			{
				FromMarker = CreateFromMarker(sheet, oImage)
			};
			var extent = new Extent()
			{
				Cx = (long)SpreadUtility.PixelToEMUs(oImage.DisplayWidth),
				Cy = (long)SpreadUtility.PixelToEMUs(oImage.DisplayHeight)
			};
			oneCellAnchor.Extent = extent;
			return oneCellAnchor;
		}

		private static OpenXmlElement CreateImageTwoCellAnchor(DDSheet sheet, OBJImage oImage)
		{
			var twoCellAnchor = new TwoCellAnchor();
			twoCellAnchor.FromMarker = CreateFromMarker(sheet, oImage);
			twoCellAnchor.ToMarker = CreateToMarker(sheet, oImage);
			// editAs is written only when fAutoSize is not set. It is then oneCell for fMove and
			// absolute otherwise.
			if (!oImage.head.grbit.fAutoSize)
			{
				twoCellAnchor.EditAs = oImage.head.grbit.fMove ? EditAsValues.OneCell : EditAsValues.Absolute;
			}
			return twoCellAnchor;
		}

		/// <summary>
		/// The markers use invariant-culture column and row numbers. The offsets are converted from
		/// cell-relative units into EMUs by GetColumnOffset and GetRowOffset.
		/// </summary>
		private static FromMarker CreateFromMarker(DDSheet sheet, OBJImage oImage)
		{
			var fromMarker = new FromMarker();
			fromMarker.ColumnId = new ColumnId(oImage.head.colL.ToString(CultureInfo.InvariantCulture));
			fromMarker.ColumnOffset = new ColumnOffset(GetColumnOffset(oImage.head.colL, oImage.head.dxL, sheet));
			fromMarker.RowId = new RowId(oImage.head.rwT.ToString(CultureInfo.InvariantCulture));
			fromMarker.RowOffset = new RowOffset(GetRowOffset(oImage.head.rwT, oImage.head.dyT, sheet));
			return fromMarker;
		}

		private static ToMarker CreateToMarker(DDSheet sheet, OBJImage oImage)
		{
			var toMarker = new ToMarker();
			toMarker.ColumnId = new ColumnId(oImage.head.colR.ToString(CultureInfo.InvariantCulture));
			toMarker.ColumnOffset = new ColumnOffset(GetColumnOffset(oImage.head.colR, oImage.head.dxR, sheet));
			toMarker.RowId = new RowId(oImage.head.rwB.ToString(CultureInfo.InvariantCulture));
			toMarker.RowOffset = new RowOffset(GetRowOffset(oImage.head.rwB, oImage.head.dyB, sheet));
			return toMarker;
		}

		/// <summary>
		/// An outline is added only for a positive line width. Its color is the line color index,
		/// with the first two hex digits removed, and its dash style comes from the tail's line
		/// style.
		/// </summary>
		private void ExportImageLineStyle(DocumentFormat.OpenXml.Drawing.Spreadsheet.ShapeProperties sp, OBJImage oImage)
		{
			if (oImage.LineWidth <= 0)
			{
				return;
			}
			var lineColor = GetColor(oImage.linecolorindex);
			var lineProperties = new A.Outline
			{
				Width = (int)SpreadUtility.PixelToEMUs(oImage.LineWidth)
			};
			var solidFill = new A.SolidFill();
			var rgbColorModelHex = new A.RgbColorModelHex
			{
				Val = lineColor.ToArgb().ToString("X6").Substring(2)
			};
			solidFill.Append(rgbColorModelHex);
			var presetDash = new A.PresetDash
			{
				Val = SpreadUtility.ToPresetLineDashValues((ImageLineStyle)oImage.tail.lns)
			};
			lineProperties.Append(solidFill);
			lineProperties.Append(presetDash);

			sp.Append(lineProperties);
		}

		/// <summary>
		/// A fill is written only when tail.fls is 1 and the background color is not
		/// Color.Transparent. An alpha child is added only when the color is not fully opaque.
		/// </summary>
		private void ExportImageFillStyle(DocumentFormat.OpenXml.Drawing.Spreadsheet.ShapeProperties sp, OBJImage oImage)
		{
			if (oImage.tail.fls != 1)
			{
				return;
			}

			var color = GetColor(oImage.backcolorindex);
			if (color != Color.Transparent)
			{
				var solidFill = new SolidFill();
				var rgbColorModelHex = new A.RgbColorModelHex
				{
					Val = new HexBinaryValue(color.ToArgb().ToString("X6").Substring(2))
				};

				// apply alpha value
				if (color.A != 255)
				{
					var alpha = new Alpha
					{
						Val = (int)color.A
					};
					rgbColorModelHex.Append(alpha);
				}

				solidFill.RgbColorModelHex = rgbColorModelHex;
				sp.Append(solidFill);
			}
		}

		/// <summary>
		/// Crop fractions are multiplied by 100000. For example, 0.25 from the top gives t=25000.
		/// Only non-zero sides are written, and an uncropped image gets no srcRect.
		/// </summary>
		private void ExportImageSourceRectangle(DocumentFormat.OpenXml.Drawing.Spreadsheet.BlipFill blipFill, OBJImage oImage)
		{
			if (oImage.CropFromTop == 0f
				&& oImage.CropFromBottom == 0f
				&& oImage.CropFromLeft == 0f
				&& oImage.CropFromRight == 0f)
				return;

			var rect = new SourceRectangle();

			if (oImage.CropFromTop != 0f)
				rect.Top = (int)(oImage.CropFromTop * 100000f);
			if (oImage.CropFromBottom != 0f)
				rect.Bottom = (int)(oImage.CropFromBottom * 100000f);
			if (oImage.CropFromLeft != 0f)
				rect.Left = (int)(oImage.CropFromLeft * 100000f);
			if (oImage.CropFromRight != 0f)
				rect.Right = (int)(oImage.CropFromRight * 100000f);

			blipFill.SourceRectangle = rect;
		}

		/// <summary>
		/// Only images with a hyperlink get hlinkClick. Its relationship lives on the drawings part
		/// with id "rHyperlink" followed by the image index. A target that cannot be parsed gets
		/// the invalid-URI tooltip instead.
		/// </summary>
		private void ExportHyperlinkOnClick(DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualDrawingProperties nvdp, DrawingsPart drawingsPart, OBJImage oImage, int cnt)
		{
			if (!string.IsNullOrEmpty(oImage.m_hyperlink))
			{
				HyperlinkOnClick hoc = new HyperlinkOnClick();
				nvdp.HyperlinkOnClick = hoc;
				var uri = CreateUri(oImage.m_hyperlink);
				if (uri != null)
				{
					var relId = R_HYPERLINK_PREFIX + cnt.ToString();
					drawingsPart.AddHyperlinkRelationship(uri, true, relId);
					hoc.Id = relId;
				}
				else
				{
					hoc.Tooltip = Resources.InvalidURIError;
				}
			}
		}

		/// <summary>
		/// The offset is a fraction of the column width in 1024ths. For example, a column 1,000,000
		/// EMUs wide with an offset of 512 gives "500000".
		/// </summary>
		private static string GetColumnOffset(int columnIndex, int xlsColOffset, DDSheet sheet)
		{
			var w = SpreadUtility.ColumnWidthToEMUs(sheet.ColInfos.GetColumnWidth((short)columnIndex));
			float value = (int)Math.Round(w * (xlsColOffset / 1024f));
			return value.ToString();
		}

		/// <summary>
		/// The offset is a fraction of the row height in 256ths. For example, a row 200,000 EMUs
		/// high with an offset of 64 gives "50000".
		/// </summary>
		private static string GetRowOffset(int rowIndex, int xlsRowOffset, DDSheet sheet)
		{
			var h = SpreadUtility.RowHeightToEMUs(sheet.GetRowHeight(rowIndex));
			float value = (int)Math.Round(h * (xlsRowOffset / 256f));
			return value.ToString();
		}
	}
}
