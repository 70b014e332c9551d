/*
 * Holds the layout and draw loop shared by the bar renderers. PrecalcData works out which X items
 * are visible, the world width of each bar, and the baseline's world Y. Draw then walks the
 * filtered series and asks the subclass's GetPointShape for each non-null point, recording marker
 * positions as it goes. It sorts the collected ShapeData by distance from the observer and draws
 * the farthest first, then passes the MarkerLayer to the draw context.
 */
using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Helpers;
using GrapeCity.QuaveRen.Chart.Markers;

namespace GrapeCity.QuaveRen.Chart.Core.Draw
{
	/// <summary>
	/// Pairs a drawn shape with its series, original item index and marker point, which Comparer
	/// uses for depth sorting.
	/// </summary>
	internal sealed class ShapeData
	{
        public readonly Graphics.Shape Shape;
        public readonly SeriesView SeriesView;
		public readonly int ItemIndex;
		public readonly PointF Center;

		public ShapeData(Graphics.Shape shape, SeriesView seriesView, int itemIndex, PointF center)
		{
			this.Shape		= shape;
			this.SeriesView = seriesView;
			this.ItemIndex  = itemIndex;
			this.Center		= center;
		}

		/// <summary>
		/// Sorts farther centres first by X distance from the observer, then by Y distance.
		/// </summary>
		internal sealed class Comparer : IComparer
		{
			private readonly Vector3d centerPoint;

			public Comparer(Vector3d observerPosition, bool swapXY)
			{
				centerPoint = observerPosition;
				// When the X axis runs vertically, the observer's X and Y are swapped to line up
				// with the bar centre coordinates.
				if (swapXY)
				{
					float temp = centerPoint.X;
					centerPoint.X = centerPoint.Y;
					centerPoint.Y = temp;
				}
			}

			public int Compare(object obj1, object obj2)
			{
				ShapeData shapeData1 = obj1 as ShapeData;
				ShapeData shapeData2 = obj2 as ShapeData;

				// Null or non-ShapeData entries sort to the front.
				if (obj1 == obj2)
					return 0;
				if (shapeData1 == null)
					return -1;
				if (shapeData2 == null)
					return 1;

				// The comparison is reversed (shape2 against shape1), so a larger distance sorts
				// first. For example, with the observer at X 50, centres at 10 and 40 have
				// distances 40 and 10, so the centre at 10 comes first.
				int r = Math.Abs(shapeData2.Center.X - centerPoint.X).CompareTo(Math.Abs(shapeData1.Center.X - centerPoint.X));
				if (r == 0)
					r = Math.Abs(shapeData2.Center.Y - centerPoint.Y).CompareTo(Math.Abs(shapeData1.Center.Y - centerPoint.Y));
				return r;
			}
		}
	}

	internal abstract class BarBase : Renderer, IBarKind
	{
		/// <summary>
		/// _firstDataItem is the first data index drawn and _itemCount is the number of indexes
		/// drawn; marker slots use indexes relative to the first.
		/// </summary>
		protected int _firstDataItem,
			_itemCount;
		protected float _firstItemOffset;
		protected int _seriesCount;
		protected float _barWidth,
			_barGapPercent = 100;
		protected float _worldHoleValue;

		protected BarBase(ChartLayer layer) : base(layer) {}

		public override void Draw(Device device, ref LayerDrawContext layerDrawContext)
		{
			PrecalcData(device);

			// This check also covers PrecalcData returning early, because it tests _seriesCount ==
			// 0 directly.
			if (_itemCount <= 0  ||  Layer.AxisX.Max <= Layer.AxisX.Min  ||  _seriesCount == 0)
			{
				ReleasePrecalcData();
				return;
			}

			ArrayList shapesData = new ArrayList();
			MarkerLayer markerLayer = new MarkerLayer(Layer, layerDrawContext.zPos, layerDrawContext.zScale, false);
			markerLayer.InitMarkerPositions(_seriesCount, _itemCount);

			IEnumerable seriesCollection = GetFilteredSeriesColl();
			int curDataSet = 0;
			foreach (SeriesView seriesView in seriesCollection)
			{
				// The counter advances even for empty series, so the series number keeps matching
				// the position in the filtered collection and the marker layer slots.
				if (seriesView.Series == null || seriesView.Series.Count == 0) { ++curDataSet; continue; }

				// Limits the loop to points this series actually has past the first visible item.
				int pointCnt = Math.Min(seriesView.Series.Count - _firstDataItem, _itemCount);
				for (int itemIndex = 0; itemIndex < pointCnt; itemIndex++)
				{
					int originalItemIndex = _firstDataItem + itemIndex;
					if (seriesView.Series.IsNull(originalItemIndex))
						continue;
					GetPointShape(seriesView, curDataSet, originalItemIndex, out Graphics.Shape shape, out PointF markerPoint, markerLayer);
					markerLayer.PutMarkerPosition(curDataSet, itemIndex, markerPoint);

					if (shape != null)
						shapesData.Add(new ShapeData(shape, seriesView, originalItemIndex, markerPoint));
				}
				++curDataSet;
			}

			bool xyExchanged = (Layer.AxisX.AxisDirection == AxisDirection.Y);
			shapesData.Sort(new ShapeData.Comparer(device.GetObserverPoint(), xyExchanged));

            foreach (ShapeData curData in shapesData)
            {
                // Each shape is drawn inside a RegisteredDrawHelper that carries the series' mouse
                // handler and the original item index.
                using (new GrapeCity.QuaveRen.Chart.Core.CoreUtil.RegisteredDrawHelper(curData.SeriesView.ControlMouseHandler, device, curData.ItemIndex))
                {
                    device.Draw(curData.Shape);
                }
            }
			markerLayer.FillSeriesColl(GetFilteredSeriesColl());

			layerDrawContext.MarkerLayers.Add(markerLayer);

			ReleasePrecalcData();
		}
		/// <summary>
		/// The gap is in percent of one bar width; negative values are clamped to 0.
		/// </summary>
		public float BarGapRatio
		{
			get
			{
				return _barGapPercent;
			}
			set
			{
				_barGapPercent = Math.Max(0, value);
			}
		}

		protected abstract void GetPointShape(
			SeriesView sv, int seriesNo, int pointIndex,
			out Graphics.Shape shape,
			out PointF markerPoint,
			MarkerLayer markerLayer);

		public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
		{
			return stdCreateLegendItems(seriesView, StdLegendMarkers.Bar);
		}

		/// <summary>
		/// Count maps to 1, Value and YValue to 0, and every other index to -1.
		/// </summary>
		public override int SeriesIndex(SeriesIndexes idx)
		{
			int result = -1;
			switch (idx)
			{
				case SeriesIndexes.Count:
					result = 1;
					break;
				case SeriesIndexes.Value:
				case SeriesIndexes.YValue:
					result = 0;
					break;
			}
			return result;
		}

		/// <summary>
		/// NaN means the baseline is derived by getHoleValue.
		/// </summary>
		public double HoleValue = double.NaN;

		protected virtual void PrecalcData(Device device)
		{
			// data organisation
			int dataPoints = 0;
			_seriesCount = 0; //count of visible series

			foreach (SeriesView sv in GetFilteredSeriesColl())
			{
				_seriesCount++;
				dataPoints = Math.Max(dataPoints, sv.Series.Count);
			}

			if (_seriesCount == 0) return;

			// With gap 100 and 2 series, halfGap = 1/(2*(1+2)) = 1/6. AxisX.Min -0.5 then gives
			// ceil(-0.67) = 0, and Max 4.5 gives floor(4.67) = 4, so 4 items are drawn when 10
			// points exist.
			double halfGap = 1.0/(2.0*((_barGapPercent/100.0f) + _seriesCount));

			// precalc some values
			_firstDataItem = (int) Math.Max(0, Math.Ceiling(Layer.AxisX.Min - halfGap));
			_itemCount = Math.Min((int) Math.Floor(Layer.AxisX.Max + halfGap), dataPoints)
				- _firstDataItem;

			if (_itemCount <= 0) return;

			// The world width of one X unit. With width 60, gap 100 and 2 series, each bar is 60/3
			// = 20 wide and the offset is (60-40)/2 = 10, half a gap on each side.
			float entireItemWidth = 2*(Layer.AxisX.ToWorldFromValue(_firstDataItem + 1.0)
				- Layer.AxisX.ToWorldFromValue(_firstDataItem + 0.5));
			_barWidth = (entireItemWidth)/((_barGapPercent/100.0f) + _seriesCount);
			_firstItemOffset = (entireItemWidth - _barWidth*_seriesCount)/2;
			_worldHoleValue = Layer.AxisY.ToWorldFromValue(getHoleValue(HoleValue, Layer.AxisX, Layer.AxisY));
		}

        /// <summary>
        /// An explicit value wins. Under NaN, a positioned X axis supplies its Position; otherwise
        /// the Y minimum is used.
        /// </summary>
        public static double getHoleValue(double propHoleValue, Axis axisX, Axis axisY)
        {
            if (Double.IsNaN(propHoleValue))
            {
                if (!axisX._isAxisPositioned)
                    return axisY.Min;
                else
                    return axisX.Position;
            }
            else
                return propHoleValue;
        }

		protected virtual void ReleasePrecalcData()
		{
		}

		/// <summary>
		/// Places bar seriesNo within its item slot. The base and top world Y are swapped when the
		/// value lies below the baseline, so the height is never negative. The marker sits at the
		/// value end in both cases. Returns false when the height or the bar width is under 4 world
		/// units.
		/// </summary>
		protected virtual bool CalcBarRect(
			SeriesView sv, int seriesNo, int pointIndex,
			ref RectangleF rcBar, ref PointF markerPoint)
		{
			SeriesDataProxy series = sv.Series;

			float holeValue = _worldHoleValue;
			float topValue = Layer.AxisY.ToWorldFromValue(series[pointIndex]);
			bool inverted = holeValue > topValue;
			if (inverted) { float temp = holeValue; holeValue = topValue; topValue = temp; }

			float leftBarPos, dummy;
			Layer.AxisX.GetPointBounds(pointIndex, out leftBarPos, out dummy);
			rcBar = new RectangleF(leftBarPos + _barWidth*seriesNo + _firstItemOffset,
				holeValue, _barWidth, topValue - holeValue);
			
			// clip bar vertically by axis X
			float delta;
			// Clips the bar to the X axis range. For example, left 5 with WorldX1 8 moves X to 8
			// and shrinks a width of 20 to 17; a width never goes below 0.
			delta = Layer.AxisX.WorldX1 - rcBar.Left;
			if (delta > 0)
			{
				rcBar.X += delta;
				rcBar.Width = Math.Max(0, rcBar.Width - delta);
			}
			delta = rcBar.Right - Layer.AxisX.WorldX2;
			if (delta > 0)
			{
				rcBar.Width = Math.Max(0, rcBar.Width - delta);
			}

			markerPoint = new PointF(rcBar.X + rcBar.Width/2, inverted ? rcBar.Top : rcBar.Bottom);

			return !(Math.Abs(rcBar.Height) < 4 || _barWidth < 4);
		}
	}
}
