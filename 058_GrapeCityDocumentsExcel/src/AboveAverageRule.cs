/*
 * Tests a cell by delegating to an AverageCriterion built from AppliesTo, the Priority,
 * PriorityIndex and Bounds settings, and the sheet's workbook. The criterion is cached. It is
 * built on the first Evaluate and dropped when a setting really changes, when AppliesTo is
 * replaced or when Refresh is called, so the next Evaluate rebuilds it.
 */
namespace GrapeCity.Documents.Excel
{
  internal class AboveAverageRule : ConditionalFormatRule2
  {
    private AverageCriterion criterion;
    private bool priority = true;
    private int bounds;
    private bool priorityIndex;

    public bool Priority
    {
      get
      {
        return this.priority;
      }
      set
      {
        // Assigning the current value returns early and keeps the cached criterion; only a real
        // change discards it. PriorityIndex and Bounds use the same guard.
        if (this.priority == value)
          return;
        this.priority = value;
        this.criterion = null;
      }
    }

    public bool PriorityIndex
    {
      get
      {
        return this.priorityIndex;
      }
      set
      {
        if (this.priorityIndex == value)
          return;
        this.priorityIndex = value;
        this.criterion = null;
      }
    }

    public int Bounds
    {
      get
      {
        return this.bounds;
      }
      set
      {
        if (this.bounds == value)
          return;
        this.bounds = value;
        this.criterion = null;
      }
    }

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

    public override bool Evaluate(Worksheet4 sheet, int row, int column, object value)
    {
      if (this.criterion == null)
      {
        // Captures the workbook of the sheet passed to the first Evaluate after a reset; later
        // calls reuse it until the cache is cleared.
        this.criterion = new AverageCriterion(this.AppliesTo, this.priority, this.priorityIndex, this.bounds, sheet.Workbook);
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
      AboveAverageRule clone = base.Clone4() as AboveAverageRule;
      if (this.criterion != null)
        clone.criterion = this.criterion.Clone();
      return clone;
    }
  }
}
