using System;
using System.Collections;
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff.Templates
{
	/// <summary>
	/// A sheet of the template workbook as its BOUNDSHEET and BOF records describe it: the records
	/// before its cells and after them, kept as read, and its shapes. A sheet that is no worksheet
	/// is written back as read.
	/// </summary>
	internal class Sheet : ICloneable
	{
		public TemplateProcessingContext context;

		/// <summary>The sheet type of the BOUNDSHEET record (0 worksheet, 1 macro, 2 chart, 6 module).</summary>
		public byte SheetType;
		/// <summary>The visibility of the BOUNDSHEET record (0 visible, 1 hidden, 2 very hidden).</summary>
		public byte Visibility;
		public string Name;
		public int Index;
		/// <summary>The body of the sheet's BOF record.</summary>
		public byte[] BofData;

		public BiffRecords PreContentsRecords = new BiffRecords();
		public BiffRecords PostContentsRecords = new BiffRecords();
		/// <summary>True until the first row or the window settings are read.</summary>
		public bool ReadingPreConntents = true;

		public ArrayList Shapes = new ArrayList();
		public ArrayList ResultShapes = new ArrayList();
		public MsoDrawingContainer MsoDrawingContainer = new MsoDrawingContainer();

		public Sheet(TemplateProcessingContext context)
		{
			this.context = context;
		}

		/// <summary>Keeps a record of the sheet with those before or after its cells.</summary>
		public virtual void Add(short id, byte[] data)
		{
			(ReadingPreConntents ? PreContentsRecords : PostContentsRecords).Add(new BiffRecord(id, data));
		}

		public virtual void Write(TemplateProcessingContext context)
		{
			UpdateBoundSheetPosition(context);
			WriteBof(context);
			PreContentsRecords.Write(context.Output);
			WriteContents(context);
			PostContentsRecords.Write(context.Output);
			WriteEof(context);
		}

		public virtual void WriteContents(TemplateProcessingContext context)
		{
		}

		/// <summary>Fills the sheet from the data sources; a sheet that is no worksheet has no tags.</summary>
		public virtual void BuildContents(TemplateProcessingContext context)
		{
		}

		public virtual object Clone()
		{
			Sheet sheet = (Sheet)MemberwiseClone();
			sheet.PreContentsRecords = (BiffRecords)PreContentsRecords.Clone();
			sheet.PostContentsRecords = (BiffRecords)PostContentsRecords.Clone();
			sheet.MsoDrawingContainer = new MsoDrawingContainer();
			return sheet;
		}

		/// <summary>
		/// Writes where the sheet starts into the position field of its BOUNDSHEET record, when the
		/// workbook globals have one for it.
		/// </summary>
		protected void UpdateBoundSheetPosition(TemplateProcessingContext context)
		{
			if (!context.BoundSheetPositions.Contains(this))
				return;
			Stream output = context.Output.BaseStream;
			long start = output.Position;
			output.Position = (long)context.BoundSheetPositions[this];
			context.Output.Write((int)start);
			output.Position = start;
		}

		protected void WriteBof(TemplateProcessingContext context)
		{
			context.Output.Write((short)RecordId.BofBiff8);
			context.Output.Write((ushort)BofData.Length);
			context.Output.Write(BofData);
		}

		protected void WriteEof(TemplateProcessingContext context)
		{
			context.Output.Write((short)RecordId.Eof);
			context.Output.Write((short)0);
		}
	}

	/// <summary>The sheets of the template workbook in the order of their BOUNDSHEET records.</summary>
	internal class Sheets : IEnumerable
	{
		private ArrayList sheets = new ArrayList();

		public Sheet this[int index]
		{
			get { return (Sheet)sheets[index]; }
		}

		public int Count
		{
			get { return sheets.Count; }
		}

		public void Add(Sheet sheet)
		{
			sheets.Add(sheet);
		}

		/// <summary>Removes the sheet of that name.</summary>
		public void Remove(string name)
		{
			for (int i = 0; i < sheets.Count; i++)
			{
				if (((Sheet)sheets[i]).Name == name)
				{
					sheets.RemoveAt(i);
					return;
				}
			}
		}

		public IEnumerator GetEnumerator()
		{
			return sheets.GetEnumerator();
		}

		/// <summary>
		/// Moves the 3D references of every worksheet's formulas that point at the updated sheet,
		/// as cells are inserted there.
		/// </summary>
		public void Insert3dFormulas(CellReference reference, ShiftDirection shift, bool grow, Worksheet updated)
		{
			foreach (Sheet sheet in sheets)
			{
				if (sheet is Worksheet)
					((Worksheet)sheet).Insert3dFormulas(reference, shift, grow, updated);
			}
		}
	}

	/// <summary>
	/// A chart of the template: a chart sheet, or the chart substream of a chart shape in a
	/// worksheet. Its records are kept as read; the series' AI records are kept parsed, so that
	/// their formulas follow the cells they refer to.
	/// </summary>
	internal class Chart : Sheet
	{
		public ArrayList SeriesCollection = new ArrayList();

		public Chart(TemplateProcessingContext context) : base(context)
		{
		}

		/// <summary>An AI record belongs to the series before it.</summary>
		public override void Add(short id, byte[] data)
		{
			if (id == (short)RecordId.Ai && SeriesCollection.Count > 0)
			{
				AiRecord ai = new AiRecord(data, context.ExternalData);
				((Series)SeriesCollection[SeriesCollection.Count - 1]).AiRecords.Add(ai);
				(ReadingPreConntents ? PreContentsRecords : PostContentsRecords).Add(ai);
			}
			else
			{
				base.Add(id, data);
			}
		}

		public override object Clone()
		{
			Chart chart = (Chart)base.Clone();
			chart.SeriesCollection = new ArrayList();
			foreach (BiffRecords records in new BiffRecords[] { chart.PreContentsRecords, chart.PostContentsRecords })
			{
				foreach (BiffRecord record in records)
				{
					if (record.id == RecordId.Series)
						chart.SeriesCollection.Add(new Series());
					else if (record is AiRecord && chart.SeriesCollection.Count > 0)
						((Series)chart.SeriesCollection[chart.SeriesCollection.Count - 1]).AiRecords.Add(record);
				}
			}
			return chart;
		}
	}

	/// <summary>A series of a template chart: the AI records that link it to cells.</summary>
	internal class Series
	{
		public ArrayList AiRecords = new ArrayList();
	}

	/// <summary>
	/// An AI record of a chart series: the link of its name, values or categories, with the
	/// formula of a link to cells.
	/// </summary>
	internal class AiRecord : BiffRecord
	{
		private const int HeaderSize = 8;
		public FormulaImplementation Formula;
		private readonly ExternalData.ExternalDataBlock externalData;

		public AiRecord(byte[] data, ExternalData.ExternalDataBlock externalData) : base((short)RecordId.Ai, data)
		{
			this.externalData = externalData;
			int length = BitConverter.ToUInt16(data, 6);
			if (length > 0)
			{
				byte[] tokens = new byte[length];
				Array.Copy(data, HeaderSize, tokens, 0, length);
				Formula = FormulaFactory.GetUnparsed(new FormulaData(8, length, tokens), externalData);
			}
		}

		private AiRecord(AiRecord another) : base((short)RecordId.Ai, (byte[])another.Data.Clone())
		{
			externalData = another.externalData;
			if (another.Formula != null)
				Formula = FormulaFactory.GetUnparsed(another.Formula.Data.Clone(), externalData);
		}

		/// <summary>Writes the record with the formula as it now stands.</summary>
		public override void Write(BinaryWriter bw)
		{
			byte[] tokens = Formula != null ? Formula.Data.Data : new byte[0];
			bw.Write((short)id);
			bw.Write((short)(HeaderSize + tokens.Length));
			bw.Write(Data, 0, 6);
			bw.Write((ushort)tokens.Length);
			bw.Write(tokens);
		}

		public override object Clone()
		{
			return new AiRecord(this);
		}
	}

	/// <summary>
	/// A CF record of a conditional format, with its two formulas parsed so that they follow the
	/// cells they refer to.
	/// </summary>
	internal class CfRecord : BiffRecord
	{
		public FormulaImplementation FirstFormula;
		public FormulaImplementation SecondFormula;
		private readonly byte[] header;
		private readonly ExternalData.ExternalDataBlock externalData;

		public CfRecord(byte[] data, ExternalData.ExternalDataBlock externalData) : base((short)RecordId.CF, data)
		{
			this.externalData = externalData;
			int first = BitConverter.ToUInt16(data, 2);
			int second = BitConverter.ToUInt16(data, 4);
			int headerLength = data.Length - first - second;
			header = new byte[headerLength];
			Array.Copy(data, header, headerLength);
			FirstFormula = Parse(data, headerLength, first, externalData);
			SecondFormula = Parse(data, headerLength + first, second, externalData);
		}

		private static FormulaImplementation Parse(byte[] data, int start, int length, ExternalData.ExternalDataBlock externalData)
		{
			byte[] tokens = new byte[length];
			Array.Copy(data, start, tokens, 0, length);
			return FormulaFactory.GetUnparsed(new FormulaData(8, length, tokens), externalData);
		}

		/// <summary>Writes the record with both formulas as they now stand.</summary>
		public override void Write(BinaryWriter bw)
		{
			byte[] first = FirstFormula.Data.Data;
			byte[] second = SecondFormula.Data.Data;
			bw.Write((short)id);
			bw.Write((short)(header.Length + first.Length + second.Length));
			bw.Write(header, 0, 2);
			bw.Write((ushort)first.Length);
			bw.Write((ushort)second.Length);
			bw.Write(header, 6, header.Length - 6);
			bw.Write(first);
			bw.Write(second);
		}

		public override object Clone()
		{
			MemoryStream stream = new MemoryStream();
			Write(new BinaryWriter(stream));
			byte[] data = new byte[stream.Length - 4];
			Array.Copy(stream.ToArray(), 4, data, 0, data.Length);
			return new CfRecord(data, externalData);
		}
	}
}
