/*
 * Decodes ESRI shapefile geometry from a byte array into GeoShape objects and, for a file path,
 * pairs each shape with the row at the same index in the matching .dbf attribute file.
 * ShapefileHeader.Decode validates the 100-byte header and leaves the position after it.
 * ReadRecords then decodes one record after another through EsriShapeRecord.Decode, and each
 * record subclass reads its own content and converts itself with ToGeoShape. Every read shares one
 * position cursor passed by ref, so each decoder must advance it past exactly the bytes it
 * consumes, in file order. Fields whose byte order differs from the machine's are reversed in
 * place inside the source array, and polygon rings are grouped by the winding order that
 * DetermineOrientation computes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map.Data.ESRI;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;
using GrapeCity.QuaveRen.Rendering.Components.Map.Data.Dbf;
using GrapeCity.QuaveRen.Rendering.Properties;

namespace GrapeCity.QuaveRen.Rendering.Components.Map.Data.ESRI
{
    /// <summary>
    /// Represents the esri data decoder.
    /// </summary>
    public static class EsriDataDecoder
    {
        /// <summary>
        /// Byte widths of the shapefile's 32-bit integers and 64-bit doubles; every read advances
        /// the shared position by one of these.
        /// </summary>
        private const int IntSize = 4;
        private const int DoubleSize = 8;

        /// <summary>
        /// Byte order of a field in the file. The shapefile mixes both: the file code, file length
        /// and record headers are big-endian, and the other fields read here are little-endian.
        /// </summary>
        private enum ByteOrder
        {
            LittleEndian = 0,
            BigEndian = 1
        }

        /// <summary>
        /// Decodes esri spatial data from the given stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        public static IEnumerable<GeoShape> DecodeSpatial(Stream stream)
        {
            // The whole stream is buffered into memory first because the decoders address data by
            // absolute offsets; the stream is not closed here.
            return DecodeSpatial(ToBytes(stream));
        }

        /// <summary>
        /// Decodes esri spatial data from the given bytes.
        /// </summary>
        /// <param name="data">The data.</param>
        public static IEnumerable<GeoShape> DecodeSpatial(byte[] data)
        {
            int position;
            // On success position is left at byte 100, where the first record header begins.
            var header = ShapefileHeader.Decode(data, out position);
            if (header == null)
            {
                throw new RenderingFailureException("Shapefile has invalid content.");
            }

            // A header of type Null yields null rather than an empty sequence, so callers must
            // check for null before enumerating.
            if (header.ShapeType == EsriShapeType.Null)
            {
                return null;
            }

            // Only the header's shape type is checked here; records are still dispatched
            // individually by their own type code.
            if (header.ShapeType == EsriShapeType.MultiPatch)
            {
                throw new RenderingFailureException("MultiPatch decoding is not supported.");
            }

            // The pipeline is lazy: no record is decoded until the result is enumerated, so
            // content errors surface at enumeration time. Records whose ToGeoShape returns null,
            // such as null and multi-patch records, are dropped by the second filter.
            return ReadRecords(data, position)
                    .Where(x => x != null)
                    .Select(x => x.ToGeoShape())
                    .Where(x => x != null);
        }

        /// <summary>
        /// Represents an ESRI shape-file header.
        /// </summary>
        private class ShapefileHeader
        {
            /// <summary>
            /// Value that must open every shapefile, read big-endian; any other value makes Decode
            /// return null.
            /// </summary>
            private const int EsriShapefileCode = 9994;
            /// <summary>
            /// Fixed byte length of the header; shorter input is rejected before any read, so the
            /// header reads never run past the array.
            /// </summary>
            private const int EsriHeaderLength = 100;

            public static ShapefileHeader Decode(byte[] data, out int position)
            {
                position = 0;
                if (data == null || data.Length < EsriHeaderLength)
                {
                    return null;
                }

                if (ReadInt(data, ref position, ByteOrder.BigEndian) != EsriShapefileCode)
                {
                    return null;
                }

                // Skips the five unused integers that follow the file code, moving position from 4
                // to 24.
                position += 5 * IntSize;

                // Fields are read in file order, which places MinY before MaxX. Three ints and
                // eight doubles follow, so position ends at 24 + 12 + 64 = 100.
                return new ShapefileHeader
                {
                    FileLength = ReadInt(data, ref position, ByteOrder.BigEndian),
                    Version = ReadInt(data, ref position, ByteOrder.LittleEndian),
                    ShapeType = (EsriShapeType)ReadInt(data, ref position, ByteOrder.LittleEndian),
                    MinX = ReadDouble(data, ref position, ByteOrder.LittleEndian),
                    MinY = ReadDouble(data, ref position, ByteOrder.LittleEndian),
                    MaxX = ReadDouble(data, ref position, ByteOrder.LittleEndian),
                    MaxY = ReadDouble(data, ref position, ByteOrder.LittleEndian),
                    MinZ = ReadDouble(data, ref position, ByteOrder.LittleEndian),
                    MaxZ = ReadDouble(data, ref position, ByteOrder.LittleEndian),
                    MinM = ReadDouble(data, ref position, ByteOrder.LittleEndian),
                    MaxM = ReadDouble(data, ref position, ByteOrder.LittleEndian),
                };
            }

            /// <summary>
            /// Read big-endian; record reading stops at the end of the array instead of consulting
            /// this value.
            /// </summary>
            public int FileLength { get; private set; }

            public int Version { get; private set; }

            public EsriShapeType ShapeType { get; private set; }

            public double MinX { get; private set; }

            public double MaxX { get; private set; }

            public double MinY { get; private set; }

            public double MaxY { get; private set; }

            public double MinZ { get; private set; }

            public double MaxZ { get; private set; }

            public double MinM { get; private set; }

            public double MaxM { get; private set; }
        }

        /// <summary>
        /// Represents an ESRI shape type.
        /// </summary>
        private enum EsriShapeType
        {
            /// <summary>
            /// Values match the shape-type codes stored in the file, so casting the read integer
            /// selects the member directly; any value without a member reaches the default branch
            /// of CreateRecord.
            /// </summary>
            Null = 0,
            Point = 1,
            PolyLine = 3,
            Polygon = 5,
            MultiPoint = 8,
            PointZ = 11,
            PolyLineZ = 13,
            PolygonZ = 15,
            MultiPointZ = 18,
            PointM = 21,
            PolyLineM = 23,
            PolygonM = 25,
            MultiPointM = 28,
            MultiPatch = 31,
        }

        /// <summary>
        /// Represents an ESRI shape record.
        /// </summary>
        private abstract class EsriShapeRecord
        {
            protected EsriShapeRecord(EsriShapeType type)
            {
                Type = type;
            }

            /// <summary>
            /// Stored from the big-endian record header; decoding never compares it with the
            /// record's position in the file.
            /// </summary>
            protected int RecordNumber { get; private set; }

            /// <summary>
            /// Length of the record content in 16-bit words as stored in the header, including the
            /// four-byte shape type; the null, multi-point and composite records double it to get
            /// bytes.
            /// </summary>
            protected int ContentLength { get; private set; }

            protected EsriShapeType Type { get; private set; }

            /// <summary>
            /// Reads the eight-byte record header and the shape type, then lets the matching
            /// subclass consume the rest. The subclass is created before RecordNumber and
            /// ContentLength are assigned, so a constructor must not rely on them; DecodeContent
            /// runs after both are set.
            /// </summary>
            public static EsriShapeRecord Decode(byte[] data, ref int position)
            {
                var recordNumber = ReadInt(data, ref position, ByteOrder.BigEndian);
                var contentLength = ReadInt(data, ref position, ByteOrder.BigEndian);

                // The shape type is the first content field, so on entry to DecodeContent position
                // already sits four bytes into the content.
                var record = CreateRecord((EsriShapeType)ReadInt(data, ref position, ByteOrder.LittleEndian));

                record.RecordNumber = recordNumber;
                record.ContentLength = contentLength;
                record.DecodeContent(data, ref position);

                return record;
            }

            /// <summary>
            /// Z and M variants share the class of their base shape and keep the concrete type in
            /// Type, which the subclass consults to decide which extra coordinates to read.
            /// </summary>
            private static EsriShapeRecord CreateRecord(EsriShapeType type)
            {
                switch (type)
                {
                    case EsriShapeType.Null:
                        return new EsriNullRecord();
                    case EsriShapeType.Point:
                    case EsriShapeType.PointZ:
                    case EsriShapeType.PointM:
                        return new EsriPointRecord(type);
                    case EsriShapeType.PolyLine:
                    case EsriShapeType.PolyLineZ:
                    case EsriShapeType.PolyLineM:
                        return new EsriPolyLineRecord(type);
                    case EsriShapeType.Polygon:
                    case EsriShapeType.PolygonZ:
                    case EsriShapeType.PolygonM:
                        return new EsriPolygonRecord(type);
                    case EsriShapeType.MultiPoint:
                    case EsriShapeType.MultiPointZ:
                    case EsriShapeType.MultiPointM:
                        return new EsriMultiPointRecord(type);
                    case EsriShapeType.MultiPatch:
                        return new EsriMultiPatchRecord();
                    default:
                        // Unknown type codes fall back to a null record, which skips the rest of
                        // the content by its declared length so decoding continues with the next
                        // record.
                        Trace.TraceWarning("Unknown ESRI shape type was found while decoding.");
                        return new EsriNullRecord();
                }
            }

            /// <summary>
            /// Returns null when the record has no drawable geometry; DecodeSpatial filters those
            /// out.
            /// </summary>
            public abstract GeoShape ToGeoShape();

            /// <summary>
            /// Must leave position exactly at the start of the next record header, because
            /// ReadRecords resumes from it.
            /// </summary>
            public abstract void DecodeContent(byte[] data, ref int position);
        }

        /// <summary>
        /// Represents an ESRI null record.
        /// </summary>
        private class EsriNullRecord : EsriShapeRecord
        {
            public EsriNullRecord()
                : base(EsriShapeType.Null)
            {
            }

            public override GeoShape ToGeoShape()
            {
                return null;
            }

            /// <summary>
            /// Example: a content length of 2 words is 4 bytes, exactly the shape type, so nothing
            /// more is skipped; Math.Max keeps a length below 2 from moving position backwards.
            /// </summary>
            public override void DecodeContent(byte[] data, ref int position)
            {
                // The shape type was already read by Decode; only the rest of the content is skipped.
                position += Math.Max(0, ContentLength * 2 - IntSize);
            }
        }

        /// <summary>
        /// Represents an ESRI point record.
        /// </summary>
        private class EsriPointRecord : EsriShapeRecord
        {
            public EsriPointRecord(EsriShapeType type)
                : base(type)
            {
            }

            #region Properties

            private double X { get; set; }

            private double Y { get; set; }

            /// <summary>
            /// Null unless the type is PointZ, which sets Z and M, or PointM, which sets M only;
            /// plain points keep both null.
            /// </summary>
            private double? Z { get; set; }

            private double? M { get; set; }

            #endregion

            /// <summary>
            /// Missing Z and M are passed on as null.
            /// </summary>
            public override GeoShape ToGeoShape()
            {
                return new GeoPoint(X, Y, Z, M);
            }

            /// <summary>
            /// Also decodes the 32-byte buffers that ReadPoints assembles for points inside
            /// multi-point, polyline and polygon records, reading X, Y and then whichever of Z and
            /// M the type carries.
            /// </summary>
            public override void DecodeContent(byte[] data, ref int position)
            {
                X = ReadDouble(data, ref position, ByteOrder.LittleEndian);
                Y = ReadDouble(data, ref position, ByteOrder.LittleEndian);

                switch (Type)
                {
                    case EsriShapeType.PointZ:
                        Z = ReadDouble(data, ref position, ByteOrder.LittleEndian);
                        M = ReadDouble(data, ref position, ByteOrder.LittleEndian);
                        break;

                    case EsriShapeType.PointM:
                        M = ReadDouble(data, ref position, ByteOrder.LittleEndian);
                        break;
                }
            }
        }

        /// <summary>
        /// Represents an ESRI bounded record.
        /// </summary>
        private abstract class EsriBoundedRecord : EsriShapeRecord
        {
            protected EsriBoundedRecord(EsriShapeType type)
                : base(type)
            {
            }

            protected double MinX { get; set; }

            protected double MaxX { get; set; }

            protected double MinY { get; set; }

            protected double MaxY { get; set; }

            /// <summary>
            /// Reads the bounding box in file order Xmin, Ymin, Xmax, Ymax, which differs from the
            /// declaration order of the properties; subclasses call this first so position is past
            /// the box before their own fields.
            /// </summary>
            public override void DecodeContent(byte[] data, ref int position)
            {
                MinX = ReadDouble(data, ref position, ByteOrder.LittleEndian);
                MinY = ReadDouble(data, ref position, ByteOrder.LittleEndian);
                MaxX = ReadDouble(data, ref position, ByteOrder.LittleEndian);
                MaxY = ReadDouble(data, ref position, ByteOrder.LittleEndian);
            }
        }

        /// <summary>
        /// Represents an ESRI composite record.
        /// </summary>
        private abstract class EsriCompositeRecord : EsriBoundedRecord
        {
            protected int NumParts { get; private set; }

            /// <summary>
            /// Index into Points at which each part begins, in file order; EsriPolygonRecord splits
            /// rings at these indices and needs them ascending.
            /// </summary>
            protected IItemCollection<int> Parts { get; private set; }

            protected int NumPoints { get; private set; }

            protected IItemCollection<EsriPointRecord> Points { get; private set; }

            protected EsriCompositeRecord(EsriShapeType type)
                : base(type)
            {
            }

            /// <summary>
            /// Content layout after the shape type: bounding box, part count, point count, part
            /// start indices, then the point arrays handled by ReadPoints.
            /// </summary>
            public override void DecodeContent(byte[] data, ref int position)
            {
                base.DecodeContent(data, ref position);

                // Each part needs at least one four-byte index, so the count may not exceed the
                // remaining bytes divided by four.
                NumParts = ReadCount(data, ref position, IntSize);

                // Each point needs at least an X and a Y, so the bound is the remaining bytes
                // divided by 16; it is checked before the part indices are read, so it is an upper
                // bound only.
                NumPoints = ReadCount(data, ref position, 2 * DoubleSize);

                var parts = new List<int>(NumParts);
                for (int i = 0; i < NumParts; i++)
                {
                    parts.Add(ReadInt(data, ref position, ByteOrder.LittleEndian));
                }
                Parts = parts.ToItemCollection();

                // The content end is recovered from the current position: type, box, two counts
                // and part indices take (11 + NumParts) * 4 bytes, so subtracting that gives the
                // content start and adding ContentLength * 2 gives its end. Example: with 2 parts,
                // position is 52 bytes past the content start.
                var points = ReadPoints(data, ref position, NumPoints, ToPointType(Type), position - (11 + NumParts) * IntSize + ContentLength * 2);
                Points = points.ToItemCollection();
            }

            /// <summary>
            /// Maps a composite record type to the per-point type that ReadPoints uses to decide
            /// whether Z and M arrays follow; types outside the list are treated as invalid
            /// content.
            /// </summary>
            private static EsriShapeType ToPointType(EsriShapeType type)
            {
                switch (type)
                {
                    case EsriShapeType.PolyLine:
                    case EsriShapeType.Polygon:
                    case EsriShapeType.MultiPoint:
                        return EsriShapeType.Point;

                    case EsriShapeType.PolyLineZ:
                    case EsriShapeType.PolygonZ:
                    case EsriShapeType.MultiPointZ:
                        return EsriShapeType.PointZ;

                    case EsriShapeType.PointM:
                    case EsriShapeType.PolyLineM:
                    case EsriShapeType.PolygonM:
                    case EsriShapeType.MultiPointM:
                        return EsriShapeType.PointM;

                    default:
                        throw new RenderingFailureException("Shapefile has invalid content.");
                }
            }
        }

        /// <summary>
        /// Represents an ESRI multi-point record.
        /// </summary>
        private class EsriMultiPointRecord : EsriBoundedRecord
        {
            /// <summary>
            /// Kept as the list ReadPoints returns, unlike the item collections of composite
            /// records.
            /// </summary>
            private IList<EsriPointRecord> Points { get; set; }

            public EsriMultiPointRecord(EsriShapeType type)
                : base(type)
            {
            }

            public override GeoShape ToGeoShape()
            {
                // Points whose conversion is not a GeoPoint are skipped rather than failing the
                // conversion.
                return new GeoMultiPoint(Points.Select(x => x.ToGeoShape() as GeoPoint).Where(x => x != null));
            }

            public override void DecodeContent(byte[] data, ref int position)
            {
                base.DecodeContent(data, ref position);

                var numPoints = ReadCount(data, ref position, IntSize);

                // As in poly records, each point is a bare X/Y pair without a record header.
                var pointType = Type == EsriShapeType.MultiPointZ ? EsriShapeType.PointZ
                    : Type == EsriShapeType.MultiPointM ? EsriShapeType.PointM : EsriShapeType.Point;
                // Type, bounding box and point count take 10 * 4 = 40 bytes, so subtracting that
                // from position gives the content start, and adding ContentLength * 2 gives the
                // content end used to detect an optional M array.
                Points = ReadPoints(data, ref position, numPoints, pointType, position - 10 * IntSize + ContentLength * 2);
            }
        }

        /// <summary>
        /// Represents an ESRI PolyLine record.
        /// </summary>
        private class EsriPolyLineRecord : EsriCompositeRecord
        {
            public EsriPolyLineRecord(EsriShapeType type)
                : base(type)
            {
            }

            /// <summary>
            /// Points of every part are joined, in file order, into a single GeoLineString; Parts
            /// is not consulted.
            /// </summary>
            public override GeoShape ToGeoShape()
            {
                return new GeoLineString(Points.Select(x => x.ToGeoShape()).Cast<GeoPoint>());
            }
        }

        /// <summary>
        /// Specifies a geometric orientation.
        /// </summary>
        public enum Orientation
        {
            /// <summary>
            /// Result of DetermineOrientation; Collinear also covers rings with fewer than three
            /// distinct consecutive points.
            /// </summary>
            Clockwise,
            Counterclockwise,
            Collinear,
        }

        /// <summary>
        /// Represents an ESRI polygon record.
        /// </summary>
        private class EsriPolygonRecord : EsriCompositeRecord
        {
            public EsriPolygonRecord(EsriShapeType type)
                : base(type)
            {
            }

            /// <summary>
            /// Splits the point list into rings at the part start indices, then groups rings into
            /// polygons by winding order.
            /// </summary>
            public override GeoShape ToGeoShape()
            {
                // The total point count is appended as a final break so the last ring has an upper
                // bound. Example: Parts 0 and 4 with 9 points give breaks 0, 4, 9; indices 0 to 3
                // map to group 4 and indices 4 to 8 to group 9.
                var breaks = new Queue<int>(Parts.Concat(new[] { Points.Count }));
                // Stateful: dequeues every break not above i and returns the next one, so it only
                // works with ascending indices, as the in-order Select and GroupBy below supply.
                // The queue is consumed, so the rings may be enumerated only once.
                Func<int, int> getGroupId = i =>
                {
                    while (i >= breaks.Peek())
                    {
                        breaks.Dequeue();
                    }
                    return breaks.Peek();
                };

                // GroupBy keeps groups in order of first appearance, so rings come out in file
                // order; the query runs once, when the foreach starts.
                var rings = Points.Select((p, i) => new { p, i })
                                  .GroupBy(x => getGroupId(x.i), x => x.p)
                                  .Select(ring => ring.AsEnumerable());

                // Each entry is one polygon: its outer ring followed by its holes.
                var result = new Queue<List<GeoLinearRing>>();

                foreach (var ring in rings)
                {
                    var points = ring.Select(x => x.ToGeoShape()).Cast<GeoPoint>().ToItemCollection();

                    var linearRing = new GeoLinearRing(points);
                    // Clockwise rings start a new polygon as its outer boundary; counterclockwise
                    // rings are holes and go to the latest polygon in the queue.
                    switch (EsriDataDecoder.DetermineOrientation(points))
                    {
                        case Orientation.Clockwise:
                            result.Enqueue(new List<GeoLinearRing> { linearRing });
                            continue;

                        case Orientation.Counterclockwise:
                            // A counterclockwise ring that arrives before any clockwise ring has
                            // no polygon to join; it falls through to the trace below and is left
                            // out.
                            if (result.Count <= 0) break;
                            result.Last().Add(linearRing);
                            continue;
                    }

                    // Reached for collinear rings and for holes without an outer ring; the ring is
                    // not added to the result.
                    Trace.TraceError("The polygon points are collinear.");
                }

                // Exactly one outer ring gives a GeoPolygon; any other count, including zero when
                // no ring was clockwise, gives a GeoMultiPolygon.
                return result.Count == 1
                            ? (GeoShape)new GeoPolygon(result.Peek())
                            : new GeoMultiPolygon(result.Select(x => new GeoPolygon(x)));
            }
        }

        /// <summary>
        /// Represents an ESRI multi-patch record.
        /// </summary>
        private class EsriMultiPatchRecord : EsriShapeRecord
        {
            public EsriMultiPatchRecord()
                : base(EsriShapeType.MultiPatch)
            {
            }

            /// <summary>
            /// Multi-patch geometry is not converted, so DecodeSpatial drops these records.
            /// </summary>
            public override GeoShape ToGeoShape()
            {
                return null;
            }

            public override void DecodeContent(byte[] data, ref int position)
            {
                position += ContentLength * IntSize;
            }
        }

        /// <summary>
        /// Decodes esri records from the given file.
        /// </summary>
        /// <param name="filePath">Path to a valid esri file.</param>
        /// <returns>The decoded esri records.</returns>
        public static IEnumerable<EsriRecord> Decode(string filePath)
        {
            IList<IDbfRecord> dbfRecords;
            List<GeoShape> geoRecords;

            try
            {
                // The spatial data is materialized inside the try so that errors raised by the
                // lazy record decoding are caught here; only RenderingFailureException is wrapped,
                // and other exceptions propagate unchanged.
                using (var shapeStream = File.OpenRead(filePath))
                {
                    geoRecords = DecodeSpatial(shapeStream).ToList();
                }
            }
            catch (RenderingFailureException ex)
            {
                throw new RenderingFailureException("Unable to decode spatial data.", ex);
            }

            // The attribute file is expected beside the shape file with the same base name and a
            // .dbf extension.
            var dbfpath = Path.ChangeExtension(filePath, "dbf");

            try
            {
                using (var dbfReader = new DbfReader(dbfpath))
                {
                    // Read fully before the reader is disposed, since the rows are used after the
                    // using block.
                    dbfRecords = dbfReader.ReadRecords().ToList();
                }
            }
            catch (RenderingException2 ex)
            {
                throw new RenderingFailureException(Resources.UnableToReadGeoDatasetData, ex);
            }
            catch (Exception ex)
            {
                // Both catch clauses wrap with the same message, so any failure reading the
                // attribute file becomes a RenderingFailureException.
                throw new RenderingFailureException(Resources.UnableToReadGeoDatasetData, ex);
            }

            // Pairs the shape at index i with the attribute row at the same index when one exists;
            // shapes beyond the last row get null data. The loop body returns on its first pass,
            // so it only acts as that bounds check. Example: 5 shapes and 3 rows give rows for
            // shapes 0 to 2 and null for 3 and 4.
            return geoRecords.Select((s, i) =>
            {
                for (var record = i; record <= dbfRecords.Count - 1; record++)
                {
                    var dbf = dbfRecords[i];
                    return new EsriRecord(s, dbf);
                }
                return new EsriRecord(s, null);
            });
        }

        /// <summary>
        /// Decodes esri records from the given file and simplifies the records.
        /// </summary>
        /// <param name="filePath">Path to a valid esri file.</param>
        /// <param name="ratio">The simplification ratio. It is the ratio of the points that should remain after simplification.</param>
        /// <returns>The decoded esri records.</returns>
        public static IEnumerable<EsriRecord> Decode(string filePath, float ratio)
        {
            // One simplifier instance serves every record of this call.
            var simplifier = new LineSimplifier(ratio);
            // Decode(filePath) reads both files immediately, but simplification runs lazily as the
            // result is enumerated. Shapes that simplify to an empty shape are dropped, and each
            // kept shape keeps its original attribute data.
            return Decode(filePath).Select(r => new
            {
                record = r,
                shape = simplifier.Process(r.Shape)
            }).Where(b => !b.shape.IsEmpty)
                .Select(b => new EsriRecord(b.shape, b.record.Data));
        }

        /// <summary>
        /// Decodes esri records from the given file and simplifies the records.
        /// </summary>
        /// <param name="filePath">Path to a valid esri file.</param>
        /// <param name="ratio">The simplification ratio. It is the ratio of the points that should remain after simplification.</param>
        /// <param name="errorAction">Action to handle error during the decoding process.</param>
        /// <returns>The decoded esri records.</returns>
        public static IEnumerable<EsriRecord> Decode(string filePath, float ratio, Action<Exception> errorAction)
        {
            try
            {
                // Only errors thrown during this call are caught, which covers reading both files;
                // errors raised later while enumerating, such as during simplification, reach the
                // caller directly.
                return Decode(filePath, ratio);
            }
            catch (RenderingFailureException exception)
            {
                errorAction(exception);
                // After reporting, the caller receives null rather than an empty sequence.
                return null;
            }
        }

        private static double ReadDouble(byte[] bytes, ref int position, ByteOrder byteOrder)
        {
            // Reversal is needed when machine and field byte order differ: on a little-endian
            // machine a big-endian field gives true ^ false = true and a little-endian field gives
            // true ^ true = false. Equality binds tighter than ^, so the comparison is evaluated
            // first.
            var needReversing = BitConverter.IsLittleEndian ^ byteOrder == ByteOrder.LittleEndian;

            if (needReversing)
            {
                // Reverses in place inside the caller's array, so the same bytes must not be read
                // twice with reversal or they come back in their original order.
                Array.Reverse(bytes, position, DoubleSize);
            }

            var result = BitConverter.ToDouble(bytes, position);

            position += DoubleSize;

            return result;
        }

        private static int ReadInt(byte[] bytes, ref int position, ByteOrder byteOrder)
        {
            // Same rule as ReadDouble over four bytes; big-endian header and record-header
            // integers are reversed in place on little-endian machines.
            var needReversing = BitConverter.IsLittleEndian ^ byteOrder == ByteOrder.LittleEndian;

            if (needReversing)
            {
                Array.Reverse(bytes, position, IntSize);
            }

            // Throws when fewer than four bytes remain; during record decoding ReadRecords wraps
            // that in a RenderingFailureException.
            int result = BitConverter.ToInt32(bytes, position);

            position += IntSize;

            return result;
        }

        /// <summary>
        /// Reads a little-endian count and rejects negative values and counts that cannot fit in
        /// the remaining bytes at minItemSize bytes each. Example: with 100 bytes left after the
        /// count and 16 bytes per item, the largest accepted count is 6.
        /// </summary>
        private static int ReadCount(byte[] bytes, ref int position, int minItemSize)
        {
            var count = ReadInt(bytes, ref position, ByteOrder.LittleEndian);
            if (count < 0 || count > (bytes.Length - position) / minItemSize)
            {
                throw new RenderingFailureException("Shapefile has invalid content.");
            }

            return count;
        }

        /// <summary>
        /// Builds one EsriPointRecord per point from the separate coordinate arrays by copying that
        /// point's values into a 32-byte buffer laid out as X, Y, Z, M and decoding the buffer with
        /// the point's own DecodeContent.
        /// </summary>
        private static List<EsriPointRecord> ReadPoints(byte[] data, ref int position, int count, EsriShapeType pointType, int contentEnd)
        {
            // X/Y pairs come first; Z (after Zmin/Zmax) and optional M (after Mmin/Mmax) follow as separate arrays.
            var points = new List<EsriPointRecord>(count);
            // Z values start after all X/Y pairs and the 16-byte Z range. Example: 3 points
            // starting at offset 0 give zStart = 48 + 16 = 64.
            int zStart = position + count * 2 * DoubleSize + 2 * DoubleSize;
            // For Z types the M values follow the Z values and the M range, at 64 + 24 + 16 = 104
            // for three points; for M types they sit where Z values would be, right after the M
            // range.
            int mStart = pointType == EsriShapeType.PointZ ? zStart + count * DoubleSize + 2 * DoubleSize : zStart;
            // M counts as present only for Z and M types and only when the whole M array ends at
            // or before contentEnd.
            bool hasM = pointType != EsriShapeType.Point && mStart + count * DoubleSize <= contentEnd;

            for (int i = 0; i < count; i++)
            {
                // A fresh zeroed buffer per point, so any slot not copied into decodes as 0.
                var buffer = new byte[4 * DoubleSize];
                Buffer.BlockCopy(data, position + i * 2 * DoubleSize, buffer, 0, 2 * DoubleSize);
                if (pointType == EsriShapeType.PointZ)
                    Buffer.BlockCopy(data, zStart + i * DoubleSize, buffer, 2 * DoubleSize, DoubleSize);
                if (hasM)
                    Buffer.BlockCopy(data, mStart + i * DoubleSize, buffer, (pointType == EsriShapeType.PointZ ? 3 : 2) * DoubleSize, DoubleSize);
                // An M type without an M array is decoded as a plain point so its M stays null
                // instead of reading a zero.
                var point = new EsriPointRecord(pointType == EsriShapeType.PointM && !hasM ? EsriShapeType.Point : pointType);
                int offset = 0;
                point.DecodeContent(buffer, ref offset);
                points.Add(point);
            }

            // Moves position past the last array actually read: the M values, else the Z values,
            // else the X/Y pairs.
            position = hasM ? mStart + count * DoubleSize
                : pointType == EsriShapeType.PointZ ? zStart + count * DoubleSize
                : position + count * 2 * DoubleSize;
            return points;
        }

        private static byte[] ToBytes(Stream stream)
        {
            // Reads in fixed chunks until Read returns 0, so the stream is consumed to its end
            // without needing its length.
            const int chunkSize = 65535;
            var chunk = new byte[chunkSize];
            int fileLength;
            using (var ms = new MemoryStream())
            {
                //  Converting stream content to byte[]
                while ((fileLength = stream.Read(chunk, 0, chunkSize)) > 0)
                {
                    ms.Write(chunk, 0, fileLength);
                }

                return ms.ToArray();
            }
        }

        /// <summary>
        /// Iterator over records from position to the end of the array; position is a local copy,
        /// so each enumeration restarts at the first record. Any exception while decoding a record,
        /// such as reading past the end of a truncated array, is wrapped in a
        /// RenderingFailureException and ends the sequence.
        /// </summary>
        private static IEnumerable<EsriShapeRecord> ReadRecords(byte[] data, int position)
        {
            while (position < data.Length)
            {
                EsriShapeRecord record;
                try
                {
                    record = EsriShapeRecord.Decode(data, ref position);
                }
                catch (Exception ex)
                {
                    throw new RenderingFailureException("Shapefile has invalid content", ex);
                }

                yield return record;
            }
        }

        /// <summary>
        /// Decides a ring's winding from the turn at its leftmost-lowest vertex, which lies on the
        /// convex hull, so the sign of that single cross product gives the ring's orientation.
        /// </summary>
        public static Orientation DetermineOrientation(IItemCollection<GeoPoint> points)
        {
            // Consecutive duplicates, including a closing point equal to the first, are removed
            // first so a repeated vertex cannot create a zero-length edge and a zero cross
            // product.
            points = points.RemoveRunningDuplicates().ToItemCollection();

            var crossprod = 0.0;

            var n = points.Count;
            // Fewer than three distinct points cannot enclose an area.
            if (n < 3)
            {
                return Orientation.Collinear;
            }

            // find the leftmost lowest point
            var pindex = points.Select((p, i) => new { p, i })
                               .Where(pi => pi.i < n)
                               .Aggregate(
                                   new { i = -1, x = double.NaN, y = double.NaN },
                                   (a, pi) => a.i == -1 || pi.p.X < a.x || (pi.p.X == a.x && pi.p.Y < a.y)
                                                   ? new { pi.i, x = pi.p.X, y = pi.p.Y }
                                                   : a);

            // Takes the neighbours before and after the extreme vertex, wrapping around the ring;
            // adding n keeps the predecessor index non-negative when the extreme vertex is at
            // index 0.
            var i1 = (n + pindex.i - 1) % n;
            var i2 = (i1 + 1) % n;
            var i3 = (i1 + 2) % n;

            // compute cross product
            crossprod =
                (points[i2].X - points[i1].X) * (points[i3].Y - points[i2].Y) -
                (points[i3].X - points[i2].X) * (points[i2].Y - points[i1].Y);

            // A positive product is a left turn, counterclockwise with y pointing up. Example:
            // ring (0,0), (1,0), (0,1) has its extreme vertex at index 0, so i1 = 2, i2 = 0, i3 =
            // 1 and the product is 0 * 0 - 1 * (-1) = 1, counterclockwise.
            if (crossprod > 0) return Orientation.Counterclockwise;
            if (crossprod < 0) return Orientation.Clockwise;
            return Orientation.Collinear;
        }

        /// <summary>
        /// Yields each point that differs in X or Y from the one before it, starting the comparison
        /// from the last point so the ring is treated as closed; Z and M are ignored. Example: A,
        /// B, C, A yields B, C, A, and empty input yields nothing.
        /// </summary>
        private static IEnumerable<GeoPoint> RemoveRunningDuplicates(this IItemCollection<GeoPoint> points)
        {
            GeoPoint previous = points.Count > 0 ? points[points.Count - 1] : null;
            foreach (var current in points)
            {
                if (previous == null || current.X != previous.X || current.Y != previous.Y)
                {
                    yield return current;
                }
                previous = current;
            }
        }
    }
}
