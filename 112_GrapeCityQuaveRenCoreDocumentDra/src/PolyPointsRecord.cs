/*
 * Parses any of ten poly-point record kinds, five with 32-bit and five with 16-bit coordinates,
 * into one float point array and replays it through the device call for that shape. The
 * constructor checks the record type first, then reads the bounds and the count, then the points
 * in the width the type calls for. Render switches again on RecordType, so the same array goes to
 * the Bezier, polygon, polyline or To calls. The bounds are used only by ToString.
 */
using System;
using System.IO;
using System.Text;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
  internal sealed class PolyPointsRecord : EmfRecord
  {
    private readonly ArcBounds bounds;
    private readonly int count;
    private readonly System.Drawing.PointF[] points;

    public PolyPointsRecord(BinaryReader reader, Documents.Metafile.Emf.EmfRecordType recordType, int recordSize)
      : base(recordType, recordSize, reader.BaseStream.Position)
    {
      // The type is checked before any payload is read, so a wrong record type throws without
      // consuming bytes from the stream.
      switch (recordType)
      {
        case Documents.Metafile.Emf.EmfRecordType.PolyBezier:
        case Documents.Metafile.Emf.EmfRecordType.Polygon:
        case Documents.Metafile.Emf.EmfRecordType.PolyLine:
        case Documents.Metafile.Emf.EmfRecordType.PolyBezierTo:
        case Documents.Metafile.Emf.EmfRecordType.PolyLineTo:
        case Documents.Metafile.Emf.EmfRecordType.PolyBezier16:
        case Documents.Metafile.Emf.EmfRecordType.Polygon16:
        case Documents.Metafile.Emf.EmfRecordType.PolyLine16:
        case Documents.Metafile.Emf.EmfRecordType.PolyBezierTo16:
        case Documents.Metafile.Emf.EmfRecordType.PolyLineTo16:
          break;
        default:
          throw new ArgumentException("Invalid record type.", nameof(recordType));
      }

      this.bounds = ArcBounds.Read(reader);
      this.count = reader.ReadInt32();
      // Each point takes at least four bytes, so a count above recordSize / 4 cannot fit. For a
      // 100-byte record at most 25 points pass, and a negative count is rejected before the array
      // is allocated.
      if (this.count < 0 || this.count > recordSize / 4)
        throw new InvalidDataException("Point count exceeds record size.");
      this.points = new System.Drawing.PointF[this.count];

      switch (recordType)
      {
        case Documents.Metafile.Emf.EmfRecordType.PolyBezier:
        case Documents.Metafile.Emf.EmfRecordType.Polygon:
        case Documents.Metafile.Emf.EmfRecordType.PolyLine:
        case Documents.Metafile.Emf.EmfRecordType.PolyBezierTo:
        case Documents.Metafile.Emf.EmfRecordType.PolyLineTo:
          // The 32-bit variants read two Int32 values per point, X then Y.
          for (int netCtr = 0; netCtr < this.count; ++netCtr)
            this.points[netCtr] = new System.Drawing.PointF(reader.ReadInt32(), reader.ReadInt32());
          break;
        case Documents.Metafile.Emf.EmfRecordType.PolyBezier16:
        case Documents.Metafile.Emf.EmfRecordType.Polygon16:
        case Documents.Metafile.Emf.EmfRecordType.PolyLine16:
        case Documents.Metafile.Emf.EmfRecordType.PolyBezierTo16:
        case Documents.Metafile.Emf.EmfRecordType.PolyLineTo16:
          // The 16-bit variants read two Int16 values per point, and each value converts to float
          // unchanged, so -3 becomes -3.0.
          for (int netCtr = 0; netCtr < this.count; ++netCtr)
            this.points[netCtr] = new System.Drawing.PointF(reader.ReadInt16(), reader.ReadInt16());
          break;
      }
    }

    public override void Render(RenderDevice renderDevice)
    {
      // Each 32-bit kind shares a branch with its 16-bit counterpart, because both already hold
      // the same float points.
      switch (RecordType)
      {
        case Documents.Metafile.Emf.EmfRecordType.PolyBezier:
        case Documents.Metafile.Emf.EmfRecordType.PolyBezier16:
          renderDevice.DrawBeziers(points);
          break;
        case Documents.Metafile.Emf.EmfRecordType.Polygon:
        case Documents.Metafile.Emf.EmfRecordType.Polygon16:
          renderDevice.Polygon(points);
          break;
        case Documents.Metafile.Emf.EmfRecordType.PolyBezierTo:
        case Documents.Metafile.Emf.EmfRecordType.PolyBezierTo16:
          renderDevice.DrawBeziersTo(points);
          break;
        case Documents.Metafile.Emf.EmfRecordType.PolyLineTo:
        case Documents.Metafile.Emf.EmfRecordType.PolyLineTo16:
          renderDevice.DrawLinesTo(points);
          break;
        case Documents.Metafile.Emf.EmfRecordType.PolyLine:
        case Documents.Metafile.Emf.EmfRecordType.PolyLine16:
          renderDevice.DrawLines(this.points);
          break;
      }
    }

    public override string ToString()
    {
      StringBuilder sb = new StringBuilder();
      // The header line uses the current culture for the bounds, while each point is formatted
      // with the invariant culture.
      sb.AppendFormat("{0} Bounds:[{1}] Count:{2} Points:[", RecordType, bounds, count);

      int netCount = this.count;
      for (int netCtr = 0; netCtr < netCount; ++netCtr)
      {
        sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0}", this.points[netCtr]);
        // A space goes between points but not after the last one, so three points print as [p0 p1
        // p2].
        if (netCtr < netCount - 1)
          sb.AppendFormat(" ");
      }
      sb.AppendFormat("]");

      return sb.ToString();
    }
  }
}
