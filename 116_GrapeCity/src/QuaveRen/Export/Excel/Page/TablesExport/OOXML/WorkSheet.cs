/*
 * Streams one SpreadsheetML worksheet part through an OpenXmlWriter, so calls must come in this
 * order: the constructor, any number of AddRow calls, then Dispose once. The constructor writes
 * the header elements (dimension, sheet views, default row height, column widths) and leaves
 * SheetData open for rows. Each row receives the shared WorkSheetContext, which holds the column
 * count, the caller's shared strings and styles, and the collections of merged ranges, hyperlinks
 * and images. Dispose reads those collections to write the trailing elements and the drawing part.
 * Then it closes the writer.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Globalization;
using System.IO;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Drawing.Spreadsheet;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Cell = DocumentFormat.OpenXml.Spreadsheet.Cell;
using Color = System.Drawing.Color;
using Hyperlink = DocumentFormat.OpenXml.Spreadsheet.Hyperlink;
using Stretch = DocumentFormat.OpenXml.Drawing.Stretch;
using BlipFill = DocumentFormat.OpenXml.Drawing.Spreadsheet.BlipFill;
using ShapeProperties = DocumentFormat.OpenXml.Drawing.Spreadsheet.ShapeProperties;
using Picture = DocumentFormat.OpenXml.Drawing.Spreadsheet.Picture;
using NonVisualDrawingProperties = DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualDrawingProperties;
using NonVisualPictureDrawingProperties = DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualPictureDrawingProperties;
using NonVisualPictureProperties = DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualPictureProperties;
using WorksheetDrawing = DocumentFormat.OpenXml.Drawing.Spreadsheet.WorksheetDrawing;
using SheetDrawing = DocumentFormat.OpenXml.Spreadsheet.Drawing;
using FromMarker = DocumentFormat.OpenXml.Drawing.Spreadsheet.FromMarker;
using ToMarker = DocumentFormat.OpenXml.Drawing.Spreadsheet.ToMarker;

namespace GrapeCity.QuaveRen.Export.Excel.Page.TablesExport.OOXML
{
	/// <summary>
	/// Rectangle of cells with a zero-based RowIndex and ColIndex and spans in rows and columns; it
	/// serves as the dictionary key for images and hyperlinks.
	/// </summary>
	internal struct MergedRange
	{
		public readonly int RowIndex;
		public readonly int ColIndex;
		public readonly int RowSpan;
		public readonly int ColSpan;

		public MergedRange(int rowIndex, int colIndex, int rowSpan, int colSpan)
		{
			RowIndex = rowIndex;
			ColIndex = colIndex;
			RowSpan = rowSpan;
			ColSpan = colSpan;
		}

		public override bool Equals(object obj)
		{
			var m = (MergedRange) obj;
			return m.RowIndex == RowIndex && m.ColIndex == ColIndex && m.RowSpan == RowSpan && m.ColSpan == ColSpan;
		}

		/// <summary>
		/// Shift binds tighter than XOR, so each field lands in its own byte: (1, 2, 1, 1) gives 1
		/// ^ 512 ^ 65536 ^ 16777216 = 16843265.
		/// </summary>
		public override int GetHashCode() => RowIndex ^ ColIndex << 8 ^ RowSpan << 16 ^ ColSpan << 24;
	}

	/// <summary>
	/// Per-sheet state handed from WorkSheet to each of its rows; WorkSheet.Dispose reads the
	/// range, hyperlink and image collections to emit the closing elements.
	/// </summary>
	internal sealed class WorkSheetContext
	{
		public readonly int Columns;
		public readonly bool OverflowRows;
		public readonly IOrderedDictionary SharedStrings;
		public readonly IDictionary<CellStyle, int> CellStyles;
		public readonly IList<MergedRange> MergedRanges = new List<MergedRange>();
		public readonly IDictionary<string, Tuple<byte[], PartTypeInfo, SizeF>> UniqueImages = new Dictionary<string, Tuple<byte[], PartTypeInfo, SizeF>>();
		public readonly IDictionary<MergedRange, string> ImageRanges = new Dictionary<MergedRange, string>();
		public readonly IDictionary<MergedRange, string> ImageHyperlinks = new Dictionary<MergedRange, string>();
		public readonly IDictionary<MergedRange, string> Hyperlinks = new Dictionary<MergedRange, string>();

		public readonly DocumentFormat.OpenXml.Spreadsheet.Row RowElement = new DocumentFormat.OpenXml.Spreadsheet.Row();
		public readonly DocumentFormat.OpenXml.Spreadsheet.Cell CellElement = new DocumentFormat.OpenXml.Spreadsheet.Cell();
		public readonly CellValue CellValue = new CellValue();

		private readonly System.Text.StringBuilder _builder = new System.Text.StringBuilder();

		internal WorkSheetContext(int columns, bool overflowRows, IOrderedDictionary sharedStrings, IDictionary<CellStyle, int> cellStyles)
		{
			Columns = columns;
			OverflowRows = overflowRows;
			SharedStrings = sharedStrings;
			CellStyles = cellStyles;
		}

		/// <summary>
		/// Takes a zero-based column and a row number used as written, so callers add 1 to
		/// zero-based rows; GetReference(27, 5) appends "AB" then "5", giving "AB5".
		/// </summary>
		internal string GetReference(int colIndex, int rowIndex)
		{
			_builder.Clear();
			GetLetter(colIndex, _builder);
			_builder.Append(rowIndex);
			return _builder.ToString();
		}

		/// <summary>
		/// Bijective base-26 column letters: 0 gives "A", 25 gives "Z", 26 recurses with 0 then
		/// appends 'A' for "AA", and 701 recurses with 25 then appends 'Z' for "ZZ".
		/// </summary>
		private static void GetLetter(int index, System.Text.StringBuilder builder)
		{
			var num = index / 26;
			if (num > 0)
			{
				GetLetter(num - 1, builder);
				builder.Append((char) ((index % 26) + 'A'));
			}
			else
				builder.Append((char) ((index % 26) + 'A'));
		}
	}

	/// <summary>
	/// Input bag for the WorkSheet constructor; the sheet keeps only some values and uses the rest
	/// while writing the header elements.
	/// </summary>
	internal class WorksheetParameters
	{
		public IDictionary<CellStyle, int> CellStyles { get; set; }
		public IOrderedDictionary SharedStrings { get; set; }
		public WorksheetPart WorksheetPart { get; set; }
		public string TooManyRowsMessage { get; set; }
		public IList<float> Columns { get; set; }
		public float CharsPerInch { get; set; }
		public bool AutoRowsHeight { get; set; }
		public bool RightToLeft { get; set; }
		public int FrozenColumns { get; set; }
		public int FrozenRows { get; set; }
		public int SheetId { get; set; }
		public int Rows { get; set; }
	}

	/// <summary>
	/// <see cref="IWorkSheet"/> that writes data using <see cref="OpenXmlWriter"/>.
	/// </summary>
	internal class WorkSheet : IWorkSheet
	{
		/// <summary>
		/// Column and row limits of an Excel sheet; the column count is clamped to the first, and
		/// the row count is compared with the second.
		/// </summary>
		private const int MaxColumnsCount = 16384;
		private const int MaxRowsCount = 1048576;
		private readonly WorksheetPart _worksheetPart;
		private readonly OpenXmlWriter _writer;
		private readonly int _sheetId;
		private readonly WorkSheetContext _context;
		private readonly int _columnsCount;
		private readonly string _tooManyRowsMessage;
		private readonly bool _autoRowsHeight;
		/// <summary>
		/// Zero-based index of the next row; every AddRow call and the overflow message row advance
		/// it.
		/// </summary>
		private int _currentRowIndex;

		/// <summary>
		/// Inits a new instance of the class.
		/// </summary>
		public WorkSheet(WorksheetParameters parameters)
		{
			_worksheetPart = parameters.WorksheetPart;
			_sheetId = parameters.SheetId;
			// Only the first 16384 widths are used, so wider tables lose their extra columns here
			// and in every reference built from this count.
			_columnsCount = Math.Min(MaxColumnsCount, parameters.Columns.Count);
			_tooManyRowsMessage = parameters.TooManyRowsMessage;
			_autoRowsHeight = parameters.AutoRowsHeight;

			// Overflow is flagged in advance when the requested row count exceeds the limit.
			// OverflowRows then trips at index 1048574 instead of 1048575, which leaves room for
			// the message row that Dispose writes.
			_context = new WorkSheetContext(
				_columnsCount,
				parameters.Rows > MaxRowsCount,
				parameters.SharedStrings,
				parameters.CellStyles);

			// The writer emits elements in call order, and the schema requires dimension,
			// sheetViews, sheetFormatPr, cols, sheetData, then mergeCells, hyperlinks and drawing;
			// reordering these steps yields an invalid part. For the dimension, 3 columns and 10
			// rows give "A1:C10", zero columns give "A1", and rows above 1048576 are clamped.
			_writer = OpenXmlWriter.Create(_worksheetPart);

			_writer.WriteStartElement(new Worksheet());

			// <dimension/> - range of cells occupied by Worksheet
			_writer.WriteElement(new SheetDimension
			{
				Reference = _columnsCount == 0 ? "A1" : "A1:" + _context.GetReference(_columnsCount - 1, Math.Min(MaxRowsCount, parameters.Rows))
			});

			// <sheetViews/>
			ExcelExportSheetViews(parameters.RightToLeft, _sheetId == 1, parameters.FrozenRows, parameters.FrozenColumns);

			// <sheetFormatPr/> -  defines the default row hieght to be 12.75 points
			_writer.WriteElement(new SheetFormatProperties { DefaultRowHeight = 12.75 });

			// <cols/>
			if (_columnsCount > 0)
			{
				var colWidth = new double[_columnsCount];
				var colRepeats = new uint[_columnsCount];

				for (int i = 0; i < _columnsCount; i++)
				{
					// Multiplies by CharsPerInch, divides by 1440 and rounds to the nearest 1/96:
					// 100 with 10 chars per inch gives 0.694 * 96 = 66.67, rounded to 67, so the
					// width is 67/96. The rounding lets nearly equal widths match in the merge
					// pass below.
					colWidth[i] = Math.Round(parameters.Columns[i] * parameters.CharsPerInch / (20 * 72) * 96) / 96;
					colRepeats[i] = 1;
				}

				// combine repeated columns
				for (int i = _columnsCount - 1; i > 0; i--)
				{
					// Walks right to left so that runs accumulate on their leftmost column: widths
					// [5,5,5,8] turn repeats [1,1,1,1] into [3,0,0,1].
					if (colWidth[i] == colWidth[i - 1])
					{
						colRepeats[i - 1] = colRepeats[i - 1] + colRepeats[i];
						colRepeats[i] = 0;
					}
				}

				_writer.WriteStartElement(new Columns());
				// One Column instance is refilled and written for each run. Min and Max are
				// one-based and inclusive, so [3,0,0,1] produces 1..3 and 4..4.
				Column col = new Column();
				for (uint i = 0; i < _columnsCount; i++)
				{
					// skip empty columns
					if (colRepeats[i] != 0)
					{
						col.Min = (i + 1);
						col.Max = (i + colRepeats[i]);
						col.Width = colWidth[i];
						col.CustomWidth = true;
						_writer.WriteElement(col);
					}
				}

				_writer.WriteEndElement(); // Columns
			}

			// SheetData stays open until Dispose, and rows write their elements inside it.
			_writer.WriteStartElement(new SheetData());
		}

		/// <summary>
		/// Adds a new row to this sheet.
		/// </summary>
		/// <param name="length">The length of the row in points.</param>
		/// <param name="header">If true then all contents written into the row are treated as the header for the sheet - that is repeated on every sheet written.</param>
		/// <returns>An instance of <paramref name="IRow"/> representing a row in the Excel sheet.</returns>
		public IRow AddRow(float length, bool header)
		{
			// A zero length is passed when rows size themselves automatically; the post-increment
			// gives this row the current zero-based index.
			return new Row(_writer, _autoRowsHeight ? 0 : length, _currentRowIndex++, _context);
		}

		/// <summary>
		/// Returns <c>true</c> if the new rows should be treated as if the sheet were already full, otherwise false.
		/// If <c>true</c> the global processor will stop writing new rows to the sheet but will write all content for the rows already opened.
		/// The restriction of the Excel specification is that a sheet may not contain more the 1048576 rows.
		/// </summary>
		public bool OverflowRows => _currentRowIndex >= (MaxRowsCount - 1 - ((_context.OverflowRows) ? 1 : 0));

		/// <summary>
		/// Disposes the sheet. Calling this method flushes all the content written to it.
		/// </summary>
		public void Dispose()
		{
			// The message row is written last, inside SheetData, and spans every column; AddCell
			// may return null, hence the null-conditional calls.
			if (_context.OverflowRows)
			{
				using (var row = new Row(_writer, 0f, _currentRowIndex++, _context))
				{
					var cell = row.AddCell(0, 1, _columnsCount);
					cell?.SetStyle(new CellStyle(
						new CellFormat(
							FontData.Default,
							Color.Transparent, // fill color
							"@", // format code
							Borders.Empty // borders
						),
						new CellStyleFormat(
							HAlign.General,
							VAlign.Top,
							false,
							false,
							0
						)
					));
					cell?.SetValue(_tooManyRowsMessage, _tooManyRowsMessage);
				}
			}
			// SheetData must be closed before mergeCells, hyperlinks and drawing are written,
			// because these follow it in the schema.
			_writer.WriteEndElement(); // SheetData
			if (_context.MergedRanges.Count > 0)
			{
				_writer.WriteStartElement(new MergeCells {Count = (uint) _context.MergedRanges.Count});
				var mergeCell = new MergeCell();
				foreach (MergedRange mergedRange in _context.MergedRanges)
				{
					// Converts a zero-based range to an A1 range: RowIndex 2, ColIndex 1, RowSpan
					// 2, ColSpan 3 give "B3:D4".
					mergeCell.Reference = _context.GetReference(mergedRange.ColIndex, mergedRange.RowIndex + 1) + ":" +
																_context.GetReference(mergedRange.ColIndex + mergedRange.ColSpan - 1,
																	mergedRange.RowIndex + mergedRange.RowSpan);
					_writer.WriteElement(mergeCell);
				}

				_writer.WriteEndElement(); // MergeCells
			}

			if (_context.Hyperlinks.Count > 0)
			{
				_writer.WriteStartElement(new Hyperlinks());
				// Relationship ids count from 1, and only targets that parse consume a number
				// because the increment follows the null check. Each link points at the top-left
				// cell of its range.
				int nHyperlinkId = 1;
				var hyperlink = new Hyperlink();
				foreach (var hyperlinkPair in _context.Hyperlinks)
				{
					System.Uri hyperlinkTarget = CreateUri(hyperlinkPair.Value);
					if (hyperlinkTarget == null)
						continue;
					hyperlink.Reference = _context.GetReference(hyperlinkPair.Key.ColIndex, hyperlinkPair.Key.RowIndex + 1);
					string hyperlinkRelId = "rHyperlink" + nHyperlinkId++;
					_worksheetPart.AddHyperlinkRelationship(hyperlinkTarget, true, hyperlinkRelId);
					hyperlink.Id = hyperlinkRelId;
					_writer.WriteElement(hyperlink);
				}

				_writer.WriteEndElement(); // Hyperlinks
			}

			if (_context.UniqueImages.Count > 0)
			{
				// The drawing relationship id uses the sheet id. Each unique image gets one image
				// part named image{sheet}_{n}, and every range that shows the image refers to that
				// part through imagePartIds.
				string drawingsRelationshipId = "rDrawing" + _sheetId;
				var drawingsPart = _worksheetPart.AddNewPart<DrawingsPart>(drawingsRelationshipId);
				var imagePartIds = new Dictionary<string, string>(_context.UniqueImages.Count);
				int imageId = 1;
				foreach (var uniqueImage in _context.UniqueImages)
				{
					string id = $"image{_sheetId}_{imageId++}";
					var imagePart = drawingsPart.AddImagePart(uniqueImage.Value.Item2, id);
					using (var imageStream = new MemoryStream(uniqueImage.Value.Item1))
					{
						imagePart.FeedData(imageStream);
					}

					imagePartIds.Add(uniqueImage.Key, id);
				}

				var worksheetDrawing = new WorksheetDrawing();

				// The drawing is built in memory, saved into its own part, and then referenced by
				// a drawing element in the sheet.
				ExcelExportImages(drawingsPart, worksheetDrawing, imagePartIds);

				worksheetDrawing.Save(drawingsPart);
				_writer.WriteElement(new SheetDrawing {Id = drawingsRelationshipId});
			}

			_writer.WriteEndElement(); // Worksheet
			// Disposing the writer completes the worksheet part; no element can be added after
			// this.
			_writer.Dispose();
		}

		private void ExcelExportImages(DrawingsPart drawingsPart, WorksheetDrawing worksheetDrawing,
			Dictionary<string, string> imagePartIds)
		{
			// Drawing object ids start at 1. The hyperlink relationship id is built after the
			// increment, so the first picture with a link gets "rImageHyperlink2".
			int picIndex = 1;
			foreach (var rangeImageIdPair in _context.ImageRanges)
			{
				var customerPartId = imagePartIds[rangeImageIdPair.Value];

				var nonVisualProperties = new NonVisualDrawingProperties
				{
					Id = (uint) picIndex++,
					Name = customerPartId
				};
				if (_context.ImageHyperlinks.TryGetValue(rangeImageIdPair.Key, out string hyperlink))
				{
					System.Uri hyperlinkTarget = CreateUri(hyperlink);
					if (hyperlinkTarget != null)
					{
						var hyperlinkOnClick = new HyperlinkOnClick();
						nonVisualProperties.HyperlinkOnClick = hyperlinkOnClick;
						string hyperlinkRelId = "rImageHyperlink" + picIndex;
						drawingsPart.AddHyperlinkRelationship(hyperlinkTarget, true, hyperlinkRelId);
						hyperlinkOnClick.Id = hyperlinkRelId;
					}

				}

				var picLocks = new PictureLocks {NoChangeAspect = true};
				var nonVisualPictureDrawingProperties = new NonVisualPictureDrawingProperties {PictureLocks = picLocks};
				var nonVisualPictureProperties = new NonVisualPictureProperties
				{
					NonVisualDrawingProperties = nonVisualProperties,
					NonVisualPictureDrawingProperties = nonVisualPictureDrawingProperties
				};

				var blipFill = new BlipFill();
				var blip = new Blip {Embed = imagePartIds[rangeImageIdPair.Value]};
				blipFill.Blip = blip;
				blipFill.AppendChild(new Stretch {FillRectangle = new FillRectangle()});
				var offset = new Offset {X = 0, Y = 0};
				var sizeF = _context.UniqueImages[rangeImageIdPair.Value].Item3;
				// 635 EMU is 1/1440 inch, so the size is scaled as twips; 1440 becomes 914400 EMU,
				// one inch.
				var extent = new Extents {Cx = (long) (sizeF.Width * 635), Cy = (long) (sizeF.Height * 635)};

				var transform2D = new Transform2D {Offset = offset, Extents = extent};

				var prst = new PresetGeometry {AdjustValueList = new AdjustValueList(), Preset = ShapeTypeValues.Rectangle};
				var shapeProperties = new ShapeProperties
				{
					BlackWhiteMode = BlackWhiteModeValues.Auto,
					Transform2D = transform2D
				};
				shapeProperties.AppendChild(prst);

				var picture = new Picture
				{
					NonVisualPictureProperties = nonVisualPictureProperties,
					BlipFill = blipFill,
					ShapeProperties = shapeProperties
				};

				var mergedRangeOutput = rangeImageIdPair.Key;

				// The anchor starts at the range's top-left cell and ends at the cell just past
				// it. Row 2, column 1 with spans 2 and 3 anchor from (col 1, row 2) to (col 4, row
				// 4), and the stretch fill covers that area.
				var t2Cell = new TwoCellAnchor(
					new FromMarker
					{
						ColumnId = new ColumnId(mergedRangeOutput.ColIndex.ToString(CultureInfo.InvariantCulture)),
						ColumnOffset = new ColumnOffset("0"),
						RowId = new RowId(mergedRangeOutput.RowIndex.ToString(CultureInfo.InvariantCulture)),
						RowOffset = new RowOffset("0")
					},
					new ToMarker
					{
						ColumnId = new ColumnId((mergedRangeOutput.ColIndex + mergedRangeOutput.ColSpan).ToString(CultureInfo.InvariantCulture)),
						ColumnOffset = new ColumnOffset("0"),
						RowId = new RowId((mergedRangeOutput.RowIndex + mergedRangeOutput.RowSpan).ToString(CultureInfo.InvariantCulture)),
						RowOffset = new RowOffset("0")
					});
				t2Cell.Append(picture, new ClientData());


				worksheetDrawing.AppendChild(t2Cell);
			}
		}

		/// <summary>
		/// Turns backslashes into slashes and escapes the string. EscapeUriString turns "%" into
		/// "%25", and the regex undoes that for valid sequences: "a\b c%41" becomes "a/b%20c%2541"
		/// and then "a/b%20c%41". A string that still fails to parse gives null, and callers skip
		/// it.
		/// </summary>
		private static System.Uri CreateUri(string uriStr)
		{
			uriStr = System.Uri.EscapeUriString(uriStr.Replace('\\', '/'));
			// Existing percent-encoded sequences are kept as they were.
			uriStr = System.Text.RegularExpressions.Regex.Replace(uriStr, "%25([0-9A-Fa-f]{2})", "%$1");
			if (System.Uri.TryCreate(uriStr, UriKind.RelativeOrAbsolute, out Uri uri))
				return uri;
			return null;
		}

		/// <summary>
		/// Only the sheet with id 1 is marked as the selected tab. A frozen pane starts at the
		/// first unfrozen cell: 2 frozen rows and 1 frozen column give "B3".
		/// </summary>
		private void ExcelExportSheetViews(bool rightToLeft, bool isSelected, int frozenRows = 0, int frozenColumns = 0)
		{
			_writer.WriteStartElement(new SheetViews());
			// https://stackoverflow.com/questions/29699051/closedxml-freezing-panes-not-working
			// Freeze panes
			var sheetView = new SheetView {WorkbookViewId = (UInt32Value) 0U};
			if (isSelected)
				sheetView.TabSelected = isSelected;
			if (rightToLeft)
				sheetView.RightToLeft = true;

			if (frozenRows > 0 || frozenColumns > 0)
			{
				sheetView.Pane = new Pane
				{
					TopLeftCell = _context.GetReference(frozenColumns, frozenRows + 1),
					State = PaneStateValues.Frozen,
					HorizontalSplit = frozenColumns,
					VerticalSplit = frozenRows
				};
			}

			_writer.WriteElement(sheetView);
			_writer.WriteEndElement(); // SheetViews
		}

		internal WorkSheetContext ContextForTests => _context;
	}
}
