/*
 * Reads a length-prefixed XF record body from the input, keeps it as an Xf in context.Xfs, and
 * writes it unchanged to the output with its id and length.
 */
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff.Templates
{
	internal class XfRecordProcessor : RecordProcessor
	{
		public XfRecordProcessor() : base(RecordId.XF)
		{
		}

		public override void Process(TemplateProcessingContext context)
		{
			BinaryReader br = context.Input;
			BinaryWriter bw = context.Output;

			ushort length = br.ReadUInt16();
			byte[] data = br.ReadBytes(length);
			context.Xfs.Add(new Xf(data));
			bw.Write((ushort)(short)Id);
			bw.Write(length);
			bw.Write(data);
		}
	}
}
