/*
 * Maps numeric values to world positions along an axis, either linearly through the base Axis or
 * logarithmically once a log base greater than 1 is set. In log mode, recalcScaleFactor must run
 * before ToWorldFromValue, because it stores the scale factor and the log of the minimum that the
 * mapping uses. Tick labels can be divided by a power-of-ten scale, and the title then names that
 * scale.
 */
using System;

using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.General;
using GrapeCity.QuaveRen.Chart.Styles;

namespace GrapeCity.QuaveRen.Chart.Core.Objects
{
	internal sealed class NumericalAxis : Axis
	{
		private double labelScale = 1;

		bool isDisplayScale = true;

		/// <summary>
		/// Zero means linear scaling; any other value is the base of the logarithm used for
		/// mapping.
		/// </summary>
		private double logBase = 0;
		
		/// <summary>
		/// Log of the clamped axis minimum, cached by recalcScaleFactor as the origin for
		/// ToWorldFromValue.
		/// </summary>
		private double minLog = 0;

		private readonly System.IFormatProvider _formatProvider;

		public bool IsLogarithmic 
		{ get { return this.logBase > 0; } }

		public double LogBase
		{
			get { return this.logBase; }
			set 
			{
				// Zero switches back to linear; any other value up to 1, negatives included, is
				// rejected.
				if (value != 0 && value <= 1)
				{
					value = 0;
					throw new System.ArgumentException("LogBase value should be greater than 1");
				}
				this.logBase = value;
			}
		}

		public double LabelScale
		{
			get {return this.labelScale;}
			set
			{
				double lg = System.Math.Log10(value);
				// Only whole powers of ten pass: 1000 gives Log10 of 3 and is kept, 50 gives 1.69
				// and throws, and a negative value gives NaN and also throws.
				if (System.Math.Round(lg, 0) != lg)
				{
					throw new System.ArgumentException("LabelScale should be a whole degree of 10");
				}
				this.labelScale = value;
			}
		}

		public bool IsDisplayScale 
		{
			get {return this.isDisplayScale;}
			set
			{
				this.isDisplayScale = value;
			}
		}


		public NumericalAxis(ChartObject parent, AxisDirection axisDirection, System.IFormatProvider formatProvider)
			: base(parent, axisDirection)
		{
			_formatProvider = formatProvider;
		}

		public override float ToWorldFromValue(double val)
		{
			if (IsLogarithmic) 
			{
				// Values below 1 have no usable log, so the range is clamped to at least 1 and the
				// value to that range. With base 10, range 1..1000 and world 0..300, the factor is
				// 100, so the value 100 maps to (2−0)·100+0 = 200.
				double min = System.Math.Max(this.Min, 1);
			
				double max = System.Math.Max(this.Max, min);

				val = System.Math.Log(System.Math.Max(min, System.Math.Min(val, max)), this.LogBase);
				return (float)((val - minLog) * _scaleFactor) + _worldX1;
			}
			else
			{
				return base.ToWorldFromValue(val);
			}
		}

		protected override void recalcScaleFactor()
		{
			if (IsLogarithmic)
			{
				double min = System.Math.Max(this.Min, 1);
			
				double max = System.Math.Max(this.Max, min);

				double sf = System.Math.Log(max, this.LogBase) - System.Math.Log(min, this.LogBase);
				
				// Equal min and max give a zero span, so the factor stays 0 and every value maps
				// to _worldX1.
				if (double.IsInfinity(sf) || double.IsNaN(sf)) sf = 0;
				
				if (sf != 0)
					sf = (_worldX2 - _worldX1) / sf;

				this._scaleFactor = sf;

				this.minLog = System.Math.Log(min, this.LogBase);
			}
			else
			{
				base.recalcScaleFactor ();
			}
		}

		protected override string getPointLabel(int tickNumber, double tickValue)
		{
			string label = _labels[tickNumber] as string;
			// An empty label means none was supplied for this tick, so the value is formatted
			// after dividing by the scale: 5000 with LabelScale 1000 shows as 5.
			if (label.Length == 0)
			{
				if (this.labelScale != 1 && this.labelScale != 0)
				{
					tickValue /= this.labelScale;
				}
				label = String.Format(_formatProvider, _labelFormat, tickValue);
			}
			return label;
		}

		protected override string getAxisTitle()
		{
			string title = base.getAxisTitle ();
			// Appends the scale, such as ", *1000", so the title shows the factor the tick labels
			// were divided by.
			if (labelScale != 1 && this.IsDisplayScale)
			{
				title = title + ", *" + labelScale.ToString();
			}
			return title;
		}
	}
}
