/*
 * Tests cells against a date period relative to today by turning a DateRangeType into a worksheet
 * formula over the rule's anchor cell and evaluating it through a FormulaCriterion. AppliesTo
 * moves the anchor to the top-left of the range bounds, but the formula text is written only when
 * PriorityIndex is set. AppliesTo must therefore be set first for the formula to reference the
 * anchor. Priority exposes the formula cell, and GetFormulas and SetFormulas pass its formula in
 * and out as a single value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
  internal class DateOccurringRule : ConditionalFormatRule2
  {
    private DateRangeType dateRange;
    private FormulaCriterion criterion;
    private ValidationCell formulaCell = new ValidationCell((object) string.Empty, InvariantFormats.e, ValidationType.Custom);

    public ValidationCell Priority
    {
      get
      {
        return this.formulaCell;
      }
    }

    public DateRangeType PriorityIndex
    {
      get
      {
        return this.dateRange;
      }
      set
      {
        string formula = string.Empty;
        // Reads the current anchor, with the stored row offset by one, so row 0 appears as 1.
        string cellReference = CellAddressing.ToColumnName(this.Priority.column) + (this.Priority.row + 1).ToString();
        switch (value)
        {
          case DateRangeType.Today:
            // FLOOR(...,1) drops the time fraction, so a date carrying a time of day still equals
            // TODAY().
            formula = "=FLOOR(" + cellReference + ",1)=TODAY()";
            break;
          case DateRangeType.Yesterday:
            formula = "=FLOOR(" + cellReference + ",1)=TODAY()-1";
            break;
          case DateRangeType.Tomorrow:
            formula = "=FLOOR(" + cellReference + ",1)=TODAY()+1";
            break;
          case DateRangeType.Last7Days:
            // Passes today and the six days before it: a date 6 days back passes, while one 7 days
            // back or any future date fails.
            formula = "=AND(TODAY()-FLOOR(" + cellReference + ",1)<=6,FLOOR(" + cellReference + ",1)<=TODAY())";
            break;
          case DateRangeType.ThisWeek:
            // WEEKDAY gives 1 for Sunday through 7 for Saturday, so this spans Sunday to Saturday
            // of the current week. On a Wednesday (4), the date may be at most 3 days back and at
            // most 3 days ahead.
            formula = "=AND(TODAY()-ROUNDDOWN(" + cellReference + ",0)<=WEEKDAY(TODAY())-1,ROUNDDOWN(" + cellReference + ",0)-TODAY()<=7-WEEKDAY(TODAY()))";
            break;
          case DateRangeType.LastWeek:
            // On a Wednesday (4), the date must lie 4 to 10 days back, which runs from the
            // previous Saturday back to the Sunday before it.
            formula = "=AND(TODAY()-ROUNDDOWN(" + cellReference + ",0)>=(WEEKDAY(TODAY())),TODAY()-ROUNDDOWN(" + cellReference + ",0)<(WEEKDAY(TODAY())+7))";
            break;
          case DateRangeType.NextWeek:
            // On a Wednesday (4), the date must lie more than 3 and fewer than 11 days ahead,
            // which is the next Sunday through Saturday.
            formula = "=AND(ROUNDDOWN(" + cellReference + ",0)-TODAY()>(7-WEEKDAY(TODAY())),ROUNDDOWN(" + cellReference + ",0)-TODAY()<(15-WEEKDAY(TODAY())))";
            break;
          case DateRangeType.LastMonth:
            // EDATE shifts today back one month and the year is compared as well, so in January
            // only December of the previous year matches.
            formula = "=AND(MONTH(" + cellReference + ")=MONTH(EDATE(TODAY(),0-1)),YEAR(" + cellReference + ")=YEAR(EDATE(TODAY(),0-1)))";
            break;
          case DateRangeType.NextMonth:
            formula = "=AND(MONTH(" + cellReference + ")=MONTH(EDATE(TODAY(),0+1)),YEAR(" + cellReference + ")=YEAR(EDATE(TODAY(),0+1)))";
            break;
          case DateRangeType.ThisMonth:
            formula = "=AND(MONTH(" + cellReference + ")=MONTH(TODAY()),YEAR(" + cellReference + ")=YEAR(TODAY()))";
            break;
          case DateRangeType.LastQuarter:
            // ROUNDUP(MONTH/3,0) maps months to quarters 1 to 4, so May gives 2. Shifting today by
            // three months and checking its year carries the first quarter back to the fourth
            // quarter of the previous year.
            formula = "=AND(ROUNDUP(MONTH(" + cellReference + ")/3, 0)=ROUNDUP(MONTH(EDATE(TODAY(),0-3))/3, 0),YEAR(" + cellReference + ")=YEAR(EDATE(TODAY(),0-3)))";
            break;
          case DateRangeType.ThisQuarter:
            formula = "=AND(ROUNDUP(MONTH(" + cellReference + ")/3, 0)=ROUNDUP(MONTH(TODAY())/3, 0), YEAR(" + cellReference + ")=YEAR(TODAY()))";
            break;
          case DateRangeType.NextQuarter:
            formula = "=AND(ROUNDUP(MONTH(" + cellReference + ")/3, 0)=ROUNDUP(MONTH(EDATE(TODAY(),0+3))/3, 0),YEAR(" + cellReference + ")=YEAR(EDATE(TODAY(),0+3)))";
            break;
          case DateRangeType.ThisYear:
            formula = "=YEAR(" + cellReference + ")=YEAR(TODAY())";
            break;
          case DateRangeType.LastYear:
            formula = "=YEAR(" + cellReference + ")=YEAR(TODAY())-1";
            break;
          case DateRangeType.NextYear:
            formula = "=YEAR(" + cellReference + ")=YEAR(TODAY())+1";
            break;
          default:
            // An unknown value throws before dateRange or the formula text changes.
            throw new ArgumentOutOfRangeException();
        }
        this.dateRange = value;
        this.Priority.SetValue(formula, InvariantFormats.e);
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
          this.Priority.row = this.cachedRangeSet.Bounds.Row;
          this.Priority.column = this.cachedRangeSet.Bounds.Column;
        }
        else
          this.cachedRangeSet = null;
      }
    }

    public override bool Evaluate(Worksheet4 sheet, int row, int column, object value)
    {
      // A blank cell never matches, and no formula runs for it.
      if (value == null)
        return false;
      // Built on the first call from the formula cell and kept afterwards.
      if (this.criterion == null)
        this.criterion = new FormulaCriterion(this.Priority);
      return this.criterion.Accept(sheet as CalcContext3, row, column, value, true);
    }

    public override void MarkIfIntersects(int row, int column, int rowCount, int columnCount)
    {
    }

    public override ConditionalFormatRule2 Clone4()
    {
      DateOccurringRule clone = (DateOccurringRule) base.Clone4();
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
          throw new InvalidFormulaException("The DateOcurringRule's formula in " + new CellRange4(this.AppliesTo.FirstRow, this.AppliesTo.FirstColumn, 1, 1).ToString() + " is invalid! [" + ex.Message + "]");
        }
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
      this.formulaCell.SetFormula(values.ElementAt<object>(0), formulaValues);
    }
  }
}
