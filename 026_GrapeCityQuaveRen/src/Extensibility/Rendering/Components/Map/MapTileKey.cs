/*
 * Identifies a map tile by column, row and level of detail in a square grid with 2^level tiles per
 * side, as in the Web Mercator tile scheme. It converts the key to its tile-center longitude and
 * latitude or to a quadkey string.
 */
using System;
using System.Linq;
using System.Text;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map
{
    public struct MapTileKey
    {
        public readonly int Col;
        public readonly int Row;
        public readonly int LevelOfDetail;

        public MapTileKey(int col, int row, int levelOfDetail)
        {
            Col = col;
            Row = row;
            LevelOfDetail = levelOfDetail;
        }

        /// <summary>
        /// Keys are equal only when all three fields match.
        /// </summary>
        public static bool operator ==(MapTileKey x, MapTileKey y)
        {
            return x.Col == y.Col && x.Row == y.Row && x.LevelOfDetail == y.LevelOfDetail;
        }

        public static bool operator !=(MapTileKey x, MapTileKey y)
        {
            return !(x == y);
        }

        public System.Drawing.PointF ToWorldPos()
        {
            // Number of tiles along each side at this level.
            float mapSize = 1 << LevelOfDetail;
            double x = (Col + 0.5) / mapSize * 360.0 - 180;
            // Inverse Web Mercator: lat = atan(sinh(π(1 − 2(row + 0.5)/n))), with sinh written out
            // through Exp. Level 1, col 0, row 0 gives x = −90 and lat ≈ 66.5.
            double latitudeRadian = Math.PI - 2 * Math.PI * (Row + 0.5) / mapSize;
            double lat = (180 / Math.PI) * Math.Atan(0.5 * (Math.Exp(latitudeRadian) - Math.Exp(-latitudeRadian)));

            return new System.Drawing.PointF((float)x, (float)lat);
        }

        public string ToQuadKey()
        {
            var quadKey = new StringBuilder();
            // One digit per level, from the most significant bit down: the column bit adds 1 and
            // the row bit adds 2. Col 3, row 5, level 3 gives "213"; level 0 gives an empty
            // string.
            for (int i = LevelOfDetail; i > 0; i--)
            {
                char digit = '0';
                int mask = 1 << (i - 1);
                if ((Col & mask) != 0)
                {
                    digit++;
                }
                if ((Row & mask) != 0)
                {
                    digit++;
                    digit++;
                }
                quadKey.Append(digit);
            }
            return quadKey.ToString();
        }
    }
}
