/*
 * Draws a Kagi chart from one series as a stepped line that runs horizontally to each new point
 * and then vertically to its value. The line is split into separate polylines whenever the price
 * breaks out of the range set by the previous and current values. Each piece is styled by its
 * direction, up or down, through the virtual CreateKagiShape. Kagi3D overrides that method to
 * build 3D ribbons that know their centre, so the base class can sort them far to near before
 * drawing.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using Line = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Line;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	internal class Kagi : PriceChangeFinacialBase
	{
		protected Kagi(bool sortShapes)
			: base(sortShapes)
		{
		}

		public Kagi()
			: this(false)
		{
		}


		protected override void drawSeriesView(DrawingDevice device, SeriesView seriesView, int seriesNo)
		{
			//Adjust new plane origin to Z center layer;
			var planeOrigin = device.LastPlaneOrigin;
			// Moves the drawing plane to the middle of the layer's scaled Z depth.
			planeOrigin.Z += Layer._zDepth * Layer._zScaleFactor / 2f;
			device.SetPlane(planeOrigin, device.LastPlaneOx, device.LastPlaneOy);
			
			ISeriesDataProvider data = seriesView.Series;
			var allShapes = new ArrayList();

			List<PointF> cachePath = new List<PointF>();

			double value1 = data[0];
			var originalPoint = new PointF(Layer.AxisX.ToWorldFromValue(firstDataItem), Layer.AxisY.ToWorldFromValue(value1));
			cachePath.Add(originalPoint);
			// At least two values are needed, because data[1] is read before the loop.
			putMarkerPosition(seriesNo, 0, originalPoint);
			float value1CacheValue = (float)value1;
			float value2 = (float)data[1];
			// A flat start counts as an uptrend.
			Direction directionCache = (Direction)(Math.Sign(value2 - value1) >= 0 ? Direction.Uptrend : Direction.Downtrend);
			float min = Math.Min(value1CacheValue, value2);
			float max = Math.Max(value1CacheValue, value2);
			for (int i = 1; i < data.Count; i++)
			{
				value2 = (float)data[i];
				float xCoord = Layer.AxisX.ToWorldFromValue(firstDataItem + i);
				// Adds a horizontal step at the previous value out to the current X.
				cachePath.Add(new PointF(xCoord, Layer.AxisY.ToWorldFromValue(value1CacheValue)));
				// Breakout example with values 10, 12, 15: after i = 1 the range is 10..12, so at
				// i = 2 the value 15 exceeds 12. The current piece ends at level 12 in its old
				// direction, and a new uptrend piece starts there.
				if (value2 > max || value2 < min)
				{
					PointF point1;
					Direction directionUpd;
					if (value2 > max)
					{
						point1 = new PointF(xCoord, Layer.AxisY.ToWorldFromValue(max));
						directionUpd = Direction.Uptrend;
					}
					else
					{
						point1 = new PointF(xCoord, Layer.AxisY.ToWorldFromValue(min));
						directionUpd = Direction.Downtrend;
					}
					cachePath.Add(point1);
					allShapes.Add(CreateKagiShape(cachePath.ToArray(), directionCache, seriesView));
					cachePath.Clear();
					cachePath.Add(point1);
					directionCache = directionUpd;
				}
				PointF point2 = new PointF(xCoord, Layer.AxisY.ToWorldFromValue(value2));
				cachePath.Add(point2);
				putMarkerPosition(seriesNo, i, point2);
				// The range covers only the previous and current values, not the whole swing.
				min = Math.Min(value1CacheValue, value2);
				max = Math.Max(value1CacheValue, value2);
				value1CacheValue = value2;
			}
			if (cachePath != null)
				allShapes.Add(CreateKagiShape(cachePath.ToArray(), directionCache, seriesView));
			SortShapes(allShapes, device);
			device.Draw(allShapes);
		}


		protected virtual Shape CreateKagiShape(PointF[] points, Direction direction, SeriesView sv)
		{
			var s = sv.Style as SeriesStyleKagi;
			// Missing style lines default to blue for a downtrend and coral for an uptrend.
			Line line = direction == Direction.Downtrend ? s.DownswingLine : s.UpswingLine;
			if (line == null)
				line = direction == Direction.Downtrend ? new Line(Color.Blue) : new Line(Color.Coral);
			return new Polyline(line, points);
		}
	}

	internal sealed class Kagi3D : Kagi {
		public Kagi3D()
			: base(true)
		{
		}

		protected override Shape CreateKagiShape(PointF[] points, Direction direction, SeriesView sv)
		{
			var s = sv.Style as SeriesStyleKagi3D;
			Line line = direction == Direction.Downtrend ? s.DownswingLine : s.UpswingLine;
			Backdrop backdrop = direction == Direction.Downtrend ? s.BoxDownswingBackdrop : s.BoxUpswingBackdrop;
			if (line == null)
				line = direction == Direction.Downtrend ? new Line(Color.Blue) : new Line(Color.Coral);
			if (backdrop == null)
				backdrop = direction == Direction.Downtrend ? new Backdrop(Color.Blue) : new Backdrop(Color.Coral);
			// Ribbon width is capped at the layer's scaled depth.
			return new KagiLine3D(line, backdrop, Math.Min(Layer._zDepth * Layer._zScaleFactor, s.Width), points);
		}

		private class KagiLine3D : Shape , ICenter
		{
			private Shape shape;
			private PointF center;

			public PointF Center { get { return center; } }

			public KagiLine3D(Line lineStyle, Backdrop fillStyle, float width, PointF[] points)
			{
				RectangleF bounds = GraphicUtils.GetPolygonBounds(points);
				shape = new Graphics.Shapes.Line3D(lineStyle, fillStyle, width, 0, points);
				// Stores the centre of the points' bounding box, which the sorting comparer reads.
				center = new PointF(bounds.X + bounds.Width/2, bounds.Y + bounds.Height/2);
			}

			protected override void DrawInternal(DrawingDevice device)
			{
				device.Draw(shape);
			}
		}
	}
}
