/*
 * Stores an EMF+ record's payload as bytes without parsing it; Render does nothing.
 */
using System.IO;
using GrapeCity.Documents.Metafile.Emf.EmfPlus;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
	internal sealed class RawRecord : EmfPlusRecordBase
	{
		private readonly byte[] _data;

		public RawRecord(BinaryReader reader, EmfPlusRecordType recordType, ushort recordFlags,
			uint recordSize) :
			base(recordType, recordFlags, recordSize, reader.BaseStream.Position)
		{
			// ignore EMF+ record parse
			if (RecordSize - 8 > 0)
			{
				// The 8 bytes counted in RecordSize are not read here, so a RecordSize of 20 reads
				// 12.
				_data = reader.ReadBytes((int) RecordSize - 8);
			}
		}

		public byte[] Data => _data;

		public override void Render(RenderDevice renderDevice)
		{
		}
	}
}
