/*
 * Compares a cell's value with one or two formula results according to Operator. Evaluate rejects
 * errors and evaluates the formulas at the cell. It then takes a boolean path when the first
 * result is a bool, a numeric path when that result converts to a number, and a text path
 * otherwise. Between and NotBetween join two comparison criteria, while the other operators use
 * one. Formulas and Operator are public fields that callers fill, and AppliesTo re-anchors only
 * the formula cells already in the list.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel;

namespace GrapeCity.Documents.Excel
{
  internal class CellValueRule : ConditionalFormatRule2
  {
    /// <summary>
    /// Index 0 is the comparison value or first bound, and index 1 is the second bound. Evaluate
    /// reads index 0 unguarded, so the list must not be empty.
    /// </summary>
    public List<ValidationCell> Formulas = new List<ValidationCell>();

    public CellIsOperator Operator;

    public override RangeList AppliesTo
    {
      set
      {
        this.ranges = value;
        if (this.ranges != null)
        {
          this.cachedRangeSet = this.ranges.ToSet();
          // Only cells present in Formulas now are anchored; cells added later keep their own row
          // and column.
          foreach (ValidationCell current in this.Formulas)
          {
            current.row = this.cachedRangeSet.Bounds.Row;
            current.column = this.cachedRangeSet.Bounds.Column;
          }
        }
        else
          this.cachedRangeSet = null;
      }
    }

    public override bool Evaluate(Worksheet4 sheet, int row, int column, object value)
    {
      // An error in the cell or in either formula result fails the rule before any comparison.
      if (value is CalcError)
        return false;
      ValidationCell rule1 = this.Formulas[0];
      object first;
      try
      {
        first = rule1.Evaluate(sheet as CalcContext3, row, column, false);
        if (first is CalcError)
          return false;
      }
      catch (InvalidFormulaException ex)
      {
        throw new InvalidFormulaException("The cell vaue rule's formula in " + new CellRange4(row, column, 1, 1).ToString() + " is invalid! [" + ex.Message + "]");
      }
      object second = null;
      if (this.Formulas.Count > 1 && this.Formulas[1] != null)
      {
        ValidationCell rule2 = this.Formulas[1];
        try
        {
          second = rule2.Evaluate(sheet as CalcContext3, row, column, false);
          if (second is CalcError)
            return false;
        }
        catch (InvalidFormulaException ex)
        {
          throw new InvalidFormulaException("The cell vaue rule's formula in " + new CellRange4(row, column, 1, 1).ToString() + " is invalid! [" + ex.Message + "]");
        }
      }
      if (first is bool)
      {
        if (this.Operator == CellIsOperator.Equal || this.Operator == CellIsOperator.NotEqual)
        {
          // A blank cell compares as FALSE. Any other non-bool value never equals a boolean, so
          // Equal gives false and NotEqual gives true.
          if (value == null)
            value = false;
          bool isEqualOperator = this.Operator == CellIsOperator.Equal;
          if (value is bool)
          {
            bool equal = first.Equals(value);
            if (!isEqualOperator)
              return !equal;
            return equal;
          }
          return !isEqualOperator;
        }
        if (this.Operator == CellIsOperator.Between || this.Operator == CellIsOperator.NotBetween)
        {
          // With a non-bool second bound, this block is skipped and the first result alone decides
          // at the end.
          if (second is bool)
          {
            // Orders the bounds so the low one comes first: (TRUE, FALSE) becomes (FALSE, TRUE),
            // and equal bounds stay as they are.
            if ((bool) first)
            {
              bool temp = (bool) first;
              first = second;
              second = temp;
            }
            FilterJoin join = this.Operator == CellIsOperator.Between ? FilterJoin.And : FilterJoin.Or;
            // Between tests low <= value <= high joined by And; NotBetween tests value < low Or
            // value > high.
            BooleanCriterion lowCriterion = new BooleanCriterion(this.Operator == CellIsOperator.Between ? CompareOp.GreaterThanOrEqualsTo : CompareOp.LessThan, (bool) first);
            BooleanCriterion highCriterion = new BooleanCriterion(this.Operator == CellIsOperator.Between ? CompareOp.LessThanOrEqualsTo : CompareOp.GreaterThan, (bool) second);
            return new CompositeCriterion(join, lowCriterion, highCriterion).Accept(sheet as CalcContext3, row, column, value, true);
          }
        }
        else
        {
          // Ranks put non-booleans below FALSE and FALSE below TRUE. With first TRUE (2) and a
          // FALSE cell (1), LessThan gives 1 < 2, which is true. A number ranks 0, so GreaterThan
          // TRUE is false for it.
          int firstRank = (bool) first ? 2 : 1;
          int valueRank = value is bool ? ((bool) value ? 2 : 1) : 0;
          if (this.Operator == CellIsOperator.LessThan)
            return valueRank < firstRank;
          if (this.Operator == CellIsOperator.GreaterThan)
            return valueRank > firstRank;
          if (this.Operator == CellIsOperator.LessThanOrEqual)
            return valueRank <= firstRank;
          if (this.Operator == CellIsOperator.GreaterThanOrEqual)
            return valueRank >= firstRank;
        }
        // Reached for any operator not handled above, and for Between or NotBetween with a
        // non-bool second bound.
        return (bool) first;
      }
      // A formula that evaluates to nothing is compared as 0.
      if (first == null)
        first = 0.0;
      bool isNumeric = false;
      bool isText = false;
      // Conversion uses the workbook culture; a result that does not convert sends the rule down
      // the text path.
      double? number = ValueConverter.ToNullableDouble(first, sheet.Workbook.Culture);
      if (number.HasValue)
      {
        if (value == null)
          value = 0.0;
        if (ValueConverter.IsNumeric(value))
        {
          isNumeric = true;
        }
        else
        {
          // Against a numeric first result, text or a boolean ranks above every number. It passes
          // NotEqual, GreaterThan, GreaterThanOrEqual and NotBetween and fails the rest. A value
          // that is not a number, text or bool leaves both flags unset and ends at false.
          if (value is string)
            return this.Operator == CellIsOperator.NotEqual || this.Operator == CellIsOperator.GreaterThan || this.Operator == CellIsOperator.GreaterThanOrEqual || this.Operator == CellIsOperator.NotBetween;
          if (value is bool)
            return this.Operator == CellIsOperator.NotEqual || this.Operator == CellIsOperator.GreaterThan || this.Operator == CellIsOperator.GreaterThanOrEqual || this.Operator == CellIsOperator.NotBetween;
        }
      }
      else
      {
        isText = true;
      }
      if (this.Operator == CellIsOperator.Between || this.Operator == CellIsOperator.NotBetween)
      {
        FilterJoin join = FilterJoin.And;
        ComparisonCriterionBase node1 = null;
        CompareOp node1Operator = CompareOp.EqualsTo;
        ComparisonCriterionBase node2 = null;
        CompareOp node2Operator = CompareOp.EqualsTo;
        // With fewer than two formulas there is no range, so the rule fails.
        if (this.Formulas.Count < 2)
          return false;
        switch (this.Operator)
        {
          case CellIsOperator.Between:
            node1Operator = CompareOp.GreaterThanOrEqualsTo;
            node2Operator = CompareOp.LessThanOrEqualsTo;
            join = FilterJoin.And;
            break;
          case CellIsOperator.NotBetween:
            node1Operator = CompareOp.LessThan;
            node2Operator = CompareOp.GreaterThan;
            join = FilterJoin.Or;
            break;
        }
        if (isNumeric)
        {
          double low;
          double high;
          try
          {
            // Both formulas are evaluated as doubles only to decide which is the lower bound; the
            // criteria receive the ValidationCells, not these numbers.
            low = ValueConverter.ToDouble(this.Formulas[0].Evaluate(sheet as CalcContext3, row, column, false), sheet.Workbook.Culture);
            high = ValueConverter.ToDouble(this.Formulas[1].Evaluate(sheet as CalcContext3, row, column, false), sheet.Workbook.Culture);
          }
          catch (InvalidFormulaException ex)
          {
            throw new InvalidFormulaException("The cell vaue rule's formula in " + new CellRange4(row, column, 1, 1).ToString() + " is invalid! [" + ex.Message + "]");
          }
          ValidationCell lowRule = this.Formulas[0];
          ValidationCell highRule = this.Formulas[1];
          // Reversed bounds are swapped. Formulas yielding 10 and 5 make the second formula the
          // low bound, so the range is built as 5 to 10.
          if (DoubleExtensions.IsGreaterThan(low, high))
          {
            lowRule = this.Formulas[1];
            highRule = this.Formulas[0];
          }
          node1 = new NumericCriterion(node1Operator, lowRule);
          node2 = new NumericCriterion(node2Operator, highRule);
          return new CompositeCriterion(join, node1, node2).Accept(sheet as CalcContext3, row, column, value, true);
        }
        if (isText)
        {
          ValidationCell lowRule = this.Formulas[0];
          ValidationCell highRule = this.Formulas[1];
          // Swaps only when both results are strings and the first is greater ignoring case, so
          // "pear" and "Apple" become Apple to pear. If either is not a string, the order is kept.
          if (first != null && second != null && (first is string && second is string && TypeReflection.CompareIgnoreCase((string) first, (string) second) > 0))
          {
            ValidationCell temp = lowRule;
            lowRule = highRule;
            highRule = temp;
          }
          node1 = new StringComparisonCriterion(node1Operator, lowRule);
          node2 = new StringComparisonCriterion(node2Operator, highRule);
          return new CompositeCriterion(join, node1, node2).Accept(sheet as CalcContext3, row, column, value, true);
        }
      }
      else
      {
        // An operator not listed falls back to EqualsTo.
        CompareOp op = CompareOp.EqualsTo;
        switch (this.Operator)
        {
          case CellIsOperator.Equal:
            op = CompareOp.EqualsTo;
            break;
          case CellIsOperator.GreaterThan:
            op = CompareOp.GreaterThan;
            break;
          case CellIsOperator.LessThan:
            op = CompareOp.LessThan;
            break;
          case CellIsOperator.NotEqual:
            op = CompareOp.NotEqualsTo;
            break;
          case CellIsOperator.GreaterThanOrEqual:
            op = CompareOp.GreaterThanOrEqualsTo;
            break;
          case CellIsOperator.LessThanOrEqual:
            op = CompareOp.LessThanOrEqualsTo;
            break;
        }
        // Only the first formula is used; outside Between and NotBetween a second formula is
        // ignored.
        if (isNumeric)
          return new NumericCriterion(op, rule1).Accept(sheet as CalcContext3, row, column, value, true);
        if (isText)
          return new StringComparisonCriterion(op, rule1).Accept(sheet as CalcContext3, row, column, value, true);
      }
      return false;
    }

    public override void MarkIfIntersects(int row, int column, int rowCount, int columnCount)
    {
    }

    public override ConditionalFormatRule2 Clone4()
    {
      CellValueRule clone = (CellValueRule) base.Clone4();
      clone.Formulas = new List<ValidationCell>();
      // Null entries are dropped rather than copied, so the clone's list can be shorter and later
      // entries move to lower indexes.
      foreach (ValidationCell rule in this.Formulas)
      {
        if (rule != null)
          clone.Formulas.Add(rule.Clone());
      }
      return clone;
    }

    public override IEnumerable<object> GetFormulas(IWorksheet3 sheet)
    {
      // Runs lazily as an iterator, so parse errors surface while the caller enumerates. A formula
      // cell whose parsed formula is null or empty is skipped, and a constant cell yields its
      // display value.
      foreach (ValidationCell rule in this.Formulas)
      {
        if (rule.IsFormula)
        {
          object formula;
          try
          {
            formula = rule.GetFormula(sheet.Calculator);
          }
          catch (InvalidFormulaException ex)
          {
            throw new InvalidFormulaException("The cell value rule's formula in " + new CellRange4(this.AppliesTo.FirstRow, this.AppliesTo.FirstColumn, 1, 1).ToString() + " is invalid! [" + ex.Message + "]");
          }
          if (formula != null && !string.IsNullOrEmpty(formula.ToString()))
            yield return formula;
        }
        else
          yield return rule.DisplayValue;
      }
    }

    public override void SetFormulas(IEnumerable<object> values, IFormulaValues formulaValues)
    {
      // Values are matched to Formulas by position. A constant cell consumes its value without
      // change, and more values than cells throws from the list indexer.
      int index = 0;
      foreach (object input in values)
      {
        ValidationCell rule = this.Formulas[index];
        if (rule.IsFormula)
          rule.SetFormula(input, formulaValues);
        ++index;
      }
    }
  }
}
