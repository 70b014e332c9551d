/*
 * Wraps a top/bottom conditional formatting rule for the ITop10 interface. Its properties read and
 * write fields of the underlying TopBottomRule and call Refresh after each change. The border,
 * font and interior formats are created lazily on first access. FromJson swaps in a rule read from
 * JSON at the same place in the rule set and clears the cached formats.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
  internal class Top10FormatCondition : FormatConditionBase, ITop10
  {
    private Borders borders;
    private FontFormat font;
    private InteriorFormat interior;

    public Top10FormatCondition(ConditionalFormatRule2 rule, CellRange range, FormatConditionCollection owner)
      : base(rule, range, owner)
    {
    }

    public IBorders Borders
    {
      get
      {
        if (this.borders == null)
          this.borders = new Borders(this, null);
        return (IBorders) this.borders;
      }
    }

    public IFont Font
    {
      get
      {
        if (this.font == null)
          this.font = new FontFormat(this, this.Sheet.Book);
        return (IFont) this.font;
      }
    }

    public IInterior Interior
    {
      get
      {
        if (this.interior == null)
          this.interior = new InteriorFormat((IPivotCellSource) this);
        return (IInterior) this.interior;
      }
    }

    public bool Percent
    {
      // Percent is stored in the rule's Bounds flag, and Rank in PriorityIndex below; both setters
      // refresh after writing.
      get => ((TopBottomRule) this.Rule).Bounds;
      set
      {
        ((TopBottomRule) this.Rule).Bounds = value;
        this.Refresh();
      }
    }

    public int Rank
    {
      get => ((TopBottomRule) this.Rule).PriorityIndex;
      set
      {
        ((TopBottomRule) this.Rule).PriorityIndex = value;
        this.Refresh();
      }
    }

    public TopBottom TopBottom
    {
      // A false Priority flag means Top and true means Bottom; the setter throws on any other
      // value before touching the rule or refreshing.
      get => !((TopBottomRule) this.Rule).Priority ? TopBottom.Top : TopBottom.Bottom;
      set
      {
        switch (value)
        {
          case TopBottom.Top:
            ((TopBottomRule) this.Rule).Priority = false;
            break;
          case TopBottom.Bottom:
            ((TopBottomRule) this.Rule).Priority = true;
            break;
          default:
            throw new ArgumentOutOfRangeException();
        }
        this.Refresh();
      }
    }

    public void FromJson(string json)
    {
      ConditionalFormatRule2 rule = new ConditionalFormatSerializer().ReadRule((object) this.Sheet.Core as Worksheet3, json);
      // Only a Top10 rule is accepted, and the check runs before the rule set changes, so a wrong
      // type leaves this condition as it was.
      if (rule.Type != ConditionalRuleType.Top10)
        throw new InvalidOperationException(string.Format(ResourceStrings.ExceptionWrongTypeCFFromJson, (object) FormatConditionType.Top10));
      // Removing and then inserting at the saved index keeps the rule's place in the order, and
      // the new rule takes over this condition's ranges.
      int num = this.RuleSet.Rules.IndexOf(this.Rule);
      this.RuleSet.Rules.Remove(this.Rule);
      rule.AppliesTo = new RangeList((IEnumerable<CellRange4>) this.Range.CellRanges);
      this.RuleSet.Rules.Insert(num, rule);
      this.Rule = rule;
      // With the caches cleared, the next Borders, Font or Interior access builds a fresh object
      // after the rule swap.
      this.borders = (Borders) null;
      this.font = (FontFormat) null;
      this.interior = (InteriorFormat) null;
    }

    public string ToJson()
    {
      JsonStreamWriter2 writer = JsonWriterFactory.CreateString();
      ConditionalFormatSerializer.WriteRule((object) this.Sheet.Core as Worksheet3, this.Rule, writer);
      return writer.ToString();
    }
  }
}
