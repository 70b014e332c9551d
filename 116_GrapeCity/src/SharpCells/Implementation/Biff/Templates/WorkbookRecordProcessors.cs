using System;
using System.Collections;
using System.IO;
using GrapeCity.SharpCells.Implementation.Biff.Templates.Drawing;

namespace GrapeCity.SharpCells.Implementation.Biff.Templates
{
	/// <summary>
	/// BOF: the workbook globals' BOF is copied; a BOF inside a worksheet opens the chart of the
	/// worksheet's last shape; any other opens the next sheet of the BOUNDSHEET records.
	/// </summary>
	internal class BofRecordProcessor : RecordProcessor
	{
		private const ushort WorkbookGlobals = 0x0005;

		public BofRecordProcessor() : base(RecordId.BofBiff8)
		{
		}

		public override void Process(TemplateProcessingContext context)
		{
			ushort size = context.Input.ReadUInt16();
			byte[] data = context.Input.ReadBytes(size);
			if (BitConverter.ToUInt16(data, 2) == WorkbookGlobals)
			{
				context.Output.Write((short)Id);
				context.Output.Write(size);
				context.Output.Write(data);
			}
			else if (context.InsideSheet)
			{
				Sheet worksheet = context.Sheets[context.CurrentSheetIndex];
				int last = worksheet.Shapes.Count - 1;
				Chart chart = new Chart(context) { BofData = data, Index = worksheet.Index };
				worksheet.Shapes[last] = new ChartShape((UnparsedShape)worksheet.Shapes[last], chart);
				context.InsideChart = true;
				context.OpenedChartCount++;
			}
			else
			{
				context.CurrentSheetIndex++;
				context.InsideSheet = true;
				context.CurrentSheet.BofData = data;
			}
		}
	}

	/// <summary>
	/// BOUNDSHEET. Reading, the first one marks where the output is taken up again and each gives
	/// a sheet. Writing, the first one fills all worksheets from the data sources, then writes a
	/// BOUNDSHEET for each sheet there is now; the position fields are filled as the sheets are
	/// written.
	/// </summary>
	internal class BoundSheetRecordProcessor : RecordProcessor
	{
		private const byte WorksheetType = 0;
		private const byte ChartType = 2;

		public BoundSheetRecordProcessor() : base(RecordId.BoundSheet)
		{
		}

		public override void Process(TemplateProcessingContext context)
		{
			if (context.Reading)
			{
				if (context.SheetCount == 0)
					context.PushState();
				byte[] data = context.Input.ReadBytes(context.Input.ReadUInt16());
				BinaryReader reader = new BinaryReader(new MemoryStream(data, 6, data.Length - 6));
				Sheet sheet = data[5] == WorksheetType ? new Worksheet(context)
					: data[5] == ChartType ? new Chart(context) : new Sheet(context);
				sheet.Visibility = data[4];
				sheet.SheetType = data[5];
				sheet.Name = Utility.ReadN1UnicodeString(reader);
				sheet.Index = context.SheetCount;
				context.Sheets.Add(sheet);
				context.SheetCount++;
				return;
			}

			SkipRecord(context);
			if (context.BoundSheetPositions.Count > 0)
				return;
			context.CurrentSheetIndex = -1;
			BuildSheets(context);
			BinaryWriter bw = context.Output;
			foreach (Sheet sheet in context.Sheets)
			{
				bw.Write((short)Id);
				bw.Write((short)(6 + 2 + Utility.UnicodeCountBytes(sheet.Name)));
				context.BoundSheetPositions.Add(sheet, bw.BaseStream.Position);
				bw.Write(0);
				bw.Write(sheet.Visibility);
				bw.Write(sheet.SheetType);
				Utility.WriteN1UnicodeString(bw, sheet.Name);
			}
		}

		/// <summary>
		/// The areas of all worksheets are built before any is filled, because filling one moves
		/// the 3D references that other sheets' formulas hold to it; a sheet whose name is a tag
		/// is replaced by the sheets it gives.
		/// </summary>
		private static void BuildSheets(TemplateProcessingContext context)
		{
			ArrayList templates = new ArrayList();
			foreach (Sheet sheet in context.Sheets)
				templates.Add(sheet);
			foreach (Sheet sheet in templates)
			{
				if (sheet is Worksheet)
					((Worksheet)sheet).BuildAreas(context);
			}
			foreach (Sheet sheet in templates)
				sheet.BuildContents(context);
			foreach (Sheet sheet in context.Sheets)
			{
				if (sheet is Worksheet)
					((Worksheet)sheet).ProcessAutofit();
			}
		}
	}

	/// <summary>
	/// SST. Reading, its strings (with those of its CONTINUE records) are the shared strings the
	/// cells refer to. Writing, the strings are written as they are after filling: first the
	/// drawing group of the shapes and images, then the SST and EXTSST, the rest of the workbook
	/// globals, their EOF and the sheets.
	/// </summary>
	internal class SstRecordProcessor : RecordProcessor
	{
		/// <summary>The most a record holds after its id and length.</summary>
		private const int MaxRecordData = 8224;

		public SstRecordProcessor() : base(RecordId.Sst)
		{
		}

		public override void Process(TemplateProcessingContext context)
		{
			if (context.Reading)
			{
				BinaryReader reader = new BinaryReader(new MemoryStream(new ByteSplitter().ReadStrings(context.Input, (ushort)RecordId.Sst)));
				reader.ReadInt32();
				int count = reader.ReadInt32();
				for (int i = 0; i < count && reader.BaseStream.Position < reader.BaseStream.Length; i++)
					context.Sst.Add(Utility.ReadN2UnicodeString(reader));
				return;
			}

			new ByteSplitter().Read(context.Input, (ushort)RecordId.Sst);
			if (context.ShapeGroupHelper != null || context.UniqueImages.Count > 0)
				MsoDrawingGroup.Write(context);
			WriteSst(context);
			// The EXTSST after it has no lookup buckets, as the workbook writer's; the template's
			// own is read and dropped.
			context.Output.Write((short)RecordId.ExtSst);
			context.Output.Write((short)2);
			context.Output.Write((short)8);
			CopyGlobals(context);
			context.Output.Write((short)RecordId.Eof);
			context.Output.Write((short)0);
			foreach (Sheet sheet in context.Sheets)
				sheet.Write(context);
		}

		/// <summary>
		/// Writes the strings as an SST record and as many CONTINUE records as they need; a string
		/// that goes on in a CONTINUE record starts it again with its option byte.
		/// </summary>
		private static void WriteSst(TemplateProcessingContext context)
		{
			ArrayList records = new ArrayList();
			MemoryStream record = new MemoryStream();
			BinaryWriter bw = new BinaryWriter(record);
			// The SST record holds the two counts before its strings.
			int capacity = MaxRecordData - 8;
			int total = 0;
			for (int i = 0; i < context.Sst.Count; i++)
			{
				string s = context.Sst[i];
				total++;
				// The character count and the option byte stay in one record with a character.
				if (record.Length + 5 > capacity)
				{
					records.Add(record.ToArray());
					record = new MemoryStream();
					bw = new BinaryWriter(record);
					capacity = MaxRecordData;
				}
				bw.Write((ushort)s.Length);
				bw.Write((byte)1);
				int written = 0;
				while (written < s.Length)
				{
					int room = (int)(capacity - record.Length) / 2;
					if (room == 0)
					{
						records.Add(record.ToArray());
						record = new MemoryStream();
						bw = new BinaryWriter(record);
						capacity = MaxRecordData;
						bw.Write((byte)1);
						room = (MaxRecordData - 1) / 2;
					}
					int n = Math.Min(room, s.Length - written);
					bw.Write(System.Text.Encoding.Unicode.GetBytes(s.Substring(written, n)));
					written += n;
				}
			}
			records.Add(record.ToArray());

			BinaryWriter output = context.Output;
			for (int i = 0; i < records.Count; i++)
			{
				byte[] data = (byte[])records[i];
				if (i == 0)
				{
					output.Write((short)RecordId.Sst);
					output.Write((ushort)(8 + data.Length));
					output.Write(total);
					output.Write(context.Sst.Count);
				}
				else
				{
					output.Write((short)RecordId.Continue);
					output.Write((ushort)data.Length);
				}
				output.Write(data);
			}
		}

		/// <summary>Gives the records after the SST up to the globals' EOF to their processors.</summary>
		private static void CopyGlobals(TemplateProcessingContext context)
		{
			while (true)
			{
				RecordId id = (RecordId)context.Input.ReadInt16();
				if (id == RecordId.Eof)
				{
					context.Input.BaseStream.Position -= 2;
					return;
				}
				context.GetRecordProcessor(id).Process(context);
			}
		}
	}

	/// <summary>
	/// SUPBOOK is copied. The EXTERNSHEET after it is read for its sheet indexes only, so it is
	/// written here from those indexes, each a reference to this workbook's own sheet.
	/// </summary>
	internal class SupBookRecordProcessor : RecordProcessor
	{
		public SupBookRecordProcessor() : base(RecordId.SupBook)
		{
		}

		public override void Process(TemplateProcessingContext context)
		{
			CopyContents(context);
			bool externSheetNext = context.Input.ReadInt16() == (short)RecordId.ExternSheet;
			context.Input.BaseStream.Position -= 2;
			if (context.Reading || !externSheetNext)
				return;
			BinaryWriter bw = context.Output;
			bw.Write((short)RecordId.ExternSheet);
			bw.Write((short)(2 + 6 * context.ExternSheetTable.Count));
			bw.Write((short)context.ExternSheetTable.Count);
			foreach (int index in context.ExternSheetTable)
			{
				bw.Write((short)0);
				bw.Write((short)index);
				bw.Write((short)index);
			}
		}
	}
}
