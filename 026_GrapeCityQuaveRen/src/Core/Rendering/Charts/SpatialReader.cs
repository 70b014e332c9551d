/*
 * Decodes a serialized geometry or geography byte array into a GeoShape tree. Decode reads the
 * buffer strictly in order with one shared position cursor: first the SRID, then the version byte,
 * the flag byte, the point list, the figure table and the shape table, each reader starting where
 * the previous one stopped. Figures refer to the point list and shapes refer to the figure list by
 * start offsets. ShapeNode and FigureData turn those offsets into slices, and BuildGeoShape links
 * shapes to their parents and assembles them from the single root down. Out-of-range reads and
 * broken structure surface as MalformedDataException.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
  /// <summary>
  /// Holds no static fields; every reader receives the buffer and the cursor explicitly.
  /// </summary>
  internal static class SpatialReader
  {
    #region Spatial data decoder

    /// <summary>
    /// Decodes value of type <c>geometry</c> or <c>geography</c> into <see cref="GeoShape"/>.
    /// </summary>
    /// <param name="dataType">Type of decoding data. Must be <see cref="SpatialDataType.Geometry"/> for <c>geometry</c> and <see cref="SpatialDataType.Geography"/> for <c>geography</c></param>
    /// <param name="data">Encoded value.</param>
    /// <returns>Decoded geometry object.</returns>
    /// <exception cref="MalformedDataException">Value contains unsupported geometry (e.g. CircularString) or is not correctly structured.</exception>
    public static GeoShape Decode(SpatialDataType dataType, byte[] data)
    {
      // Null or empty input means no value and yields null instead of an exception.
      if (data == null || data.Length == 0)
      {
        return null;
      }

      // This cursor is passed by ref through every reader, and each reader leaves it just past
      // what it consumed, so the read calls below must keep their order.
      int position = 0;

      try
      {
        int srid = ReadSrid(data, ref position);
        // An SRID of -1 (SridRange.Null) marks a null spatial value, so nothing further is read.
        if (srid == -1)
        {
          return null;
        }

        var version = ReadVersion(data, ref position);
        var serializationProperties = ReadSerializationProperties(data, ref position, version);
        IEnumerable<GeoPoint> points = ReadPoints(dataType, data, ref position, serializationProperties);
        IEnumerable<FigureRecord> figures = ReadFigures(data, ref position, serializationProperties, version);
        IEnumerable<ShapeRecord> shapes = ReadShapes(data, ref position, serializationProperties);

        // Only version 1 data is checked for leftover bytes, and leftovers only produce a trace
        // warning; the shapes already read are still built and returned.
        if (version == Version.V1 && position != data.Length)
        {
          System.Diagnostics.Trace.TraceWarning("Some not decoded information persists in the data stream.");
        }

        return BuildGeoShape(shapes, figures, points);
      }
      catch (System.IndexOutOfRangeException)
      {
        // ReadByte indexing past the end fails here, and the failure is reported as malformed
        // data.
        throw new MalformedDataException();
      }
      catch (System.ArgumentException)
      {
        // BitConverter rejects a start index with too few bytes left with ArgumentException or its
        // out-of-range subclass, so a truncated buffer also becomes MalformedDataException.
        throw new MalformedDataException();
      }
    }

    #endregion Spatial data decoder

    #region Geometry builders

    /// <summary>
    /// Builds sorted boundary tables from every distinct non-negative start offset plus 0 and the
    /// total count, wraps each shape record in a ShapeNode, and requires exactly one root.
    /// </summary>
    private static GeoShape BuildGeoShape(IEnumerable<ShapeRecord> shapes, IEnumerable<FigureRecord> figures, IEnumerable<GeoPoint> points)
    {
      // Example: shapes with figure offsets 0 and 2 over 3 figures give {0, 2, 3}, so the first
      // shape owns figures 0 and 1 and the second owns figure 2; negative offsets mean no figures
      // and are left out.
      int[] figureIntervals = shapes.Where(shape => shape.FigureOffset >= 0).Select(shape => shape.FigureOffset)
        .Concat(new List<int> { 0, figures.Count() }).Distinct().OrderBy(x => x).ToArray();
      int[] pointIntervals = figures.Where(figure => figure.PointOffset >= 0).Select(figure => figure.PointOffset)
        .Concat(new List<int> { 0, points.Count() }).Distinct().OrderBy(x => x).ToArray();

      var shapeNodes = shapes.Select(shape => new ShapeNode(shape, shapes, figures, points, figureIntervals, pointIntervals)).ToList();

      var roots = shapeNodes.Where(node => node.Parent == null).ToList();
      // A shape without a parent (ParentOffset below zero) is a root, and zero or several roots
      // cannot form one tree.
      if (roots.Count == 0 || roots.Count > 1)
      {
        throw new MalformedDataException();
      }

      // The root is compared by reference, so only that node is removed from the candidate
      // children.
      return BuildGeoShape(roots.First(), shapeNodes.Where(x => x != roots.First()));
    }

    /// <summary>
    /// Recursive: a collection picks the nodes whose Parent is the same ShapeRecord instance as
    /// this node's Shape, and passes each child the remaining nodes minus the child itself.
    /// </summary>
    private static GeoShape BuildGeoShape(ShapeNode shape, IEnumerable<ShapeNode> otherShapes)
    {
      switch (shape.Shape.Type)
      {
        case OpenGisType.Point:
          // Figures is null when the shape's FigureOffset is negative, and a point without a
          // figure becomes the origin (0,0).
          var pointFigure = shape.Figures?.FirstOrDefault();
          return pointFigure != null ? pointFigure.Points.First() : new GeoPoint(0d, 0d);

        case OpenGisType.LineString:
          // Only the first figure of the shape supplies the line's points.
          return new GeoLineString(shape.Figures.First().Points);

        case OpenGisType.Polygon:
          // An exterior ring is recognised only by the version 1 attribute value 2, so a polygon
          // whose figures lack that value is rejected; all other figures become interior rings in
          // stored order.
          var exteriorRing = shape.Figures.FirstOrDefault(x => x.Figure.Attributes.IsPolygonExteriorRing);
          if (exteriorRing == null)
          {
            throw new MalformedDataException("Missing exterior ring for polygon.");
          }

          var rings = from figure in shape.Figures
                      where figure != exteriorRing
                      select new GeoLinearRing(figure.Points);

          // The exterior ring always comes first, followed by the interior rings.
          return new GeoPolygon(new[] { new GeoLinearRing(exteriorRing.Points) }.Concat(rings));

        case OpenGisType.MultiPoint when otherShapes == null:
          return new GeoMultiPoint(Enumerable.Empty<GeoPoint>());

        // Children that do not build into a GeoPoint are dropped by OfType rather than reported.
        case OpenGisType.MultiPoint:
          return new GeoMultiPoint(
            (from element in otherShapes
             where element.Parent == shape.Shape
             select BuildGeoShape(element, otherShapes.Where(x => x != element)))
              .OfType<GeoPoint>().ToList());

        case OpenGisType.MultiLineString when otherShapes == null:
          return new GeoMultiLineString(Enumerable.Empty<GeoLineString>());

        case OpenGisType.MultiLineString:
          return new GeoMultiLineString(
            (from element in otherShapes
             where element.Parent == shape.Shape
             select BuildGeoShape(element, otherShapes.Where(x => x != element)))
                      .OfType<GeoLineString>().ToList());

        case OpenGisType.MultiPolygon when otherShapes == null:
          return new GeoMultiPolygon(Enumerable.Empty<GeoPolygon>());

        case OpenGisType.MultiPolygon:
          return new GeoMultiPolygon(
            (from element in otherShapes
             where element.Parent == shape.Shape
             select BuildGeoShape(element, otherShapes.Where(x => x != element)))
                        .OfType<GeoPolygon>().ToList());

        case OpenGisType.GeometryCollection when otherShapes == null: return new GeoGeometryCollection(Enumerable.Empty<GeoShape>());
        case OpenGisType.GeometryCollection:
          return new GeoGeometryCollection(
            (from element in otherShapes
             where element.Parent == shape.Shape
             select BuildGeoShape(element, otherShapes.Where(x => x != element))).OfType<GeoShape>().ToList());

        // FullGlobe, the curve types and any type byte outside the enum all end in this error.
        case OpenGisType.FullGlobe:
        default:
          throw new MalformedDataException($"Type '{shape.Shape.Type}' is not supported.");
      }
    }

    #endregion Geometry builders

    #region Deserialization methods

    // https://msdn.microsoft.com/en-us/library/cc280821.aspx

    private static class SridRange
    {
      /// <summary>
      /// The SRID value that denotes a null spatial value.
      /// </summary>
      public const int Null = -1;

      /// <summary>
      /// IsValidSrid compares against these bounds; an SRID outside them only produces a warning,
      /// and decoding continues.
      /// </summary>
      public const int Min = 4120;
      public const int Max = 4999;
    }

    /// <summary>
    /// Reads 4 bytes in the platform's byte order and advances the cursor by 4.
    /// </summary>
    private static int ReadInt(byte[] bytes, ref int position)
    {
      var value = System.BitConverter.ToInt32(bytes, position);
      position += sizeof(int);
      return value;
    }

    /// <summary>
    /// An index past the end throws IndexOutOfRangeException, which Decode maps to
    /// MalformedDataException.
    /// </summary>
    private static byte ReadByte(IList<byte> bytes, ref int position) => bytes[position++];

    private static int ReadSrid(byte[] bytes, ref int position)
    {
      int srid = ReadInt(bytes, ref position);

      if (!IsValidSrid(srid))
      {
        System.Diagnostics.Trace.TraceWarning($"Probably incorrect SRID (or geometry data).");
      }

      return srid;
    }

    /// <summary>
    /// Both comparisons are strict, so an SRID equal to either bound also triggers the warning.
    /// </summary>
    private static bool IsValidSrid(int srid) => srid > SridRange.Min && srid < SridRange.Max;

    /// <summary>
    /// A version byte of 0 is rejected, and values above 2 are accepted with a warning and cast to
    /// an unnamed Version value, for which every V1 or V2 check is false.
    /// </summary>
    private static Version ReadVersion(byte[] bytes, ref int position)
    {
      byte val = ReadByte(bytes, ref position);

      if (val < (byte)Version.V1)
      {
        throw new MalformedDataException("Incorrect version value");
      }

      if (val > (byte)Version.V2)
      {
        System.Diagnostics.Trace.TraceWarning($"Decoding is performing for newer version, which probably may has breaking changes.");
      }

      return (Version)val;
    }

    /// <summary>
    /// One flag byte follows the version; a cleared validity bit only produces a warning.
    /// </summary>
    private static SpatialFlags ReadSerializationProperties(byte[] bytes, ref int position, Version version)
    {
      var sp = new SpatialFlags(ReadByte(bytes, ref position), version);

      if (!sp.IsValid)
      {
        System.Diagnostics.Trace.TraceWarning("Spatial data content is not valid.");
      }

      return sp;
    }

    /// <summary>
    /// The single-point flag means 1 point and the single-line flag means 2, with no count field
    /// stored; otherwise a 4-byte count precedes the coordinates.
    /// </summary>
    private static IEnumerable<GeoPoint> ReadPoints(SpatialDataType dataType, byte[] bytes, ref int position, SpatialFlags sp)
    {
      int n = sp.HasSinglePoint ? 1 : sp.HasSingleLine ? 2 : ReadInt(bytes, ref position);

      if (n < 0)
      {
        throw new MalformedDataException("Incorrect number of points.");
      }

      // All X/Y pairs come first, then every Z value, then every M value, so each block is read in
      // its own pass over n.
      var xs = new double[n];
      var ys = new double[n];
      var zs = new double[n];
      var ms = new double[n];

      for (int i = 0; i < n; i++)
      {
        switch (dataType)
        {
          case SpatialDataType.Geometry:
            xs[i] = ReadDouble(bytes, ref position);
            ys[i] = ReadDouble(bytes, ref position);
            break;

          // For geography the first double of each pair goes into Y and the second into X, the
          // reverse of the geometry order.
          default:
            ys[i] = ReadDouble(bytes, ref position);
            xs[i] = ReadDouble(bytes, ref position);
            break;
        }
      }

      if (sp.HasZValues)
      {
        for (int i = 0; i < n; i++)
        {
          zs[i] = ReadDouble(bytes, ref position);
        }
      }

      if (sp.HasMValues)
      {
        for (int i = 0; i < n; i++)
        {
          ms[i] = ReadDouble(bytes, ref position);
        }
      }

      // A NaN Z or M value counts as absent and becomes null; without the matching flag, Z and M
      // are always null.
      return xs.Select((x, i) => new GeoPoint(x, ys[i],
        sp.HasZValues && !double.IsNaN(zs[i]) ? (double?)zs[i] : null,
        sp.HasMValues && !double.IsNaN(ms[i]) ? (double?)ms[i] : null)).ToList();
    }

    /// <summary>
    /// In single point or single line mode no figure table is stored, so one figure with attribute
    /// 1, starting at point 0, is made to cover all points.
    /// </summary>
    private static IEnumerable<FigureRecord> ReadFigures(byte[] bytes, ref int position, SpatialFlags sp, Version version)
    {
      if (sp.HasSinglePoint || sp.HasSingleLine)
      {
        return new List<FigureRecord> {new FigureRecord
        {
          Attributes = new FigureRecord.FigureAttributes(1, version),
          PointOffset = 0
        }};
      }

      // A negative count is rejected, while zero gives an empty table.
      int figureCount = ReadInt(bytes, ref position);

      if (figureCount < 0)
      {
        throw new MalformedDataException("Incorrect figures count.");
      }

      var figures = new List<FigureRecord>();

      for (int j = 0; j < figureCount; j++)
      {
        figures.Add(ReadFigure(bytes, ref position, version));
      }

      return figures;
    }

    /// <summary>
    /// Each figure record is 5 bytes: the attribute byte, then a 4-byte point offset; initializers
    /// run in written order, which fixes the read order.
    /// </summary>
    private static FigureRecord ReadFigure(byte[] bytes, ref int position, Version version) => new FigureRecord
    {
      Attributes = new FigureRecord.FigureAttributes(ReadByte(bytes, ref position), version),
      PointOffset = ReadInt(bytes, ref position)
    };

    private static IEnumerable<ShapeRecord> ReadShapes(byte[] bytes, ref int position, SpatialFlags sp)
    {
      // In single mode one root shape (parent -1) using figure 0 is made, with its type taken from
      // the flag.
      if (sp.HasSinglePoint || sp.HasSingleLine)
      {
        return new List<ShapeRecord>{ new ShapeRecord
        {
          FigureOffset = 0,
          ParentOffset = -1,
          Type = sp.HasSinglePoint ? OpenGisType.Point : OpenGisType.LineString
        }};
      }

      // A negative count is rejected, while zero gives no shapes, and BuildGeoShape then fails for
      // lack of a root.
      int shapeCount = ReadInt(bytes, ref position);

      if (shapeCount < 0)
      {
        throw new MalformedDataException("Incorrect shapes count.");
      }

      var shapes = new List<ShapeRecord>();

      for (int j = 0; j < shapeCount; j++)
      {
        shapes.Add(ReadShape(bytes, ref position));
      }

      return shapes;
    }

    /// <summary>
    /// Each shape record is 9 bytes: parent offset, figure offset, type byte, read in the written
    /// initializer order.
    /// </summary>
    private static ShapeRecord ReadShape(byte[] bytes, ref int position) => new ShapeRecord
    {
      ParentOffset = ReadInt(bytes, ref position),
      FigureOffset = ReadInt(bytes, ref position),
      Type = (OpenGisType)ReadByte(bytes, ref position)
    };

    /// <summary>
    /// Reads 8 bytes in the platform's byte order and advances the cursor by 8.
    /// </summary>
    private static double ReadDouble(byte[] bytes, ref int position)
    {
      double val = System.BitConverter.ToDouble(bytes, position);
      position += sizeof(double);
      return val;
    }

    #endregion Deserialization methods

    #region Internal classes

    /// <summary>
    /// Resolves one shape record into its slice of figures and the record of its parent shape.
    /// </summary>
    private class ShapeNode
    {
      public ShapeNode(ShapeRecord shape, IEnumerable<ShapeRecord> shapes, IEnumerable<FigureRecord> figures, IEnumerable<GeoPoint> points, int[] figureIntervals, int[] pointIntervals)
      {
        if (shape == null)
        {
          throw new System.ArgumentNullException(nameof(shape));
        }

        if (shapes == null)
        {
          throw new System.ArgumentNullException(nameof(shapes));
        }

        if (figures == null)
        {
          throw new System.ArgumentNullException(nameof(figures));
        }

        if (points == null)
        {
          throw new System.ArgumentNullException(nameof(points));
        }

        Shape = shape;

        if (Shape.FigureOffset >= 0)
        {
          int from = Shape.FigureOffset;
          int index = figureIntervals.ToList().FindIndex(x => x == from);
          if (index < 0)
          {
            throw new MalformedDataException("Shape is mapped to not existing figure.");
          }
          int next = index + 1;
          // The slice runs up to the next boundary; an offset equal to the last boundary yields an
          // empty slice because to equals from.
          int to = figureIntervals.Length > next ? figureIntervals[next] : from;
          Figures =
            (from figure in figures.Skip(Shape.FigureOffset).Take(to - @from)
             select new FigureData(figure, points, pointIntervals)).ToList();
        }

        if (Shape.ParentOffset >= 0)
        {
          // ParentOffset indexes the shape list, and Parent is that very record instance, which
          // BuildGeoShape relies on for its reference comparison.
          if (Shape.ParentOffset > shapes.Count() - 1)
          {
            throw new MalformedDataException("Shape is mapped to not existing parent.");
          }

          Parent = shapes.ElementAt(Shape.ParentOffset);
        }
      }

      public ShapeRecord Shape { get; private set; }
      public OpenGisType Type => Shape.Type;
      public ShapeRecord Parent { get; private set; }
      public IEnumerable<FigureData> Figures { get; private set; }
    }

    /// <summary>
    /// Resolves one figure record into its slice of points, using the same boundary lookup as
    /// ShapeNode.
    /// </summary>
    private class FigureData
    {
      public FigureData(FigureRecord figure, IEnumerable<GeoPoint> points, int[] pointsIntervals)
      {
        if (figure == null)
        {
          throw new System.ArgumentNullException(nameof(figure));
        }

        if (points == null)
        {
          throw new System.ArgumentNullException(nameof(points));
        }

        if (pointsIntervals == null)
        {
          throw new System.ArgumentNullException(nameof(pointsIntervals));
        }

        Figure = figure;

        int from = figure.PointOffset;
        int index = pointsIntervals.ToList().FindIndex(x => x == from);
        if (index < 0)
        {
          throw new MalformedDataException("Figure is mapped to not existing point.");
        }
        int next = index + 1;
        int to = pointsIntervals.Length > next ? pointsIntervals[next] : from;

        // Example: figure offsets 0 and 4 over 6 points give boundaries {0, 4, 6}, so the figure
        // at 4 takes 6 - 4 = 2 points.
        Points = points.Skip(Figure.PointOffset).Take(to - from).ToList();
      }

      public FigureRecord Figure { get; private set; }
      public IEnumerable<GeoPoint> Points { get; private set; }
    }

    /// <summary>
    /// Wraps the flag byte; each property tests one bit, from bit 0 (Z) to bit 5 (larger than a
    /// hemisphere).
    /// </summary>
    private class SpatialFlags
    {
      private readonly byte _rawValue;
      private readonly Version _version;

      public SpatialFlags(byte rawValue, Version version)
      {
        _rawValue = rawValue;
        _version = version;
      }

      public bool HasZValues => IsPropertyExists(0);
      public bool HasMValues => IsPropertyExists(1);
      public bool IsValid => IsPropertyExists(2);
      public bool HasSinglePoint => IsPropertyExists(3);
      public bool HasSingleLine => IsPropertyExists(4);
      /// <summary>
      /// Bit 5 counts only for version 2 data.
      /// </summary>
      public bool IsLargerThanHemisphere => _version == Version.V2 && IsPropertyExists(5);

      /// <summary>
      /// Example: raw 0x0D sets bits 0, 2 and 3, so the data has Z values, is marked valid and
      /// holds a single point.
      /// </summary>
      private bool IsPropertyExists(int pos) => (_rawValue & (1 << pos)) != 0;
    }

    private class FigureRecord
    {
      public int PointOffset { get; set; }
      public FigureAttributes Attributes { get; set; }

      /// <summary>
      /// The raw byte means different things per version: values 0 to 2 map to ring or stroke kinds
      /// in V1, values 0 to 3 to point, line, arc or composite curve in V2, and every property is
      /// false for the other version.
      /// </summary>
      public class FigureAttributes
      {
        private readonly byte _rawValue;
        private readonly Version _version;

        public FigureAttributes(byte rawValue, Version version)
        {
          _rawValue = rawValue;
          _version = version;
        }

        public bool IsPolygonInteriorRing => _version == Version.V1 && _rawValue == 0;
        public bool IsStroke => _version == Version.V1 && _rawValue == 1;
        public bool IsPolygonExteriorRing => _version == Version.V1 && _rawValue == 2;
        public bool IsPoint => _version == Version.V2 && _rawValue == 0;
        public bool IsLine => _version == Version.V2 && _rawValue == 1;
        public bool IsArc => _version == Version.V2 && _rawValue == 2;
        public bool IsCompositeCurve => _version == Version.V2 && _rawValue == 3;
      }
    }

    /// <summary>
    /// ParentOffset and FigureOffset index the shape and figure tables; negative values mean no
    /// parent or no figures.
    /// </summary>
    private class ShapeRecord
    {
      public int ParentOffset { get; set; }
      public int FigureOffset { get; set; }
      public OpenGisType Type { get; set; }
    }

    /// <summary>
    /// Raised for any structural problem found while decoding; the parameterless form carries a
    /// generic message.
    /// </summary>
    internal class MalformedDataException : System.Exception
    {
      public MalformedDataException() : this("Data structure is not correct")
      {
      }

      public MalformedDataException(string message) : base(message)
      {
      }
    }

    /// <summary>
    /// Values are matched against the type byte of each shape record.
    /// </summary>
    private enum OpenGisType : int
    {
      Point = 1,
      LineString = 2,
      Polygon = 3,
      MultiPoint = 4,
      MultiLineString = 5,
      MultiPolygon = 6,
      GeometryCollection = 7,
      CircularString = 8,
      CompoundCurve = 9,
      CurvePolygon = 10,
      FullGlobe = 11
    }

    private enum Version : byte
    {
      V1 = 1,
      V2 = 2
    }

    #endregion Internal classes

    /// <summary>
    /// Chooses the coordinate order in ReadPoints; only Geometry reads X before Y.
    /// </summary>
    internal enum SpatialDataType { Geometry = 0, Geography = 1 }
  }
}
