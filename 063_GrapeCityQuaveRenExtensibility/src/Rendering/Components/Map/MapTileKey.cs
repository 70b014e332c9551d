/*
 * Identifies a map tile by column, row and level of detail. It converts the key either to the
 * world coordinates of the tile center or to a quad-key string.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map
{
	using System;
	using System.Drawing;
	using System.Text;

	public struct MapTileKey
	{
		public readonly int Col;

		public readonly int Row;

		public readonly int LevelOfDetail;

		public MapTileKey(int col, int row, int levelOfDetail)
		{
			this.Col = col;
			this.Row = row;
			this.LevelOfDetail = levelOfDetail;
		}

		public static bool operator ==(MapTileKey x, MapTileKey y)
		{
			return x.Col == y.Col && x.Row == y.Row && x.LevelOfDetail == y.LevelOfDetail;
		}

		public static bool operator !=(MapTileKey x, MapTileKey y)
		{
			return !(x == y);
		}

		/// <summary>
		/// With 2^level tiles per side, maps the tile center to a longitude and, through
		/// atan(sinh(y)), to a Mercator latitude. For example, level 1, column 0, row 0 gives about
		/// (-90, 66.51).
		/// </summary>
		public PointF ToWorldPos()
		{
			float mapSize = 1 << this.LevelOfDetail;
			double longitude = (this.Col + 0.5) / mapSize * 360.0 - 180.0;
			double yy = Math.PI - 2.0 * Math.PI * (this.Row + 0.5) / mapSize;
			double latitude = 180.0 / Math.PI * Math.Atan(0.5 * (Math.Exp(yy) - Math.Exp(-yy)));
			return new PointF((float)longitude, (float)latitude);
		}

		/// <summary>
		/// Emits one digit per level, starting from the highest bit, adding 1 for a set column bit
		/// and 2 for a set row bit. For example, column 3, row 1 at level 2 gives "13", and level 0
		/// gives an empty string.
		/// </summary>
		public string ToQuadKey()
		{
			var res = new StringBuilder();

			for (int i = this.LevelOfDetail; i > 0; i--)
			{
				char digit = '0';
				int mask = 1 << (i - 1);

				if ((this.Col & mask) != 0)
				{
					digit++;
				}

				if ((this.Row & mask) != 0)
				{
					digit++;
					digit++;
				}

				res.Append(digit);
			}

			return res.ToString();
		}
	}
}
