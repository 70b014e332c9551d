/*
 * Computes data bar formatting for the numeric cells of a conditional format range. Evaluate
 * accepts a cell whose value converts to a number when there are exactly two thresholds, and it
 * keeps the sheet. CreateResult then resolves both thresholds once per refresh into actualMin and
 * actualMax. It builds a DataBarRule whose lengths come from GetSimpleLength or, for extended
 * rules, from one of three axis-aware length methods. Resolving a threshold lazily caches the
 * range's smallest and largest numbers in minValue and maxValue, which Refresh, the AppliesTo
 * setter and a failed CreateResult clear. GetFormulas and SetFormulas convert thresholds to and
 * from compiled formulas.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
  internal class DataBarRule2 : ConditionalFormatRule2
  {
    public ExcelColor BarFill;
    /// <summary>
    /// True once CreateResult has resolved actualMin and actualMax. Refresh resets it so that the
    /// next call resolves them again.
    /// </summary>
    public bool RangeCalculated;
    public bool GradientEnabled;
    public bool SolidFill;
    public TextDirection2 Direction;
    public bool UseNegativeFill;
    public AutoOrNoneMode AxisPosition;
    public ExcelColor BorderColor;
    public ExcelColor AxisColor;
    public ExcelColor NegativeBorderColor;
    public ExcelColor NegativeFill;
    /// <summary>
    /// Sheet used as the calculation context for thresholds and as the source of the range's
    /// numbers. It is set by Evaluate or by the PriorityIndex setter and must be present before any
    /// threshold is resolved.
    /// </summary>
    private Worksheet4 worksheet;
    /// <summary>
    /// Ordered ends of the bar scale, valid only while RangeCalculated is true.
    /// </summary>
    private double actualMin;
    private double actualMax;
    /// <summary>
    /// Cached smallest and largest numbers in AppliesTo. Either one being null means the cache is
    /// not loaded.
    /// </summary>
    private double? minValue;
    private double? maxValue;

    public List<ConditionalValue> Thresholds = new List<ConditionalValue>();
    /// <summary>
    /// With the default true, CreateResult sets HideText to false.
    /// </summary>
    public bool HideValues = true;
    public bool UseAutoRange = true;
    /// <summary>
    /// Percent bounds for bar length on the extended path, divided by 100 in the length methods.
    /// The init constructor changes them to 0 and 100.
    /// </summary>
    public int MinPercent = 10;
    public int MaxPercent = 90;
    public bool UseBaseBorder = true;

    public override RangeList AppliesTo
    {
      set
      {
        // A new range makes the cached extremes and the resolved scale stale, so Refresh runs
        // after the range set is rebuilt.
        ranges = value;
        if (ranges != null)
        {
          cachedRangeSet = ranges.ToSet();
        }
        else
        {
          cachedRangeSet = null;
        }
        Refresh();
      }
    }

    public new Worksheet4 PriorityIndex
    {
      set
      {
        // Stores the sheet that threshold evaluation and LoadExtremes read from.
        worksheet = value;
      }
    }

    /// <summary>
    /// return true while the rule carries the extended data bar settings
    /// </summary>
    public override bool IsExtended
    {
      get
      {
        return name != null;
      }
    }

    public new bool Name
    {
      get
      {
        // True only when every listed setting equals the value compared here, most of which are
        // the field initializers. The init constructor moves MinPercent, MaxPercent, UseAutoRange
        // and several colour flags away from them, so such a rule reports false.
        return UseAutoRange && MinPercent == 10 && MaxPercent == 90 && !SolidFill && Direction == TextDirection2.Context &&
          !UseNegativeFill && UseBaseBorder && AxisPosition == AutoOrNoneMode.Automatic &&
          BorderColor.Flags == ColorParts.None && AxisColor.Flags == ColorParts.None &&
          NegativeBorderColor.Flags == ColorParts.None && NegativeFill.Flags == ColorParts.None;
      }
    }

    /// <summary>
    /// Initializes a new instance of the DataBarRule2 class
    /// </summary>
    public DataBarRule2()
      : this(false)
    {
    }

    /// <summary>
    /// Initializes a new instance of the DataBarRule2 class
    /// </summary>
    /// <param name="init">whether to initialize to the automatic min/max values</param>
    public DataBarRule2(bool init)
    {
      if (init)
      {
        // Thresholds start as Min and Max and are switched to AutoMin and AutoMax below. Those
        // kinds clamp the scale so that it always includes zero.
        ConditionalValue valueMin = new ConditionalValue();
        valueMin.kind = ColorScaleValueType.Min;
        Thresholds.Add(valueMin);
        ConditionalValue valueMax = new ConditionalValue();
        valueMax.kind = ColorScaleValueType.Max;
        Thresholds.Add(valueMax);

        this.BarFill = default(ExcelColor);
        this.BarFill.Kind = ColorKind.RGB;
        this.BarFill.Value = ExcelColor.ParseHex("");
        this.BarFill.Flags = ColorParts.All;

        // Setting Flags to All on BorderColor, NegativeFill, NegativeBorderColor and AxisColor
        // also makes the Name property false.
        this.BorderColor = default(ExcelColor);
        this.BorderColor.Kind = ColorKind.RGB;
        this.BorderColor.Value = ExcelColor.ParseHex("");
        this.BorderColor.Flags = ColorParts.All;

        // A fresh GUID string becomes this rule's base name.
        base.Name = Guid.NewGuid().ToString();
        this.MinPercent = 0;
        this.MaxPercent = 100;
        this.UseAutoRange = false;
        valueMin.kind = ColorScaleValueType.AutoMin;
        valueMax.kind = ColorScaleValueType.AutoMax;

        this.NegativeFill.Kind = ColorKind.RGB;
        this.NegativeFill.Value = ExcelColor.ParseHex("");
        this.NegativeFill.Flags = ColorParts.All;

        this.NegativeBorderColor.Kind = ColorKind.RGB;
        this.NegativeBorderColor.Value = ExcelColor.ParseHex("");
        this.NegativeBorderColor.Flags = ColorParts.All;

        this.AxisColor.Kind = ColorKind.RGB;
        this.AxisColor.Value = ExcelColor.ParseHex("");
        this.AxisColor.Flags = ColorParts.All;
      }
    }

    public override bool Evaluate(Worksheet4 sheet, int row, int column, object value)
    {
      if (value != null)
      {
        // Both checks are needed because CreateResult reads Thresholds[0] and Thresholds[1]. The
        // sheet is kept here so that later threshold evaluation has a calculation context.
        if (ValueConverter.ToNullableDouble(value, sheet.Workbook.Culture).HasValue && Thresholds.Count == 2)
        {
          worksheet = sheet;
          return true;
        }
      }
      return false;
    }

    public override void Refresh()
    {
      // Forces CreateResult to resolve the scale again and LoadExtremes to rescan the range on
      // next use.
      RangeCalculated = false;
      ClearExtremes();
    }

    public override ConditionalFormatRule2 Clone4()
    {
      // Thresholds are copied one by one so that editing the clone's thresholds leaves this rule's
      // list and entries untouched.
      DataBarRule2 clone = (DataBarRule2)base.Clone4();
      clone.Thresholds = new List<ConditionalValue>();
      foreach (ConditionalValue threshold in Thresholds)
      {
        clone.Thresholds.Add(threshold.Copy());
      }
      return clone;
    }

    /// <summary>
    /// Runs lazily as an iterator, so threshold values are filled in and compile errors are thrown
    /// only while the caller enumerates. Empty or automatic thresholds are resolved to numbers at
    /// the range's first cell, and the result is written back into threshold.Value.
    /// </summary>
    public override IEnumerable<object> GetFormulas(IWorksheet3 sheet)
    {
      foreach (ConditionalValue threshold in Thresholds)
      {
        if (threshold.Value == null || threshold.IsAutomatic)
        {
          if (!HasExtremes())
          {
            // Loading the extremes from the passed sheet means the Min, Max, AutoMin and AutoMax
            // cases of GetThresholdValue find them already cached instead of reading the stored
            // worksheet.
            IEnumerable<double> numbers = sheet.EnumerateNumbers(AppliesTo);
            maxValue = DoubleExtremes.Max(numbers);
            minValue = DoubleExtremes.Min(numbers);
          }
          threshold.Value = GetThresholdValue(AppliesTo.FirstRow, AppliesTo.FirstColumn, threshold, sheet.Workbook.Culture);
        }
        if (threshold.IsFormula)
        {
          object formula = null;
          try
          {
            ICalcEngine engine = sheet.Calculator;
            // Formula text is stored with a leading "=" (SetFormulas adds it), which is dropped
            // before compiling relative to the range's first cell.
            string text = threshold.Value.ToString().Substring(1);
            formula = ((IFormulaValues)engine).CompileFormula(text, AppliesTo.FirstRow, AppliesTo.FirstColumn, null, false, FormulaContext3.General, true);
          }
          catch (InvalidFormulaException ex)
          {
            CellRange4 cell = new CellRange4(AppliesTo.FirstRow, AppliesTo.FirstColumn, 1, 1);
            // The error is rewrapped so that the message names the first cell of the range.
            throw new InvalidFormulaException("The dataBar's formula in " + cell.ToString() + " is invalid! [" + ex.Message + "]");
          }
          yield return formula;
        }
        else
        {
          yield return threshold.Value.ToString();
        }
      }
    }

    public override void SetFormulas(IEnumerable<object> formulas, IFormulaValues formulaValues)
    {
      // Formulas pair with Thresholds by position. Entries for non-formula thresholds are skipped
      // but still advance the index, and a sequence longer than Thresholds makes the index access
      // throw.
      int index = 0;
      foreach (object formula in formulas)
      {
        ConditionalValue threshold = Thresholds[index];
        if (threshold.IsFormula)
        {
          threshold.Value = "=" + formulaValues.GetFormattedObjectText(formula, AppliesTo.FirstRow, AppliesTo.FirstColumn, null, FormulaFormat.General, true, false, false);
        }
        index++;
      }
    }

    public override ConditionalFormatRule CreateResult(int row, int column, object value, InvariantFormats culture)
    {
      // Null or non-numeric values, a wrong threshold count and caught failures give this empty
      // result. A null return means that a threshold did not resolve.
      ConditionalFormatRule result = new ConditionalFormatRule();
      if (value != null)
      {
        double? v = ValueConverter.ToNullableDouble(value, culture);
        if (v.HasValue && Thresholds.Count == 2)
        {
          try
          {
            double doubleValue = v.Value;
            DataBarRule bar = new DataBarRule();
            result.HideText = !HideValues;
            // The scale is resolved only at the first cell processed after a refresh. Relative Num
            // or Formula thresholds are therefore evaluated at that cell and reused for the rest
            // of the range.
            if (!RangeCalculated)
            {
              double? valueMin = GetThresholdValue(row, column, Thresholds[0], culture);
              if (!valueMin.HasValue)
              {
                return null;
              }
              double? valueMax = GetThresholdValue(row, column, Thresholds[1], culture);
              if (!valueMax.HasValue)
              {
                return null;
              }
              // Min and Max put the ends in order even if Thresholds[0] resolves above
              // Thresholds[1]: 80 and 20 give actualMin 20 and actualMax 80.
              actualMin = Math.Min(valueMin.Value, valueMax.Value);
              actualMax = Math.Max(valueMin.Value, valueMax.Value);
              RangeCalculated = true;
              invalidated = false;
            }
            // Simple rules keep Padding and MaxWidth at zero and take the length bounds from the
            // new bar's own MinPercent and MaxPercent.
            if (!IsExtended)
            {
              bar.BarColor = BarFill;
              bar.Padding = 0d;
              bar.MaxWidth = 0d;
              bar.MinWidth = GetSimpleLength(doubleValue, actualMin, actualMax, bar.MinPercent, bar.MaxPercent);
            }
            else
            {
              bar.IsGradient = UseAutoRange;
              bar.MinPercent = MinPercent;
              bar.MaxPercent = MaxPercent;
              bar.HasBorder = SolidFill;
              double axis = -1d;
              // GetBarLength returns a signed length, negative for bars on the negative side of
              // the axis. It reports the axis fraction through axis, which becomes Padding.
              bar.MinWidth = GetBarLength(doubleValue, actualMin, actualMax, bar.MinPercent, bar.MaxPercent, AxisPosition, out axis);
              bar.Padding = axis;
              // Without an axis, the left-to-right and context directions leave MaxWidth at zero.
              // Right-to-left sets MaxWidth to the space left after the bar, so a length of 0.3
              // gives 0.7.
              if (AxisPosition == AutoOrNoneMode.None)
              {
                if (Direction == TextDirection2.LeftToRight || Direction == TextDirection2.Context)
                {
                  bar.MaxWidth = 0d;
                }
                else if (Direction == TextDirection2.RightToLeft)
                {
                  bar.MaxWidth = 1d - bar.MinWidth;
                  bar.ShowText = true;
                }
              }
              else if (Direction == TextDirection2.LeftToRight || Direction == TextDirection2.Context)
              {
                // With an axis, MaxWidth is the axis offset for non-negative lengths and the axis
                // offset plus the negative length otherwise. For example, axis 0.25 and length
                // -0.18 give MaxWidth 0.07.
                if (bar.MinWidth >= 0d)
                {
                  bar.MaxWidth = bar.Padding;
                }
                else
                {
                  bar.MaxWidth = bar.Padding + bar.MinWidth;
                  bar.ShowText = true;
                }
              }
              else if (Direction == TextDirection2.RightToLeft)
              {
                // Right-to-left mirrors the axis, so 0.25 becomes 0.75, and the remaining width is
                // measured back from that point.
                bar.Padding = 1d - bar.Padding;
                if (bar.MinWidth >= 0d)
                {
                  bar.MaxWidth = bar.Padding - bar.MinWidth;
                  bar.ShowText = true;
                }
                else
                {
                  bar.MaxWidth = bar.Padding;
                }
              }
              if (!UseBaseBorder && doubleValue < 0d)
              {
                bar.FillColor = NegativeBorderColor;
              }
              else
              {
                bar.FillColor = BorderColor;
              }
              if (!UseNegativeFill && doubleValue < 0d)
              {
                bar.BarColor = NegativeFill;
              }
              else
              {
                bar.BarColor = BarFill;
              }
              bar.BorderColor = AxisColor;
            }
            result.DataBar = bar;
            result.UpdateFlags();
          }
          catch (Exception)
          {
            // Any failure drops the cached extremes so that the next call rescans the range. A
            // failure before the bar is attached leaves the result without one.
            ClearExtremes();
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Resolves one threshold to a number for the given cell. Kinds outside the switch, and
    /// Percent, Formula or Percentile thresholds that do not resolve, yield 0. Only an unresolved
    /// Num threshold yields null.
    /// </summary>
    private double? GetThresholdValue(int row, int column, ConditionalValue threshold, InvariantFormats culture)
    {
      double result = 0d;
      double? number = null;
      switch (threshold.kind)
      {
        case ColorScaleValueType.AutoMin:
          if (!HasExtremes())
          {
            LoadExtremes();
          }
          result = minValue.Value;
          // AutoMin never goes above zero: a range minimum of 5 gives 0, while -5 stays -5.
          if (result > 0d)
          {
            result = 0d;
          }
          break;
        case ColorScaleValueType.Min:
          if (!HasExtremes())
          {
            LoadExtremes();
          }
          result = minValue.Value;
          break;
        case ColorScaleValueType.AutoMax:
          if (!HasExtremes())
          {
            LoadExtremes();
          }
          result = maxValue.Value;
          // AutoMax never goes below zero, mirroring AutoMin: a maximum of -3 gives 0.
          if (result < 0d)
          {
            result = 0d;
          }
          break;
        case ColorScaleValueType.Max:
          if (!HasExtremes())
          {
            LoadExtremes();
          }
          result = maxValue.Value;
          break;
        case ColorScaleValueType.Num:
          ValidationCell numberCell = new ValidationCell(threshold.Value, AppliesTo.FirstRow, AppliesTo.FirstColumn, culture, ValidationType.Custom);
          // The threshold text is evaluated as a numeric condition anchored at the range's first
          // cell. The stored worksheet is the context, and the as-cast yields null if that
          // worksheet is not a CalcContext3.
          number = numberCell.GetNumericCondition((object)worksheet as CalcContext3, row, column);
          if (number.HasValue)
          {
            result = number.Value;
          }
          else
          {
            return null;
          }
          break;
        case ColorScaleValueType.Percent:
          ValidationCell percentCell = new ValidationCell(threshold.Value, AppliesTo.FirstRow, AppliesTo.FirstColumn, culture, ValidationType.Custom);
          number = percentCell.GetNumericCondition((object)worksheet as CalcContext3, row, column);
          if (number.HasValue)
          {
            if (!HasExtremes())
            {
              LoadExtremes();
            }
            // Percent interpolates between the range extremes: min 10, max 110 and 25 give 10 +
            // 100 * 0.25 = 35.
            result = minValue.Value + (maxValue.Value - minValue.Value) * number.Value * 0.01;
          }
          break;
        case ColorScaleValueType.Formula:
          ValidationCell formulaCell = new ValidationCell(threshold.Value, AppliesTo.FirstRow, AppliesTo.FirstColumn, culture, ValidationType.Custom);
          number = formulaCell.GetNumericCondition((object)worksheet as CalcContext3, row, column);
          if (number.HasValue)
          {
            result = number.Value;
          }
          break;
        case ColorScaleValueType.Percentile:
          ValidationCell percentileCell = new ValidationCell(threshold.Value, AppliesTo.FirstRow, AppliesTo.FirstColumn, culture, ValidationType.Custom);
          number = percentileCell.GetNumericCondition((object)worksheet as CalcContext3, row, column);
          if (number.HasValue)
          {
            double[] values = worksheet.GetNumbers(AppliesTo).ToArray();
            int length = values.Length;
            Array.Sort<double>(values, new AscendingDoubleComparer());
            // Percentile interpolates linearly between sorted neighbours. With 5 values and 30,
            // the position is 4 * 0.3 = 1.2, so the result is values[1] plus 0.2 of the gap to
            // values[2].
            double position = (length - 1) * (number.Value * 0.01);
            double fraction = position % 1d;
            if (fraction == 0d)
            {
              result = values[(int)position];
            }
            else
            {
              result = values[(int)position] + fraction * (values[(int)position + 1] - values[(int)position]);
            }
          }
          break;
      }
      return result;
    }

    private void LoadExtremes()
    {
      // Reads the numbers through the stored worksheet, so Evaluate or the PriorityIndex setter
      // must have supplied it.
      IEnumerable<double> numbers = worksheet.GetNumbers(AppliesTo);
      maxValue = DoubleExtremes.Max(numbers);
      minValue = DoubleExtremes.Min(numbers);
    }

    private bool HasExtremes()
    {
      // Both bounds must be present for the cache to count as loaded.
      return minValue.HasValue && maxValue.HasValue;
    }

    private void ClearExtremes()
    {
      minValue = null;
      maxValue = null;
    }

    /// <summary>
    /// Maps value linearly onto the percent bounds and clamps at both ends. Min 0, max 200, value
    /// 50 and bounds 10 and 90 give 0.1 + 0.25 * 0.8 = 0.3. When min equals max, a value at that
    /// point gets the fixed midpoint 0.5.
    /// </summary>
    private double GetSimpleLength(double value, double min, double max, int minPercent, int maxPercent)
    {
      double lower = minPercent * 0.01;
      double upper = maxPercent * 0.01;
      double length = lower;
      if (max == min)
      {
        if (value < min)
        {
          length = lower;
        }
        else if (value > max)
        {
          length = upper;
        }
        else
        {
          length = 0.5;
        }
      }
      else if (value >= max)
      {
        length = upper;
      }
      else if (value <= min)
      {
        length = lower;
      }
      else
      {
        length = lower + (value - min) / (max - min) * (upper - lower);
      }
      return length;
    }

    /// <summary>
    /// Dispatches on the axis mode. None and any unlisted mode use the axis-free calculation.
    /// </summary>
    private double GetBarLength(double value, double min, double max, int minPercent, int maxPercent, AutoOrNoneMode axisPosition, out double axis)
    {
      double length = -1d;
      switch (axisPosition)
      {
        case AutoOrNoneMode.Automatic:
          length = GetAutoAxisLength(value, min, max, minPercent, maxPercent, out axis);
          break;
        case AutoOrNoneMode.Middle:
          length = GetMiddleAxisLength(value, min, max, minPercent, maxPercent, out axis);
          break;
        case AutoOrNoneMode.None:
        default:
          length = GetNoAxisLength(value, min, max, minPercent, maxPercent, out axis);
          break;
      }
      return length;
    }

    /// <summary>
    /// Same clamped linear mapping as GetSimpleLength, with the axis reported at 0.
    /// </summary>
    private double GetNoAxisLength(double value, double min, double max, int minPercent, int maxPercent, out double axis)
    {
      axis = 0d;
      double lower = minPercent * 0.01;
      double upper = maxPercent * 0.01;
      double length = lower;
      if (max == min)
      {
        if (value < min)
        {
          length = lower;
        }
        else if (value > max)
        {
          length = upper;
        }
        else
        {
          length = 0.5;
        }
      }
      else if (value >= max)
      {
        length = upper;
      }
      else if (value <= min)
      {
        length = lower;
      }
      else
      {
        length = lower + (value - min) / (max - min) * (upper - lower);
      }
      return length;
    }

    /// <summary>
    /// Places the axis at the centre (0.5) and lets each side use at most half of the span. Lengths
    /// are signed, negative on the negative side.
    /// </summary>
    private double GetMiddleAxisLength(double value, double min, double max, int minPercent, int maxPercent, out double axis)
    {
      axis = 0.5;
      double lower = minPercent * 0.01;
      double upper = maxPercent * 0.01;
      double length = lower;
      double span = upper - lower;
      // In a non-negative range, values scale by value / max. With lower 0.1, span 0.8 and max
      // 100, value 50 gives 0.1 + 0.5 * 0.4 = 0.3.
      if (max > 0d && min >= 0d)
      {
        if (max == min)
        {
          length = lower + 0.5 * span;
        }
        else if (value >= max)
        {
          length = lower + 0.5 * span;
        }
        else if (value <= min)
        {
          length = lower + min / max * 0.5 * span;
        }
        else
        {
          length = lower + Math.Abs(value / max) * 0.5 * span;
        }
      }
      else if (max > 0d && min < 0d)
      {
        // In a mixed range, the side with the larger magnitude gets the full half span. With max
        // 100, min -50, lower 0.1 and span 0.8, positiveLimit is 0.4 and negativeLimit is -(0.1 +
        // 0.5 * 0.4) = -0.3. Value 50 then gives 0.2, and -25 gives -0.15.
        double positiveLimit = max > Math.Abs(min) ? 0.5 * span : lower + max / Math.Abs(min) * span * 0.5;
        double negativeLimit = max > Math.Abs(min) ? -(lower + Math.Abs(min) / max * span * 0.5) : -0.5 * span;
        if (value > 0d)
        {
          if (value >= max)
          {
            length = positiveLimit;
          }
          else
          {
            length = value / max * positiveLimit;
          }
        }
        else if (value < 0d)
        {
          if (value <= min)
          {
            length = negativeLimit;
          }
          else
          {
            length = value / min * negativeLimit;
          }
        }
        else
        {
          // Zero gets the minimum length.
          length = lower;
        }
      }
      else if (max <= 0d && min < 0d)
      {
        // A non-positive range mirrors the non-negative case with negative lengths, scaling by
        // value / min.
        if (max == min)
        {
          length = -(lower + 0.5 * span);
        }
        else if (value >= max)
        {
          length = -(lower + max / min * 0.5 * span);
        }
        else if (value <= min)
        {
          length = -(lower + 0.5 * span);
        }
        else
        {
          length = -(lower + value / min * 0.5 * span);
        }
      }
      else if (max == 0d && min == 0d)
      {
        length = lower;
      }
      else
      {
        // Any other combination, such as NaN bounds, reports the axis as -1.
        axis = -1d;
      }
      return length;
    }

    /// <summary>
    /// Places the axis from the data: at 0 for non-negative ranges, at 1 for non-positive ranges,
    /// at |min| / range for mixed ranges and at 0.5 when both bounds are zero.
    /// </summary>
    private double GetAutoAxisLength(double value, double min, double max, int minPercent, int maxPercent, out double axis)
    {
      double lower = minPercent * 0.01;
      double upper = maxPercent * 0.01;
      double length = lower;
      double range = Math.Abs(max - min);
      double span = upper - lower;
      if (max > 0d && min >= 0d)
      {
        axis = 0d;
        if (min == max)
        {
          if (value < min)
          {
            length = lower;
          }
          else if (value > max)
          {
            length = upper;
          }
          else
          {
            length = lower + 0.5 * span;
          }
        }
        else if (value <= min)
        {
          length = lower;
        }
        else if (value >= max)
        {
          length = upper;
        }
        else
        {
          length = lower + (value - min) / range * span;
        }
      }
      else if (max > 0d && min < 0d)
      {
        // With min -50 and max 150, the range is 200 and the axis is 0.25. With bounds 10 and 90,
        // value 100 gives 0.1 + 100 / 200 * 0.8 = 0.5, and -20 gives -0.1 - 0.08 = -0.18.
        axis = Math.Abs(min) / range;
        if (value >= max)
        {
          length = upper - axis;
        }
        else if (value <= min)
        {
          length = -(axis + lower);
        }
        else if (value == 0d)
        {
          length = lower;
        }
        else if (value > 0d)
        {
          length = lower + (value - 0d) / range * span;
        }
        else
        {
          length = -lower + (value - 0d) / range * span;
        }
      }
      else if (max <= 0d && min < 0d)
      {
        axis = 1d;
        if (max == min)
        {
          if (value < min)
          {
            length = -upper;
          }
          else if (value > max)
          {
            length = lower;
          }
          else
          {
            length = -(lower + 0.5 * span);
          }
        }
        else if (value >= max)
        {
          length = -lower;
        }
        else if (value <= min)
        {
          length = -upper;
        }
        else
        {
          // Lengths grow more negative as value moves from max toward min, running from -lower at
          // max to -upper at min.
          length = -lower + (value - max) / range * span;
        }
      }
      else if (max == 0d && min == 0d)
      {
        axis = 0.5;
        if (value > 0d)
        {
          length = lower + 0.5 * span;
        }
        else if (value < 0d)
        {
          length = -(lower + 0.5 * span);
        }
        else
        {
          length = lower;
        }
      }
      else
      {
        // Other combinations, such as NaN bounds, report the axis as -1.
        axis = -1d;
      }
      return length;
    }
  }
}
