/*
 * Wraps a duplicate-or-unique-values conditional formatting rule for the IUniqueValues interface.
 * DupeUnique maps onto the rule's Priority flag and refreshes the condition after each change,
 * while the border, font and interior formats are built lazily and cached. FromJson replaces the
 * rule from JSON in place, keeping its position and ranges, and resets the cached formats.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
  internal class UniqueValuesFormatCondition : FormatConditionBase, IUniqueValues
  {
    private Borders borders;
    private FontFormat font;
    private InteriorFormat interior;

    public UniqueValuesFormatCondition(ConditionalFormatRule2 rule, CellRange range, FormatConditionCollection owner)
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

    public DupeUnique DupeUnique
    {
      // Priority false reads as Unique and true as Duplicate; an undefined value throws before the
      // rule changes.
      get => !((DuplicateValuesRule) this.Rule).Priority ? DupeUnique.Unique : DupeUnique.Duplicate;
      set
      {
        switch (value)
        {
          case DupeUnique.Unique:
            ((DuplicateValuesRule) this.Rule).Priority = false;
            break;
          case DupeUnique.Duplicate:
            ((DuplicateValuesRule) this.Rule).Priority = true;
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
      // Either a UniqueValues or a DuplicateValues rule type is accepted; anything else throws
      // before the rule set is modified.
      if (rule.Type != ConditionalRuleType.UniqueValues && rule.Type != ConditionalRuleType.DuplicateValues)
        throw new InvalidOperationException(string.Format(ResourceStrings.ExceptionWrongTypeCFFromJson, (object) "UniqueValues or DuplicateValues"));
      // The new rule goes into the old rule's slot and inherits its ranges, so the rule order is
      // preserved.
      int num = this.RuleSet.Rules.IndexOf(this.Rule);
      this.RuleSet.Rules.Remove(this.Rule);
      rule.AppliesTo = new RangeList((IEnumerable<CellRange4>) this.Range.CellRanges);
      this.RuleSet.Rules.Insert(num, rule);
      this.Rule = (object) rule as DuplicateValuesRule;
      // Clearing the caches means the next Borders, Font or Interior access creates a fresh
      // object.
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
