/*
 * Draws one map tile layer onto a drawing canvas. Render first works out which tiles cover the
 * visible part of the map, then fetches them from the tile provider, then draws each one in its
 * cell of the grid. CalculateTilesGridMetrics projects the whole-earth extent (longitude
 * -180..180, latitude -90..90) into canvas coordinates. It picks a level of detail and clips the
 * tile column and row ranges to the canvas view. The TilesGridMetrics struct carries these results
 * to both the fetching and the drawing steps.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	internal static class MapTileLayerRenderer
	{
		public static void Render(
			IMapRenderDevice device, IMapTransform transform, IMapTileLayer tileLayer, IMapTileProviderInternal tileProvider, 
			RectangleF canvasViewRect, IMapLimits mapLimits, double zoom)
		{
			// The dpi is fixed at 96 here. It only matters for converting the view's twips to
			// pixels when choosing the level of detail.
			var metrics = CalculateTilesGridMetrics(transform, canvasViewRect, mapLimits, zoom, 96f);
			// ToArray makes every GetTile call run before any drawing starts, so the deferred
			// iterator is not interleaved with canvas work.
			var tiles = ResolveTiles(metrics, tileProvider).ToArray();
			RenderTiles(device.Canvas, tiles, metrics, (float)tileLayer.Transparency);
		}

		private static IEnumerable<IMapTile> ResolveTiles(TilesGridMetrics metrics, IMapTileProviderInternal tileProvider)
		{
			// Both ranges are half-open: LastTileColumn and LastTileRow are exclusive bounds.
			for (var col = metrics.FirstTileColumn; col < metrics.LastTileColumn; col++)
			{
				for (var row = metrics.FirstTileRow; row < metrics.LastTileRow; row++)
				{
					var tileKey = new MapTileKey(col, row, metrics.LevelOfDetail);
					yield return tileProvider.GetTile(tileKey);
				}
			}
		}

		private static void RenderTiles(IDrawingCanvas canvas, IEnumerable<IMapTile> tiles, TilesGridMetrics metrics, float layerTransparency)
		{
            // Null tiles from the provider are skipped. Each tile's position comes from its own
            // Id, not from its place in the sequence.
            foreach (var tile in tiles.Where(x => x != null))
			{
				var rect = new RectangleF(
						metrics.MapRect.X + tile.Id.Col * metrics.TileWidth,
						metrics.MapRect.Y + tile.Id.Row * metrics.TileHeight,
						metrics.TileWidth, 
						metrics.TileHeight);
				var tileImage = tile.Image;
                // Both a missing image and the shared Stream.Null instance mean there is nothing
                // to draw.
                if (tileImage != null && tileImage.Stream != Stream.Null)
				{
					try
					{
						using var image = canvas.CreateImage(tile.Image);
						// The layer's transparency becomes opacity as 100 minus the transparency;
						// for example, a transparency of 30 draws the tile at 70.
						canvas.DrawImage(image, rect.X, rect.Y, rect.Width, rect.Height, 100f - layerTransparency);
					}
					catch(ArgumentException) {} //If we had some error during image parsing we just skip the tile rendering
				}
            }
		}

		internal static TilesGridMetrics CalculateTilesGridMetrics(
			IMapTransform transform, 
			RectangleF canvasViewRect, 
			IMapLimits mapLimits, 
			double zoom, 
			float dpi)
		{
            const int earthWidth = 360;
            const int earthHeight = 180;

			//calculate the map rectangle
			var points = transform.Transform(new List<PointF> { new PointF(-earthWidth / 2f, -earthHeight / 2f), new PointF(earthWidth / 2f, earthHeight / 2f) }).ToArray();
			var topLeftPoint = points.First();
			var bottomRightPoint = points.Last();
			// The rectangle's top is taken from the projected +90 latitude point, and width and
			// height are absolute differences, so their sign never depends on the projection's
			// axis direction.
			var mapRect = new RectangleF(topLeftPoint.X, bottomRightPoint.Y, Math.Abs(bottomRightPoint.X - topLeftPoint.X), Math.Abs(bottomRightPoint.Y - topLeftPoint.Y));

			//calculate level of detail
			var levelOfDetail = CalculateLevelOfDetail(canvasViewRect, mapLimits, zoom, dpi);
			//then calculate tiles count on each axis
			var tilesOnAxis = (int)Math.Pow(2, levelOfDetail);
			// Example: a map 2048 wide at level 3 has 8 tiles per axis, each 256 wide.
			var tileWidth = mapRect.Width / tilesOnAxis;
			var tileHeight = mapRect.Height / tilesOnAxis;
			//and the visible column and row range
			var mapRectLeftOutside = mapRect.X > canvasViewRect.X; //the map starts to the right of the canvas view's left edge
			var mapRectTopOutside = mapRect.Y > canvasViewRect.Y; //the map starts below the canvas view's top edge
			var mapRectRightOutside = mapRect.Right <= canvasViewRect.Right; //the map ends before the canvas view's right edge
			var mapRectBottomOutside = mapRect.Bottom <= canvasViewRect.Bottom; //the map ends before the canvas view's bottom edge
			//start column
			var startTileCol = mapRectLeftOutside ? 0 : (int)((canvasViewRect.X - mapRect.X) / tileWidth);
			//end column
            var endTileCol = mapRectRightOutside ? (int)Math.Ceiling(mapRect.Width / tileWidth) : (int)Math.Ceiling((canvasViewRect.X + canvasViewRect.Width - mapRect.X) / tileWidth);
            //start row
			var startTileRow = mapRectTopOutside ? 0 : (int)((canvasViewRect.Y - mapRect.Y) / tileHeight);
			//end row
            var endTileRow = mapRectBottomOutside ? (int)Math.Ceiling(mapRect.Height / tileHeight) : (int)Math.Ceiling((canvasViewRect.Y + canvasViewRect.Height - mapRect.Y) / tileHeight);
            
            return new TilesGridMetrics(startTileCol, endTileCol, startTileRow, endTileRow, levelOfDetail, mapRect);
		}

        /// <summary>
        /// Example: view height 7200 twips at 96 dpi gives 480 px; at zoom 400 that is 1920 px, and
        /// 1920/256 = 7.5. With full 360-degree limits, log2(7.5) ≈ 2.9, which truncates to level
        /// 2. The result is never below 1.
        /// </summary>
        private static int CalculateLevelOfDetail(RectangleF canvasViewRect, IMapLimits mapLimits, double zoom, float dpi)
		{
            const int tileSize = 256; //tiles are 256x256 px

			// If width equals height, the width is used; the value is the same either way.
			var canvasPixels = canvasViewRect.Width > canvasViewRect.Height //we need the smaller dimension
				? TwipsToPixels(canvasViewRect.Height, dpi)
				: TwipsToPixels(canvasViewRect.Width, dpi);
			var howManyWouldFitIntoCanvasViewAtCurrentZoomLevel = zoom / 100 * canvasPixels;
			// visibleMapX     canvasPixels   
			//------------- : -------------
			// mapWidth        tileSize(256)

            var levelOfDetail = Math.Log((howManyWouldFitIntoCanvasViewAtCurrentZoomLevel / tileSize) * (360 / (mapLimits.MaximumX - mapLimits.MinimumX)), 2);

            return (int)(Math.Max(1, levelOfDetail));
		}

		private static int TwipsToPixels(float twips, float dpi)
		{
			// There are 1440 twips per inch, so 7200 twips at 96 dpi is 480 px. Convert.ToInt32
			// rounds to the nearest whole number instead of truncating.
			return Convert.ToInt32((twips * dpi) / 1440);
		}

        internal struct TilesGridMetrics
        {
            public readonly int FirstTileColumn;
            public readonly int LastTileColumn;
            public readonly int FirstTileRow;
            public readonly int LastTileRow;
			public readonly int LevelOfDetail;
            public readonly RectangleF MapRect;
            public readonly float TileWidth;
            public readonly float TileHeight;

            /// <summary>
            /// TileWidth and TileHeight are recomputed with the same power-of-two split that
            /// CalculateTilesGridMetrics used.
            /// </summary>
            public TilesGridMetrics(int firstTileColumn, int lastTileColumn, int firstTileRow, int lastTileRow, int levelOfDetail, RectangleF mapRect)
            {
                this = default;
                FirstTileColumn = firstTileColumn;
                LastTileColumn = lastTileColumn;
                FirstTileRow = firstTileRow;
                LastTileRow = lastTileRow;
				LevelOfDetail = levelOfDetail;
                MapRect = mapRect;
                var tilesOnAxis = (int) Math.Pow(2, levelOfDetail);
                TileWidth = mapRect.Width / tilesOnAxis;
                TileHeight = mapRect.Height / tilesOnAxis;
            }
        }
	}
}
