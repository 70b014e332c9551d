/*
 * Tests cells with a TopBottomCriterion built from AppliesTo and the three settings, and
 * ComputeRank exposes that criterion's count. The Name getter creates the criterion lazily, and
 * both Evaluate and ComputeRank go through it. The criterion is dropped when a setting really
 * changes, when AppliesTo is replaced or when Refresh is called.
 */
namespace GrapeCity.Documents.Excel
{
  internal class TopBottomRule : ConditionalFormatRule2
  {
    private TopBottomCriterion criterion;
    private bool priority;
    /// <summary>
    /// Defaults to 10 and is passed as the criterion's last argument.
    /// </summary>
    private int priorityIndex = 10;
    private bool bounds;

    public bool Priority
    {
      get
      {
        return this.priority;
      }
      set
      {
        if (this.priority == value)
          return;
        this.priority = value;
        this.criterion = null;
      }
    }

    public int PriorityIndex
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

    public bool Bounds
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

    internal TopBottomCriterion Name
    {
      get
      {
        if (this.criterion == null)
        {
          // The arguments do not follow field declaration order: bounds is passed before priority.
          this.criterion = new TopBottomCriterion(this.AppliesTo, this.bounds, this.priority, this.priorityIndex);
          this.invalidated = false;
        }
        return this.criterion;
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

    public int ComputeRank(Worksheet4 sheet)
    {
      // A sheet that is not a CalcContext3 is passed on as null by the as cast.
      return this.Name.GetCount(sheet as CalcContext3);
    }

    public override bool Evaluate(Worksheet4 sheet, int row, int column, object value)
    {
      return this.Name.Accept(sheet as CalcContext3, row, column, value, true);
    }

    public override void Refresh()
    {
      this.criterion = null;
    }

    public override ConditionalFormatRule2 Clone4()
    {
      TopBottomRule clone = base.Clone4() as TopBottomRule;
      if (this.criterion != null)
        clone.criterion = this.criterion.Clone();
      return clone;
    }
  }
}
