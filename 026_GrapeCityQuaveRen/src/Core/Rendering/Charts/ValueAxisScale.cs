/*
 * Implements a numeric chart value axis that can run as linear, base-10 logarithmic or OLE
 * date-time. Logarithmic mode keeps the actual bounds positive, maps values by logarithm and steps
 * ticks by decades, overriding the tick hooks of the base axis. ApplySmartAutoScale turns a data
 * minimum and maximum into a tick step, rounded bounds and optionally a label format, guided by
 * the AutoScale flags. Tick labels and the title reflect LabelScale, and values are formatted
 * through the chart's text layout service.
 */
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Rendering.Text;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using System;
using System.Diagnostics;
using System.Text;
#pragma warning disable 1591

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
  internal class ValueAxisScale: ChartAxis2
  {
    #region Logarithmic Axis

    /// <summary>
    /// Gets or sets a value that specifies whether an axis has logarithmic scale.
    /// </summary>
    public bool IsLogarithmic
    {
      get => isLogarithmic;
      set
      {
        isLogarithmic = value;
        // isLogarithmic is assigned first, so the ActualMin/ActualMax setters also see log mode;
        // bounds at or below zero become 0.0001 because a logarithm needs positive input.
        if(isLogarithmic)
        {
          if(ActualMin <= 0d)
            ActualMin = MinLogarithmicValue;
          if(ActualMax <= 0d)
            ActualMax = MinLogarithmicValue;
        }
      }
    }

    private bool isLogarithmic;

    public bool IsDateTime
    {
      get => isDateTime;
      set => isDateTime = value;
    }

    private bool isDateTime;
    private const double MinLogarithmicValue = 0.0001;

    /// <summary>
    /// Specify value which present as a gap.
    /// </summary>
    public override double HoleValue 
    {
      get
      {
        // Reading this getter has a side effect: in log mode an unset (NaN) hole value is written
        // as 1 into the base property before being returned.
        if (IsLogarithmic && double.IsNaN(holeValue))
          return base.HoleValue = 1; // special case
        return base.HoleValue;
      }
      set => base.HoleValue = value;
    }
    #endregion

    #region Date/Time Axis


    /// <summary>
    /// Gets or sets the labels scale.
    /// </summary>
    public double LabelScale
    {
      get
      {
        // Date-time axes never scale labels, so they report 1 here.
        return IsDateTime ? 1 : labelScale;
      }
      set
      {
        var l = Math.Log10(value);
        double roundedValue;
        // The value is accepted only when its base-10 logarithm is whole: 1000 (3) passes, 500
        // (about 2.7) throws. Zero gives negative infinity, which equals its own rounding and is
        // accepted; negatives give NaN and throw.
        if (Math.Round(l, 0) == (roundedValue = l))
          labelScale = value;
        else
          throw new ArgumentException("LabelScale should be a whole degree of 10");
      }
    }

    private double labelScale = 1d;

    /// <summary>
    /// Gets or sets a value that indicates whether a scale of axis displays as 'Value in Millions'.
    /// </summary>
    public bool IsDisplayScale
    {
      // Date-time axes never show the scale suffix, whatever was set.
      get => !IsDateTime && isDisplayScale;
      set => isDisplayScale = value;
    }

    private bool isDisplayScale = true;
    #endregion
    #region Min/Max

    public override double ActualMin
    {
      get => base.ActualMin;
      set
      {
        // Both bound setters apply the same clamp as IsLogarithmic, so assignments through these
        // properties cannot store a non-positive bound while log mode is on.
        if(IsLogarithmic && value <= 0d)
          base.ActualMin = MinLogarithmicValue;
        else
          base.ActualMin = value;
      }
    }

    public override double ActualMax
    {
      get => base.ActualMax;
      set
      {
        if(IsLogarithmic && value <= 0d)
          base.ActualMax = MinLogarithmicValue;
        else
          base.ActualMax = value;
      }
    }
    #endregion

    public ValueAxisScale(ChartArea2 parent, AxisDirection axisDirection): base(parent, axisDirection)
    {
    }

    /// <summary>
    /// Converts a value of the axis to coordinate in world space
    /// </summary>
    /// <param name="val">The value to be converted</param>
    /// <param name="isClipped">Requests clipping a value</param>
    /// <returns>The world coordinate of a value</returns>
    public override float ToWorldFromValue(double val, bool isClipped)
    {
      if(IsLogarithmic)
      {
        if(isClipped)
        {
          // Clipping clamps val into [Min, Max] after forcing both bounds positive, so the
          // logarithms below stay finite.
          var min = Math.Max(Min, double.Epsilon);
          var max = Math.Max(Max, min); // make sure that max >= min and both are positive
          val = Math.Max(min, Math.Min(val, max));
        }

        float pos = 0;
        // Positions scale by ln(val/Min) over ln(Max/Min); with Min 1 and Max 1000, val 10 lands
        // one third of WorldWidth along. Values at or below Min sit at the start.
        if(val > Min)
          pos = (float)((Math.Log(val)-Math.Log(Min))/(Math.Log(Max)-Math.Log(Min))*WorldWidth);

        // A reversed axis measures the offset back from worldX2.
        return Reversed ? worldX2-pos : worldX1+pos;
      }
      return base.ToWorldFromValue(val, isClipped);
    }

    /// <summary>
    /// Reduces x to a mantissa in [1, 10) times a power of ten and snaps the mantissa to a step
    /// table; with round false it takes the smallest entry not below the mantissa, so 84 (8.4)
    /// becomes 100. Log mode ignores the tables and returns the power of ten at or below x, e.g.
    /// 370 gives 100.
    /// </summary>
    private double GetNiceNumber(double x, bool round)
    {
      var exp = (int)Math.Floor(Math.Log10(x));
      var normalized = x / Math.Pow(10, exp);
      if(IsLogarithmic)
      {
        var start = GetExponent(x);
        return Math.Pow(10, start);
      }
      // This table uses strict bounds: a mantissa of 2 (say x = 20) falls in the second band and
      // yields 2.5, giving 25.
      if(round)
      {
        double tickStep;
        if (normalized < 1.5)
          tickStep = 1;
        else if (normalized < 2.5)
          tickStep = 2.5;
        else if (normalized < 3)
          tickStep = 2;
        else if (normalized < 7)
          tickStep = 5;
        else
          tickStep = 10;
        return tickStep * Math.Pow(10, exp);
      }
      double step;
      if(normalized <= 1)
        step = 1;
      else if(normalized <= 1.5)
        step = 1.5;
      else if(normalized <= 2)
        step = 2;
      else if(normalized <= 2.5)
        step = 2.5;
      else if(normalized <= 5)
        step = 5;
      else
        step = 10;

      return step * Math.Pow(10, exp);
    }

    /// <summary>
    /// Worked case with both bounds and the major tick automatic, NTicks 6, data 3 to 87: range 84
    /// gives 100, and 100/5 = 20 rounds to a step of 25. Min floors to 0 and Max ceils to 100.
    /// Neither open-interval nudge fires, because a Min of 0 is excluded and 13 exceeds 10% of 84.
    /// The minor step becomes 5.
    /// </summary>
    public void ApplySmartAutoScale(double min, double max)
    {
      AutoScaleType type = AutoScale;
      bool allowMin = (type & AutoScaleType.Min) != 0;
      bool allowMax = (type & AutoScaleType.Max) != 0;

      var range = Math.Abs(max - min);

      // When only one bound is automatic, the fixed bound is first pulled to the data so it cannot
      // lie beyond the far end of the data.
      if (!allowMin && allowMax && ActualMin > max)
        ActualMin = max;
      if (!allowMax && allowMin && ActualMax < min)
        ActualMax = min;
      double step;
      if ((type & AutoScaleType.MajorTick) == 0)
        step = MajorTick.Step;
      else if (allowMin && allowMax)
      {
        if (min < max)
        {
          var stepPrecise = GetNiceNumber(range, false);
          step = GetNiceNumber(stepPrecise / (NTicks - 1), true);
        }
        else
        {
          // Equal min and max: both automatic flags are cleared so the bound adjustments below are
          // skipped, and the axis is built directly as min-1 up to that value plus NTicks-1 unit
          // steps.
          allowMax = allowMin = false;
          step = 1.0;
          ActualMin = min -step;
          ActualMax = ActualMin + step * (NTicks - 1);
        }

      }
      else if (allowMax)
      {
        // With only Max automatic, the step is sized from the fixed ActualMin to the data max; if
        // ActualMin is not below max it falls back to the data range, or to 1 when that is zero.
        if (ActualMin < max)
        {
          var range1Precise = GetNiceNumber(max - ActualMin, false);
          step = GetNiceNumber(range1Precise / (NTicks - 1), true);
        }
        else if(range > 0)
        {
          var rangePrecise = GetNiceNumber(range, false);
          step = GetNiceNumber(rangePrecise / (NTicks - 1), true);
        }
        else
          step = 1.0;
      }
      else if (allowMin)
      {
        // Mirror of the Max-only case, measuring from the data min to the fixed ActualMax.
        if (ActualMax > min)
        {
          var range1Precise = GetNiceNumber(ActualMax - min, false);
          step = GetNiceNumber(range1Precise / (NTicks - 1), true);
        }
        else if (range > 0)
        {
          var rangePrecise = GetNiceNumber(range, false);
          step = GetNiceNumber(rangePrecise / (NTicks - 1), true);
        }
        else
          step = 1.0;
      }
      else
        step = ActualMin < ActualMax ? GetNiceNumber((ActualMax - ActualMin) / (NTicks - 1), true) : 1;

      if (MajorTick != null && (type & AutoScaleType.MajorTick) != 0)
        MajorTick.Step = step;
      // Minor ticks get a fifth of the major step.
      if (MinorTick != null && (type & AutoScaleType.MinorTick) != 0)
        MinorTick.Step = step / 5.0;

      if (allowMin && !IsLogarithmic)
      {
        var newMin = min;
        // when there is only one data point, we have to set Min = Max - (NTicks - 1) * Step
        if (!allowMax && newMin != 0 &&
            (Math.Abs(ActualMax - newMin) <= double.Epsilon  /* almost equal*/))
        {
          bool zeroBarrier = newMin > 0;
          newMin -= (NTicks - 1) * step;
          // do not cross the zero barrier
          if (zeroBarrier && newMin <= 0)
            newMin = 0;
        }
        // Snaps down to a multiple of step; if the result lies within 10% of the data range from
        // min, one more step is taken below so the lowest point is off the edge. A Min of zero is
        // left alone.
        ActualMin = Math.Floor(newMin / step) * step;
        // make an open interval
        if (
            !IsLogarithmic &&
            ActualMin != 0 &&
            Math.Abs(ActualMin - min) <= range * 0.1 /* 10% */
            )
          ActualMin -= step;
      }

      if (IsLogarithmic && Max > 0)
      {
        // In log mode Min becomes the power of ten at or below the larger of the data min and the
        // current bound, and NTicks is recalculated from Max and Min; Min 1 and Max 1000 give 3
        // ticks, while a result of 1 or less is replaced by 10.
        ActualMin = GetNiceNumber(Math.Max(min, ActualMin), true);
        double minLog = 0;
        if (Min > 0)
          minLog = Math.Abs(Math.Log(Min));
        NTicks = (int) Math.Floor(Math.Log10(Max) + minLog);
        NTicks = NTicks <= 1 ? 10 : NTicks; // special case for 1 <= Data <= 10, show at least 10 major ticks
      }

      if(allowMax)
      {
        var newMax = max;
        // when there is only one data point, we have to set Max = Min + (NTicks - 1) * Step
        if (Math.Abs(ActualMin - newMax) <= double.Epsilon /* almost equal */)
          newMax += (NTicks - 1) * step;
        // Snaps up to a multiple of step, widens by a step when the span is one step or less, then
        // adds another step if the new Max lies within 10% of the data range above the data max.
        ActualMax = Math.Ceiling(newMax / step) * step;
        // make axis rendering a little bit friendlyer by increasing Max if the range is too small 
        if (Math.Abs(ActualMax -ActualMin) <= step)
          ActualMax += step;
        // make an open interval
        if (
            !IsLogarithmic &&
            Math.Abs(ActualMax - max) <= range * 0.1 /* 10% */
            )
          ActualMax += step;
      }

      double precision = 1;
      if ((type & AutoScaleType.SmartLabelFormat) != 0 && !IsDateTime)
      {
        // Decimal places come from the fractional part of the step: 0.5 gives 1 and the pattern
        // 0.#, 0.05 gives 2 and 0.##.
        int decimalDigits = (int) Math.Max(-Math.Floor(Math.Log10((step % 1d) / precision)), 0);
        var sb = new StringBuilder("0");
        if (decimalDigits > 0)
        {
          sb.Append('.');
          sb.Append('#', decimalDigits);
        }

        LabelFormat = sb.ToString();
      }
    }

    protected override void UpdateWorldScale()
    {
      if (IsLogarithmic)
        worldScale = worldX2 - worldX1;
      else
        base.UpdateWorldScale();
    }

    protected override string FormatTickLabel(int tickNumber, double tickValue)
    {
      if (IsDateTime)
      {
        // Date-time tick values are treated as OLE Automation dates.
        var dt = DateTime.FromOADate(tickValue);
        return FormatValue(dt, LabelFormat);
      }

      // Non-unit scales divide the value, e.g. 2,500,000 with scale 1,000,000 is labelled 2.5; a
      // scale of zero, which the setter admits, skips the division.
      if (labelScale != 1 && labelScale != 0)
        tickValue = tickValue/labelScale;
      return FormatValue(tickValue, LabelFormat);
    }

    protected override string GetTitleText()
    {
      var s = base.GetTitleText();
      // Appends the divisor to the title, e.g. "Sales, *1000"; date-time axes never get it because
      // IsDisplayScale is false for them.
      if (labelScale != 1 && IsDisplayScale)
        s += ", *" + labelScale;
      return s;
    }

    internal override double GetNextTickValue(double prevTickValue, int tickIndex, double tickStep)
    {
      if (IsLogarithmic)
      {
        // Log ticks run in decades: the first is the power of ten at or below the start value, and
        // each later one is ten times the previous, as in 1, 10, 100.
        if (tickIndex > 0)
          return prevTickValue * 10;// start it from previous tick
        var exp = GetExponent(prevTickValue);
        return Math.Pow(10, exp);
      }
      return base.GetNextTickValue(prevTickValue, tickIndex, tickStep);
    }

    internal override double RoundNextTick(double tickValue, double tickStep)
    {
      if (IsLogarithmic)
      {
        // Rounding in log mode uses the decade of the value as the step, e.g. 350 rounds against
        // 100.
        var exp = GetExponent(tickValue);
        return base.RoundNextTick(tickValue, Math.Pow(10, exp));
      }

      return base.RoundNextTick(tickValue, tickStep);
    }
    
    internal override double GetNextRoundedTick(double tickValue, double tickStep)
    {
      if (IsLogarithmic)
      {
        var exp = GetExponent(tickValue);
        // Uses a fifth of the decade (350 gives 20) and calls the base RoundNextTick, not the base
        // GetNextRoundedTick.
        return base.RoundNextTick(tickValue, Math.Pow(10, exp)/5);
      }
      return base.GetNextRoundedTick(tickValue, tickStep);
    }

    private static int GetExponent(double value)
    {
      // Zero is handled first because Log10(0) is negative infinity.
      if (value == 0)
        return 0;
      return (int) Math.Floor(Math.Log10(value));
    }

    #region protected helper methods
    protected string FormatValue(object value, string format)
    {
      // Without a registered text layout service, a warning is traced and the value falls back to
      // ToString; otherwise the chart-specific service is fetched and used as the formatting
      // service.
      var textService = (ITextLayoutService)ChartModel.ServiceProvider.GetService(typeof(ITextLayoutService));
      if (textService == null)
      {
        Trace.TraceWarning("Can't get report text layout service");
        return value.ToString();
      }
      textService = textService.GetTextLayoutService((IReportItem)ChartModel.Chart);
      return ((IFormattingService)textService).Format(value, format);
    }
    #endregion
  }
}
