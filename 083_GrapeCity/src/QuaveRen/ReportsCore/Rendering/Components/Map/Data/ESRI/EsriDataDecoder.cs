using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;
using GrapeCity.QuaveRen.Rendering.Components.Map.Data;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map.Data.Dbf;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map.Data.ESRI
{
	/// <summary>
	/// Provides methods for decoding of ESRI data.
	/// </summary>
	public static class EsriDataDecoder
	{
		/// <summary>
		/// Specifies the ESRI spatial data.
		/// </summary>
		private enum EsriShapeType
		{
			/// <summary>
			/// Specifies the null shape.
			/// </summary>
			Null = 0, 
			/// <summary>
			/// Specifies the 2D point type.
			/// </summary>
			Point = 1, 
			/// <summary>
			/// Specifies the 2D polyline type.
			/// </summary>
			PolyLine = 3, 
			/// <summary>
			/// Specifies the 2D polygon type.
			/// </summary>
			Polygon = 5, 
			/// <summary>
			/// Specifies the 2D multi point type.
			/// </summary>
			MultiPoint = 8, 
			/// <summary>
			/// Specifies the 3D point type.
			/// </summary>
			PointZ = 11, 
			/// <summary>
			/// Specifies the 3D polyline type.
			/// </summary>
			PolyLineZ = 13, 
			/// <summary>
			/// Specifies the 3D polygon type.
			/// </summary>
			PolygonZ = 15, 
			/// <summary>
			/// Specifies the 3D multipoint type.
			/// </summary>
			MultiPointZ = 18, 
			/// <summary>
			/// Specifies the 2D point type with optional M coordinate.
			/// </summary>
			PointM = 21, 
			/// <summary>
			/// Specifies the 2D polyline type with optional M coordinate.
			/// </summary>
			PolyLineM = 23, 
			/// <summary>
			/// Specifies the 2D polygon type with optional M coordinate.
			/// </summary>
			PolygonM = 25, 
			/// <summary>
			/// Specifies the 2D multipoint type with M coordinate.
			/// </summary>
			MultiPointM = 28, 
			/// <summary>
			/// Specifies the multipatch type.
			/// </summary>
			MultiPatch = 31
		}
		
		/// <summary>
		/// Specifies geometrical orientation of connected poins in 2D planar space.
		/// </summary>
		private enum Orientation
		{
			/// <summary>
			/// Pointers are rotating in clockwise direction.
			/// </summary>
			Clockwise = 0, 
			/// <summary>
			/// Pointers are rotating in counterclockwise direction.
			/// </summary>
			Counterclockwise = 1, 
			/// <summary>
			/// Pointers are facing the same direction (in the same line).
			/// </summary>
			Collinear = 2
		}

		private enum ByteOrder
		{
			LittleEndian,
			BigEndian
		}
		
		/// <summary>
		/// Represents header of .shp file.
		/// </summary>
		private class ShapefileHeader
		{
			private const int EsriShapefileCode = 0x270a;   // File code for .shp files (Big Endian).
			private const int EsriHeaderLength = 100;       // Header length (bytes).
			
			/// <summary>
			/// Decodes header information from binary .shp file data.
			/// </summary>
			/// <param name="data">Bytes of .shp file.</param>
			/// <param name="position">Position in bytes where shape records start.</param>
			/// <returns>Instance of .shp file header.</returns>
			public static ShapefileHeader Decode(byte[] data, out int position)
			{
				position = 0;
				
				if (data == null || data.Length < EsriHeaderLength)
					return null;
					
				// The file code is the only big-endian field checked before the header is
				// accepted; any other value rejects the data as not a shapefile.
				int fileCode = ReadInt(data, ref position, ByteOrder.BigEndian);
					
				if (fileCode != EsriShapefileCode)
					return null;
					
				// Skips the 20 unused bytes after the file code, so the file length is read from
				// byte 24. The fields that follow add up to the 100-byte header (4 + 20 + 4 + 4 +
				// 4 + 8 * 8 = 100), which leaves position at 100, where the records begin.
				position += 20;
				
				return new ShapefileHeader {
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
					MaxM = ReadDouble(data, ref position, ByteOrder.LittleEndian)
				};
			}
			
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
		
		#region ESRI records

		/// <summary>
		/// Base class for all shape records in Esri shape file.
		/// </summary>
		private abstract class EsriShapeRecord
		{	
			/// <summary>
			/// Decodes one record.
			/// </summary>
			/// <param name="data">Bytes of Esri shapefile.</param>
			/// <param name="position">Start position of reading shape record.</param>
			public static EsriShapeRecord Decode(byte[] data, ref int position)
			{
				// Each record header holds the record number and content length in big-endian,
				// followed by the little-endian shape type. All three are read here, so
				// DecodeContent starts right after the type.
				int recordNumber = ReadInt(data, ref position, ByteOrder.BigEndian);
				int contentLength = ReadInt(data, ref position, ByteOrder.BigEndian);
				var type = (EsriShapeType)ReadInt(data, ref position, ByteOrder.LittleEndian);

				EsriShapeRecord record = CreateRecord(type);
				
				record.RecordNumber = recordNumber;
				record.ContentLength = contentLength;
				
				record.DecodeContent(data, ref position);
				return record;
			}
			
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
						// An unknown type is decoded as a null record and does not fail. Its
						// DecodeContent skips the rest of the record content.
						DiagContext.Data.TraceWarning("Unknown ESRI shape type was found while decoding.");
						return new EsriNullRecord();
				}
			}
			
			public abstract GeoShape ToGeoShape();

			public abstract void DecodeContent(byte[] data, ref int position);

			protected EsriShapeRecord(EsriShapeType type)
			{
				Type = type;
			}

			protected int RecordNumber { get; private set; }
			protected int ContentLength { get; private set; }
			protected EsriShapeType Type { get; private set; }
		}

		/// <summary>
		/// Base type for ESRI shape record with no data.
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
			
			public override void DecodeContent(byte[] data, ref int position)
			{
				position += Math.Max(0, ContentLength * 2 - IntSize); // skip content after type, that is already processed in base class.
			}
		}

		/// <summary>
		/// Represents ESRI record that contains a point data.
		/// </summary>
		private class EsriPointRecord : EsriShapeRecord
		{
			public EsriPointRecord(EsriShapeType type) 
				: base(type)
			{
			}

			public override GeoShape ToGeoShape()
			{
				return new GeoPoint(X, Y, Z, M);
			}
			
			public override void DecodeContent(byte[] data, ref int position)
			{
				X = ReadDouble(data, ref position, ByteOrder.LittleEndian);
				Y = ReadDouble(data, ref position, ByteOrder.LittleEndian);

				switch (Type)
				{
					// PointM stores only M after X and Y. PointZ stores Z and then M, so the order
					// of these reads must match the layout. A plain Point leaves Z and M null.
					case EsriShapeType.PointM:
						M = ReadDouble(data, ref position, ByteOrder.LittleEndian);
						break;
					case EsriShapeType.PointZ:
						Z = ReadDouble(data, ref position, ByteOrder.LittleEndian);
						M = ReadDouble(data, ref position, ByteOrder.LittleEndian);
						break;
				}
			}

			private double X { get; set; }
			private double Y { get; set; }
			private double? Z { get; set; }
			private double? M { get; set; }
		}

		/// <summary>
		/// Represents base class for ESRI records that has minumum bounding rectangle.
		/// </summary>
		private abstract class EsriBoundedRecord : EsriShapeRecord
		{
			protected EsriBoundedRecord(EsriShapeType type) 
				: base(type)
			{
			}

			public override void DecodeContent(byte[] data, ref int position)
			{
				MinX = ReadDouble(data, ref position, ByteOrder.LittleEndian);
				MinY = ReadDouble(data, ref position, ByteOrder.LittleEndian);
				MaxX = ReadDouble(data, ref position, ByteOrder.LittleEndian);
				MaxY = ReadDouble(data, ref position, ByteOrder.LittleEndian);
			}

			protected double MinX { get; set; }
			protected double MaxX { get; set; }
			protected double MinY { get; set; }
			protected double MaxY { get; set; }
		}

		/// <summary>
		/// Represents base class for ESRI records that are composed of points.
		/// </summary>
		private abstract class EsriCompositeRecord : EsriBoundedRecord
		{
			protected EsriCompositeRecord(EsriShapeType type) 
				: base(type)
			{
			}

			public override void DecodeContent(byte[] data, ref int position)
			{
				base.DecodeContent(data, ref position);

				NumParts = ReadInt(data, ref position, ByteOrder.LittleEndian);
				NumPoints = ReadInt(data, ref position, ByteOrder.LittleEndian);

				// Each part index takes at least 4 bytes. Checking the count against the remaining
				// bytes before allocating rejects negative or oversized counts read from a broken
				// file.
				EnsureItemCount(NumParts, IntSize, data, position);
				var parts = new List<int>(NumParts);

				for (int i = 0; i < NumParts; i++)
					parts.Add(ReadInt(data, ref position, ByteOrder.LittleEndian));

				Parts = parts.ToItemCollection();

				// Each point takes at least two doubles (16 bytes), which gives the lower bound
				// used for this check.
				EnsureItemCount(NumPoints, 2 * DoubleSize, data, position);
				// Points inside a composite record have no record header, so they are decoded
				// directly as points of the matching dimension.
				var points = ReadPoints(data, ref position, NumPoints, ToPointType(Type), position - (11 + NumParts) * IntSize + ContentLength * 2);

				Points = points.ToItemCollection();
			}

			protected int NumParts { get; private set; }
			protected IItemCollection<int> Parts { get; private set; }
			protected int NumPoints { get; private set; }
			protected IItemCollection<EsriPointRecord> Points { get; private set; }
			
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
						throw new EsriDecoderException(DdrResources.GetString(DdrResources.ResourceKey.ShapeFileHasInvalidContent));
				}
			}
		}
		
		/// <summary>
		/// Represents ESRI record that contains a multipoint data.
		/// </summary>
		private class EsriMultiPointRecord : EsriBoundedRecord
		{
			public EsriMultiPointRecord(EsriShapeType type) 
				: base(type)
			{
			}

			public override GeoShape ToGeoShape()
			{
				var points = Points.Select(x => x.ToGeoShape() as GeoPoint);
				return new GeoMultiPoint(points.Where(x => x != null));
			}

			public override void DecodeContent(byte[] data, ref int position)
			{
				base.DecodeContent(data, ref position);
				
				var numPoints = ReadInt(data, ref position, ByteOrder.LittleEndian);
				// Every point is stored as a bare X/Y pair, so 2 * DoubleSize is the smallest size
				// one item can take.
				EnsureItemCount(numPoints, 2 * DoubleSize, data, position);
				var pointType = Type == EsriShapeType.MultiPointZ ? EsriShapeType.PointZ
					: Type == EsriShapeType.MultiPointM ? EsriShapeType.PointM : EsriShapeType.Point;
				Points = ReadPoints(data, ref position, numPoints, pointType, position - 10 * IntSize + ContentLength * 2);
			}

			private IList<EsriPointRecord> Points { get; set; }
		}

		/// <summary>
		/// Represents ESRI record that contains a polyline data.
		/// </summary>
		private class EsriPolyLineRecord : EsriCompositeRecord
		{
			public EsriPolyLineRecord(EsriShapeType type) 
				: base(type)
			{
			}

			public override GeoShape ToGeoShape()
			{
				return new GeoLineString(Points.Select(x => x.ToGeoShape()).Cast<GeoPoint>());
			}
		}

		/// <summary>
		/// Represents ESRI record that contains a polygon data.
		/// </summary>
		private class EsriPolygonRecord : EsriCompositeRecord
		{
			public EsriPolygonRecord(EsriShapeType type) 
				: base(type)
			{
			}

			public override GeoShape ToGeoShape()
			{
				// Parts holds the start index of each ring. Appending Points.Count adds an end
				// marker, so every point index has a following break. For example, Parts {0, 5}
				// with 9 points gives breaks 0, 5, 9.
				var breaks = new Queue<int>(Parts.Concat(new[] { Points.Count }));
				
				// Returns the first break greater than i, and that value serves as the ring key.
				// Dequeuing breaks that have been passed only works because GroupBy visits indices
				// in ascending order. With breaks 0, 5, 9, indices 0-4 map to 5 and indices 5-8
				// map to 9.
				Func<int, int> getGroupId = i =>
				{
					while (i >= breaks.Peek())
						breaks.Dequeue();

					return breaks.Peek();
				};

				var ringCollection = Points
						.Select((p, i) => new { p, i })
						.GroupBy(x => getGroupId(x.i), x => x.p)
						.Select(ring => ring.AsEnumerable());
				
				var polygons = new Queue<List<GeoLinearRing>>();

				foreach (var ring in ringCollection)
				{
					var shapes = ring.Select(x => x.ToGeoShape());
					var points = shapes.Cast<GeoPoint>().ToItemCollection();
					
					var geometryRing = new GeoLinearRing(points);
					
					var orientation = DetermineOrientation(points);
					
					// A clockwise ring starts a new polygon. A counterclockwise ring is added as a
					// hole, but only if some polygon already exists.
					if (orientation == Orientation.Clockwise)
					{
						polygons.Enqueue(new List<GeoLinearRing> { geometryRing });
					}
					else if (orientation == Orientation.Counterclockwise &&
							 polygons.Count > 0)
					{
						// Queue enumeration ends with the latest enqueued polygon, so every hole is
						// attached to the preceding outer ring.
						polygons.Last().Add(geometryRing);
					}
					else
					{
						DiagContext.Render.TraceError("The polygon points are collinear.");
					}
				}

				// Exactly one outer ring gives a GeoPolygon. Zero or several outer rings give a
				// GeoMultiPolygon.
				return polygons.Count == 1
					? new GeoPolygon(polygons.Peek())
					: new GeoMultiPolygon(polygons.Select(x => new GeoPolygon(x))) as GeoShape;
			}
		}

		/// <summary>
		/// Represents ESRI record that contains a multipatch data.
		/// </summary>
		private class EsriMultiPatchRecord : EsriShapeRecord
		{
			public EsriMultiPatchRecord() 
				: base(EsriShapeType.MultiPatch)
			{
			}

			public override GeoShape ToGeoShape()
			{
				return null;
			}

			public override void DecodeContent(byte[] data, ref int position)
			{
				position += ContentLength * 4;
			}
		}
		#endregion
		
		private const int IntSize = 4;
		private const int DoubleSize = 8;

		/// <summary>
		/// Decodes ESRI spatial data from specified stream.
		/// </summary>
		public static IEnumerable<GeoShape> DecodeSpatial(Stream stream)
		{
			return DecodeSpatial(ToBytes(stream));
		}

		/// <summary>
		/// Decodes ESRI spatial data from specified collection of bytes.
		/// </summary>
		public static IEnumerable<GeoShape> DecodeSpatial(byte[] data)
		{
			int position;
			var header = ShapefileHeader.Decode(data, out position);

			if (header == null)
				throw new EsriDecoderException(DdrResources.GetString(DdrResources.ResourceKey.ShapeFileHasInvalidContent));

			// A file whose header declares the null shape type yields null rather than an empty
			// sequence.
			if (header.ShapeType == EsriShapeType.Null)
				return null;
				
			if (header.ShapeType == EsriShapeType.MultiPatch)
				throw new EsriDecoderException("MultiPatch decoding is not supported.");

			// The query is lazy. Records are decoded only when the result is enumerated, and null
			// records and shapes are dropped.
			return from dataRecord in ReadRecords(data, position).Where(x => x != null)
					select dataRecord.ToGeoShape() into geoShape
					where geoShape != null
					select geoShape;
		}

		/// <summary>
		/// Reads all spatial data records sequentialy (avoiding jumps) from specified bytes.
		/// </summary>
		private static IEnumerable<EsriShapeRecord> ReadRecords(byte[] data, int position)
		{
			// Records are read strictly forward. ReadInt and ReadDouble may reverse bytes in place
			// inside data, so a region must not be read twice.
			while (position < data.Length)
			{
				EsriShapeRecord nextRecord;
				
				try
				{
					nextRecord = EsriShapeRecord.Decode(data, ref position);
				}
				catch (Exception ex)
				{
					// Any failure, including reading past the end of a truncated array, is
					// reported as invalid shapefile content.
					throw new EsriDecoderException(
						DdrResources.GetString(DdrResources.ResourceKey.ShapeFileHasInvalidContent), ex);
				}

				yield return nextRecord;
			}
		}

		/// <summary>
		/// Decodes Esri data from specified file.
		/// </summary>
		/// <param name="filePath">Path with .shp extension to ESRI shape file.</param>
		/// <returns>Pairs of decoded spatial data with attribute data.</returns>
		public static IEnumerable<EsriRecord> Decode(string filePath)
		{
			IList<GeoShape> decoded;
			
			try
			{
				using (var stream = File.OpenRead(filePath))
				{
					// ToList forces decoding while the stream is still open, so decoding errors
					// surface inside this try block.
					decoded = DecodeSpatial(stream).ToList();
				}
			}
			catch (EsriDecoderException ex)
			{
				throw new EsriDecoderException(
					DdrResources.GetString(DdrResources.ResourceKey.UnableToDecodeSpatialData), ex);
			}

			// The attribute table is expected beside the .shp file, with the same name and a .dbf
			// extension.
			var dbfPath = Path.ChangeExtension(filePath, "dbf");

			IList<IDbfRecord> dbfRecords;

			try
			{
				using (var dbfReader = new DbfReader(dbfPath))
				{
					dbfRecords = dbfReader.ReadRecords().ToList();
				}
			}
			catch (DbfException ex)
			{
				throw new EsriDecoderException(
					DdrResources.GetString(DdrResources.ResourceKey.UnableToReadGeoDatasetData), ex);
			}
			catch (Exception ex)
			{
				throw new EsriDecoderException(
					DdrResources.GetString(DdrResources.ResourceKey.UnableToReadGeoDatasetData), ex);
			}

			// Index value of dbf records and corresponding shape is same, so save it within a closure
			// and create a id new tuple
			return decoded.Select((s, i) =>
			{
				// Shapes are paired with attribute rows by position. A shape without a matching
				// row gets null data.
				var dbfRecord = i <= dbfRecords.Count - 1 ? dbfRecords[i] : null;
				return new EsriRecord(s, dbfRecord);
			});
		}

		/// <summary>
		/// Decodes Esri data from specified file.
		/// </summary>
		/// <param name="filePath">Path with .shp extension to ESRI shape file.</param>
		/// <param name="ratio">Ratio for simplifying factor.</param>
		/// <returns>Pairs of decoded spatial data with attribute data.</returns>
		public static IEnumerable<EsriRecord> Decode(string filePath, float ratio)
		{
			var simplifier = new GeoShapeSimplifier(ratio);

			// Decode(filePath) runs eagerly, so file errors are thrown here. Simplification runs
			// lazily, and any shape that becomes empty after simplification is dropped.
			var transformed = Decode(filePath)
				.Select(record => new
				{
					record,
					shape = simplifier.Process(record.Shape)
				})
				.Where(a => !a.shape.IsEmpty)
				.Select(a => new EsriRecord(a.shape, a.record.Data));

			return transformed;
		}

		/// <summary>
		/// Decodes Esri data from specified file.
		/// </summary>
		/// <param name="filePath">Path with .shp extension to ESRI shape file.</param>
		/// <param name="ratio">Ratio for simplifying factor.</param>
		/// <param name="errorAction">Action that is called on error.</param>
		/// <returns>Pairs of decoded spatial data with attribute data.</returns>
		public static IEnumerable<EsriRecord> Decode(string filePath, float ratio, Action<Exception> errorAction)
		{
			try
			{
				// Decode(filePath, ratio) is not an iterator, so file and decoding errors are
				// thrown during this call and are caught here. In that case the caller receives
				// null after errorAction has run.
				return Decode(filePath, ratio);
			}
			catch (EsriDecoderException ex)
			{
				errorAction(ex);
				return null;
			}
		}

		private static double ReadDouble(byte[] bytes, ref int position, ByteOrder byteOrder)
		{
			// The bytes are reversed only when the machine's byte order differs from the requested
			// one. The reversal is done in place on the source array, so the same bytes must not
			// be read again.
			if (BitConverter.IsLittleEndian ^ byteOrder == ByteOrder.LittleEndian)
				Array.Reverse(bytes, position, DoubleSize);

			var result = BitConverter.ToDouble(bytes, position);

			position += DoubleSize;

			return result;
		}

		private static int ReadInt(byte[] bytes, ref int position, ByteOrder byteOrder)
		{
			if (BitConverter.IsLittleEndian ^ byteOrder == ByteOrder.LittleEndian)
				Array.Reverse(bytes, position, IntSize);

			var result = BitConverter.ToInt32(bytes, position);

			position += IntSize;

			return result;
		}
		
		private static void EnsureItemCount(int count, int minItemSize, byte[] data, int position)
		{
			// Dividing the remaining length avoids the overflow that count * minItemSize could
			// cause. For example, with 100 bytes left and an item size of 16, at most 6 items are
			// allowed.
			if (count < 0 || count > (data.Length - position) / minItemSize)
				throw new EsriDecoderException(DdrResources.GetString(DdrResources.ResourceKey.ShapeFileHasInvalidContent));
		}

		private static List<EsriPointRecord> ReadPoints(byte[] data, ref int position, int count, EsriShapeType pointType, int contentEnd)
		{
			// X/Y pairs come first; Z (after Zmin/Zmax) and optional M (after Mmin/Mmax) follow as separate arrays.
			var points = new List<EsriPointRecord>(count);
			int zStart = position + count * 2 * DoubleSize + 2 * DoubleSize;
			int mStart = pointType == EsriShapeType.PointZ ? zStart + count * DoubleSize + 2 * DoubleSize : zStart;
			bool hasM = pointType != EsriShapeType.Point && mStart + count * DoubleSize <= contentEnd;

			for (int i = 0; i < count; i++)
			{
				var buffer = new byte[4 * DoubleSize];
				Buffer.BlockCopy(data, position + i * 2 * DoubleSize, buffer, 0, 2 * DoubleSize);
				if (pointType == EsriShapeType.PointZ)
					Buffer.BlockCopy(data, zStart + i * DoubleSize, buffer, 2 * DoubleSize, DoubleSize);
				if (hasM)
					Buffer.BlockCopy(data, mStart + i * DoubleSize, buffer, (pointType == EsriShapeType.PointZ ? 3 : 2) * DoubleSize, DoubleSize);
				var point = new EsriPointRecord(pointType == EsriShapeType.PointM && !hasM ? EsriShapeType.Point : pointType);
				int offset = 0;
				point.DecodeContent(buffer, ref offset);
				points.Add(point);
			}

			position = hasM ? mStart + count * DoubleSize
				: pointType == EsriShapeType.PointZ ? zStart + count * DoubleSize
				: position + count * 2 * DoubleSize;
			return points;
		}

		private static byte[] ToBytes(Stream stream)
		{
			// Copies the stream in chunks of up to 65535 bytes until Read returns 0.
			var buffer = new byte[ushort.MaxValue];
			var ms = new MemoryStream();
			int readed;
			
			while ((readed = stream.Read(buffer, 0, ushort.MaxValue)) > 0)
				ms.Write(buffer, 0, readed);
				
			return ms.ToArray();
		}
		
		private static Orientation DetermineOrientation(IItemCollection<GeoPoint> points)
		{
			// The determination of the orientation for polygon rings is adopted from Cormen et al. (1990).
			// Use cross-product method to determine whether 3rd point is right or left of the line defined by first 2 points.
			// Returns the left/right indicator: right is positive, left is negative, 0 is collinear

			points = RemoveRunningDuplicates(points).ToItemCollection();  // remove running duplicates from collection.
			// Running duplicates, including a closing point equal to the first, are removed first,
			// so a closed triangle stored as 4 points counts as n = 3.
			var n = points.Count; // at least three points in ring.

			if (n < 3) return Orientation.Collinear;  // the points are collinear by definition.

			// find the leftmost and lowest point
			// refer to Cormen et al. (1990) 'Introduction to Algorithms' (MIT Press). p.819

			var ll = points.Select((p, i) => new { Point = p, Index = i }).Where(pi => pi.Index < n)
				.Aggregate(new { Index = -1, X = double.NaN, Y = double.NaN },
					(a, pi) =>
					{
						// Keeps the point with the smallest X, breaking ties by smallest Y. On a
						// simple ring this point is a convex vertex, so the turn at it gives the
						// orientation of the whole ring.
						if (a.Index != -1 &&
							!(pi.Point.X < a.X) && (pi.Point.X != a.X || !(pi.Point.Y < a.Y)))
							return a;

						return new { Index = pi.Index, X = pi.Point.X, Y = pi.Point.Y };
					});

			// midIndex always equals ll.Index, with endIndex its predecessor and beginIndex its
			// successor, wrapping around. For example, with n = 5 and ll.Index = 0, the indices
			// are end 4, mid 0 and begin 1.
			var endIndex = (n + ll.Index - 1) % n;
			var midIndex = (endIndex + 1) % n; // The clockwise point to (X,Y)
			var beginIndex = (endIndex + 2) % n;

			// This is the cross product of (mid - end) and (begin - mid). A positive value means a
			// left (counterclockwise) turn, a negative value a right (clockwise) turn, and zero
			// means the points are collinear.
			var determinant = (points[midIndex].X - points[endIndex].X) * (points[beginIndex].Y - points[midIndex].Y) -
							  (points[beginIndex].X - points[midIndex].X) * (points[midIndex].Y - points[endIndex].Y);

			if (determinant > 0.0) return Orientation.Counterclockwise;
			if (determinant < 0.0) return Orientation.Clockwise;
			return Orientation.Collinear;
		}

		private static IEnumerable<GeoPoint> RemoveRunningDuplicates(IItemCollection<GeoPoint> points)
		{
			// Starting with the last point as previous means the first point is dropped when it
			// equals the last one. This handles rings that repeat their first point at the end.
			GeoPoint previous = points[points.Count - 1], current;

			foreach (var s in points)
			{
				if (previous != null)
				{
					current = s;

					if (current.X == previous.X && current.Y == previous.Y)
						continue;
				}

				var point = s;

				yield return point;

				previous = point;
			}
		}
	}
}
