/*
 * An axis whose ticks are whole category indexes. Labels come from LabelProvider or a one-based
 * default, points span Min to Max with the start clamped at zero, and each point occupies a cell
 * of CellWidth centred on its world position. CellWidth is cached from _scaleFactor and reset by
 * Prepare.
 */
using System;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	internal sealed class CategoricalAxis : Axis
	{
		private float _cellWidth = float.NaN;

		public CategoricalAxis(ChartObject parent, AxisDirection axisDirection)
			: base(parent, axisDirection)
		{
		}

		protected override string getPointLabel(int tickNumber, double tickValue)
		{
			string caption = string.Empty;

			// Ticks past Max get an empty caption; an empty provider label falls back to
			// DEF_LABEL_FORMAT with the index plus one, so tick value 0 is formatted from 1.
			if (tickNumber <= Max)
			{
				if (LabelProvider != null)
					caption = LabelProvider.GetLabel((int)tickValue, 0);

				if (caption.Length == 0)
					caption = string.Format(System.Globalization.CultureInfo.InvariantCulture, DEF_LABEL_FORMAT, ((int)tickValue + 1));
			}

			return caption;
		}

		public override void Prepare(Graphics.MeasuringDevice device)
		{
			base.Prepare (device);
			_cellWidth = Single.NaN;
		}

		public override void GetPointsRange(out int startPointIndex, out int pointCount)
		{
			// Example: Min -1.5 and Max 4 give start 0 and count 5.
			startPointIndex = (int)Math.Max(this.Min, 0.0);
			pointCount = (int)this.Max - startPointIndex + 1;
		}

		public override float CellWidth
		{
			get 
			{
				if (Single.IsNaN(_cellWidth))
					_cellWidth = (float)this._scaleFactor;
				
				return _cellWidth;
			}
		}

		public override void GetPointBounds(int pointIndex, out float startX, out float endX)
		{
			int firstPoint;
			int pointCount;

			GetPointsRange(out firstPoint, out pointCount);
			// Example: CellWidth 10 and a point at world 50 span 45 to 55; indexes outside the
			// range get 0 for both.
			if (firstPoint <= pointIndex &&
				pointIndex - firstPoint < pointCount)
			{
				startX = ToWorldFromValue(pointIndex) - CellWidth / 2;
				endX = startX + CellWidth;
				return;
			}
			startX = endX = 0;
		}
	}
}
