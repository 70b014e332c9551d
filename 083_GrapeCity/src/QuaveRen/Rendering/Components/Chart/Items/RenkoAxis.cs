/*
 * Renko chart category axis whose tick spacing comes from the Renko renderer rather than from a
 * fixed step. TickSteps asks the renderer to prepare its data on first use, MajorTickSteps keeps
 * only the positive steps, and MajorLabels formats the bound dates at those same positions.
 * CalcMinMaxValue and TransformTickStep walk these steps, while Prepare clears only the label
 * cache and the step cache is kept once built. Renderer must be set before any of these members
 * run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Draw;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Parameters;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	internal sealed class RenkoAxis : ScalarCategoryAxis
	{
		#region Fields
		private const double Margin = 0.5d;
		private Renko _renderer;

		private double[] _majorTickSteps;
		private string[] _majorLabels;

		private double[] TickSteps
		{
			get
			{
				if (Renderer.TickSteps == null)
					Renderer.PrepareData();
				return Renderer.TickSteps;
			}
		}

		/// <summary>
		/// Built once: steps at or below double.Epsilon are dropped, so TickSteps {1, 0, 2} becomes
		/// {1, 2}, and a null TickSteps gives an empty array.
		/// </summary>
		private double[] MajorTickSteps
		{
			get
			{
				if (TickSteps == null)
					_majorTickSteps = new double[0];

				if (_majorTickSteps == null)
				{
					List<double> items = new List<double>();
					for (int i = 0; i < TickSteps.Length; i++)
					{
						if (TickSteps[i] > double.Epsilon)
							items.Add(TickSteps[i]);
					}
					_majorTickSteps = new double[items.Count];
					items.CopyTo(_majorTickSteps);
				}
				return _majorTickSteps;
			}
		}

		private string[] MajorLabels
		{
			get
			{
				if (TickSteps == null)
					_majorLabels = new string[0];

				if (_majorLabels == null)
				{
					ArrayList items = new ArrayList();
					for (int i = 0; i < TickSteps.Length; i++)
					{
						if (TickSteps[i] > double.Epsilon)
						{
							// Labels follow TickSteps indices: with steps {1, 0, 2} they come from
							// BoundData[0] and BoundData[2], each read as an OLE Automation date.
							var val = DateTime.FromOADate(BoundData[i]);
							items.Add(FormatString(val, LabelFormat));
						}
					}
					_majorLabels = new string[MajorTickSteps.Length];
					items.CopyTo(_majorLabels);
				}
				return _majorLabels;
			}
		}
		#endregion Fields

		#region Properties
		public Renko Renderer
		{
			get { return _renderer; }
			set { _renderer = value; }
		}
		#endregion Properties

		#region Ctor
		public RenkoAxis(
			ChartObject parent,
			AxisDirection axisDirection,
			ISeriesDataProvider boundAxisData) : base(parent, axisDirection, boundAxisData)
		{
		}
		#endregion Ctor

		#region ScalarCategoryAxis overrides
		public override void Prepare(MeasuringDevice device)
		{
			this._majorLabels = null;
			base.Prepare(device);
		}

		public override void CalcMinMaxValue(out double min, out double max)
		{
			// Min is floored and max becomes min plus every major step, so a base min of 3.7 with
			// steps {1, 2} gives a range of 3 to 6.
			base.CalcMinMaxValue(out min, out max);
			min = Math.Floor(min);
			max = min;
			for (int i = 0; i < MajorTickSteps.Length; i++)
				max += MajorTickSteps[i];
		}

		/// <summary>
		/// Clears the Min and Max auto-scale flags and fixes the range; with margin, 0 to 5 becomes
		/// -0.5 to 5.5 and TickOffset becomes 0.5.
		/// </summary>
		public void AdjustRange(double min, double max, bool margin)
		{
			this.AutoScale &= ~(AutoScaleType.Max | AutoScaleType.Min);
			this.ActualMin = min;
			this.ActualMax = max;

			if (margin)
			{
				this.ActualMin -= Margin;
				this.ActualMax += Margin;
			}

			this.TickOffset = -ActualMin;
		}

		public void ApplyAutoScale(double min, double max, AutoScaleType autoScale)
		{
			double majorStep;
			// An automatic major tick uses a step of 1, which gives minor steps of 0.2 when the
			// minor tick is automatic too.
			if ((autoScale & AutoScaleType.MajorTick) != AutoScaleType.None)
				majorStep = 1.0d;
			else
				majorStep = this.MajorTick.Step;

			const int minorStepFactor = 5;
			if (this.MajorTick != null && (autoScale & AutoScaleType.MajorTick) != AutoScaleType.None)
				this.MajorTick.Step = majorStep;
			if (this.MinorTick != null && (autoScale & AutoScaleType.MinorTick) != AutoScaleType.None)
				this.MinorTick.Step = majorStep / minorStepFactor;

			this.ActualMin = min;
			this.ActualMax = max;
		}

		protected override string getPointLabel(int tickNumber, double tickValue)
		{
			if (this.BoundData != null && this.BoundData.IsDateTime)
			{
				// Date labels are looked up by tick number in the precomputed list, and tick
				// numbers outside it get an empty label.
				if (tickNumber >= 0 && tickNumber < MajorLabels.Length)
					return MajorLabels[tickNumber];
				return string.Empty;
			}
			return base.getPointLabel(tickNumber, tickValue);
		}

		/// <summary>
		/// Ignores tickStep: it returns the indexed major step, falls back to the major tick step
		/// past the end of the list, and negates the result when the axis runs from high to low.
		/// </summary>
		internal override double TransformTickStep(int tickIndex, double tickStep)
		{
			double result;
			if (tickIndex >= 0 && tickIndex < MajorTickSteps.Length)
				result = MajorTickSteps[tickIndex];
			else
				result = _majorTick.Step;

			if (Min > Max)
				result = -result;

			return result;
		}
		#endregion ScalarCategoryAxis overrides
	}
}
