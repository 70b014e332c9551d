/*
 * Parses a 16-bit poly-polygon record into a list of per-polygon counts and one flat point array.
 * At render time it slices that array into separate polygons for a single Polygons call. The
 * constructor reads the bounds, the two counts, the per-polygon counts and then the points, in
 * that order. Render walks the flat array with one running index across all polygons.
 */
using System;
using System.IO;
using System.Text;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
  internal sealed class PolyPolygon16Record : EmfRecord
  {
    private readonly ArcBounds bounds;
    private readonly int polygonCount;
    private readonly int pointCount;
    private readonly int[] polygonPointCounts;
    private readonly System.Drawing.PointF[] points;

    public PolyPolygon16Record(BinaryReader reader, Documents.Metafile.Emf.EmfRecordType recordType, int recordSize)
      : base(recordType, recordSize, reader.BaseStream.Position)
    {
      if (recordType != Documents.Metafile.Emf.EmfRecordType.PolyPolyGon16)
        throw new ArgumentException("Invalid record type.", nameof(recordType));

      bounds = ArcBounds.Read(reader);
      polygonCount = reader.ReadInt32();
      pointCount = reader.ReadInt32();

      // Both counts must be non-negative and no more than recordSize / 4 before any array is sized
      // from them.
      if (polygonCount < 0 || polygonCount > recordSize / 4)
        throw new InvalidDataException("Polygon count exceeds record size.");
      if (pointCount < 0 || pointCount > recordSize / 4)
        throw new InvalidDataException("Point count exceeds record size.");

      this.polygonPointCounts = new int[this.polygonCount];
      for (int i = 0; i < this.polygonCount; ++i)
      {
        this.polygonPointCounts[i] = reader.ReadInt32();
        // Each polygon's count is checked against the total point count as it is read.
        if (this.polygonPointCounts[i] < 0 || this.polygonPointCounts[i] > this.pointCount)
          throw new InvalidDataException("Polygon point count exceeds total point count.");
      }
      this.points = new System.Drawing.PointF[this.pointCount];
      for (int i = 0; i < this.pointCount; ++i)
      {
        // Coordinates are 16-bit, read X then Y, and stored as floats.
        this.points[i].X = reader.ReadInt16();
        this.points[i].Y = reader.ReadInt16();
      }
    }

    public override void Render(RenderDevice renderDevice)
    {
      // netIndex carries over from one polygon to the next. Counts {3, 4} over seven points give
      // points 0 to 2 to the first polygon and points 3 to 6 to the second.
      int netIndex = 0;
      System.Drawing.PointF[] netPts;

      PolygonPoints[] netPolys = new PolygonPoints[polygonCount];
      for (int netCtr = 0; netCtr < polygonCount; ++netCtr)
      {
        int netNumPts = polygonPointCounts[netCtr];
        netPts = new System.Drawing.PointF[netNumPts];
        for (int netCtr2 = 0; netCtr2 < netNumPts; ++netCtr2)
        {
          netPts[netCtr2] = this.points[netIndex];
          ++netIndex;
        }
        netPolys[netCtr] = new PolygonPoints(netPts);
      }

      renderDevice.Polygons(netPolys);
    }

    public override string ToString()
    {
      StringBuilder sb = new StringBuilder();
      // Count here is the total point count, not the polygon count.
      sb.AppendFormat("{0} Bounds:[{1}] Count:{2} Points:[", RecordType, bounds, pointCount);

      int netCount = pointCount;
      for (int netCtr = 0; netCtr < netCount; ++netCtr)
      {
        sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0}", this.points[netCtr]);
        if (netCtr < netCount - 1)
          sb.AppendFormat(" ");
      }
      sb.AppendFormat("]");

      return sb.ToString();
    }
  }
}
