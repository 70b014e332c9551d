/*
 * Axis for category data where each tick value is a point index. Labels come from the label
 * provider, or default to the one-based index when it gives none. Each point owns a cell as wide
 * as the axis scale factor, centred on its world position. Prepare clears the cached cell width so
 * the next read takes the current scale factor.
 */
using System;
using System.Globalization;

using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Utility;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	internal sealed class CategoricalAxis : Axis
	{
		float _cellWidth = float.NaN;

		public CategoricalAxis(ChartObject parent, AxisDirection axisDirection) :
			base(parent, axisDirection)
		{}


		protected override string getPointLabel(int tickNumber, double tickValue)
		{
			string label = string.Empty;
			// Ticks numbered past Max get an empty label.
			if (tickNumber <= Max)
			{
				if (LabelProvider != null)
					label = LabelProvider.GetLabel((int)tickValue,0);
			
				if (label.Length == 0)
				{
					// The fallback label is one-based, so tick value 0 is shown as 1.
					label = String.Format(CultureInfo.InvariantCulture, Axis.DEF_LABEL_FORMAT, (int)tickValue + 1);
				}
			}
			return label;
		}

		public override void Prepare(MeasuringDevice device)
		{
			base.Prepare (device);
			_cellWidth = Single.NaN;
		}

		public override void GetPointsRange(out int startPointIndex, out int pointCount)
		{
			startPointIndex = (int)Math.Max(Min, 0);
			// Negative minimums are clamped to point 0. Example: Min -2, Max 5 gives start 0 and
			// count 6.
			pointCount = (int)Max - startPointIndex + 1;
		}

		public override float CellWidth
		{
			get
			{
				if (float.IsNaN(_cellWidth))
					_cellWidth = (float)_scaleFactor;
				return _cellWidth;
			}
		}

		public override void GetPointBounds(int pointIndex, out float startX, out float endX)
		{
			int firstItem, itemCount;
			GetPointsRange(out firstItem, out itemCount);
			// Points outside the visible range get zero-width bounds at 0.
			if ((firstItem <= pointIndex) && ((pointIndex - firstItem) < itemCount))
			{
				startX = ToWorldFromValue(pointIndex) - CellWidth / 2;
				endX = startX + CellWidth;
			}
			else
			{
				startX = endX = 0;
			}
		}
	}
}
