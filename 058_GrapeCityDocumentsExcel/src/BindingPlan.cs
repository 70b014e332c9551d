/*
 * Holds the per-sheet plan entries that WorkbookTask.BuildBindingPlan fills in and returns.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
  internal class BindingPlan
  {
    private List<SheetPlanEntry> entries;

    public List<SheetPlanEntry> Entries
    {
      get => this.entries;
      set => this.entries = value;
    }
  }
}
