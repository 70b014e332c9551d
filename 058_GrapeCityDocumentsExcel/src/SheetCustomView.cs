/*
 * Applies a saved custom view to the workbook's worksheets, or removes it. Each worksheet keeps a
 * list of per-view option records, and a record belongs to this view when its Title equals the
 * view id, ignoring case. Show first sets the active sheet. Then, for each sheet that has a
 * matching record, it copies display options, selection and panes. Depending on the view's
 * RowColSettings and PrintSettings flags, it also copies filters, hidden runs and print setup,
 * reading some of them from defined names qualified by the view id. Delete strips the first
 * matching record from each sheet and then drops the view from the workbook.
 */
namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Holds only the workbook and the view info it was built with, so every property and action
    /// reads these two references live.
    /// </summary>
    internal class SheetCustomView : ICustomView
    {
        private IWorkbook2 workbook;
        private CustomViewInfo viewInfo;

        internal SheetCustomView(IWorkbook2 book, CustomViewInfo info)
        {
            workbook = book;
            viewInfo = info;
        }
        public string Name
        {
            get
            {
                return viewInfo.Name;
            }
        }

        public bool RowColSettings
        {
            get
            {
                return viewInfo.RowColSettings;
            }
        }

        public bool PrintSettings
        {
            get
            {
                return viewInfo.PrintSettings;
            }
        }

        /// <summary>
        /// FindSheetView stops at the first match, so only one record per sheet is removed. The
        /// view entry is removed from the workbook after all sheets have been visited.
        /// </summary>
        public void Delete()
        {

            foreach (IWorksheet2 sheet in workbook.Worksheets)
            {
                SheetViewOptions view = this.FindSheetView(viewInfo.Id, sheet.ViewOptions.Options);
                if (view != null)
                {
                    sheet.ViewOptions.Options.Remove(view);
                }
            }

            workbook.CustomViews.Remove(viewInfo);
        }

        public void Show()
        {
            // The active sheet is set before any per-sheet options are applied. When no sheet
            // matches, index 0 is used.
            int index = this.GetActiveSheetIndex();

            workbook.ActiveSheet = workbook.Worksheets[index];

            foreach (IWorksheet2 sheet in workbook.Worksheets)
            {
                SheetViewOptions view = this.FindSheetView(viewInfo.Id, sheet.ViewOptions.Options);
                if (view != null)
                {
                    this.ApplyTo(sheet, view);
                }
            }
        }

        /// <summary>
        /// Scans worksheets in order and returns the Index of the first one whose Scale equals
        /// ActiveSheetId. For example, sheets with Scale 3 and 7 and an ActiveSheetId of 7 give the
        /// second sheet's Index. No match returns 0.
        /// </summary>
        private int GetActiveSheetIndex()
        {
            foreach (IWorksheet2 sheet in workbook.Worksheets)
            {
                if (sheet.Scale == viewInfo.ActiveSheetId)
                {
                    return sheet.Index;
                }
            }
            return 0;
        }

        /// <summary>
        /// A linear, case-insensitive search, so an id of "View1" matches a Title of "VIEW1". It
        /// returns null for an empty list or when nothing matches.
        /// </summary>
        private SheetViewOptions FindSheetView(string id, System.Collections.Generic.List<SheetViewOptions> views)
        {
            foreach (SheetViewOptions view in views)
            {
                if (System.String.Equals(id, view.Title, System.StringComparison.OrdinalIgnoreCase))
                {
                    return view;
                }
            }
            return null;
        }

        /// <summary>
        /// Copies one stored record onto the sheet in fixed stages: display flags and visibility,
        /// then selection, then panes, then row/column settings and print settings, each only when
        /// the view's own flags ask for them. Stages that are skipped leave the sheet's current
        /// values in place.
        /// </summary>
        private void ApplyTo(IWorksheet2 sheet, SheetViewOptions view)
        {
            sheet.SheetView.Mode = view.ViewMode;
            sheet.SheetView.ZoomPercent = view.Zoom;
            sheet.SheetView.ShowGridlines = view.ShowFormulaBar;
            sheet.SheetView.ShowFormulas = view.ShowTabs;
            sheet.SheetView.ShowHeadings = view.ShowStatusBar;
            sheet.SheetView.ShowRuler = view.ShowTitles;
            sheet.SheetView.ShowOutline = view.ShowObjects;
            sheet.SheetView.ShowZeros = view.Selected;
            sheet.Visible = view.ViewVisibility;
            sheet.AutoFilterMode = view.ShowScrollBars;

            // Region, Index, Corner and Cells are assigned one by one from the Copy result into
            // the sheet's existing Selection object.
            SheetSelection selection = view.Selection.Copy();
            sheet.Selection.Region = selection.Region;
            sheet.Selection.Index = selection.Index;
            sheet.Selection.Corner = selection.Corner;
            sheet.Selection.Cells = selection.Cells;

            // With no stored pane, the sheet's current split is left as it is.
            if (view.Pane != null)
            {
                sheet.SplitPanes(view.Pane.RowOffset, view.Pane.ColumnOffset);
            }

            if (viewInfo.RowColSettings)
            {
                if (view.Settings != null)
                {
                    foreach (FilterColumn column in view.Settings.Cells)
                    {
                        // Each stored filter column is applied in turn over the same range; the
                        // inverted flag is passed negated. The saved Parent flag is the header
                        // switch the filter was made with (set only for a range at row 0), so the
                        // stored range comes back unchanged.
                        sheet.ApplyAutoFilterField(view.Settings.Range, column.ColumnId, column.Criteria, !column.IsInverted, view.Settings.Parent);
                    }
                }
                else
                {
                    // A view saved without a filter clears any autofilter now on the sheet.
                    sheet.ClearAutoFilter();
                }
                // custom row/col settings
                if (view.ShowColumnHeaders)
                {
                    // The hidden runs live in a defined name qualified by the view id. If the flag
                    // is set but the name is absent, the current runs stay untouched, whereas a
                    // cleared flag empties them.
                    string rowsName = NameFormatter.GetQualifiedName(viewInfo.Id, BuiltInName.Rows);
                    if (sheet.CalculationOptions.Workbook.Contains(rowsName))
                    {
                        string rowsFormula = sheet.CalculationOptions.Workbook.GetRefersTo(rowsName, false, FormulaFormat.General);
                        System.Collections.Generic.IEnumerable<CellReference> rows = sheet.CalculationOptions.EvaluateRanges(rowsFormula);
                        // The runs are cleared only after the formula has been evaluated. Each
                        // reference then passes its start row and row count, for example Row 4
                        // with RowCount 3.
                        sheet.ColumnAxis.HiddenRuns.Clear();
                        foreach (CellReference reference in rows)
                        {
                            sheet.ColumnAxis.SetHidden(reference.Row, reference.RowCount, true, false);
                        }
                    }
                }
                else
                {
                    sheet.ColumnAxis.HiddenRuns.Clear();
                }

                if (view.ShowRowHeaders)
                {
                    // Uses the same pattern with the Cols name, but takes each reference's Column
                    // and ColumnCount and applies them to ColumnAxis2.
                    string colsName = NameFormatter.GetQualifiedName(viewInfo.Id, BuiltInName.Cols);
                    if (sheet.CalculationOptions.Workbook.Contains(colsName))
                    {
                        string colsFormula = sheet.CalculationOptions.Workbook.GetRefersTo(colsName, false, FormulaFormat.General);
                        System.Collections.Generic.IEnumerable<CellReference> columns = sheet.CalculationOptions.EvaluateRanges(colsFormula);
                        sheet.ColumnAxis2.HiddenRuns.Clear();
                        foreach (CellReference reference in columns)
                        {
                            sheet.ColumnAxis2.SetHidden(reference.Column, reference.ColumnCount, true, false);
                        }
                    }
                }
                else
                {
                    sheet.ColumnAxis2.HiddenRuns.Clear();
                }
            }

            if (viewInfo.PrintSettings)
            {
                // print area/titles
                string printAreaName = NameFormatter.GetQualifiedName(viewInfo.Id, BuiltInName.PrintArea);
                // A missing print-area name keeps the sheet's current print area. Print titles
                // differ: they are set to null when their name is missing.
                if (sheet.CalculationOptions.Workbook.Contains(printAreaName))
                {
                    sheet.CalculationOptions.PrintArea = sheet.CalculationOptions.Workbook.GetRefersTo(printAreaName, false, FormulaFormat.General);
                }

                string printTitlesName = NameFormatter.GetQualifiedName(viewInfo.Id, BuiltInName.PrintTitles);
                if (sheet.CalculationOptions.Workbook.Contains(printTitlesName))
                {
                    string printTitles = sheet.CalculationOptions.Workbook.GetRefersTo(printTitlesName, false, FormulaFormat.General);
                    // The single print-titles formula is read twice, once for each kind, to pull
                    // out the row part and the column part.
                    sheet.CalculationOptions.PrintTitleRows = sheet.CalculationOptions.ReadPrintSetting(DefinedNameKind2.PrintTitleRows, printTitles, false, false);
                    sheet.CalculationOptions.PrintTitleColumns = sheet.CalculationOptions.ReadPrintSetting(DefinedNameKind2.PrintTitleColumns, printTitles, false, false);
                }
                else
                {
                    sheet.CalculationOptions.PrintTitleRows = null;
                    sheet.CalculationOptions.PrintTitleColumns = null;
                }

                // printsetup
                if (view.SecondaryItems != null && view.SecondaryItems.Count > 0)
                {
                    // Each stored break goes through Clone into a new list that is assigned to the
                    // sheet. A null or empty list clears the sheet's row breaks instead.
                    System.Collections.Generic.List<PageBreak> horizontalBreaks = new System.Collections.Generic.List<PageBreak>();
                    foreach (PageBreak pageBreak in view.SecondaryItems)
                    {
                        horizontalBreaks.Add(pageBreak.Clone());
                    }

                    sheet.PageSetup.RowBreaks = horizontalBreaks;
                }
                else
                {
                    sheet.PageSetup.RowBreaks.Clear();
                }

                if (view.Items != null && view.Items.Count > 0)
                {
                    // Handles Items the same way, feeding ColumnBreaks.
                    System.Collections.Generic.List<PageBreak> verticalBreaks = new System.Collections.Generic.List<PageBreak>();
                    foreach (PageBreak pageBreak in view.Items)
                    {
                        verticalBreaks.Add(pageBreak.Clone());
                    }

                    sheet.PageSetup.ColumnBreaks = verticalBreaks;
                }
                else
                {
                    sheet.PageSetup.ColumnBreaks.Clear();
                }

                // Customization is cloned without a null check. The three objects after it are set
                // to null on the sheet when the view lacks them.
                sheet.PageSetup.HeaderFooter2 = view.Customization.Clone();
                if (view.PrintLayout != null)
                {
                    sheet.PageSetup.Margins = view.PrintLayout.Clone();
                }
                else
                {
                    sheet.PageSetup.Margins = null;
                }
                if (view.Links != null)
                {
                    sheet.PageSetup.Setup = view.Links.Clone();
                }
                else
                {
                    sheet.PageSetup.Setup = null;
                }

                if (view.Theme != null)
                {
                    sheet.PageSetup.HeaderFooter = view.Theme.Clone();
                }
                else
                {
                    sheet.PageSetup.HeaderFooter = null;
                }
            }
        }

    }
}
