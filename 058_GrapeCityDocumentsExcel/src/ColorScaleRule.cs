/*
 * Applies a two- or three-color scale conditional format, giving each numeric cell in the rule's
 * ranges a solid fill whose color is blended between threshold colors. Evaluate accepts cells that
 * convert to a number and stores the worksheet; CreateResult then calls CreateFill, which on first
 * use resolves the Thresholds into sorted bound values through GetThresholdValue and caches them
 * behind ThresholdsReady. Min, Max and Percent thresholds share the cached range extremes min and
 * max, which are computed lazily from the sheet's numbers. Refresh, also run when AppliesTo is
 * set, clears the extremes and ThresholdsReady so the next fill recomputes them. An exception
 * while filling sets hasError, and after that no later cell is matched or colored.
 */
namespace GrapeCity.Documents.Excel
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Linq;
  using System.Xml;

  internal class ColorScaleRule : ConditionalFormatRule2
  {
    /// <summary>
    /// Scale type given by the parameterless constructor; the constructor seeds default thresholds
    /// and colors only for TwoColorScale or ThreeColorScale, so other types start with empty lists.
    /// </summary>
    private const ColorScaleType UnspecifiedScaleType = (ColorScaleType)100;

    /// <summary>
    /// Set by CreateFill once minValue, midValue, maxValue and the bound colors are cached; while
    /// it is true, later cells reuse those bounds instead of re-evaluating the thresholds.
    /// </summary>
    public bool ThresholdsReady;

    private readonly ColorScaleType scaleType;
    private double minValue;
    private double midValue;
    private double maxValue;
    private ExcelColor minColor;
    private ExcelColor midColor;
    private ExcelColor maxColor;
    private Worksheet4 sheet;
    /// <summary>
    /// Set when CreateFill throws; Evaluate and CreateResult check it, and nothing shown here
    /// clears it again.
    /// </summary>
    private bool hasError;
    /// <summary>
    /// Cached extremes of the numbers in AppliesTo; HasExtremes treats the pair as computed only
    /// when both are non-null.
    /// </summary>
    private double? min;
    private double? max;
    public Worksheet4 Sheet
    {
      set
      {
        sheet = value;
      }
    }

    /// <summary>
    /// Rebuilds cachedRangeSet for the new ranges and calls Refresh, because extremes and bounds
    /// cached for the old ranges would no longer match.
    /// </summary>
    public override RangeList AppliesTo
    {
      set 
      {
        ranges = value;
        if (ranges != null)
          cachedRangeSet = ranges.ToSet();
        else
          cachedRangeSet = null;
        Refresh();
      }
    }

    public ColorScaleType ScaleType {
      get { return scaleType; }
    }

    public ColorScaleRule() : this(UnspecifiedScaleType)
    {
    }

    public List<ConditionalValue> Thresholds = new List<ConditionalValue>();
    public List<ExcelColor> Colors = new List<ExcelColor>();
    /// <summary>
    /// Two-color scales default to Min and Max thresholds, and three-color scales add a
    /// 50th-percentile midpoint; every seeded threshold gets an RGB color with all features set.
    /// </summary>
    public ColorScaleRule(ColorScaleType type)
    {
      scaleType = type;

      if(type == ColorScaleType.TwoColorScale)
      {
        ConditionalValue lower = new ConditionalValue() {kind = ColorScaleValueType.Min};
        Thresholds.Add(lower);
        ConditionalValue upper = new ConditionalValue() {kind = ColorScaleValueType.Max};
        Thresholds.Add(upper);
        ExcelColor lowerColor = new ExcelColor()
        {
          Kind = ColorKind.RGB
        };
        lowerColor.Value = ExcelColor.ParseHex("");
        lowerColor.SetAllFeatures();
        Colors.Add(lowerColor);
        ExcelColor upperColor = new ExcelColor()
        {
          Kind = ColorKind.RGB
        };
        upperColor.Value = ExcelColor.ParseHex("");
        upperColor.SetAllFeatures();
        Colors.Add(upperColor);
      }
      else if(type == ColorScaleType.ThreeColorScale)
      {
        ConditionalValue lower = new ConditionalValue() { kind = ColorScaleValueType.Min };
        Thresholds.Add(lower);
        ConditionalValue middle = new ConditionalValue() { kind = ColorScaleValueType.Percentile, Value = "50" };
        Thresholds.Add(middle);
        ConditionalValue upper = new ConditionalValue() { kind = ColorScaleValueType.Max };
        Thresholds.Add(upper);
        ExcelColor lowerColor = new ExcelColor()
        {
          Kind = ColorKind.RGB
        };
        lowerColor.Value = ExcelColor.ParseHex("");
        lowerColor.SetAllFeatures();
        Colors.Add(lowerColor);
        ExcelColor middleColor = new ExcelColor()
        {
          Kind = ColorKind.RGB
        };
        middleColor.Value = ExcelColor.ParseHex("");
        middleColor.SetAllFeatures();
        Colors.Add(middleColor);
        ExcelColor upperColor = new ExcelColor()
        {
          Kind = ColorKind.RGB
        };
        upperColor.Value = ExcelColor.ParseHex("");
        upperColor.SetAllFeatures();
        Colors.Add(upperColor);
      }
    }

    /// <summary>
    /// Matches only a non-null value that converts to a number under the workbook culture, with at
    /// least two thresholds and two colors and no earlier error. It stores worksheet in sheet
    /// because CreateResult, GetThresholdValue and Interpolate all read that field.
    /// </summary>
    public override bool Evaluate(Worksheet4 worksheet, int row, int column, object value)
    {
      if(value != null && !hasError)
      {
        var number = ValueConverter.ToNullableDouble(value, worksheet.Workbook.Culture);
        if(number != null)
        {
          if(Thresholds.Count >= 2 && Colors.Count >= 2)
          {
            this.sheet = worksheet;
            return true;
          }
        }
      }
      return false;
    }

    public override void Refresh()
    {
      // Clearing both caches makes the next CreateFill recompute extremes and bounds from current
      // cell data.
      ResetExtremes();
      ThresholdsReady = false;
    }

    public override ConditionalFormatRule2 Clone4()
    {
      var clone = (ColorScaleRule)base.Clone4();
      // 这里做一个深层复制
      clone.Thresholds = new List<ConditionalValue>();
      // Each threshold is copied individually, so setting a threshold Value on the clone leaves
      // this rule's thresholds unchanged.
      foreach (var threshold in this.Thresholds)
        clone.Thresholds.Add(threshold.Copy());
      clone.Colors = new List<ExcelColor>();
      foreach (var color in this.Colors)
        clone.Colors.Add(color);

      return clone;
    }

    /// <summary>
    /// Runs lazily, one threshold per item enumerated. A threshold with no value or marked
    /// automatic first receives a value computed at the first cell of AppliesTo; formula thresholds
    /// are then compiled relative to that cell, and all others yield their value as text.
    /// </summary>
    public override IEnumerable<object> GetFormulas(IWorksheet3 source)
    {
      var worksheet = source;
      foreach(var threshold in this.Thresholds)
      {
        if(threshold.Value == null || threshold.IsAutomatic)
        {
          if(!HasExtremes())
          {
            var numbers = worksheet.EnumerateNumbers(this.AppliesTo);
            this.max = DoubleExtremes.Max(numbers);
            this.min = DoubleExtremes.Min(numbers);
          }
          threshold.Value = GetThresholdValue(this.AppliesTo.FirstRow, this.AppliesTo.FirstColumn, threshold);
        }
        if(threshold.IsFormula)
        {
          object formula = null;
          try
          {
            // Substring(1) drops the leading character, matching the "=" that SetFormulas prepends
            // to formula text.
            formula = ((IFormulaValues)worksheet.Calculator).CompileFormula(threshold.Value.ToString().Substring(1), this.AppliesTo.FirstRow, this.AppliesTo.FirstColumn, null, false, FormulaContext3.General, true);
          }
          catch(InvalidFormulaException exception)
          {
            // Rewraps the error so it names the anchor cell, giving "The condition's formula in
            // <cell> is invalid! [<message>]".
            string[] parts = new string[5];
            parts[0] = "The condition's formula in ";
            int index = 1;
            CellRange4 cell = new CellRange4(this.AppliesTo.FirstRow, this.AppliesTo.FirstColumn, 1, 1);
            parts[index] = cell.ToString();
            parts[2] = " is invalid! [";
            parts[3] = exception.Message;
            parts[4] = "]";
            throw new InvalidFormulaException(string.Concat(parts));
          }
          yield return formula;
        }
        else
        {
          yield return threshold.Value.ToString();
        }
      }
    }

    /// <summary>
    /// Pairs formulas with Thresholds by position; only formula thresholds get their text
    /// regenerated with a "=" prefix, but every item advances index so the positions stay aligned.
    /// </summary>
    public override void SetFormulas(IEnumerable<object> formulas, IFormulaValues values)
    {
      int index = 0;
      foreach(var formula in formulas)
      {
        ConditionalValue threshold = this.Thresholds[index];
        if(threshold.IsFormula)
        {
          threshold.Value = "=" + values.GetFormattedObjectText(formula, this.AppliesTo.FirstRow, this.AppliesTo.FirstColumn, null, FormulaFormat.General, true, false, false);
        }
        index++;
      }
    }

    /// <summary>
    /// Always returns a rule; its fill is set only when the value is numeric, there is no earlier
    /// error and CreateFill succeeds. The smaller of the two counts is passed, so thresholds or
    /// colors beyond that count are ignored.
    /// </summary>
    public override ConditionalFormatRule CreateResult(int row, int column, object value, InvariantFormats formats)
    {
      ConditionalFormatRule result = new ConditionalFormatRule();
      if(value != null && !hasError)
      {
        System.Nullable<double> number = ValueConverter.ToNullableDouble(value, this.sheet.Workbook.Culture);
        if(number != null)
        {
          int thresholdCount = this.Thresholds.Count;
          int colorCount = this.Colors.Count;
          if(thresholdCount >= 2 && colorCount >= 2)
          {
            double cellValue = (double)number;
            StyleBase fill = this.CreateFill(row, column, cellValue, Math.Min(thresholdCount, colorCount));
            if(fill != null)
            {
              result.Style.Fill = fill;
            }
          }
        }
      }
      result.UpdateFlags();
      return result;
    }

    /// <summary>
    /// With two bounds, a value approximately equal to a bound takes that bound's color, and any
    /// other value is blended. For example, min 10, max 30 and value 15 give ratio 0.25. With three
    /// or more, only the first three thresholds and colors are used, and the value is blended
    /// within whichever half contains it.
    /// </summary>
    private StyleBase CreateFill(int row, int column, double value, int count)
    {
      PatternFillStyle fill = new PatternFillStyle();
      fill.PatternType = FillPattern.Solid;
      try
      {
        double ratio = 0.0;
        List<double> values = new List<double>();
        if(count == 2)
        {
          if(!this.ThresholdsReady)
          {
            values.Clear();
            values.Add(this.GetThresholdValue(row, column, this.Thresholds[0]));
            values.Add(this.GetThresholdValue(row, column, this.Thresholds[1]));

            // Sorting keeps minValue at or below maxValue even when thresholds are out of order,
            // such as a Num threshold below the range minimum; the colors keep their list order
            // regardless.
            values.Sort();

            this.minValue = values[0];
            this.maxValue = values[1];

            minColor = this.Colors[0];
            maxColor = this.Colors[1];

            this.ThresholdsReady = true;
            this.invalidated = false;
          }
          // Tolerant comparisons send values at a bound straight to that bound's color without
          // interpolation.
          if(DoubleExtensions.IsApproxEqual(value, this.maxValue))
          {
            fill.Background = this.maxColor;
          }
          else if(DoubleExtensions.IsApproxEqual(value, this.minValue))
          {
            fill.Background = this.minColor;
          }
          else
          {
            ratio = this.GetRatio(value, this.minValue, this.maxValue);
            fill.Background = this.Interpolate(ratio, this.minColor, this.maxColor);
          }
        }
        else if(count >= 3)
        {
          if(!this.ThresholdsReady)
          {
            values.Clear();
            values.Add(this.GetThresholdValue(row, column, this.Thresholds[0]));
            values.Add(this.GetThresholdValue(row, column, this.Thresholds[1]));
            values.Add(this.GetThresholdValue(row, column, this.Thresholds[2]));

            values.Sort();

            this.minValue = values[0];
            this.midValue = values[1];
            this.maxValue = values[2];

            minColor = this.Colors[0];
            midColor = this.Colors[1];
            maxColor = this.Colors[2];

            this.ThresholdsReady = true;
            this.invalidated = false;
          }
          if(DoubleExtensions.IsApproxEqual(value, this.maxValue))
          {
            fill.Background = this.maxColor;
          }
          else if(DoubleExtensions.IsApproxEqual(value, this.midValue))
          {
            fill.Background = this.midColor;
          }
          else if(DoubleExtensions.IsApproxEqual(value, this.minValue))
          {
            fill.Background = this.minColor;
          }
          else if(DoubleExtensions.IsLessThan(value, this.midValue))
          {
            ratio = this.GetRatio(value, this.minValue, this.midValue);
            fill.Background = this.Interpolate(ratio, this.minColor, this.midColor);
          }
          else
          {
            ratio = this.GetRatio(value, this.midValue, this.maxValue);
            fill.Background = this.Interpolate(ratio, this.midColor, this.maxColor);
          }
        }
      }
      catch(Exception)
      {
        // Any failure disables the rule for all later cells and drops the cached extremes;
        // returning null leaves the result without a fill.
        hasError = true;
        ResetExtremes();
        return null;
      }
      fill.Flags |= FillParts.Background | FillParts.PatterType;
      return fill;
    }

    /// <summary>
    /// Min and Max come from the cached extremes. Num and Formula evaluate threshold.Value anchored
    /// at the first cell of AppliesTo and computed for (row, column). Percent maps p onto min +
    /// (max - min) * p / 100, so min 10, max 30 and p 25 give 15. Percentile interpolates within
    /// the sorted numbers. An unrecognized kind, or a condition that evaluates to null, yields 0.
    /// </summary>
    private double GetThresholdValue(int row, int column, ConditionalValue threshold)
    {
      double result = 0;
      System.Nullable<double> condition = new double?();
      ColorScaleValueType kind = threshold.kind;
      if(kind == ColorScaleValueType.Min)
      {
        if(!HasExtremes())
        {
          ComputeExtremes();
        }
        result = min.Value;
      }
      else if(kind == ColorScaleValueType.Max)
      {
        if(!HasExtremes())
        {
          ComputeExtremes();
        }
        result = max.Value;
      }
      else if(kind == ColorScaleValueType.Num)
      {
        var cell = new ValidationCell(threshold.Value, this.AppliesTo.FirstRow, this.AppliesTo.FirstColumn, this.sheet.Workbook.Culture, ValidationType.Custom);
        condition = cell.GetNumericCondition(this.sheet as CalcContext3, row, column);
        if(condition != null)
        {
          result = (double)condition;
        }
      }
      else if(kind == ColorScaleValueType.Percent)
      {
        var cell = new ValidationCell(threshold.Value, this.AppliesTo.FirstRow, this.AppliesTo.FirstColumn, this.sheet.Workbook.Culture, ValidationType.Custom);
        condition = cell.GetNumericCondition(this.sheet as CalcContext3, row, column);
        if(condition != null)
        {
          if(!HasExtremes())
          {
            ComputeExtremes();
          }
          result = this.min.Value + (this.max.Value - this.min.Value) * (double)condition * 0.01;
        }
      }
      else if(kind == ColorScaleValueType.Formula)
      {
        var cell = new ValidationCell(threshold.Value, this.AppliesTo.FirstRow, this.AppliesTo.FirstColumn, this.sheet.Workbook.Culture, ValidationType.Custom);
        condition = cell.GetNumericCondition(this.sheet as CalcContext3, row, column);
        if(condition != null)
        {
          result = (double)condition;
        }
      }
      else if(kind == ColorScaleValueType.Percentile)
      {
        var cell = new ValidationCell(threshold.Value, this.AppliesTo.FirstRow, this.AppliesTo.FirstColumn, this.sheet.Workbook.Culture, ValidationType.Custom);
        condition = cell.GetNumericCondition(this.sheet as CalcContext3, row, column);
        if(condition != null)
        {
          var numbers = this.sheet.GetNumbers(this.AppliesTo).ToArray();
          int length = numbers.Length;
          Array.Sort(numbers, new AscendingDoubleComparer());
          // Linear interpolation between neighbouring ranks. With sorted numbers [1, 2, 3, 4, 10],
          // p 50 gives position 2 and the value 3; p 30 gives position 1.2, which is 2 + 0.2 * (3
          // - 2) = 2.2.
          double position = (length - 1) * ((double)condition * 0.01);
          double fraction = position % 1;
          if(fraction == 0)
          {
            result = numbers[(int)position];
          }
          else
          {
            result = numbers[(int)position] + fraction * (numbers[(int)position + 1] - numbers[(int)position]);
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Clamps to 0 at or below lower and to 1 at or above upper, so equal bounds return before the
    /// division and never divide by zero.
    /// </summary>
    private double GetRatio(double value, double lower, double upper)
    {
      if(value <= lower)
      {
        return 0;
      }
      if(value >= upper)
      {
        return 1;
      }
      return (value - lower) / (upper - lower);
    }

    /// <summary>
    /// Converts both colors to Color2 through the sheet's CellValues and blends the four channels
    /// linearly, keeping any channel that is equal in both. For example, ratio 0.25 from 0 to 200
    /// gives 50. The blended channels are packed as bytes into an int; a ratio outside 0..1 leaves
    /// Value unset.
    /// </summary>
    private ExcelColor Interpolate(double ratio, ExcelColor from, ExcelColor to)
    {
      ExcelColor result = new ExcelColor()
      {
        Kind = ColorKind.RGB
      };
      if(0 <= ratio && ratio <= 1)
      {
        Color2 start = ((IWorksheetRange)this.sheet.CellValues).GetCellValue(from);
        double startA = start.ff;
        double startR = start.fc;
        double startG = start.fd;
        double startB = start.fe;
        Color2 end = ((IWorksheetRange)this.sheet.CellValues).GetCellValue(to);
        double endA = end.ff;
        double endR = end.fc;
        double endG = end.fd;
        double endB = end.fe;
        double alpha = startA == endA ? startA : startA * (1 - ratio) + endA * ratio;
        double red = startR == endR ? startR : startR * (1 - ratio) + endR * ratio;
        double green = startG == endG ? startG : startG * (1 - ratio) + endG * ratio;
        double blue = startB == endB ? startB : startB * (1 - ratio) + endB * ratio;
        result.Value = unchecked((int)(((byte)alpha << 24) | ((byte)red << 16) | ((byte)green << 8) | (byte)blue));
      }
      result.Flags = ColorParts.All;
      return result;
    }

    private void ComputeExtremes()
    {
      // Both extremes are taken from the same sequence, so min and max always describe the same
      // cell data.
      var numbers = this.sheet.GetNumbers(this.AppliesTo);
      this.max = DoubleExtremes.Max(numbers);
      this.min = DoubleExtremes.Min(numbers);
    }

    private bool HasExtremes()
    {
      return min != null && max != null;
    }

    private void ResetExtremes()
    {
      min = null;
      max = null;
    }
  }
}
