/*
 * Runs template processing across a whole workbook and starts rendering. Execute sets the model's
 * calculating flag and splits the worksheets into sheet bindings. It binds and processes each
 * binding's template in turn. Chart series, chart and table ranges and spans are then updated from
 * the per-sheet address maps. Finally it clears the flag and refreshes shapes. BuildBindingPlan
 * runs the same binding and grouping steps, stops before ProcessSheets and returns the sections
 * for each sheet. The three render methods hand workbooks and data to a ReportPaginator.
 */
using System.Collections.Generic;
using System.Threading;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Template;

namespace GrapeCity.Documents.Excel
{
  internal class WorkbookTask : WorkbookTaskBase
  {
    private readonly Workbook2 workbook;

    public WorkbookTask(Workbook2 workbook) => this.workbook = workbook;

    public void Execute()
    {
      this.BeginProcessing();
      INameCollection names = this.workbook.CalculationEngine.Workbook;
      TemplateOptions options = TemplateOptionsReader.ReadOptions(names);
      List<SheetBinding> bindings = new List<SheetBinding>();
      WorksheetCollection2 worksheets = this.workbook.Worksheets;
      SheetState state = new SheetState(names);
      List<Worksheet4> processed = new List<Worksheet4>();
      int index = 0;
      // The index advances here only for sheets already processed. Otherwise SplitSheet gets the
      // index by ref, and the loop relies on it either advancing the index or adding the sheet to
      // processed.
      while (index < worksheets.Count)
      {
        if (processed.Contains(worksheets[index]))
        {
          ++index;
        }
        else
        {
          foreach (SheetBinding binding in SheetSplitter.SplitSheet(worksheets[index], state, options, processed, ref index))
            bindings.Add(binding);
        }
      }
      Dictionary<string, Dictionary<string, TemplateCell>> cellsBySheet = new Dictionary<string, Dictionary<string, TemplateCell>>();
      List<SpanContext> spans = new List<SpanContext>();
      foreach (SheetBinding binding in bindings)
      {
        List<TemplateCell> cells = new List<TemplateCell>();
        List<TemplateCell> reversed = new List<TemplateCell>();
        IntervalList dirtyRegions = new IntervalList();
        Dictionary<string, TemplateCell> cellsByAddress = new Dictionary<string, TemplateCell>();
        // Dictionary.Add throws if two bindings share a sheet name.
        cellsBySheet.Add(binding.SheetName, cellsByAddress);
        Dictionary<string, TemplateCell> templateCells = new Dictionary<string, TemplateCell>();
        TemplateBinder.BindTemplate(cells, reversed, dirtyRegions, options, cellsByAddress, templateCells, binding.Worksheet);
        // In debug mode, a sheet not in processed that has at least one template cell is copied
        // into the same workbook at its index and renamed with a _Template suffix.
        if (options.DebugMode && !processed.Contains(binding.Worksheet) && templateCells.Count > 0)
          binding.Worksheet.CopyTo(binding.Worksheet.Workbook, binding.Worksheet.Index).Name = binding.SheetName + "_Template";
        List<TableRegion> tables = TableBinder.CreateRegions(binding.Worksheet, cellsByAddress);
        List<SpanContext> sheetSpans = RangeLinker.BuildSpanList(binding.Worksheet, cellsByAddress);
        // Each binding's sections are built and processed at once, so later bindings run after
        // earlier sheets have already been expanded.
        TemplateSheetProcessor.ProcessSheets(ReportLayoutWriter.BuildGroups(cells, reversed, dirtyRegions, binding.DataSourceName), dirtyRegions, options, cellsBySheet, tables, binding);
        if (sheetSpans != null)
          spans.AddRange((IEnumerable<SpanContext>) sheetSpans);
      }
      // These updates run only after every sheet, because they read the address maps of all
      // sheets.
      ChartRangeUpdater.UpdateChartSeries(cellsBySheet, this.workbook);
      RangeUpdater.UpdateChartRanges(cellsBySheet, this.workbook);
      RangeUpdater.UpdateTableRanges(cellsBySheet, this.workbook);
      RangeLinker.ApplySpans(spans, cellsBySheet, this.workbook);
      PathCache.Reset();
      this.EndProcessing();
    }

    public void Render(Workbook2 target, CancellationToken token)
    {
      ReportPaginator paginator = new ReportPaginator(this);
      paginator.RenderPages(this.workbook, target, this.workbook.DataSources.ToDictionary(), token);
    }

    public void RenderToStream(Workbook2 target, CancellationToken token)
    {
      ReportPaginator paginator = new ReportPaginator(this);
      paginator.RenderTemplate(this.workbook, target, this.workbook.DataSources.ToDictionary(), token);
    }

    public void RenderWithData(Workbook2 target, IDictionary<string, object> data, CancellationToken token)
    {
      ReportPaginator paginator = new ReportPaginator(this);
      // Unlike Render, this passes target as the first workbook and this task's workbook second,
      // with caller-supplied data instead of the workbook's data sources.
      paginator.RenderPages(target, this.workbook, data, token);
    }

    private void BeginProcessing() => this.workbook.Model.IsCalculating = true;

    private void EndProcessing()
    {
      this.workbook.Model.IsCalculating = false;
      foreach (Worksheet4 worksheet in this.workbook.Worksheets)
      {
        foreach (ShapeBase shape in (ShapeCollection2) worksheet.Shapes)
        {
          // Only non-null shapes whose ObjectPlacement equals the enum's default value have their
          // points and size refreshed.
          if (shape != null && shape.ObjectPlacement == default)
            shape.RefreshPointsAndSize();
        }
      }
    }

    public object BuildBindingPlan()
    {
      BindingPlan plan = new BindingPlan();
      INameCollection names = this.workbook.CalculationEngine.Workbook;
      TemplateOptions options = TemplateOptionsReader.ReadOptions(names);
      List<SheetBinding> bindings = new List<SheetBinding>();
      WorksheetCollection2 worksheets = this.workbook.Worksheets;
      // Unlike Execute, each worksheet gets exactly one plain binding with no data source name or
      // context, and no splitting.
      for (int index = 0; index < worksheets.Count; ++index)
        bindings.Add(new SheetBinding(worksheets[index]));
      Dictionary<string, Dictionary<string, TemplateCell>> dictionary = new Dictionary<string, Dictionary<string, TemplateCell>>();
      List<SheetPlanEntry> entries = new List<SheetPlanEntry>();
      foreach (SheetBinding binding in bindings)
      {
        List<TemplateCell> cells = new List<TemplateCell>();
        List<TemplateCell> reversed = new List<TemplateCell>();
        IntervalList dirtyRegions = new IntervalList();
        Dictionary<string, TemplateCell> cellsByAddress = new Dictionary<string, TemplateCell>();
        dictionary.Add(binding.SheetName, cellsByAddress);
        Dictionary<string, TemplateCell> templateCells = new Dictionary<string, TemplateCell>();
        TemplateBinder.BindTemplate(cells, reversed, dirtyRegions, options, cellsByAddress, templateCells, binding.Worksheet);
        TableBinder.CreateRegions(binding.Worksheet, cellsByAddress);
        RangeLinker.BuildSpanList(binding.Worksheet, cellsByAddress);
        // The sections are grouped exactly as in Execute but stored in the plan instead of being
        // processed.
        List<SheetSection> sections = ReportLayoutWriter.BuildGroups(cells, reversed, dirtyRegions, binding.DataSourceName);
        SheetPlanEntry entry = new SheetPlanEntry();
        entry.SheetName = binding.SheetName;
        entry.Sections = sections;
        entries.Add(entry);
      }
      plan.Entries = entries;
      return (object) plan;
    }
  }
}
