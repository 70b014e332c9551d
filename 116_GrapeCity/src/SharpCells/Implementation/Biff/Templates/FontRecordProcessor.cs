using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff.Templates
{
	/// <summary>
	/// Represents a processor of FONT records.
	/// </summary>
	internal class FontRecordProcessor : RecordProcessor
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FontRecordProcessor"/> class.
		/// </summary>
		public FontRecordProcessor() :base(RecordId.Font)
		{

		}

		/// <summary>
		/// Processes a FONT record.
		/// </summary>
		/// <param name="context">The processing context.</param>
		public override void Process(TemplateProcessingContext context)
		{
			BinaryReader br= context.Input;
			BinaryWriter bw= context.Output;
			ushort size= br.ReadUInt16();
			byte[] data= br.ReadBytes(size);
			context.Fonts.Add(new Font(data));
			// The fourth font is added twice so the list indices line up with the record's font
			// indices, which skip index 4.
			if (context.Fonts.Count == 4)
				context.Fonts.Add(new Font(data));
			// The record is passed through to the output unchanged.
			bw.Write((ushort)(short)this.Id);
			bw.Write(size);
			bw.Write(data);
		}
	}
}
