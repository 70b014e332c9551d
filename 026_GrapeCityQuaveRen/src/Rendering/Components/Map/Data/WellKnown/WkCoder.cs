/*
 * Converts geometry shapes to and from two well-known forms: a text form that reads like a type
 * tag followed by nested parenthesised coordinate lists, and a binary form made of byte-order and
 * type-code headers followed by counts and 8-byte coordinates. The public static methods only pass
 * calls on to two nested helpers, one for text and one for binary. Each helper reads the type tag
 * or code into the shared WkType enum, works out from its numeric range whether points carry Z, M
 * or both, and then dispatches on the geometry family. Writers build the tag from the shape's
 * flags through GetWkType, so the reader can decode what the writer produced. Nested shapes are
 * handled by recursion: collection members are read and written through the same entry points as
 * top-level shapes.
 */
namespace GrapeCity.QuaveRen.Rendering.Components.Map.Data.WellKnown
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Globalization;
  using System.Linq;
  using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;

  /// <summary>
  /// 提供对WellKnown数据的编码与解码操作.
  /// </summary>
  /// <remarks>
  /// 编码是指将GeoShape对象转为WellKnown描述数据,如GeoPoint对象转为POINT字符串.<para/>
  /// 解码是指从WellKnown描述数据初始化GeoShape对象,如从POINT字符串转为GeoPoint对象.<para/>
  /// Well Known Text(WKT)与Well Known Binary(WKB)是两种WellKnown的数据格式.<para/>
  /// </remarks>
  static public partial class WkCoder
  {
    /// <summary>
    /// WkbByteOrder定义了WKB数据的大小端字节序.
    /// </summary>
    public enum WkbByteOrder
    {
      /// <summary>
      /// 大端(高位字节在地址空间最左边).
      /// </summary>
      BigEndian = 0,

      /// <summary>
      /// 小端(高位字节在地址空间最右边).
      /// </summary>
      LittleEndian = 1
    }

    #region 解码(FromXXX)/编码(ToXXX)
    /// <summary>
    /// 解码WKT描述数据,生成GeoShape对象.
    /// </summary>
    /// <param name="shapeString">WellKnown描述字符串.</param>
    /// <returns>GeoShape对象.</returns>
    static public GeoShape FromString(string shapeString)
    {
      // Any text parsing error, such as an unknown type name or a missing '(', comes out of
      // WktDecoder as an exception; nothing is caught here.
      return WktDecoder.FromString(shapeString);
    }

    /// <summary>
    /// 编码GeoShape对象,生成WKT描述数据.
    /// </summary>
    /// <param name="shape">GeoShape对象.</param>
    /// <returns>WellKnown描述字符串.</returns>
    static public string ToString(GeoShape shape)
    {
      // A null format gives each coordinate the default numeric formatting of double.ToString with
      // the invariant culture.
      return WktDecoder.ToString(shape, null);
    }

    /// <summary>
    /// 编码GeoShape对象,生成WKT描述数据.
    /// </summary>
    /// <param name="shape">GeoShape对象.</param>
    /// <param name="format">
    /// 数值格式.请参考<seealso cref="http://msdn2.microsoft.com/en-us/library/27y1404k.aspx"/>
    /// </param>
    /// <returns>WellKnown描述字符串.</returns>
    static public string ToString(GeoShape shape, string format)
    {
      // The format string is applied to every X, Y, Z and M value separately, always with the
      // invariant culture, so the decimal separator is '.' and commas stay free to separate
      // points.
      return WktDecoder.ToString(shape, format);
    }

    /// <summary>
    /// 解码WKB描述数据,生成GeoShape对象.
    /// </summary>
    /// <param name="wkb">WKB字节数组.</param>
    /// <returns>GeoShape对象.</returns>
    static public GeoShape FromByteArray(byte[] wkb)
    {
      // Decoding starts at offset 0; bytes left after the first complete shape are not read.
      return WkbDecoder.FromByteArray(wkb);
    }

    /// <summary>
    /// 解码WKB描述数据,生成GeoShape对象.
    /// </summary>
    /// <param name="wkb">WKB字节数组的Base64字符串格式.</param>
    /// <returns>GeoShape对象.</returns>
    static public GeoShape FromBase64String(string wkb)
    {
      // The Base64 text is decoded to bytes first, so malformed Base64 fails with the usual
      // FormatException before any shape is read.
      return WkbDecoder.FromBase64String(wkb);
    }

    /// <summary>
    /// 编码WKB描述数据,生成WKB字节数组.
    /// </summary>
    /// <param name="shape">GeoShape对象.</param>
    /// <param name="byteOrder">WKB数据字节序.</param>
    /// <returns>WKB字节数组.</returns>
    static public byte[] ToByteArray(GeoShape shape, WkbByteOrder byteOrder)
    {
      // The chosen byte order is written into every header and applies to all counts and
      // coordinates, including those of nested members.
      return WkbDecoder.ToByteArray(shape, byteOrder);
    }

    /// <summary>
    /// 编码WKB描述数据,生成WKB字节数组.
    /// </summary>
    /// <param name="shape">GeoShape对象.</param>
    /// <param name="byteOrder">WKB数据字节序.</param>
    /// <returns>WKB字节数组的Base64字符串格式.</returns>
    static public string ToBase64String(GeoShape shape, WkbByteOrder byteOrder)
    {
      // Produces the same bytes as ToByteArray, only Base64-encoded.
      return WkbDecoder.ToBase64String(shape, byteOrder);
    }
    #endregion

    #region Well Known Binary/WKB WKB支持的WkType
    #region CoordinateType
    /// <summary>
    /// WKB支持的坐标类型.
    /// </summary>
    [Flags]
    enum WkCoordinate : byte
    {
      /// <summary>
      /// These values are read as combinations: 3 is 1 and 2 together, so XYZM means both Z and M
      /// are present. The decoders assign them from the type-code range and then test with
      /// equality, not flag checks.
      /// </summary>
      PlotXy = 0,
      PlotXyz = 1,
      PlotXym = 2,
      PlotXyzm = 3
    }
    #endregion

    #region WkbTypeCode
    /// <summary>
    /// WKB编码的ISO扩展类型.
    /// </summary>
    /// <remarks>
    /// 编码规则:<para/>
    /// 2D type code = 0 to 999 <para/>
    /// 3D type code= 1000 to 1999 (add 1000 to 2D geometry type)<para/>
    /// 4D type code= 2000 to 2999 (add 2000 to 2D geometry type)<para/>
    /// 3D and 4d= 3000 to 3999 (add 3000 to 2D geometry type)<para/>
    /// </remarks>
    enum WkType : uint
    {
      /// <summary>
      /// 2D type
      /// </summary>
      Point = 1,
      /// <summary>
      /// Codes 8 to 17 (curves, surfaces, polyhedral surfaces, TIN, triangle) are named here, but
      /// only the ten families listed in the decoder switches can be read. The rest end in
      /// NotSupportedException.
      /// </summary>
      LineString = 2,
      Polygon = 3,
      MultiPoint = 4,
      MultiLineString = 5,
      MultiPolygon = 6,
      GeometryCollection = 7,
      CircularString = 8,
      CompoundCurve = 9,
      CurvePolygon = 10,
      MultiCurve = 11,
      MultiSurface = 12,
      Curve = 13,
      Surface = 14,
      PolyhedralSurface = 15,
      Tin = 16,
      Triangle = 17,
      /// <summary>
      /// 3D Z type
      /// </summary>
      PointZ = 1001,
      LineStringZ = 1002,
      PolygonZ = 1003,
      MultiPointZ = 1004,
      MultiLineStringZ = 1005,
      MultiPolygonZ = 1006,
      GeometryCollectionZ = 1007,
      CircularStringZ = 1008,
      CompoundCurveZ = 1009,
      CurvePolygonZ = 1010,
      MultiCurveZ = 1011,
      MultiSurfaceZ = 1012,
      CurveZ = 1013,
      SurfaceZ = 1014,
      PolyhedralSurfaceZ = 1015,
      TinZ = 1016,
      TriangleZ = 1017,
      /// <summary>
      /// 4D M type
      /// </summary>
      PointM = 2001,
      LineStringM = 2002,
      PolygonM = 2003,
      MultiPointM = 2004,
      MultiLineStringM = 2005,
      MultiPolygonM = 2006,
      GeometryCollectionM = 2007,
      CircularStringM = 2008,
      CompoundCurveM = 2009,
      CurvePolygonM = 2010,
      MultiCurveM = 2011,
      MultiSurfaceM = 2012,
      CurveM = 2013,
      SurfaceM = 2014,
      PolyhedralSurfaceM = 2015,
      TinM = 2016,
      TriangleM = 2017,
      /// <summary>
      /// 3D and 4D ZM type
      /// </summary>
      PointZM = 3001,
      LineStringZM = 3002,
      PolygonZM = 3003,
      MultiPointZM = 3004,
      MultiLineStringZM = 3005,
      MultiPolygonZM = 3006,
      GeometryCollectionZM = 3007,
      CircularStringZM = 3008,
      CompoundCurveZM = 3009,
      CurvePolygonZM = 3010,
      MultiCurveZM = 3011,
      MultiSurfaceZM = 3012,
      CurveZM = 3013,
      SurfaceZM = 3014,
      PolyhedralSurfaceZM = 3015,
      TinZM = 3016,
      TriangleZM = 3017,
    }
    #endregion
    #endregion

    #region Well Known Binary/WKB
    /// <summary>
    /// The type code the reader decodes back: the geometry's code (the two enums share the values), plus 1000 for Z,
    /// 2000 for M and 3000 for both.
    /// </summary>
    static private WkType GetWkType(GeoShape shape)
    {
      var code = (uint)shape.Type;
      // Example: a measured LineString without Z gives 2 + 2000 = 2002, LineStringM; a point with
      // both flags gives 1 + 1000 + 2000 = 3001, PointZM.
      if (shape.Is3D) code += 1000u;
      if (shape.IsMeasured) code += 2000u;
      return (WkType)code;
    }

    /// <summary>
    /// Binary codec. Reading walks one byte array with a shared position passed by ref, so each
    /// helper continues exactly where the previous one stopped. Writing builds byte lists and joins
    /// them.
    /// </summary>
    static class WkbDecoder
    {
      /// <summary>
      /// 解码WKB描述数据,生成GeoShape对象.
      /// </summary>
      /// <param name="wkb">WKB字节数组.</param>
      /// <returns>GeoShape对象.</returns>
      static public GeoShape FromByteArray(byte[] wkb)
      {
        // The position is shared by every nested read through ref, so after the call it points
        // just past the last byte of the shape.
        var position = 0;
        return ReadShape(wkb, ref position);
      }

      /// <summary>
      /// 解码WKB描述数据,生成GeoShape对象.
      /// </summary>
      /// <param name="wkb">WKB字节数组的Base64字符串格式.</param>
      /// <returns>GeoShape对象.</returns>
      static public GeoShape FromBase64String(string wkb)
      {
        // Goes through FromByteArray, so the same reading and count checks apply to the decoded
        // bytes.
        return FromByteArray(System.Convert.FromBase64String(wkb));
      }

      /// <summary>
      /// 编码WKB描述数据,生成WKB字节数组.
      /// </summary>
      /// <param name="shape">GeoShape对象.</param>
      /// <param name="byteOrder">WKB数据字节序.</param>
      /// <returns>WKB字节数组.</returns>
      static public byte[] ToByteArray(GeoShape shape, WkbByteOrder byteOrder)
      {
        // Each call builds a new array; no buffer is shared between calls.
        return WriteShape(shape, byteOrder);
      }

      /// <summary>
      /// 编码WKB描述数据,生成WKB字节数组.
      /// </summary>
      /// <param name="shape">GeoShape对象.</param>
      /// <param name="byteOrder">WKB数据字节序.</param>
      /// <returns>WKB字节数组的Base64字符串格式.</returns>
      static public string ToBase64String(GeoShape shape, WkbByteOrder byteOrder)
      {
        // Base64 is only an outer wrapper; the bytes inside match ToByteArray for the same order.
        return System.Convert.ToBase64String(ToByteArray(shape, byteOrder));
      }

      #region 解码
      /// <summary>
      /// Each shape, nested or not, starts with its own 1-byte order marker and 4-byte type code,
      /// read before any content.
      /// </summary>
      static private GeoShape ReadShape(byte[] wkb, ref int position)
      {
        // 0 means big-endian and 1 little-endian. Any other byte value behaves as big-endian,
        // because the swap test only compares against LittleEndian.
        var byteOrder = (WkbByteOrder)wkb[position++];
        // The type code is read in the byte order just read. Example: little-endian bytes 01 00 00
        // 00 give code 1, Point.
        var wkType = (WkType)ReadUInt32(wkb, ref position, byteOrder);
        var coords = WkCoordinate.PlotXy;
        // Strict comparisons on the code range: 2003 is above 2000 but not 3000, so it gives
        // PlotXym (PolygonM). Codes 1 to 17 keep PlotXy.
        if ((uint)wkType > 3000u)
          coords |= WkCoordinate.PlotXyzm;
        else if ((uint)wkType > 2000u)
          coords |= WkCoordinate.PlotXym;
        else if ((uint)wkType > 1000u)
          coords |= WkCoordinate.PlotXyz;
        // Only the Z/M variants of these ten families are listed. Any other code, including a
        // valid curve or surface code, reaches the default branch and throws.
        switch (wkType)
        {
          case WkType.Point:
          case WkType.PointM:
          case WkType.PointZ:
          case WkType.PointZM:
            return ReadGeoPoint(wkb, ref position, byteOrder, coords);
          case WkType.LineString:
          case WkType.LineStringM:
          case WkType.LineStringZ:
          case WkType.LineStringZM:
            return ReadGeoLineString(wkb, ref position, byteOrder, coords);
          case WkType.Polygon:
          case WkType.PolygonM:
          case WkType.PolygonZ:
          case WkType.PolygonZM:
            return ReadGeoPolygon(wkb, ref position, byteOrder, coords);
          case WkType.Triangle:
          case WkType.TriangleM:
          case WkType.TriangleZ:
          case WkType.TriangleZM:
            return ReadGeoTriangle(wkb, ref position, byteOrder, coords);
          case WkType.PolyhedralSurface:
          case WkType.PolyhedralSurfaceM:
          case WkType.PolyhedralSurfaceZ:
          case WkType.PolyhedralSurfaceZM:
            return ReadGeoPolyhedralSurface(wkb, ref position, byteOrder, coords);
          case WkType.Tin:
          case WkType.TinM:
          case WkType.TinZ:
          case WkType.TinZM:
            return ReadGeoTin(wkb, ref position, byteOrder, coords);
          case WkType.MultiPoint:
          case WkType.MultiPointM:
          case WkType.MultiPointZ:
          case WkType.MultiPointZM:
            return ReadGeoMultiPoint(wkb, ref position, byteOrder, coords);
          case WkType.MultiLineString:
          case WkType.MultiLineStringM:
          case WkType.MultiLineStringZ:
          case WkType.MultiLineStringZM:
            return ReadGeoMultiLineString(wkb, ref position, byteOrder, coords);
          case WkType.MultiPolygon:
          case WkType.MultiPolygonM:
          case WkType.MultiPolygonZ:
          case WkType.MultiPolygonZM:
            return ReadMultiPolygon(wkb, ref position, byteOrder, coords);
          case WkType.GeometryCollection:
          case WkType.GeometryCollectionM:
          case WkType.GeometryCollectionZ:
          case WkType.GeometryCollectionZM:
            return ReadGeometryCollection(wkb, ref position, byteOrder, coords);
          default:
            throw new NotSupportedException("Unknown geometry type.");
        }
      }

      /// <summary>
      /// A point body is just its coordinates, with no count before them.
      /// </summary>
      static private GeoPoint ReadGeoPoint(byte[] wkb, ref int position, WkbByteOrder byteOrder, WkCoordinate coords)
      {
        return ReadShapePoint(wkb, ref position, byteOrder, coords);
      }

      /// <summary>
      /// Line strings are a single counted list of points.
      /// </summary>
      static private GeoLine ReadGeoLineString(byte[] wkb, ref int position, WkbByteOrder byteOrder, WkCoordinate coords)
      {
        return new GeoLine(ReadShapePoints(wkb, ref position, byteOrder, coords));
      }

      /// <summary>
      /// Polygon content is a count of rings, and each ring is its own counted point list.
      /// </summary>
      static private GeoPolygon ReadGeoPolygon(byte[] wkb, ref int position, WkbByteOrder byteOrder, WkCoordinate coords)
      {
        return new GeoPolygon(ReadLinearRings(wkb, ref position, byteOrder, coords));
      }

      /// <summary>
      /// Triangles use the same ring layout as polygons.
      /// </summary>
      static private GeoTriangle ReadGeoTriangle(byte[] wkb, ref int position, WkbByteOrder byteOrder, WkCoordinate coords)
      {
        return new GeoTriangle(ReadLinearRings(wkb, ref position, byteOrder, coords));
      }

      static private GeoPolyhedralSurface ReadGeoPolyhedralSurface(byte[] wkb, ref int position, WkbByteOrder byteOrder, WkCoordinate coords)
      {
        // Member shapes are full shapes with their own headers, so each member's dimension comes
        // from its own type code, not from the outer code.
        return new GeoPolyhedralSurface(ReadShapeCollection<GeoPolygon>(wkb, ref position, byteOrder));
      }

      static private GeoTin ReadGeoTin(byte[] wkb, ref int position, WkbByteOrder byteOrder, WkCoordinate coords)
      {
        // TIN members are read as full shapes and cast to GeoTriangle. A member of another kind
        // fails at that cast.
        return new GeoTin(ReadShapeCollection<GeoTriangle>(wkb, ref position, byteOrder));
      }

      static private GeoMultiPoint ReadGeoMultiPoint(byte[] wkb, ref int position, WkbByteOrder byteOrder, WkCoordinate coords)
      {
        // Each point member carries its own 5-byte header before its coordinates, unlike the bare
        // points of a line string.
        return new GeoMultiPoint(ReadShapeCollection<GeoPoint>(wkb, ref position, byteOrder));
      }

      static private GeoMultiLineString ReadGeoMultiLineString(byte[] wkb, ref int position, WkbByteOrder byteOrder, WkCoordinate coords)
      {
        // Members must decode to GeoLineString or the cast in ReadShapeCollection throws
        // InvalidCastException.
        return new GeoMultiLineString(ReadShapeCollection<GeoLineString>(wkb, ref position, byteOrder));
      }

      static private GeoMultiPolygon ReadMultiPolygon(byte[] wkb, ref int position, WkbByteOrder byteOrder, WkCoordinate coords)
      {
        // Member polygons are full shapes, each with its own order byte, so members may even use
        // different byte orders.
        return new GeoMultiPolygon(ReadShapeCollection<GeoPolygon>(wkb, ref position, byteOrder));
      }

      static private GeoGeometryCollection ReadGeometryCollection(byte[] wkb, ref int position, WkbByteOrder byteOrder, WkCoordinate coords)
      {
        // Any readable shape, including another collection, is accepted as a member; nesting is
        // handled by recursion through ReadShape.
        return new GeoGeometryCollection(ReadShapeCollection<GeoShape>(wkb, ref position, byteOrder));
      }

      /// <summary>
      /// Values are read in the order X, Y, then Z, then M, 8 bytes each, so a point takes 16, 24
      /// or 32 bytes depending on coords.
      /// </summary>
      static private GeoPoint ReadShapePoint(byte[] wkb, ref int position, WkbByteOrder byteOrder, WkCoordinate coords)
      {
        var x = ReadDouble(wkb, ref position, byteOrder);
        var y = ReadDouble(wkb, ref position, byteOrder);
        double? z = null;
        // Z is present for both PlotXyz and PlotXyzm; equality checks are used because coords is
        // set to exactly one of the four values.
        if (coords == WkCoordinate.PlotXyz || coords == WkCoordinate.PlotXyzm) z = ReadDouble(wkb, ref position, byteOrder);
        double? m = null;
        // M follows Z when both exist, so in XYZM the fourth double is M.
        if (coords == WkCoordinate.PlotXym || coords == WkCoordinate.PlotXyzm) m = ReadDouble(wkb, ref position, byteOrder);

        return new GeoPoint(x, y, z, m);
      }

      static private IEnumerable<GeoPoint> ReadShapePoints(byte[] wkb, ref int position, WkbByteOrder byteOrder, WkCoordinate coords)
      {
        // 16 is the smallest possible point (X and Y only), so the count check rejects counts that
        // could not fit in the remaining bytes.
        var count = ReadCount(wkb, ref position, byteOrder, 16);
        var shapes = new GeoPoint[count];
        for (var i = 0; i < count; i++)
        {
          shapes[i] = ReadShapePoint(wkb, ref position, byteOrder, coords);
        }
        return shapes;
      }

      static private IEnumerable<GeoLinearRing> ReadLinearRings(byte[] wkb, ref int position, WkbByteOrder byteOrder, WkCoordinate coords)
      {
        // 4 is the smallest possible ring: its own point count with zero points.
        var count = ReadCount(wkb, ref position, byteOrder, 4);
        var shapes = new GeoLinearRing[count];
        for (var i = 0; i < count; i++)
        {
          // Each ring is read as a counted point list using the parent's dimension, since rings
          // have no header of their own.
          shapes[i] = new GeoLinearRing(ReadShapePoints(wkb, ref position, byteOrder, coords));
        }
        return shapes;
      }

      static private IEnumerable<TShape> ReadShapeCollection<TShape>(byte[] wkb, ref int position, WkbByteOrder byteOrder)
          where TShape : GeoShape
      {
        // 5 is the smallest member size: 1 order byte plus the 4-byte type code.
        var count = ReadCount(wkb, ref position, byteOrder, 5);
        var shapes = new TShape[count];
        for (var i = 0; i < count; i++)
        {
          // Each member is read through ReadShape, so it re-reads its own byte order and type. The
          // cast throws if the member kind does not match TShape.
          shapes[i] = (TShape)ReadShape(wkb, ref position);
        }
        return shapes;
      }

      /// <summary>
      /// Checks the count before any array is allocated from it. Example: with 100 bytes left and
      /// minElementSize 16, at most 6 elements fit, so a count of 7 throws ArgumentException.
      /// </summary>
      static private int ReadCount(byte[] wkb, ref int position, WkbByteOrder byteOrder, int minElementSize)
      {
        var count = ReadUInt32(wkb, ref position, byteOrder);
        // Dividing the remaining length, rather than multiplying the count, keeps the comparison
        // in range for counts up to uint.MaxValue.
        if (count > (uint)(wkb.Length - position) / (uint)minElementSize)
          throw new ArgumentException("Element count exceeds the remaining WKB data.", "wkb");
        return (int)count;
      }

      static private double ReadDouble(byte[] bytes, ref int position, WkbByteOrder byteOrder)
      {
        // == binds tighter than ^, so this is true exactly when the machine order differs from the
        // data order, and the bytes must be reversed.
        var swap = BitConverter.IsLittleEndian ^ byteOrder == WkbByteOrder.LittleEndian;
        // The reversal is done in place on the given array before converting, so after this call
        // those 8 bytes in the array are in machine order.
        if (swap) Array.Reverse(bytes, position, 8);
        var r = BitConverter.ToDouble(bytes, position);
        position += 8;
        return r;
      }

      static private uint ReadUInt32(byte[] bytes, ref int position, WkbByteOrder byteOrder)
      {
        var swap = BitConverter.IsLittleEndian ^ byteOrder == WkbByteOrder.LittleEndian;
        if (swap) Array.Reverse(bytes, position, 4);
        // Works like ReadDouble: bytes are reversed in place when the orders differ, then 4 bytes
        // are consumed.
        var r = BitConverter.ToUInt32(bytes, position);
        position += 4;
        return r;
      }
      #endregion

      #region 编码
      static private byte[] WriteShape(GeoShape shape, WkbByteOrder byteOrder)
      {
        // The header order matches what ReadShape expects: one order byte, then the type code,
        // then the content.
        var bytes = new List<byte> { (byte)byteOrder };
        // The code comes from the shape's Z and M flags. WritePoint decides from Z.HasValue and
        // M.HasValue, and these must agree for the reader to consume the right number of doubles.
        bytes.AddRange(Convert((uint)GetWkType(shape), byteOrder));
        bytes.AddRange(WriteShapeContent(shape, byteOrder));
        return bytes.ToArray();
      }

      /// <summary>
      /// Dispatches on the shape's GeometryType and casts to the matching class. A shape whose type
      /// and class disagree fails with InvalidCastException.
      /// </summary>
      static private IEnumerable<byte> WriteShapeContent(GeoShape shape, WkbByteOrder byteOrder)
      {
        switch (shape.Type)
        {
          case GeometryType.Point:
            return WriteGeoPoint((GeoPoint)shape, byteOrder);
          case GeometryType.LineString:
            return WriteGeoLineString((GeoLineString)shape, byteOrder);
          case GeometryType.Polygon:
            return WriteGeoPolygon((GeoPolygon)shape, byteOrder);
          case GeometryType.Triangle:
            return WriteGeoTriangle((GeoTriangle)shape, byteOrder);
          case GeometryType.PolyhedralSurface:
            return WriteGeoPolyhedralSurface((GeoPolyhedralSurface)shape, byteOrder);
          case GeometryType.Tin:
            return WriteGeoTin((GeoTin)shape, byteOrder);
          case GeometryType.MultiPoint:
            return WriteGeoMultiPoint((GeoMultiPoint)shape, byteOrder);
          case GeometryType.MultiLineString:
            return WriteGeoMultiLineString((GeoMultiLineString)shape, byteOrder);
          case GeometryType.MultiPolygon:
            return WriteGeoMultiPolygon((GeoMultiPolygon)shape, byteOrder);
          case GeometryType.GeometryCollection:
            return WriteGeoGeometryCollection((GeoGeometryCollection)shape, byteOrder);
          default:
            throw new NotSupportedException(string.Format("'{0}' type is not supported", shape.Type));
        }
      }

      /// <summary>
      /// Point content is only the coordinates, so it pairs with ReadGeoPoint.
      /// </summary>
      static private IEnumerable<byte> WriteGeoPoint(GeoPoint point, WkbByteOrder byteOrder)
      {
        return WritePoint(point, byteOrder);
      }

      static private IEnumerable<byte> WriteGeoLineString(GeoLineString lineString, WkbByteOrder byteOrder)
      {
        // Writes the point count followed by the bare points, which is the layout ReadShapePoints
        // reads back.
        return WritePoints(lineString.Points, byteOrder);
      }

      static private IEnumerable<byte> WriteGeoPolygon(GeoPolygon polygon, WkbByteOrder byteOrder)
      {
        return WriteLinearRings(polygon.Rings, byteOrder);
      }

      static private IEnumerable<byte> WriteGeoTriangle(GeoTriangle triangle, WkbByteOrder byteOrder)
      {
        // Triangles share the polygon ring layout.
        return WriteLinearRings(triangle.Rings, byteOrder);
      }

      static private IEnumerable<byte> WriteGeoPolyhedralSurface(GeoPolyhedralSurface polyhedralSurface, WkbByteOrder byteOrder)
      {
        // Member polygons are written as full shapes with headers, matching ReadShapeCollection.
        return WriteShapeCollection(polyhedralSurface.Polygons, byteOrder);
      }

      static private IEnumerable<byte> WriteGeoTin(GeoTin tin, WkbByteOrder byteOrder)
      {
        // TIN members come from the Polygons property and are written with their own headers.
        return WriteShapeCollection(tin.Polygons, byteOrder);
      }

      static private IEnumerable<byte> WriteGeoMultiPoint(GeoMultiPoint multiPoint, WkbByteOrder byteOrder)
      {
        // Multi-point members get full 5-byte headers each, unlike the points inside a line
        // string.
        return WriteShapeCollection(multiPoint.Points, byteOrder);
      }

      static private IEnumerable<byte> WriteGeoMultiLineString(GeoMultiLineString multiLineString, WkbByteOrder byteOrder)
      {
        return WriteShapeCollection(multiLineString.Lines, byteOrder);
      }

      static private IEnumerable<byte> WriteGeoMultiPolygon(GeoMultiPolygon multiPolygon, WkbByteOrder byteOrder)
      {
        return WriteShapeCollection(multiPolygon.Polygons, byteOrder);
      }

      static private IEnumerable<byte> WriteGeoGeometryCollection(GeoGeometryCollection geometryCollection, WkbByteOrder byteOrder)
      {
        // Members of any kind are written through WriteShape, so nested collections recurse.
        return WriteShapeCollection(geometryCollection.Shapes, byteOrder);
      }

      /// <summary>
      /// Coordinates are written in the reader's order X, Y, Z, M. Z and M are included only when
      /// they have values.
      /// </summary>
      static private IEnumerable<byte> WritePoint(GeoPoint point, WkbByteOrder byteOrder)
      {
        var output = new List<byte>();
        output.AddRange(Convert(point.X, byteOrder));
        output.AddRange(Convert(point.Y, byteOrder));
        if (point.Z.HasValue) output.AddRange(Convert(point.Z.Value, byteOrder));
        if (point.M.HasValue) output.AddRange(Convert(point.M.Value, byteOrder));
        return output;
      }

      static private IEnumerable<byte> WritePoints(IEnumerable<GeoPoint> points, WkbByteOrder byteOrder)
      {
        var output = new List<byte>();

        // The sequence is turned into an array once, so counting and writing use the same items
        // and do not enumerate the source twice.
        var writableCollection = points as GeoPoint[] ?? points.ToArray();
        var count = (uint)writableCollection.Count();
        // The 4-byte count comes before the points; an empty sequence writes only a zero count.
        output.AddRange(Convert(count, byteOrder));
        foreach (var point in writableCollection)
        {
          output.AddRange(WritePoint(point, byteOrder));
        }
        return output;
      }

      static private IEnumerable<byte> WriteLinearRings(IEnumerable<GeoLinearRing> rings, WkbByteOrder byteOrder)
      {
        var output = new List<byte>();
        
        var writableCollection = rings as GeoLinearRing[] ?? rings.ToArray();
        var count = (uint)writableCollection.Count();
        // The ring count comes first, then each ring as its own counted point list with no header.
        output.AddRange(Convert(count, byteOrder));
        foreach (var ring in writableCollection)
        {
          output.AddRange(WritePoints(ring.Points, byteOrder));
        }
        return output;
      }

      static private IEnumerable<byte> WriteShapeCollection<TShape>(IEnumerable<TShape> shapes, WkbByteOrder byteOrder)
          where TShape : GeoShape
      {
        var output = new List<byte>();

        // Same single materialisation as WritePoints, so the written count matches the members
        // written.
        var writableShape = shapes as TShape[] ?? shapes.ToArray();
        var count = (uint)writableShape.Count();
        output.AddRange(Convert(count, byteOrder));
        foreach (var shape in writableShape)
        {
          // Each member is written as a complete shape with its own order byte and type code,
          // using the outer byte order.
          output.AddRange(WriteShape(shape, byteOrder));
        }
        return output;
      }

      /// <summary>
      /// Example: on a little-endian machine with BigEndian requested, the test is true, so the
      /// bytes from GetBytes are reversed; uint 1 becomes 00 00 00 01.
      /// </summary>
      static private IEnumerable<byte> Convert(double value, WkbByteOrder encoding)
      {
        var output = BitConverter.GetBytes(value);
        // The condition mirrors the swap test in ReadDouble, so writing and reading agree on when
        // to reverse.
        if (!(BitConverter.IsLittleEndian ^ encoding == WkbByteOrder.LittleEndian))
          return output;
        return Enumerable.Reverse(output).ToArray();
      }

      static private IEnumerable<byte> Convert(uint value, WkbByteOrder encoding)
      {
        var output = BitConverter.GetBytes(value);
        if (!(BitConverter.IsLittleEndian ^ encoding == WkbByteOrder.LittleEndian))
          return output;
        return Enumerable.Reverse(output).ToArray();
      }
      #endregion
    }
    #endregion

    #region well known text / wkt
    /// <summary>
    /// Text codec. Reading parses the leading type name, then peels parentheses level by level,
    /// splitting at commas or spaces only outside nested groups. Writing wraps each level in
    /// parentheses and prefixes the upper-case type tag.
    /// </summary>
    static class WktDecoder
    {
      /// <summary>
      /// Split uses these to track nesting depth, so separators inside parentheses are not split
      /// on.
      /// </summary>
      const char LeftGroupSeparator = '(';
      const char RightGroupSeparator = ')';

      static public GeoShape FromString(string shapeString)
      {
        // Surrounding whitespace is removed so the type name starts at index 0, which the Skip
        // below relies on.
        var wktString = shapeString.Trim();
        WkCoordinate coordSystem;
        var wkType = GetGeometryType(wktString, out coordSystem);

        // Skips as many characters as the enum name has. Example: "POINTZ (1 2 3)" parses to
        // PointZ, whose name has 6 characters, leaving "(1 2 3)" after TrimStart.
        var content = Skip(wktString, wkType.ToString().Length).TrimStart();

        switch (wkType)
        {
          case WkType.Point:
          case WkType.PointM:
          case WkType.PointZ:
          case WkType.PointZM:
            return ReadWktPoint(content, coordSystem);
          case WkType.LineString:
          case WkType.LineStringM:
          case WkType.LineStringZ:
          case WkType.LineStringZM:
            return ReadWktLineString(content, coordSystem);
          case WkType.Polygon:
          case WkType.PolygonM:
          case WkType.PolygonZ:
          case WkType.PolygonZM:
            return ReadWktPolygon(content, coordSystem);
          case WkType.Triangle:
          case WkType.TriangleM:
          case WkType.TriangleZ:
          case WkType.TriangleZM:
            return ReadWktTriangle(content, coordSystem);
          case WkType.PolyhedralSurface:
          case WkType.PolyhedralSurfaceM:
          case WkType.PolyhedralSurfaceZ:
          case WkType.PolyhedralSurfaceZM:
            return ReadWktPolyhedralSurface(content, coordSystem);
          case WkType.Tin:
          case WkType.TinM:
          case WkType.TinZ:
          case WkType.TinZM:
            return ReadWktTin(content, coordSystem);
          case WkType.MultiPoint:
          case WkType.MultiPointM:
          case WkType.MultiPointZ:
          case WkType.MultiPointZM:
            return ReadWktMultiPoint(content, coordSystem);
          case WkType.MultiLineString:
          case WkType.MultiLineStringM:
          case WkType.MultiLineStringZ:
          case WkType.MultiLineStringZM:
            return ReadWktMultiLineString(content, coordSystem);
          case WkType.MultiPolygon:
          case WkType.MultiPolygonM:
          case WkType.MultiPolygonZ:
          case WkType.MultiPolygonZM:
            return ReadWktMultiPolygon(content, coordSystem);
          case WkType.GeometryCollection:
          case WkType.GeometryCollectionM:
          case WkType.GeometryCollectionZ:
          case WkType.GeometryCollectionZM:
            // No coordinate kind is passed, since each member text starts with its own type tag
            // and is parsed by FromString.
            return ReadWktGeometryCollection(content);
          default:
            throw new NotSupportedException("type");
        }
      }

      /// <summary>
      /// Dispatches on GeometryType and casts, as the binary writer does. Unlisted types throw
      /// NotSupportedException.
      /// </summary>
      public static string ToString(GeoShape shape, string format)
      {
        switch (shape.Type)
        {
          case GeometryType.Point:
            return WriteGeoPoint((GeoPoint)shape, format);
          case GeometryType.LineString:
            return WriteGeoLineString((GeoLineString)shape, format);
          case GeometryType.Polygon:
            return WriteGeoPolygon((GeoPolygon)shape, format);
          case GeometryType.Triangle:
            return WriteGeoTriangle((GeoTriangle)shape, format);
          case GeometryType.PolyhedralSurface:
            return WriteGeoPolyhedralSurface((GeoPolyhedralSurface)shape, format);
          case GeometryType.Tin:
            return WriteGeoTin((GeoTin)shape, format);
          case GeometryType.MultiPoint:
            return WriteGeoMultiPoint((GeoMultiPoint)shape, format);
          case GeometryType.MultiLineString:
            return WriteGeoMultiLineString((GeoMultiLineString)shape, format);
          case GeometryType.MultiPolygon:
            return WriteGeoMultiPolygon((GeoMultiPolygon)shape, format);
          case GeometryType.GeometryCollection:
            return WriteGeoGeometryCollection((GeoGeometryCollection)shape, format);
          default:
            throw new NotSupportedException("type");
        }
      }

      #region read
      /// <summary>
      /// Parses one space-separated coordinate tuple with the invariant culture, so '.' is the
      /// decimal separator. Fewer than two values fail on the index.
      /// </summary>
      static private GeoPoint ReadPoint(string wktPoint, WkCoordinate plot)
      {
        Func<string, double> doubler = s => double.Parse(s, CultureInfo.InvariantCulture);
        // Split trims the start of each remainder, so runs of spaces between numbers still give
        // separate values.
        var values = Split(wktPoint.Trim(), ' ');
        var x = doubler(values[0]);
        var y = doubler(values[1]);
        double? z = null;
        {
          if (plot == WkCoordinate.PlotXyz || plot == WkCoordinate.PlotXyzm)
            z = values.Length > 2 ? doubler(values[2]) : 0;
        }
        double? m = null;
        // In the XYM form M takes the third slot, since there is no Z. Example: "1 2 5" read as
        // PlotXym gives m = 5 and z = null.
        if (plot == WkCoordinate.PlotXym)
        {
          m = values.Length > 2 ? doubler(values[2]) : 0;
        }
        // In XYZM, M is the fourth value and defaults to 0 when absent.
        if (plot == WkCoordinate.PlotXyzm)
        {
          m = values.Length > 3 ? doubler(values[3]) : 0;
        }

        return new GeoPoint(x, y, z, m);
      }
      static private IEnumerable<GeoPoint> ReadPoints(string wktPoints, WkCoordinate plot)
      {
        // Select is deferred, so each point is parsed when the sequence is enumerated, not when
        // this method returns.
        return Split(wktPoints, ',').Select(x => ReadPoint(x, plot));
      }
      static private IEnumerable<GeoLinearRing> ReadRings(string wktRings, WkCoordinate plot)
      {
        // Example: "(0 0,1 0,1 1),(2 2,3 2,3 3)" splits at the top-level comma into two ring
        // texts, and each has its parentheses removed before its points are parsed.
        return Split(wktRings, ',').Select(x => new GeoLinearRing(ReadPoints(UnEscape(x.Trim()), plot)));
      }

      static private GeoPoint ReadWktPoint(string wktPoint, WkCoordinate plot)
      {
        // Removes the outer parentheses, so "(1 2)" becomes "1 2"; text without them is left as
        // is.
        return ReadPoint(UnEscape(wktPoint), plot);
      }
      static private GeoLineString ReadWktLineString(string wktLineString, WkCoordinate plot)
      {
        return new GeoLineString(ReadPoints(UnEscape(wktLineString), plot));
      }
      static private GeoPolygon ReadWktPolygon(string wktPolygon, WkCoordinate plot)
      {
        return new GeoPolygon(ReadRings(UnEscape(wktPolygon), plot));
      }
      static private GeoTriangle ReadWktTriangle(string wktTriangle, WkCoordinate plot)
      {
        return new GeoTriangle(ReadRings(UnEscape(wktTriangle), plot));
      }
      static private GeoPolyhedralSurface ReadWktPolyhedralSurface(string wktPolyhedralSurface, WkCoordinate plot)
      {
        // Example: "((ring)),((ring))" after the outer strip splits into polygon texts, and
        // ReadWktPolygon removes one more level from each.
        return new GeoPolyhedralSurface(Split(UnEscape(wktPolyhedralSurface), ',')
            .Select(x => ReadWktPolygon(x, plot)));
      }
      static private GeoTin ReadWktTin(string wktTin, WkCoordinate plot)
      {
        return new GeoTin(Split(UnEscape(wktTin), ',')
            .Select(x => ReadWktTriangle(x, plot)));
      }
      static private GeoMultiPoint ReadWktMultiPoint(string wktMultiPoint, WkCoordinate plot)
      {
        // Members may be written as "(1 2)" or as bare "1 2", because UnEscape only removes
        // parentheses that are there.
        return new GeoMultiPoint(Split(UnEscape(wktMultiPoint), ',')
            .Select(x => ReadWktPoint(x, plot)));
      }
      static private GeoMultiLineString ReadWktMultiLineString(string wktMultiLineString, WkCoordinate plot)
      {
        // The member's parentheses are removed here; the second UnEscape inside ReadWktLineString
        // then leaves the bare point list unchanged.
        return new GeoMultiLineString(Split(UnEscape(wktMultiLineString), ',')
            .Select(x => ReadWktLineString(UnEscape(x), plot)));
      }
      static private GeoMultiPolygon ReadWktMultiPolygon(string wktMultiPolygon, WkCoordinate plot)
      {
        return new GeoMultiPolygon(Split(UnEscape(wktMultiPolygon), ',')
            .Select(x => ReadWktPolygon(x, plot)));
      }
      static private GeoGeometryCollection ReadWktGeometryCollection(string wktGeometryCollection)
      {
        // Members are split at top-level commas only, so commas inside a member such as
        // "LINESTRING(0 0,1 1)" stay with it.
        return new GeoGeometryCollection(Split(UnEscape(wktGeometryCollection), ',')
            .Select(FromString));
      }
      #endregion

      #region write
      static private string WritePoint(GeoPoint point, string format)
      {
        // A null format uses the default double formatting; the invariant culture keeps '.' as the
        // decimal point.
        Func<double, string> writer = x => x.ToString(format, CultureInfo.InvariantCulture);

        var ps = new List<string>();
        ps.Add(writer(point.X));
        ps.Add(writer(point.Y));
        if (point.Z.HasValue) ps.Add(writer(point.Z.Value));
        if (point.M.HasValue) ps.Add(writer(point.M.Value));

        // Values are joined by single spaces, e.g. "1 2 3" for a point with Z.
        return ps.Aggregate((current, p) => current + " " + p);
      }

      static private string WritePoints(IEnumerable<GeoPoint> points, string format)
      {
        // Points are joined by commas with no spaces. Aggregate without a seed throws
        // InvalidOperationException for an empty point list.
        return points.Select(x => WritePoint(x, format)).Aggregate((x, y) => x + "," + y);
      }

      static private string WriteRings(IEnumerable<GeoLinearRing> rings, string format)
      {
        // Each ring is wrapped in its own parentheses, giving "(x y,...),(x y,...)", which
        // ReadRings splits back apart.
        return rings.Select(r => Escape(WritePoints(r.Points, format)))
            .Aggregate((x, y) => x + "," + y);
      }

      static private string WriteGeoPoint(GeoPoint point, string format)
      {
        // No space is written between tag and '(' (e.g. "POINTZ(1 2 3)"); the reader accepts this
        // because the name ends at the first '('.
        return GetWktTypeString(point) + Escape(WritePoint(point, format));
      }

      static private string WriteGeoLineString(GeoLineString lineString, string format)
      {
        return GetWktTypeString(lineString) + Escape(WritePoints(lineString.Points, format));
      }

      static private string WriteGeoPolygon(GeoPolygon polygon, string format)
      {
        return GetWktTypeString(polygon) + Escape(WriteRings(polygon.Rings, format));
      }

      static private string WriteGeoTriangle(GeoTriangle triangle, string format)
      {
        return GetWktTypeString(triangle) + Escape(WriteRings(triangle.Rings, format));
      }

      static private string WriteGeoPolyhedralSurface(GeoPolyhedralSurface polyhedralSurface, string format)
      {
        // Each polygon becomes "((ring),...)", and the whole list gets one more pair of
        // parentheses.
        var content = polyhedralSurface.Polygons.Select(x => Escape(WriteRings(x.Rings, format)))
          .Aggregate((x, y) => x + "," + y);
        return GetWktTypeString(polyhedralSurface) + Escape(content);
      }

      static private string WriteGeoTin(GeoTin tin, string format)
      {
        // Triangles come from the Polygons property and are written with the same ring nesting as
        // polygons.
        var content = tin.Polygons.Select(x => Escape(WriteRings(x.Rings, format)))
          .Aggregate((x, y) => x + "," + y);
        return GetWktTypeString(tin) + Escape(content);
      }

      static private string WriteGeoMultiPoint(GeoMultiPoint multiPoint, string format)
      {
        // Each point is wrapped, e.g. "MULTIPOINT((1 2),(3 4))".
        var content = multiPoint.Points.Select(x => Escape(WritePoint(x, format)))
          .Aggregate((x, y) => x + "," + y);
        return GetWktTypeString(multiPoint) + Escape(content);
      }

      static private string WriteGeoMultiLineString(GeoMultiLineString multiLineString, string format)
      {
        // Each line becomes a parenthesised point list, e.g. "MULTILINESTRING((0 0,1 1),(2 2,3
        // 3))".
        var content = multiLineString.Lines.Select(x => Escape(WritePoints(x.Points, format)))
          .Aggregate((x, y) => x + "," + y);
        return GetWktTypeString(multiLineString) + Escape(content);
      }

      static private string WriteGeoMultiPolygon(GeoMultiPolygon multiPolygon, string format)
      {
        // Polygons are written the same way as in a polyhedral surface, with one extra level of
        // parentheses per polygon.
        var content = multiPolygon.Polygons.Select(x => Escape(WriteRings(x.Rings, format)))
          .Aggregate((x, y) => x + "," + y);
        return GetWktTypeString(multiPolygon) + Escape(content);
      }

      static private string WriteGeoGeometryCollection(GeoGeometryCollection geometryCollection, string format)
      {
        // Members are written through ToString with their own type tags, e.g.
        // "GEOMETRYCOLLECTION(POINT(1 2),LINESTRING(0 0,1 1))".
        var content = geometryCollection.Shapes.Select(x => ToString(x, format))
          .Aggregate((x, y) => x + "," + y);
        return GetWktTypeString(geometryCollection) + Escape(content);
      }
      #endregion

      static private string Escape(string content)
      {
        // Adds exactly one level of parentheses; UnEscape removes one level.
        return string.Format("({0})", content);
      }

      static private string UnEscape(string content)
      {
        // Strings of two characters or fewer, such as "()", are returned unchanged.
        if (content.Length <= 2)
          return content;

        var result = content;
        // Drops the leading '(' only when it is there.
        if (content[0] == '(')
          result = result.Substring(1, content.Length - 1);

        // The length is taken from the original content. When both parentheses are present, the
        // first Substring left L-1 characters and this keeps L-2, dropping only the ')'.
        if (content[content.Length - 1] == ')')
          result = result.Substring(0, content.Length - 2);
        return result;
      }

      static private string Skip(string content, int count)
      {
        // Returns everything from index count to the end; a count past the length throws.
        return content.Substring(count, content.Length - count);
      }

      /// <summary>
      /// Splits at each separator that lies at nesting depth 0. Example: "(1 2,3 4),(5 6)" with ','
      /// gives "(1 2,3 4)" and "(5 6)".
      /// </summary>
      static private string[] Split(string content, char symbol)
      {
        content = content.TrimStart();
        var items = new List<string>();
        for (int i = 0, level = 0; i < content.Length; i++)
        {
          if (content[i] == LeftGroupSeparator)
            level++;
          else if (content[i] == RightGroupSeparator)
            level--;
          else if (content[i] == symbol && level == 0)
          {
            items.Add(content.Substring(0, i).TrimEnd());
            // The rest of the text after the separator is split by recursion, so items keep their
            // original order.
            items.AddRange(
              Split(content.Substring(i + 1,
                                        content.Length - (i + 1)), symbol));
            break;
          }
        }
        // With no top-level separator, including empty text, the whole trimmed text is the only
        // item; empty input gives one empty string.
        if (0 == items.Count)
          items.Add(content.TrimEnd());
        return items.ToArray();
      }

      static private WkType GetGeometryType(string wkt, out WkCoordinate plot)
      {
        // The name is the text before the first '('. Text without one, such as "POINT EMPTY",
        // makes IndexOf return -1 and Substring throw.
        var name = wkt.Substring(0, wkt.IndexOf(LeftGroupSeparator));
        // Parsing ignores case, so "pointz" and "POINTZ" both give PointZ. A name that is not a
        // WkType member throws ArgumentException.
        var gType = (WkType)Enum.Parse(typeof(WkType), name.Trim(), true);
        plot = WkCoordinate.PlotXy;
        // Uses the same code ranges as the binary reader, so e.g. MultiPointZM (3004) gives
        // PlotXyzm.
        if ((uint)gType > 3000u)
          plot |= WkCoordinate.PlotXyzm;
        else if ((uint)gType > 2000u)
          plot |= WkCoordinate.PlotXym;
        else if ((uint)gType > 1000u)
          plot |= WkCoordinate.PlotXyz;
        return gType;
      }


      static private string GetWktTypeString(GeoShape shape)
      {
        // The tag comes from the enum member name in upper case, e.g. code 3003 gives "POLYGONZM",
        // which GetGeometryType parses back.
        return GetWkType(shape).ToString().ToUpperInvariant();
      }
    }
    #endregion
  }
}
