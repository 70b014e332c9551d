/*
 * Decodes a byte array of serialized spatial data into a tree of GeoShape objects. Decode reads
 * the sections in a fixed order: SRID, version byte, property flags, points, figures, then shapes.
 * One position index is passed by reference through every reader, so each reader relies on the
 * previous one having consumed exactly its bytes. CreateGeoObject then links the flat tables:
 * shapes point into figures by offset, figures point into points, and shapes point to parents.
 * ProcessShape walks down from the single root shape to build points, lines, polygons and
 * collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;

namespace GrapeCity.QuaveRen.Rendering.DataProcessing
{
	/// <summary>
	/// Decoder of spatial data.
	/// Used to decode binary data containing spatial data into spatial data structure used in viewers.
	/// </summary>
	/// <remarks>
	/// See https://msdn.microsoft.com/en-us/library/ee320529.aspx (Microsoft's specification of spatial
	/// data).
	/// </remarks>
	internal static class SpatialDataDecoder
	{
		/// <summary>
		/// Selects the coordinate order in ReadPoints: Geometry data stores x before y, while
		/// Geography data stores the pair the other way round.
		/// </summary>
		internal enum SpatialDataType
		{
			Geometry = 0,
			Geography = 1
		}
		/// <summary>
		/// Returns null for null or empty input or a null SRID, and otherwise the root GeoShape. A
		/// truncated buffer or a malformed structure surfaces as SpatialDecoderException.
		/// </summary>
		public static GeoShape Decode(SpatialDataType dataType, byte[] data)
		{
		    if ((data == null) || (data.Length == 0))
		    {
		        return null;
		    }

		    // Cursor shared by every reader through ref. Each Read call advances it past the bytes
		    // it consumed, so the order of the calls below must match the byte layout.
		    int position = 0;
		    try
		    {
		        // An SRID of -1 marks a null value, so decoding stops before any other byte is
		        // read.
		        if (ReadSrid(data, ref position) == Srid.Null)
		        {
		            return null;
		        }
		        Version version = ReadVersion(data, ref position);
		        // These flags decide whether counts are stored at all: single-point and
		        // single-line data omit the point, figure and shape tables' counts.
		        SerializationProperties sp = ReadSerializationProperties(data, ref position, version);
		        IEnumerable<GeoPoint> points = ReadPoints(dataType, data, ref position, sp);
		        IEnumerable<Figure> figures = ReadFigures(data, ref position, sp, version);
		        IEnumerable<Shape> shapes = ReadShapes(data, ref position, sp);
		        return CreateGeoObject(shapes, figures, points);
		    }
		    catch (IndexOutOfRangeException)
		    {
		        // Reached when ReadByte indexes past the end of a truncated buffer.
		        throw new SpatialDecoderException();
		    }
		    catch (ArgumentException)
		    {
		        // BitConverter throws ArgumentException, or its subclass
		        // ArgumentOutOfRangeException, when fewer bytes remain than the value needs. Both
		        // mean the buffer ended early.
		        throw new SpatialDecoderException();
		    }
		}

		private static GeoShape CreateGeoObject(IEnumerable<Shape> shapes, IEnumerable<Figure> figures, IEnumerable<GeoPoint> points)
		{
            // Boundaries between figure ranges are every shape's FigureOffset plus 0 and the
            // figure count, with duplicates removed. Negative offsets mean the shape has no
            // figures and are left out. Example: shapes at offsets 0 and 2 over 3 figures give [0,
            // 2, 3], so the first shape owns figures 0–1 and the second owns figure 2.
            IEnumerable<int> figureIntervalsMarkers = shapes.
                Where(x => x.FigureOffset >= 0).Select(x => x.FigureOffset).
                Concat(new List<int>() { 0, figures.Count() }).Distinct().
                ToArray();
            // Sorting is required because ShapeAdapter finds its own offset and uses the next
            // entry as the end of its range.
            int[] figureIntervals = figureIntervalsMarkers.OrderBy(x => x).ToArray();

            // Same scheme for the points of each figure. Example: figure offsets 0 and 4 over 9
            // points give [0, 4, 9], so the figures own points 0–3 and 4–8.
            IEnumerable<int> pointIntervalsMarkers = figures.
                Where(x => x.PointOffset >= 0).Select(x => x.PointOffset).
                Concat(new List<int>() { 0, points.Count() }).Distinct().
                ToArray();
            int[] pointIntervals = pointIntervalsMarkers.OrderBy(x => x).ToArray();

            // shapes is the List built by ReadShapes, so the Parent instances fetched with
            // ElementAt are the same objects as each adapter's Shape. This lets ProcessShape match
            // children by reference.
            List<ShapeAdapter> listDecodingShapes = shapes.Select(shape => new ShapeAdapter(shape, shapes, figures, points, figureIntervals, pointIntervals)).ToList();
            List<ShapeAdapter> roots = listDecodingShapes.Where(x => x.Parent == null).ToList();
            // Exactly one shape without a parent is required; zero or several roots cannot become
            // a single result.
            if (roots.Count == 0 || roots.Count > 1)
                throw new SpatialDecoderException();
            var root = roots.First();
            // The root is removed from the candidates so it is never treated as its own child.
            var rootGeo = ProcessShape(root, listDecodingShapes.Where(x => x != root));
            return rootGeo;
		}

        /// <summary>
        /// Collection types gather the adapters whose Parent is this shape and recurse on each one.
        /// Every recursive call passes the remaining shapes minus that child, so grandchildren are
        /// still found through their own Parent.
        /// </summary>
        private static GeoShape ProcessShape(ShapeAdapter shape, IEnumerable<ShapeAdapter> otherShapes)
        {
            switch (shape.Type)
            {
                case OpenGisType.Point:
                    // A point whose Figures is null (negative FigureOffset) or empty decodes as
                    // (0, 0). Otherwise the result is the first point of its first figure.
                    var pointShape = shape.Figures is null ? null :  shape.Figures.FirstOrDefault();
                    if (pointShape is null)
                        return new GeoPoint(0, 0);
                    else
                        return pointShape.Points.First();
                case OpenGisType.LineString:
                    var lineFigure = shape.Figures?.FirstOrDefault();
                    // A line string with no figure becomes an empty line rather than an error.
                    return new GeoLineString(lineFigure is null ? Enumerable.Empty<GeoPoint>() : lineFigure.Points);
                case OpenGisType.Polygon:
                    if (shape.Figures is null)
                        return new GeoPolygon(Enumerable.Empty<GeoLinearRing>());
                    // The exterior ring is located by its figure attribute and placed first, and
                    // the remaining figures follow in stored order. Example: figures [interior,
                    // exterior, interior] produce the rings exterior, interior, interior.
                    var externalHint = shape.Figures.FirstOrDefault(x => x.Figure.Attributes.IsPolygonExteriorRing);
                    if (externalHint == null)
                        throw new SpatialDecoderException("Missing exterior ring for polygon.");

                    var linearRings =
                        shape.Figures.
                        Where(x => x != externalHint).
                        Select(x => new GeoLinearRing(x.Points));

                    return new GeoPolygon(new List<GeoLinearRing> { new GeoLinearRing(externalHint.Points) }.Concat(linearRings));
                case OpenGisType.MultiPoint:

                    if (otherShapes == null)
                        return new GeoMultiPoint(Enumerable.Empty<GeoPoint>());

                    // The as cast turns a child of any other type into null, and the Where drops
                    // it, so a MultiPoint keeps only Point children.
                    return new GeoMultiPoint(otherShapes.Where(x => x.Parent == shape.Shape).
                        Select(element => ProcessShape(element, otherShapes.Where(x => x != element)) as GeoPoint).
                        Where(x => x != null).
                        ToList());

                case OpenGisType.MultiLineString:
                    if (otherShapes == null)
                        return new GeoMultiLineString(Enumerable.Empty<GeoLineString>());
                    return new GeoMultiLineString(otherShapes.Where(x => x.Parent == shape.Shape).
                        Select(element => ProcessShape(element, otherShapes.Where(x => x != element)) as GeoLineString).
                        Where(x => x != null).
                        ToList());

                case OpenGisType.MultiPolygon:

                    if (otherShapes == null)
                        return new GeoMultiPolygon(Enumerable.Empty<GeoPolygon>());
                    return new GeoMultiPolygon(otherShapes.Where(x => x.Parent == shape.Shape).
                        Select(element => ProcessShape(element, otherShapes.Where(x => x != element)) as GeoPolygon).
                        Where(x => x != null).
                        ToList());
                case OpenGisType.GeometryCollection:
                    if (otherShapes == null)
                        return new GeoGeometryCollection(Enumerable.Empty<GeoShape>());

                    // Any child type is accepted here; only null results are dropped.
                    return new GeoGeometryCollection(otherShapes.Where(x => x.Parent == shape.Shape).
                        Select(element => ProcessShape(element, otherShapes.Where(x => x != element))).
                        Where(x => x != null).
                        ToList());
                // Reached by CircularString, CompoundCurve, CurvePolygon and FullGlobe, and by any
                // type byte without a named value.
                default:
                    {
                        throw new SpatialDecoderException($"Type '{shape.Type}' is not supported.");
                    }
            }
        }

        /// <summary>
        /// Returns the raw 32-bit SRID; Decode only compares it with Srid.Null.
        /// </summary>
        private static int ReadSrid(byte[] bytes, ref int position)
        {
            var srid = ReadInteger(bytes, ref position);
            return srid;
        }

        private static Version ReadVersion(byte[] bytes, ref int position)
        {
            var version = ReadByte(bytes, ref position);
            // A version byte of 0 is rejected, and any other value is cast to the enum as it is.
            if (version < 1)
            {
                throw new SpatialDecoderException("Incorrect version value");
            }
            return (Version)version;
        }

        private static SerializationProperties ReadSerializationProperties(byte[] bytes, ref int position, Version version)
        {
            // The single flags byte directly follows the version byte.
            var sp = new SerializationProperties(ReadByte(bytes, ref position), version);
            return sp;
        }

        private static IEnumerable<GeoPoint> ReadPoints(SpatialDataType dataType, byte[] bytes, ref int position, SerializationProperties sp)
        {
            // The single-point flag implies 1 point and the single-line flag implies 2, with no
            // count stored in either case. Otherwise a 32-bit count is read. The point flag wins
            // when both flags are set.
            var numberOfPoints = sp.HasSinglePoint
                ? 1
                : sp.HasSingleLine
                    ? 2
                    : ReadInteger(bytes, ref position);

            if (numberOfPoints < 0)
            {
                throw new SpatialDecoderException("Incorrect number of points.");
            }

            var xCoordinates = new double[numberOfPoints];
            var yCoordinates = new double[numberOfPoints];
            for (int i = 0; i < numberOfPoints; ++i)
            {
                // Both branches read 16 bytes per point; for Geography the first double fills y
                // and the second fills x.
                if (dataType is SpatialDataType.Geometry)
                {
                    xCoordinates[i] = ReadDouble(bytes, ref position);
                    yCoordinates[i] = ReadDouble(bytes, ref position);
                }
                else
                {
                    yCoordinates[i] = ReadDouble(bytes, ref position);
                    xCoordinates[i] = ReadDouble(bytes, ref position);
                }
            }
            // Z and M values follow all the XY pairs as separate blocks, Z before M, with one
            // double per point. Each block is present only when its flag is set.
            var zValues = new double[numberOfPoints];
            var mValues = new double[numberOfPoints];

            if (sp.HasZValues)
            {
                for (int i = 0; i < numberOfPoints; ++i)
                {
                    zValues[i] = ReadDouble(bytes, ref position);
                }
            }
            if (sp.HasMValues)
            {
                for (int i = 0; i < numberOfPoints; ++i)
                {
                    mValues[i] = ReadDouble(bytes, ref position);
                }
            }

            // A NaN Z or M becomes null, as does every value whose flag is absent. Example: a
            // stored Z of NaN yields a GeoPoint with a null Z.
            return xCoordinates.Select(
                (x, i) => new GeoPoint(x, yCoordinates[i],
                sp.HasZValues && !Double.IsNaN(zValues[i]) ? zValues[i] : (double?)null,
                sp.HasMValues && !Double.IsNaN(mValues[i]) ? mValues[i] : (double?)null)).ToList();
        }

        private static IEnumerable<Figure> ReadFigures(byte[] bytes, ref int position, SerializationProperties sp, Version version)
        {
            // Single point or line data gets one implied figure starting at point 0. Its attribute
            // byte is 1, which means stroke under V1 and line under V2.
            if (sp.HasSinglePoint || sp.HasSingleLine)
            {
                return new List<Figure>()
                {
                    new Figure()
                    {
                        Attributes = new Figure.FigureAttributes(1, version),
                        PointOffset = 0
                    }
                };
            }

            // Each figure record is 5 bytes: an attribute byte, then a 32-bit point offset.
            var numberOfFigures = ReadInteger(bytes, ref position);
            if (numberOfFigures < 0)
            {
                throw new SpatialDecoderException("Incorrect figures count.");
            }
            var figures = new List<Figure>();
            for (int i = 0; i < numberOfFigures; ++i)
            {
                figures.Add(ReadFigure(bytes, ref position, version));
            }
            return figures;
        }

        /// <summary>
        /// C# evaluates object initializers in written order, so the attribute byte is read before
        /// the point offset, matching the stored layout.
        /// </summary>
        private static Figure ReadFigure(byte[] bytes, ref int position, Version version)
        {
            return new Figure()
            {
                Attributes = new Figure.FigureAttributes(ReadByte(bytes, ref position), version),
                PointOffset = ReadInteger(bytes, ref position)
            };
        }

		private static IEnumerable<Shape> ReadShapes(byte[] bytes, ref int position, SerializationProperties sp)
		{
		    // Single point or line data gets one implied root shape (ParentOffset -1) that owns
		    // figure 0.
		    if (sp.HasSinglePoint || sp.HasSingleLine)
		    {
		        return new List<Shape>()
		        {
		            new Shape()
		            {
		                FigureOffset = 0,
		                ParentOffset = -1,
		                Type = sp.HasSinglePoint ? OpenGisType.Point : OpenGisType.LineString
		            }
		        };
		    }

		    // Each shape record that follows is 9 bytes: parent offset, figure offset, then type
		    // byte.
		    int numberOfShapes = ReadInteger(bytes, ref position);
		    if (numberOfShapes < 0)
		    {
		        throw new SpatialDecoderException("Incorrect shapes count.");
		    }

            var shapes = new List<Shape>();
		    for (int i = 0; i < numberOfShapes; ++i)
            {
                shapes.Add(ReadShape(bytes, ref position));
            }
            return shapes;
		}

		/// <summary>
		/// Initializer order matches the stored order: parent, figure, type. A type byte with no
		/// named value passes the cast and reaches the default case in ProcessShape.
		/// </summary>
		private static Shape ReadShape(byte[] bytes, ref int position)
		{
		    return new Shape()
		    {
		        ParentOffset = ReadInteger(bytes, ref position),
		        FigureOffset = ReadInteger(bytes, ref position),
		        Type = (OpenGisType)ReadByte(bytes, ref position)
		    };
		}

		/// <summary>
		/// Post-increment returns the byte at the current position and advances the cursor by one.
		/// </summary>
		private static byte ReadByte(IList<byte> bytes, ref int position)
		{
		    return bytes[position++];
        }

		/// <summary>
		/// BitConverter reads in the machine's byte order and advances the cursor by 4 bytes.
		/// </summary>
		private static int ReadInteger(byte[] bytes, ref int position)
		{
		    int value = BitConverter.ToInt32(bytes, position);
            position += sizeof(int);
            return value;
        }

		/// <summary>
		/// Advances the cursor by 8 bytes per value, the same byte-order rule as ReadInteger.
		/// </summary>
		private static double ReadDouble(byte[] bytes, ref int position)
		{
		    double value = BitConverter.ToDouble(bytes, position);
            position += sizeof(double);
            return value;
        }

		/// <summary>
		/// Null is the sentinel Decode compares against the SRID read first.
		/// </summary>
		private static class Srid
		{
			public const int Null = -1;
			public const int Min = 4120;
			public const int Max = 4999;
		}

		/// <summary>
		/// Decides how figure attributes and the hemisphere flag are interpreted.
		/// </summary>
		private enum Version : byte
		{
			V1 = 1,
			V2 = 2
		}

        /// <summary>
        /// Pairs a shape record with its resolved figure range and its parent record, so
        /// ProcessShape never handles raw offsets.
        /// </summary>
        private class ShapeAdapter
        {
            public ShapeAdapter(Shape shape, IEnumerable<Shape> shapes, IEnumerable<Figure> figures, IEnumerable<GeoPoint> points, int[] figureIntervals, int[] pointIntervals)
            {
                if (shape == null)
                {
                    throw new ArgumentNullException(nameof(shape));
                }
                if (shapes == null)
                {
                    throw new ArgumentNullException(nameof(shapes));
                }
                if (figures == null)
                {
                    throw new ArgumentNullException(nameof(figures));
                }
                if (points == null)
                {
                    throw new ArgumentNullException(nameof(points));
                }

                Shape = shape;
                // Figures stays null when FigureOffset is negative; ProcessShape treats null as
                // empty.
                if (Shape.FigureOffset >= 0)
                {
                    int figureBase = Shape.FigureOffset;
                    // Finds the shape's offset among the sorted markers; the following marker ends
                    // its range.
                    int baseFigureOffsetsLevel = figureIntervals.ToList().FindIndex(x => x == figureBase);
                    if (baseFigureOffsetsLevel < 0)
                        throw new SpatialDecoderException("Shape is mapped to not existing figure.");

                    int nextLevelFigureOffsets = baseFigureOffsetsLevel + 1;
                    // When the offset is the last marker, for example equal to the figure count,
                    // the range length is zero and Figures is empty.
                    int figureBoundary = figureIntervals.Length > nextLevelFigureOffsets ? figureIntervals[nextLevelFigureOffsets] : figureBase;

                    Figures = figures.Skip(Shape.FigureOffset).Take(figureBoundary - figureBase).Select(x => new FigureAdapter(x, points, pointIntervals)).ToList();
                }

                if (Shape.ParentOffset >= 0)
                {
                    // ParentOffset must index an existing shape; with 3 shapes only 0–2 are valid.
                    if (Shape.ParentOffset > shapes.Count() - 1)
                        throw new SpatialDecoderException("Shape is mapped to not existing parent.");
                    Parent = shapes.ElementAt(Shape.ParentOffset);
                }
            }

            public Shape Shape { get; private set; }

            public OpenGisType Type => Shape.Type;

            public Shape Parent { get; private set; }

            public IEnumerable<FigureAdapter> Figures { get; private set; }
        }

        private class FigureAdapter
        {
            /// <summary>
            /// Resolves the figure's point range with the same marker lookup that ShapeAdapter uses
            /// for figures.
            /// </summary>
            public FigureAdapter(Figure figure, IEnumerable<GeoPoint> points, int[] pointsIntervals)
            {
                if (figure == null)
                {
                    throw new ArgumentNullException(nameof(figure));
                }
                if (points == null)
                {
                    throw new ArgumentNullException(nameof(points));
                }
                if (pointsIntervals == null)
                {
                    throw new ArgumentNullException(nameof(pointsIntervals));
                }
                Figure = figure;


                int pointBase = figure.PointOffset;
                // A negative PointOffset was left out of the markers, so it is not found and the
                // constructor throws.
                int basePointOffsetsLevel = pointsIntervals.ToList().FindIndex(x => x == pointBase);
                if (basePointOffsetsLevel < 0)
                    throw new SpatialDecoderException("Figure is mapped to not existing point.");

                int nextLevelPointOffsets = basePointOffsetsLevel + 1;
                int pointBoundary = pointsIntervals.Length > nextLevelPointOffsets ? pointsIntervals[nextLevelPointOffsets] : pointBase;

                Points = points.Skip(Figure.PointOffset).Take(pointBoundary - pointBase).ToList();

            }

            public Figure Figure { get; private set; }

            public IEnumerable<GeoPoint> Points { get; private set; }
        }

        /// <summary>
        /// Wraps the properties byte, with one bit per flag from bit 0 (Z values) up to bit 5
        /// (larger than hemisphere). Bit 5 only counts for version 2.
        /// </summary>
        private class SerializationProperties
        {
            public SerializationProperties(byte rawValue, Version version)
            {
                _rawValue = rawValue;
                _version = version;
            }

            public bool HasZValues => IsBitSet(0);
            public bool HasMValues => IsBitSet(1);
            public bool IsValid => IsBitSet(2);
            public bool HasSinglePoint => IsBitSet(3);
            public bool HasSingleLine => IsBitSet(4);
            public bool IsLargerThanHemisphere => _version == Version.V2 && IsBitSet(5);

            /// <summary>
            /// Example: a raw value of 0x09 sets bits 0 and 3, meaning Z values and a single point.
            /// </summary>
            private bool IsBitSet(int pos)
            {
                return (_rawValue & (1 << pos)) != 0;
            }

            private readonly byte _rawValue;
            private readonly Version _version;
        }

        private class Figure
        {
            public int PointOffset { get; set; }

            public FigureAttributes Attributes { get; set; }

            /// <summary>
            /// The same raw byte means different things by version: ring and stroke kinds under V1,
            /// and point, line, arc and composite curve under V2. Each property is true only under
            /// its own version.
            /// </summary>
            public class FigureAttributes
            {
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

                private readonly byte _rawValue;
                private readonly Version _version;
            }
        }

        /// <summary>
        /// Offsets index into the shape and figure lists, and a negative value means none.
        /// </summary>
        private class Shape
        {
            public int ParentOffset { get; set; }
            public int FigureOffset { get; set; }
            public OpenGisType Type { get; set; }
        }

        /// <summary>
        /// The parameterless constructor supplies the generic message that Decode uses for
        /// truncated buffers.
        /// </summary>
        internal class SpatialDecoderException : Exception
        {
            public SpatialDecoderException()
                : this("Data structure is not correct") { }

            public SpatialDecoderException(string message)
                : base(message) { }
        }

        /// <summary>
        /// Numeric values match the type byte of shape records, which ReadShape casts directly to
        /// this enum.
        /// </summary>
        private enum OpenGisType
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
    }
}
