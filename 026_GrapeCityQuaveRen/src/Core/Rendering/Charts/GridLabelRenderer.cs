using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Rendering.Tools;
using GridLine = GrapeCity.QuaveRen.Core.Rendering.Charts.MapRenderer2.GridLine;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Places and draws the labels of one set of map grid lines (written from MapRenderer2.RenderGrid,
	/// its one caller; the placement is that of 083's MapGridLabelsRenderer). Each label sits on its line
	/// where that line crosses the grid line of the other kind nearest to the label position's share of
	/// the grid bounds; a label that would overlap a label already placed (of either kind) is skipped.
	/// Placed labels are added to the clip path, so the grid lines drawn after do not cross them.
	/// </summary>
	internal sealed class GridLabelRenderer
	{
		private readonly RectangleF mapViewRect;

		private readonly CoordinateTransform transform;

		public GridLabelRenderer(RectangleF mapViewRect, CoordinateTransform transform)
		{
			this.mapViewRect = mapViewRect;
			this.transform = transform;
		}

		public void Render(IDrawingCanvas canvas, IList <GridLine> lines, IMapGridLines gridLines, bool isMeridians,
			IEnumerable <GridLine> intersectionLines, RectangleF gridBounds, PathEx clip)
		{
			if (canvas == null) throw new ArgumentNullException(nameof(canvas));
			if (lines == null) throw new ArgumentNullException(nameof(lines));
			if (gridLines == null) throw new ArgumentNullException(nameof(gridLines));
			if (lines.Count == 0) return;

			GridLine[] others = intersectionLines != null ? intersectionLines.ToArray() : new GridLine[0];
			float maxLabelWidth = lines.Max(l => l.LabelSize.Width);
			float maxLabelHeight = lines.Max(l => l.LabelSize.Height);

			// Bounds shrunk by half a label, so labels near the border stay inside the grid.
			RectangleF validBounds = new RectangleF(gridBounds.Left + maxLabelWidth / 2, gridBounds.Top + maxLabelHeight / 2,
				gridBounds.Width - maxLabelWidth, gridBounds.Height - maxLabelHeight);
			float rate = GetPositionRate(gridLines.LabelPosition);
			float lineCoordinate = isMeridians
				? FindNearestParallel(validBounds.Top + validBounds.Height * rate)
				: FindNearestMeridian(validBounds.Left + validBounds.Width * rate);

			IStyle style = gridLines.Style;
			IStyleExtended extendedStyle = style as IStyleExtended;
			FontInfo font = extendedStyle != null
				? extendedStyle.FontInfo
				: new FontInfo(style.FontFamily, style.FontSize.ToPoints(), style.FontStyle, style.FontWeight, style.TextDecoration);
			StringFormatEx format = new StringFormatEx();
			format.Alignment = StringAlignmentEx.Center;
			format.LineAlignment = StringLineAlignmentEx.Center;

			using (BrushEx brush = canvas.CreateSolidBrush(style.Color.ToColor()))
			{
				for (int i = 0; i < lines.Count; i++)
				{
					GridLine line = lines[i];
					if (!line.LabelAnchor.HasValue)
					{
						PointF position = isMeridians
							? new PointF((float)line.Position, lineCoordinate)
							: new PointF(lineCoordinate, (float)line.Position);
						PointF at = Transform(position);
						float width = isMeridians ? line.LabelSize.Width : maxLabelWidth;
						float height = isMeridians ? maxLabelHeight : line.LabelSize.Height;
						line.LabelAnchor = new PointF(at.X - width / 2, at.Y - height / 2);
					}

					RectangleF labelRect = new RectangleF(line.LabelAnchor.Value, line.LabelSize);
					if (isMeridians)
						labelRect.Y = Math.Max(labelRect.Y, gridBounds.Y);
					else
						labelRect.X = Math.Max(labelRect.X, gridBounds.X);

					bool overlaps = others.Select(x => x.LabelRect).Concat(lines.Take(i).Select(x => x.LabelRect))
						.Any(r => !r.IsEmpty && r.IntersectsWith(labelRect));
					if (overlaps)
						continue;

					line.LabelRect = labelRect;
					canvas.DrawString(line.Label, font, brush, labelRect, format);
					clip.AddRectangle(labelRect);
				}
			}
		}

		private PointF Transform(PointF point)
		{
			return transform.Transform(new[] { point }).First();
		}

		/// <summary>
		/// The latitude (over the map view, at its left and right edges) whose output Y is nearest target.
		/// </summary>
		private float FindNearestParallel(float target)
		{
			float best = mapViewRect.Top;
			float minDiff = float.MaxValue;
			foreach (float longitude in new[] { mapViewRect.Left, mapViewRect.Right })
			{
				for (int k = 0; k <= Steps; k++)
				{
					float latitude = mapViewRect.Top + mapViewRect.Height * k / Steps;
					float diff = Math.Abs(Transform(new PointF(longitude, latitude)).Y - target);
					if (diff < minDiff)
					{
						minDiff = diff;
						best = latitude;
					}
				}
			}

			return best;
		}

		/// <summary>
		/// The longitude (over the map view) whose leftmost output X is nearest target.
		/// </summary>
		private float FindNearestMeridian(float target)
		{
			float best = mapViewRect.Left;
			float minDiff = float.MaxValue;
			for (int l = 0; l <= Steps; l++)
			{
				float longitude = Math.Min(mapViewRect.Left + mapViewRect.Width * l / Steps, mapViewRect.Right);
				float minX = float.MaxValue;
				for (int k = 0; k <= Steps; k++)
				{
					minX = Math.Min(minX, Transform(new PointF(longitude, mapViewRect.Top + mapViewRect.Height * k / Steps)).X);
				}

				float diff = Math.Abs(minX - target);
				if (diff < minDiff)
				{
					minDiff = diff;
					best = longitude;
				}
			}

			return best;
		}

		private const int Steps = 100;

		private static float GetPositionRate(MapLabelPositionType position)
		{
			switch (position)
			{
				case MapLabelPositionType.OneQuarter: return 0.25f;
				case MapLabelPositionType.Center: return 0.5f;
				case MapLabelPositionType.ThreeQuarters: return 0.75f;
				case MapLabelPositionType.Far: return 1f;
				default: return 0f;
			}
		}
	}
}
