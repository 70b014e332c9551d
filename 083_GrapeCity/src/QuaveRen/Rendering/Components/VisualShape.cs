/*
 * Wraps rectangles and System.Drawing regions as IVisualShape values for hit testing and image-map
 * coordinates. Rectangles become RectangleImpl, regions become RegionImpl, and a shared Empty
 * instance stands for no shape. GetCoords and Translate dispatch on the concrete type. Rectangles
 * answer directly. Regions are converted by parsing the bytes from Region.GetRegionData into
 * tokens and using the first rectangle or path record found. Any other IVisualShape implementation
 * makes both methods throw NotImplementedException.
 */
using System;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Extensibility.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	using Interactivity = GrapeCity.QuaveRen.Extensibility.Rendering.Interactivity;

	/// <summary>
	/// Provides methods to create clip regions.
	/// </summary>
	internal static class VisualShape
	{
		/// <summary>
		/// Has zero bounds and contains no point, so hit tests against it always fail.
		/// </summary>
		private sealed class EmptyImpl : GrapeCity.QuaveRen.Extensibility.Rendering.Components.IVisualShape
		{
			public RectangleFEx GetBounds() { return RectangleFEx.Empty; }
			public bool IsVisible(PointFEx point) { return false; }
		}

		/// <summary>
		/// A single shared instance, compared by reference in GetCoords and Translate.
		/// </summary>
		public static readonly GrapeCity.QuaveRen.Extensibility.Rendering.Components.IVisualShape Empty = new EmptyImpl();

		public static GrapeCity.QuaveRen.Extensibility.Rendering.Components.IVisualShape ToVisualShape(this System.Drawing.RectangleF rect)
		{
			return new RectangleImpl(new RectangleFEx(rect.X, rect.Y, rect.Width, rect.Height));
		}

		public static GrapeCity.QuaveRen.Extensibility.Rendering.Components.IVisualShape ToVisualShape(this System.Drawing.Rectangle rect)
		{
			return new RectangleImpl(new RectangleFEx(rect.X, rect.Y, rect.Width, rect.Height));
		}

		public static GrapeCity.QuaveRen.Extensibility.Rendering.Components.IVisualShape Region(RegionEx region)
		{
			return new RegionImpl(region);
		}

		/// <summary>
		/// Changes the first shape's region in place, removing the second; it does nothing unless
		/// both are regions with a non-null underlying region, and exceptions from the exclusion
		/// are discarded.
		/// </summary>
		public static void Exclude(GrapeCity.QuaveRen.Extensibility.Rendering.Components.IVisualShape visualShape, GrapeCity.QuaveRen.Extensibility.Rendering.Components.IVisualShape pointRegion)
		{
			RegionImpl visualRegion = visualShape as RegionImpl;
			if (visualRegion == null || visualRegion.Region == null) return;
			RegionImpl pointVisualRegion = pointRegion as RegionImpl;
			if (pointVisualRegion == null || pointVisualRegion.Region == null) return;
			try
			{
				visualRegion.Region.Region.Exclude(pointVisualRegion.Region.Region);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Rectangles yield four values (left, top, right, bottom) with shape Rect, polygons yield
		/// x,y pairs; null or Empty yields an empty array and leaves shape unchanged, and a region
		/// may yield null.
		/// </summary>
		public static float[] GetCoords(GrapeCity.QuaveRen.Extensibility.Rendering.Components.IVisualShape visualShape, ref Interactivity.ImageMapShape shape)
		{
			if (visualShape == null || visualShape == Empty) return new float[] { };

			// fast processing for rectangle shapes - no region IO or access to region data
			RectangleImpl visualRect = visualShape as RectangleImpl;
			if (visualRect != null)
			{
				shape = Interactivity.ImageMapShape.Rect;
				return visualRect.GetCoords();
			}

			RegionImpl visualRegion = visualShape as RegionImpl; 
			if (visualRegion != null) return visualRegion.GetCoords(ref shape);

			throw new NotImplementedException(); 
		}

		/// <summary>
		/// Returns a new shape moved by dx, dy; null or Empty stays Empty.
		/// </summary>
		public static GrapeCity.QuaveRen.Extensibility.Rendering.Components.IVisualShape Translate(GrapeCity.QuaveRen.Extensibility.Rendering.Components.IVisualShape visualShape, float dx, float dy)
		{
			if (visualShape == null || visualShape == Empty) return Empty;

			RectangleImpl visualRect = visualShape as RectangleImpl;
			if (visualRect != null) return visualRect.Translate(dx, dy); 

			RegionImpl visualRegion = visualShape as RegionImpl;
			if (visualRegion != null) return visualRegion.Translate(dx, dy);

			throw new NotImplementedException(); 
		}

		private class RectangleImpl : GrapeCity.QuaveRen.Extensibility.Rendering.Components.IVisualShape
		{
			private readonly RectangleFEx _rectangle;

			public RectangleImpl(RectangleFEx rectangle)
			{
				_rectangle = rectangle;
			}

			public RectangleFEx GetBounds()
			{
				return _rectangle;
			}

			/// <summary>
			/// Edges count as inside: for a rectangle at (0,0) of size 10×10, the point (10,10) is
			/// visible.
			/// </summary>
			public bool IsVisible(PointFEx point)
			{
				if (point.X >= _rectangle.Left && point.Y >= _rectangle.Top &&
					point.X <= _rectangle.Right && point.Y <= _rectangle.Bottom)
					return true;
				return false;
			}

			internal float[] GetCoords()
			{
				return new[] { _rectangle.Left, _rectangle.Top, _rectangle.Right, _rectangle.Bottom }; 
			}

			internal GrapeCity.QuaveRen.Extensibility.Rendering.Components.IVisualShape Translate(float dx, float dy)
			{
				return new RectangleImpl(new RectangleFEx(_rectangle.X + dx, _rectangle.Y + dy, _rectangle.Width, _rectangle.Height)); 
			}
		}

		private class RegionImpl : GrapeCity.QuaveRen.Extensibility.Rendering.Components.IVisualShape
		{
			#region Private fields
			/// <summary>
			/// Tags read from region data: record types, combine operations, FMT_SHORT marking
			/// 16-bit path points, and HEADER_SIZE as the byte offset of the first record.
			/// </summary>
			private const Int32 REG_RECT  = 0x10000000,
							   REG_PATH   = 0x10000001,
							   REG_EMPTY  = 0x10000002,
							   REG_INF    = 0x10000003,
							   OP_INTERSECT = 0x00000001,
							   OP_UNION     = 0x00000002,
							   OP_XOR		= 0x00000003,
							   OP_EXCLUDE	 = 0x00000004,
							   OP_COMPLEMENT = 0x00000005,
							   FMT_SHORT	 = 0x00004000,
							   HEADER_SIZE	= 0x00000010;

			private readonly RegionEx _region;
			#endregion

			#region Private struct
			/// <summary>
			/// One record cut from region data: its Type is OP or DATA, rawData holds its bytes
			/// starting with the tag, and region is filled only when requested.
			/// </summary>
			private struct Token
			{
				public Int32 Type;
				public Byte[] rawData;
				public System.Drawing.Region region;
				public const Int32 OP = 1, DATA = 2;
			}
			#endregion
			#region Constructors
			public RegionImpl(RegionEx region)
			{
				_region = region;
			}
			#endregion

			#region IVisualShape Members
			public RectangleFEx GetBounds()
			{
				if (_region == null) return RectangleFEx.Empty;
				System.Drawing.RectangleF bounds = _region.GetBounds(); 
				return new RectangleFEx(bounds.X, bounds.Y, bounds.Width, bounds.Height); 
			}

			public bool IsVisible(PointFEx point)
			{
			     return _region!=null && _region.IsVisible(point); 
			}
			#endregion

			#region Internal properties
			internal RegionEx Region { get { return _region; } }
			#endregion
			#region Internal methods
			internal GrapeCity.QuaveRen.Extensibility.Rendering.Components.IVisualShape Translate(float dx, float dy)
			{
				// A null region stays null in the moved shape rather than failing.
				if (_region == null) return new RegionImpl(null);
				RegionEx region = RegionEx.CreateRegion(_region);
				region.Translate(dx, dy);
				return new RegionImpl(region);
			}

			internal float[] GetCoords(ref Interactivity.ImageMapShape shape)
			{
				if (_region == null || _region.Region == null) return null;
				return GetPathCoordinatesFromRegionData(_region.Region, ref shape);
			}
			#endregion
			#region Private static methods
			/// <summary>
			/// Reads records from offset 16 up to 8 plus the length stored in the first four bytes.
			/// Operation, empty and infinite records are skipped, and the first rectangle or path
			/// record decides the result, so later records of a combined region are ignored. If
			/// none is found, the result is null.
			/// </summary>
			private static float[] GetPathCoordinatesFromRegionData(System.Drawing.Region region, ref Interactivity.ImageMapShape shape)
			{
				byte[] regionData = region.GetRegionData().Data;
				int maxSize = 8 + GetInt32(regionData, 0);
				int index = HEADER_SIZE;

				while (index < maxSize)
				{
					Token t = NextToken(regionData, ref index, false);
					switch (GetInt32(t.rawData, 0))
					{
						case REG_RECT:
							RectangleF r = GetRectangle(t.rawData);
							shape = Interactivity.ImageMapShape.Rect; 
							return GetCoordsFromBounds(r);
						case REG_PATH:
							GraphicsPath path = GetPath(t.rawData);
							// Flattening turns curves into line segments, so PathPoints can be
							// emitted as a polygon.
							path.Flatten(); 
							shape = Interactivity.ImageMapShape.Polygon;
							float[] polyPoints = GetCoordsFromPoints(path.PathPoints);

							// check for possible intended optimization 
							if (IsRectangle(polyPoints) ) {
								shape = Interactivity.ImageMapShape.Rect; 
								var bounds = path.GetBounds();
								polyPoints = new float[] {bounds.Left, bounds.Top, bounds.Right, bounds.Bottom }; 
							}
							return polyPoints; 
					}
				}

				return null;
			}

			/// <summary>
			/// Takes exactly four points in either winding; e.g. [0,0, 0,5, 10,5, 10,0] matches the
			/// first test (0=0, 10=10, 0=0, 5=5).
			/// </summary>
			private static bool IsRectangle(float[] coords) {
				if (coords.Length != 8) return false; 

				// if X or Y are constant in the upper left corner and lower right corner, it is a rectangle 
				if (coords[0] == coords[2] && coords[4] == coords[6] && coords[1] == coords[7] && coords[3] == coords[5] ) return true; 
				// similarly if Y, X are constant in the upper left corner and lower right corner, it is a rectangle 
				if (coords[0] == coords[6] && coords[2] == coords[4] && coords[1] == coords[3] && coords[5] == coords[7]) return true; 
				return false; 
			}

			/// <summary>
			/// Emits the top-left and bottom-right corners; (2,3) with size 10×4 gives [2,3,12,7].
			/// </summary>
			private static float[] GetCoordsFromBounds(RectangleF bounds)
			{
				return GetCoordsFromPoints(new PointF[] { bounds.Location, bounds.Location + bounds.Size });
			}

			private static float[] GetCoordsFromPoints(PointF[] points)
			{
				float[] array = new float[points.Length * 2];
				int i = 0;
				foreach ( PointF pt in points )
				{
					array[i++] = pt.X; 
					array[i++] = pt.Y;
				}
				return array;
			}

			/// <summary>
			/// Pre-incrementing skips the tag at offset 0, so X, Y, Width and Height are read from
			/// offsets 4, 8, 12 and 16.
			/// </summary>
			private static RectangleF GetRectangle(byte[] data)
			{
				int i = 0;
				return new RectangleF(
					GetSingle(data, i += 4),
					GetSingle(data, i += 4),
					GetSingle(data, i += 4),
					GetSingle(data, i += 4));
			}

			/// <summary>
			/// Record length depends on the tag: 4 bytes for operations, empty and infinite; 20 for
			/// a rectangle (tag plus four floats); 8 plus the stored size for a path. An unknown
			/// tag throws ArgumentException. Index is advanced past the record.
			/// </summary>
			private static Token NextToken(byte[] regdat, ref int index, bool withRegion)
			{
				Token tok = new Token();
				int len = 4;

				switch (GetInt32(regdat, index))
				{
					case OP_INTERSECT:
					case OP_UNION:
					case OP_XOR:
					case OP_EXCLUDE:
					case OP_COMPLEMENT:
						tok.Type = Token.OP;
						break;

					case REG_RECT:
						tok.Type = Token.DATA;
						len = 20;
						break;

					case REG_PATH:
						tok.Type = Token.DATA;
						len = 8 + GetInt32(regdat, index + 4);
						break;

					case REG_EMPTY:
					case REG_INF:
						tok.Type = Token.DATA;
						break;

					default:
						throw new ArgumentException("invalid token");
				}
				tok.rawData = new byte[len];
				Array.Copy(regdat, index, tok.rawData, 0, len);
				if (withRegion)
					tok.region = GetRegion(tok.rawData);

				index += len;
				return tok;
			}

			/// <summary>
			/// Builds a standalone region from one record; an unrecognized tag yields null.
			/// </summary>
			private static System.Drawing.Region GetRegion(byte[] data)
			{
				Int32 tok = GetInt32(data, 0);
				System.Drawing.Region region = null;
				switch (tok)
				{
					case REG_RECT:
						region = new System.Drawing.Region(GetRectangle(data));
						break;
					case REG_PATH:
						region = new System.Drawing.Region(GetPath(data));
						break;
					case REG_EMPTY:
						region = new System.Drawing.Region();
						region.MakeEmpty();
						break;
					case REG_INF:
						region = new System.Drawing.Region();
						region.MakeInfinite();
						break;
				}
				return region;
			}

			/// <summary>
			/// The point count is at offset 12 and the first point at offset 20 in both formats.
			/// Type bytes follow the last coordinate directly; e.g. three float points occupy 20–43
			/// and their types 44–46.
			/// </summary>
			private static GraphicsPath GetPath(byte[] raw)
			{
				int points = GetInt32(raw, 12);
				PointF[] pts = new PointF[points];
				byte[] types = new byte[points];
				int fmt = GetInt32(raw, HEADER_SIZE);
				var offset = HEADER_SIZE;
				if (fmt == FMT_SHORT)
				{
					offset += 2;
					int fx,fy;
					for (int i = 0; i < points; i++)
					{
						fx = GetInt16(raw, offset += 2);
						fy = GetInt16(raw, offset += 2);
						pts[i] = new PointF(fx, fy);
					}
					offset += 1;
				}
				else
				{
					float fx, fy;
					for (int i = 0; i < points; i++)
					{
						fx = GetSingle(raw, offset += 4);
						fy = GetSingle(raw, offset += 4);
						pts[i] = new PointF(fx, fy);
					}
					offset += 3;
				}
				for (int i = 0; i < points; i++)
					types[i] = GetByte(raw, offset += 1);
				return new GraphicsPath(pts, types);
			}

			/// <summary>
			/// Bytes are combined in the machine's byte order, matching BitConverter.ToSingle used
			/// for floats.
			/// </summary>
			private static short GetInt16(byte[] bts, int index)
			{
				if (BitConverter.IsLittleEndian)
					return (short)(bts[index] | bts[index + 1] << 8);
				else
					return (short)(bts[index + 1] | bts[index + 0] << 8);
			}

			private static byte GetByte(byte[] bts, int index)
			{
				return bts[index];
			}

			/// <summary>
			/// On a little-endian machine the bytes 10 00 00 00 give 16.
			/// </summary>
			private static int GetInt32(byte[] bts, int index)
			{
				if (BitConverter.IsLittleEndian)
					return (int)(bts[index] | bts[index + 1] << 8 | bts[index + 2] << 16 | bts[index + 3] << 24);
				else
					return (int)(bts[index + 3] | bts[index + 2] << 8 | bts[index + 1] << 16 | bts[index + 0] << 24);
			}

			private static float GetSingle(byte[] bts, int index)
			{
				return BitConverter.ToSingle(bts, index);
			}
			#endregion
		}
	}
}
