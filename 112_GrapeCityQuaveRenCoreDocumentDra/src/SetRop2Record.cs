/*
 * Reads a binary raster operation code as a 32-bit value and stores it on the device's Rop2
 * property when rendered.
 */
using System;
using System.IO;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
  internal sealed class SetRop2Record : EmfRecord
  {
    private readonly Documents.Metafile.Tools.ROP2 rop2;

    public SetRop2Record(BinaryReader reader, Documents.Metafile.Emf.EmfRecordType recordType, int recordSize)
      : base(recordType, recordSize, reader.BaseStream.Position)
    {
      if (recordType != Documents.Metafile.Emf.EmfRecordType.SetROP2)
        throw new ArgumentException("Invalid record type.", nameof(recordType));

      rop2 = (Documents.Metafile.Tools.ROP2)reader.ReadInt32();
    }

    public override void Render(RenderDevice device)
    {
      device.Rop2 = rop2;
    }

    public override string ToString()
    {
      // Unlike most records here, the prefix comes from base.ToString() rather than from
      // RecordType.
      return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} ROP2:{1}", base.ToString(), rop2.ToString());
    }
  }
}
