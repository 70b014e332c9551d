/*
 * Tests cells against a text condition (contains, not contains, begins with, ends with) by
 * generating a worksheet formula over an anchor cell and evaluating it through a FormulaCriterion.
 * Priority picks the operator and PriorityIndex holds the text. Setting either one marks the
 * formula stale, and the Bounds getter rebuilds it on the next read once AppliesTo holds ranges.
 * AppliesTo moves the anchor to the top-left of the range bounds but does not mark the formula
 * stale. GetFormulas and SetFormulas carry the condition formula, plus the text as a second value
 * when the text is itself a formula.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
  internal class ExpressionRule : ConditionalFormatRule2
  {
    private ValidationCell formulaCell = new ValidationCell((object) string.Empty, InvariantFormats.e, ValidationType.Custom);
    private TextRuleOperator textOperator;
    private bool operatorChanged;
    private string text;
    private bool textChanged;
    private FormulaCriterion criterion;

    public override bool IsExtended
    {
      get
      {
        if (!string.IsNullOrEmpty(this.name))
          return true;
        return this.PriorityIndex.StartsWith("=", StringComparison.Ordinal);
      }
    }

    public TextRuleOperator Priority
    {
      get
      {
        return this.textOperator;
      }
      set
      {
        this.textOperator = value;
        this.operatorChanged = true;
      }
    }

    public string PriorityIndex
    {
      get
      {
        if (this.text == null)
          this.text = string.Empty;
        return this.text;
      }
      set
      {
        this.text = value;
        this.textChanged = true;
      }
    }

    public ValidationCell Bounds
    {
      get
      {
        // The flags are cleared only after a rebuild, so changes made while AppliesTo is empty
        // wait for a later read.
        if (this.operatorChanged || this.textChanged)
        {
          if (this.ranges != null && this.ranges.Count > 0)
          {
            string formula = string.Empty;
            string cellReference = CellAddressing.ToColumnName(this.formulaCell.column) + (this.formulaCell.row + 1).ToString();
            string quotedText = string.Empty;
            if (this.PriorityIndex.StartsWith("=", StringComparison.Ordinal))
            {
              // A formula text is used without its leading "="; literal text is quoted. Embedded
              // quotes are doubled.
              quotedText = this.PriorityIndex.Substring(1);
            }
            else
            {
              // Literal text is quoted with its inner quotes doubled, so say "hi" becomes "say
              // ""hi""".
              quotedText = "\"" + this.PriorityIndex.Replace("\"", "\"\"") + "\"";
            }
            switch (this.Priority)
            {
              case TextRuleOperator.ContainsText:
                // SEARCH errors when the text is absent, so NOT(ISERROR(...)) is TRUE only when
                // the text is found, ignoring case.
                formula = "=NOT(ISERROR(SEARCH(" + quotedText + "," + cellReference + ")))";
                break;
              case TextRuleOperator.NotContains:
                formula = "=ISERROR(SEARCH( " + quotedText + "," + cellReference + "))";
                break;
              case TextRuleOperator.BeginsWith:
                // Compares the first LEN(text) characters of the cell with the text; EndsWith does
                // the same with RIGHT.
                formula = "=LEFT(" + cellReference + ",LEN(" + quotedText + "))=" + quotedText;
                break;
              case TextRuleOperator.EndsWith:
                formula = "=RIGHT(" + cellReference + ",LEN(" + quotedText + "))=" + quotedText;
                break;
            }
            // An operator not listed leaves the formula empty.
            this.formulaCell.SetValue(formula, InvariantFormats.e);
            this.operatorChanged = false;
            this.textChanged = false;
          }
        }
        return this.formulaCell;
      }
    }

    public override RangeList AppliesTo
    {
      set
      {
        this.ranges = value;
        if (this.ranges != null)
        {
          this.cachedRangeSet = this.ranges.ToSet();
          this.formulaCell.row = this.cachedRangeSet.Bounds.Row;
          this.formulaCell.column = this.cachedRangeSet.Bounds.Column;
        }
        else
          this.cachedRangeSet = null;
      }
    }

    public override bool Evaluate(Worksheet4 sheet, int row, int column, object value)
    {
      // Reading Bounds here applies any pending operator or text change before the criterion is
      // built; the criterion is then kept.
      if (this.criterion == null)
        this.criterion = new FormulaCriterion(this.Bounds);
      return this.criterion.Accept(sheet as CalcContext3, row, column, value, true);
    }

    public override void MarkIfIntersects(int row, int column, int rowCount, int columnCount)
    {
    }

    public override ConditionalFormatRule2 Clone4()
    {
      ExpressionRule clone = (ExpressionRule) base.Clone4();
      clone.formulaCell = this.formulaCell.Clone();
      if (this.criterion != null)
        clone.criterion = this.criterion.Clone();
      return clone;
    }

    public override IEnumerable<object> GetFormulas(IWorksheet3 sheet)
    {
      if (this.Bounds.IsFormula)
      {
        List<object> objectList = new List<object>();
        object formula;
        try
        {
          formula = this.Bounds.GetFormula(sheet.Calculator);
        }
        catch (InvalidFormulaException ex)
        {
          throw new InvalidFormulaException("The condition's formula in " + new CellRange4(this.AppliesTo.FirstRow, this.AppliesTo.FirstColumn, 1, 1).ToString() + " is invalid! [" + ex.Message + "]");
        }
        if (formula != null && !string.IsNullOrEmpty(formula.ToString()))
        {
          objectList.Add(formula);
          // The text gets its own cell and, when it is a formula, is anchored at the same row and
          // column as the condition formula.
          ValidationCell textCell = new ValidationCell((object) this.PriorityIndex, InvariantFormats.e, ValidationType.Custom);
          if (textCell.IsFormula)
          {
            textCell.row = this.formulaCell.row;
            textCell.column = this.formulaCell.column;
            object textFormula;
            try
            {
              textFormula = textCell.GetFormula(sheet.Calculator);
            }
            catch (InvalidFormulaException ex)
            {
              throw new InvalidFormulaException("The condition's formula in " + new CellRange4(this.AppliesTo.FirstRow, this.AppliesTo.FirstColumn, 1, 1).ToString() + " is invalid! [" + ex.Message + "]");
            }
            if (textFormula != null && !string.IsNullOrEmpty(textFormula.ToString()))
              objectList.Add(textFormula);
          }
          return objectList;
        }
      }
      else
        return new List<object>()
        {
          this.Bounds.DisplayValue
        };
      // Reached when the condition formula parses to null or empty text.
      return null;
    }

    public override void SetFormulas(IEnumerable<object> values, IFormulaValues formulaValues)
    {
      if (!this.formulaCell.IsFormula)
        return;
      // The anchor is read before SetFormula and used to format the second value at that position.
      int row = this.formulaCell.row;
      int column = this.formulaCell.column;
      List<object> objectList = Enumerable.ToList<object>(values);
      this.formulaCell.SetFormula(objectList[0], formulaValues);
      if (objectList.Count <= 1)
        return;
      // Assigns the field directly, so textChanged stays false and the next Bounds read does not
      // regenerate the condition from this text. Non-empty text gains a leading "=" so it reads
      // back as a formula.
      this.text = formulaValues.GetFormattedObjectText(objectList[1], row, column, new bool?(), FormulaFormat.General, true, false, false);
      if (string.IsNullOrEmpty(this.text) || this.text[0] == '=')
        return;
      this.text = "=" + this.text;
    }
  }
}
