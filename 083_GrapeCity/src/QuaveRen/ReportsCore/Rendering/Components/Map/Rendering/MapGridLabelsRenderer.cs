/*
 * Draws the text labels of map grid lines onto a canvas, skipping any label whose rectangle would
 * overlap a label already placed. Render picks one map coordinate that all labels sit on: a
 * meridian for parallel labels, or a parallel for meridian labels. That coordinate is found by
 * searching the map view rectangle until its transformed position lands at the fraction of the
 * grid bounds that the label position asks for. Each line's anchor is computed once and stored on
 * the line. The canvas clip is then narrowed to the grid bounds plus the drawn label rectangles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Tools;
using GrapeCity.QuaveRen.Rendering.Components.Map;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map.Rendering
{
	internal class MapGridLabelsRenderer
	{
		private readonly RectangleFEx _mapViewRect;
		private readonly IMapTransform _transforms;

		public MapGridLabelsRenderer(RectangleFEx mapViewRect, IMapTransform transforms)
		{
			_mapViewRect = mapViewRect;
			_transforms = transforms;
		}

		/// <summary>
		/// Wraps the point in a one-element array for the bulk transform; the searches below call
		/// this many times per render.
		/// </summary>
		public PointFEx Transform(PointFEx point)
		{
			return _transforms.Transform(new[] { point }).First();
		}

		public void Render(IDrawingCanvas canvas, IList<MapViewportRenderer.GridLine> lines, IMapGridLines gridLines, bool isMeridians, IEnumerable<MapViewportRenderer.GridLine> intersectionLines, RectangleFEx gridBounds)
		{
			if (canvas == null) throw new ArgumentNullException(nameof(canvas));
			if (lines == null) throw new ArgumentNullException(nameof(lines));
			if (gridLines == null) throw new ArgumentNullException(nameof(gridLines));

			// An empty list returns before any font, brush or clip is created, so the canvas clip
			// stays unchanged.
			if (!lines.Any()) return;

			var labelPositioning = gridLines.LabelPosition;

			using (var font = canvas.CreateFont(gridLines.Style))
			using (var brush = canvas.CreateSolidBrush(gridLines.Style.Color.ToColor()))
			using (var clipMut = canvas.CreatePath())
			{
				var intersectionLinesArray = intersectionLines != null
					? intersectionLines.ToArray()
					: new MapViewportRenderer.GridLine[] { };

				clipMut.AddRectangle(gridBounds);

				// Shrinking by half the largest label on each side keeps centered labels inside
				// the grid; e.g. width 1000 and max label width 100 give a valid range of Left+50
				// to Left+950, so Middle targets Left+500.
				var maxLabelWidth = lines.Max(l => l.LabelSize.Width);
				var maxLabelHeight = lines.Max(l => l.LabelSize.Height);

				// decrease bounds to guarantee positions near the grid border
				var validBounds = new RectangleFEx(
					gridBounds.Left + maxLabelWidth / 2,
					gridBounds.Top + maxLabelHeight / 2,
					gridBounds.Width - maxLabelWidth,
					gridBounds.Height - maxLabelHeight);

				var lineCoordinate = 
					!isMeridians
					? FindNearestMeridian(validBounds.Left + validBounds.Width * GetPositionRate(labelPositioning))
					: FindNearestParallel(validBounds.Top + validBounds.Height * GetPositionRate(labelPositioning), _mapViewRect.Top, _mapViewRect.Bottom, new[] { _mapViewRect.Left, _mapViewRect.Right });

				for (var i = 0; i < lines.Count; i++)
				{
					var line = lines[i];

					// calculate rectangle
					if (!line.LabelAnchor.HasValue)
					{
						var position = isMeridians ? new PointFEx((float)line.Position, lineCoordinate) : new PointFEx(lineCoordinate, (float)line.Position);
						var twipsPosition = Transform(position);
						// Meridian labels share the largest height and parallel labels the largest
						// width, so each row or column of labels lines up.
						var margin = isMeridians ? line.LabelSize.Width : maxLabelWidth;
						var height = isMeridians ? maxLabelHeight : line.LabelSize.Height;

						var labelAnchor = new PointFEx(twipsPosition.X - margin / 2, twipsPosition.Y - height / 2);
						line.LabelAnchor = labelAnchor;
					}

					var labelRect = new RectangleFEx(
						line.LabelAnchor.Value.X,
						line.LabelAnchor.Value.Y,
						line.LabelSize.Width,
						line.LabelSize.Height);

					// Only the top or left edge is clamped to the grid; the opposite edge can
					// still extend past it.
					if (isMeridians)
						labelRect.Y = Math.Max(labelRect.Y, gridBounds.Y);
					else
						labelRect.X = Math.Max(labelRect.X, gridBounds.X);

					// Obstacles are the other line set's labels and the stored rectangles of
					// earlier lines in this list; empty rectangles are ignored.
					var obstacles = intersectionLinesArray.Select(x => x.LabelRect)
						.Concat(lines.Take(i).Select(x => x.LabelRect))
						.Where(x => !x.IsEmpty);

					if (!Intersects(labelRect, obstacles))
					{
						line.LabelRect = labelRect;

						using (var parameters = new System.Drawing.StringFormat())
						{
							parameters.Alignment = System.Drawing.StringAlignment.Center;
							parameters.LineAlignment = System.Drawing.StringAlignment.Center;

							using (var sf = canvas.CreateStringFormat(parameters))
							{
								canvas.DrawString(line.Label, font, brush, line.LabelRect, sf);
							}
						}

						// Adding the drawn label to the clip path keeps it visible after the final
						// IntersectClip.
						clipMut.AddRectangle(line.LabelRect);
					}
				}

				canvas.IntersectClip(clipMut);
			}
		}

		/// <summary>
		/// For each candidate longitude, Numerical.Min is asked for the second coordinate, within
		/// the range, whose transformed Y is closest to the target. The result with the smallest
		/// distance wins, and the Top of the view is the fallback.
		/// </summary>
		private float FindNearestParallel(float targetTwips, float rangeStart, float rangeEnd, float[] longitudes)
		{
			var longitude = _mapViewRect.Top;
			var minDiff = float.MaxValue;
			foreach (var l in longitudes)
			{
				var latitude = Numerical.Min(rangeStart, rangeEnd, f => Math.Abs(Transform(new PointFEx(l, f)).Y - targetTwips), 1f);
				if (latitude.Y < minDiff)
				{
					minDiff = latitude.Y;
					longitude = latitude.X;
				}
			}

			return longitude;
		}

		private float FindNearestMeridian(float targetTwips)
		{
			var longitude = _mapViewRect.Left;
			var minDiff = float.MaxValue;
			// Samples 101 longitudes in 1% steps; Math.Min stops float rounding from going past
			// Right.
			var step = (_mapViewRect.Right - _mapViewRect.Left) / 100;
			for (var l = 0; l <= 100f; l++)
			{
				var l1 = l;
				var mapLongitude = Math.Min(_mapViewRect.Left + step * l1, _mapViewRect.Right);

				// The first extremum of transformed X along this longitude is taken as its screen
				// X. Without one, the X at the parallel nearest the view's vertical middle is used
				// instead.
				var points = Numerical.Extremums(_mapViewRect.Top, _mapViewRect.Bottom, f => Transform(new PointFEx(mapLongitude, f)).X, 10, 1f).ToArray();

				float minX;
				if (points.Length > 0)
					minX = points[0].Y;
				else
				{
					var nearestParallelLatitude = FindNearestParallel(_mapViewRect.Top + _mapViewRect.Height / 2, _mapViewRect.Top, _mapViewRect.Bottom, new[] { mapLongitude });
					minX = Transform(new PointFEx(mapLongitude, nearestParallelLatitude)).X;
				}
					
				var diff = Math.Abs(minX - targetTwips);
				if (diff < minDiff)
				{
					minDiff = diff;
					longitude = mapLongitude;
				}
			}

			return longitude;
		}

		private static bool Intersects(RectangleFEx rectangle, IEnumerable<RectangleFEx> rectangles)
		{
			return rectangles.Any(rect => !RectangleFEx.Intersect(rect, rectangle).IsEmpty);
		}

		/// <summary>
		/// Any value not listed gives 0, which places the target at the left or top of the valid
		/// bounds.
		/// </summary>
		private static float GetPositionRate(MapLabelPositionType position)
		{
			switch (position)
			{
				case MapLabelPositionType.Start:
					return 0.25f;
				case MapLabelPositionType.Middle:
					return 0.5f;
				case MapLabelPositionType.End:
					return 0.75f;
				case MapLabelPositionType.LastLevel:
					return 1f;
			}

			return 0f;
		}
	}
}
