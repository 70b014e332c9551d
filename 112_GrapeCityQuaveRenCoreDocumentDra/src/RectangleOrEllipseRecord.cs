/*
 * Handles both rectangle and ellipse records, which share one payload, a bounding box. The
 * constructor accepts only those two types. Render picks Rectangle or Ellipse by the stored
 * RecordType and passes the box converted by ToRectangle.
 */
using System;
using System.IO;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
  internal sealed class RectangleOrEllipseRecord : EmfRecord
  {
    private readonly ArcBounds bounds;

    public RectangleOrEllipseRecord(BinaryReader reader, Documents.Metafile.Emf.EmfRecordType recordType, int recordSize)
      : base(recordType, recordSize, reader.BaseStream.Position)
    {
      switch (recordType)
      {
        case Documents.Metafile.Emf.EmfRecordType.Rectangle:
        case Documents.Metafile.Emf.EmfRecordType.Ellipse:
          break;
        default:
          throw new ArgumentException("Invalid record type.", nameof(recordType));
      }

      bounds = ArcBounds.Read(reader);
    }

    public override void Render(RenderDevice renderDevice)
    {
      // Both shapes receive the same rectangle, and only the device method differs.
      switch (RecordType)
      {
        case Documents.Metafile.Emf.EmfRecordType.Rectangle:
          renderDevice.Rectangle(bounds.ToRectangle());
          break;
        case Documents.Metafile.Emf.EmfRecordType.Ellipse:
          renderDevice.Ellipse(bounds.ToRectangle());
          break;
      }
    }

    public override string ToString()
    {
      return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} Rect:[{1}]", RecordType, this.bounds);
    }
  }
}
