/*
 * Tests cells for the DuplicateValues or UniqueValues rule type by delegating to a
 * DuplicateCriterion over AppliesTo. The criterion is built on the first Evaluate and dropped when
 * AppliesTo or Priority changes or when Refresh is called.
 */
namespace GrapeCity.Documents.Excel
{
  internal class DuplicateValuesRule : ConditionalFormatRule2
  {
    private DuplicateCriterion criterion;

    public override RangeList AppliesTo
    {
      set
      {
        this.ranges = value;
        if (this.ranges != null)
          this.cachedRangeSet = this.ranges.ToSet();
        else
          this.cachedRangeSet = null;
        this.criterion = null;
      }
    }

    public bool Priority
    {
      get
      {
        // Derived from Type rather than stored. A real change rewrites Type to DuplicateValues or
        // UniqueValues, while setting false when Type is already another type changes nothing.
        return this.Type == ConditionalRuleType.DuplicateValues;
      }
      set
      {
        if (this.Priority == value)
          return;
        this.Type = value ? ConditionalRuleType.DuplicateValues : ConditionalRuleType.UniqueValues;
        this.criterion = null;
      }
    }

    public override bool Evaluate(Worksheet4 sheet, int row, int column, object value)
    {
      if (this.criterion == null)
      {
        this.criterion = new DuplicateCriterion(this.AppliesTo, this.Priority);
        this.invalidated = false;
      }
      return this.criterion.Accept(sheet as CalcContext3, row, column, value, true);
    }

    public override void Refresh()
    {
      this.criterion = null;
    }

    public override ConditionalFormatRule2 Clone4()
    {
      DuplicateValuesRule clone = base.Clone4() as DuplicateValuesRule;
      if (this.criterion != null)
        clone.criterion = this.criterion.Clone();
      return clone;
    }
  }
}
