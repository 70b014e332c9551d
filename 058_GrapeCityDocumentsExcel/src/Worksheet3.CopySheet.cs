/*
 * Copies a worksheet into the same or another workbook, and binds a sheet to a data source. Both
 * copy paths, CopyCore and the lighter CloneCore, start from a shallow MemberwiseClone and then
 * replace shared sub-objects with copies bound to the new sheet. For a cross-workbook copy they
 * first create workbook-level remap dictionaries that the part-clone helpers read, and set them
 * back to null once those clones are done. Defined names from the source workbook get their
 * external-link indexes remapped and their sheet references renamed before they are added to the
 * target. Setting DataSource picks an adapter by the kind of data, then fills tagged cells and
 * resizes and fills tables named by their Comment.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.Core;
using GrapeCity.Documents.Excel.Resources;
using Microsoft.Extensions.Logging;

namespace GrapeCity.Documents.Excel
{
  internal partial class Worksheet3 : TreeNode, Worksheet4, IWorksheet2, IFormulaContext, GrapeCity.Documents.Excel.Drawing.DrawingContext, GrapeCity.Documents.Excel.Drawing.IShapeInfo, CalcContext3
  {
    /// <summary>
    /// Replaces this sheet's cellStore with a clone of the source's store bound to this sheet. If
    /// the clone's Setup has a maxPages value of zero or more, that value is used as an index into
    /// the source workbook's BinaryParts3. Those bytes are appended to this workbook's list, and
    /// the index is rewritten to point at the new entry. Example: a source index of 2 with five
    /// entries already in this list appends at 5 and stores 5. The source must be a Worksheet3;
    /// otherwise the cast gives null and the next line throws.
    /// </summary>
    public void CopyImagesFrom(Worksheet4 sourceSheet)
    {
      Worksheet3 source = sourceSheet as Worksheet3;
      this.cellStore = source.cellStore.CloneForSheet(this);
      if (this.cellStore.Setup != null)
      {
        int imageIndex = this.cellStore.Setup.maxPages;
        if (imageIndex >= 0)
        {
          // The index still refers to the source workbook's list here, because the clone kept the
          // source's value; it is rewritten only after the append.
          byte[] imageBytes = source.Workbook2.BinaryParts3[imageIndex];
          this.Workbook2.BinaryParts3.Add(imageBytes);
          this.cellStore.Setup.maxPages = this.Workbook2.BinaryParts3.Count - 1;
        }
      }
    }

    /// <summary>
    /// Full copy: it keeps table theme info, copies defined names and logs formulas that point at
    /// sheets missing from the target.
    /// </summary>
    public Worksheet4 CopyTo(Workbook2 targetWorkbook, int position) => this.CopyWithDefaults((WorkbookDocument) targetWorkbook, position);

    /// <summary>
    /// Same full copy, but defined names are not copied and the missing-sheet scan is skipped.
    /// </summary>
    public Worksheet4 CopyToSheet(Workbook2 targetWorkbook, int position) => this.CopyCore((WorkbookDocument) targetWorkbook, position, true, false, false);

    public Worksheet3 CopyWithDefaults(WorkbookDocument targetWorkbook, int position) => this.CopyWithOptions(targetWorkbook, position, true, true);

    public Worksheet3 CopyWithOptions(WorkbookDocument targetWorkbook, int position, bool copyTableThemeInfo, bool copyNamedRange)
    {
      return this.CopyCore(targetWorkbook, position, copyTableThemeInfo, copyNamedRange, true);
    }

    /// <summary>
    /// Builds the copy part by part, and the order of steps matters. The remap maps must exist
    /// before any clone that reads them, and are cleared only after shapes, tables and cell stores
    /// are cloned. The sheet model is copied before names are adjusted, because
    /// AdjustNamedReferences reads the new sheet's name.
    /// </summary>
    public Worksheet3 CopyCore(
      WorkbookDocument targetWorkbook,
      int position,
      bool copyTableThemeInfo,
      bool copyNamedRange,
      bool checkHyperLinksRange)
    {
      // True when source and target are the same workbook; then no remap maps are created and no
      // defined names are copied.
      bool flag = this.Workbook2 == targetWorkbook;
      if (!flag)
      {
        if (checkHyperLinksRange)
        {
          // This range is the whole worksheet grid (1,048,576 rows by 16,384 columns), so
          // CollectInvalidFormulas treats it as "detect all" and skips its per-run and per-cell
          // intersection tests.
          CellRange4 detectRange = new CellRange4(0, 0, 1048576, 16384);
          this.WarnInvalidFormulas(this, targetWorkbook, detectRange);
        }
        // These properties forward to shared workbook-level objects rather than fields of this
        // sheet, so the clone helpers called below can reach the maps through the workbook.
        this.RowIndexMap = new Dictionary<int, int>();
        this.ColumnIndexMap = new Dictionary<int, int>();
        this.sharedStrings = new Dictionary<string, string>();
        this.Workbook2.SheetModel.IndexRemap = new Dictionary<int, int>();
      }
      // MemberwiseClone leaves every reference field shared with the source; each block below
      // swaps one of them for a copy, and any field not reassigned keeps pointing at the source's
      // object.
      Worksheet3 target = (Worksheet3) this.MemberwiseClone();
      if (this.sheetModel != null)
      {
        // The copied model gets the target as Owner so later lookups through it resolve to the new
        // sheet, not the source.
        target.sheetModel = this.CellData.CopyToWorkbook(targetWorkbook);
        target.sheetModel.Owner = target;
      }
      if (this.layout != null)
      {
        target.layout = this.layout.CloneForSheet(targetWorkbook);
        target.layout.Sheet = target;
      }
      if (this.cellFlags != null)
        target.cellFlags = this.cellFlags.CloneFor(target.Workbook2.BoolValues);
      // Export state and Name2 are cleared so the inserted sheet does not carry the source's
      // values for them.
      target.exportState = null;
      target.Name2 = (string) null;
      targetWorkbook.InsertSheetAt(position, target);
      if (!flag && copyNamedRange)
      {
        INameCollection sourceNames = this.Workbook2.CalculationEngine.Workbook;
        INameCollection targetNames = targetWorkbook.CalculationEngine.Workbook;
        INameCollection sheetNames = target.CalculationOptions.Workbook;
        // Locked names are skipped. An unlocked name goes to the target's workbook-level
        // collection if absent there, otherwise to the new sheet's collection if absent there; a
        // name already in both is not copied. Example: "Total" exists at workbook level in the
        // target, so it is copied with sheet scope.
        foreach (ViewState2 name in sourceNames)
        {
          if (!name.Locked)
          {
            if (!targetNames.Contains(name.Caption))
              this.AdjustNamedReferences(targetWorkbook, target, targetNames, name);
            else if (!sheetNames.Contains(name.Caption))
              this.AdjustNamedReferences(targetWorkbook, target, sheetNames, name);
          }
        }
      }
      // The cache is not carried over; the copy starts with none.
      if (this.cache != null)
        target.cache = null;
      if (this.columnOutline != null)
        target.columnOutline = this.columnOutline.CloneFor(target);
      if (this.conditionalFormats != null)
        target.conditionalFormats = this.conditionalFormats.CloneFor(target);
      if (this.calculator != null)
      {
        // The target gets range info built for the target workbook, and its Workbook back-pointer
        // is set to the new sheet.
        target.calculator = this.CellValues.GetRangeInfo(targetWorkbook);
        target.calculator.Workbook = target;
        // The source's named style at index 0 is read. If it has any applied flags after
        // ApplyDefaults, it is renamed to a name unique in the target's formats, added as a named
        // style and applied to the whole sheet. Cells covered by the cloned spans are excluded.
        // The record found in the source is modified in place before it is added.
        FormatRecord obj = this.CellValues.Formats.FindNamedStyleAt(0, false);
        if (obj != null && obj.Format != null)
        {
          obj.Format.ApplyDefaults();
          if (obj.Format.AppliedFlags != 0)
          {
            obj.NumberFormatId = -1;
            obj.IsHidden = false;
            obj.Name = target.CellValues.Formats.MakeUniqueStyleName(obj.Name);
            target.CellValues.Formats.TryAddNamedStyle(obj, false);
            IntervalList regions = new IntervalList();
            // Rows 0 through int.MaxValue by 16,384 columns covers every cell; ExceptWith then
            // removes the ranges that already have span formats.
            regions.AddRegion(new CellRange4(0, 0, int.MaxValue, 16384));
            RunList<int> spans = target.CellValues.CloneSpans();
            if (spans != null)
              regions.ExceptWith(spans.ToRanges());
            target.SetFormat(regions.EnumerateRegions(), obj.Name);
          }
        }
      }
      if (this.cellStore2 != null)
        target.cellStore2 = this.cellStore2.CloneFor(target);
      if (this.dataService != null)
      {
        // Wraps a failing data-validation clone in a new InvalidFormulaException whose message
        // embeds the inner message in brackets.
        try
        {
          target.dataService = this.dataService.CloneForSheet(target);
        }
        catch (InvalidFormulaException ex)
        {
          throw new InvalidFormulaException("The data validation's formula is invalid! [" + ex.Message + "]");
        }
      }
      if (this.tableManager != null)
      {
        // pendingMap is the sheet's Tables.Indexes map; it is emptied before the table clone so it
        // starts with no entries from an earlier copy.
        this.pendingMap.Clear();
        // The target's reference is nulled first so it never shares the source's manager;
        // ForWorksheet is then called with the target.
        target.tableManager = null;
        this.tableManager.ForWorksheet(target);
      }
      if (this.autoFilterState != null)
        target.autoFilterState = this.autoFilterState.GetFilterInfo(target);
      // PendingEdit is replaced by the object GetService returns, and that object's tree parent is
      // set to the new sheet.
      if (this.PendingEdit != null)
      {
        target.PendingEdit = (AutoFilter) this.PendingEdit.GetService();
        ((TreeNode) target.PendingEdit).Parent = target;
      }
      if (this.calcEngine != null)
      {
        // Same pattern as tables: drop the shared reference, then let the source's engine clone
        // itself for the target.
        target.calcEngine = null;
        this.calcEngine.CloneForSheet(target);
      }
      if (this.filters != null)
        target.filters = this.filters.GetSparklineCollection(target);
      if (this.charts != null)
        target.charts = this.charts.ForSheet(target);
      if (this.cellStore != null)
      {
        // Page setup is cloned through the PageSetup property; the background image bytes it
        // indexes are copied into the target workbook's BinaryParts3 and the index is rewritten,
        // as in CopyImagesFrom.
        target.cellStore = this.PageSetup.CloneForSheet(target);
        if (this.cellStore.Setup != null)
        {
          int imageIndex = this.cellStore.Setup.maxPages;
          if (imageIndex >= 0)
          {
            byte[] imageBytes = this.Workbook2.BinaryParts3[imageIndex];
            targetWorkbook.BinaryParts3.Add(imageBytes);
            target.PageSetup.Setup.maxPages = targetWorkbook.BinaryParts3.Count - 1;
          }
        }
      }
      // Each per-cell store set is rebound to the matching value collection reached through
      // target.Workbook2.
      if (this.objectRefs != null)
        target.objectRefs = this.objectRefs.CloneFor(target.Workbook2.CellValues);
      if (this.formulaCells != null)
        target.formulaCells = this.formulaCells.CloneFor(target.Workbook2.RowValues);
      if (this.cellTypes != null)
        target.cellTypes = this.cellTypes.CloneFor(target.Workbook2.StyleValues);
      if (this.cellBorders != null)
        target.cellBorders = this.cellBorders.CloneFor(target.Workbook2.ColumnValues);
      if (this.cellIndices != null)
        target.cellIndices = this.cellIndices.CloneFor(target.Workbook2.IntValues);
      if (this.cellFormulas != null)
        target.cellFormulas = this.cellFormulas.CloneFor(target.Workbook2.ValidationValues);
      if (this.cellStrings != null)
        target.cellStrings = this.cellStrings.CloneFor(target.Workbook2.StringValues);
      if (this.cellExtras != null)
        target.cellExtras = this.cellExtras.CloneFor(target.Workbook2.ByteValues);
      // Drawing state is reset and shapes and background pictures are cloned only when the source
      // has shapes or background pictures.
      if (this.shapes != null || this.backgroundPictures != null)
        this.ResetCopiedState(target);
      // The remap maps are cleared only after every clone that uses them. The parts cloned below
      // run with these maps already set to null.
      this.RowIndexMap = (Dictionary<int, int>) null;
      this.sharedStrings = (Dictionary<string, string>) null;
      this.ColumnIndexMap = (Dictionary<int, int>) null;
      this.pendingMap.Clear();
      this.Workbook2.SheetModel.IndexRemap = (Dictionary<int, int>) null;
      if (this.rangeIndex != null)
        target.rangeIndex = this.rangeIndex.CloneFor(target);
      if (this.sheetViews != null)
        target.sheetViews = this.sheetViews.CloneFor(target);
      if (this.printOptions != null)
        target.printOptions = this.printOptions.Copy();
      if (this.headerFooter != null)
        target.headerFooter = this.headerFooter.Clone();
      if (this.BackgroundPicture != null)
        target.BackgroundPicture = this.BackgroundPicture.Clone();
      target.Loader = (object) null;
      // Clears the span cache only when table theme info is copied.
      if (copyTableThemeInfo)
        target.ClearSpanCache();
      return target;
    }

    /// <summary>
    /// Clones the defined name and rewrites any external-link indexes in its formula text that map
    /// to a different index in the target. Example: "[2]Data!A1", where 2 maps to 3, becomes
    /// "[3]Data!A1". References to the source sheet's name are renamed to the copy's name when they
    /// differ, and the result is added to the given collection.
    /// </summary>
    private void AdjustNamedReferences(WorkbookDocument targetWorkbook, Worksheet3 worksheet, INameCollection collection, ViewState2 namedRange)
    {
      ViewState2 copy = namedRange.Clone();
      string text = copy.Text;
      if (StringHelper.ContainsIndexBracket(text))
      {
        // Group 1 captures the digits inside each "[n]"; the captured Group objects keep their
        // positions so ReplaceGroups can splice in the new numbers.
        System.Text.RegularExpressions.MatchCollection matchCollection = System.Text.RegularExpressions.Regex.Matches(text, "\\[(\\d+)]");
        if (matchCollection.Count > 0)
        {
          List<Tuple<System.Text.RegularExpressions.Group, string>> tupleList = new List<Tuple<System.Text.RegularExpressions.Group, string>>();
          for (int index = 0; index < matchCollection.Count; ++index)
          {
            System.Text.RegularExpressions.Group group = matchCollection[index].Groups[1];
            // A digit run too long for an int throws OverflowException; index 0 is skipped by the
            // check below.
            int externalIndex = int.Parse(group.Value, (IFormatProvider) InvariantFormats.e);
            if (externalIndex > 0)
            {
              int mappedIndex;
              // The IndexRemap map caches each external index already remapped during this copy, so every
              // name that refers to "[2]" gets the same target index. It is created at the start
              // of a cross-workbook copy and set back to null at the end; outside a copy it is
              // null and this lookup would throw.
              if (!this.Workbook2.SheetModel.IndexRemap.TryGetValue(externalIndex, out mappedIndex))
              {
                mappedIndex = this.Workbook2.RemapExternalLink(externalIndex, targetWorkbook);
                this.Workbook2.SheetModel.IndexRemap.Add(externalIndex, mappedIndex);
              }
              // Indexes that map to themselves are left out, so text with no changed index is not
              // rewritten.
              if (externalIndex != mappedIndex)
                tupleList.Add(new Tuple<System.Text.RegularExpressions.Group, string>(group, mappedIndex.ToString()));
            }
          }
          if (tupleList.Count > 0)
            copy.Text = StringHelper.ReplaceGroups(text, tupleList);
        }
      }
      // Compares the new sheet's name with the source's name; they differ when the copy was given
      // another name.
      string name1 = worksheet.sheetModel.Name;
      string name2 = this.CellData.Name;
      if (name1 != name2)
        targetWorkbook.CalculationEngine.RenameDefinedName(copy, name2, name1);
      collection.Add(copy);
    }

    IWorksheet2 IWorksheet2.CopyTo(IWorkbook2 targetWorkbook, int position) => this.CopyWithDefaults((WorkbookDocument) targetWorkbook, position);

    IWorksheet2 IWorksheet2.CopyTo(IWorkbook2 targetWorkbook, int position, bool copyTableThemeInfo) => this.CopyWithOptions((WorkbookDocument) targetWorkbook, position, copyTableThemeInfo, true);

    public Worksheet4 CloneTo(Workbook2 targetWorkbook, int position) => this.CloneCore((WorkbookDocument) targetWorkbook, position);

    /// <summary>
    /// A lighter copy than CopyCore. It has no missing-sheet scan, and names go only to the
    /// target's workbook-level collection, skipped when present there. Layout, cell flags, outline,
    /// conditional formats, calc engine, charts, per-cell stores, shapes, range index, views, print
    /// options and header/footer are not reassigned, so they keep the references set by
    /// MemberwiseClone.
    /// </summary>
    private Worksheet4 CloneCore(WorkbookDocument targetWorkbook, int position)
    {
      bool flag = this.Workbook2 == targetWorkbook;
      if (!flag)
      {
        this.RowIndexMap = new Dictionary<int, int>();
        this.ColumnIndexMap = new Dictionary<int, int>();
        this.sharedStrings = new Dictionary<string, string>();
        this.Workbook2.SheetModel.IndexRemap = new Dictionary<int, int>();
      }
      Worksheet3 topSheet = (Worksheet3) this.MemberwiseClone();
      if (this.sheetModel != null)
      {
        topSheet.sheetModel = this.CellData.CopyToWorkbook(targetWorkbook);
        topSheet.sheetModel.Owner = topSheet;
      }
      targetWorkbook.InsertSheetAt(position, topSheet);
      if (!flag)
      {
        INameCollection sourceNames = this.Workbook2.CalculationEngine.Workbook;
        INameCollection targetNames = targetWorkbook.CalculationEngine.Workbook;
        foreach (ViewState2 namedRange in sourceNames)
        {
          // Unlike CopyCore, a name that already exists at workbook level is not copied into the
          // sheet's own collection.
          if (!namedRange.Locked && !targetNames.Contains(namedRange.Caption))
          {
            ViewState2 copy = namedRange.Clone();
            string text = copy.Text;
            if (StringHelper.ContainsIndexBracket(text))
            {
              System.Text.RegularExpressions.MatchCollection matchCollection = System.Text.RegularExpressions.Regex.Matches(text, "\\[(\\d+)]");
              if (matchCollection.Count > 0)
              {
                List<Tuple<System.Text.RegularExpressions.Group, string>> tupleList = new List<Tuple<System.Text.RegularExpressions.Group, string>>();
                for (int index = 0; index < matchCollection.Count; ++index)
                {
                  System.Text.RegularExpressions.Group group = matchCollection[index].Groups[1];
                  int externalIndex = int.Parse(group.Value, (IFormatProvider) InvariantFormats.e);
                  if (externalIndex > 0)
                  {
                    int mappedIndex;
                    if (!this.Workbook2.SheetModel.IndexRemap.TryGetValue(externalIndex, out mappedIndex))
                    {
                      mappedIndex = this.Workbook2.RemapExternalLink(externalIndex, targetWorkbook);
                      this.Workbook2.SheetModel.IndexRemap.Add(externalIndex, mappedIndex);
                    }
                    if (externalIndex != mappedIndex)
                      tupleList.Add(new Tuple<System.Text.RegularExpressions.Group, string>(group, mappedIndex.ToString()));
                  }
                }
                if (tupleList.Count > 0)
                  copy.Text = StringHelper.ReplaceGroups(text, tupleList);
              }
            }
            string name1 = topSheet.sheetModel.Name;
            string name2 = this.CellData.Name;
            if (name1 != name2)
              targetWorkbook.CalculationEngine.RenameDefinedName(copy, name2, name1);
            targetNames.Add(copy);
          }
        }
      }
      if (this.cache != null)
        topSheet.cache = null;
      topSheet.SetDispColRowToNone(null, null);
      if (this.calculator != null)
      {
        topSheet.calculator = this.CellValues.GetRangeInfo(targetWorkbook);
        topSheet.calculator.Workbook = topSheet;
        FormatRecord obj = this.CellValues.Formats.FindNamedStyleAt(0, false);
        if (obj != null && obj.Format != null)
        {
          obj.Format.ApplyDefaults();
          if (obj.Format.AppliedFlags != 0)
          {
            obj.NumberFormatId = -1;
            obj.IsHidden = false;
            obj.Name = topSheet.CellValues.Formats.MakeUniqueStyleName(obj.Name);
            topSheet.CellValues.Formats.TryAddNamedStyle(obj, false);
            IntervalList regions = new IntervalList();
            regions.AddRegion(new CellRange4(0, 0, int.MaxValue, 16384));
            RunList<int> spans = topSheet.CellValues.CloneSpans();
            if (spans != null)
              regions.ExceptWith(spans.ToRanges());
            topSheet.SetFormat(regions.EnumerateRegions(), obj.Name);
          }
        }
      }
      if (this.cellStore2 != null)
        topSheet.cellStore2 = this.cellStore2.CloneFor(topSheet);
      if (this.dataService != null)
      {
        try
        {
          topSheet.dataService = this.dataService.CloneForSheet(topSheet);
        }
        catch (InvalidFormulaException ex)
        {
          throw new InvalidFormulaException("The data validation's formula is invalid! [" + ex.Message + "]");
        }
      }
      if (this.tableManager != null)
      {
        this.pendingMap.Clear();
        topSheet.tableManager = null;
        this.tableManager.ForWorksheet(topSheet);
      }
      if (this.autoFilterState != null)
        topSheet.autoFilterState = this.autoFilterState.GetFilterInfo(topSheet);
      if (this.PendingEdit != null)
      {
        topSheet.PendingEdit = (AutoFilter) this.PendingEdit.GetService();
        ((TreeNode) topSheet.PendingEdit).Parent = topSheet;
      }
      if (this.filters != null)
        topSheet.filters = this.filters.GetSparklineCollection(topSheet);
      if (this.cellStore != null)
      {
        topSheet.cellStore = this.PageSetup.CloneForSheet(topSheet);
        if (this.cellStore.Setup != null)
        {
          int imageIndex = this.cellStore.Setup.maxPages;
          if (imageIndex >= 0)
          {
            byte[] imageBytes = this.Workbook2.BinaryParts3[imageIndex];
            targetWorkbook.BinaryParts3.Add(imageBytes);
            topSheet.PageSetup.Setup.maxPages = targetWorkbook.BinaryParts3.Count - 1;
          }
        }
      }
      // Maps are reset to null here, as at the end of CopyCore.
      this.RowIndexMap = (Dictionary<int, int>) null;
      this.sharedStrings = (Dictionary<string, string>) null;
      this.ColumnIndexMap = (Dictionary<int, int>) null;
      this.pendingMap.Clear();
      this.Workbook2.SheetModel.IndexRemap = (Dictionary<int, int>) null;
      if (this.BackgroundPicture != null)
        topSheet.BackgroundPicture = this.BackgroundPicture.Clone();
      topSheet.Loader = (object) null;
      // Clearing drawingContext makes the lazy accessors below create a fresh
      // SheetThreadedCommentManager for the copy on first use.
      topSheet.printSettings = null;
      topSheet.drawingContext = null;
      topSheet.ClearSpanCache();
      return (Worksheet4) topSheet;
    }

    /// <summary>
    /// Collects references to sheets that the target workbook lacks and writes one warning through
    /// the logger. The message is a header naming the sheet, a second resource line, and one line
    /// per issue. Nothing is logged when the list is empty, and the copy continues either way.
    /// </summary>
    private void WarnInvalidFormulas(Worksheet3 sheet, WorkbookDocument book, CellRange4 detectRange)
    {
      List<MissingNameIssue> invalidRefs = new List<MissingNameIssue>();
      Worksheet3.CollectInvalidFormulas(sheet.CellData, sheet.CalculationOptions, book, invalidRefs, detectRange);
      if (invalidRefs.Count == 0)
        return;
      System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
      stringBuilder.AppendLine(string.Format(ResourceStrings.ExceptionCopySheetError2, (object) sheet.Name));
      stringBuilder.AppendLine(ResourceStrings.ExceptionSheetNotFoundInTargetWorkbook2);
      foreach (MissingNameIssue issue in invalidRefs)
        stringBuilder.AppendLine(issue.ToString());
      Worksheet3.logger.LogWarning(stringBuilder.ToString(), Array.Empty<object>());
    }

    /// <summary>
    /// detectAllRange is true when the range starts at or before row 0 and column 0 and spans at
    /// least the full grid; the per-column scans then check every formula without intersection
    /// tests.
    /// </summary>
    private static void CollectInvalidFormulas(Worksheet5 sheetElement, ICalcEngine hyperlinks, WorkbookDocument book, List<MissingNameIssue> invalidRefs, CellRange4 detectRange)
    {
      bool detectAllRange = detectRange.Row <= 0 && detectRange.Column <= 0 && detectRange.RowCount >= 1048576 && detectRange.ColumnCount >= 16384;
      for (int index = 0; index < sheetElement.ColumnCount; ++index)
      {
        CellRunStore cell = sheetElement.Columns[index];
        if (cell != null)
          Worksheet3.CollectCellFormulas(hyperlinks, index, cell, book, invalidRefs, detectAllRange, detectRange);
      }
    }

    private static void CollectCellFormulas(
      ICalcEngine hyperlinks,
      int col,
      CellRunStore cell,
      WorkbookDocument book,
      List<MissingNameIssue> invalidRefs,
      bool detectAllRange,
      CellRange4 detectRange)
    {
      // In a formula run, OldStart is the first row, Length is the row count and NewStart is the
      // index into Formulas. Example: OldStart 5 and Length 3 cover rows 5 to 7, and all three
      // rows use the same formula index.
      for (int index1 = 0; index1 < cell.RunCount; ++index1)
      {
        RangeShift run = cell.Runs[index1];
        if (run.Target == ValueTypeFlags.Formula)
        {
          int startRow = run.OldStart;
          int length = run.Length;
          int formulaIndex = run.NewStart;
          if (!detectAllRange)
          {
            // The whole run is tested first so a run outside the range is skipped at once; the
            // per-row test below handles runs that overlap the range only in part.
            CellRange4 runRange = new CellRange4(startRow, col, length, 1);
            if (!runRange.Intersects(detectRange))
              continue;
          }
          for (int index2 = 0; index2 < length; ++index2)
          {
            int rw = index2 + startRow;
            if (!detectAllRange)
            {
              CellRange4 cellRange = new CellRange4(rw, col, 1, 1);
              if (!cellRange.Intersects(detectRange))
                continue;
            }
            // The formula is looked up again for each row, so a shared formula in a run of n rows
            // is checked n times and can yield n issues.
            CellValue4 value = cell.Formulas[formulaIndex];
            int id = value.Index;
            // The value stored under the formula's id is cast to ArrayFormulaAnalyzer, whose token
            // tree is then walked.
            Worksheet3.CollectValidationFormulas(hyperlinks.GetCellValue(id) as ArrayFormulaAnalyzer, rw, col, book, invalidRefs);
          }
        }
      }
    }

    private static void CollectValidationFormulas(
      ArrayFormulaAnalyzer dbFormula,
      int rw,
      int cl,
      WorkbookDocument book,
      List<MissingNameIssue> invalidRefs)
    {
      // Only references with a SheetIndex below 1 are checked; both the start and end sheet names
      // of a range are checked, so a 3-D range reports each missing end.
      foreach (CellRangeToken formula in dbFormula.GetNodes<CellRangeToken>())
      {
        if (formula.Reference.SheetIndex < 1)
        {
          Worksheet3.CheckReference(formula.Reference.SheetName, book, rw, cl, invalidRefs);
          Worksheet3.CheckReference(formula.Reference.EndSheetName, book, rw, cl, invalidRefs);
        }
      }
      // Name tokens carry a single sheet qualifier, which is checked under the same SheetIndex
      // rule.
      foreach (NameToken nameToken in dbFormula.GetNodes<NameToken>())
      {
        if (nameToken.SheetIndex < 1)
          Worksheet3.CheckReference(nameToken.SheetName, book, rw, cl, invalidRefs);
      }
    }

    private static void CheckReference(string address, WorkbookDocument book, int rw, int cl, List<MissingNameIssue> invalidRefs)
    {
      // Unqualified references (null or empty sheet name) and "#REF" placeholders are never
      // reported.
      if (string.IsNullOrEmpty(address) || address == "#REF")
        return;
      // Each missing sheet name is reported once per cell in which it appears; duplicates are not
      // merged.
      if (book.Sheets[address] == null)
        invalidRefs.Add(new MissingNameIssue(rw, cl, address));
    }

    /// <summary>
    /// Clears drawing-related fields that the memberwise copy shares with the source. It then
    /// clones shapes, without the flag, and background pictures, with it, into the copy. The shapes
    /// field is nulled before assignment so the Shapes setter starts from an empty field.
    /// LoadSignatures runs on the copy's workbook after shapes are cloned.
    /// </summary>
    private void ResetCopiedState(Worksheet3 tv)
    {
      tv.autoFilter = null;
      tv.drawingCollection = null;
      tv.printSettings = null;
      tv.drawingContext = null;
      tv.layoutInfo = null;
      tv.cellCache = null;
      tv.DrawingOptions = null;
      tv.shapes = null;
      if (this.shapes != null)
      {
        tv.Shapes = this.shapes.CloneForSheet(tv, false);
        tv.Workbook2.LoadSignatures();
      }
      this.CopyNameTree(tv.Groups.Threads, tv.Workbook2.Cache);
      if (this.backgroundPictures == null)
        return;
      tv.BackgroundPictures = this.backgroundPictures.CloneForSheet(tv, true);
    }

    /// <summary>
    /// Walks threaded comments recursively. Each comment's name is looked up in this workbook's
    /// Cache, falling back to an empty entry. If styles has no entry with that name, a duplicate is
    /// added; otherwise the comment's Name is set to the existing entry's Id. The walk then
    /// descends into the comment's Format children.
    /// </summary>
    public void CopyNameTree(ThreadedCommentCollection parentContainer, EntryOwner styles)
    {
      foreach (DrawingObject shape in parentContainer.Threads)
      {
        NamedEntry entry = this.Workbook2.Cache.FindEntry(shape.Name) ?? new NamedEntry("", (string) null);
        NamedEntry existing = styles.GetEntry(entry.Name);
        if (existing == null)
          styles.GetEntries().Add(entry.Duplicate());
        else
          shape.Name = existing.Id;
        this.CopyNameTree(shape.Format, styles);
      }
    }

    /// <summary>
    /// Delegates to the workbook layout; b must be an ISheetCore or the cast throws.
    /// </summary>
    public int ResolveFormat(int i, object b) => this.Workbook2.RenderContext.Layout.MapColumnStyleIndex(i, (ISheetCore) b);

    /// <summary>
    /// These maps live on workbook-level objects, so every sheet of a workbook reads and writes the
    /// same instances.
    /// </summary>
    public Dictionary<int, int> RowIndexMap
    {
      get => this.Workbook2.RenderContext.Layout.ColumnIndexMap;
      set => this.Workbook2.RenderContext.Layout.ColumnIndexMap = value;
    }

    public Dictionary<int, int> ColumnIndexMap
    {
      get => this.Workbook2.RenderContext.Layout.RowIndexMap;
      set => this.Workbook2.RenderContext.Layout.RowIndexMap = value;
    }

    public Dictionary<string, string> sharedStrings
    {
      get => this.Workbook2.DrawingObjects.Properties;
      set => this.Workbook2.DrawingObjects.Properties = value;
    }

    /// <summary>
    /// The same map ResetCopiedState's callers clear before and after table cloning.
    /// </summary>
    public Dictionary<int, int> pendingMap => this.Tables.Indexes;

    /// <summary>
    /// Created on first access and bound to the workbook's StringValues pool; BindTemplate reads
    /// cell tags from it.
    /// </summary>
    public CellStoreSet<string> Tags2 => this.cellStrings ?? (this.cellStrings = new CellStoreSet<string>(this.Workbook2.StringValues));

    public CellStoreSet<TextStyleSettings> Bindings => this.cellExtras ?? (this.cellExtras = new CellStoreSet<TextStyleSettings>(this.Workbook2.ByteValues));

    public CellStoreSet<bool> DirtyFlags => this.cellFlags ?? (this.cellFlags = new CellStoreSet<bool>(this.Workbook2.BoolValues));

    public bool AutoGenerateColumns
    {
      get => this.autoFit;
      set => this.autoFit = value;
    }

    /// <summary>
    /// Setting null is ignored, and the previous source stays bound. A sequence that is not an
    /// IList is copied into a List&lt;object&gt; so it can be indexed, while boxedValue keeps the
    /// original object. DataTable and ITableDataSource sources bind as tables, and DataSet sources
    /// bind as templates. Variable and JSON sources bind as tables when they are lists and as
    /// templates otherwise.
    /// </summary>
    public object DataSource
    {
      get => this.boxedValue;
      set
      {
        if (value == null)
          return;
        this.boxedValue = value;
        if (value is System.Collections.IEnumerable && !(value is System.Collections.IList))
        {
          this.dataSource = (object) new List<object>();
          foreach (object obj in this.boxedValue as System.Collections.IEnumerable)
            ((System.Collections.IList) this.dataSource).Add(obj);
        }
        else
          this.dataSource = value;
        // GetDataSourceKind returns only the five kinds handled below, so a non-null source always
        // gets an adapter.
        DataSourceKind kind = this.GetDataSourceKind(this.dataSource);
        switch (kind)
        {
          case DataSourceKind.DataTable:
            this.dataAdapter = (TemplateSourceBase) new DataTableSource((System.Data.DataTable) this.dataSource)
            {
              Context = kind
            };
            this.BindDataSource();
            break;
          case DataSourceKind.TableDataSource:
            this.dataAdapter = (TemplateSourceBase) new DataSourceWrapper((ITableDataSource) this.dataSource)
            {
              // The wrapper's Context is DataTable rather than TableDataSource, so later code
              // treats it like a DataTable source.
              Context = DataSourceKind.DataTable
            };
            this.BindDataSource();
            break;
          case DataSourceKind.DataSet:
            this.dataAdapter = (TemplateSourceBase) new DataSetTemplateSource((System.Data.DataSet) this.dataSource)
            {
              Context = kind
            };
            this.BindTemplate();
            break;
          case DataSourceKind.Variable:
            this.dataAdapter = (TemplateSourceBase) new DataSourceAdapter(this.dataSource)
            {
              Context = kind
            };
            if (this.dataSource is System.Collections.IList)
            {
              this.BindDataSource();
              break;
            }
            this.BindTemplate();
            break;
          case DataSourceKind.Json:
            this.dataAdapter = (TemplateSourceBase) new JsonValueResolver(this.dataSource)
            {
              Context = kind
            };
            if (this.dataSource is System.Collections.IList)
            {
              this.BindDataSource();
              break;
            }
            this.BindTemplate();
            break;
        }
      }
    }

    GrapeCity.Documents.Excel.Drawing.IThreadedCommentManager GrapeCity.Documents.Excel.Drawing.DrawingContext.ju
    {
      // ju and Worksheet4.Groups share the drawingContext field, so both return the same lazily
      // created manager.
      get => (GrapeCity.Documents.Excel.Drawing.IThreadedCommentManager) this.drawingContext ?? (GrapeCity.Documents.Excel.Drawing.IThreadedCommentManager) (this.drawingContext = new SheetThreadedCommentManager((Worksheet4) this));
    }

    object Worksheet4.Groups => (object) this.drawingContext ?? (object) (this.drawingContext = new SheetThreadedCommentManager((Worksheet4) this));

    GrapeCity.Documents.Excel.Drawing.IControlsHost GrapeCity.Documents.Excel.Drawing.DrawingContext.xu => (GrapeCity.Documents.Excel.Drawing.IControlsHost) this.Events;

    // xt chosen as pendingMap: the sheet's copy and paste paths clear it before and after copying, as Duplicate does xt.
    Dictionary<int, int> GrapeCity.Documents.Excel.Drawing.DrawingContext.xt => this.pendingMap;

    GrapeCity.Documents.Excel.Drawing.ekf GrapeCity.Documents.Excel.Drawing.DrawingContext.xv
    {
      // Both directions cast, so a value that is not a RelationCollection throws on set.
      get => (GrapeCity.Documents.Excel.Drawing.ekf) this.DrawingOptions;
      set => this.DrawingOptions = (GrapeCity.Documents.Excel.Drawing.RelationCollection) value;
    }

    public bool IsHidden
    {
      // There is no getter, and every set throws InvalidOperationException.
      set => throw new InvalidOperationException();
    }

    Workbook2 CalcContext3.Workbook => this.Workbook2;

    object CalcContext3.CellValues => (object) this.CellValues;

    IFormulaValues CalcContext3.CalculationOptions => (IFormulaValues) this.CalculationOptions;

    public string Caption
    {
      get => this.alias;
      set => this.alias = value;
    }

    /// <summary>
    /// Order of tests matters: DataSet and DataTable are checked before JSON. A list counts as JSON
    /// when its first item is a JsonObject, while an empty list has no first item and falls through
    /// to Variable unless it is an ITableDataSource. Example: a List&lt;JsonObject&gt; with one
    /// item gives Json.
    /// </summary>
    private DataSourceKind GetDataSourceKind(object data)
    {
      DataSourceKind kind = DataSourceKind.None;
      object obj = (object) null;
      if (data is System.Collections.IList list)
        obj = list.Count <= 0 ? (object) null : list[0];
      if (data is System.Data.DataSet)
        kind = DataSourceKind.DataSet;
      else if (data is System.Data.DataTable)
        kind = DataSourceKind.DataTable;
      else if (data is JsonObject || obj is JsonObject)
        kind = DataSourceKind.Json;
      else if (data is ITableDataSource)
        kind = DataSourceKind.TableDataSource;
      else
        kind = DataSourceKind.Variable;
      return kind;
    }

    /// <summary>
    /// Works in two passes. First, every tagged cell is resolved against the adapter and written
    /// over its span. Then each table whose Comment names a source is resized and filled, with the
    /// steps depending on the adapter's Context.
    /// </summary>
    private void BindTemplate()
    {
      foreach (TypedTextSpan<int> columnSpan in this.Tags2.Cells.Spans)
      {
        foreach (TaggedSpan<int> rowSpan in (IEnumerable<TaggedSpan<int>>) columnSpan.Values)
        {
          string str = this.Tags2.Cells.GetValueAt(rowSpan.Start, columnSpan.Start);
          if (!string.IsNullOrEmpty(str))
          {
            // Variable sources are addressed under the "ds" root, so a tag "Name" becomes
            // "ds.Name".
            if (this.dataAdapter.Context == DataSourceKind.Variable)
              str = "ds." + str;
            object data = (object) null;
            // For JSON the tag is first resolved directly against the original object; if that
            // gives null, GetTemplateValue is tried with index -1, and other kinds use index 0.
            if (this.dataAdapter.Context == DataSourceKind.Json)
              data = ((JsonValueResolver) this.dataAdapter).ResolveRowValue(this.boxedValue, new string[1] { str });
            if (data == null)
              data = this.dataAdapter.GetTemplateValue(str, this.dataAdapter.Context != DataSourceKind.Json ? 0 : -1);
            if (this.dataAdapter.Context == DataSourceKind.Json)
            {
              // A JSON list is wrapped as a one-element array holding its plain value so it lands
              // in a single cell; a JsonObject result is dropped and the cell is left unchanged.
              if (data is System.Collections.IList)
                data = (object) new object[1]
                {
                  ((JsonValueResolver) this.dataAdapter).ToPlainValue(data)
                };
              if (data is JsonObject)
                data = (object) null;
            }
            if (data != null)
            {
              // The value is written over the whole tagged span, rowSpan.Length rows by
              // columnSpan.Length columns.
              CellRange4 cellRange = new CellRange4(rowSpan.Start, columnSpan.Start, rowSpan.Length, columnSpan.Length);
              this.SetValues(new List<CellRange4>()
              {
                cellRange
              }, data, this.Workbook2.AutoParse, true);
            }
          }
        }
      }
      foreach (GrapeCity.Documents.Excel.Core.Table.TableModel table in this.Tables.Tables)
      {
        // A table's Comment holds the source name it binds to; tables with an empty Comment are
        // not touched.
        if (!string.IsNullOrEmpty(table.Comment))
        {
          if (this.dataAdapter.Context == DataSourceKind.DataSet)
          {
            ITableDataSource tableDataSource = ((DataSetTemplateSource) this.dataAdapter).GetTableSource(table.Comment);
            if (tableDataSource != null)
            {
              this.ResizeTable(table, tableDataSource.GetRowCount(), tableDataSource.GetColumnCount());
              // Header names are overwritten only for visible tables; columns whose
              // CalculatedFormula is empty are skipped when filling.
              if (table.IsVisible)
              {
                for (int colIdx = 0; colIdx < tableDataSource.GetColumnCount(); ++colIdx)
                {
                  string columnName = tableDataSource.GetColumnName(colIdx);
                  table.Columns[colIdx].CalculatedFormulaValue = columnName;
                  table.Columns[colIdx].SetName(columnName);
                }
              }
              for (int rowIdx = 0; rowIdx < tableDataSource.GetRowCount(); ++rowIdx)
              {
                foreach (GrapeCity.Documents.Excel.Core.Table.TableColumn column in table.Columns)
                {
                  if (!string.IsNullOrEmpty(column.CalculatedFormula))
                  {
                    int columnIndex = tableDataSource.GetColumnIndex(column.CalculatedFormula);
                    object obj = tableDataSource.GetValue(rowIdx, columnIndex);
                    // Null source values leave the cell as it is; rows are offset by the data
                    // body's first row and columns by the column's Index.
                    if (obj != null)
                      this.SetValue(rowIdx + table.DataBodyRange.FirstRow, table.DataBodyRange.Column + column.Index, obj, false);
                  }
                }
              }
            }
          }
          else if (this.dataAdapter.Context == DataSourceKind.Variable)
          {
            object obj1 = this.dataAdapter.GetTemplateValue("ds." + table.Comment, 0);
            if (obj1 is System.Collections.IList && (obj1 as System.Collections.IList).Count > 0)
            {
              // Column names come from the first item's ContextNode value, through
              // IColumnNameProvider when available and through member names of its type otherwise.
              object data = ((obj1 as System.Collections.IList)[0] as ContextNode).Value;
              IReadOnlyCollection<string> columnNames;
              if (data is IColumnNameProvider)
                columnNames = (data as IColumnNameProvider).GetColumnNames();
              else
                columnNames = LateBinder.GetMemberNames(data.GetType());
              this.ResizeTable(table, (obj1 as System.Collections.IList).Count, columnNames.Count);
              if (table.IsVisible)
              {
                int num = -1;
                foreach (string str in (IEnumerable<string>) columnNames)
                {
                  ++num;
                  table.Columns[num].CalculatedFormulaValue = str;
                  table.Columns[num].SetName(str);
                }
              }
              for (int index = 0; index < (obj1 as System.Collections.IList).Count; ++index)
              {
                foreach (GrapeCity.Documents.Excel.Core.Table.TableColumn column in table.Columns)
                {
                  if (!string.IsNullOrEmpty(column.CalculatedFormula))
                  {
                    List<KeyCountPair> pairList = new List<KeyCountPair>();
                    // The key/index pair selects item index of "ds.<Comment>", so the path
                    // "ds.<Comment>.<column>" resolves within that item.
                    pairList.Add(new KeyCountPair("ds." + table.Comment, index));
                    List<List<KeyCountPair>> indices = new List<List<KeyCountPair>>() { pairList };
                    object obj2 = ((DataSourceAdapter) this.dataAdapter).ResolveValue("ds." + table.Comment + "." + column.CalculatedFormula, indices);
                    if (obj2 != null)
                    {
                      object obj3 = ((ContextNode) obj2).Value;
                      if (obj3 != null)
                        this.SetValue(index + table.DataBodyRange.FirstRow, table.DataBodyRange.Column + column.Index, obj3, false);
                    }
                  }
                }
              }
            }
          }
          else if (this.dataAdapter.Context == DataSourceKind.Json)
          {
            System.Collections.IList list = this.dataAdapter.GetTemplateValue(table.Comment, 0) as System.Collections.IList;
            if (list != null)
            {
              // An empty JSON list leaves the table untouched; a non-empty list must start with a
              // JsonObject or the cast throws.
              if (list.Count == 0)
                continue;
              JsonObject firstItem = (JsonObject) list[0];
              this.ResizeTable(table, list.Count, firstItem.GetColumnNames().Count);
              if (table.IsVisible)
              {
                int num = 0;
                foreach (string parameters in (IEnumerable<string>) firstItem.GetColumnNames())
                {
                  table.Columns[num].CalculatedFormulaValue = parameters;
                  table.Columns[num].SetName(parameters);
                  ++num;
                }
              }
              this.FillTableFromJson(table, list);
            }
          }
        }
      }
    }

    /// <summary>
    /// Builds one path per bound column, then fills the whole data body from the 2-D array
    /// FillTable returns. A column formula that is itself a key of the first item is kept whole;
    /// otherwise it is split on dots. Example: "address.city" stays one segment if the item has
    /// that exact key, else becomes ["address", "city"]. Paths fill from the front, so slots for
    /// unbound columns stay null at the end.
    /// </summary>
    private void FillTableFromJson(GrapeCity.Documents.Excel.Core.Table.TableModel table, System.Collections.IList naList)
    {
      string[][] paths = new string[table.Columns.Count][];
      int index1 = 0;
      JsonObject obj = (JsonObject) null;
      foreach (GrapeCity.Documents.Excel.Core.Table.TableColumn column in table.Columns)
      {
        if (!string.IsNullOrEmpty(column.CalculatedFormula))
        {
          if (obj == null && naList[0] is JsonObject)
            obj = (JsonObject) naList[0];
          if (obj != null && obj.GetValue(column.CalculatedFormula) != null)
            paths[index1] = new string[1]{ column.CalculatedFormula };
          else
            paths[index1] = column.CalculatedFormula.Split('.');
          ++index1;
        }
      }
      object[,] data = ((JsonValueResolver) this.dataAdapter).FillTable(naList, paths);
      this.SetValues(new List<CellRange4>()
      {
        table.DataBodyRange
      }, data, this.Workbook2.AutoParse, true);
    }

    /// <summary>
    /// Makes the table fit rowCount data rows and columnCount columns. A rowCount of zero returns
    /// before any change, so an empty source leaves the table as it was. Each change is checked
    /// with CanInsertRange or CanDeleteRange first and throws InvalidOperationException when it
    /// would damage a table. Column changes apply only to visible tables.
    /// </summary>
    private void ResizeTable(GrapeCity.Documents.Excel.Core.Table.TableModel table, int rowCount, int columnCount)
    {
      if (rowCount == 0)
        return;
      if (table.IsVisible)
      {
        if (table.Columns.Count < columnCount)
        {
          // Checks room for the extra columns at the range's end column before growing the table.
          if (!this.CanInsertRange(new CellRange4(table.Range.FirstRow, table.Range.EndColumn, table.Range.RowCount, columnCount - table.Columns.Count), true))
            throw new InvalidOperationException(ResourceStrings.ExceptionInvalidOperationTableDamagedWhenBinding2);
          table.InsertRows(table.Columns.Count, columnCount - table.Columns.Count);
        }
        else if (table.Columns.Count > columnCount)
        {
          if (!this.CanDeleteRange(new CellRange4(table.Range.FirstRow, table.Range.FirstColumn + columnCount, table.Range.RowCount, table.Columns.Count - columnCount), true))
            throw new InvalidOperationException(ResourceStrings.ExceptionInvalidOperationTableDamagedWhenBinding2);
          table.ExpandRows(columnCount, table.Columns.Count - columnCount);
        }
      }
      // Shrinking removes rows from the bottom of the data body. Example: 10 body rows and
      // rowCount 4 give count 6, starting at EndRow minus 6. Locked tables delete whole sheet
      // rows; others shift cells up within the body's columns only.
      if (table.DataBodyRange.RowCount > rowCount)
      {
        int count = table.DataBodyRange.RowCount - rowCount;
        int num = table.DataBodyRange.EndRow - count;
        if (table.Locked)
        {
          this.DeleteRows(num, count, false);
        }
        else
        {
          if (!this.CanDeleteRange(new CellRange4(num, table.DataBodyRange.Column, count, table.DataBodyRange.ColumnCount), false))
            throw new InvalidOperationException(ResourceStrings.ExceptionInvalidOperationTableDamagedWhenBinding2);
          this.DeleteCellsShifted(num, table.DataBodyRange.Column, count, table.DataBodyRange.ColumnCount, false);
        }
      }
      else
      {
        if (table.DataBodyRange.RowCount >= rowCount)
          return;
        // Growing inserts at the body's end row: whole sheet rows for locked tables, and cells
        // shifted down within the body's columns otherwise.
        int num1 = rowCount - table.DataBodyRange.RowCount;
        if (table.Locked)
        {
          this.InsertRows(table.DataBodyRange.EndRow, num1, false);
        }
        else
        {
          if (!this.CanInsertRange(new CellRange4(table.DataBodyRange.EndRow, table.DataBodyRange.Column, num1, table.DataBodyRange.ColumnCount), false))
            throw new InvalidOperationException(ResourceStrings.ExceptionInvalidOperationTableDamagedWhenBinding2);
          this.InsertCellsShifted(table.DataBodyRange.EndRow, table.DataBodyRange.Column, num1, table.DataBodyRange.ColumnCount, false);
        }
        // Range row count is kept when the table has a totals row and raised by the inserted count
        // otherwise. Example: a 4-row range with 3 body rows grown to 5 becomes 6 rows.
        int num2 = table.HasTotalsRow ? table.Range.RowCount : table.Range.RowCount + num1;
        table.Range = new CellRange4(table.Range.Row, table.Range.Column, num2, table.Range.ColumnCount);
      }
    }
  }
}
