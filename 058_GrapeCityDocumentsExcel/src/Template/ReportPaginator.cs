/*
 * Turns a template workbook and a dictionary of data into report sheets. Both render paths read
 * options, build a ReportNode tree from the template cells with BuildWorkbookNode (parse each
 * cell's expression, link cells to left and top parents, split fill ranges), wrap the data in a
 * NestedScope reader, expand the tree through a breadth-first queue and create one
 * SheetTemplateBuilder per expanded sheet. RenderPages then cuts builders into page sections by
 * row and column extent or along a wrap list; RenderTemplate writes builders directly. Options
 * must be set first, because ApplyLayout and InsertRowsAndColumns read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GrapeCity.Documents.Excel.Core.Table;
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel.Template
{
    /// <summary>
    /// Holds per-run state: Options is replaced at the start of RenderPages and RenderTemplate, and
    /// usedRows and usedColumns are replaced for each template sheet in BuildSheetNode, so two
    /// concurrent renders on one instance would overwrite each other's state.
    /// </summary>
    internal class ReportPaginator
    {
        private WorkbookTask task;
        /// <summary>
        /// Options read from the template's defined names at the start of each render. ApplyLayout
        /// checks KeepLineSize, InsertRowsAndColumns and BuildWorkbookNode check InsertMode, and
        /// CreateSheetBuilders hands this same object to every builder as its SheetContext.
        /// </summary>
        private TemplateOptions options;
        private TemplateOptions Options
        {
            get { return options; }
            set { options = value; }
        }
        /// <summary>
        /// Rows that already hold a node with recorded layout. ApplyLayout adds to it only when
        /// KeepLineSize is on; CollectCells then creates a column-0 node for every row below maxRow
        /// that is missing here, so each row's size is carried by some node. BuildSheetNode
        /// replaces the set for each sheet.
        /// </summary>
        private HashSet<int> usedRows = new HashSet<int>();
        /// <summary>
        /// Column counterpart of usedRows: CollectCells creates a row-0 node for each column below
        /// maxColumn that ApplyLayout never recorded.
        /// </summary>
        private HashSet<int> usedColumns = new HashSet<int>();
        public ReportPaginator(WorkbookTask task)
        {
            this.task = task;
        }
        /// <summary>
        /// Paged rendering: builds the tree without block merging and outside template mode,
        /// expands it non-recursively, splits every builder into page-sized items, lets each page
        /// see the whole page list, then writes page i to target sheet i. The steps depend on this
        /// order: the tree needs Options, pagination needs the builders, and ApplySheetNames needs
        /// the final page order.
        /// </summary>
        public void RenderPages(Workbook2 target, Workbook2 template, IDictionary<string, object> data, System.Threading.CancellationToken cancellationToken)
        {
            this.Options = TemplateOptionsReader.ReadOptions(template.CalculationEngine.Workbook);
            // Forced regardless of the template's own options, so InsertRowsAndColumns inserts
            // whole rows and columns for every builder.
            this.Options.InsertMode = SelectionTarget.EntireRowColumn;
            // With KeepLineSize forced on, ApplyLayout stores each node's row height and column
            // width (or -1 for default sizes) in its Style and fills usedRows and usedColumns.
            this.Options.KeepLineSize = true;
            ReportNode root = BuildWorkbookNode(template, false, false, cancellationToken);
            IItemReader reader = this.CreateDataReader(data);
            // recursive is false here, while RenderTemplate passes true; the flag goes into
            // ExpandContext.Recursive and into the root's Calculate call.
            ResultNode result = BuildResultTree(root, reader, false, cancellationToken);
            IList<SheetTemplateBuilder> builders = CreateSheetBuilders(result, cancellationToken);
            // PaginateSheets keeps builder order and only relabels multi-page groups, so page
            // index i later maps to target sheet index i.
            IList<IChangeItem> pages = PaginateSheets(builders);
            LayoutPages(pages);
            ApplySheetNames(target, pages, cancellationToken);
        }
        /// <summary>
        /// Rendering without pagination: options are used as read, the tree is built in template
        /// mode (index items stripped, default ascending sort, form fields parsed) with block
        /// merging requested, expansion is recursive, and each builder becomes exactly one target
        /// sheet in RenderToSheets.
        /// </summary>
        public void RenderTemplate(Workbook2 target, Workbook2 template, IDictionary<string, object> data, System.Threading.CancellationToken cancellationToken)
        {
            this.Options = TemplateOptionsReader.ReadOptions(template.CalculationEngine.Workbook);
            // The mergeBlocks request is still dropped by BuildWorkbookNode when the template's
            // InsertMode is EntireRowColumn, so MergeReportBlocks runs only for the other insert
            // modes.
            ReportNode root = BuildWorkbookNode(template, true, true, cancellationToken);
            IItemReader reader = CreateDataReader(data);
            ResultNode result = BuildResultTree(root, reader, true, cancellationToken);
            IList<SheetTemplateBuilder> builders = CreateSheetBuilders(result, cancellationToken);
            this.RenderToSheets(target, builders, cancellationToken);
        }
        /// <summary>
        /// Gives every page, in order, the full page list including itself, before any sheet is
        /// written by ApplySheetNames.
        /// </summary>
        public void LayoutPages(IList<IChangeItem> pages)
        {
            foreach (IChangeItem page in pages)
            {
                page.Merge(pages);
            }
        }
        /// <summary>
        /// Writes page i to target sheet i. A SheetTemplateBuilder whose root PageNode is inactive
        /// copies its template sheet unchanged; every other page lands on an existing or newly
        /// created sheet, is renamed to its label, receives the template sheet's images, gridline,
        /// print and recalc settings, has rows and columns inserted and is then recalculated. In
        /// DebugMode a copy of each template sheet is added afterwards.
        /// </summary>
        public void ApplySheetNames(Workbook2 workbook, IList<IChangeItem> pages, System.Threading.CancellationToken cancellationToken)
        {
            INameCollection names = workbook.CalculationEngine.Workbook;
            // Options are read again from the target workbook's names here, not taken from
            // this.Options; only DebugMode is used from them in this method.
            TemplateOptions templateOptions = TemplateOptionsReader.ReadOptions(names);

            // Both collections are filled only in DebugMode. newSheetsNames gets one entry per
            // page that was rendered rather than copied, in page order, which keeps the DebugMode
            // pass below in step with the pages.
            var existingSheetesNames = new HashSet<string>();
            var newSheetsNames = new List<string>();
            // Set by TryCopyTemplateSheet when an inactive template is copied as the first sheet,
            // and applied to sheet 0 after the loop.
            Visibility? templateSheetVisibility = null;
            for (int i = 0; i < pages.Count; i++)
            {
                var page = pages[i];
                // Only builders can be inactive copies; TemplateSection pages produced by
                // pagination always fall through to normal rendering.
                if (page is SheetTemplateBuilder builder && TryCopyTemplateSheet(builder, workbook, pages[i].Scope, i, ref templateSheetVisibility))
                {
                    continue;
                }
                // Creates sheets until index i exists. For example, with one sheet in the workbook
                // and i equal to 2, GetSheetObject(-1) runs twice and Count reaches 3.
                while (workbook.Worksheets.Count <= i)
                {
                    workbook.GetSheetObject(-1);
                }
                Worksheet4 sheet = workbook.Worksheets[i];

                // A non-empty label that differs from the current name renames the sheet; when
                // another sheet already carries that label, UniqueSheetName derives a different
                // name from it instead.
                if (string.IsNullOrEmpty(page.Label) == false && sheet.Name != page.Label)
                {
                    if (workbook.Worksheets[page.Label] == null)
                    {
                        sheet.Name = page.Label;
                    }
                    else
                    {
                        sheet.Name = SheetSplitter.UniqueSheetName(page.Label, sheet);
                    }
                }
                if (templateOptions.DebugMode)
                {
                    existingSheetesNames.Add(sheet.Name);
                    newSheetsNames.Add(sheet.Name);
                }
                // Copies images and the gridline, print area, print title and recalc settings from
                // the template sheet (Scope) to the output sheet.
                sheet.CopyImagesFrom(page.Scope);
                sheet.HideGridlines = page.Scope.HideGridlines;
                sheet.PrintArea = page.Scope.PrintArea;
                sheet.PrintTitleRows = page.Scope.PrintTitleRows;
                sheet.PrintTitleColumns = page.Scope.PrintTitleColumns;
                sheet.AutoRecalc2 = page.Scope.AutoRecalc2;
                // Insertions run before Recalculate, so Recalculate sees the sheet with the
                // builder's rows and columns already inserted.
                ApplyInsertions(page, sheet);

                // The mode arguments are fixed (true, true, EntireRowColumn, false) to match what
                // RenderPages forces, instead of coming from templateOptions as in RenderToSheets.
                page.Recalculate(sheet, true, true, SelectionTarget.EntireRowColumn, false, cancellationToken);
            }
            // Sheet 0 received the copied template when the first page was inactive; its saved
            // visibility is put back only after every page is done.
            if (templateSheetVisibility.HasValue)
            {
                ((Worksheet3)workbook.Worksheets[0]).Visible = templateSheetVisibility.Value;
            }
            // DebugMode pass: for each rendered page a copy of its template sheet is inserted at
            // position i plus insertedCount, which counts the copies already inserted. Example:
            // pages Sales_Page1 and Sales_Page2 from template Sales: at i 0 the template is copied
            // and named Sales; at i 1 Sales is already in existingSheetesNames, so no second copy
            // is made.
            if (templateOptions.DebugMode)
            {
                int insertedCount = 0;
                int newSheetIndex = 0;
                for (int i = 0; i < pages.Count; i++)
                {
                    var page = pages[i];
                    // This test selects the same pages that added a name in the first loop
                    // (TryCopyTemplateSheet returns true only for inactive builders), so
                    // newSheetIndex stays aligned with newSheetsNames.
                    if (!(page is SheetTemplateBuilder) || ((PageNode)((SheetTemplateBuilder)page).RootNode.Changes).IsActive)
                    {
                        string newSheetName = newSheetsNames[newSheetIndex];
                        newSheetIndex++;
                        if (page.Scope != null)
                        {
                            // A copy is made when the template name is not yet in use, or when the
                            // output sheet itself kept the template's name; in that case the copy
                            // gets the _Template suffix so the two names differ.
                            if (!existingSheetesNames.Contains(page.Scope.Name) || newSheetName == page.Scope.Name)
                            {
                                string templateSheetName = page.Scope.Name;
                                if (newSheetName == page.Scope.Name)
                                {
                                    templateSheetName += "_Template";
                                }
                                var sheet = page.Scope.CopyTo(workbook, i + insertedCount);
                                // Sheet names are limited to 31 characters, so the suffixed name
                                // is cut; a 28-character template name plus _Template (9
                                // characters) is cut back to 31.
                                if (templateSheetName.Length > 31)
                                {
                                    templateSheetName = templateSheetName.Substring(0, 31);
                                }
                                // Cutting or suffixing can produce a name already used by an
                                // output sheet, and UniqueSheetName then derives another.
                                if (newSheetsNames.Contains(templateSheetName))
                                {
                                    templateSheetName = SheetSplitter.UniqueSheetName(templateSheetName, sheet);
                                }
                                existingSheetesNames.Add(templateSheetName);
                                sheet.Name = templateSheetName;
                                ++insertedCount;
                            }
                        }
                    }
                }
            }
            // Runs last, on the same name collection the options were read from, after all sheets
            // have been written.
            TemplateOptionsReader.ExtractOptions(names);
        }

        /// <summary>
        /// Handles a page whose root PageNode is inactive (BuildSheetNode marks a sheet inactive
        /// when it yields no node dictionary): the template sheet is copied whole into the target
        /// and true tells the caller to skip rendering. Active pages return false without touching
        /// the workbook.
        /// </summary>
        private static bool TryCopyTemplateSheet(SheetTemplateBuilder builder, Workbook2 workbook, Worksheet4 templateSheet, int index, ref Visibility? templateSheetVisibility)
        {
            if (!((PageNode)builder.RootNode.Changes).IsActive)
            {
                WorkbookDocument document = (WorkbookDocument)workbook;
                bool enableCalculation = document.EnableCalculation;
                // Calculation is switched off for the copy and restored afterwards to whatever it
                // was before.
                document.EnableCalculation = false;
                templateSheet.CopyToSheet(workbook, -1);
                // At index 0 the code treats the sheet at position 1 as the copy: it saves that
                // sheet's visibility, makes it visible, removes sheet 0 and gives the new first
                // sheet the template sheet's name. Callers restore the saved visibility on sheet 0
                // once all pages are written.
                if (index == 0)
                {
                    string oldSheetName = templateSheet.Name;
                    templateSheetVisibility = document.Sheets[1].Visible;
                    document.Sheets[1].Visible = Visibility.Visible;
                    document.RemoveSheet(index);
                    document.Sheets[0].Name = oldSheetName;
                }
                document.EnableCalculation = enableCalculation;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Template-mode writer where builder i goes to sheet i. Every existing sheet's update
        /// parts are first reset over the whole grid; each active builder is then written to its
        /// sheet, cloned from the template when missing, with band formats, insertions, name,
        /// settings and conditional-format references applied before Recalculate. After the loop
        /// all builders are attached with auto calculation on, and DebugMode template copies are
        /// added.
        /// </summary>
        public void RenderToSheets(Workbook2 workbook, IList<SheetTemplateBuilder> builders, System.Threading.CancellationToken cancellationToken)
        {
            INameCollection names = workbook.CalculationEngine.Workbook;
            TemplateOptions templateOptions = TemplateOptionsReader.ReadOptions(names);

            for (int i = 0; i < workbook.Worksheets.Count; i++)
            {
                // CellRange4(0, 0, int.MaxValue, int.MaxValue) spans every row and column, so the
                // whole sheet is marked for all update parts.
                workbook.Worksheets[i].UpdateRangeParts(new List<CellRange4> { new CellRange4(0, 0, int.MaxValue, int.MaxValue) }, WorksheetUpdateParts.All, true);
            }

            var existingSheetesNames = new HashSet<string>();
            var newSheetsNames = new List<string>();
            Visibility? templateSheetVisibility = null;
            for (int i = 0; i < builders.Count; i++)
            {
                var page = builders[i];
                if (TryCopyTemplateSheet(page, workbook, page.Scope, i, ref templateSheetVisibility))
                    continue;

                // Fills missing indexes by cloning the current builder's template sheet into
                // position i; if several indexes are missing, every filler is a clone of that same
                // template, each reset over the whole grid like the sheets above.
                while (workbook.Worksheets.Count <= i)
                {
                    ((Worksheet3)builders[i].Scope).CloneTo(workbook, i).UpdateRangeParts(new List<CellRange4> { new CellRange4(0, 0, int.MaxValue, int.MaxValue) }, WorksheetUpdateParts.All, true);
                }
                Worksheet4 sheet = workbook.Worksheets[i];
                ((Worksheet3)sheet).Shapes = null;
                CopyRowColumnFormats(page, sheet);

                ApplyInsertions(page, sheet);

                ((Worksheet3)sheet).SetDispColRowToNone(page.RootNode.Changes is PageNode ? ((PageNode)page.RootNode.Changes).RowIndex : null, page.RootNode.Changes is PageNode ? ((PageNode)page.RootNode.Changes).ColumnIndex : null);
                // Same labelling as in ApplySheetNames: a label already used by another sheet is
                // replaced by a name from UniqueSheetName.
                if (string.IsNullOrEmpty(page.Label) == false && sheet.Name != page.Label)
                {
                    string sheetRealName;
                    if (workbook.Worksheets[page.Label] == null)
                    {
                        sheetRealName = page.Label;
                    }
                    else
                    {
                        sheetRealName = SheetSplitter.UniqueSheetName(page.Label, sheet);
                    }
                    sheet.Name = sheetRealName;
                }
                if (templateOptions.DebugMode)
                {
                    existingSheetesNames.Add(sheet.Name);
                    newSheetsNames.Add(sheet.Name);
                }
                // Unlike ApplySheetNames, the template sheet's visibility is copied as well, so a
                // hidden template sheet yields a hidden output sheet.
                sheet.CopyImagesFrom(page.Scope);
                sheet.HideGridlines = page.Scope.HideGridlines;
                sheet.PrintArea = page.Scope.PrintArea;
                sheet.PrintTitleRows = page.Scope.PrintTitleRows;
                sheet.PrintTitleColumns = page.Scope.PrintTitleColumns;
                sheet.AutoRecalc2 = page.Scope.AutoRecalc2;
                ((Worksheet3)sheet).Visible = ((Worksheet3)page.Scope).Visible;

                // Registers in cellNodeMap, before Recalculate, the cell targeted by each
                // cell-value rule with one formula holding one reference. A relative part is an
                // offset from the rule range's top-left: for a range starting at row 4, column 2,
                // a reference relative in both parts with row 1 and column 0 resolves to row 5,
                // column 2. Absolute parts are used as they are; rules with more formulas or
                // references are skipped.
                foreach (IRangeValueProvider provider in (page.Scope.ConditionalFormats as SheetConditionalFormats).EnumerateRules())
                {
                    var rule = provider as CellValueRule;
                    if (rule != null)
                    {
                        if (rule.Formulas != null && rule.Formulas.Count == 1)
                        {
                            FormulaBody formula = rule.Formulas[0].GetFormulaValue(sheet) as FormulaBody;
                            if (formula != null)
                            {
                                if (formula.RefNodes != null && formula.RefNodes.Count() == 1)
                                {
                                    CellReference reference = formula.RefNodes.First();
                                    CellRange4 ruleRange = rule.Range.Bounds;
                                    int row = reference.IsRowRelative ? reference.Row + ruleRange.Row : reference.Row;
                                    int column = reference.IsColumnRelative ? reference.Column + ruleRange.Column : reference.Column;
                                    page.cellNodeMap.Add(new CellRange4(row, column, 1, 1), null);
                                }
                            }
                        }
                    }
                }

                // Unlike ApplySheetNames, the size, form-field and insert-mode arguments come from
                // the target workbook's options.
                page.Recalculate(sheet, templateOptions.KeepLineSize, templateOptions.EmbedFontForFormFields, templateOptions.InsertMode, true, cancellationToken);
            }

            if (templateSheetVisibility.HasValue)
            {
                ((Worksheet3)workbook.Worksheets[0]).Visible = templateSheetVisibility.Value;
            }
            // Auto calculation is on only while builders attach to their sheets and is switched
            // off again afterwards. Attach pairs builder i with sheet i, including inactive
            // builders whose template was copied.
            workbook.CalculationEngine.IsAutoCalc = true;
            for (int i = 0; i < builders.Count; i++)
            {
                var page = builders[i];
                Worksheet4 sheet = workbook.Worksheets[i];
                page.Attach(sheet);
            }
            workbook.CalculationEngine.IsAutoCalc = false;
            if (templateOptions.DebugMode)
            {
                int insertedCount = 0;
                int newSheetIndex = 0;
                for (int i = 0; i < builders.Count; i++)
                {
                    var page = builders[i];
                    if (((PageNode)page.RootNode.Changes).IsActive)
                    {
                        string newSheetName = newSheetsNames[newSheetIndex];
                        newSheetIndex++;
                        if (page.Scope != null)
                        {
                            if (!existingSheetesNames.Contains(page.Scope.Name) || newSheetName == page.Scope.Name)
                            {
                                string templateSheetName = page.Scope.Name;
                                if (newSheetName == page.Scope.Name)
                                {
                                    // When the output kept the template name and the page is not
                                    // repeated, no template copy is made; continue also skips the
                                    // insertedCount increment, so later positions do not shift.
                                    if (page.RootNode.Changes is PageNode pageNode && !pageNode.IsRepeated)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        templateSheetName += "_Template";
                                    }
                                }
                                var sheet = page.Scope.CopyTo(workbook, i + insertedCount);
                                if (templateSheetName.Length > 31)
                                {
                                    templateSheetName = templateSheetName.Substring(0, 31);
                                }
                                if (newSheetsNames.Contains(templateSheetName))
                                {
                                    templateSheetName = SheetSplitter.UniqueSheetName(templateSheetName, sheet);
                                }
                                existingSheetesNames.Add(templateSheetName);
                                sheet.Name = templateSheetName;
                                ++insertedCount;
                            }
                        }
                    }
                }
            }
            TemplateOptionsReader.ExtractOptions(names);
        }

        /// <summary>
        /// Copies band styles from the template: each span from GetColumnBlocks is applied as a
        /// band of whole rows (Start as first row, Length as row count, every column), and each
        /// span from GetRowBlocks as a band of whole columns. Tag is a style index looked up in the
        /// template through GetCellStyleAt. Either map may be null, in which case that pass is
        /// skipped.
        /// </summary>
        private void CopyRowColumnFormats(SheetTemplateBuilder builder, Worksheet4 sheet)
        {
            IWorksheetRange sheetTemplate = (IWorksheetRange)builder.Scope.CellValues;
            RangeMap<int> pagebreaks = sheetTemplate.GetColumnBlocks();
            RangeMap<int> pagebreaksVertical = sheetTemplate.GetRowBlocks();
            if (pagebreaks != null)
            {
                foreach (TaggedSpan<int> pagebreak in pagebreaks)
                {
                    var rangeList = new List<CellRange4> { new CellRange4(pagebreak.Start, 0, pagebreak.Length, int.MaxValue) };
                    ((IWorksheetRange)sheet.CellValues).SetRangeStyle(rangeList, sheetTemplate.GetCellStyleAt(pagebreak.Tag), true);
                }
            }

            if (pagebreaksVertical != null)
            {
                foreach (TaggedSpan<int> pagebreak in pagebreaksVertical)
                {
                    var rangeList = new List<CellRange4> { new CellRange4(0, pagebreak.Start, int.MaxValue, pagebreak.Length) };
                    ((IWorksheetRange)sheet.CellValues).SetRangeStyle(rangeList, sheetTemplate.GetCellStyleAt(pagebreak.Tag), true);
                }
            }
        }
        /// <summary>
        /// Suspends the calculation engine while rows and columns are inserted, then resumes it.
        /// Builders go to InsertRowsAndColumns and TemplateSections to ApplySectionInsertions; any
        /// other page kind gets no insertions.
        /// </summary>
        private void ApplyInsertions(IChangeItem page, Worksheet4 sheet)
        {
            sheet.Workbook.CalculationEngine.IsSuspended = true;
            var builder = page as SheetTemplateBuilder;
            if (builder != null)
            {
                InsertRowsAndColumns(builder, sheet);
            }
            else
            {
                var section = page as TemplateSection;
                if (section != null)
                {
                    ApplySectionInsertions(section, sheet);
                }
            }
            sheet.Workbook.CalculationEngine.IsSuspended = false;
        }
        /// <summary>
        /// Works only in EntireRowColumn mode: spans listed in RootNode.ColumnShifts are inserted
        /// as rows and spans in RowShifts as columns, each at its Start with its Length, all row
        /// inserts first. Other modes insert nothing here.
        /// </summary>
        private void InsertRowsAndColumns(SheetTemplateBuilder builder, Worksheet4 sheet)
        {
            if (this.Options.InsertMode == SelectionTarget.EntireRowColumn)
            {
                foreach (IndexSpan span in builder.RootNode.ColumnShifts)
                {
                    sheet.InsertRows(span.Start, span.Length, false);
                }
                foreach (IndexSpan span in builder.RootNode.RowShifts)
                {
                    sheet.InsertColumns(span.Start, span.Length, false);
                }
            }
        }
        private void ApplySectionInsertions(TemplateSection section, Worksheet4 sheet)
        {
        }
        /// <summary>
        /// Wraps each top-level data entry under its original key: a table source becomes a
        /// TableSource, a data set becomes a nested scope of its tables keyed by TableName, an
        /// adapter contributes its DataSource, and any other object is wrapped as TableInfo. The
        /// tests run in that order, so an object matching two types takes the first branch.
        /// </summary>
        private IItemReader CreateDataReader(IDictionary<string, object> data)
        {
            var dictionary = new Dictionary<string, object>();
            foreach (var value in data)
            {
                if (value.Value is ITableDataSource tableDataSource)
                {
                    dictionary.Add(value.Key, new TableSource(tableDataSource));
                }
                else if (value.Value is DataSetTemplateSource dataSetSource)
                {
                    var tables = new Dictionary<string, object>();
                    var dataTables = dataSetSource.Data.Tables;
                    for (var i = 0; i < dataTables.Count; i++)
                    {
                        var dataTable = dataTables[i];
                        // A repeated TableName within one data set makes Add throw.
                        tables.Add(dataTable.TableName, new TableSource(new DataTableSource(dataTable)));
                    }
                    var nestedScope = new NestedScope(tables);
                    dictionary.Add(value.Key, nestedScope);
                }
                else if (value.Value is DataSourceAdapter adapter)
                {
                    dictionary.Add(value.Key, new TableInfo(adapter.DataSource));
                }
                else
                {
                    dictionary.Add(value.Key, new TableInfo(value.Value));
                }
            }
            return new NestedScope(dictionary);
        }
        /// <summary>
        /// Expands the template tree against the data. BuildLink makes one ResultLink per
        /// ReportNode, each starting with one ResultNode. Expansion is a work queue: each dequeued
        /// item's Expand may enqueue more, and cancellation is checked before every item. Calculate
        /// then runs over the expanded root with the same reader and recursive flag, and the root
        /// is returned.
        /// </summary>
        private ResultNode BuildResultTree(ReportNode root, IItemReader reader, bool recursive, System.Threading.CancellationToken cancellationToken)
        {
            var links = new Dictionary<ReportNode, ResultLink>();

            // The root link holds the single ResultNode that BuildLink created for it.
            var rootParameter = this.BuildLink(root, links).Items[0];
            var context = new ExpandContext();
            context.Recursive = recursive;
            context.Data = reader;
            context.Queue.Enqueue(rootParameter);
            while (context.Queue.Count > 0)
            {
                cancellationToken.ThrowIfCancellationRequested();
                context.Queue.Dequeue().Expand(context);
            }
            rootParameter.Calculate(reader, true, recursive);
            return rootParameter;
        }
        /// <summary>
        /// Builds the link graph depth first. The links dictionary memoises nodes, so a node
        /// reachable through both its Parent and its NextSibling gets one link only. From records
        /// the result node of a child's Parent and To that of its NextSibling; a child naming the
        /// same node in both links gets both set.
        /// </summary>
        private ResultLink BuildLink(ReportNode node, Dictionary<ReportNode, ResultLink> links)
        {
            ResultLink link = null;
            if (links.TryGetValue(node, out link))
            {
                return link;
            }
            link = new ResultLink(node);
            var result = new ResultNode(node);
            link.AddItem(result);

            links.Add(node, link);

            foreach (ReportNode child in node.Children)
            {
                ResultLink childLink = this.BuildLink(child, links);
                if (child.Parent == node)
                {
                    childLink.From = result;
                }
                if (child.NextSibling == node)
                {
                    childLink.To = result;
                }
            }
            return link;
        }
        /// <summary>
        /// Creates the builders for every sheet-level result. All builders share one root
        /// TemplateNode2 under a LayoutNode2 made from the workbook result. Multiple builders from
        /// one sheet result are labelled as pages; a single builder keeps its own label.
        /// </summary>
        private IList<SheetTemplateBuilder> CreateSheetBuilders(ResultNode result, System.Threading.CancellationToken cancellationToken)
        {
            var rootNode = new TemplateNode2(result.Node);
            var rootLink = new LayoutNode2(result.Node);
            rootLink.AddChild(rootNode);
            var list = new List<SheetTemplateBuilder>();
            foreach (ResultNode sheetResult in result.Children)
            {
                cancellationToken.ThrowIfCancellationRequested();
                var builders = new List<SheetTemplateBuilder>();
                do
                {
                    // IsFixed is set before each builder is constructed; if it is false again
                    // afterwards, the do-while makes another builder for the same sheet result.
                    sheetResult.IsFixed = true;
                    var builder = new SheetTemplateBuilder(sheetResult);
                    builder.SheetContext = this.Options;
                    builder.RootNode.ParentLink.XParent = rootNode;
                    builders.Add(builder);
                }
                while (sheetResult.IsFixed == false);

                if (builders.Count > 1)
                {
                    for (int i = 0; i < builders.Count; i++)
                    {
                        // Example: three builders for Path Orders become Orders_Page1,
                        // Orders_Page2 and Orders_Page3; unlike AddPages, the base name is not cut
                        // to fit 31 characters.
                        builders[i].Label = builders[i].Path + "_Page" + (i + 1).ToString();
                    }
                }
                list.AddRange(builders);
            }
            return list;
        }
        /// <summary>
        /// Groups consecutive builders by Path, paginates each builder and hands each group to
        /// AddPages for labelling. Builders with the same Path that are not adjacent form separate
        /// groups.
        /// </summary>
        private IList<IChangeItem> PaginateSheets(IList<SheetTemplateBuilder> builders)
        {
            var list = new List<IChangeItem>();
            // builders[0] is read before the loop, so the list must not be empty.
            var text = builders[0].Path;

            var list2 = new List<IChangeItem>();
            foreach (SheetTemplateBuilder builder in builders)
            {
                if (!string.Equals(builder.Path, text))
                {
                    AddPages(list, list2, text);

                    text = builder.Path;
                    list2 = new List<IChangeItem>();
                }
                list2.AddRange(Paginate(builder));
            }
            AddPages(list, list2, text);

            return list;
        }
        /// <summary>
        /// Labels a group of pages from one sheet. A single page keeps its label; several pages
        /// become sheetName_Page1 and so on, with the base cut so the longest label fits 31
        /// characters. A null or empty group adds nothing.
        /// </summary>
        private void AddPages(List<IChangeItem> result, List<IChangeItem> pages, string sheetName)
        {
            if (pages == null || pages.Count == 0)
            {
                return;
            }
            if (pages.Count > 1)
            {
                string text = "_page" + pages.Count.ToString();
                // Example: 12 pages give the 7-character suffix _page12, so a 30-character name is
                // cut to 24 characters and the labels run from Name_Page1 to Name_Page12.
                if (sheetName.Length > 31 - text.Length)
                {
                    sheetName = sheetName.Substring(0, 31 - text.Length);
                }
                for (int i = 0; i < pages.Count; i++)
                {
                    pages[i].Label = sheetName + "_Page" + (i + 1).ToString();
                }
            }
            result.AddRange(pages);
        }
        /// <summary>
        /// Splits one builder into pages. A wrap list takes precedence; otherwise a root with a
        /// PageDetail or PageDetailParent child, or the PaginateByPaperSize option set to False,
        /// keeps the builder as one page. Else the node tree is painted into a SheetRegions grid,
        /// the page size is scaled, row and column breaks are computed from the grid, and every row
        /// page is combined with every column page into a TemplateSection.
        /// </summary>
        private List<IChangeItem> Paginate(SheetTemplateBuilder builder)
        {
            var wrapList = this.FindWrapList(builder.RootNode);
            if (wrapList != null)
            {
                return this.PaginateByWrapList(builder, wrapList);
            }
            foreach (ReportNode child in builder.RootNode.Changes.Children)
            {
                if (child.NodeKind == NodeKind.PageDetail || child.NodeKind == NodeKind.PageDetailParent)
                {
                    return new IChangeItem[] { builder }.ToList();
                }
            }
            // The option is looked up by name through FindSheet and its text compared with False
            // ignoring case; any other text, or no option at all, lets pagination go ahead.
            ViewState2 option = builder.Scope.Workbook.CalculationEngine.FindSheet("TemplateOptions.PaginateByPaperSize");
            if (option != null && option.Text.Equals("False", StringComparison.OrdinalIgnoreCase))
            {
                return new IChangeItem[] { builder }.ToList();
            }
            // A grid of TemplateNode2 items placed at (Left, Top) with format indexes and merges,
            // read by the break finders and CreatePage instead of the tree.
            var regions = new SheetRegions();

            // First pass, breadth first, writes every node outside overwrite subtrees: an
            // overwrite node stops the walk, the worksheet root is not written, and FillRange
            // nodes record only their format index and merge, not a cell entry.
            var queue = new Queue<TemplateNode2>();
            queue.Enqueue(builder.RootNode);
            while (queue.Count > 0)
            {
                var item = queue.Dequeue();
                if (item.Changes.Header != FillMode.Overwrite)
                {
                    if (item.Changes.NodeKind != NodeKind.Worksheet)
                    {
                        int row = item.Left;
                        int column = item.Top;
                        if (item.Changes.Header != FillMode.FillRange)
                        {
                            regions.Cells.WriteCell(row, column, item);
                        }
                        regions.Cells.SetFormatIndex(row, column, item.Changes.Order);
                        if (item.Width > 1 || item.Height > 1)
                        {
                            regions.Cells.MergeCells(row, column, item.Width, item.Height);
                        }
                    }
                    foreach (var link in item.Links)
                    {
                        // A linked node is followed from here only when it lacks a Parent or a
                        // NextSibling, or when its Parent is this node's ReportNode, so a node
                        // with both links is enqueued once, from its Parent side.
                        if (link.Key.Parent == null || link.Key.NextSibling == null || link.Key.Parent == item.Changes)
                        {
                            foreach (LayoutNode2 layout in link.Value)
                            {
                                foreach (TemplateNode2 child in layout.Children)
                                {
                                    queue.Enqueue(child);
                                }
                            }
                        }
                    }
                }
            }
            // Second pass: each overwrite node and its whole subtree are written after the first
            // pass, so they sit on top of what it wrote. Format indexes are copied only for
            // OverwriteWithFormat, and merges are both registered and applied.
            queue.Enqueue(builder.RootNode);
            while (queue.Count > 0)
            {
                var item = queue.Dequeue();
                if (item.Changes.Header == FillMode.Overwrite)
                {
                    var queue2 = new Queue<TemplateNode2>();
                    queue2.Enqueue(item);
                    while (queue2.Count > 0)
                    {
                        var item2 = queue2.Dequeue();
                        int row = item2.Left;
                        int column = item2.Top;
                        // The static default is saved and restored around each write, so it is
                        // unchanged once the write is done.
                        bool enabled = SheetRegions.IsEnabledByDefault;
                        SheetRegions.IsEnabledByDefault = false;
                        regions.Cells.WriteCell(row, column, item2);
                        if (item2.Changes.Direction == PasteMode.OverwriteWithFormat)
                        {
                            regions.Cells.SetFormatIndex(row, column, item2.Changes.Order);
                        }
                        SheetRegions.IsEnabledByDefault = enabled;
                        if (item2.Width > 1 || item2.Height > 1)
                        {
                            regions.Cells.AddMergeRegion(row, column, item2.Width, item2.Height);
                            regions.Cells.MergeCells(row, column, item2.Width, item2.Height);
                        }

                        foreach (var link in item2.Links)
                        {
                            if (link.Key.Parent == null || link.Key.NextSibling == null || link.Key.Parent == item2.Changes)
                            {
                                foreach (LayoutNode2 layout in link.Value)
                                {
                                    foreach (TemplateNode2 child in layout.Children)
                                    {
                                        queue2.Enqueue(child);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    foreach (var link in item.Links)
                    {
                        if (link.Key.Parent == null || link.Key.NextSibling == null || link.Key.Parent == item.Changes)
                        {
                            foreach (LayoutNode2 layout in link.Value)
                            {
                                foreach (TemplateNode2 child in layout.Children)
                                {
                                    queue.Enqueue(child);
                                }
                            }
                        }
                    }
                }
            }

            // The page size comes from GetDefaultCellSize, and the count from GetItemCount scales
            // it as a percentage when positive and not 100: 50 turns a height of 600 into 1200,
            // 200 turns it into 300.
            DoubleSize pageSize = builder.Scope.GetDefaultCellSize();
            int zoom = builder.Scope.GetItemCount();
            if (zoom > 0 && zoom != 100)
            {
                pageSize.Width *= 100d / zoom;
                pageSize.Height *= 100d / zoom;
            }

            // Row breaks are measured against the page height and column breaks against the width;
            // each list has a single entry when everything fits.
            var verticalSplitLines = GetVerticalPages(builder, regions, pageSize.Height);
            var horizontalSplitLines = GetHorizontalPages(builder, regions, pageSize.Width);

            var result = new List<IChangeItem>();
            // One row page and one column page means no split, so the builder itself is the only
            // page.
            if (verticalSplitLines.Count == 1 && horizontalSplitLines.Count == 1)
            {
                result.Add(builder);
            }
            else
            {
                // Column pages form the outer loop, so pages run down first and then across: with
                // two of each the order is rows 1 cols 1, rows 2 cols 1, rows 1 cols 2, rows 2
                // cols 2.
                for (int h = 0; h < horizontalSplitLines.Count; h++)
                {
                    for (int j = 0; j < verticalSplitLines.Count; j++)
                    {
                        result.Add(CreatePage(builder, regions, verticalSplitLines[j], horizontalSplitLines[h]));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Computes row ranges for pages. Each page starts at row i, reserves the height of the
        /// header rows repeated for row i, and takes rows until the height is exceeded. The break
        /// is then pulled up for a kept-together node crossing it, for trailing rows that must
        /// follow the page, for a wrap list whose last item has dependents on the next page, and
        /// for a node whose Root instances all lie below the break.
        /// </summary>
        private List<RangeHolder> GetVerticalPages(SheetTemplateBuilder sheetTemplate, SheetRegions cellsData, double heightOfAPage)
        {
            var list = new List<RangeHolder>();
            if (sheetTemplate.GetRowsExtent() > heightOfAPage)
            {
                int rowCount = sheetTemplate.GetRowCount();
                for (int i = 0; i < rowCount;)
                {
                    // Example without repeat rows: rows of height 20 and a page of 100 reach
                    // exactly 100 after five rows, which is not greater than 100; the sixth row
                    // makes 120, so breakRow is i + 5 and the page holds five rows.
                    double totalRowsHeight = 0.0;
                    var repeatRows = GetRepeatRows(sheetTemplate, cellsData, i);
                    if (repeatRows != null && repeatRows.Count > 0)
                    {
                        foreach (IndexSpan span in repeatRows)
                        {
                            for (int j = span.Start; j < span.Start + span.Length; j++)
                            {
                                totalRowsHeight += sheetTemplate.GetRowsExtentRange(j, 1);
                            }
                        }
                    }
                    int breakRow = rowCount;
                    for (int j = i; j < rowCount; j++)
                    {
                        totalRowsHeight += sheetTemplate.GetRowsExtentRange(j, 1);
                        if (totalRowsHeight > heightOfAPage)
                        {
                            breakRow = j;
                            break;
                        }
                    }
                    // Remembers the height-based break so later steps can tell whether an earlier
                    // step already moved it.
                    int initialBreakRow = breakRow;

                    //adjust y break point if it cuts through cells that are kept together
                    for (int j = breakRow - 1; j > i; j--)
                    {
                        for (int k = 0; k < sheetTemplate.GetColumnCount(); k++)
                        {
                            var node = (cellsData.Cells.ReadCell(j, k) as TemplateNode2);
                            if (node != null)
                            {
                                // A node that must stay together vertically and extends past the
                                // break moves the break up to its first row, but only when its
                                // whole height fits on one page. Each match overwrites breakRow,
                                // and later tests compare with the moved value.
                                if (node.Changes.SizeMode == KeepTogetherMode.Vertical || node.Changes.SizeMode == KeepTogetherMode.Both)
                                {
                                    var bounds = node.AbsoluteBounds;
                                    if (bounds.EndRow > breakRow && sheetTemplate.GetRowsExtentRange(bounds.Row, bounds.RowCount) < heightOfAPage)
                                    {
                                        breakRow = bounds.FirstRow;
                                    }
                                }
                            }
                        }
                    }
                    // Rows appended after the page body, taken from nodes anchored below the last
                    // row; they stay null when none apply.
                    RangeSet trailingRows = null;

                    if (breakRow == initialBreakRow)
                    {
                        LayoutNode2 wrapLink = null;
                        // Trailing rows come from the node on the page's last row, found by
                        // GetTrailingRepeatRows together with the wrap link that node belongs to.
                        trailingRows = this.GetTrailingRepeatRows(sheetTemplate, cellsData, breakRow - 1, out wrapLink);
                        if (trailingRows != null && trailingRows.Count > 0 && wrapLink != null)
                        {
                            // The break moves up until the freed rows are at least as tall as the
                            // trailing rows. Example: trailing rows total 20, rows of 20, breakRow
                            // 10 and AbsoluteX 3: at j 9 the used height reaches 20 and 9 exceeds
                            // 4, so breakRow becomes 9 and the trailing rows stay. Otherwise the
                            // break goes to max(j, AbsoluteX) and the trailing rows are dropped.
                            totalRowsHeight = 0.0;
                            foreach (IndexSpan span in trailingRows)
                            {
                                for (int j = span.Start; j < span.Start + span.Length; j++)
                                {
                                    totalRowsHeight += sheetTemplate.GetRowsExtentRange(j, 1);
                                }
                            }
                            double usedHeight = 0.0;
                            for (int j = breakRow - 1; j >= i; j--)
                            {
                                usedHeight += sheetTemplate.GetRowsExtentRange(j, 1);
                                if (usedHeight >= totalRowsHeight)
                                {
                                    if (j > wrapLink.AbsoluteX + 1)
                                    {
                                        breakRow = j;
                                        break;
                                    }
                                    else
                                    {
                                        breakRow = Math.Max(j, wrapLink.AbsoluteX);
                                        trailingRows = null;
                                        break;
                                    }
                                }
                            }
                        }
                        // Still unmoved: looks for a wrap list whose last item ends at or above
                        // the break while the instances of its lowest ColumnSpans entry (nodes
                        // attached below their Root) all start on a later page; the break then
                        // moves to lastRow - 1. visited makes each parent link examined once.
                        if (breakRow == initialBreakRow)
                        {
                            var visited = new HashSet<LayoutNode2>();
                            for (int j = breakRow - 1; j > i; j--)
                            {
                                for (int k = 0; k < sheetTemplate.GetColumnCount(); k++)
                                {
                                    var node = cellsData.Cells.ReadCell(j, k) as TemplateNode2;
                                    if (node != null && !visited.Contains(node.ParentLink))
                                    {
                                        visited.Add(node.ParentLink);
                                        if (node.Changes.ColumnLists != null && node.Changes.ColumnLists.ColumnSpans != null)
                                        {
                                            var lastChild = node.ParentLink.Children[node.ParentLink.Children.Count - 1];
                                            // lastRow is the row just past the last child, Left
                                            // plus Width, since Width counts rows in this grid.
                                            int lastRow = lastChild.Left + lastChild.Width;
                                            if (lastRow > breakRow)
                                            {
                                                continue;
                                            }
                                            int maxRow = 0;
                                            foreach (var parent in node.Changes.ColumnLists.ColumnSpans)
                                            {
                                                if (maxRow < parent.StartRow)
                                                {
                                                    maxRow = parent.StartRow;
                                                }
                                            }
                                            foreach (var parent in node.Changes.ColumnLists.ColumnSpans)
                                            {
                                                if (parent.StartRow == maxRow)
                                                {
                                                    var wrapLists = GetLinkedCells(node, parent);
                                                    int minRow = int.MaxValue;
                                                    foreach (var linked in wrapLists)
                                                    {
                                                        if (minRow > linked.Left)
                                                        {
                                                            minRow = linked.Left;
                                                        }
                                                    }
                                                    if (minRow < int.MaxValue && minRow >= breakRow)
                                                    {
                                                        breakRow = lastRow - 1;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        if (breakRow != initialBreakRow)
                                        {
                                            break;
                                        }
                                    }
                                }
                                if (breakRow != initialBreakRow)
                                {
                                    break;
                                }
                            }
                        }
                        // Last check for this page: a node whose Root lies below it moves the
                        // break to the node's row when every instance linked to that Root starts
                        // at or after the break, so the node and its Root are not separated.
                        initialBreakRow = breakRow;
                        for (int j = i; j < breakRow; j++)
                        {
                            for (int k = 0; k < sheetTemplate.GetColumnCount(); k++)
                            {
                                var node = (cellsData.Cells.ReadCell(j, k) as TemplateNode2);
                                if (node != null && node.Changes.Root != null && node.Changes.Root.StartRow > node.Changes.StartRow)
                                {
                                    var wrapLists = GetLinkedCells(node, node.Changes.Root);
                                    int minRow = int.MaxValue;
                                    foreach (var linked in wrapLists)
                                    {
                                        if (minRow > linked.Left)
                                        {
                                            minRow = linked.Left;
                                        }
                                    }
                                    if (minRow < int.MaxValue && minRow >= breakRow)
                                    {
                                        breakRow = j;
                                        break;
                                    }
                                }
                            }
                            if (breakRow != initialBreakRow)
                            {
                                break;
                            }
                        }
                    }

                    // The page's row set is the repeated header rows, then rows i to breakRow - 1,
                    // then any trailing rows; when headers exist, repeatRows itself becomes the
                    // page's set.
                    RangeHolder page = new RangeHolder();
                    if (repeatRows != null && repeatRows.Count > 0)
                    {
                        page.Cells = repeatRows;
                    }
                    else
                    {
                        page.Cells = new RangeSet();
                    }
                    page.Cells.Add(i, breakRow - i, true);
                    if (trailingRows != null)
                    {
                        page.Cells.UnionWith(trailingRows);
                    }

                    list.Add(page);
                    // The next page starts at the chosen break.
                    i = breakRow;
                }
            }
            else
            {
                // Everything fits: one page covering all rows.
                list.Add(new RangeHolder(0, sheetTemplate.GetRowCount()));
            }
            return list;
        }
        /// <summary>
        /// Column counterpart of GetVerticalPages with the same steps applied to widths: repeated
        /// left columns, kept-together nodes, trailing columns and Root instances. Unlike the row
        /// version it has no wrap-list last-item check.
        /// </summary>
        private List<RangeHolder> GetHorizontalPages(SheetTemplateBuilder sheetTemplate, SheetRegions cellsData, double widthOfAPage)
        {
            var list = new List<RangeHolder>();
            if (sheetTemplate.GetColumnsExtent() > widthOfAPage)
            {
                int columnCount = sheetTemplate.GetColumnCount();
                for (int i = 0; i < columnCount;)
                {
                    // Example: columns of width 50, a page width of 180 and one repeated column:
                    // the total starts at 50 and becomes 100, 150 and 200 as columns i, i + 1 and
                    // i + 2 are added, so breakColumn is i + 2 and the page holds the repeated
                    // column plus two.
                    double totalColumnsWidth = 0.0;
                    var repeatColumns = GetRepeatColumns(sheetTemplate, cellsData, i);
                    if (repeatColumns != null && repeatColumns.Count > 0)
                    {
                        foreach (IndexSpan span in repeatColumns)
                        {
                            for (int j = span.Start; j < span.Start + span.Length; j++)
                            {
                                totalColumnsWidth += sheetTemplate.GetColumnsExtentRange(j, 1);
                            }
                        }
                    }
                    int breakColumn = columnCount;
                    for (int j = i; j < columnCount; j++)
                    {
                        totalColumnsWidth += sheetTemplate.GetColumnsExtentRange(j, 1);
                        if (totalColumnsWidth > widthOfAPage)
                        {
                            breakColumn = j;
                            break;
                        }
                    }
                    int initialBreakColumn = breakColumn;

                    //adjust x break point if it cuts through cells that are kept together
                    for (int j = breakColumn - 1; j > i; j--)
                    {
                        for (int k = 0; k < sheetTemplate.GetRowCount(); k++)
                        {
                            var node = (cellsData.Cells.ReadCell(k, j) as TemplateNode2);
                            if (node != null)
                            {
                                // Horizontally kept-together nodes crossing the break pull it back
                                // to their first column when their whole width fits a page.
                                if (node.Changes.SizeMode == KeepTogetherMode.Horizontal || node.Changes.SizeMode == KeepTogetherMode.Both)
                                {
                                    var bounds = node.AbsoluteBounds;
                                    if (bounds.EndColumn > breakColumn && sheetTemplate.GetColumnsExtentRange(bounds.Column, bounds.ColumnCount) < widthOfAPage)
                                    {
                                        breakColumn = bounds.FirstColumn;
                                    }
                                }
                            }
                        }
                    }

                    RangeSet trailingColumns = null;

                    if (breakColumn == initialBreakColumn)
                    {
                        LayoutNode2 wrapLink = null;
                        trailingColumns = this.GetTrailingRepeatColumns(sheetTemplate, cellsData, breakColumn - 1, out wrapLink);
                        // Same room-making step as for rows, measured against wrapLink.AbsoluteY
                        // instead of AbsoluteX.
                        if (trailingColumns != null && trailingColumns.Count > 0 && wrapLink != null)
                        {
                            totalColumnsWidth = 0.0;
                            foreach (IndexSpan span in trailingColumns)
                            {
                                for (int j = span.Start; j < span.Start + span.Length; j++)
                                {
                                    totalColumnsWidth += sheetTemplate.GetColumnsExtentRange(j, 1);
                                }
                            }
                            double usedWidth = 0.0;
                            for (int j = breakColumn - 1; j >= i; j--)
                            {
                                usedWidth += sheetTemplate.GetColumnsExtentRange(j, 1);
                                if (usedWidth >= totalColumnsWidth)
                                {
                                    if (j > wrapLink.AbsoluteY + 1)
                                    {
                                        breakColumn = j;
                                        break;
                                    }
                                    else
                                    {
                                        breakColumn = Math.Max(j, wrapLink.AbsoluteY);
                                        trailingColumns = null;
                                        break;
                                    }
                                }
                            }
                        }
                        // Root instances are compared by Top, the column coordinate in this grid.
                        for (int j = i; j < breakColumn; j++)
                        {
                            for (int k = 0; k < sheetTemplate.GetRowCount(); k++)
                            {
                                var node = (cellsData.Cells.ReadCell(k, j) as TemplateNode2);
                                if (node != null && node.Changes.Root != null && node.Changes.Root.StartColumn > node.Changes.StartColumn)
                                {
                                    var wrapLists = GetLinkedCells(node, node.Changes.Root);
                                    int minColumn = int.MaxValue;
                                    foreach (var linked in wrapLists)
                                    {
                                        if (minColumn > linked.Top)
                                        {
                                            minColumn = linked.Top;
                                        }
                                    }
                                    if (minColumn < int.MaxValue && minColumn >= breakColumn)
                                    {
                                        breakColumn = j;
                                        break;
                                    }
                                }
                            }
                            if (breakColumn != initialBreakColumn)
                            {
                                break;
                            }
                        }
                    }

                    RangeHolder page = new RangeHolder();
                    if (repeatColumns != null && repeatColumns.Count > 0)
                    {
                        page.Cells = repeatColumns;
                    }
                    else
                    {
                        page.Cells = new RangeSet();
                    }
                    page.Cells.Add(i, breakColumn - i, true);
                    if (trailingColumns != null)
                    {
                        page.Cells.UnionWith(trailingColumns);
                    }
                    list.Add(page);
                    i = breakColumn;
                }
            }
            else
            {
                list.Add(new RangeHolder(0, sheetTemplate.GetColumnCount()));
            }
            return list;
        }
        /// <summary>
        /// Collects the rows to repeat at the top of a page starting at the given row. Each
        /// column's cell on that row is resolved to its node; the nodes in its RowLists.RowCells,
        /// which AttachToAnchors fills with nodes lying above their anchor, are resolved to their
        /// instances, and those row ranges are merged into the result.
        /// </summary>
        private RangeSet GetRepeatRows(SheetTemplateBuilder sheetTemplate, SheetRegions regions, int row)
        {
            var result = new RangeSet();

            for (int i = 0; i < sheetTemplate.GetColumnCount(); i++)
            {
                TemplateNode2 node = null;
                // A cell inside a merged region reads the node stored at the merge's top-left.
                var merged = regions.Cells.FindMergedRegion(row, i);
                if (merged.HasValue)
                {
                    node = regions.Cells.ReadCell(merged.Value.Row, merged.Value.Column) as TemplateNode2;
                }
                else
                {
                    node = (regions.Cells.ReadCell(row, i) as TemplateNode2);
                }
                if (node != null)
                {
                    if (node.Changes.RowLists != null)
                    {
                        if (node.Changes.RowLists.RowCells != null)
                        {
                            foreach (var parent in node.Changes.RowLists.RowCells)
                            {
                                var wrapLists = GetLinkedCells(node, parent);
                                foreach (var linked in wrapLists)
                                {
                                    result.InsertMerge(linked.AbsoluteBounds.Row, linked.AbsoluteBounds.RowCount);
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// Column counterpart: for the cells of the given column it gathers instances of the nodes
        /// lying left of their anchor (RowLists.MergedCells) and merges their column ranges.
        /// </summary>
        private RangeSet GetRepeatColumns(SheetTemplateBuilder sheetTemplate, SheetRegions regions, int column)
        {
            var result = new RangeSet();

            for (int i = 0; i < sheetTemplate.GetRowCount(); i++)
            {
                TemplateNode2 node = null;
                var merged = regions.Cells.FindMergedRegion(i, column);
                if (merged.HasValue)
                {
                    node = regions.Cells.ReadCell(merged.Value.Row, merged.Value.Column) as TemplateNode2;
                }
                else
                {
                    node = regions.Cells.ReadCell(i, column) as TemplateNode2;
                }

                if (node != null)
                {
                    if (node.Changes.RowLists != null)
                    {
                        if (node.Changes.RowLists.MergedCells != null)
                        {
                            foreach (var parent in node.Changes.RowLists.MergedCells)
                            {
                                var wrapLists = GetLinkedCells(node, parent);
                                foreach (var linked in wrapLists)
                                {
                                    result.InsertMerge(linked.AbsoluteBounds.Column, linked.AbsoluteBounds.ColumnCount);
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Finds rows to append after a page ending at the given row, from nodes lying below their
        /// anchor (RowLists.ColumnCells). Only the first node in that row with such a list is used;
        /// its ParentLink is returned as wrapLink, which stays null when none is found and callers
        /// then append nothing.
        /// </summary>
        private RangeSet GetTrailingRepeatRows(SheetTemplateBuilder sheetTemplate, SheetRegions regions, int row, out LayoutNode2 wrapLink)
        {
            wrapLink = null;
            var result = new RangeSet();
            for (int i = 0; i < sheetTemplate.GetColumnCount(); i++)
            {
                TemplateNode2 node = null;
                var merged = regions.Cells.FindMergedRegion(row, i);
                if (merged.HasValue)
                {
                    node = regions.Cells.ReadCell(merged.Value.Row, merged.Value.Column) as TemplateNode2;
                }
                else
                {
                    node = (regions.Cells.ReadCell(row, i) as TemplateNode2);
                }
                if (node != null)
                {
                    if (node.Changes.RowLists != null)
                    {
                        if (node.Changes.RowLists.ColumnCells != null)
                        {
                            foreach (var parent in node.Changes.RowLists.ColumnCells)
                            {
                                var wrapLists = GetLinkedCells(node, parent);
                                foreach (var linked in wrapLists)
                                {
                                    result.InsertMerge(linked.AbsoluteBounds.Row, linked.AbsoluteBounds.RowCount);
                                }
                            }
                            // The first node with trailing cells ends the scan.
                            wrapLink = node.ParentLink;
                            break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Column counterpart: nodes lying right of their anchor (RowLists.HiddenCells), taken from
        /// the first node in the column that has such a list.
        /// </summary>
        private RangeSet GetTrailingRepeatColumns(SheetTemplateBuilder sheetTemplate, SheetRegions regions, int column, out LayoutNode2 wrapLink)
        {
            wrapLink = null;
            var result = new RangeSet();
            for (int i = 0; i < sheetTemplate.GetRowCount(); i++)
            {
                TemplateNode2 node = null;
                var merged = regions.Cells.FindMergedRegion(i, column);
                if (merged.HasValue)
                {
                    node = regions.Cells.ReadCell(merged.Value.Row, merged.Value.Column) as TemplateNode2;
                }
                else
                {
                    node = (regions.Cells.ReadCell(i, column) as TemplateNode2);
                }
                if (node != null)
                {
                    if (node.Changes.RowLists != null)
                    {
                        if (node.Changes.RowLists.HiddenCells != null)
                        {
                            foreach (var parent in node.Changes.RowLists.HiddenCells)
                            {
                                var wrapLists = GetLinkedCells(node, parent);
                                foreach (var linked in wrapLists)
                                {
                                    result.InsertMerge(linked.AbsoluteBounds.Column, linked.AbsoluteBounds.ColumnCount);
                                }
                            }
                            wrapLink = node.ParentLink;
                            break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Union of the instances linked to each target; duplicates collapse in the set, and the
        /// list order follows the set's enumeration.
        /// </summary>
        public static List<TemplateNode2> GetRelatedCells(TemplateNode2 node, List<ReportNode> targets)
        {
            var hashSet = new HashSet<TemplateNode2>();
            foreach (ReportNode parent in targets)
            {
                foreach (var element in GetLinkedCells(node, parent))
                {
                    hashSet.Add(element);
                }
            }
            return hashSet.ToList();
        }

        /// <summary>
        /// Finds the instances of target related to this instance of node. Each path from
        /// BuildPaths starts with direction steps moving from node, and the remaining steps are
        /// followed down by CollectLinkedCells. With several paths only instances reached by every
        /// path are kept, e.g. sets {x, y} and {y, z} give {y}.
        /// </summary>
        public static List<TemplateNode2> GetLinkedCells(TemplateNode2 node, ReportNode target)
        {
            var paths = ExpressionEvaluator.BuildPaths(node.Changes, target);
            HashSet<TemplateNode2> hashSet = null;
            foreach (var path in paths)
            {
                var current = node;
                var hashSet2 = new HashSet<TemplateNode2>();
                int i = 0;
                while (i < path.Count)
                {
                    // The leading direction steps end at the first step that is not a
                    // DirectionStep; i then marks where CollectLinkedCells continues.
                    var step = path[i] as DirectionStep;
                    if (step == null)
                    {
                        break;
                    }
                    if (step.Direction == TraversalOrder.Left)
                    {
                        current = current.LeftNeighbor;
                    }
                    else if (step.Direction == TraversalOrder.Top)
                    {
                        // A Top step moves to RightNeighbor; any other direction climbs until a
                        // workbook-level node, preferring LeftNeighbor at each step.
                        current = current.RightNeighbor;
                    }
                    else
                    {
                        while (!current.Changes.IsWorkbookLevel)
                        {
                            if (current.LeftNeighbor != null)
                            {
                                current = current.LeftNeighbor;
                            }
                            else
                            {
                                current = current.RightNeighbor;
                            }
                        }
                    }
                    i++;
                }

                CollectLinkedCells(hashSet2, current, path, i);
                // The first path's set is taken as is; each further path intersects with it.
                if (hashSet == null)
                {
                    hashSet = hashSet2;
                }
                else
                {
                    var hashSet3 = new HashSet<TemplateNode2>();
                    foreach (var item in hashSet)
                    {
                        if (hashSet2.Contains(item))
                        {
                            hashSet3.Add(item);
                        }
                    }
                    hashSet = hashSet3;
                }
            }
            return hashSet.ToList();
        }
        /// <summary>
        /// Follows path steps from index on: each NodeStep selects the node's links for that
        /// ReportNode and recurses into every child of every layout. A node with no such link adds
        /// nothing; reaching the end of the path adds the node itself.
        /// </summary>
        private static void CollectLinkedCells(HashSet<TemplateNode2> result, TemplateNode2 node, List<PathStepBase> path, int index)
        {
            if (index == path.Count)
            {
                result.Add(node);
                return;
            }
            var step = path[index] as NodeStep;
            if (node.Links.ContainsKey(step.Node))
            {
                foreach (var link in node.Links[step.Node])
                {
                    foreach (var child in link.Children)
                    {
                        CollectLinkedCells(result, child, path, index + 1);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one page section from row spans and column spans laid side by side: rowOffset and
        /// columnOffset add up the lengths of earlier spans, so with row spans 0–1 (a repeated
        /// header) and 10–19, row 10 lands on page row 2. Each grid cell becomes a TemplateNode at
        /// its page position with its format level and a size clipped to the span.
        /// </summary>
        private IChangeItem CreatePage(SheetTemplateBuilder builder, SheetRegions regions, RangeHolder rows, RangeHolder columns)
        {
            var list = new List<TemplateNode>();
            int rowOffset = 0;
            foreach (IndexSpan rowSpan in rows.Cells)
            {
                int columnOffset = 0;
                foreach (IndexSpan columnSpan in columns.Cells)
                {
                    for (int i = rowSpan.Start; i < rowSpan.End; i++)
                    {
                        for (int j = columnSpan.Start; j < columnSpan.End; j++)
                        {
                            var merged = regions.Cells.FindMergedRegion(i, j);
                            // A merged region starting above or left of the span is cut: only its
                            // first cell inside the span emits a node, sized to the overlap.
                            // Example: a merge over rows 8–11 and a span starting at row 10 yield
                            // one node at row 10 spanning two rows.
                            if (merged != null && (merged.Value.Row < rowSpan.Start || merged.Value.Column < columnSpan.Start))
                            {
                                int firstRow = Math.Max(merged.Value.Row, rowSpan.Start);
                                int firstColumn = Math.Max(merged.Value.Column, columnSpan.Start);
                                if (i != firstRow || j != firstColumn)
                                {
                                    continue;
                                }
                                int lastRow = Math.Min(merged.Value.EndRow, rowSpan.End);
                                int lastColumn = Math.Min(merged.Value.EndColumn, columnSpan.End);
                                var clipped = new CellRange4(firstRow, firstColumn, lastRow - firstRow, lastColumn - firstColumn);

                                var node = regions.Cells.ReadCell(merged.Value.Row, merged.Value.Column) as TemplateNode2;
                                var item = new TemplateNode(node.Changes);
                                item.Level = regions.Cells.GetFormatIndex(merged.Value.Row, merged.Value.Column);
                                // The cut part keeps its node as Context only for merged nodes or
                                // Repeat alignment; otherwise IsValueSuppressed is set.
                                if (node.Changes.IsMerged || node.Changes.Alignment == DataRegionType.Repeat)
                                {
                                    item.Context = node;
                                }
                                else
                                {
                                    item.IsValueSuppressed = true;
                                }
                                item.Row = rowOffset + firstRow - rowSpan.Start;
                                item.Column = columnOffset + firstColumn - columnSpan.Start;
                                // Width holds the row count and Height the column count, matching
                                // Left as the row coordinate of the grid.
                                item.Width = clipped.RowCount;
                                item.Height = clipped.ColumnCount;
                                list.Add(item);
                            }
                            else
                            {
                                var node2 = regions.Cells.ReadCell(i, j) as TemplateNode2;
                                if (node2 != null)
                                {
                                    var item2 = new TemplateNode(node2.Changes);
                                    item2.Context = node2;
                                    item2.Level = regions.Cells.GetFormatIndex(i, j);
                                    item2.Row = rowOffset + i - rowSpan.Start;
                                    item2.Column = columnOffset + j - columnSpan.Start;
                                    // The size is clipped at the span end: a node at row 18 with
                                    // Width 4 in a span ending at row 20 gets Width 2.
                                    item2.Width = Math.Min(i + node2.Width, rowSpan.End) - i;
                                    item2.Height = Math.Min(j + node2.Height, columnSpan.End) - j;
                                    list.Add(item2);
                                }
                            }
                        }
                    }
                    columnOffset += columnSpan.Length;
                }
                rowOffset += rowSpan.Length;
            }
            return new TemplateSection(builder, rows.Cells, columns.Cells, list);
        }

        /// <summary>
        /// Paginates along a wrap list. For V the rows outside the wrap list must fit every page,
        /// so the room for it is the page height minus them: page 800, total 1000 and wrap list 700
        /// leave 500. The children are split into segments of that room, each becoming a
        /// TemplateSection; if everything fits, the builder stays one page. Other directions use
        /// columns and widths.
        /// </summary>
        private List<IChangeItem> PaginateByWrapList(SheetTemplateBuilder builder, LayoutNode2 wrapList)
        {
            var list = new List<IChangeItem>();

            DoubleSize pageSize = builder.Scope.GetDefaultCellSize();
            int zoom = builder.Scope.GetItemCount();
            if (zoom > 0 && zoom != 100)
            {
                pageSize.Width *= 100d / zoom;
                pageSize.Height *= 100d / zoom;
            }

            double totalSize;
            double wrapSize;
            double availableSize;
            if (wrapList.Style.Flags == Direction2.V)
            {
                totalSize = builder.GetRowsExtent();
                if (totalSize > pageSize.Height)
                {
                    wrapSize = builder.GetRowsExtentRange(wrapList.AbsoluteX, wrapList.Bounds.RowCount);
                    availableSize = pageSize.Height - (totalSize - wrapSize);
                    // No room remains for any part of the wrap list, so the content cannot be
                    // paginated.
                    if (availableSize <= 0.0)
                    {
                        throw new InvalidOperationException("The page is too small to fit the minimal content!");
                    }
                    var segments = SplitWrapList(true, builder, wrapList, availableSize);
                    foreach (List<TemplateNode2> segment in segments)
                    {
                        list.Add(new TemplateSection(builder, segment));
                    }
                }
                else
                {
                    list.Add(builder);
                }
            }
            else
            {
                totalSize = builder.GetColumnsExtent();
                if (totalSize > pageSize.Width)
                {
                    wrapSize = builder.GetColumnsExtentRange(wrapList.AbsoluteY, wrapList.Bounds.ColumnCount);
                    availableSize = pageSize.Width - (totalSize - wrapSize);
                    if (availableSize <= 0.0)
                    {
                        throw new InvalidOperationException("The page is too small to fit the minimal content!");
                    }
                    var segments = SplitWrapList(false, builder, wrapList, availableSize);
                    foreach (List<TemplateNode2> segment in segments)
                    {
                        list.Add(new TemplateSection(builder, segment));
                    }
                }
                else
                {
                    list.Add(builder);
                }
            }
            return list;
        }

        /// <summary>
        /// break a wrap list of a template into page segments
        /// </summary>
        /// <param name="vertical">
        /// break in y direction or x direction
        /// </param>
        /// <param name="builder">
        /// template
        /// </param>
        /// <param name="wrapList">
        /// wrap list of the template
        /// </param>
        /// <param name="pageHeightOrWidth">
        /// the size available for the wrap list on a page
        /// </param>
        /// <returns></returns>
        private List<List<TemplateNode2>> SplitWrapList(bool vertical, SheetTemplateBuilder builder, LayoutNode2 wrapList, double pageHeightOrWidth)
        {
            // size, size2 and size3 are the room available on first, middle and last pages, as
            // computed by ComputePageSizes.
            double size;
            double size2;
            double size3;
            this.ComputePageSizes(vertical, builder, pageHeightOrWidth, out size, out size2, out size3);
            var list = new List<List<TemplateNode2>>();
            int i = 0;
            while (i < wrapList.Children.Count)
            {
                // The first segment uses the first-page room; later segments start with the
                // last-page room and are marked for a middle-page retry when that room differs.
                double remaining = size;
                bool retryAsMiddle = false;
                if (i > 0)
                {
                    remaining = size3;
                    if (size3 != size2)
                    {
                        retryAsMiddle = true;
                    }
                }
                var list2 = new List<TemplateNode2>();
                int j = i;
                bool isRetry = false;
                while (true)
                {
                    // j is reset on every attempt so that a retry starts again from child i. list2
                    // is cleared as well, so a retry measures the same children afresh.
                    j = i;
                    list2.Clear();
                    while (j < wrapList.Children.Count)
                    {
                        var node = wrapList.Children[j];
                        double nodeSize = 0.0;
                        if (vertical)
                        {
                            nodeSize = builder.GetRowsExtentRange(node.Left, node.LocalBounds.RowCount);
                        }
                        else
                        {
                            nodeSize = builder.GetColumnsExtentRange(node.Top, node.LocalBounds.ColumnCount);
                        }
                        remaining -= nodeSize;
                        if (remaining < 0.0)
                        {
                            break;
                        }
                        list2.Add(node);
                        j++;
                    }
                    // A retry only happens when the rest did not fit the last-page room, so this
                    // page is not the last. If the middle room takes all remaining children, the
                    // final child is pushed back to form a real last page. Example: children of
                    // 100, last room 350, middle room 450, four left: the first try fits three,
                    // the retry fits four, so this page keeps three and the fourth forms the last
                    // page.
                    if (isRetry)
                    {
                        if (j == wrapList.Children.Count)
                        {
                            j = wrapList.Children.Count - 1;
                            list2.RemoveAt(list2.Count - 1);
                        }
                    }
                    if (!retryAsMiddle || j == wrapList.Children.Count)
                    {
                        break;
                    }
                    remaining = size2;
                    retryAsMiddle = false;
                    isRetry = true;
                }


                // A page that takes no child would leave i unchanged and loop forever, so it is
                // reported as an error.
                if (list2.Count == 0)
                {
                    throw new InvalidOperationException("The page is too small to fit the minimal content!");
                }
                i = j;
                list.Add(list2);
            }
            // A single segment with several children is split so its last child forms a second
            // page, e.g. [a, b, c] becomes [a, b] and [c]; with two or more children at least two
            // pages therefore result.
            if (list.Count == 1 && list[0].Count > 1)
            {
                var list3 = new List<TemplateNode2>();
                var lastIndex = list[0].Count - 1;
                list3.Add(list[0][lastIndex]);
                list[0].RemoveAt(lastIndex);
                list.Add(list3);
            }
            return list;
        }

        /// <summary>
        /// calculate the size available on the first, middle and last pages,
        /// adding the rows or columns that are deleted on those pages
        /// </summary>
        private void ComputePageSizes(bool vertical, SheetTemplateBuilder builder, double prevPageHeightOrWidth, out double firstPage, out double middlePage, out double lastPage)
        {
            // All three sizes start at the given room; rows or columns deleted on a page type are
            // added back to that type's room. The walk is breadth first and does not descend into
            // a node whose Position is set and whose Dimension deletes in this direction.
            firstPage = prevPageHeightOrWidth;
            middlePage = prevPageHeightOrWidth;
            lastPage = prevPageHeightOrWidth;
            var queue = new Queue<TemplateNode2>();
            queue.Enqueue(builder.RootNode);

            // Sets make a row covered by several nodes count only once.
            var rowsInFirstPage = new HashSet<int>();
            var rowsInMiddlePage = new HashSet<int>();
            var rowsInLastPage = new HashSet<int>();
            while (queue.Count > 0)
            {
                var templateItem = queue.Dequeue();
                // Position FirstPage with sectionVersion 0 counts the rows as deleted on middle
                // and last pages, otherwise on all three. Position LastPage with sectionVersion
                // equal to Section.Index - 1 counts them on first and middle pages, otherwise on
                // all three. Example: a 30-high FirstPage row with sectionVersion 0 adds 30 to the
                // middle and last room. Other positions record nothing but still skip the subtree.
                if (templateItem.Changes.Position != RepeatType.None)
                {
                    if ((vertical && templateItem.Changes.Dimension == NoRepeatAction.DeleteRows)
                        || (!vertical && templateItem.Changes.Dimension == NoRepeatAction.DeleteColumns))
                    {
                        var start = 0;
                        var length = 0;
                        if (vertical)
                        {
                            start = templateItem.Left;
                            length = templateItem.LocalBounds.RowCount;
                        }
                        else
                        {
                            start = templateItem.Top;
                            length = templateItem.LocalBounds.ColumnCount;
                        }

                        for (int index = start; index < start + length; index++)
                        {
                            if (templateItem.Changes.Position == RepeatType.FirstPage)
                            {
                                if (templateItem.sectionVersion == 0)
                                {
                                    rowsInMiddlePage.Add(index);
                                    rowsInLastPage.Add(index);
                                }
                                else
                                {
                                    rowsInFirstPage.Add(index);
                                    rowsInMiddlePage.Add(index);
                                    rowsInLastPage.Add(index);
                                }
                            }
                            else if (templateItem.Changes.Position == RepeatType.LastPage)
                            {
                                if (templateItem.sectionVersion == (templateItem.Section.Index - 1))
                                {
                                    rowsInFirstPage.Add(index);
                                    rowsInMiddlePage.Add(index);
                                }
                                else
                                {
                                    rowsInFirstPage.Add(index);
                                    rowsInMiddlePage.Add(index);
                                    rowsInLastPage.Add(index);
                                }
                            }
                        }
                        continue;
                    }
                }
                foreach (TemplateNode2 child in templateItem.ChildNodes)
                {
                    queue.Enqueue(child);
                }
            }

            if (rowsInFirstPage.Count > 0)
            {
                firstPage += SumSizes(vertical, builder, rowsInFirstPage);
            }
            if (rowsInMiddlePage.Count > 0)
            {
                middlePage += SumSizes(vertical, builder, rowsInMiddlePage);
            }
            if (rowsInLastPage.Count > 0)
            {
                lastPage += SumSizes(vertical, builder, rowsInLastPage);
            }
        }

        /// <summary>
        /// sum the heights of the given rows or the widths of the given columns
        /// </summary>
        private double SumSizes(bool vertical, SheetTemplateBuilder sheetTemplate, HashSet<int> indexes)
        {
            double sum = 0.0;
            foreach (int index in indexes)
            {
                if (vertical)
                {
                    sum += sheetTemplate.GetRowsExtentRange(index, 1);
                }
                else
                {
                    sum += sheetTemplate.GetColumnsExtentRange(index, 1);
                }
            }
            return sum;
        }

        /// <summary>
        /// Depth-first search, checking a node's own links before its children, for the first link
        /// whose ReportNode has Level -1; the first LayoutNode2 of that link is the wrap list.
        /// ParseCell requires such nodes to use Insert orientation.
        /// </summary>
        private LayoutNode2 FindWrapList(TemplateNode2 node)
        {
            foreach (var keyValuePair in node.Links)
            {
                if (keyValuePair.Key.Level == -1)
                {
                    return keyValuePair.Value[0];
                }
            }
            foreach (TemplateNode2 child in node.ChildNodes)
            {
                var wrapList = this.FindWrapList(child);
                if (wrapList != null)
                {
                    return wrapList;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds the workbook tree: one PageNode per template sheet under a Workbook root, then
        /// chart references. nodes gathers all sheets' cells under keys that include the sheet
        /// name; sheetNodes lets a cell expression on one sheet create nodes on another before that
        /// sheet is processed. Chart references run after all sheets because a series may point to
        /// cells of any sheet.
        /// </summary>
        private ReportNode BuildWorkbookNode(Workbook2 workbook, bool mergeBlocks, bool templateMode, System.Threading.CancellationToken cancellationToken)
        {
            if (mergeBlocks && this.Options.InsertMode == SelectionTarget.EntireRowColumn)
            {
                mergeBlocks = false;
            }
            var root = new ReportNode();
            root.NodeKind = NodeKind.Workbook;
            var nodes = new Dictionary<string, ReportNode>();
            var sheetNodes = new Dictionary<Worksheet4, Dictionary<string, ReportNode>>();
            // Handed to CollectCells for its HasNoReferences test.
            var tagRows = ((WorkbookDocument)workbook).GetTemplateTagRows();
            foreach (Worksheet4 sheet in workbook.Worksheets)
            {
                var page = this.BuildSheetNode(nodes, sheetNodes, sheet, mergeBlocks, templateMode, cancellationToken, tagRows);
                page.Parent = root;
            }
            foreach (Worksheet4 sheet in workbook.Worksheets)
            {
                this.CollectChartReferences(sheet, nodes);
            }
            return root;
        }

        /// <summary>
        /// Builds the node tree for one template sheet. Order matters: cells are collected and
        /// parsed, marked for sparklines, conditional formats and validation, linked into parents,
        /// bounded, split into fill ranges, optionally merged into blocks, path-evaluated, then
        /// grouped and anchored. Sort keys need the final hierarchy, and bounds are recomputed at
        /// the end because fill-range splitting and block merging change the tree.
        /// </summary>
        private ReportNode BuildSheetNode(Dictionary<string, ReportNode> nodes, Dictionary<Worksheet4, Dictionary<string, ReportNode>> sheetNodes, Worksheet4 sheet, bool mergeBlocks, bool templateMode, System.Threading.CancellationToken cancellationToken, HashSet<int> tagRows)
        {
            var page = new PageNode();
            page.NodeKind = NodeKind.Worksheet;
            page.Note = sheet;
            // Reset per sheet so tracking from one sheet does not carry into the next.
            usedRows = new HashSet<int>();
            usedColumns = new HashSet<int>();

            Dictionary<ReportNode, PairItem> explicitParents;

            // A sheet name containing {{ is itself a template, so the sheet is collected even
            // without cell references.
            bool containsHeadFoot = sheet.Name.Contains("{{");
            this.CollectCells(sheet, page, out explicitParents, sheetNodes, templateMode, tagRows, containsHeadFoot);

            Dictionary<string, ReportNode> dictionary;
            if (sheetNodes.TryGetValue(sheet, out dictionary) == false)
            {
                dictionary = null;
            }
            // No dictionary means the sheet has no references, no template name and no chart, and
            // no other sheet referenced it; it becomes an inactive page that the render steps copy
            // unchanged. A map created earlier by a cross-sheet reference keeps the sheet active.
            if (dictionary == null)
            {
                page.IsActive = false;
                return page;
            }

            this.MarkSparklineCells(sheet, dictionary);
            this.MarkConditionalFormatCells(sheet, dictionary);
            this.MarkValidationCells(sheet, dictionary);

            this.BuildHierarchy(sheet, page, explicitParents, dictionary);
            page.ComputeBounds();

            this.ExtractFillRanges(page, dictionary, sheet);

            if (mergeBlocks)
            {
                this.MergeReportBlocks(page, cancellationToken);
            }

            //build parents/paths
            EvaluatePaths(dictionary);

            ApplySheetNameTemplate(sheet, page, dictionary, templateMode);

            this.CollectGroups(dictionary);
            AttachToAnchors(dictionary);
            this.AttachToRoots(dictionary);
            this.GroupSiblings(page);

            page.IsDetail = ApplyTableNames(sheet, dictionary);

            this.ResolveSortKeys(sheet, dictionary, templateMode);

            // Copied into the workbook-wide map with Add; keys include the sheet name, so sheets
            // do not collide.
            foreach (var entry in dictionary)
            {
                nodes.Add(entry.Key, entry.Value);
            }
            page.ComputeBounds();

            // An empty index list is stored as null, which RenderToSheets passes on to
            // SetDispColRowToNone.
            page.RowIndex = ((Worksheet3)sheet).GetRowIndexes().Count != 0 ? ((Worksheet3)sheet).GetRowIndexes() : null;
            page.ColumnIndex = ((Worksheet3)sheet).GetColumnIndexes().Count != 0 ? ((Worksheet3)sheet).GetColumnIndexes() : null;

            return page;
        }

        /// <summary>
        /// Turns each sort tuple's key cell into a path. ParseCell stores the key node as the only
        /// item of Item1, or nothing when the key is the cell itself; here it is replaced by the
        /// path from node back to the key, reversed and without node. Example: FindPath returning
        /// [key, p, node] gives [p, key]. A key whose path does not end at node drops the tuple; if
        /// all are dropped, Tuples becomes null.
        /// </summary>
        private void ResolveSortKeys(Worksheet4 sheet, Dictionary<string, ReportNode> nodes, bool templateMode)
        {
            foreach (ReportNode node in nodes.Values)
            {
                if (node.Tuples != null)
                {
                    var list = new List<ValueTuple<List<ReportNode>, SortOrder3, object[]>>();
                    foreach (ValueTuple<List<ReportNode>, SortOrder3, object[]> valueTuple in node.Tuples)
                    {
                        if (valueTuple.Item1 != null && valueTuple.Item1.Count > 0)
                        {
                            ReportNode keyNode = valueTuple.Item1[0];
                            valueTuple.Item1.Clear();
                            if (keyNode != node)
                            {
                                List<ReportNode> path = ExpressionEvaluator.FindPath(keyNode, node);
                                if (path[path.Count - 1] != node)
                                {
                                    continue;
                                }
                                for (int i = path.Count - 2; i >= 0; i--)
                                {
                                    valueTuple.Item1.Add(path[i]);
                                }
                            }
                        }
                        list.Add(valueTuple);
                    }

                    if (list.Count > 0)
                    {
                        node.Tuples = list;
                    }
                    else
                    {
                        node.Tuples = null;
                    }
                }
                else if (templateMode && node.Mode == null && node.Alignment != DataRegionType.List)
                {
                    node.Mode = SortOrder3.Asc;
                }
            }
        }

        /// <summary>
        /// Sets each node's Description to the name of the table containing its start cell; with
        /// overlapping ranges the later table wins. Returns whether the sheet has any table, which
        /// BuildSheetNode stores as IsDetail.
        /// </summary>
        private bool ApplyTableNames(Worksheet4 sheet, Dictionary<string, ReportNode> nodes)
        {
            var tables = (sheet.Tables as TableManager).Tables;
            if (tables.Count == 0)
            {
                return false;
            }
            foreach (TableModel table in tables)
            {
                foreach (var node in nodes.Values)
                {
                    if (table.Range.ContainsCell(node.StartColumn, node.StartRow))
                    {
                        node.Description = table.Name;
                    }
                }
            }
            return true;
        }



        /// <summary>
        /// For each node carrying chart shapes, indexes every range a series uses (name, X values,
        /// values, bubble sizes) in the node's SecondaryIndex. It is called once per sheet with the
        /// workbook-wide map; entries are keyed by reference text, so later calls add nothing new.
        /// Always returns true.
        /// </summary>
        private bool CollectChartReferences(Worksheet4 sheet, Dictionary<string, ReportNode> nodes)
        {
            foreach (ReportNode node in nodes.Values)
            {
                if (node.Shapes != null)
                {
                    foreach (ShapeBase shape in node.Shapes)
                    {
                        if (shape.Type == ShapeType.Chart)
                        {
                            var chart = (shape as ChartShape).Extension.SeriesCollection;
                            int count = chart.SeriesItems.Count;
                            if (node.SecondaryIndex == null)
                            {
                                node.SecondaryIndex = new ReportIndex();
                            }
                            for (int i = 0; i < count; i++)
                            {
                                var series = chart.SeriesItems[i];
                                if (series.NameReference != null)
                                {
                                    var reference = series.NameReference.Value;
                                    this.AddChartReference(sheet, nodes, node, reference);
                                }
                                if (series.XValueReferences != null && series.XValueReferences.Count > 0)
                                {
                                    int referenceCount = series.XValueReferences.Count;
                                    for (int j = 0; j < referenceCount; j++)
                                    {
                                        var reference = series.XValueReferences[j];
                                        this.AddChartReference(sheet, nodes, node, reference);
                                    }
                                }
                                if (series.ValueReferences != null && series.ValueReferences.Count > 0)
                                {
                                    int referenceCount = series.ValueReferences.Count;
                                    for (int j = 0; j < referenceCount; j++)
                                    {
                                        var reference = series.ValueReferences[j];
                                        this.AddChartReference(sheet, nodes, node, reference);
                                    }
                                }
                                if (series.BubbleSizeReferences != null && series.BubbleSizeReferences.Count > 0)
                                {
                                    int referenceCount = series.BubbleSizeReferences.Count;
                                    for (int j = 0; j < referenceCount; j++)
                                    {
                                        var reference = series.BubbleSizeReferences[j];
                                        this.AddChartReference(sheet, nodes, node, reference);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Maps a reference's A1 text to the existing nodes inside its rectangle, looked up by the
        /// reference's sheet name; cells without a node are skipped and none are created. Example:
        /// a 3-row, 1-column reference checks three keys. A text already indexed is left as it is.
        /// </summary>
        private void AddChartReference(Worksheet4 sheet, Dictionary<string, ReportNode> nodes, ReportNode node, CellReference reference)
        {
            int row = reference.Row;
            int column = reference.Column;
            int rows = reference.RowCount;
            int columns = reference.ColumnCount;
            string text = reference.ToA1Reference(null, null);
            if (!node.SecondaryIndex.Lookup.ContainsKey(text))
            {
                var list = new List<ReportNode>();
                for (int i = 0; i < rows; i++)
                {
                    for (int j = 0; j < columns; j++)
                    {
                        ReportNode item;
                        if (nodes.TryGetValue(this.GetCellKey(reference.SheetName, row + i, column + j), out item))
                        {
                            list.Add(item);
                        }
                    }
                }

                node.SecondaryIndex.Lookup.Add(text, list);
            }
        }

        /// <summary>
        /// Sets IsEmpty on every node whose start cell lies inside any conditional-format rule
        /// range; sheets without rules are left alone.
        /// </summary>
        private void MarkConditionalFormatCells(Worksheet4 sheet, Dictionary<string, ReportNode> nodes)
        {
            var formats = sheet.ConditionalFormats as SheetConditionalFormats;

            if (formats.Rules == null || formats.Rules.Count == 0)
            {
                return;
            }

            var ranges = new IntervalList();
            foreach (ConditionalFormatRule2 rule in formats.Rules)
            {
                ranges.UnionWith(rule.Bounds.Clone());
            }
            foreach (ReportNode node in nodes.Values)
            {
                if (ranges.ContainsAt(node.StartRow, node.StartColumn))
                {
                    node.IsEmpty = true;
                }
            }
        }

        /// <summary>
        /// Same scheme for data-validation ranges, setting IsVisible, which ResolveAdjacentParents
        /// later treats as content.
        /// </summary>
        private void MarkValidationCells(Worksheet4 sheet, Dictionary<string, ReportNode> nodes)
        {
            var validations = sheet.Shapes2 as ValidationCollection;
            if (validations.Rules == null || validations.Rules.Count == 0)
            {
                return;
            }
            var ranges = new IntervalList();
            foreach (DataValidation3 rule in validations.Rules)
            {
                ranges.UnionWith(rule.Range2.ToSet());
            }
            foreach (ReportNode node in nodes.Values)
            {
                if (ranges.ContainsAt(node.StartRow, node.StartColumn))
                {
                    node.IsVisible = true;
                }
            }
        }



        /// <summary>
        /// For each sparkline whose cell has a node, sets IsPrinted and records as siblings the
        /// nodes inside its data range, which GetRectangle places relative to the sparkline's cell.
        /// CollectCells creates a node for every sparkline cell, so the lookup finds them; data
        /// cells without nodes are skipped. IsPrinted later lets ResolveAdjacentParents link the
        /// cell like an expression cell.
        /// </summary>
        private void MarkSparklineCells(Worksheet4 sheet, Dictionary<string, ReportNode> nodes)
        {
            var sparklines = sheet.Sparklines as SparklineCollection;
            if (sparklines.Groups == null || sparklines.Groups.Count == 0)
            {
                return;
            }

            foreach (SparklineGroup2 group in sparklines.Groups)
            {
                foreach (SparklineItem item in group.Items)
                {
                    ReportNode node;
                    if (nodes.TryGetValue(this.GetCellKey(sheet.Name, item.Location.Row, item.Location.Column), out node))
                    {
                        node.IsPrinted = true;

                        CellRange4 dataRange = item.DataRange.GetRectangle(item.Location.Row, item.Location.Column);

                        for (int i = 0; i < dataRange.RowCount; i++)
                        {
                            for (int j = 0; j < dataRange.ColumnCount; j++)
                            {
                                if (nodes.ContainsKey(this.GetCellKey(sheet.Name, dataRange.Row + i, dataRange.Column + j)))
                                {
                                    node.Siblings.Add(nodes[this.GetCellKey(sheet.Name, dataRange.Row + i, dataRange.Column + j)]);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps shapes to the top-left cell they belong to, using a merge's top-left when the cell
        /// is merged. Comment shapes use their note's or threaded comment's cell when available.
        /// Example: a picture from row 5, column 3 inside a merge starting at row 4, column 2 is
        /// keyed (4, 2).
        /// </summary>
        private Dictionary<ValueTuple<int, int>, List<ShapeBase>> MapShapesToCells(Worksheet4 sheet)
        {
            var result = new Dictionary<ValueTuple<int, int>, List<ShapeBase>>();
            var anchoredShapes = new List<ShapeBase>();
            var otherShapes = new List<ShapeBase>();
            foreach (ShapeBase shape in ((Worksheet3)sheet).Shapes)
            {
                // Charts, connectors, groups, auto shapes and pictures are kept and keyed by their
                // From cell; every other shape goes to the next loop.
                if (shape is ChartShape || shape is ConnectorShape || shape is GroupShape || shape is AutoShape2 || shape is PictureShape)
                {
                    anchoredShapes.Add(shape);
                }
                else
                {
                    otherShapes.Add(shape);
                }
            }
            foreach (ShapeBase shape in otherShapes)
            {
                if (shape is CommentShape || shape is ThreadedCommentShape)
                {
                    int row = shape.FromRowIndex;
                    int column = shape.FromColumnIndex;
                    if (shape is CommentShape)
                    {
                        var commentShape = shape as CommentShape;
                        if (commentShape.Note != null)
                        {
                            row = commentShape.Note.Bounds.Row;
                            column = commentShape.Note.Bounds.Column;
                        }
                    }
                    else
                    {
                        var threadedCommentShape = shape as ThreadedCommentShape;
                        if (threadedCommentShape.ThreadedComment != null)
                        {
                            row = threadedCommentShape.ThreadedComment.Location.Row;
                            column = threadedCommentShape.ThreadedComment.Location.Column;
                        }
                    }
                    var merged = sheet.FindMerge(row, column);
                    if (merged.HasValue)
                    {
                        row = merged.Value.Row;
                        column = merged.Value.Column;
                    }
                    var key = new ValueTuple<int, int>(row, column);
                    if (!result.ContainsKey(key))
                    {
                        result.Add(key, new List<ShapeBase>());
                    }
                    result[key].Add(shape);
                }
                else
                {
                    // Shapes that are neither of those kinds nor comments are deleted from the
                    // template sheet.
                    shape.Delete(true);
                }
            }
            foreach (ShapeBase shape in anchoredShapes)
            {
                int row = shape.FromRowIndex;
                int column = shape.FromColumnIndex;
                var merged = sheet.FindMerge(row, column);
                if (merged.HasValue)
                {
                    row = merged.Value.Row;
                    column = merged.Value.Column;
                }
                var key = new ValueTuple<int, int>(row, column);
                if (!result.ContainsKey(key))
                {
                    result.Add(key, new List<ShapeBase>());
                }
                result[key].Add(shape);
            }
            return result;
        }

        /// <summary>
        /// Comment ranges whose top-left is not in excluded; CollectCells passes the drawing cells,
        /// so a cell that is both is flagged only as a drawing.
        /// </summary>
        private IntervalList GetCommentCells(Worksheet4 sheet, IntervalList excluded)
        {
            var result = new IntervalList();
            foreach (Comment2 comment in ((Worksheet3)sheet).Pictures.Comments.Comments)
            {
                if (!excluded.ContainsAt(comment.Range.Row, comment.Range.Column))
                {
                    result.AddRegion(comment.Range);
                }
            }
            return result;
        }
        /// <summary>
        /// Collects the location of every drawing thread on the sheet.
        /// </summary>
        private IntervalList GetDrawingCells(Worksheet4 sheet)
        {
            var result = new IntervalList();
            foreach (DrawingObject drawing in ((Worksheet3)sheet).Groups.Threads.Threads)
            {
                result.AddRegion(drawing.Location);
            }
            return result;
        }

        /// <summary>
        /// Evaluates each node's PageSetup expression in a scope over the sheet's nodes and stores
        /// the result in Template. The loop runs over a snapshot of the values, so nodes that
        /// evaluation adds to the dictionary do not break it and are not evaluated.
        /// </summary>
        private static void EvaluatePaths(Dictionary<string, ReportNode> nodes)
        {
            var list = new List<ReportNode>();
            list.AddRange(nodes.Values);
            foreach (ReportNode node in list)
            {
                if (node.PageSetup != null)
                {
                    var scope = new EvalScope(nodes, node);
                    node.Template = new ExpressionEvaluator().Evaluate(scope, node.PageSetup);
                }
            }
        }

        /// <summary>
        /// Treats the sheet name as a template. Key and Source start as the raw name; when it
        /// parses, Key and Code come from the descriptor, a layout expression is evaluated into
        /// Template and the page flagged V, and an ItemListValue sets the sort Mode. Index items
        /// are stripped afterwards in template mode.
        /// </summary>
        private static void ApplySheetNameTemplate(Worksheet4 sheet, ReportNode page, Dictionary<string, ReportNode> nodes, bool templateMode)
        {
            page.Source = sheet.Name;
            page.Key = sheet.Name;
            var formulaOptions = new FormulaOptions2(sheet.Workbook.CalculationEngine.Workbook3, 0, 0, FormulaContext3.General, false, false, false, false, null);
            var parser = new TemplateExpressionParser();
            var descriptor = parser.ParseTemplate(sheet.Name, formulaOptions);
            if (descriptor != null)
            {
                page.Key = descriptor.Name;
                page.Code = descriptor.Label;
                if (descriptor.Layout != null)
                {
                    page.PageSetup = descriptor.Layout;
                    var scope = new EvalScope(nodes, page);
                    page.Template = new ExpressionEvaluator().Evaluate(scope, page.PageSetup);
                    page.Flags = Direction2.V;
                }
                if (descriptor.Items != null)
                {
                    foreach (var command in descriptor.Items)
                    {
                        if (command is ItemListValue)
                        {
                            page.Mode = (command as ItemListValue).Scope;
                        }
                    }
                }

                RemoveIndexItems(descriptor, templateMode);
            }
        }

        /// <summary>
        /// Links cells to left parents (Parent) and top parents (NextSibling) in three passes of
        /// decreasing priority: explicit references, neighbouring expanding cells, then enclosing
        /// areas; each later pass only fills links still empty and skips explicitly parented cells.
        /// Cycles then throw, redundant links are dropped, and cells with neither link hang from
        /// the page.
        /// </summary>
        private void BuildHierarchy(Worksheet4 sheet, ReportNode page, Dictionary<ReportNode, PairItem> explicitParents, Dictionary<string, ReportNode> nodes)
        {
            this.ResolveExplicitParents(nodes, explicitParents, sheet);
            this.ResolveAdjacentParents(nodes, sheet, explicitParents);
            this.ResolveAreaParents(nodes, sheet, explicitParents);

            // Runs before RemoveRedundantParents, whose IsDescendantOf recursion would not end on
            // a cycle.
            this.CheckCircularReferences(sheet, nodes);

            foreach (ReportNode node in nodes.Values)
            {
                RemoveRedundantParents(node);
            }
            var list = new List<ReportNode>();
            foreach (ReportNode node in nodes.Values)
            {
                if (node.Parent == null && node.NextSibling == null)
                {
                    list.Add(node);
                }
            }
            foreach (ReportNode node in list)
            {
                node.Parent = page;
            }
        }

        /// <summary>
        /// Creates a node for every meaningful cell of the sheet and parses it. Returns null,
        /// creating nothing, for a sheet with no references, no template name, no chart and no
        /// entry in sheetNodes. Otherwise it scans from the first cell to the end of the used
        /// range, adds sparkline cells and table corners, parses all nodes, grows the area by
        /// fill-source viewports and fills row and column gaps.
        /// </summary>
        private Dictionary<string, ReportNode> CollectCells(Worksheet4 sheet, ReportNode page, out Dictionary<ReportNode, PairItem> explicitParents, Dictionary<Worksheet4, Dictionary<string, ReportNode>> sheetNodes, bool templateMode, HashSet<int> tagRows, bool containsHeadFoot)
        {
            CellRange4 usedRange = sheet.GetUsedRange(UsedRangeType.Data | UsedRangeType.Chart | UsedRangeType.Merge | UsedRangeType.Picture | UsedRangeType.Shape, null, UsedRangeOptions.Default);

            // The used range is widened by every drawing's cell and every formatted region so
            // those cells are scanned too.
            foreach (DrawingObject drawing in ((Worksheet3)sheet).Groups.Threads.Threads)
            {
                usedRange.ExpandToInclude(new CellRange4(drawing.Location.Row, drawing.Location.Column, 1, 1));
            }
            var cellSet = (sheet.CellValues as RangeFormatStore).GetCellSet();
            if (cellSet != null)
            {
                foreach (CellRange4 range in cellSet.EnumerateRegions())
                {
                    usedRange.ExpandToInclude(range);
                }
            }

            var drawingCells = this.GetDrawingCells(sheet);
            var commentCells = this.GetCommentCells(sheet, drawingCells);

            var shapeCells = this.MapShapesToCells(sheet);

            // Together with the name and chart tests this decides the early exit below.
            bool hasNoReferences = ((Worksheet5)sheet.CellData).HasNoReferences(tagRows);
            bool hasCharts = HasChart((Worksheet3)sheet);

            if (hasNoReferences && !containsHeadFoot && !hasCharts && !sheetNodes.ContainsKey(sheet))
            {
                explicitParents = null;
                return null;
            }

            if (!sheetNodes.TryGetValue(sheet, out Dictionary<string, ReportNode> dictionary))
            {
                dictionary = new Dictionary<string, ReportNode>();
                sheetNodes[sheet] = dictionary;
            }

            int rowEnd = usedRange.EndRow;
            int columnEnd = usedRange.EndColumn;

            // The scan starts at row 0 and column 0, not at the used range's start, so leading
            // empty rows and columns are visited.
            for (int i = 0; i < rowEnd; i++)
            {
                for (int j = 0; j < columnEnd; j++)
                {
                    // Only a merge's top-left cell is handled; its other cells are skipped.
                    CellRange4? merged = sheet.FindMerge(i, j);
                    if (merged != null)
                    {
                        if (merged.Value.Row != i || merged.Value.Column != j)
                        {
                            continue;
                        }
                    }
                    object value = null;
                    // Formula cells get their text prefixed with =. When this test fails, a
                    // non-null text from the second GetDisplayText call is treated as formula text
                    // too; only a null text falls back to the raw value.
                    bool hasFormula = sheet.IsCellHighlighted(i, j);
                    bool isFormula = false;

                    if (hasFormula)
                    {
                        value = "=" + sheet.GetDisplayText(i, j, true, true, true);
                        isFormula = true;
                    }
                    else
                    {
                        value = sheet.GetDisplayText(i, j, true, true, false);
                        if (value == null)
                        {
                            value = (sheet as Worksheet3).GetValue(i, j, false, false);
                        }
                        else
                        {
                            value = "=" + (string)value;
                            isFormula = true;
                        }
                    }

                    int styleIndex = sheet.GetIndex(i, j);

                    shapeCells.TryGetValue(new ValueTuple<int, int>(i, j), out List<ShapeBase> shapes);

                    bool isComment = commentCells.ContainsAt(i, j);
                    bool isDrawing = drawingCells.ContainsAt(i, j);
                    // A node is made for a cell with a value, a style index above 0, a merge,
                    // shapes, a comment or a drawing.
                    if ((value != null || styleIndex > 0 || merged != null || shapes != null) | isComment | isDrawing)
                    {
                        ReportNode node;
                        string text = this.GetCellKey(sheet.Name, i, j);
                        // An existing node, such as one created earlier by a reference from
                        // another sheet, is reused and overwritten with this cell's data.
                        if (!dictionary.TryGetValue(text, out node))
                        {
                            node = new ReportNode();
                            dictionary[text] = node;
                        }
                        node.Title = text;
                        node.StartRow = i;
                        node.StartColumn = j;
                        node.Source = value;
                        node.IsFrozen = hasFormula;
                        node.IsCollapsed = isFormula;
                        node.Order = styleIndex;
                        node.Shapes = shapes;
                        node.IsLinked = isComment;
                        node.IsProtected = isDrawing;

                        node.Comment = sheet;

                        if (merged != null)
                        {
                            node.RowSpan = merged.Value.RowCount;
                            node.ColumnSpan = merged.Value.ColumnCount;
                        }
                        node.Items = (sheet as Worksheet3).GetRichTextRuns(i, j);
                        this.ApplyLayout(node, sheet);
                    }
                }
            }

            // Every sparkline cell gets a node even when empty, so MarkSparklineCells can find it.
            foreach (var group in (sheet.Sparklines as SparklineCollection).Groups)
            {
                foreach (var item in group.Items)
                {
                    CellRange4 range = item.Location;
                    for (int i = range.FirstRow; i < range.EndRow; i++)
                    {
                        for (int j = range.FirstColumn; j < range.EndColumn; j++)
                        {
                            if (dictionary.ContainsKey(this.GetCellKey(sheet.Name, i, j)) == false)
                            {
                                ReportNode node = new ReportNode();
                                node.StartRow = i;
                                node.StartColumn = j;
                                node.Title = this.GetCellKey(sheet.Name, i, j);
                                this.ApplyLayout(node, sheet);
                                dictionary.Add(node.Title, node);
                            }
                        }
                    }
                }
            }

            foreach (var table in (sheet.Tables as TableManager).Tables)
            {
                //add the corners of each table to the template
                GetOrCreateNode(sheet, table.Range.FirstRow, table.Range.FirstColumn, dictionary);
                // EndRow and EndColumn are exclusive ends, hence the minus one for the far
                // corners.
                GetOrCreateNode(sheet, table.Range.FirstRow, table.Range.EndColumn - 1, dictionary);
                GetOrCreateNode(sheet, table.Range.EndRow - 1, table.Range.FirstColumn, dictionary);
                GetOrCreateNode(sheet, table.Range.EndRow - 1, table.Range.EndColumn - 1, dictionary);
            }

            // Parsed over a copy of the values because ParseCell adds referenced cells to the
            // dictionary through GetOrCreateNode; those new nodes have no Source, so ParseCell
            // would return at once for them anyway.
            var list = new List<ReportNode>();
            list.AddRange(dictionary.Values);
            explicitParents = new Dictionary<ReportNode, PairItem>();
            int maxRow = rowEnd;
            int maxColumn = columnEnd;
            bool isRepeated = false;
            foreach (ReportNode node in list)
            {
                this.ParseCell(node, dictionary, explicitParents, page, sheet, sheetNodes, templateMode);
                isRepeated |= node.IsRepeated;
                // maxRow and maxColumn grow to the end of any node's Viewport, so fill-source
                // regions outside the used range are covered below.
                if (maxRow < node.Viewport.EndRow)
                {
                    maxRow = node.Viewport.EndRow;
                }
                if (maxColumn < node.Viewport.EndColumn)
                {
                    maxColumn = node.Viewport.EndColumn;
                }
            }
            (page as PageNode).IsRepeated = isRepeated;

            // Cells in the extra rows, and then in the extra columns, get nodes only when they
            // carry a style index above 0.
            if (maxRow > rowEnd)
            {
                for (int k = rowEnd; k < maxRow; k++)
                {
                    for (int l = 0; l < maxColumn; l++)
                    {
                        if (sheet.GetIndex(k, l) > 0)
                        {
                            this.GetOrCreateNode(sheet, k, l, dictionary);
                        }
                    }
                }
            }
            if (maxColumn > columnEnd)
            {
                for (int m = 0; m < maxRow; m++)
                {
                    for (int n = columnEnd; n < maxColumn; n++)
                    {
                        if (sheet.GetIndex(m, n) > 0)
                        {
                            this.GetOrCreateNode(sheet, m, n, dictionary);
                        }
                    }
                }
            }
            // Every row below maxRow without a layout-recorded node gets one at column 0, and
            // every column one at row 0. With KeepLineSize off the sets stay empty, so
            // GetOrCreateNode is called for every row and column and creates only the missing
            // nodes.
            for (int row = 0; row < maxRow; row++)
            {
                if (!this.usedRows.Contains(row))
                {
                    this.GetOrCreateNode(sheet, row, 0, dictionary);
                }
            }
            for (int column = 0; column < maxColumn; column++)
            {
                if (!this.usedColumns.Contains(column))
                {
                    this.GetOrCreateNode(sheet, 0, column, dictionary);
                }
            }
            // At most one cell per sheet may be a page detail cell, set from an IndexItem; a
            // second one throws.
            int pageDetailCount = 0;
            foreach (var node in dictionary.Values)
            {
                if (node.NodeKind == NodeKind.PageDetail)
                {
                    pageDetailCount++;
                }
            }
            if (pageDetailCount > 1)
            {
                throw new InvalidOperationException($"More than one cell in worksheet \"{sheet.Name}\" has the Property \"CountPerPage\"!");
            }

            return dictionary;
        }

        /// <summary>
        /// True as soon as one shape reports HasChart.
        /// </summary>
        private static bool HasChart(Worksheet3 sheet)
        {
            bool result = false;
            foreach (var shape in sheet.Shapes)
            {
                if (shape.HasChart)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// With KeepLineSize on, copies the cell's row and column state into a new Style: hidden,
        /// size and visibility flags, the row height in Padding and the column width in Spacing,
        /// each -1 when the size is the default. The row and column are then recorded in usedRows
        /// and usedColumns. Otherwise nothing changes.
        /// </summary>
        private void ApplyLayout(ReportNode node, Worksheet4 sheet)
        {
            if (this.Options.KeepLineSize)
            {
                node.Style = new LayoutOptions();
                node.Style.IsEnabled = true;
                node.Style.IsAuto = sheet.IsRowHidden(node.StartRow, true);
                node.Style.IsBlank = sheet.IsRowHidden(node.StartColumn, false);
                node.Style.HasMinimum = sheet.HasRowHeight(node.StartRow);
                node.Style.HasMaximum = sheet.HasColumnSize(node.StartColumn);
                node.Style.IsHidden = sheet.IsRowVisible(node.StartRow);
                node.Style.IsReadOnly = sheet.IsColumnVisible(node.StartColumn);
                bool isDefault;
                double rowHeight = sheet.GetRowHeight(node.StartRow, out isDefault);
                if (isDefault)
                {
                    rowHeight = -1.0;
                }
                double columnWidth = sheet.GetColumnSize(node.StartColumn, out isDefault);
                if (isDefault)
                {
                    columnWidth = -1.0;
                }
                node.Style.Padding = rowHeight;
                node.Style.Spacing = columnWidth;
                this.usedRows.Add(node.StartRow);
                this.usedColumns.Add(node.StartColumn);
            }
        }

        /// <summary>
        /// find circle reference in the cells
        /// </summary>
        /// <param name="sheet">
        /// the template sheet
        /// </param>
        /// <param name="nodes">
        /// cells in the template
        /// </param>
        private void CheckCircularReferences(Worksheet4 sheet, Dictionary<string, ReportNode> nodes)
        {
            // Runs HasCycle from every node with a fresh stack and throws on the first cycle. The
            // stack holds the walk with the repeated node pushed twice, and popping until it comes
            // up again prints the cycle backwards: for A to B to C to A the message reads
            // A->C->B->A.
            foreach (ReportNode item in nodes.Values)
            {
                var stack = new Stack<ReportNode>();
                if (HasCycle(item, stack))
                {
                    var stringBuilder = new StringBuilder();
                    var cycleStart = stack.Pop();
                    stringBuilder.Append(cycleStart.Title);
                    while (stack.Count > 0)
                    {
                        var current = stack.Pop();
                        stringBuilder.Append("->");
                        stringBuilder.Append(current.Title);
                        if (current == cycleStart)
                        {
                            break;
                        }
                    }
                    throw new InvalidTemplateException("There is a circle reference in the template \"" + sheet.Name + "\": " + stringBuilder.ToString());
                }
            }
        }

        /// <summary>
        /// check if there is a circle below the given cell
        /// </summary>
        /// <param name="node"> current </param>
        /// <param name="path">path</param>
        /// <returns></returns>
        private static bool HasCycle(ReportNode node, Stack<ReportNode> path)
        {
            // Reaching a node already on the path is a cycle; it is pushed once more so the caller
            // sees where the cycle starts, and the stack is left intact. A node with null Children
            // is a leaf and is never pushed.
            if (path.Contains(node))
            {
                path.Push(node);
                return true;
            }
            if (node.Children != null)
            {
                path.Push(node);
                foreach (ReportNode child in node.Children)
                {
                    if (HasCycle(child, path))
                    {
                        return true;
                    }
                }
                path.Pop();
            }
            return false;
        }

        /// <summary>
        /// Detaching happens only after the walk, so no Children list that ExtractFillRange is
        /// still enumerating is changed by these removals. Removed cells lose both links and their
        /// dictionary entry.
        /// </summary>
        private void ExtractFillRanges(ReportNode page, Dictionary<string, ReportNode> nodes, Worksheet4 sheet)
        {
            var list = new List<ReportNode>();
            this.ExtractFillRange(page, nodes, sheet, list);
            foreach (ReportNode node in list)
            {
                node.Parent = null;
                node.NextSibling = null;
                nodes.Remove(node.Title);
            }
        }
        /// <summary>
        /// split a cell with a fill mode into a container, its fill range and its overwrite part
        /// </summary>
        /// <param name="node">current cell</param>
        /// <param name="nodes">template</param>
        /// <param name="sheet">template sheet</param>
        /// <param name="removed">cells replaced by a fill range</param>
        private void ExtractFillRange(ReportNode node, Dictionary<string, ReportNode> nodes, Worksheet4 sheet, List<ReportNode> removed)
        {
            // Insert-orientation nodes pass the search on to their children; the first non-Insert
            // node with FillMode None is split and its subtree is not searched further; a
            // non-Insert node with another fill mode is left alone together with its subtree.
            if (node.Orientation != PasteMode.Insert)
            {
                if (node.Header == FillMode.None)
                {
                    // A non-empty source Viewport is widened to include the node's own bounds.
                    if (!node.Viewport.IsEmpty)
                    {
                        node.Viewport.ExpandToInclude(node.Bounds);
                    }

                    // The fill range is a stripped clone: no sort tuples, expression, template or
                    // shapes, a constant owner, and the source area as its Area.
                    var fillRange = node.Clone();
                    fillRange.Tuples = null;
                    fillRange.Owner = FormulaNodeKind.Const;
                    fillRange.PageSetup = null;
                    fillRange.Template = null;
                    fillRange.Shapes = null;

                    fillRange.Area = fillRange.Viewport;
                    fillRange.Header = FillMode.FillRange;
                    CellRange4 range = node.Viewport;
                    if (range.IsEmpty)
                    {
                        range = node.Bounds;
                    }
                    for (int i = range.Row; i < range.Row + range.RowCount; i++)
                    {
                        for (int j = range.Column; j < range.Column + range.ColumnCount; j++)
                        {
                            // Every top-left cell of the source area other than the node's own
                            // start cell that has a value, merge or style becomes a static child
                            // of the fill range, titled with its cell key plus FillRange.
                            if (i != node.StartRow || j != node.StartColumn)
                            {
                                var merged = sheet.FindMerge(i, j);
                                if (merged != null)
                                {
                                    if (merged.Value.Row != i || merged.Value.Column != j)
                                    {
                                        continue;
                                    }
                                }
                                object value = null;
                                bool hasFormula = sheet.IsCellHighlighted(i, j);
                                bool isFormula = false;

                                if (hasFormula)
                                {
                                    value = "=" + sheet.GetDisplayText(i, j, true, true, true);
                                    isFormula = true;
                                }
                                else
                                {
                                    value = sheet.GetDisplayText(i, j, true, true, false);
                                    if (value == null)
                                    {
                                        value = (sheet as Worksheet3).GetValue(i, j, false, false);
                                    }
                                    else
                                    {
                                        value = "=" + (string)value;
                                        isFormula = true;
                                    }
                                }

                                int styleIndex = sheet.GetIndex(i, j);
                                if (value != null || merged != null || styleIndex != 0)
                                {
                                    ReportNode cell = new ReportNode();
                                    cell.StartRow = i;
                                    cell.StartColumn = j;
                                    if (merged != null)
                                    {
                                        cell.RowSpan = merged.Value.RowCount;
                                        cell.ColumnSpan = merged.Value.ColumnCount;
                                    }
                                    cell.Source = value;
                                    cell.Order = styleIndex;
                                    cell.Parent = fillRange;
                                    string key = this.GetCellKey(sheet.Name, i, j);
                                    cell.Title = key + "FillRange";
                                    cell.IsCollapsed = isFormula;
                                    cell.IsFrozen = hasFormula;
                                    ReportNode existing = null;
                                    // A node already at that cell that is neither this node nor
                                    // inside its subtree is queued for removal, since the fill
                                    // range replaces it; a cell belonging to this node's own
                                    // subtree keeps its node and the copy loses its Source.
                                    if (nodes.TryGetValue(key, out existing))
                                    {
                                        if (existing != null)
                                        {
                                            cell.IsRepeated = existing.IsRepeated;
                                        }
                                        if (existing != node && !IsDescendantOf(node, existing))
                                        {
                                            removed.Add(existing);
                                        }
                                        else
                                        {
                                            cell.Source = null;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    fillRange.ComputeBounds();
                    // The overwrite clone takes over the node's children: links that pointed to
                    // the node now point to it, and its Orientation is spread as Direction over
                    // its subtree. The node becomes a Container holding the fill range and the
                    // overwrite, with its expression data cleared.
                    var overwrite = node.Clone();
                    overwrite.Header = FillMode.Overwrite;
                    var list = new List<ReportNode>();
                    list.AddRange(node.Children);
                    foreach (ReportNode child in list)
                    {
                        if (child.Parent == node)
                        {
                            child.Parent = overwrite;
                        }
                        if (child.NextSibling == node)
                        {
                            child.NextSibling = overwrite;
                        }
                    }
                    this.SetDirection(overwrite, overwrite.Orientation);
                    fillRange.Parent = node;
                    overwrite.Parent = node;
                    node.Header = FillMode.Container;
                    node.PageSetup = null;
                    node.Template = null;
                    node.Shapes = null;
                    node.Owner = FormulaNodeKind.Const;
                    node.Tuples = null;
                    // Dictionary entries after the split, e.g. for Sheet1!B2: the overwrite under
                    // Sheet1!B2, the container under Sheet1!B2Container and the fill range under
                    // Sheet1!B2FillRange.
                    nodes[overwrite.Title] = overwrite;
                    node.Title += "Container";
                    nodes[node.Title] = node;
                    fillRange.Title += "FillRange";
                    nodes[fillRange.Title] = fillRange;
                    return;
                }
            }
            else
            {
                foreach (ReportNode child in node.Children)
                {
                    this.ExtractFillRange(child, nodes, sheet, removed);
                }
            }
        }

        /// <summary>
        /// Sets Direction on the node and every descendant.
        /// </summary>
        private void SetDirection(ReportNode node, PasteMode direction)
        {
            node.Direction = direction;
            foreach (ReportNode child in node.Children)
            {
                this.SetDirection(child, direction);
            }
        }

        /// <summary>
        /// Groups siblings that expand the same way on the same line: a child with Flags set and no
        /// ChildList collects later siblings with the same Flags on the same start row (V) or start
        /// column (H), and all share one list headed by the first. Example: children B2 (V), D2 (V)
        /// and B5 (V) give [B2, D2] and leave B5 without a list. Recurses into every child.
        /// </summary>
        private void GroupSiblings(ReportNode node)
        {
            if (node.Children == null)
            {
                return;
            }
            for (int i = 0; i < node.Children.Count - 1; i++)
            {
                ReportNode current = node.Children[i];
                if (current.Flags != Direction2.None && current.ChildList == null)
                {
                    var list = new List<ReportNode>();
                    for (int j = i + 1; j < node.Children.Count; j++)
                    {
                        ReportNode other = node.Children[j];
                        if (other.Flags == current.Flags && ((current.Flags == Direction2.V && current.StartRow == other.StartRow) || (current.Flags == Direction2.H && current.StartColumn == other.StartColumn)))
                        {
                            list.Add(other);
                        }
                    }
                    if (list.Count > 0)
                    {
                        list.Insert(0, current);
                        foreach (ReportNode item in list)
                        {
                            item.ChildList = list;
                        }
                    }
                }
            }
            foreach (ReportNode child in node.Children)
            {
                this.GroupSiblings(child);
            }
        }

        /// <summary>
        /// Merges the page's top-level children into blocks of overlapping bounds. Any two
        /// intersecting blocks are joined into the lower index with widened bounds, and sweeps
        /// repeat until one joins nothing, because a widened block can reach others. Each block
        /// then gets a new node at its top-left, titled report: plus its bounds, under the page.
        /// Example: A1:B2, B2:C3 and E1 give blocks A1:C3 and E1.
        /// </summary>
        private void MergeReportBlocks(PageNode page, System.Threading.CancellationToken cancellationToken)
        {
            // Zero or one child needs no merging.
            if (page.Children.Count <= 1)
            {
                return;
            }
            var blocks = new List<List<ReportNode>>();
            var blockBounds = new List<CellRange4>();
            foreach (ReportNode child in page.Children)
            {
                var block = new List<ReportNode>();
                block.Add(child);
                blocks.Add(block);
                blockBounds.Add(child.Bounds);
            }
            bool merged = true;
            while (merged)
            {
                merged = false;
                for (int i = blocks.Count - 1; i >= 1; i--)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    for (int j = i - 1; j >= 0; j--)
                    {
                        if (blockBounds[i].Intersects(blockBounds[j]))
                        {
                            blocks[j].AddRange(blocks[i]);
                            CellRange4 bounds = blockBounds[j];
                            bounds.ExpandToInclude(blockBounds[i]);
                            blockBounds[j] = bounds;
                            blocks.RemoveAt(i);
                            blockBounds.RemoveAt(i);
                            merged = true;
                            break;
                        }
                    }
                }
            }

            for (int k = 0; k < blocks.Count; k++)
            {
                List<ReportNode> block = blocks[k];
                ReportNode blockNode = new ReportNode();
                blockNode.StartRow = blockBounds[k].Row;
                blockNode.StartColumn = blockBounds[k].Column;
                foreach (ReportNode node in block)
                {
                    // Children lose their top parent so the block node is their only link.
                    node.Parent = blockNode;
                    node.NextSibling = null;
                }
                blockNode.Parent = page;
                blockNode.Title = "report:" + blockBounds[k].ToString();
                blockNode.HasContent = true;
            }
            page.IsSummary = true;
        }

        /// <summary>
        /// For each expanding cell, lists in Groups the other cells whose span covers its row range
        /// (V) or column range (H): its ancestors always, other cells only when they do not expand
        /// the same way and are not inside the cell's subtree.
        /// </summary>
        private void CollectGroups(Dictionary<string, ReportNode> nodes)
        {
            foreach (ReportNode node in nodes.Values)
            {
                if (node.Flags == Direction2.V)
                {
                    foreach (ReportNode other in nodes.Values)
                    {
                        // Example: for a V cell whose bounds cover rows 3 to 5 (EndRow 6), a cell
                        // starting at row 2 with RowSpan 5 qualifies, since 2 <= 3 and 7 >= 6.
                        if (other != node && other.StartRow <= node.Bounds.Row && other.StartRow + other.RowSpan >= node.Bounds.EndRow)
                        {
                            if (this.ContainsNode(node, other))
                            {
                                node.Groups.Add(other);
                            }
                            else if (other.Flags != Direction2.V && !this.ContainsNode(other, node))
                            {
                                node.Groups.Add(other);
                            }
                        }
                    }
                }
                else if (node.Flags == Direction2.H)
                {
                    foreach (ReportNode other in nodes.Values)
                    {
                        if (other != node && other.StartColumn <= node.Bounds.Column && other.StartColumn + other.ColumnSpan >= node.Bounds.EndColumn)
                        {
                            if (this.ContainsNode(node, other))
                            {
                                node.Groups.Add(other);
                            }
                            else if (other.Flags != Direction2.H && !this.ContainsNode(other, node))
                            {
                                node.Groups.Add(other);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sorts each node into a list on its Anchor by position: entirely above goes to
        /// RowLists.RowCells, below to ColumnCells, left to MergedCells, right to HiddenCells.
        /// Tests run in that order, so a node above and to the left counts as above; overlapping
        /// nodes and ancestor or descendant relations are skipped. The page break finders read
        /// these lists to repeat or append rows and columns.
        /// </summary>
        private void AttachToAnchors(Dictionary<string, ReportNode> nodes)
        {
            foreach (ReportNode node in nodes.Values)
            {
                if (node.Anchor != null)
                {
                    if (!this.ContainsNode(node, node.Anchor) && !this.ContainsNode(node.Anchor, node))
                    {
                        CellRange4 bounds = node.Bounds;
                        CellRange4 anchorBounds = node.Anchor.Bounds;
                        if (bounds.EndRow <= anchorBounds.FirstRow)
                        {
                            if (node.Anchor.RowLists == null)
                            {
                                node.Anchor.RowLists = new ColumnBuckets();
                            }
                            if (node.Anchor.RowLists.RowCells == null)
                            {
                                node.Anchor.RowLists.RowCells = new List<ReportNode>();
                            }
                            node.Anchor.RowLists.RowCells.Add(node);
                        }
                        else if (bounds.FirstRow >= anchorBounds.EndRow)
                        {
                            if (node.Anchor.RowLists == null)
                            {
                                node.Anchor.RowLists = new ColumnBuckets();
                            }
                            if (node.Anchor.RowLists.ColumnCells == null)
                            {
                                node.Anchor.RowLists.ColumnCells = new List<ReportNode>();
                            }
                            node.Anchor.RowLists.ColumnCells.Add(node);
                        }
                        else if (bounds.EndColumn <= anchorBounds.FirstColumn)
                        {
                            if (node.Anchor.RowLists == null)
                            {
                                node.Anchor.RowLists = new ColumnBuckets();
                            }
                            if (node.Anchor.RowLists.MergedCells == null)
                            {
                                node.Anchor.RowLists.MergedCells = new List<ReportNode>();
                            }
                            node.Anchor.RowLists.MergedCells.Add(node);
                        }
                        else if (bounds.FirstColumn >= anchorBounds.EndColumn)
                        {
                            if (node.Anchor.RowLists == null)
                            {
                                node.Anchor.RowLists = new ColumnBuckets();
                            }
                            if (node.Anchor.RowLists.HiddenCells == null)
                            {
                                node.Anchor.RowLists.HiddenCells = new List<ReportNode>();
                            }
                            node.Anchor.RowLists.HiddenCells.Add(node);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sorts each node into a list on its Root by start position: for V, above goes to
        /// ColumnLists.RowSpans and below to ColumnSpans; for H, left goes to MergedSpans and right
        /// to HiddenSpans; other Flags are sorted both ways. A node on the root's own row or column
        /// is not recorded for that axis. GetVerticalPages reads ColumnSpans.
        /// </summary>
        private void AttachToRoots(Dictionary<string, ReportNode> nodes)
        {
            foreach (ReportNode node in nodes.Values)
            {
                if (node.Root != null)
                {
                    if (node.Flags == Direction2.V)
                    {
                        if (node.StartRow < node.Root.StartRow)
                        {
                            if (node.Root.ColumnLists == null)
                            {
                                node.Root.ColumnLists = new RowBuckets();
                            }
                            if (node.Root.ColumnLists.RowSpans == null)
                            {
                                node.Root.ColumnLists.RowSpans = new List<ReportNode>();
                            }
                            node.Root.ColumnLists.RowSpans.Add(node);
                        }
                        else if (node.StartRow > node.Root.StartRow)
                        {
                            if (node.Root.ColumnLists == null)
                            {
                                node.Root.ColumnLists = new RowBuckets();
                            }
                            if (node.Root.ColumnLists.ColumnSpans == null)
                            {
                                node.Root.ColumnLists.ColumnSpans = new List<ReportNode>();
                            }
                            node.Root.ColumnLists.ColumnSpans.Add(node);
                        }
                    }
                    else if (node.Flags == Direction2.H)
                    {
                        if (node.StartColumn < node.Root.StartColumn)
                        {
                            if (node.Root.ColumnLists == null)
                            {
                                node.Root.ColumnLists = new RowBuckets();
                            }
                            if (node.Root.ColumnLists.MergedSpans == null)
                            {
                                node.Root.ColumnLists.MergedSpans = new List<ReportNode>();
                            }
                            node.Root.ColumnLists.MergedSpans.Add(node);
                        }
                        else if (node.StartColumn > node.Root.StartColumn)
                        {
                            if (node.Root.ColumnLists == null)
                            {
                                node.Root.ColumnLists = new RowBuckets();
                            }
                            if (node.Root.ColumnLists.HiddenSpans == null)
                            {
                                node.Root.ColumnLists.HiddenSpans = new List<ReportNode>();
                            }
                            node.Root.ColumnLists.HiddenSpans.Add(node);
                        }
                    }
                    else
                    {
                        if (node.StartRow < node.Root.StartRow)
                        {
                            if (node.Root.ColumnLists == null)
                            {
                                node.Root.ColumnLists = new RowBuckets();
                            }
                            if (node.Root.ColumnLists.RowSpans == null)
                            {
                                node.Root.ColumnLists.RowSpans = new List<ReportNode>();
                            }
                            node.Root.ColumnLists.RowSpans.Add(node);
                        }
                        else if (node.StartRow > node.Root.StartRow)
                        {
                            if (node.Root.ColumnLists == null)
                            {
                                node.Root.ColumnLists = new RowBuckets();
                            }
                            if (node.Root.ColumnLists.ColumnSpans == null)
                            {
                                node.Root.ColumnLists.ColumnSpans = new List<ReportNode>();
                            }
                            node.Root.ColumnLists.ColumnSpans.Add(node);
                        }
                        if (node.StartColumn < node.Root.StartColumn)
                        {
                            if (node.Root.ColumnLists == null)
                            {
                                node.Root.ColumnLists = new RowBuckets();
                            }
                            if (node.Root.ColumnLists.MergedSpans == null)
                            {
                                node.Root.ColumnLists.MergedSpans = new List<ReportNode>();
                            }
                            node.Root.ColumnLists.MergedSpans.Add(node);
                        }
                        else if (node.StartColumn > node.Root.StartColumn)
                        {
                            if (node.Root.ColumnLists == null)
                            {
                                node.Root.ColumnLists = new RowBuckets();
                            }
                            if (node.Root.ColumnLists.HiddenSpans == null)
                            {
                                node.Root.ColumnLists.HiddenSpans = new List<ReportNode>();
                            }
                            node.Root.ColumnLists.HiddenSpans.Add(node);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Breadth-first search from root for target; also true when target is root itself.
        /// </summary>
        private bool ContainsNode(ReportNode target, ReportNode root)
        {
            var queue = new Queue<ReportNode>();
            queue.Enqueue(root);
            while (queue.Count > 0)
            {
                ReportNode node = queue.Dequeue();
                if (node == target)
                {
                    return true;
                }
                foreach (ReportNode child in node.Children)
                {
                    queue.Enqueue(child);
                }
            }
            return false;
        }

        /// <summary>
        /// When a node has both links and one parent lies inside the other's subtree, the outer one
        /// is dropped so only the nearer parent stays. Example: if NextSibling is a descendant of
        /// Parent, Parent is cleared.
        /// </summary>
        private static void RemoveRedundantParents(ReportNode node)
        {
            if (node.Parent == null || node.NextSibling == null)
            {
                return;
            }
            if (IsDescendantOf(node.Parent, node.NextSibling))
            {
                node.Parent = null;
                return;
            }
            if (IsDescendantOf(node.NextSibling, node.Parent))
            {
                node.NextSibling = null;
            }
        }

        /// <summary>
        /// True when node is a strict descendant of ancestor, found by recursing through Children;
        /// ancestor itself does not count.
        /// </summary>
        public static bool IsDescendantOf(ReportNode ancestor, ReportNode node)
        {
            if (ancestor.Children == null)
            {
                return false;
            }
            foreach (var child in ancestor.Children)
            {
                if (child == node || IsDescendantOf(child, node))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Resolves each explicit parent pair into Parent (the V side) and NextSibling (the H
        /// side). Identical results collapse to one; a lone top parent moves to the left slot; two
        /// parents with the same non-None Flags throw; otherwise they swap when the left is H or
        /// the top is V; a lone H parent moves to the top slot. Example: left resolves to an H cell
        /// and top to a V cell, so Parent gets the V cell.
        /// </summary>
        private void ResolveExplicitParents(Dictionary<string, ReportNode> nodes, Dictionary<ReportNode, PairItem> explicitParents, Worksheet4 sheet)
        {
            // Data-field cells, whose expression is an array path, are the candidates for
            // name-based parents in FindParent.
            var dataFields = nodes == null ? new List<ReportNode>() : (from dataField in nodes.Values
                                                                       where dataField.Owner == FormulaNodeKind.DataField
                                                                       select dataField).ToList();
            foreach (var keyValuePair in explicitParents)
            {
                ReportNode key = keyValuePair.Key;
                PairItem value = keyValuePair.Value;
                ReportNode leftParent = null;
                ReportNode topParent = null;
                if (value.First != null)
                {
                    leftParent = this.FindParent(key, value.First, nodes, sheet, dataFields);
                }
                if (value.Second != null)
                {
                    topParent = this.FindParent(key, value.Second, nodes, sheet, dataFields);
                }
                // A pair where neither part resolves leaves the links unset, but the node still
                // counts as explicit, so the later passes skip it.
                if (leftParent != null || topParent != null)
                {
                    if (leftParent == topParent)
                    {
                        topParent = null;
                    }
                    if (leftParent == null)
                    {
                        leftParent = topParent;
                        topParent = null;
                    }
                    if (leftParent != null && topParent != null)
                    {
                        if (leftParent.Flags == topParent.Flags && leftParent.Flags != Direction2.None)
                        {
                            throw new InvalidOperationException("The left parent's expansionType should be diffrent with the top parent's!");
                        }
                        if (leftParent.Flags == Direction2.H || topParent.Flags == Direction2.V)
                        {
                            ReportNode swap = leftParent;
                            leftParent = topParent;
                            topParent = swap;
                        }
                    }
                    else if (leftParent.Flags == Direction2.H)
                    {
                        topParent = leftParent;
                        leftParent = null;
                    }
                    key.Parent = leftParent;
                    key.NextSibling = topParent;
                }
            }
        }

        /// <summary>
        /// For non-explicit content cells holding an expression or a sparkline, takes the cell to
        /// the left as Parent when it expands V and the cell above as NextSibling when it expands
        /// H, resolving merged neighbours to their top-left. Example: an expression in C5 gets B5
        /// as Parent if B5 expands vertically. Links already set are kept.
        /// </summary>
        private void ResolveAdjacentParents(Dictionary<string, ReportNode> nodes, Worksheet4 sheet, Dictionary<ReportNode, PairItem> explicitParents)
        {
            foreach (ReportNode node in nodes.Values)
            {
                if (!explicitParents.ContainsKey(node) && (node.Source != null || node.Shapes != null || node.IsPrinted || node.IsVisible || node.IsVisible))
                {
                    if (node.IsRepeated || node.IsPrinted)
                    {
                        if (node.Parent == null && node.StartColumn > 0)
                        {
                            int row = node.StartRow;
                            int column = node.StartColumn - 1;
                            var merged = sheet.FindMerge(row, column);
                            if (merged != null)
                            {
                                row = merged.Value.Row;
                                column = merged.Value.Column;
                            }
                            string key = this.GetCellKey(sheet.Name, row, column);
                            ReportNode left = null;
                            if (nodes.TryGetValue(key, out left) && left.Flags == Direction2.V)
                            {
                                node.Parent = left;
                            }
                        }
                        if (node.NextSibling == null && node.StartRow > 0)
                        {
                            int row = node.StartRow - 1;
                            int column = node.StartColumn;
                            var merged = sheet.FindMerge(row, column);
                            if (merged != null)
                            {
                                row = merged.Value.Row;
                                column = merged.Value.Column;
                            }
                            string key2 = this.GetCellKey(sheet.Name, row, column);
                            ReportNode top = null;
                            if (nodes.TryGetValue(key2, out top) && top.Flags == Direction2.H)
                            {
                                node.NextSibling = top;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Area cells, those with a target range, first drop any own link whose parent lies inside
        /// their area, then are indexed by direction: H cells as top parents, the rest as left
        /// parents. Non-explicit cells with a missing link then take the area node that the
        /// matching RangeTree's GetCell returns.
        /// </summary>
        private void ResolveAreaParents(Dictionary<string, ReportNode> nodes, Worksheet4 sheet, Dictionary<ReportNode, PairItem> explicitParents)
        {
            var leftParents = new RangeTree();
            var topParents = new RangeTree();
            var list = new List<ReportNode>();
            list.AddRange(nodes.Values);
            foreach (ReportNode node in list)
            {
                if (!node.Area.IsEmpty)
                {
                    if (node.Parent != null && node.Area.ContainsCell(node.Parent.StartColumn, node.Parent.StartRow))
                    {
                        node.Parent = null;
                    }
                    if (node.NextSibling != null && node.Area.ContainsCell(node.NextSibling.StartColumn, node.NextSibling.StartRow))
                    {
                        node.NextSibling = null;
                    }
                    if (node.Flags == Direction2.H)
                    {
                        topParents.Insert(node);
                    }
                    else
                    {
                        leftParents.Insert(node);
                    }
                }
            }
            foreach (ReportNode node in nodes.Values)
            {
                if (!explicitParents.ContainsKey(node))
                {
                    if (node.Parent == null)
                    {
                        node.Parent = leftParents.GetCell(node);
                    }
                    if (node.NextSibling == null)
                    {
                        node.NextSibling = topParents.GetCell(node);
                    }
                }
            }
        }

        /// <summary>
        /// In template mode removes IndexItems, walking backwards so RemoveAt does not skip
        /// entries; ParseCell therefore never marks a page detail cell in template mode.
        /// </summary>
        private static void RemoveIndexItems(ItemDescriptor descriptor, bool templateMode)
        {
            if (templateMode && descriptor != null && descriptor.Items != null)
            {
                for (int i = descriptor.Items.Count - 1; i >= 0; i--)
                {
                    if (descriptor.Items[i] is IndexItem)
                    {
                        descriptor.Items.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Parses a string cell as a template expression and copies what it finds onto the node.
        /// Non-strings stay static, and a string that does not parse becomes its Key. A parsed cell
        /// is marked repeated and gets its expression, nodes for its cell references, an index of
        /// its formula's references, and one property per command item; items apply in order, so a
        /// later one overrides an earlier one.
        /// </summary>
        private void ParseCell(ReportNode node, Dictionary<string, ReportNode> nodes, Dictionary<ReportNode, PairItem> explicitParents, ReportNode page, Worksheet4 sheet, Dictionary<Worksheet4, Dictionary<string, ReportNode>> sheetNodes, bool templateMode)
        {
            // Reset before parsing, so only a successful parse leaves it true.
            node.IsRepeated = false;
            if (!(node.Source is string))
            {
                return;
            }
            var formulaOptions = new FormulaOptions2(sheet.Workbook.CalculationEngine.Workbook3, node.StartRow, node.StartColumn, FormulaContext3.General, false, false, false, false, null);
            var parser = new TemplateExpressionParser();
            var descriptor = parser.ParseTemplate(node.Source as string, formulaOptions);
            if (descriptor == null)
            {
                node.Key = node.Source as string;
                return;
            }
            RemoveIndexItems(descriptor, templateMode);
            // Expression cells are marked as having a minimum and maximum size when layout was
            // recorded.
            if (node.Style != null)
            {
                node.Style.HasMinimum = true;
                node.Style.HasMaximum = true;
            }
            node.IsRepeated = true;


            node.Key = descriptor.Name;
            node.Code = descriptor.Label;
            if (descriptor.Layout != null)
            {
                // HasPageFunction marks the node and makes the page dirty as well.
                node.IsDirty = descriptor.Layout.HasPageFunction;
                page.IsDirty |= descriptor.Layout.HasPageFunction;
                node.PageSetup = descriptor.Layout;
                // An array path makes the cell a data field expanding V by default; a FillItem
                // later in the loop can change Flags.
                if (node.PageSetup is ArrayExpr)
                {
                    node.Owner = FormulaNodeKind.DataField;
                    node.Flags = Direction2.V;
                }
                else if (node.PageSetup is OperatorExpression)
                {
                    var operatorExpression = node.PageSetup as OperatorExpression;

                    if (operatorExpression.IsBinary)
                    {
                        node.Owner = FormulaNodeKind.Expression;
                    }
                    else
                    {
                        node.Owner = FormulaNodeKind.Function;
                    }
                }
                // Walks the expression tree breadth first and creates a node for every referenced
                // cell, so those cells exist for later linking.
                var queue = new Queue<Expr>();
                queue.Enqueue(descriptor.Layout);
                while (queue.Count > 0)
                {
                    var expr = queue.Dequeue();
                    if (expr is CellRefExpr)
                    {
                        var cellRef = (expr as CellRefExpr);
                        GetOrCreateNode(sheet, cellRef.Row, cellRef.Column, nodes);
                    }
                    foreach (Expr child in expr.Children)
                    {
                        queue.Enqueue(child);
                    }
                }
            }
            // The formula index maps each reference's text to the nodes it touches. IsValid is
            // cleared for any multi-cell reference and for any function that is not an operator.
            // Relative parts are offsets from this cell.
            if (descriptor.Database != null)
            {
                node.Index = new ReportIndex();
                node.Index.Workbook = descriptor.Database;
                foreach (CellRangeToken token in node.Index.Workbook.GetNodes<CellRangeToken>())
                {
                    if (token.Reference.RowCount > 1 || token.Reference.ColumnCount > 1 || token.Reference.IsRange)
                    {
                        node.Index.IsValid = false;
                    }
                    int row = token.Reference.Row;
                    int column = token.Reference.Column;
                    int rowCount = token.Reference.RowCount;
                    int columnCount = token.Reference.ColumnCount;

                    if (token.Reference.IsRowRelative)
                    {
                        row += node.StartRow;
                    }
                    if (token.Reference.IsColumnRelative)
                    {
                        column += node.StartColumn;
                    }
                    string text = token.Reference.ToString();
                    if (!node.Index.Lookup.ContainsKey(text))
                    {
                        Worksheet4 targetSheet;
                        Dictionary<string, ReportNode> targetNodes;
                        // A reference to another sheet uses that sheet's node map, creating it in
                        // sheetNodes if needed, which later keeps that sheet active; an unknown
                        // sheet name is skipped.
                        if (token.Reference.SheetName != null && token.Reference.SheetName != sheet.Name)
                        {
                            targetSheet = sheet.Workbook.Worksheets[token.Reference.SheetName];
                            if (targetSheet == null)
                            {
                                continue;
                            }
                            if (!sheetNodes.TryGetValue(targetSheet, out targetNodes))
                            {
                                targetNodes = new Dictionary<string, ReportNode>();
                                sheetNodes[targetSheet] = targetNodes;
                            }
                        }
                        else
                        {
                            targetSheet = sheet;
                            targetNodes = nodes;
                        }
                        var list = new List<ReportNode>();
                        // Unless both the row and column flags are set, only corners are created,
                        // within the 1048576-row and 16384-column worksheet limits: a 10 by 3
                        // reference at (r, c) yields (r, c), (r + 9, c), (r, c + 2) and (r + 9, c
                        // + 2). With both flags every cell of the rectangle gets a node.
                        if ((token.Reference.Flags & ReferenceFlags.Row) != ReferenceFlags.Row || (token.Reference.Flags & ReferenceFlags.Column) != ReferenceFlags.Column)
                        {
                            list.Add(this.GetOrCreateNode(targetSheet, row, column, targetNodes));
                            if (rowCount > 1 && row + rowCount < 1048576)
                            {
                                list.Add(this.GetOrCreateNode(targetSheet, row + rowCount - 1, column, targetNodes));
                                if (columnCount > 1 && column + columnCount < 16384)
                                {
                                    list.Add(this.GetOrCreateNode(targetSheet, row, column + columnCount - 1, targetNodes));
                                    list.Add(this.GetOrCreateNode(targetSheet, row + rowCount - 1, column + columnCount - 1, targetNodes));
                                }
                            }
                            else if (columnCount > 1 && column + columnCount < 16384)
                            {
                                list.Add(this.GetOrCreateNode(targetSheet, row, column + columnCount - 1, targetNodes));
                            }
                        }
                        else
                        {
                            for (int i = 0; i < rowCount; i++)
                            {
                                for (int j = 0; j < columnCount; j++)
                                {
                                    list.Add(this.GetOrCreateNode(targetSheet, row + i, column + j, targetNodes));
                                }
                            }
                        }
                        node.Index.Lookup.Add(text, list);
                    }
                }

                foreach (FunctionToken function in node.Index.Workbook.GetNodes<FunctionToken>())
                {
                    if (!function.IsOperator)
                    {
                        node.Index.IsValid = false;
                    }
                }

                // Table references without a table name take the cell's Description.
                foreach (TableReferenceToken tableReference in node.Index.Workbook.GetNodes<TableReferenceToken>())
                {
                    if (string.IsNullOrEmpty(tableReference.TableName))
                    {
                        tableReference.TableName = node.Description;
                    }
                }
            }
            if (descriptor.Items != null)
            {
                bool locked = false;
                foreach (Command command in descriptor.Items)
                {
                    // A second PairItem on the same cell makes Add throw.
                    if (command is PairItem)
                    {
                        var pair = command as PairItem;
                        explicitParents.Add(node, pair);
                    }
                    else if (command is TargetItem)
                    {
                        var target = command as TargetItem;
                        // Area is the target range; its corner cells get nodes after the loop.
                        node.Area = new CellRange4(target.Target.Row, target.Target.Column, target.Target.RowCount, target.Target.ColumnCount);
                    }
                    else if (command is FillItem)
                    {
                        var fill = command as FillItem;
                        node.Flags = fill.Kind;
                    }
                    else if (command is AlignmentItem)
                    {
                        var alignment = command as AlignmentItem;
                        node.Alignment = alignment.Alignment;
                    }
                    else if (command is ItemListValue)
                    {
                        var listValue = command as ItemListValue;
                        if (listValue.Bindings != null)
                        {
                            node.Tuples = new List<ValueTuple<List<ReportNode>, SortOrder3, object[]>>();
                            foreach (ValueTuple<CellReference, SortOrder3, object[]> valueTuple in listValue.Bindings)
                            {
                                var list = new List<ReportNode>();
                                ReportNode keyNode = GetOrCreateNode(sheet, valueTuple.Item1.Row, valueTuple.Item1.Column, nodes);
                                if (keyNode != node)
                                {
                                    list.Add(keyNode);
                                }
                                node.Tuples.Add(new ValueTuple<List<ReportNode>, SortOrder3, object[]>(list, valueTuple.Item2, valueTuple.Item3));
                            }
                        }
                        else
                        {
                            node.Mode = listValue.Scope;
                        }
                    }
                    else if (command is OrientationItem)
                    {
                        var orientation = command as OrientationItem;
                        node.Orientation = orientation.Orientation;
                    }
                    else if (command is SourceItem)
                    {
                        var source = command as SourceItem;
                        int row = source.Source.Row;
                        int column = source.Source.Column;
                        int rowCount = source.Source.RowCount;
                        int columnCount = source.Source.ColumnCount;
                        // Viewport is the fill source range that ExtractFillRange later copies and
                        // CollectCells uses to grow the scanned area.
                        node.Viewport = new CellRange4(row, column, rowCount, columnCount);
                    }
                    else if (command is ValueItem)
                    {
                        var valueItem = command as ValueItem;
                        node.Target = valueItem.Value;
                    }
                    else if (command is IndexItem)
                    {
                        // An IndexItem makes the cell the sheet's page detail cell; Level -1 marks
                        // the wrap list that FindWrapList looks for.
                        var indexItem = command as IndexItem;
                        node.Level = indexItem.Index;
                        node.NodeKind = NodeKind.PageDetail;
                    }
                    else if (command is PositionItem)
                    {
                        var position = command as PositionItem;
                        node.Position = position.Position;
                    }
                    else if (command is DimensionItem)
                    {
                        var dimension = command as DimensionItem;
                        node.Dimension = dimension.Dimension;
                    }
                    else if (command is OwnerItem)
                    {
                        var ownerItem = command as OwnerItem;
                        CellReference owner = ownerItem.Owner;
                        // Anchor and Root point to nodes created on demand, which AttachToAnchors
                        // and AttachToRoots later sort into lists.
                        node.Anchor = this.GetOrCreateNode(sheet, owner.Row, owner.Column, nodes);
                    }
                    else if (command is EnabledItem)
                    {
                        var enabled = command as EnabledItem;
                        node.IsMerged = enabled.IsEnabled;
                    }
                    else if (command is SizeModeItem)
                    {
                        var sizeMode = command as SizeModeItem;
                        node.SizeMode = sizeMode.Mode;
                    }
                    else if (command is ParentItem)
                    {
                        var parentItem = command as ParentItem;
                        CellReference parent = parentItem.Parent;
                        node.Root = this.GetOrCreateNode(sheet, parent.Row, parent.Column, nodes);
                    }
                    else if (command is LockedItem)
                    {
                        var lockedItem = command as LockedItem;
                        // Only a true LockedItem keeps Scale; Width, Height and Selected items
                        // create Scale as well, but it is dropped after the loop unless locked.
                        if (lockedItem.IsLocked)
                        {
                            locked = true;
                            if (node.Scale == null)
                            {
                                node.Scale = new ScaleFactors();
                            }
                        }
                    }
                    else if (command is WidthItem)
                    {
                        var width = command as WidthItem;
                        if (node.Scale == null)
                        {
                            node.Scale = new ScaleFactors();
                        }
                        node.Scale.Width = width.Width;
                    }
                    else if (command is HeightItem)
                    {
                        var height = command as HeightItem;
                        if (node.Scale == null)
                        {
                            node.Scale = new ScaleFactors();
                        }
                        node.Scale.Height = height.Height;
                    }
                    else if (command is SelectedItem)
                    {
                        var selected = command as SelectedItem;
                        if (node.Scale == null)
                        {
                            node.Scale = new ScaleFactors();
                        }
                        node.Scale.IsFixed = selected.IsSelected;
                    }
                    else if (command is EmptyItem)
                    {
                        node.IsSelected = true;
                    }
                    else if (command is TextItem)
                    {
                        var textItem = command as TextItem;
                        if (templateMode)
                        {
                            // Form fields are parsed only in template mode.
                            node.Format = formFieldParser.ParseFormField(textItem.Text);
                        }
                    }
                    else if (command is RangePairItem)
                    {
                        var rangePair = command as RangePairItem;
                        node.RowSizes = rangePair.Start;
                        node.ColumnSizes = rangePair.End;
                    }
                }
                // Both corners of a target area get nodes, the far one from the exclusive ends
                // minus one.
                if (!node.Area.IsEmpty)
                {
                    GetOrCreateNode(sheet, node.Area.Row, node.Area.Column, nodes);
                    GetOrCreateNode(sheet, node.Area.EndRow - 1, node.Area.EndColumn - 1, nodes);
                }

                // A page detail cell with Level -1 must use Insert orientation.
                if (node.Level == -1 && node.Orientation != PasteMode.Insert)
                {
                    throw new InvalidOperationException("When the value of \"CountPerPage\" is \"*\", the FillModel can only be \"Insert\"!");
                }
                if (!locked)
                {
                    node.Scale = null;
                }
            }
        }

        /// <summary>
        /// Returns the node for a cell, resolving a merged cell to its top-left, and creates it
        /// with its style index and layout when missing. The dictionary passed in decides which
        /// sheet's map is used.
        /// </summary>
        private ReportNode GetOrCreateNode(Worksheet4 sheet, int row, int column, Dictionary<string, ReportNode> nodes)
        {
            var merged = sheet.FindMerge(row, column);

            if (merged != null)
            {
                row = merged.Value.Row;
                column = merged.Value.Column;
            }
            string key = this.GetCellKey(sheet.Name, row, column);
            ReportNode node = null;
            if (!nodes.TryGetValue(key, out node))
            {
                node = new ReportNode();
                node.StartRow = row;
                node.StartColumn = column;
                node.Order = sheet.GetIndex(row, column);
                node.Title = key;
                this.ApplyLayout(node, sheet);
                nodes.Add(key, node);
            }

            return node;
        }

        /// <summary>
        /// Key format: sheet name, an exclamation mark, the column name and the 1-based row, so row
        /// index 4 on Sheet1 gives a key ending in 5.
        /// </summary>
        private string GetCellKey(string sheetName, int row, int column)
        {
            return sheetName + "!" + CellAddressing.ToColumnName(column) + (row + 1).ToString();
        }

        /// <summary>
        /// A cell reference resolves directly to that cell's node. A text picks the data field
        /// nearest by row plus column distance whose array Path equals the text, or whose Names
        /// joined with dots do, ignoring case. Example: matches at distances 3 and 5 give the one
        /// at 3; equal distances keep the first found. Any other value gives null.
        /// </summary>
        private ReportNode FindParent(ReportNode node, object parent, Dictionary<string, ReportNode> nodes, Worksheet4 sheet, List<ReportNode> dataFields)
        {
            if (parent is CellReference)
            {
                CellReference reference = (CellReference)parent;
                return GetOrCreateNode(sheet, reference.Row, reference.Column, nodes);
            }

            string text = parent as string;
            if (text != null)
            {
                ReportNode found = null;
                int distance = int.MaxValue;
                foreach (ReportNode candidate in dataFields)
                {
                    string text2 = (candidate.PageSetup as ArrayExpr).Path;
                    if (string.Equals(text, text2, StringComparison.InvariantCultureIgnoreCase) &&
                        (found == null || Math.Abs(node.StartRow - candidate.StartRow) + Math.Abs(node.StartColumn - candidate.StartColumn) < distance))
                    {
                        found = candidate;
                        distance = Math.Abs(node.StartRow - candidate.StartRow) + Math.Abs(node.StartColumn - candidate.StartColumn);
                    }

                    var list = (from segment in (candidate.PageSetup as ArrayExpr).Names
                                select segment.ToUpper()).ToList();
                    string text3 = string.Join(".", list);
                    if (string.Equals(text, text3, StringComparison.InvariantCultureIgnoreCase) &&
                        (found == null || Math.Abs(node.StartRow - candidate.StartRow) + Math.Abs(node.StartColumn - candidate.StartColumn) < distance))
                    {
                        found = candidate;
                        distance = Math.Abs(node.StartRow - candidate.StartRow) + Math.Abs(node.StartColumn - candidate.StartColumn);
                    }
                }
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Shared parser for the form-field text items handled in ParseCell.
        /// </summary>
        private static readonly FormFieldParser formFieldParser = new FormFieldParser();
    }
}
