/*
 * Holds one worksheet data-validation rule: its settings in a DataValidationInfo, the ranges it
 * covers, up to two formula cells and an optional icon marker. Setting formulas or ranges anchors
 * each formula at the row and column of the ranges' bounds. SetFormula also clears the cached
 * filter, and Validate then rebuilds it from Type and Operator. Validate normalizes the incoming
 * value, lets blank-related cases pass through IsBlankAllowed, and then asks the filter to accept
 * the value. The IRangeValueProvider members expose the covered cells and the formulas in order,
 * and ApplyValues writes updated formulas back by position.
 */
using System.Collections.Generic;
using System.Linq;
namespace GrapeCity.Documents.Excel
{
  internal class DataValidation3 : IRangeValueProvider
  {
    private DataValidationInfo validationData;
    private RangeList ranges;
    /// <summary>
    /// Cached ToSet result of ranges; IRangeValueProvider.Range builds it lazily, and setting
    /// Range2 clears it.
    /// </summary>
    private IntervalList rangeSet;
    /// <summary>
    /// Anchored at the bounds' row and column whenever formulas or ranges are set.
    /// </summary>
    private ValidationCell formula1;
    private ValidationCell formula2;
    /// <summary>
    /// Built from Type, Operator and the formulas; null until Validate first needs it, and reset by
    /// SetFormula.
    /// </summary>
    private IRowFilter filter;
    private ColorMarker icon;
    /// <summary>
    /// Becomes true when a non-null icon is assigned or any icon property is set.
    /// </summary>
    private bool hasIcon;

    internal ValidationCell Formula1Internal
    {
      get
      {
        return this.formula1;
      }
    }

    internal ValidationCell Formula2Internal
    {
      get
      {
        return this.formula2;
      }
    }

    public RangeList Range2
    {
      get
      {
        return this.ranges;
      }
      // Replacing ranges drops the cached set and moves any existing formula anchors to the new
      // bounds; setting null leaves the anchors where they were.
      set
      {
        this.ranges = value;
        this.rangeSet = (IntervalList) null;
        if (this.ranges == null)
          return;
        IntervalList intervalList = this.ranges.ToSet();
        if (this.formula1 != null)
        {
          this.formula1.row = intervalList.Bounds.Row;
          this.formula1.column = intervalList.Bounds.Column;
        }
        if (this.formula2 == null)
          return;
        this.formula2.row = intervalList.Bounds.Row;
        this.formula2.column = intervalList.Bounds.Column;
      }
    }

    public DataValidationInfo ValidationData
    {
      get
      {
        return this.validationData;
      }
      set
      {
        this.validationData = value;
      }
    }

    public ValidationType Type
    {
      get
      {
        return this.validationData.Kind;
      }
      set
      {
        this.validationData.Kind = value;
      }
    }

    public ValidationOperator2 Operator
    {
      get
      {
        return this.validationData.Operator;
      }
      set
      {
        this.validationData.Operator = value;
      }
    }

    public IMEModeType ImeMode
    {
      get
      {
        return this.validationData.ImeMode;
      }
      set
      {
        this.validationData.ImeMode = value;
      }
    }

    public bool IgnoreBlank
    {
      get
      {
        return this.validationData.IgnoreBlank;
      }
      set
      {
        this.validationData.IgnoreBlank = value;
      }
    }

    public bool InCellDropdown
    {
      get
      {
        return this.validationData.ShowDropdown;
      }
      set
      {
        this.validationData.ShowDropdown = value;
      }
    }

    public bool ShowErrorMessage
    {
      get
      {
        return this.validationData.ShowInputMessage;
      }
      set
      {
        this.validationData.ShowInputMessage = value;
      }
    }

    public bool ShowInputMessage
    {
      get
      {
        return this.validationData.ShowErrorAlert;
      }
      set
      {
        this.validationData.ShowErrorAlert = value;
      }
    }

    public ErrorStyle ErrorStyle
    {
      get
      {
        return this.validationData.ErrorStyle;
      }
      set
      {
        this.validationData.ErrorStyle = value;
      }
    }

    public string ErrorTitle
    {
      get
      {
        return this.validationData.InputTitle;
      }
      set
      {
        this.validationData.InputTitle = value;
      }
    }

    public string ErrorMessage
    {
      get
      {
        return this.validationData.InputMessage;
      }
      set
      {
        this.validationData.InputMessage = value;
      }
    }

    public string InputTitle
    {
      get
      {
        return this.validationData.ErrorTitle;
      }
      set
      {
        this.validationData.ErrorTitle = value;
      }
    }

    public string InputMessage
    {
      get
      {
        return this.validationData.ErrorMessage;
      }
      set
      {
        this.validationData.ErrorMessage = value;
      }
    }

    public string RangeAddress
    {
      get
      {
        if (this.ranges == null)
          return string.Empty;
        return this.ranges.ToString();
      }
      set
      {
        // Addresses are space-separated; going through Range2 also re-anchors the formulas.
        this.Range2 = RangeList.Parse(value, RangeSeparator.Space);
      }
    }

    public ColorMarker Icon
    {
      get
      {
        return this.icon;
      }
      set
      {
        this.icon = value;
        this.hasIcon = this.icon != null;
      }
    }

    public ArrowPosition IconPosition
    {
      get
      {
        return this.icon.Position;
      }
      // This setter and the other icon setters write into the current marker, so one must exist;
      // the constructor that takes a DataValidationInfo leaves it null.
      set
      {
        this.icon.Position = value;
        this.hasIcon = true;
      }
    }

    public HighlightType IconShape
    {
      get
      {
        return this.icon.Kind;
      }
      set
      {
        this.icon.Kind = value;
        this.hasIcon = true;
      }
    }

    public string IconColor
    {
      get
      {
        return this.icon.Color;
      }
      set
      {
        this.icon.Color = value;
        this.hasIcon = true;
      }
    }

    public string IconLabel
    {
      get
      {
        return this.icon.ImageUrl;
      }
      set
      {
        this.icon.ImageUrl = value;
        this.hasIcon = true;
      }
    }

    public bool HasIcon
    {
      get
      {
        return this.hasIcon;
      }
    }

    /// <summary>
    /// Collects the non-null results of GetFormulaError for each formula present, formula1 first.
    /// Returns null rather than an empty list when neither formula reports anything.
    /// </summary>
    public List<string> GetFormulaTexts(Worksheet4 worksheet)
    {
      List<string> stringList = new List<string>();
      if (this.formula1 != null)
      {
        string str = this.formula1.GetFormulaError(worksheet);
        if (str != null)
          stringList.Add(str);
      }
      if (this.formula2 != null)
      {
        string str = this.formula2.GetFormulaError(worksheet);
        if (str != null)
          stringList.Add(str);
      }
      if (stringList.Count > 0)
        return stringList;
      return (List<string>) null;
    }

    /// <summary>
    /// Evaluates at the first row and column of ranges, so ranges must be set.
    /// </summary>
    public object GetFormulaValue(FormulaSlot slot, Worksheet4 worksheet)
    {
      return this.GetValueAt(slot, worksheet, this.ranges.FirstRow, this.ranges.FirstColumn, false);
    }

    /// <summary>
    /// A missing formula yields an empty string rather than null; any slot other than the two
    /// formulas throws.
    /// </summary>
    public object GetValueAt(FormulaSlot slot, Worksheet4 worksheet, int row, int column, bool flag = false)
    {
      switch (slot)
      {
        case FormulaSlot.Formula1:
          if (this.formula1 == null)
            return (object) string.Empty;
          return this.EvaluateFormula1(worksheet, row, column, flag);
        case FormulaSlot.Formula2:
          if (this.formula2 == null)
            return (object) string.Empty;
          return this.EvaluateFormula2(worksheet, row, column, flag);
        default:
          throw new System.ArgumentOutOfRangeException();
      }
    }

    /// <summary>
    /// Unlike GetValueAt, an unknown slot or a missing formula returns null instead of throwing.
    /// The value is evaluated at the first cell of ranges and formatted with the formula's own
    /// FormatValue.
    /// </summary>
    public string GetFormulaText(FormulaSlot slot, Worksheet4 worksheet)
    {
      switch (slot)
      {
        case FormulaSlot.Formula1:
          object value1 = this.EvaluateFormula1(worksheet, this.ranges.FirstRow, this.ranges.FirstColumn, false);
          if (value1 != null && this.formula1 != null)
            return this.formula1.FormatValue(value1, (InvariantFormats) null);
          break;
        case FormulaSlot.Formula2:
          object value2 = this.EvaluateFormula2(worksheet, this.ranges.FirstRow, this.ranges.FirstColumn, false);
          if (value2 != null && this.formula2 != null)
            return this.formula2.FormatValue(value2, (InvariantFormats) null);
          break;
      }
      return (string) null;
    }

    /// <summary>
    /// Returns empty text for a missing formula or one whose display value is just "=". Formulas,
    /// dates and times come back as they are, and so does text that parses as a double unless the
    /// type is List. Everything else is quoted with inner quotes doubled: a"b becomes "a""b", and
    /// under a List validation 5 becomes "5" in quotes.
    /// </summary>
    public string FormatFormula(FormulaSlot slot, FormulaFormat format = FormulaFormat.General, InvariantFormats formats = null, Worksheet4 worksheet = null)
    {
      ValidationCell cell;
      switch (slot)
      {
        case FormulaSlot.Formula1:
          cell = this.formula1;
          break;
        case FormulaSlot.Formula2:
          cell = this.formula2;
          break;
        default:
          throw new System.ArgumentOutOfRangeException();
      }
      if (cell == null || cell.DisplayValue == null || cell.DisplayValue.Equals((object) "="))
        return string.Empty;
      string s;
      try
      {
        s = cell.GetDisplayText(format, formats, worksheet);
      }
      catch (InvalidFormulaException ex)
      {
        // The parse error is thrown again with the rule's address added when one is known.
        if (string.IsNullOrEmpty(this.RangeAddress))
          throw new InvalidFormulaException(string.Format("The condition's formula is invalid! [{0}]", (object) ex.Message));
        throw new InvalidFormulaException(string.Format("The condition's formula in {0} is invalid! [{1}]", (object) this.RangeAddress, (object) ex.Message));
      }
      if (cell.IsFormula || cell.GetValidationType() == ValidationType.Date || cell.GetValidationType() == ValidationType.Time)
        return s;
      if (cell.GetValidationType() != ValidationType.List && ValueConverter.ToNullableDouble(s, InvariantFormats.e).HasValue)
        return s;
      if (!string.IsNullOrEmpty(s))
        s = s.Replace("\"", "\"\"");
      return "\"" + s + "\"";
    }

    /// <summary>
    /// Each call builds a new ValidationCell from value with the current Type, so Type should be
    /// set before the formulas. The new cell is anchored at the ranges' bounds when ranges exist,
    /// and the cached filter is dropped so Validate rebuilds it with the new formula.
    /// </summary>
    public void SetFormula(FormulaSlot slot, object value)
    {
      switch (slot)
      {
        case FormulaSlot.Formula1:
          this.formula1 = new ValidationCell(value, InvariantFormats.e, this.Type);
          if (this.ranges != null)
          {
            IntervalList intervalList = this.ranges.ToSet();
            this.formula1.row = intervalList.Bounds.Row;
            this.formula1.column = intervalList.Bounds.Column;
          }
          this.filter = (IRowFilter) null;
          break;
        case FormulaSlot.Formula2:
          this.formula2 = new ValidationCell(value, InvariantFormats.e, this.Type);
          if (this.ranges != null)
          {
            IntervalList intervalList = this.ranges.ToSet();
            this.formula2.row = intervalList.Bounds.Row;
            this.formula2.column = intervalList.Bounds.Column;
          }
          this.filter = (IRowFilter) null;
          break;
        default:
          throw new System.ArgumentOutOfRangeException();
      }
    }

    /// <summary>
    /// Defaults are stop-style errors, blanks ignored, dropdown shown, operator Between, no
    /// validation type, and a red circle marker at the top right. Assigning Icon also sets hasIcon,
    /// so a new rule reports HasIcon as true.
    /// </summary>
    public DataValidation3()
    {
      this.validationData.ErrorStyle = ErrorStyle.Stop;
      this.validationData.IgnoreBlank = true;
      this.validationData.ShowErrorAlert = false;
      this.validationData.ShowDropdown = true;
      this.validationData.ShowInputMessage = true;
      this.validationData.Operator = ValidationOperator2.Between;
      this.validationData.Kind = ValidationType.None;
      this.Icon = new ColorMarker();
      this.Icon.Kind = HighlightType.circle;
      this.Icon.Position = ArrowPosition.TopRight;
      this.Icon.Color = "red";
    }

    /// <summary>
    /// Takes the settings and ranges as given, without anchoring formulas or creating an icon, so
    /// HasIcon stays false until Icon is assigned.
    /// </summary>
    public DataValidation3(DataValidationInfo validationData, RangeList ranges)
    {
      this.validationData = validationData;
      this.ranges = ranges;
    }

    /// <summary>
    /// A Type of None accepts every value. A blank value passes at once when IgnoreBlank is set;
    /// otherwise it becomes 0.0 for every type except TextLength, where it counts as length 0.
    /// </summary>
    public bool Validate(Worksheet4 worksheet, int row, int column, object value)
    {
      if (this.Type == ValidationType.None)
        return true;
      if (value == null || string.IsNullOrEmpty(value.ToString()))
      {
        if (this.IgnoreBlank)
          return true;
        if (this.Type != ValidationType.TextLength)
          value = (object) 0.0;
      }
      // Whole accepts only boxed doubles with no fraction: 3.0 goes on, while 3.5, a boxed int and
      // a numeric string all fail.
      if (this.Type == ValidationType.Whole)
      {
        if (!(value is double))
          return false;
        double num = (double) value;
        if ((double) (int) num != num)
          return false;
      }
      if (this.filter == null)
        this.BuildFilter();
      // If BuildFilter leaves filter null, because the type or operator has no case there, the
      // value fails.
      if (this.filter == null)
        return false;
      if (this.Type == ValidationType.TextLength)
      {
        string str = string.Empty;
        if (value != null)
          str = value.ToString();
        // The length of the text is what gets compared, e.g. "abcd" is checked as 4.
        value = (object) str.Length;
        if (this.IsBlankAllowed(worksheet, row, column, value))
          return true;
      }
      else if (this.Type == ValidationType.Date)
      {
        if (value is System.DateTime)
          value = (object) DateSerial.DateTimeToSerialRounded((System.DateTime) value);
        if (this.IsBlankAllowed(worksheet, row, column, value))
          return true;
      }
      else if (this.Type == ValidationType.Time)
      {
        if (value is System.TimeSpan)
          value = (object) ((System.TimeSpan) value).TotalDays;
        if (this.IsBlankAllowed(worksheet, row, column, value))
          return true;
      }
      else if (this.Type == ValidationType.Custom || this.Type == ValidationType.Decimal || this.Type == ValidationType.Whole)
      {
        if (this.IsBlankAllowed(worksheet, row, column, value))
          return true;
      }
      else if (this.Type == ValidationType.List && this.IsBlankAllowed(worksheet, row, column, value, false))
        return true;
      // The converted value goes to the filter; under Between with formulas 1 and 10, a value of
      // 10 passes and 11 fails.
      return this.filter.Accept((object) worksheet as CalcContext3, row, column, value, false);
    }

    /// <summary>
    /// Returns true when IgnoreBlank is set and either the value is blank, or a bound formula
    /// evaluates to blank while the cell holds a number, date or time under a comparing formula
    /// type. In that case an empty bound does not reject the value. With checkFormulas false, only
    /// the blank-value test applies.
    /// </summary>
    private bool IsBlankAllowed(Worksheet4 worksheet, int row, int column, object value, bool checkFormulas = true)
    {
      if (!this.IgnoreBlank)
        return false;
      if (value == null || string.IsNullOrEmpty(value.ToString()))
        return true;
      if (!checkFormulas)
        return false;
      if (this.formula1 != null)
      {
        object result;
        try
        {
          result = this.formula1.Evaluate((object) worksheet as CalcContext3, row, column, false);
        }
        catch (InvalidFormulaException ex)
        {
          throw new InvalidFormulaException("The data validation's formula in " + new CellRange4(row, column, 1, 1).ToString() + " is invalid! [" + ex.Message + "]");
        }
        // Reads the value already stored in the cell, not the candidate value.
        object cellValue = worksheet.GetValue(row, column, false, true);
        if (result == null || string.IsNullOrEmpty(result.ToString()))
        {
          if (ValidationCell.IsNumeric(cellValue) || cellValue is System.DateTime || cellValue is System.TimeSpan)
          {
            switch (this.formula1.GetValidationType())
            {
              case ValidationType.Whole:
              case ValidationType.Decimal:
              case ValidationType.Date:
              case ValidationType.Time:
              case ValidationType.TextLength:
              case ValidationType.Custom:
                return true;
            }
          }
        }
      }
      // Custom validation stops after formula1; formula2 is consulted only for Between and
      // NotBetween.
      if (this.Type == ValidationType.Custom)
        return false;
      if ((this.Operator == ValidationOperator2.Between || this.Operator == ValidationOperator2.NotBetween) && this.formula2 != null)
      {
        object result;
        try
        {
          result = this.formula2.Evaluate((object) worksheet as CalcContext3, row, column, false);
        }
        catch (InvalidFormulaException ex)
        {
          throw new InvalidFormulaException("The data validation's formula in " + new CellRange4(row, column, 1, 1).ToString() + " is invalid! [" + ex.Message + "]");
        }
        object cellValue = worksheet.GetValue(row, column, false, true);
        if (result == null || string.IsNullOrEmpty(result.ToString()))
        {
          if (ValidationCell.IsNumeric(cellValue) || cellValue is System.DateTime || cellValue is System.TimeSpan)
          {
            switch (this.formula2.GetValidationType())
            {
              case ValidationType.Whole:
              case ValidationType.Decimal:
              case ValidationType.Date:
              case ValidationType.Time:
              case ValidationType.TextLength:
              case ValidationType.Custom:
                return true;
            }
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Wraps parse errors with the single-cell address of row and column, so the message names the
    /// cell being checked.
    /// </summary>
    private object EvaluateFormula1(Worksheet4 worksheet, int row, int column, bool flag)
    {
      try
      {
        if (this.formula1 == null)
          return (object) string.Empty;
        return this.formula1.GetFormulaText(worksheet, row, column, flag);
      }
      catch (InvalidFormulaException ex)
      {
        throw new InvalidFormulaException("The data validation's formula in " + new CellRange4(row, column, 1, 1).ToString() + " is invalid! [" + ex.Message + "]");
      }
    }

    private object EvaluateFormula2(Worksheet4 worksheet, int row, int column, bool flag)
    {
      try
      {
        if (this.formula2 == null)
          return (object) string.Empty;
        return this.formula2.GetFormulaText(worksheet, row, column, flag);
      }
      catch (InvalidFormulaException ex)
      {
        throw new InvalidFormulaException("The data validation's formula in " + new CellRange4(row, column, 1, 1).ToString() + " is invalid! [" + ex.Message + "]");
      }
    }

    /// <summary>
    /// Chooses the filter from Type; a type without a case here, such as None, leaves filter null.
    /// </summary>
    private void BuildFilter()
    {
      this.filter = (IRowFilter) null;
      switch (this.Type)
      {
        case ValidationType.Whole:
        case ValidationType.Decimal:
        case ValidationType.Date:
        case ValidationType.Time:
        case ValidationType.TextLength:
          this.BuildComparisonFilter();
          break;
        case ValidationType.List:
          this.filter = (IRowFilter) new ListCriterion(this.formula1);
          break;
        case ValidationType.Custom:
          this.filter = (IRowFilter) new FormulaCriterion(this.formula1);
          break;
      }
    }

    /// <summary>
    /// Between requires formula1 &lt;= v &lt;= formula2, NotBetween requires v &lt; formula1 or v
    /// &gt; formula2, and every other operator compares with formula1 alone. Example: NotBetween 1
    /// and 10 rejects 10 and accepts 0 and 11.
    /// </summary>
    private void BuildComparisonFilter()
    {
      switch (this.Operator)
      {
        case ValidationOperator2.Between:
          this.filter = (IRowFilter) new CompositeCriterion(FilterJoin.And, new NumericCriterion(CompareOp.GreaterThanOrEqualsTo, this.formula1), new NumericCriterion(CompareOp.LessThanOrEqualsTo, this.formula2));
          break;
        case ValidationOperator2.NotBetween:
          this.filter = (IRowFilter) new CompositeCriterion(FilterJoin.Or, new NumericCriterion(CompareOp.LessThan, this.formula1), new NumericCriterion(CompareOp.GreaterThan, this.formula2));
          break;
        case ValidationOperator2.Equal:
          this.filter = (IRowFilter) new NumericCriterion(CompareOp.EqualsTo, this.formula1);
          break;
        case ValidationOperator2.NotEqual:
          this.filter = (IRowFilter) new NumericCriterion(CompareOp.NotEqualsTo, this.formula1);
          break;
        case ValidationOperator2.GreaterThan:
          this.filter = (IRowFilter) new NumericCriterion(CompareOp.GreaterThan, this.formula1);
          break;
        case ValidationOperator2.LessThan:
          this.filter = (IRowFilter) new NumericCriterion(CompareOp.LessThan, this.formula1);
          break;
        case ValidationOperator2.GreaterThanOrEqual:
          this.filter = (IRowFilter) new NumericCriterion(CompareOp.GreaterThanOrEqualsTo, this.formula1);
          break;
        case ValidationOperator2.LessThanOrEqual:
          this.filter = (IRowFilter) new NumericCriterion(CompareOp.LessThanOrEqualsTo, this.formula1);
          break;
      }
    }

    /// <summary>
    /// Built once from ranges and reused until Range2 is set again; with no ranges, an empty list
    /// is cached.
    /// </summary>
    IntervalList IRangeValueProvider.Range
    {
      get
      {
        if (this.rangeSet == null)
        {
          if (this.ranges == null)
            this.rangeSet = new IntervalList();
          else
            this.rangeSet = this.ranges.ToSet();
        }
        return this.rangeSet;
      }
    }

    /// <summary>
    /// Returns formula1 then formula2, each as a parsed formula when it is one or as its display
    /// value otherwise. Cells without a display value are skipped, and when neither formula exists
    /// a single empty string is returned.
    /// </summary>
    IEnumerable<object> IRangeValueProvider.GetFormulas(IWorksheet3 worksheet)
    {
      List<object> source = new List<object>();
      if (this.formula1 != null && this.formula1.DisplayValue != null)
      {
        if (this.formula1.IsFormula)
        {
          try
          {
            source.Add(this.formula1.GetFormula(worksheet.Calculator));
          }
          catch (InvalidFormulaException ex)
          {
            if (string.IsNullOrEmpty(this.RangeAddress))
              throw new InvalidFormulaException(string.Format("The condition's formula is invalid! [{0}]", (object) ex.Message));
            throw new InvalidFormulaException(string.Format("The condition's formula in {0} is invalid! [{1}]", (object) this.RangeAddress, (object) ex.Message));
          }
        }
        else
          source.Add((object) this.formula1.DisplayValue);
      }
      if (this.formula2 != null && this.formula2.DisplayValue != null)
      {
        if (this.formula2.IsFormula)
        {
          try
          {
            source.Add(this.formula2.GetFormula(worksheet.Calculator));
          }
          catch (InvalidFormulaException ex)
          {
            if (string.IsNullOrEmpty(this.RangeAddress))
              throw new InvalidFormulaException(string.Format("The condition's formula is invalid! [{0}]", (object) ex.Message));
            throw new InvalidFormulaException(string.Format("The condition's formula in {0} is invalid! [{1}]", (object) this.RangeAddress, (object) ex.Message));
          }
        }
        else
          source.Add((object) this.formula2.DisplayValue);
      }
      if (this.formula1 == null && this.formula2 == null)
        source.Add((object) string.Empty);
      return (IEnumerable<object>) source;
    }

    /// <summary>
    /// Writes back by position, element 0 to formula1 and element 1 to formula2, and updates only
    /// cells that are formulas.
    /// </summary>
    public void ApplyValues(IEnumerable<object> values, IFormulaValues formulaValues)
    {
      if (this.formula1 != null && this.formula1.IsFormula)
        this.formula1.SetFormula(values.ElementAt(0), formulaValues);
      if (this.formula2 == null || !this.formula2.IsFormula)
        return;
      this.formula2.SetFormula(values.ElementAt(1), formulaValues);
    }

    /// <summary>
    /// The clone gets its own copy of ranges and fresh formula cells rebuilt from the display
    /// values, but it shares this rule's icon object, so an icon property set on one shows on both.
    /// ValidationData is assigned before SetFormula so the formulas are built with the copied Type,
    /// and ranges is assigned before it so the formulas get anchored.
    /// </summary>
    public DataValidation3 Clone()
    {
      DataValidation3 clone = new DataValidation3();
      if (this.ranges != null)
        clone.ranges = this.ranges.Clone();
      clone.ValidationData = this.ValidationData;
      clone.Icon = this.Icon;
      if (this.formula1 != null)
        clone.SetFormula(FormulaSlot.Formula1, this.formula1.DisplayValue);
      if (this.formula2 != null)
        clone.SetFormula(FormulaSlot.Formula2, this.formula2.DisplayValue);
      return clone;
    }
  }
}
