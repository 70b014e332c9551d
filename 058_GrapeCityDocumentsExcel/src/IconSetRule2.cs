/*
 * Chooses an icon for each numeric cell of a conditional format range from three to five
 * thresholds. Evaluate accepts numeric cells when the threshold count is in range, and it keeps
 * the sheet. CreateResult calls GetIconLevel, which resolves every threshold once per refresh into
 * thresholdValues and then finds the band that holds the value. The band index may be reversed and
 * is mapped either to a custom icon in IconStates or to that index within the current icon set
 * type. Range extremes for Percent thresholds are cached in minValue and maxValue and cleared by
 * Refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
  internal class IconSetRule2 : ConditionalFormatRule2
  {
    private IconSetType2 iconSetType = IconSetType2.Icon3TrafficLights1;
    public List<ConditionalValue> Thresholds = new List<ConditionalValue>();
    public bool ShowIconOnly;
    public bool ReverseOrder;
    public bool HideValues = true;
    public bool RangeCalculated;
    /// <summary>
    /// Per-level icon choices copied from the icon set table. The default constructor leaves it
    /// null.
    /// </summary>
    public CellList IconStates;
    private Worksheet4 worksheet;
    /// <summary>
    /// Resolved threshold numbers in the same order as Thresholds, valid while RangeCalculated is
    /// true.
    /// </summary>
    private double[] thresholdValues;
    private double? minValue;
    private double? maxValue;

    public new IconSetType2 PriorityIndex
    {
      get
      {
        return this.iconSetType;
      }
      set
      {
        // Only a real change rebuilds the icon states and thresholds, so assigning the same type
        // keeps custom icons and edited thresholds. The new thresholds are the default percent
        // splits for the set's icon count.
        if (this.iconSetType != value)
        {
          this.iconSetType = value;
          this.IconStates = new CellList(IconSetTable.GetIcons(this.iconSetType).Clone() as IconSetSelection[]);
          Thresholds = CreateThresholds(IconSetTable.GetIcons(this.iconSetType).Count());
          Refresh();
        }
      }
    }

    public new Worksheet4 Name
    {
      set
      {
        // Stores the sheet used as the calculation context and as the source of the range's
        // numbers.
        worksheet = value;
      }
    }

    public bool IsCustom
    {
      get
      {
        // The rule counts as custom once its icon states have been changed, as tracked by their
        // Modified flag.
        return this.IconStates != null && this.IconStates.Modified;
      }
      set
      {
        this.IconStates.Modified = value;
      }
    }

    public override bool IsExtended
    {
      get
      {
        // Custom icons, or an icon set type that the table marks as extended, make the rule
        // extended.
        return IsCustom || IconSetTable.IsExtended(PriorityIndex);
      }
    }

    public override RangeList AppliesTo
    {
      set
      {
        // A new range makes the cached extremes and threshold numbers stale, so Refresh runs after
        // the range set is rebuilt.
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

    /// <summary>
    /// Initializes a new instance of the IconSetRule2 class
    /// </summary>
    public IconSetRule2()
      : this(0, IconSetType2.Icon3TrafficLights1)
    {
    }

    /// <summary>
    /// Initializes a new instance of the IconSetRule2 class
    /// </summary>
    /// <param name="length">the number of icons; 3 creates the default thresholds</param>
    /// <param name="type">the icon set type</param>
    public IconSetRule2(int length, IconSetType2 type = IconSetType2.Icon3TrafficLights1)
    {
      // Only length 3 builds icon states and thresholds. Other lengths, including the 0 passed by
      // the default constructor, leave Thresholds empty, so Evaluate rejects every cell until
      // thresholds are supplied.
      this.iconSetType = type;
      if (length == 3)
      {
        this.IconStates = new CellList(IconSetTable.GetIcons(this.iconSetType).Clone() as IconSetSelection[]);
        Thresholds = CreateThresholds(3);
      }
    }

    /// <summary>
    /// Builds evenly spaced percent thresholds starting at 0: 0, 25, 50 and 75 for four icons.
    /// Counts other than 3, 4 or 5 throw.
    /// </summary>
    public List<ConditionalValue> CreateThresholds(int length)
    {
      switch (length)
      {
        case 3:
          return new string[] { "0", "33", "67" }.Select(s => new ConditionalValue(s, ColorScaleValueType.Percent, true)).ToList();
        case 4:
          return new string[] { "0", "25", "50", "75" }.Select(s => new ConditionalValue(s, ColorScaleValueType.Percent, true)).ToList();
        case 5:
          return new string[] { "0", "20", "40", "60", "80" }.Select(s => new ConditionalValue(s, ColorScaleValueType.Percent, true)).ToList();
        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    public override bool Evaluate(Worksheet4 sheet, int row, int column, object value)
    {
      if (value != null)
      {
        if (ValueConverter.ToNullableDouble(value, sheet.Workbook.Culture).HasValue)
        {
          int count = Thresholds.Count;
          // This count check matches CreateResult, which handles only three to five thresholds.
          if (count >= 3 && count <= 5)
          {
            worksheet = sheet;
            return true;
          }
        }
      }
      return false;
    }

    public override void Refresh()
    {
      RangeCalculated = false;
      ClearExtremes();
    }

    public override ConditionalFormatRule2 Clone4()
    {
      // Thresholds and cached threshold numbers are copied element by element, and icon states
      // through their Clone, so the clone's edits and cache stay separate.
      IconSetRule2 clone = (IconSetRule2)base.Clone4();
      clone.Thresholds = new List<ConditionalValue>();
      foreach (ConditionalValue threshold in Thresholds)
      {
        clone.Thresholds.Add(threshold.Copy());
      }
      if (this.IconStates != null)
      {
        clone.IconStates = this.IconStates.Clone();
      }
      if (this.thresholdValues != null)
      {
        clone.thresholdValues = new double[this.thresholdValues.Length];
        for (int i = 0; i < this.thresholdValues.Length; i++)
        {
          clone.thresholdValues[i] = this.thresholdValues[i];
        }
      }
      return clone;
    }

    public override IEnumerable<object> GetFormulas(IWorksheet3 sheet)
    {
      foreach (ConditionalValue threshold in Thresholds)
      {
        // Empty or automatic thresholds get their number resolved at the range's first cell and
        // written back. Because this is an iterator, that happens only as the caller enumerates.
        if (threshold.Value == null || threshold.IsAutomatic)
        {
          if (!HasExtremes())
          {
            IEnumerable<double> numbers = sheet.EnumerateNumbers(AppliesTo);
            maxValue = DoubleExtremes.Max(numbers);
            minValue = DoubleExtremes.Min(numbers);
          }
          try
          {
            threshold.Value = GetThresholdValue(AppliesTo.FirstRow, AppliesTo.FirstColumn, threshold, sheet.Workbook.Culture);
          }
          catch (InvalidFormulaException ex)
          {
            CellRange4 cell = new CellRange4(AppliesTo.FirstRow, AppliesTo.FirstColumn, 1, 1);
            throw new InvalidFormulaException("The icon set rule's formula in " + cell.ToString() + " is invalid! [" + ex.Message + "]");
          }
        }
        if (threshold.IsFormula)
        {
          object formula = null;
          try
          {
            ICalcEngine engine = sheet.Calculator;
            // Formula text carries the leading "=" that SetFormulas adds, which is stripped before
            // compiling.
            string text = threshold.Value.ToString().Substring(1);
            formula = ((IFormulaValues)engine).CompileFormula(text, AppliesTo.FirstRow, AppliesTo.FirstColumn, null, false, FormulaContext3.General, true);
          }
          catch (InvalidFormulaException ex)
          {
            CellRange4 cell = new CellRange4(AppliesTo.FirstRow, AppliesTo.FirstColumn, 1, 1);
            throw new InvalidFormulaException("The icon set rule's formula in " + cell.ToString() + " is invalid! [" + ex.Message + "]");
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
      // Formulas pair with Thresholds by position. Skipped non-formula entries still advance the
      // index, and extra formulas make the index access throw.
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
      ConditionalFormatRule result = new ConditionalFormatRule();
      if (value != null)
      {
        double? v = ValueConverter.ToNullableDouble(value, culture);
        if (v.HasValue)
        {
          int length = Thresholds.Count;
          if (length >= 3 && length <= 5)
          {
            double doubleValue = v.Value;
            result.HideText = !HideValues;
            // Thresholds of 0, 33 and 67 percent over a range from 0 to 100 place 50 at level 1,
            // and ReverseOrder keeps it at 3 - 1 - 1 = 1. Value 80 moves from level 2 to level 0.
            int level = GetIconLevel(row, column, doubleValue, Thresholds, culture);
            if (ReverseOrder)
            {
              level = length - 1 - level;
            }
            if (IsCustom)
            {
              // Custom icons take both the set and the index from the chosen level's entry, so
              // each level may come from a different set.
              result.IconSet = new IconSetSelection() { IconIndex = IconStates[level].IconIndex, IconSet = IconStates[level].IconSet };
            }
            else
            {
              result.IconSet = new IconSetSelection() { IconIndex = level, IconSet = PriorityIndex };
            }
            result.UpdateFlags();
          }
        }
      }
      return result;
    }

    /// <summary>
    /// get icon number for the observing value
    /// </summary>
    private int GetIconLevel(int row, int column, double observingValue, List<ConditionalValue> thresholds, InvariantFormats culture)
    {
      int iconNumber = 0;
      // Thresholds are resolved at the first cell processed after a refresh and reused for the
      // rest of the range, so relative thresholds follow that cell.
      if (!RangeCalculated)
      {
        int count = thresholds.Count;
        this.thresholdValues = new double[count];
        for (int i = 0; i < count; i++)
        {
          this.thresholdValues[i] = GetThresholdValue(row, column, thresholds[i], culture);
        }
        RangeCalculated = true;
        invalidated = false;
      }
      // Each band runs from threshold i up to threshold i + 1, and the last band is open-ended. An
      // inclusive threshold places a value equal to it in the band it starts, while a
      // non-inclusive one leaves it in the band below. Later matches overwrite earlier ones, and a
      // value below every band stays at level 0.
      for (int i = 0; i < this.thresholdValues.Length; i++)
      {
        bool aboveLower = false;
        bool belowUpper = false;
        if (thresholds[i].isInclusive)
        {
          aboveLower = observingValue >= this.thresholdValues[i];
        }
        else
        {
          aboveLower = observingValue > this.thresholdValues[i];
        }
        if (i + 1 >= this.thresholdValues.Length)
        {
          belowUpper = true;
        }
        else if (thresholds[i + 1].isInclusive)
        {
          belowUpper = observingValue < this.thresholdValues[i + 1];
        }
        else
        {
          belowUpper = observingValue <= this.thresholdValues[i + 1];
        }
        if (aboveLower & belowUpper)
        {
          iconNumber = i;
        }
      }
      return iconNumber;
    }

    /// <summary>
    /// Unlike the data bar version, this returns a plain number: unresolved thresholds and kinds
    /// outside the switch give 0.
    /// </summary>
    private double GetThresholdValue(int row, int column, ConditionalValue threshold, InvariantFormats culture)
    {
      double result = 0d;
      double? number = null;
      switch (threshold.kind)
      {
        case ColorScaleValueType.Num:
          ValidationCell numberCell = new ValidationCell(threshold.Value, AppliesTo.FirstRow, AppliesTo.FirstColumn, culture, ValidationType.Custom);
          number = numberCell.GetNumericCondition((object)worksheet as CalcContext3, row, column);
          if (number.HasValue)
          {
            result = number.Value;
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
            // Percent interpolates between the range extremes: 33 over min 0 and max 100 gives 33.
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
            // With 5 values and 30, the position is 4 * 0.3 = 1.2, so the result is values[1] plus
            // 0.2 of the gap to values[2].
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
      // Reads through the stored worksheet, so Evaluate or the Name setter must have supplied it
      // first.
      IEnumerable<double> numbers = worksheet.GetNumbers(AppliesTo);
      maxValue = DoubleExtremes.Max(numbers);
      minValue = DoubleExtremes.Min(numbers);
    }

    private bool HasExtremes()
    {
      return minValue.HasValue && maxValue.HasValue;
    }

    private void ClearExtremes()
    {
      minValue = null;
      maxValue = null;
    }
  }
}
