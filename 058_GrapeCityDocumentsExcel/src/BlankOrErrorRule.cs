/*
 * Tests cells for blanks or errors by generating a worksheet formula from the rule's Type and
 * evaluating it through a FormulaCriterion. AppliesTo anchors the formula cell at the top-left of
 * the range bounds. Reading PriorityIndex rewrites the formula text to reference that anchor, so
 * AppliesTo must be set before the first Evaluate. GetFormulas and SetFormulas pass the formula in
 * and out as a single value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
  internal class BlankOrErrorRule : ConditionalFormatRule2
  {
    private ValidationCell formulaCell = new ValidationCell((object) string.Empty, InvariantFormats.e, ValidationType.Custom);
    private FormulaCriterion criterion;
    private string priority;

    public string Priority
    {
      get
      {
        return this.priority;
      }
      set
      {
        this.priority = value;
      }
    }

    public ValidationCell PriorityIndex
    {
      get
      {
        if (this.ranges != null && this.ranges.Count > 0)
        {
          // Builds the reference from the anchor, with the stored row offset by one, so a row of 4
          // appears as 5.
          string cellReference = CellAddressing.ToColumnName(this.formulaCell.column) + (this.formulaCell.row + 1).ToString();
          switch (this.Type)
          {
            case ConditionalRuleType.ContainsBlanks:
              // TRIM makes a cell holding only spaces count as blank.
              this.formulaCell.SetValue("=LEN(TRIM(" + cellReference + "))=0", InvariantFormats.e);
              break;
            case ConditionalRuleType.NotContainsBlanks:
              // An error cell is answered TRUE before LEN runs, so its error never reaches the
              // length test.
              this.formulaCell.SetValue("=IF(ISERROR(" + cellReference + "), TRUE, LEN(TRIM(" + cellReference + "))>0)", InvariantFormats.e);
              break;
            case ConditionalRuleType.ContainsErrors:
              this.formulaCell.SetValue("=ISERROR(" + cellReference + ")", InvariantFormats.e);
              break;
            case ConditionalRuleType.NotContainsErrors:
              this.formulaCell.SetValue("=NOT(ISERROR(" + cellReference + "))", InvariantFormats.e);
              break;
          }
        }
        return this.formulaCell;
      }
      set
      {
        // Copies only the given cell's display text; the getter rewrites the text from Type
        // whenever AppliesTo holds ranges.
        this.formulaCell.SetValue(value.DisplayValue, InvariantFormats.e);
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
      // Goes through the PriorityIndex getter, so the criterion uses the formula for the current
      // Type and anchor; it is then kept until SetFormulas replaces it.
      if (this.criterion == null)
        this.criterion = new FormulaCriterion(this.PriorityIndex);
      return this.criterion.Accept(sheet as CalcContext3, row, column, value, true);
    }

    public override void MarkIfIntersects(int row, int column, int rowCount, int columnCount)
    {
    }

    public override ConditionalFormatRule2 Clone4()
    {
      BlankOrErrorRule clone = (BlankOrErrorRule) base.Clone4();
      clone.formulaCell = this.formulaCell.Clone();
      if (this.criterion != null)
        clone.criterion = this.criterion.Clone();
      return clone;
    }

    public override IEnumerable<object> GetFormulas(IWorksheet3 sheet)
    {
      if (this.formulaCell.IsFormula)
      {
        object formula;
        try
        {
          formula = this.formulaCell.GetFormula(sheet.Calculator);
        }
        catch (InvalidFormulaException ex)
        {
          throw new InvalidFormulaException("The formula rule's formula  in " + new CellRange4(this.AppliesTo.FirstRow, this.AppliesTo.FirstColumn, 1, 1).ToString() + " is invalid! [" + ex.Message + "]");
        }
        // If the formula parses to null or empty text, the method returns null rather than an
        // empty list.
        if (formula != null && !string.IsNullOrEmpty(formula.ToString()))
          return new List<object>()
          {
            formula
          };
      }
      else
        return new List<object>()
        {
          this.formulaCell.DisplayValue
        };
      return null;
    }

    public override void SetFormulas(IEnumerable<object> values, IFormulaValues formulaValues)
    {
      if (!this.formulaCell.IsFormula)
        return;
      // ElementAt(0) throws on an empty sequence, and any later values are ignored. The criterion
      // is rebuilt so that evaluation uses the new formula.
      this.formulaCell.SetFormula(values.ElementAt<object>(0), formulaValues);
      this.criterion = new FormulaCriterion(this.PriorityIndex);
    }
  }
}
