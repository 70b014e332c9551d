/*
 * Base for price-change charts such as Kagi that draw one series as a whole path. drawLayer picks
 * the first filtered series, prepares marker positions, lets the subclass draw the series, and
 * then draws markers. SortShapes optionally orders the subclass's shapes far to near along X,
 * using their centres.
 */
using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	internal abstract class PriceChangeFinacialBase : CategoryBasedRenderer
	{
		protected override sealed void drawLayer(DrawingDevice device, ChartLayer chartLayer)
		{
			SeriesView seriesView = null;
			// Only the first series is used.
			foreach (SeriesView view in GetFilteredSeriesColl())
			{
				seriesView = view;
				break; //we need the first series only
			}

			if (seriesView == null)
				return;

			// Series with fewer than two points draw nothing.
			if (seriesView.Series.Count >= 2)
			{
				initMarkerPositions(seriesCount, itemCount);
				drawSeriesView(device, seriesView, 0);
				drawLayerMarkers(device, chartLayer);
			}
		}
		public override int SeriesIndex(SeriesIndexes idx) {
			int result = -1;
			switch (idx) {
				case SeriesIndexes.Count:
					result = 1;
					break;
				case SeriesIndexes.Value:
				case SeriesIndexes.YValue:
					result = 0;
					break;
				case SeriesIndexes.DataPointIndex:
					result = 1;
					break;
			}
			return result;
		}

		protected PriceChangeFinacialBase(bool performShapeSort) {
			this._performShapeSort = performShapeSort;
		}

		protected abstract void drawSeriesView(DrawingDevice device, SeriesView seriesView, int seriesNo);

		protected void SortShapes(ArrayList shapes, DrawingDevice device) {
			if (_performShapeSort)
				shapes.Sort(new Comparer(device));
		}

		private readonly bool _performShapeSort;

		internal sealed class Comparer : IComparer {
			private Vector3d observer;

			public Comparer(DrawingDevice device) {
				observer = device.GetObserverPoint();
			}

			/// <summary>
			/// The shape farther from the observer sorts first, so distant shapes are drawn before
			/// near ones. Elements that do not implement ICenter throw InvalidCastException.
			/// </summary>
			public int Compare(object x, object y) {
				if (ReferenceEquals(x, y))
					return 0;
				ICenter x1 = (ICenter)x;
				ICenter y1 = (ICenter)y;
				double deltaX1 = Math.Abs(observer.X - x1.Center.X);
				double deltaX2 = Math.Abs(observer.X - y1.Center.X);
				return Math.Sign(deltaX2 - deltaX1);
			}
		}

		internal interface ICenter
		{
			PointF Center { get; }
		}

		[SmartAssembly.Attributes.DoNotObfuscateType]
		internal enum Direction {Uptrend = 1, Downtrend = 2}
	}
}
