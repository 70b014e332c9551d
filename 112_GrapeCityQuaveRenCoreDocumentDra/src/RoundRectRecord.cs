/*
 * Reads a rounded-rectangle record, a bounding box followed by a corner width and height as 32-bit
 * integers, and draws it with one RoundRectangle call.
 */
using System;
using System.IO;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
  internal sealed class RoundRectRecord : EmfRecord
  {
    private readonly ArcBounds bounds;
    private readonly System.Drawing.Size corner;

    public RoundRectRecord(BinaryReader reader, Documents.Metafile.Emf.EmfRecordType recordType, int recordSize)
      : base(recordType, recordSize, reader.BaseStream.Position)
    {
      if (recordType != Documents.Metafile.Emf.EmfRecordType.RoundRect)
        throw new ArgumentException("Invalid record type.", nameof(recordType));

      bounds = ArcBounds.Read(reader);

      int netWidth = reader.ReadInt32();
      int netHeight = reader.ReadInt32();
      corner = new System.Drawing.Size(netWidth, netHeight);
    }

    public override void Render(RenderDevice renderDevice)
    {
      // The corner Size is split back into width and height arguments, and the box goes through
      // ToRectangle like the other shape records.
      renderDevice.RoundRectangle(bounds.ToRectangle(), corner.Width, corner.Height);
    }

    public override string ToString()
    {
      return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} Rect:[{1}]", RecordType, bounds);
    }
  }
}
