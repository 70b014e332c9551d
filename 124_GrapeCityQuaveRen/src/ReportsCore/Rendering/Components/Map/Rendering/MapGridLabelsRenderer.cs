/*
 * Places and draws the labels of one set of map grid lines, meridians or parallels. Labels sit
 * along a single line of the other kind and never overlap labels of the other set or earlier
 * labels of this set. Render picks that crossing coordinate once per call, using LabelPosition and
 * a numeric search through the map transform. It anchors each line that has no anchor yet, skips
 * colliding labels and adds each drawn label's rectangle to the clipping path. Anchors and
 * rectangles are stored on the GridLine objects, so a later call reuses them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering.Tools;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Rendering.Components.Map;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map.Rendering
{
	internal class MapGridLabelsRenderer
	{
		private readonly RectangleF _mapViewRect;
		private readonly IMapTransform _transforms;

		public MapGridLabelsRenderer(RectangleF mapViewRect, IMapTransform transforms)
		{
			_mapViewRect = mapViewRect;
			_transforms = transforms;
		}

		public PointF Transform(PointF point)
		{
			return _transforms.Transform(new[] { point }).First();
		}

		public void Render(IDrawingCanvas canvas, IList<MapViewportRenderer.GridLine> lines,
			IMapGridLines gridLines, bool isMeridians,
			IEnumerable<MapViewportRenderer.GridLine> intersectionLines, RectangleF gridBounds,
			PathEx clippingPath)
		{
			if (canvas == null)
				throw new ArgumentNullException(nameof(canvas));

			if (lines == null)
				throw new ArgumentNullException(nameof(lines));

			if (gridLines == null)
				throw new ArgumentNullException(nameof(gridLines));

			if (clippingPath == null)
				throw new ArgumentNullException(nameof(clippingPath));

			if (!lines.Any())
				return;

			var position = gridLines.LabelPosition;
			var font = gridLines.Style.CreateFontInfo();
			using var brush = canvas.CreateSolidBrush(gridLines.Style.Color.ToColor());
			// Labels already placed for the other set of lines, if any, count as obstacles.
			var intersections = intersectionLines?.ToArray() ?? new MapViewportRenderer.GridLine[] { };
			var maxWidth = lines.Max(l => l.LabelSize.Width);
			var maxHeight = lines.Max(l => l.LabelSize.Height);
			// The target band is the grid bounds shrunk by half the largest label on each side.
			// Bounds 1000 wide with 80-wide labels give Left + 40 and width 920.
			var transformedBounds = new RectangleF(gridBounds.Left + maxWidth / 2, gridBounds.Top + maxHeight / 2, gridBounds.Width - maxWidth, gridBounds.Height - maxHeight);
			// For meridians this finds the latitude whose transformed Y is nearest the target,
			// trying both edge longitudes; for parallels, the longitude whose transformed X is
			// nearest. Center on a band with top 40 and height 920 aims at 40 + 0.5 * 920 = 500.
			var axisCrossing = isMeridians
				? FindNearestParallel(transformedBounds.Top + transformedBounds.Height * GetPositionRate(position), _mapViewRect.Top, _mapViewRect.Bottom, new[] { _mapViewRect.Left, _mapViewRect.Right })
				: FindNearestMeridian(transformedBounds.Left + transformedBounds.Width * GetPositionRate(position));
			for (var i = 0; i < lines.Count; i++)
			{
				var line = lines[i];
				// An anchor is computed only when missing; an existing anchor is kept.
				if (line.LabelAnchor == null)
				{
					var point = isMeridians ? new PointF((float)line.Position, axisCrossing) : new PointF(axisCrossing, (float)line.Position);
					var transformedPoint = Transform(point);
					// Meridian labels are centred horizontally on their own width and vertically
					// on the largest height, so they share one row. Parallel labels are centred
					// the other way round, so they share one column.
					var dx = (isMeridians ? line.LabelSize.Width : maxWidth) / 2;
					var dy = (isMeridians ? maxHeight : line.LabelSize.Height) / 2;
					line.LabelAnchor = new PointF(transformedPoint.X - dx, transformedPoint.Y - dy);
				}

				var rect = new RectangleF(line.LabelAnchor.Value.X, line.LabelAnchor.Value.Y, line.LabelSize.Width, line.LabelSize.Height);

				// Labels are pushed inside the grid's top edge (meridians) or left edge
				// (parallels) only.
				if (isMeridians)
				{
					rect.Y = Math.Max(rect.Y, gridBounds.Y);
				}
				else
				{
					rect.X = Math.Max(rect.X, gridBounds.X);
				}

				// A label that hits any earlier label of either set is not drawn, and its
				// LabelRect is left unchanged.
				if (Intersects(rect, intersections.Select(x => x.LabelRect).Concat(lines.Take(i).Select(x => x.LabelRect)).Where(x => !x.IsEmpty)))
					continue;

				line.LabelRect = rect;
				var format = new StringFormatEx
				{
					Alignment = StringAlignmentEx.Center,
					LineAlignment = StringLineAlignmentEx.Center
				};
				canvas.DrawString(line.Label, font, brush, line.LabelRect, format);
				clippingPath.AddRectangle(line.LabelRect);
			}
		}

		/// <summary>
		/// For each candidate longitude, Numerical.Min searches the range for the latitude whose
		/// transformed Y is closest to targetTwips. The closest result over all longitudes wins;
		/// the view's top is the fallback.
		/// </summary>
		private float FindNearestParallel(float targetTwips, float rangeStart, float rangeEnd, float[] longitudes)
		{
			var result = _mapViewRect.Top;
			var resultDiff = float.MaxValue;
			foreach (var longitude in longitudes)
			{
				var extremum = Numerical.Min(rangeStart, rangeEnd,
					f => Math.Abs(Transform(new PointF(longitude, f)).Y - targetTwips), 1);
				if (extremum.Y >= resultDiff)
					continue;
				resultDiff = extremum.Y;
				result = extremum.X;
			}
			return result;
		}

		/// <summary>
		/// Samples 101 longitudes from the left edge to the right edge, one hundredth of the width
		/// apart. For each, the transformed X comes from the first extremum found along latitude,
		/// or from the latitude nearest the vertical middle if none is found. The longitude whose X
		/// is closest to targetTwips wins.
		/// </summary>
		private float FindNearestMeridian(float targetTwips)
		{
			var result = _mapViewRect.Left;
			var resultDiff = float.MaxValue;
			var step = (_mapViewRect.Right - _mapViewRect.Left) / 100;
			const int maxIter = 100;

			for (var i = 0; i <= maxIter; i++)
			{
				// Clamped so the last sample never passes the right edge.
				var longitude = Math.Min(_mapViewRect.Left + step * i, _mapViewRect.Right);
				var nearestParallels = Numerical.Extremums(_mapViewRect.Top, _mapViewRect.Bottom,
					latitude => Transform(new PointF(longitude, latitude)).X, 10, 1).ToArray();

				float value;
				if (nearestParallels.Length > 0)
				{
					value = nearestParallels[0].Y;
				}
				else
				{
					var nearestParallel = FindNearestParallel(_mapViewRect.Top + _mapViewRect.Height / 2,
						_mapViewRect.Top, _mapViewRect.Bottom, new[] { longitude });
					value = Transform(new PointF(longitude, nearestParallel)).X;
				}

				var diff = Math.Abs(value - targetTwips);
				if (diff >= resultDiff)
					continue;
				resultDiff = diff;
				result = longitude;
			}

			return result;
		}

		private static bool Intersects(RectangleF rectangle, IEnumerable<RectangleF> rectangles)
		{
			// Rectangles sharing only an edge give a zero-size intersection, which IsEmpty treats
			// as empty, so they do not collide.
			return rectangles.Any(rect => !RectangleF.Intersect(rect, rectangle).IsEmpty);
		}

		/// <summary>
		/// Returns the fraction of the band: 0.25, 0.5, 0.75 or 1, and 0 for any other position.
		/// </summary>
		private static float GetPositionRate(MapLabelPositionType position)
		{
			switch (position)
			{
				case MapLabelPositionType.OneQuarter:
					return .25f;
				case MapLabelPositionType.Center:
					return .5f;
				case MapLabelPositionType.ThreeQuarters:
					return .75f;
				case MapLabelPositionType.Far:
					return 1;
				default:
					return 0;
			}
		}
	}
}
