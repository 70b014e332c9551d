/*
 * Reads a pie record, a bounding box followed by start and end points stored as two pairs of
 * 32-bit integers, and replays it as one DrawPie call with those three values.
 */
using System;
using System.IO;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
  internal sealed class PieRecord : EmfRecord
  {
    private readonly ArcBounds box;
    private readonly System.Drawing.PointF start;
    private readonly System.Drawing.PointF end;

    public PieRecord(BinaryReader reader, Documents.Metafile.Emf.EmfRecordType recordType, int recordSize)
      : base(recordType, recordSize, reader.BaseStream.Position)
    {
      if (recordType != Documents.Metafile.Emf.EmfRecordType.Pie)
        throw new ArgumentException("Invalid record type.", nameof(recordType));

      box = ArcBounds.Read(reader);
      // Integer Point values are widened to PointF, and the X of each pair is read before its Y.
      start = new System.Drawing.Point(reader.ReadInt32(), reader.ReadInt32());
      end = new System.Drawing.Point(reader.ReadInt32(), reader.ReadInt32());
    }

    public override void Render(RenderDevice renderDevice)
    {
      renderDevice.DrawPie(box, start, end);
    }

    public override string ToString()
    {
      return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} Box:[{1}] Start {2} End {3}", RecordType, box, start, end);
    }
  }
}
