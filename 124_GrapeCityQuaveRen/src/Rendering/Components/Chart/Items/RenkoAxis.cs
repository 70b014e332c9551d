/*
 * Builds a Renko chart's category axis whose ticks follow the brick steps of an attached Renko
 * renderer instead of a fixed interval. Steps come from the renderer, which is prepared on first
 * demand, and only the positive ones become major ticks. The range runs from the floored data
 * minimum over their sum. For date-time data, each major tick is labelled with the bound value at
 * the same source index. The major step and label arrays are cached, and Prepare clears only the
 * label cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
    internal sealed class RenkoAxis : ScalarCategoryAxis
    {
        private const double Margin = 0.5;
        private GrapeCity.QuaveRen.Rendering.Components.Chart.Draw.Renko _renderer;
        private double[] _majorTickSteps;
        private string[] _majorLabels;

        public RenkoAxis(ChartObject parent, AxisDirection axisDirection, ISeriesDataProvider boundAxisData)
            : base(parent, axisDirection, boundAxisData)
        { }

        /// <summary>
        /// Asks the renderer to prepare its data when it has no steps yet, so Renderer must be
        /// assigned before any tick or range code runs.
        /// </summary>
        private double[] TickSteps
        {
            get
            {
                if (Renderer.TickSteps == null)
                {
                    Renderer.PrepareData();
                }
                return Renderer.TickSteps;
            }
        }

        /// <summary>
        /// Keeps only steps above double.Epsilon, so zero entries produce no tick, and a null step
        /// array gives an empty result. The filtered array is cached, and later reads reuse it.
        /// </summary>
        private double[] MajorTickSteps
        {
            get
            {
                if (TickSteps == null)
                {
                    _majorTickSteps = new double[0];
                }
                if (_majorTickSteps == null)
                {
                    var steps = new List<double>();
                    for (int i = 0; i < TickSteps.Length; i++)
                    {
                        if (TickSteps[i] > double.Epsilon)
                        {
                            steps.Add(TickSteps[i]);
                        }
                    }
                    _majorTickSteps = new double[steps.Count];
                    steps.CopyTo(_majorTickSteps);
                }
                return _majorTickSteps;
            }
        }

        private string[] MajorLabels
        {
            get
            {
                if (TickSteps == null)
                {
                    _majorLabels = new string[0];
                }
                // Applies the same filter as MajorTickSteps, so label i belongs to major tick i.
                // Each label formats BoundData at the original source index as an OLE Automation
                // date.
                if (_majorLabels == null)
                {
                    var labels = new ArrayList();
                    for (int i = 0; i < TickSteps.Length; i++)
                    {
                        if (TickSteps[i] > double.Epsilon)
                        {
                            DateTime dateTime = DateTime.FromOADate(BoundData[i]);
                            labels.Add(FormatString(dateTime, LabelFormat));
                        }
                    }
                    _majorLabels = new string[MajorTickSteps.Length];
                    labels.CopyTo(_majorLabels);
                }
                return _majorLabels;
            }
        }

        public GrapeCity.QuaveRen.Rendering.Components.Chart.Draw.Renko Renderer
        {
            get { return _renderer; }
            set { _renderer = value; }
        }

        public override void Prepare(Rendering.Components.Chart.Graphics.MeasuringDevice device)
        {
            _majorLabels = null;
            base.Prepare(device);
        }

        /// <summary>
        /// Max is the floored minimum plus all major steps: a base minimum of 3.7 with steps 2, 0
        /// and 1.5 gives the range 3 to 6.5.
        /// </summary>
        public override void CalcMinMaxValue(out double min, out double max)
        {
            base.CalcMinMaxValue(out min, out max);
            min = Math.Floor(min);
            max = min;
            for (int i = 0; i < MajorTickSteps.Length; i++)
            {
                max += MajorTickSteps[i];
            }
        }

        /// <summary>
        /// Clearing both auto-scale flags keeps later auto scaling from replacing the tick steps.
        /// With the margin, a range of 0 to 5 becomes -0.5 to 5.5, and TickOffset becomes 0.5.
        /// </summary>
        public void AdjustRange(double min, double max, bool margin)
        {
            AutoScale &= ~AutoScaleType.MajorTick;
            AutoScale &= ~AutoScaleType.MinorTick;
            ActualMin = min;
            ActualMax = max;
            if (margin)
            {
                ActualMin -= Margin;
                ActualMax += Margin;
            }
            TickOffset = -ActualMin;
        }

        /// <summary>
        /// An automatic major step is 1, and the minor step is a fifth of the major step, which
        /// gives 0.2 in that case.
        /// </summary>
        public void ApplyAutoScale(double min, double max, AutoScaleType autoScale)
        {
            double majorTickStep;
            if ((autoScale & AutoScaleType.MajorTick) != 0)
            {
                majorTickStep = 1;
            }
            else
            {
                majorTickStep = MajorTick.Step;
            }
            int minorTickCoef = 5;

            if (MajorTick != null && (autoScale & AutoScaleType.MajorTick) != 0)
                MajorTick.Step = majorTickStep;
            if (MinorTick != null && (autoScale & AutoScaleType.MinorTick) != 0)
                MinorTick.Step = majorTickStep / minorTickCoef;
            ActualMin = min;
            ActualMax = max;
        }

        /// <summary>
        /// Date-time labels are looked up by tick index, and an index outside the label list yields
        /// an empty string.
        /// </summary>
        protected override string getPointLabel(int tickNumber, double tickValue)
        {
            if ((BoundData != null) && (BoundData.IsDateTime))
            {
                if (tickNumber >= 0 && tickNumber < MajorLabels.Length)
                {
                    return MajorLabels[tickNumber];
                }
                return string.Empty;
            }
            return base.getPointLabel(tickNumber, tickValue);
        }

        /// <summary>
        /// Tick i advances by the i-th major step, falling back to the major tick's step past the
        /// end of the list. The sign flips on a reversed axis, where Min is above Max.
        /// </summary>
        internal override double TransformTickStep(int tickIndex, double tickStep)
        {
            double trivStep;
            if (tickIndex >= 0 && tickIndex < MajorTickSteps.Length)
            {
                trivStep = MajorTickSteps[tickIndex];
            }
            else
            {
                trivStep = _majorTick.Step;
            }
            if (Min > Max) trivStep = -trivStep;
            return trivStep;
        }
    }
}
