using System;
using System.Collections.Generic;
using System.Globalization;
using Infragistics.Documents.Excel.Filtering;

namespace Infragistics.Documents.Excel.Serialization
{
	/// <summary>
	/// The kind of sheet a BIFF substream holds, from the type field of its BOF record.
	/// </summary>
	internal enum BiffSheetType
	{
		/// <summary>A worksheet or a dialog sheet (0x0010).</summary>
		Worksheet = 0x0010,

		/// <summary>A chart sheet (0x0020).</summary>
		Chart = 0x0020,

		/// <summary>An Excel 4.0 macro sheet (0x0040).</summary>
		MacroSheet = 0x0040,

		/// <summary>A Visual Basic module (0x0006).</summary>
		VisualBasicModule = 0x0006,
	}

	/// <summary>
	/// What the readers of the file formats share: the workbook being filled and the fonts in the
	/// order of the file, which other records refer to by index.
	/// </summary>
	internal abstract class WorkbookLoadManager
	{
		private readonly Workbook workbook;
		private readonly List<WorkbookFontData> fonts = new List<WorkbookFontData>();

		protected WorkbookLoadManager(Workbook workbook)
		{
			this.workbook = workbook;
		}

		internal Workbook Workbook { get { return this.workbook; } }

		/// <summary>The fonts read so far, by their index in the file.</summary>
		internal List<WorkbookFontData> Fonts { get { return this.fonts; } }

		/// <summary>
		/// The target of a hyperlink from the external target (a URL or file) and the location in
		/// the document. Without an external target the location is resolved in the workbook: a
		/// cell, a region or a named reference. A location that can't be resolved, or one that goes
		/// with an external target, stays text ("target#location").
		/// </summary>
		internal static object CombineHyperlinkTargetAndLocation(Workbook workbook, string target, string location)
		{
			if (string.IsNullOrEmpty(location))
				return target;

			if (string.IsNullOrEmpty(target) == false)
				return target + "#" + location;

			object resolved = ResolveHyperlinkLocation(workbook, location);
			return resolved ?? location;
		}

		private static object ResolveHyperlinkLocation(Workbook workbook, string location)
		{
			if (workbook == null)
				return null;

			string address = location.Trim();
			if (address.StartsWith("#", StringComparison.Ordinal))
				address = address.Substring(1);

			int bang = address.LastIndexOf('!');
			if (bang <= 0)
			{
				// No sheet: a named reference of the workbook.
				return workbook.GetNormalNamedItem(address, workbook) as NamedReference;
			}

			string sheetName = address.Substring(0, bang);
			if (sheetName.Length >= 2 && sheetName[0] == '\'' && sheetName[sheetName.Length - 1] == '\'')
				sheetName = sheetName.Substring(1, sheetName.Length - 2).Replace("''", "'");

			if (workbook.Worksheets.Exists(sheetName) == false)
				return null;

			Worksheet worksheet = workbook.Worksheets[sheetName];
			string regionText = address.Substring(bang + 1);

			int firstRow, lastRow;
			short firstColumn, lastColumn;
			Utilities.ParseRegionAddress(regionText, workbook.CurrentFormat, CellReferenceMode.A1, CultureInfo.InvariantCulture,
				null, 0, out firstRow, out firstColumn, out lastRow, out lastColumn);

			if (firstRow < 0)
				return workbook.GetNormalNamedItem(regionText, worksheet) as NamedReference;

			if (lastRow < 0)
				return worksheet.Rows[firstRow].Cells[firstColumn];

			return worksheet.GetCachedRegion(firstRow, firstColumn, lastRow, lastColumn);
		}
	}

	/// <summary>
	/// What the writers of the file formats share: the workbook being written and the fonts in the
	/// order they are written, which other records refer to by index.
	/// </summary>
	internal abstract class WorkbookSaveManager
	{
		private readonly Workbook workbook;
		private readonly List<WorkbookFontData> fonts = new List<WorkbookFontData>();

		protected WorkbookSaveManager(Workbook workbook)
		{
			this.workbook = workbook;
		}

		internal Workbook Workbook { get { return this.workbook; } }

		/// <summary>The differential format of a color filter: the fill or the font color it keeps.</summary>
		internal WorksheetCellFormatData CreateDxf(IColorFilter filter)
		{
			WorksheetCellFormatData format = this.Workbook.CreateNewWorksheetCellFormatInternal(WorksheetCellFormatType.DifferentialFormat);
			if (filter.IsCellColorFilter)
				format.SetValue(CellFormatValue.Fill, ((FillFilter)filter).Fill);
			else
				format.SetValue(CellFormatValue.FontColorInfo, ((FontColorFilter)filter).FontColorInfo);
			return format;
		}

		/// <summary>The fonts written, by their index in the file.</summary>
		internal List<WorkbookFontData> Fonts { get { return this.fonts; } }

		/// <summary>
		/// Splits a hyperlink's target: a place in the workbook (a cell, region or name, or text
		/// after #) is the fragment; an address outside it is the protocol (the url or file), with
		/// any fragment after its #; the file name is the protocol where it names no scheme.
		/// </summary>
		internal static void SeparateHyperlinkInfo(WorksheetHyperlink hyperlink, out string protocol, out string fragment, out string fileName)
		{
			protocol = fragment = fileName = null;
			string address = hyperlink.TargetAddress;
			if (string.IsNullOrEmpty(address))
				return;

			if (hyperlink.Target is string == false)
			{
				fragment = address;
				return;
			}

			int hash = address.IndexOf('#');
			if (hash >= 0)
			{
				fragment = address.Substring(hash + 1);
				address = address.Substring(0, hash);
			}

			if (address.Length == 0)
				return;

			protocol = address;
			if (address.IndexOf(':') <= 1)
				fileName = address;
		}
	}

	/// <summary>What a writer works out once about a sheet: the relationship id of its background picture's part.</summary>
	internal class SheetSerializationCache
	{
		internal string ImageBackgroundId { get; set; }
	}

	/// <summary>
	/// What a writer works out once about a worksheet: the range of its cells, its first row and
	/// column and those one past its last ("the undefined tail"), all zero for an empty sheet.
	/// </summary>
	internal sealed class WorksheetSerializationCache : SheetSerializationCache
	{
		internal WorksheetSerializationCache(Worksheet worksheet, WorkbookSaveFilter filter)
		{
			List<KeyValuePair<WorksheetCellAddress, WorksheetCellComment>> comments = new List<KeyValuePair<WorksheetCellAddress, WorksheetCellComment>>();
			if (worksheet.HasCellOwnedComments)
				comments.AddRange(worksheet.CellOwnedComments);
			comments.Sort((x, y) => x.Key.RowIndex != y.Key.RowIndex ? x.Key.RowIndex.CompareTo(y.Key.RowIndex) : x.Key.ColumnIndex.CompareTo(y.Key.ColumnIndex));
			this.CommentShapes = comments.ConvertAll(pair => pair.Value);

			int firstRow = int.MaxValue, lastRow = -1, firstColumn = int.MaxValue, lastColumn = -1;
			foreach (WorksheetRow row in filter.GetRows(worksheet, false))
			{
				foreach (short column in row.PopulatedColumnIndexes)
				{
					firstRow = Math.Min(firstRow, row.Index);
					lastRow = Math.Max(lastRow, row.Index);
					firstColumn = Math.Min(firstColumn, column);
					lastColumn = Math.Max(lastColumn, column);
				}
			}

			if (lastRow < 0)
				return;

			this.FirstRow = (uint)firstRow;
			this.FirstRowInUndefinedTail = (uint)(lastRow + 1);
			this.FirstColumn = (ushort)firstColumn;
			this.FirstColumnInUndefinedTail = (ushort)(lastColumn + 1);
		}

		/// <summary>The comments of the worksheet's cells, row by row, as its legacy drawing writes them.</summary>
		internal IList<WorksheetCellComment> CommentShapes { get; private set; }

		internal uint FirstRow { get; private set; }

		internal uint FirstRowInUndefinedTail { get; private set; }

		internal ushort FirstColumn { get; private set; }

		internal ushort FirstColumnInUndefinedTail { get; private set; }

		/// <summary>The dxfIds of the fill and font color sort conditions of the worksheet's sort, by the condition's index.</summary>
		internal Dictionary<int, uint> SortConditionDxfIds { get; } = new Dictionary<int, uint>();

		/// <summary>The same for the sort of the worksheet's filter.</summary>
		internal Dictionary<int, uint> FilterSortConditionDxfIds { get; } = new Dictionary<int, uint>();

		internal uint? GetWorksheetSortConditionDxfIds(int index)
		{
			uint dxfId;
			return this.SortConditionDxfIds.TryGetValue(index, out dxfId) ? dxfId : (uint?)null;
		}

		internal uint? GetWorksheetFilterSortConditionDxfIds(short index)
		{
			uint dxfId;
			return this.FilterSortConditionDxfIds.TryGetValue(index, out dxfId) ? dxfId : (uint?)null;
		}
	}
}
