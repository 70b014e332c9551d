/*
 * Numeric axis bound to a series of X values, where date-time data is labelled by reading each
 * tick value as an OLE Automation date. GetPointsRange counts the points whose values are at most
 * Max. CellWidth and GetPointBounds use that count to place a cell centred on each point's world
 * position. Both the count and the cell width are cached lazily and reset in Prepare, so each
 * layout pass recomputes them against the current axis range.
 */
using System;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Parameters;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	internal class ScalarCategoryAxis : NumericalAxis
	{
		#region fields

		private ISeriesDataProvider _boundAxisData;
		private float _cellWidth = float.NaN;
		private int _pointCount = -1;

		#endregion fields

		#region constructors and destructor

		public ScalarCategoryAxis(ChartObject parent, AxisDirection axisDirection, ISeriesDataProvider boundAxisData)
			: base(parent, axisDirection)
		{
			_boundAxisData = boundAxisData;
		}

		#endregion constructors and destructor

		#region methods

		public virtual void CalcMinMaxValue(out double min, out double max)
		{
			SeriesDataProxy boundData = new SeriesDataProxy(this.BoundData);
			boundData.CalcMinMaxValue(out min, out max);
		}

		public override void Prepare(GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.MeasuringDevice device)
		{
			base.Prepare(device);

			this._cellWidth = float.NaN;
			this._pointCount = -1;
		}

		protected override string getPointLabel(int tickNumber, double tickValue)
		{
			if (this._boundAxisData != null && this._boundAxisData.IsDateTime)
			{
				DateTime dateTime = DateTime.FromOADate(tickValue);
				return FormatString(dateTime, this.LabelFormat);
			}
			return base.getPointLabel(tickNumber, tickValue);
		}

		public override void GetPointsRange(out int startPointIndex, out int pointCount)
		{
			// Counts every value at most Max anywhere in the data, not only a leading run, and
			// always starts at index 0; values {1, 2, 9, 5} with Max 6 give 3.
			if (this._pointCount < 0)
			{
				this._pointCount = 0;
				for (int i = 0; i < this._boundAxisData.Count; i++)
					if (this._boundAxisData[i] <= this.Max)
						this._pointCount++;
			}

			startPointIndex = 0;
			pointCount = this._pointCount;
		}

		#endregion methods

		#region properties

		public override float CellWidth
		{
			get
			{
				if (float.IsNaN(this._cellWidth))
				{
					int pointIndex, pointCount;
					this.GetPointsRange(out pointIndex, out pointCount);

					// float.MaxValue marks that no pair was found; with fewer than two usable
					// points it is left in place and the width becomes 0.
					this._cellWidth = float.MaxValue;

					float prePointPos = float.NaN;
					for (int i = 0; i < pointCount; i++, pointIndex++)
					{
						if (this._boundAxisData.IsEmpty(pointIndex))
							continue;

						double currentVal = this._boundAxisData[pointIndex];
						if (currentVal < this.ActualMin)
							continue;

						float currentPointPos = this.ToWorldFromValue(currentVal);

						if (!float.IsNaN(prePointPos))
						{
							// The smallest gap between consecutive usable points wins, so
							// positions 10, 30 and 35 give a width of 5.
							this._cellWidth = Math.Min(this._cellWidth,
													 Math.Abs(prePointPos - currentPointPos));
						}

						prePointPos = currentPointPos;
					}

					if (this._cellWidth == float.MaxValue)
						this._cellWidth = 0;
				}
				return this._cellWidth;
			}
		}

		public override void GetPointBounds(int pointIndex,
											out float startX,
											out float endX)
		{
			int startPointIndex, pointCount;
			this.GetPointsRange(out startPointIndex, out pointCount);

			if (startPointIndex <= pointIndex &&
				pointIndex - startPointIndex < pointCount &&
				!this._boundAxisData.IsEmpty(pointIndex))
			{
				double val = this._boundAxisData[pointIndex];
				// Centres the cell on the point: position 40 with cell width 10 gives 35 to 45,
				// while empty or out-of-range points get 0 and 0.
				startX = this.ToWorldFromValue(val) - this.CellWidth / 2;
				endX = startX + this.CellWidth;
			}
			else
			{
				startX = endX = 0;
			}
		}
		/// <summary>
		/// Gets the data the axis is bound to
		/// </summary>
		public ISeriesDataProvider BoundData
		{
			get { return this._boundAxisData; }
		}

		#endregion properties
	}
}
