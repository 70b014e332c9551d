/*
 * Pairs a sheet name with the sections built for it; BuildBindingPlan creates one entry per
 * worksheet.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
  internal class SheetPlanEntry
  {
    private string sheetName;
    private List<SheetSection> sections;

    public string SheetName
    {
      get => this.sheetName;
      set => this.sheetName = value;
    }

    public List<SheetSection> Sections
    {
      get => this.sections;
      set => this.sections = value;
    }
  }
}
