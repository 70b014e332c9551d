/*
 * Builds a Kagi chart as a chain of polylines, one per run in a single direction, and draws them
 * together on a plane pushed to the middle of the layer depth. Each new value adds a horizontal
 * step at the previous level and a vertical step to the new level; when a value goes past the
 * range of the previous two values, the current polyline ends at the crossed level and a new one
 * starts there in the new direction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	/// <summary>
	/// Renders a Kagi chart.
	/// </summary>
	internal class Kagi : PriceChangeFinacialBase
	{
		protected Kagi(bool sortShapes) : base(sortShapes)
		{
		}

		public Kagi() : this(false)
		{
		}

		protected override void drawSeriesView(DrawingDevice device, SeriesView seriesView, int seriesNo)
		{
			Vector3d origin = device.LastPlaneOrigin;
			origin.Z += Layer._zDepth*Layer._zScaleFactor/2;
			device.SetPlane(origin, device.LastPlaneOx, device.LastPlaneOy);	

			ISeriesDataProvider data = seriesView.Series;
			ArrayList shapeList = new ArrayList();
			List<PointF> tempPnts = new List<PointF>();

			// Values 0 and 1 are read before the loop, so the series needs at least two points.
			double prevVal = data[0];
			// The first point sits at the first data item's X and is stored as marker 0.
			PointF pnt = new PointF(Layer.AxisX.ToWorldFromValue(firstDataItem), Layer.AxisY.ToWorldFromValue(prevVal));
			tempPnts.Add(pnt);
			putMarkerPosition(seriesNo, 0, pnt);
			float prevtPnt = (float)prevVal;
			float currPnt = (float)data[1];
			Direction d = Math.Sign(currPnt - prevVal) >= 0 ? Direction.Uptrend : Direction.Downtrend;
			float min = Math.Min(prevtPnt, currPnt);
			float max = Math.Max(prevtPnt, currPnt);
			for (int i = 1; i < data.Count; i++)
			{
				float currNo = (float)data[i];

				var currX = Layer.AxisX.ToWorldFromValue(firstDataItem + i);

				tempPnts.Add(new PointF(currX, Layer.AxisY.ToWorldFromValue(prevtPnt)));

				// Example with values 10, 15, 12, 20: at 20 the range of 15 and 12 is broken
				// upward, so the first polyline closes at level 15 and a new uptrend one runs from
				// 15 to 20.
				if (currNo > max || currNo < min)
				{
					PointF p;
					Direction newD;
					if (currNo > max)
					{
						p = new PointF(currX, Layer.AxisY.ToWorldFromValue(max));
						newD = Direction.Uptrend;
					}
					else
					{
						p = new PointF(currX, Layer.AxisY.ToWorldFromValue(min));
						newD = Direction.Downtrend;
					}

					tempPnts.Add(p);
					Shape shape = CreateKagiShape(tempPnts.ToArray(), d, seriesView);
					shapeList.Add(shape);
					tempPnts.Clear();
					tempPnts.Add(p);

					d = newD;
				}

				pnt = new PointF(currX, Layer.AxisY.ToWorldFromValue(currNo));
				tempPnts.Add(pnt);
				putMarkerPosition(seriesNo, i, pnt);

				// The next break test uses only the range of this value and the previous one.
				min = Math.Min(prevtPnt, currNo);
				max = Math.Max(prevtPnt, currNo);
				prevtPnt = currNo;
			}

			if (tempPnts != null)
			{
				// The last open run is emitted with the latest direction.
				shapeList.Add(CreateKagiShape(tempPnts.ToArray(), d, seriesView));
			}
			
			SortShapes(shapeList, device);
			device.Draw(shapeList);
		}

		protected virtual Shape CreateKagiShape(PointF[] points, Direction direction, SeriesView sv)
		{
			SeriesStyleKagi sty = sv.Style as SeriesStyleKagi;

			// A missing swing line falls back to blue for downtrends and coral for uptrends.
			Line lineStyle = direction == Direction.Downtrend ? sty.DownswingLine : sty.UpswingLine;
			if(lineStyle == null)
			{
				lineStyle = direction == Direction.Downtrend ? new Line(Color.Blue) : new Line(Color.Coral);
			}

			return new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Polyline(lineStyle, points);
		}
	}
}
