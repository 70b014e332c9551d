/*
 * A category axis, where each data point has one cell one scale unit wide, starting at its integer
 * value. Tick labels come, in order of preference, from the label list, from an attached name
 * provider, or from the one-based index of the point.
 */
using System;

namespace GrapeCity.QuaveRen.Chart.Core.Objects
{
	internal sealed class CategoricalAxis : Axis
	{
		private readonly IFormatProvider _formatProvider;

		public CategoricalAxis(ChartObject parent, AxisDirection axisDirection, IFormatProvider formatProvider)
			: base(parent, axisDirection)
		{
			_formatProvider = formatProvider;
		}

		IDataPointNameProvider dataPointNameProvider;
		/// <summary>
		/// This is the interface through which user can name data points. 
		/// </summary>
		public IDataPointNameProvider DataPointNameProvider
		{
			get { return dataPointNameProvider; }
			set { dataPointNameProvider = value; }
		}

		/// <summary>
		/// For category axis the range is the same as the number of points.
		/// </summary>
		/// <returns>Returns range [0;Range)</returns>
		public override void GetPointsRange(out int startPointIndex, out int pointCount)
		{
			// Values are truncated. For example, Min 0 and Max 5 give start 0 and count 5.
			startPointIndex = (int)Min; pointCount = (int)Max - startPointIndex;
		}

		/// <summary>
		/// NaN means the width is not yet known. It is taken from the scale factor on first read
		/// and cleared whenever the scale is recalculated.
		/// </summary>
		float _cellWidth = Single.NaN;
		public override float CellWidth
		{
			get
			{
				if (float.IsNaN(_cellWidth))
				{
					_cellWidth = (float) _scaleFactor;
				}
				return _cellWidth;
			}
		}

		protected override void recalcScaleFactor()
		{
			base.recalcScaleFactor();
			_cellWidth = Single.NaN;
		}

		public override void GetPointBounds(int pointIndex, out float startX, out float endX)
		{
			int start, count;
			GetPointsRange(out start, out count);
			if (start <= pointIndex && pointIndex - start < count)
			{
				startX = ToWorldFromValue(pointIndex);
				endX = startX + CellWidth;
			}
			else
			{
				// Points outside the visible range get zero bounds.
				startX = endX = 0;
			}
		}

		protected override float getAnchorPointX(double pointValue)
		{
			// Anchors the point at the middle of its cell.
			return ToWorldFromValue(pointValue + 0.5);
		}

		protected override string getPointLabel(int tickNumber, double tickValue)
		{
			string label = string.Empty;
			// Ticks within half a step of Max get no label, which keeps the final tick blank.
			if(Max - tickValue > 0.5 * _majorTick.Step)
			{
				label = _labels[tickNumber];
				if(label.Length == 0)
				{
					object obj = dataPointNameProvider != null? dataPointNameProvider.GetPointName((int)tickValue): null;
					if(obj != null)
					{
						label = string.Format(_formatProvider, _labelFormat, obj);
					}
				}
				if(label.Length == 0)
				{
					label = string.Format(_formatProvider, _labelFormat, tickValue + 1);
				}
			}
			
			// A label set to a single space stands for an explicitly empty label.
			if (label == " ")
				return string.Empty;
			
			return label;
		}
	}
}
