/*
 * Axis scale that maps data values to positions on a log scale when LogBase is positive, and falls
 * back to the base axis otherwise. ComputeScale stores logMin and scaleFactor, which
 * ValueToPosition then reads, so the scale must be computed before positions are asked for. Labels
 * can be divided by a power-of-ten PowerStep, and the axis title then names that step.
 */
using System;
using System.Text;
using GrapeCity.QuaveRen.Chart.Core.Objects;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal sealed class LogarithmicScale : AxisBase2
	{
		public bool IsLogarithmic
		{
			get
			{
				return this.logBase > 0.0;
			}
		}

		public double LogBase
		{
			get
			{
				return this.logBase;
			}
			set
			{
				// Only 0 (linear) or a base above 1 is accepted; for example 0.5 or -2 throws.
				if (value != 0.0 && value <= 1.0)
				{
					throw new ArgumentException(StringTable.GetString(50282));
				}
				this.logBase = value;
			}
		}

		public double PowerStep
		{
			get
			{
				return this.powerStep;
			}
			set
			{
				// The step must be an integral power of ten: 1000 gives 3 and passes, 50 gives
				// about 1.7 and throws. A negative value gives NaN and throws.
				double num = Math.Log10(value);
				if (Math.Round(num, 0) != num)
				{
					throw new ArgumentException(StringTable.GetString(50579));
				}
				this.powerStep = value;
			}
		}

		public bool ShowStep
		{
			get
			{
				return this.showStep;
			}
			set
			{
				this.showStep = value;
			}
		}

		public LogarithmicScale(StyledElement owner, AxisDirection direction, IFormatProvider formatProvider) : base(owner, direction)
		{
			this.formatProvider = formatProvider;
		}

		public override float ValueToPosition(double value)
		{
			if (!this.IsLogarithmic)
			{
				return base.ValueToPosition(value);
			}
			// Values are clamped to [max(ScaleMin,1), max(ScaleMax,that)] so the logarithm stays
			// finite. For example, with base 10, min 1, max 1000 and a span of 300 pixels, 100
			// maps to startPos + 200.
			double num = Math.Max(this.ScaleMin, 1.0);
			double num2 = Math.Max(this.ScaleMax, num);
			value = Math.Log(Math.Max(num, Math.Min(value, num2)), this.LogBase);
			return (float)((value - this.logMin) * this.scaleFactor) + this.startPos;
		}

		protected override void ComputeScale()
		{
			if (!this.IsLogarithmic)
			{
				base.ComputeScale();
				return;
			}
			double num = Math.Max(this.ScaleMin, 1.0);
			double num4 = Math.Log(Math.Max(this.ScaleMax, num), this.LogBase) - Math.Log(num, this.LogBase);
			// An infinite, NaN or empty span leaves scaleFactor at 0, so every value maps to
			// startPos.
			if (double.IsInfinity(num4) || double.IsNaN(num4))
			{
				num4 = 0.0;
			}
			if (num4 != 0.0)
			{
				num4 = (this.endPos - this.startPos) / num4;
			}
			this.scaleFactor = num4;
			this.logMin = Math.Log(num, this.LogBase);
		}

		protected override string FormatLabel(int index, double value)
		{
			// Non-empty text already in layoutInfo for this index takes precedence over
			// formatting.
			string text = this.layoutInfo[index];
			if (text.Length != 0)
			{
				return text;
			}
			if (this.powerStep != 1.0 && this.powerStep != 0.0)
			{
				// With a step of 1000, the value 5000 is shown as 5.
				value /= this.powerStep;
			}
			return string.Format(this.formatProvider, this.labelFormat, new object[]
			{
				value
			});
		}

		protected override string GetTitleText()
		{
			string text = base.GetTitleText();
			// The step is appended to the title only when it differs from 1 and ShowStep is set.
			if (this.powerStep != 1.0 && this.ShowStep)
			{
				text = text + StringTable.GetString(50617) + this.powerStep.ToString();
			}
			return text;
		}

		private double logBase;

		private double powerStep = 1.0;

		private bool showStep = true;

		private double logMin;

		private readonly IFormatProvider formatProvider;
	}
}
