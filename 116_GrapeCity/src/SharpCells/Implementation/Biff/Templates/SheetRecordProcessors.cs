using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff.Templates
{
	/// <summary>
	/// CONDFMT with the CF records after it: a conditional format of the worksheet, whose range is
	/// the record's bounding range.
	/// </summary>
	internal class CondFmtRecordProcessor : RecordProcessor
	{
		public CondFmtRecordProcessor() : base(RecordId.CondFmt)
		{
		}

		public override void Process(TemplateProcessingContext context)
		{
			BinaryReader br = context.Input;
			byte[] data = br.ReadBytes(br.ReadUInt16());
			BinaryReader reader = new BinaryReader(new MemoryStream(data));
			ushort count = reader.ReadUInt16();
			reader.ReadUInt16();
			AreaAddress area = new AreaAddress(reader.ReadUInt16(), reader.ReadUInt16(), reader.ReadUInt16(), reader.ReadUInt16());
			BiffRecords conditions = new BiffRecords();
			for (int i = 0; i < count; i++)
			{
				br.ReadInt16();
				conditions.Add(new CfRecord(br.ReadBytes(br.ReadUInt16()), context.ExternalData));
			}
			((Worksheet)context.CurrentSheet).ConditionalFormats.Add(area, new ConditionalFormat(area, count, conditions));
		}
	}

	/// <summary>COLINFO: the settings of each column of its range.</summary>
	internal class ColInfoRecordProcessor : RecordProcessor
	{
		private const int LastColumn = 255;

		public ColInfoRecordProcessor() : base(RecordId.ColInfo)
		{
		}

		public override void Process(TemplateProcessingContext context)
		{
			BinaryReader br = context.Input;
			ushort size = br.ReadUInt16();
			ushort first = br.ReadUInt16();
			ushort last = br.ReadUInt16();
			ushort width = br.ReadUInt16();
			ushort xf = br.ReadUInt16();
			ushort options = br.ReadUInt16();
			br.ReadBytes(size - 10);
			Worksheet worksheet = (Worksheet)context.CurrentSheet;
			for (int column = first; column <= last && column <= LastColumn; column++)
				worksheet.ColumnInfos[column] = new ColInfo(column, width, xf, options, false);
		}
	}

	/// <summary>SERIES: starts a series of the chart; the AI records after it belong to it.</summary>
	internal class SeriesRecordProcessor : RecordProcessor
	{
		public SeriesRecordProcessor() : base(RecordId.Series)
		{
		}

		public override void Process(TemplateProcessingContext context)
		{
			byte[] data = context.Input.ReadBytes(context.Input.ReadUInt16());
			Sheet sheet = context.CurrentSheet;
			if (sheet is Chart)
				((Chart)sheet).SeriesCollection.Add(new Series());
			sheet.Add((short)Id, data);
		}
	}
}
