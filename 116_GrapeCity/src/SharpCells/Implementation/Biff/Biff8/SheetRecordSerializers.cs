using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GrapeCity.SharpCells.Implementation.Biff.Biff8
{
	/// <summary>
	/// DIMENSIONS: the first row and column with cells and one past the last (all zero for a sheet
	/// without cells or for a chart).
	/// </summary>
	internal class DimensionsRecordSerializer : RecordSerializer
	{
		public DimensionsRecordSerializer() : base(RecordId.Dimensions)
		{
		}

		public override void Write(SerializationManager manager, Context context)
		{
			int firstRow = 0, lastRow = -1, firstColumn = 0, lastColumn = -1;
			WorksheetContext worksheetContext = context as WorksheetContext;
			if (worksheetContext != null && worksheetContext.Sheet is WorksheetData)
			{
				foreach (SortedList<int, Cell> cells in worksheetContext.Worksheet.InternalRows)
				{
					foreach (Cell cell in cells.Values)
					{
						if (lastRow < 0)
						{
							firstRow = lastRow = cell.Row;
							firstColumn = lastColumn = cell.Column;
						}
						firstRow = Math.Min(firstRow, cell.Row);
						lastRow = Math.Max(lastRow, cell.Row);
						firstColumn = Math.Min(firstColumn, cell.Column);
						lastColumn = Math.Max(lastColumn, cell.Column);
					}
				}
			}
			BinaryWriter bw = manager.BinaryWriter;
			bw.Write(Id);
			bw.Write((short)14);
			bw.Write(firstRow);
			bw.Write(lastRow + 1);
			bw.Write((ushort)firstColumn);
			bw.Write((ushort)(lastColumn + 1));
			bw.Write((ushort)0);
		}
	}

	/// <summary>
	/// DBCELL: ends a block of rows with the offset back to its first ROW record and the offsets
	/// between the first cells of its rows.
	/// </summary>
	internal class DbCellRecordSerializer : RecordSerializer
	{
		private const int RowRecordLength = 20;

		public DbCellRecordSerializer() : base(RecordId.DBCell)
		{
		}

		public override void Write(SerializationManager manager, Context context)
		{
			RowBlockContext block = (RowBlockContext)context;
			BinaryWriter bw = manager.BinaryWriter;
			long position = bw.BaseStream.Position;
			bw.Write(Id);
			bw.Write((short)(4 + 2 * block.CellPositions.Count));
			bw.Write((uint)(position - block.RowPosition));
			// The first offset is taken from the second ROW record of the block, each next one
			// from the previous row's first cell.
			long from = block.RowPosition + RowRecordLength;
			foreach (long cellPosition in block.CellPositions)
			{
				bw.Write((ushort)(cellPosition - from));
				from = cellPosition;
			}
		}
	}

	/// <summary>
	/// INDEX: the rows a sheet uses; the blocks are not listed.
	/// </summary>
	internal class IndexRecordSerializer : RecordSerializer
	{
		public IndexRecordSerializer() : base(RecordId.Index)
		{
		}

		public override void Write(SerializationManager manager, Context context)
		{
			WorksheetData worksheet = ((WorksheetContext)context).Worksheet;
			int firstRow = 0, lastRow = 0;
			IList<SortedList<int, Cell>> rows = worksheet.InternalRows;
			if (rows.Count > 0)
			{
				firstRow = rows[0].Values[0].Row;
				lastRow = rows[rows.Count - 1].Values[0].Row + 1;
			}
			BinaryWriter bw = manager.BinaryWriter;
			bw.Write(Id);
			bw.Write((short)16);
			bw.Write(0);
			bw.Write(firstRow);
			bw.Write(lastRow);
			bw.Write(0);
		}
	}

	/// <summary>
	/// LABELSST: a text cell, whose text is the shared string at an index.
	/// </summary>
	internal class LabelSstRecordSerializer : RecordSerializer
	{
		public LabelSstRecordSerializer() : base(RecordId.LabelSst)
		{
		}

		public override void Read(SerializationManager manager, Context context)
		{
			WorksheetContext worksheetContext = (WorksheetContext)context;
			BinaryReader br = manager.BinaryReader;
			br.ReadInt16();
			int row = br.ReadUInt16();
			int column = br.ReadUInt16();
			int xf = br.ReadUInt16();
			int index = br.ReadInt32();
			Cell cell = worksheetContext.Worksheet.GetCell(row, column);
			cell.Value = worksheetContext.Sst[index];
			cell.CellXf.Reset(xf);
		}

		public override void Write(SerializationManager manager, Context context)
		{
			CellContext cellContext = (CellContext)context;
			Cell cell = cellContext.Cell;
			BinaryWriter bw = manager.BinaryWriter;
			bw.Write(Id);
			bw.Write((short)10);
			bw.Write((ushort)cell.Row);
			bw.Write((ushort)cell.Column);
			bw.Write((ushort)cell.CellXf.Index);
			bw.Write(cellContext.Sst.IndexOf((string)cell.Value));
		}
	}

	/// <summary>
	/// HORIZONTALPAGEBREAKS: the manual breaks before rows, each with its columns.
	/// </summary>
	internal class HPageBreakRecordSerializer : RecordSerializer
	{
		public HPageBreakRecordSerializer() : base(RecordId.HorizontalPageBreaks)
		{
		}

		public override void Write(SerializationManager manager, Context context)
		{
			System.Collections.ArrayList breaks = ((WorksheetContext)context).Worksheet.HPageBreaks;
			if (breaks.Count == 0)
				return;
			BinaryWriter bw = manager.BinaryWriter;
			bw.Write(Id);
			bw.Write((short)(2 + breaks.Count * 6));
			bw.Write((short)breaks.Count);
			foreach (HPageBreak rowBreak in breaks)
			{
				bw.Write((short)rowBreak.Row);
				bw.Write((short)rowBreak.FirstColumn);
				bw.Write((short)rowBreak.LastColumn);
			}
		}

		public override void Read(SerializationManager manager, Context context)
		{
			WorksheetData worksheet = ((WorksheetContext)context).Worksheet;
			BinaryReader br = manager.BinaryReader;
			br.ReadInt16();
			int count = br.ReadInt16();
			for (int i = 0; i < count; i++)
			{
				int row = br.ReadUInt16();
				int firstColumn = br.ReadUInt16();
				int lastColumn = br.ReadUInt16();
				worksheet.HPageBreaks.Add(new HPageBreak(row, firstColumn, lastColumn));
			}
		}
	}

	/// <summary>
	/// MERGECELLS: the merged areas of a sheet, at most 1026 a record.
	/// </summary>
	internal class MergeAreasRecordSerializer : RecordSerializer
	{
		private const int MaxAreas = 1026;

		public MergeAreasRecordSerializer() : base(RecordId.MergeAreas)
		{
		}

		public override void Write(SerializationManager manager, Context context)
		{
			List<WorksheetData.AreaAddress> areas = new List<WorksheetData.AreaAddress>(((WorksheetContext)context).Worksheet.MergedAreas.Values);
			BinaryWriter bw = manager.BinaryWriter;
			for (int start = 0; start < areas.Count; start += MaxAreas)
			{
				int count = Math.Min(MaxAreas, areas.Count - start);
				bw.Write(Id);
				bw.Write((short)(2 + count * 8));
				bw.Write((ushort)count);
				for (int i = start; i < start + count; i++)
				{
					bw.Write((ushort)areas[i].FirstRow);
					bw.Write((ushort)areas[i].LastRow);
					bw.Write((ushort)areas[i].FirstColumn);
					bw.Write((ushort)areas[i].LastColumn);
				}
			}
		}

		/// <summary>The cells of a merged area besides its first become part of it.</summary>
		public override void Read(SerializationManager manager, Context context)
		{
			WorksheetData worksheet = ((WorksheetContext)context).Worksheet;
			BinaryReader br = manager.BinaryReader;
			br.ReadInt16();
			int count = br.ReadUInt16();
			for (int i = 0; i < count; i++)
			{
				WorksheetData.AreaAddress area = new WorksheetData.AreaAddress(br.ReadUInt16(), br.ReadUInt16(), br.ReadUInt16(), br.ReadUInt16());
				worksheet.MergedAreas[new WorksheetData.CellAddress(area.FirstRow, area.FirstColumn)] = area;
				Cell keyCell = worksheet.GetCell(area.FirstRow, area.FirstColumn);
				foreach (Cell cell in worksheet.GetCells(area.FirstRow, area.LastRow - area.FirstRow + 1, area.FirstColumn, area.LastColumn - area.FirstColumn + 1, true))
				{
					if (cell != keyCell)
						cell.Merge(keyCell);
				}
			}
		}
	}

	/// <summary>
	/// CONDFMT: a group of conditional formats, its bounding area and its areas; the CF records
	/// of its conditions follow.
	/// </summary>
	internal class CondFmtRecordSerializer : RecordSerializer
	{
		public CondFmtRecordSerializer() : base(RecordId.CondFmt)
		{
		}

		public override void Write(SerializationManager manager, Context context)
		{
			FormatConditionContext conditionContext = (FormatConditionContext)context;
			FormatConditions group = (FormatConditions)conditionContext.Worksheet.FormatConditions[conditionContext.ConditionIndex];
			int firstRow = int.MaxValue, lastRow = 0, firstColumn = int.MaxValue, lastColumn = 0;
			foreach (CellReference location in group.Locations)
			{
				firstRow = Math.Min(firstRow, location.Cell1.Row.Index);
				lastRow = Math.Max(lastRow, location.Cell2.Row.Index);
				firstColumn = Math.Min(firstColumn, location.Cell1.Col.Index);
				lastColumn = Math.Max(lastColumn, location.Cell2.Col.Index);
			}
			BinaryWriter bw = manager.BinaryWriter;
			bw.Write(Id);
			bw.Write((short)(14 + 8 * group.Locations.Count));
			bw.Write((ushort)group.Conditions.Count);
			// Recalculation flag and the group's number.
			bw.Write((ushort)((conditionContext.ConditionIndex + 1) << 1));
			bw.Write((ushort)firstRow);
			bw.Write((ushort)lastRow);
			bw.Write((ushort)firstColumn);
			bw.Write((ushort)lastColumn);
			bw.Write((ushort)group.Locations.Count);
			foreach (CellReference location in group.Locations)
				Utility.WriteCellReference(bw, location);
		}

		public override void Read(SerializationManager manager, Context context)
		{
			WorksheetData worksheet = ((WorksheetContext)context).Worksheet;
			BinaryReader br = manager.BinaryReader;
			int size = br.ReadUInt16();
			long end = br.BaseStream.Position + size;
			br.ReadUInt16();
			br.ReadUInt16();
			br.ReadBytes(8);
			int count = br.ReadUInt16();
			FormatConditions group = new FormatConditions();
			for (int i = 0; i < count; i++)
				group.Locations.Add(Utility.ReadCellReference(br));
			worksheet.FormatConditions.Add(group);
			br.BaseStream.Position = end;
		}
	}

	/// <summary>
	/// HLINK: a hyperlink, its anchor cells and where it leads: a URL, a file or a place in this
	/// workbook, with the text it shows.
	/// </summary>
	internal class HyperlinkRecordSerializer : RecordSerializer
	{
		private static readonly Guid StdLink = new Guid("79EAC9D0-BAF9-11CE-8C82-00AA004BA90B");
		private static readonly Guid UrlMoniker = new Guid("79EAC9E0-BAF9-11CE-8C82-00AA004BA90B");
		private static readonly Guid FileMoniker = new Guid("00000303-0000-0000-C000-000000000046");

		private const uint HasMoniker = 0x01;
		private const uint IsAbsolute = 0x02;
		private const uint HasLocation = 0x08;
		private const uint HasDisplayName = 0x14;
		private const uint HasFrameName = 0x80;
		private const uint MonikerSavedAsString = 0x100;

		public HyperlinkRecordSerializer() : base(RecordId.HLink)
		{
		}

		public override void Write(SerializationManager manager, Context context)
		{
			WorksheetIndexedItemContext linkContext = (WorksheetIndexedItemContext)context;
			Hyperlink link = (Hyperlink)linkContext.Worksheet.Hyperlinks[linkContext.Index];
			MemoryStream body = new MemoryStream();
			BinaryWriter bw = new BinaryWriter(body);
			bw.Write((ushort)link.Location.Cell1.Row.Index);
			bw.Write((ushort)link.Location.Cell2.Row.Index);
			bw.Write((ushort)link.Location.Cell1.Col.Index);
			bw.Write((ushort)link.Location.Cell2.Col.Index);
			bw.Write(StdLink.ToByteArray());
			bw.Write(2u);
			uint flags = 0;
			if (link.Address.Length > 0)
				flags |= HasMoniker | IsAbsolute;
			if (link.SubAddress.Length > 0)
				flags |= HasLocation;
			if (link.TextToDisplay.Length > 0)
				flags |= HasDisplayName;
			bw.Write(flags);
			if (link.TextToDisplay.Length > 0)
				WriteString(bw, link.TextToDisplay);
			if (link.Address.Length > 0)
			{
				bw.Write(UrlMoniker.ToByteArray());
				bw.Write((uint)((link.Address.Length + 1) * 2));
				bw.Write(Encoding.Unicode.GetBytes(link.Address + "\0"));
			}
			if (link.SubAddress.Length > 0)
				WriteString(bw, link.SubAddress);

			BinaryWriter writer = manager.BinaryWriter;
			writer.Write(Id);
			writer.Write((short)body.Length);
			writer.Write(body.ToArray());
		}

		public override void Read(SerializationManager manager, Context context)
		{
			WorksheetData worksheet = ((WorksheetContext)context).Worksheet;
			BinaryReader br = manager.BinaryReader;
			int size = br.ReadUInt16();
			long end = br.BaseStream.Position + size;
			int firstRow = br.ReadUInt16(), lastRow = br.ReadUInt16(), firstColumn = br.ReadUInt16(), lastColumn = br.ReadUInt16();
			Hyperlink link = new Hyperlink(worksheet, new CellReference(new CellReference.Cell(firstColumn, firstRow), new CellReference.Cell(lastColumn, lastRow)));
			br.ReadBytes(16 + 4);
			uint flags = br.ReadUInt32();
			if ((flags & HasDisplayName) == HasDisplayName)
				link.TextToDisplay = ReadString(br);
			if ((flags & HasFrameName) != 0)
				ReadString(br);
			if ((flags & HasMoniker) != 0)
			{
				if ((flags & MonikerSavedAsString) != 0)
					link.Address = ReadString(br);
				else
					link.Address = ReadMoniker(br);
			}
			if ((flags & HasLocation) != 0)
				link.SubAddress = ReadString(br);
			worksheet.Hyperlinks.Add(link);
			br.BaseStream.Position = end;
		}

		private static string ReadMoniker(BinaryReader br)
		{
			Guid moniker = new Guid(br.ReadBytes(16));
			if (moniker == UrlMoniker)
			{
				int length = br.ReadInt32();
				return Encoding.Unicode.GetString(br.ReadBytes(length)).TrimEnd('\0');
			}
			if (moniker == FileMoniker)
			{
				br.ReadUInt16();
				int length = br.ReadInt32();
				string path = Encoding.Default.GetString(br.ReadBytes(length)).TrimEnd('\0');
				br.ReadBytes(2 + 2 + 20);
				int unicodeSize = br.ReadInt32();
				if (unicodeSize > 0)
				{
					int unicodeLength = br.ReadInt32();
					br.ReadUInt16();
					path = Encoding.Unicode.GetString(br.ReadBytes(unicodeLength));
				}
				return path;
			}
			return string.Empty;
		}

		/// <summary>A character count with the closing null, then the UTF-16 characters.</summary>
		private static void WriteString(BinaryWriter bw, string text)
		{
			bw.Write((uint)(text.Length + 1));
			bw.Write(Encoding.Unicode.GetBytes(text + "\0"));
		}

		private static string ReadString(BinaryReader br)
		{
			int length = br.ReadInt32();
			return Encoding.Unicode.GetString(br.ReadBytes(length * 2)).TrimEnd('\0');
		}
	}
}
