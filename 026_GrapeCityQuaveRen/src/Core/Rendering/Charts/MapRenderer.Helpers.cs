/*
 * Draws a map's tile background layer and its title. TileLayerRenderer projects the full
 * longitude/latitude extent through the transform to get the map rectangle. It derives a level of
 * detail from the view size, zoom and longitude span, then keeps only the grid of tile columns and
 * rows that overlaps the canvas view. Those tiles are fetched from the provider and drawn at their
 * grid cells with the layer's transparency. MapTitleRenderer measures and draws a title's text,
 * rotating it by an explicit angle or by one implied by its position.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Rendering.Components.Map;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Tools;
using System.Numerics;
using GrapeCity.QuaveRen.PageReportModel;
using static GrapeCity.QuaveRen.Rendering.Tools.Converters;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal static class TileLayerRenderer
	{
		public static void Render(IMapRenderDevice device, CoordinateTransform transform, IMapTileLayer tileLayer, IMapTileProviderInternal tileProvider,
		RectangleF canvasViewRect, IMapLimits mapLimits, double zoom)
		{
			// The level of detail is always computed at a fixed 96 dpi, regardless of the output
			// device.
			var metrics = CalculateTileMetrics(transform, canvasViewRect, mapLimits, zoom, 96f);
			// ToArray runs the lazy iterator to the end, so every tile is requested from the
			// provider before any is drawn.
			var tiles = GenerateTiles(metrics, tileProvider).ToArray();

			RenderTiles(device.Canvas, tiles, metrics, (float)tileLayer.Transparency);
		}

		private static IEnumerable<IMapTile> GenerateTiles(TileMetrics metrics, IMapTileProviderInternal tileProvider)
		{
			// Column and row ranges are half-open: the Last values are exclusive bounds.
			for (var column = metrics.FirstTileColumn; column < metrics.LastTileColumn; column++)
			{
				for (var row = metrics.FirstTileRow; row < metrics.LastTileRow; row++)
				{
					var key = new MapTileKey(column, row, metrics.LevelOfDetail);
					yield return tileProvider.GetTile(key);
				}
			}
		}

		private static void RenderTiles(IDrawingCanvas canvas, IEnumerable<IMapTile> tiles, TileMetrics metrics, float layerTransparency)
		{
			foreach (var tile in tiles.Where(x => x != null))
			{
				// Placement comes from the tile's own key, not the loop, as an offset of whole
				// tiles from the map rectangle's corner.
				var x = metrics.MapRect.X + tile.Id.Col * metrics.TileWidth;
				var y = metrics.MapRect.Y + tile.Id.Row * metrics.TileHeight;
				var width = metrics.TileWidth;
				var height = metrics.TileHeight;
				var radPun = new RectangleF(x, y, width, height);

				// Tiles without image data are skipped and leave their cell undrawn.
				if (tile.Image == null || tile.Image.Stream == Stream.Null)
				{
					continue;
				}

				try
				{
					// A decode failure surfaces as ArgumentException and is only traced, so one
					// bad tile does not stop the remaining tiles.
					using (var image = canvas.CreateImage(tile.Image))
					{
						// Opacity is the complement of transparency, e.g. transparency 30 draws at
						// 70.
						canvas.DrawImage(image, radPun.X, radPun.Y, radPun.Width, radPun.Height, 100 - layerTransparency);
					}
				}
				catch (ArgumentException)
				{
					System.Diagnostics.Trace.TraceWarning("One of map tile image cannot be decoded.");
				}
			}
		}

		internal static TileMetrics CalculateTileMetrics(CoordinateTransform transform, RectangleF canvasViewRect, IMapLimits mapLimits, double zoom, float dpi)
		{
			// The two corners of the whole world extent are projected; the rectangle takes the
			// western X and the northern Y as its origin, with sizes as absolute differences.
			var p = transform.Transform(new List<PointF>
			{
				new PointF(-180, -90),
				new PointF(180, 90)
			}).ToArray();
			var p0 = p.First();
			var p1 = p.Last();

			var mapRect = new RectangleF(p0.X, p1.Y, Math.Abs(p1.X - p0.X), Math.Abs(p1.Y - p0.Y));

			var levelOfDetail = GetLevelOfDetail(canvasViewRect, mapLimits, zoom, dpi);

			// The map is split into 2^level tiles per axis, e.g. level 3 gives an 8 by 8 grid,
			// each tile an eighth of the map's width and height.
			var numberTiles = (int)Math.Pow(2, levelOfDetail);
			var tileWidth = mapRect.Width / numberTiles;
			var tileHeight = mapRect.Height / numberTiles;

			// Determine if the map rectangle intersects the canvas view rectangle and render only the 
			// tiles that intersect the canvas view rectangle.
			var leftBoundaryVisible = mapRect.X > canvasViewRect.X;
			var topBoundaryVisible = mapRect.Y > canvasViewRect.Y;
			var rightBoundaryVisible = mapRect.Right <= canvasViewRect.Right;
			var bottomBoundaryVisible = mapRect.Bottom <= canvasViewRect.Bottom;

			// If the map's left edge lies inside the view, start at column 0; otherwise truncate
			// the hidden width into whole tiles, e.g. view X 1000, map X 0, tile width 400 gives
			// column 2.
			var firstTileColumn = leftBoundaryVisible ? 0 : (int)((canvasViewRect.X - mapRect.X) / tileWidth);
			// The end column is rounded up so a partly visible tile is kept, e.g. view right edge
			// 2100 with 400-wide tiles gives 5.25, so 6; a fully visible right edge yields all
			// 2^level columns.
			var lastTileColumn = rightBoundaryVisible ? (int)Math.Ceiling((double)(mapRect.Width / tileWidth)) : (int)Math.Ceiling((double)((canvasViewRect.X + canvasViewRect.Width - mapRect.X) / tileWidth));

			// Rows use the same rule vertically against the view's top and bottom edges.
			var firstTileRow = topBoundaryVisible ? 0 : (int)((canvasViewRect.Y - mapRect.Y) / tileHeight);
			var lastTileRow = bottomBoundaryVisible ? (int)Math.Ceiling((double)(mapRect.Height / tileHeight)) : (int)Math.Ceiling((double)((canvasViewRect.Y + canvasViewRect.Height - mapRect.Y) / tileHeight));

			return new TileMetrics(firstTileColumn, lastTileColumn, firstTileRow, lastTileRow, levelOfDetail, mapRect);
		}

		private static int GetLevelOfDetail(RectangleF canvasViewRect, IMapLimits mapLimits, double zoom, float dpi)
		{
			int scrWidthPx;
			// The shorter side of the view, treated as twips, sets the pixel size.
			if (canvasViewRect.Width > canvasViewRect.Height)
			{
				scrWidthPx = ConvertFromTwips(canvasViewRect.Height, dpi);
			}
			else
			{
				scrWidthPx = ConvertFromTwips(canvasViewRect.Width, dpi);
			}

			var zoomD = zoom / 100;
			// Evaluates log2(pixels × zoom/100 ÷ 256 × 360 ÷ longitude span), e.g. 1024 px at zoom
			// 100 over 360 degrees gives log2(4) = 2, and over 90 degrees gives log2(16) = 4.
			var levelOfDetailSize = Math.Log(scrWidthPx * zoomD / 256d * (360d / (mapLimits.MaximumX - mapLimits.MinimumX)), 2d);

			// The fractional level is truncated and held at a minimum of 1.
			return (int)Math.Max(1.0, levelOfDetailSize);
		}

		private static int ConvertFromTwips(float twips, float dpi)
		{
			// 1440 twips per inch, rounded to the nearest integer, e.g. 1440 twips at 96 dpi gives
			// 96 px.
			return Convert.ToInt32(twips * dpi / 1440);
		}

		/// <summary>
		/// Tile width and height are recomputed from the level and map rectangle with the same
		/// formula CalculateTileMetrics uses, so both agree.
		/// </summary>
		internal struct TileMetrics
		{
			public readonly int FirstTileColumn;
			public readonly int LastTileColumn;
			public readonly int FirstTileRow;
			public readonly int LastTileRow;
			public readonly int LevelOfDetail;
			public readonly RectangleF MapRect;
			public readonly float TileWidth;
			public readonly float TileHeight;

			public TileMetrics(int firstTileColumn, int lastTileColumn, int firstTileRow, int lastTileRow, int levelOfDetail, RectangleF mapRect)
			{
				FirstTileColumn = firstTileColumn;
				LastTileColumn = lastTileColumn;
				FirstTileRow = firstTileRow;
				LastTileRow = lastTileRow;
				LevelOfDetail = levelOfDetail;
				MapRect = mapRect;

				var numberTiles = (int)Math.Pow(2, levelOfDetail);
				TileWidth = mapRect.Width / numberTiles;
				TileHeight = mapRect.Height / numberTiles;
			}
		}
	}

	internal sealed class MapTitleRenderer : ComponentRenderer
	{
		private readonly IMapTitle _title;
		private IStyle _style => _title.Style;
		private string _text => _title.Text;
		/// <summary>
		/// True for left and right positions; a docked title there takes the full constraint height
		/// and its own width instead of the full width.
		/// </summary>
		private bool _retainAspectRatio
		{
			get
			{
				var mapTitlePosition = _title.Position;
				return mapTitlePosition == MapPosition.LeftBottom ||
					   mapTitlePosition == MapPosition.LeftCenter ||
					   mapTitlePosition == MapPosition.LeftTop ||
					   mapTitlePosition == MapPosition.RightBottom ||
					   mapTitlePosition == MapPosition.RightCenter ||
					   mapTitlePosition == MapPosition.RightTop;
			}
		}

		public MapTitleRenderer(IMapTitle title)
		{
			_title = title ?? throw new ArgumentNullException(nameof(title));
		}

		public SizeF Measure(ITextMetricsProvider tm, IDrawingCanvas canvas, SizeF constraints)
		{
			// Empty or null text measures as zero so it takes no layout space.
			if (string.IsNullOrEmpty(_text))
			{
				return new SizeF(0, 0);
			}

			var textSize = _style.MeasureString(tm, _text);

			var textWidth = textSize.Width;
			var textHeight = textSize.Height;
			// A rotated title is sized by its bounding box: width |w·cos| + |h·sin| and height
			// |w·sin| + |h·cos|, e.g. 100×20 text at 90° becomes 20×100.
			if (Math.Abs(GetTitleAngle(_title.Angle) - 0) > 0.1f)
			{
				var angle = -GetTitleAngle(_title.Angle) * Math.PI / 180;
				var heightAngle = Math.Abs(textWidth * Math.Sin(angle)) + Math.Abs(textHeight * Math.Cos(angle));
				var widthAngle = Math.Abs(textWidth * Math.Cos(angle)) + Math.Abs(textHeight * Math.Sin(angle));

				textHeight = (float)heightAngle;
				textWidth = (float)widthAngle;
			}

			if (_title.IsDocked())
			{
				return _retainAspectRatio ? new SizeF(textWidth, constraints.Height) : new SizeF(constraints.Width, textHeight);
			}

			return new SizeF(textWidth, textHeight);
		}

		public void Render(IMapRenderDevice device, RectangleF bounds)
		{
			var canvas = device.Canvas;

			// The drawing order puts the shadow and backdrop beneath the text and the border on
			// top.
			using (var interactiveScope = device.TrackInteractiveArea(_title, GrapeCity.QuaveRen.Rendering.Components.Map.Map.ResolveElementAction(_title).IsActionEmpty(), bounds))
			{
				canvas.RenderShadow(_style, bounds, _title.ShadowIntensity);
				canvas.RenderBackdrop(_style, bounds);
				// Measurement is deferred and used only on the rotated path; without a metrics
				// provider it yields an empty size.
				RenderText(canvas, bounds, () => device.TextMetricsProvider == null ? SizeF.Empty : _style.MeasureString(device.TextMetricsProvider, _text));
				canvas.RenderBorder(_style, bounds);
			}
		}

		private void RenderText(IDrawingCanvas canvas, RectangleF rect, Func<SizeF> measureText)
		{
			using (var textBrush = canvas.CreateSolidBrush(_style.Color.ToColor()))
			{
				var font = _style.CreateFontInfo();
				var stringFormat = new StringFormatEx
				{
					Alignment = ConvertToStringAlignment(_title.Style.TextAlign),
					LineAlignment = (StringLineAlignmentEx)ConvertToStringLineAlignment(_title.Style.VerticalAlign),
					WrapMode = WrapModeFromString(_style.WrapMode)
				};

				if (Math.Abs(GetTitleAngle(_title.Angle) - 0) > 0.1f)
				{
					try
					{
						// State is pushed before the transform changes and popped in finally, so
						// the rotation never leaks into later drawing even if drawing throws.
						canvas.PushState();

						var bounds = measureText();
						// The matrix is built from the original bounds before rect is shrunk to
						// the measured text size below.
						var matrix = FrameRenderer.CreateTextTransform((float)(-GetTitleAngle(_title.Angle)), stringFormat.Alignment, stringFormat.LineAlignment, new RectangleF(rect.X, rect.Y, rect.Width, rect.Height), bounds, _retainAspectRatio);
						rect.Width = bounds.Width;
						rect.Height = bounds.Height;
						RenderShadow(canvas, font, rect, stringFormat);
						// The rotation is combined with the existing canvas transform rather than
						// replacing it.
						canvas.Transform = matrix * canvas.Transform;
						canvas.DrawString(_text, font, textBrush, rect, stringFormat);
					}
					finally
					{
						canvas.PopState();
					}
				}
				else
				{
					RenderShadow(canvas, font, rect, stringFormat);
					canvas.DrawString(_text, font, textBrush, rect, stringFormat);
				}
			}
		}

		private void RenderShadow(IDrawingCanvas canvas, FontInfo font, RectangleF rect, StringFormatEx stringFormat)
		{
			// A zero or negative offset means no text shadow.
			float dist = _title.TextShadowOffset.ToTwips();
			if (dist <= 0f)
			{
				return;
			}
			// Shadow alpha scales intensity from a percentage to a byte, e.g. 50 gives 127, in
			// black.
			var shadowColor = Color.FromArgb((byte)(_title.ShadowIntensity * 255 / 100), 0, 0, 0);
			using (var shadowBrush = canvas.CreateSolidBrush(shadowColor))
			{
				// rect is a value copy, so offsetting it does not move the caller's text
				// rectangle.
				rect.Offset(dist, dist);
				canvas.DrawString(_text, font, shadowBrush, rect, stringFormat);
			}
		}

		private double GetTitleAngle(double angle)
		{
			// NaN marks an unset angle, which falls back to the angle implied by the title's
			// position.
			return double.IsNaN(angle) ? GetPositionAngle(_title.Position) : angle;
		}

		private static double GetPositionAngle(MapPosition position)
		{
			// Left-side titles read bottom-to-top at 270°, right-side ones at 90°, top and bottom
			// stay horizontal; any other position throws.
			switch (position)
			{
				case MapPosition.TopCenter:
				case MapPosition.TopLeft:
				case MapPosition.TopRight:
				case MapPosition.BottomRight:
				case MapPosition.BottomCenter:
				case MapPosition.BottomLeft:
					return 0;
				case MapPosition.LeftTop:
				case MapPosition.LeftCenter:
				case MapPosition.LeftBottom:
					return 270;
				case MapPosition.RightTop:
				case MapPosition.RightCenter:
				case MapPosition.RightBottom:
					return 90;
				default:
					throw new ArgumentOutOfRangeException(nameof(position));
			}
		}

		private static StringAlignmentEx ConvertToStringAlignment(string textAlignment)
		{
			// Parsing is case-insensitive; Center, General and Justify all map to centered
			// alignment, and an unrecognized name makes Enum.Parse throw.
			var textAlign = (TextAlign)Enum.Parse(typeof(TextAlign), textAlignment, true);
			switch (textAlign)
			{
				case TextAlign.Left:
					return StringAlignmentEx.Near;
				case TextAlign.Right:
					return StringAlignmentEx.Far;
				default:
					return StringAlignmentEx.Center;
			}
		}

		private static StringAlignmentEx ConvertToStringLineAlignment(string verticalAlign)
		{
			// Middle maps to centered line alignment; an unrecognized name makes Enum.Parse throw.
			var lineAlign = (LineAlign)Enum.Parse(typeof(LineAlign), verticalAlign, true);
			switch (lineAlign)
			{
				case LineAlign.Top:
					return StringAlignmentEx.Near;
				case LineAlign.Bottom:
					return StringAlignmentEx.Far;
				default:
					return StringAlignmentEx.Center;
			}
		}

		private enum TextAlign
		{
			Left,
			Center,
			Right,
			General,
			Justify
		}

		private enum LineAlign
		{
			Top,
			Middle,
			Bottom
		}
	}
}
