/*
 * Reads a point as two 32-bit integers, X then Y. On render it sets either the window origin or
 * the viewport origin to that point, depending on which of the two accepted record types it came
 * from.
 */
using System;
using System.Drawing;
using System.IO;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
  internal sealed class SetOriginRecord : EmfRecord
  {
    private readonly Point origin;

    public SetOriginRecord(BinaryReader reader, Documents.Metafile.Emf.EmfRecordType recordType, int recordSize)
      : base(recordType, recordSize, reader.BaseStream.Position)
    {
      if (recordType != Documents.Metafile.Emf.EmfRecordType.SetViewPortOrgEx && recordType != Documents.Metafile.Emf.EmfRecordType.SetWindowOrgEx)
        throw new ArgumentException("Invalid record type.", nameof(recordType));

      int netX = reader.ReadInt32();
      int netY = reader.ReadInt32();
      origin = new Point(netX, netY);
    }

    public override void Render(RenderDevice renderDevice)
    {
      // The constructor already rejects every other type, so exactly one branch runs for any
      // constructed record.
      switch (RecordType)
      {
        case Documents.Metafile.Emf.EmfRecordType.SetWindowOrgEx:
          renderDevice.WindowOrigin = origin;
          break;
        case Documents.Metafile.Emf.EmfRecordType.SetViewPortOrgEx:
          renderDevice.ViewportOrigin = origin;
          break;
      }
    }

    public override string ToString()
    {
      return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} Org:{1}", RecordType, origin);
    }
  }
}
