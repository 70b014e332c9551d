/*
 * Creates, replaces, looks up and lists the workbook's named custom views, each stored as one
 * workbook-level CustomViewInfo plus one SheetViewOptions entry on every worksheet. The workbook
 * entry and the sheet entries are tied together by a braced, upper-case GUID: it is the view's Id
 * and each sheet entry's Title. Add removes any view with the same name before it builds the new
 * one. Then AddSheetCustomView takes a snapshot of each sheet's view state. When asked, it also
 * records hidden rows, hidden columns, filter and print settings, partly as qualified-name records
 * on the sheet's calculation workbook.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Excel.Resources;

#nullable disable

namespace GrapeCity.Documents.Excel
{
    internal class CustomViewCollection : ICustomViews, IEnumerable<ICustomView>
    {
        /// <summary>
        /// Workbook model behind the collection; every member reads or changes its CustomViews list
        /// and worksheets directly, so nothing is cached here.
        /// </summary>
        private IWorkbook2 workbook;

        internal CustomViewCollection(Workbook workbook)
        {
            // Only the model is kept; the Workbook wrapper is not held after construction.
            this.workbook = workbook.WorkbookModel;
        }

        // Gets a ICustomView object.
        public ICustomView this[string viewName]
        {
            get
            {
                // Linear scan that returns the first view whose name matches with current-culture,
                // case-insensitive comparison; a fresh SheetCustomView wrapper is built on every
                // call, and null is returned when no name matches.
                foreach (CustomViewInfo customView in workbook.CustomViews)
                {
                    if (string.Equals(customView.Name, viewName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        return new SheetCustomView(workbook, customView);
                    }
                }
                return null;
            }
        }

        // Gets the number of ICustomView objects.
        public int Count
        {
            get
            {
                // Counts the workbook-level entries only; per-sheet SheetViewOptions are not
                // counted.
                return workbook.CustomViews.Count;
            }
        }

        // Creates a new custom view.
        public ICustomView Add(string viewName, bool printSettings, bool rowColSettings)
        {
            // Null, empty and whitespace-only names are rejected before anything in the workbook
            // is touched.
            if (string.IsNullOrWhiteSpace(viewName))
            {
                throw new ArgumentException(ResourceStrings.ExceptionNullViewName2);
            }

            // If any sheet has a table or a data table, the whole Add is refused; this check runs
            // before the old view is removed, so a refused call leaves existing views untouched.
            foreach (IWorksheet2 worksheet in workbook.Worksheets)
            {
                if (worksheet.Tables.Tables.Count > 0 || worksheet.DataTables.Tables.Count > 0)
                {
                    throw new ArgumentException(ResourceStrings.ExceptionCustomViewInvalidOperation2);
                }
            }

            // A view with the same name (ordinal, case-insensitive) is replaced: its per-sheet
            // entries and its workbook entry are removed first, and the loop stops after the first
            // match.
            foreach (CustomViewInfo customView in workbook.CustomViews)
            {
                if (string.Equals(customView.Name, viewName, StringComparison.OrdinalIgnoreCase))
                {
                    foreach (IWorksheet2 worksheet in workbook.Worksheets)
                    {
                        // Sheet entries are found by their Title, which equals the view's Id, so
                        // this removes exactly the entries written by the earlier Add of that
                        // view.
                        SheetViewOptions cv = FindSheetCustomView(customView.Id, worksheet.ViewOptions.Options);
                        if (cv != null)
                        {
                            worksheet.ViewOptions.Options.Remove(cv);
                        }
                    }

                    workbook.CustomViews.Remove(customView);
                    break;
                }
            }

            // Upper-cased so the Id and the Titles written below are textually identical;
            // FindSheetCustomView still compares them ignoring case.
            string guid = Guid.NewGuid().ToString().ToUpperInvariant();
            // The view keeps the active sheet's scale at creation time, along with the two flags
            // that decide which optional settings were captured.
            CustomViewInfo newView = new CustomViewInfo(viewName, NameFormatter.WrapInBraces(guid), workbook.ActiveSheet.Scale, printSettings, rowColSettings);

            workbook.CustomViews.Add(newView);

            // Every worksheet gets an entry, including sheets that have nothing to record, so each
            // view has one SheetViewOptions per sheet.
            foreach (IWorksheet2 worksheet in workbook.Worksheets)
            {
                AddSheetCustomView(worksheet as Worksheet3, guid, printSettings, rowColSettings);
            }

            return new SheetCustomView(workbook, newView);
        }

        /// <summary>
        /// Count is read once before the loop, so views added or removed during enumeration can
        /// change which index is read; each item is a new wrapper over the stored CustomViewInfo.
        /// </summary>
        public IEnumerator<ICustomView> GetEnumerator()
        {
            int count = Count;
            for (int i = 0; i < count; i++)
            {
                CustomViewInfo customView = workbook.CustomViews[i];
                yield return new SheetCustomView(workbook, customView);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Builds one sheet's entry for the view: the basic view state is always taken, the
        /// row/column part only when rowColSettings is set, and the print part only when
        /// printSettings is set. The entry is appended to the sheet last, after it is fully filled
        /// in.
        /// </summary>
        private void AddSheetCustomView(Worksheet3 sheet, string guid, bool printSettings, bool rowColSettings)
        {
            SheetViewOptions cv = new SheetViewOptions(sheet);
            cv.Title = NameFormatter.WrapInBraces(guid);
            cv.ViewMode = sheet.SheetView.Mode;
            cv.Zoom = sheet.SheetView.ZoomPercent;
            cv.ShowFormulaBar = sheet.SheetView.ShowGridlines;
            cv.ShowTabs = sheet.SheetView.ShowFormulas;
            cv.ShowStatusBar = sheet.SheetView.ShowHeadings;
            cv.ShowTitles = sheet.SheetView.ShowRuler;
            cv.ShowObjects = sheet.SheetView.ShowOutline;
            cv.Selected = sheet.SheetView.ShowZeros;
            cv.ViewVisibility = sheet.Visible;
            // The selection is taken through Copy() so that later selection changes on the sheet
            // are not read through this entry.
            cv.Selection = sheet.Selection.Copy();
            cv.ShowScrollBars = sheet.AutoFilterMode;

            // Pane data exists only for split or frozen sheets; the copied pane gets its offsets
            // set from its own anchor pair (First as row, Second as column).
            if (sheet.SheetView.PaneState != null)
            {
                cv.Pane = sheet.SheetView.PaneState.Copy();
                cv.Pane.RowOffset = cv.Pane.Anchor.First;
                cv.Pane.ColumnOffset = cv.Pane.Anchor.Second;
            }

            if (rowColSettings)
            {
                // AutoFilter
                if (sheet.AutoFilterMode)
                {
                    cv.ShowHeadings = sheet.NamedRanges.FilterMode;
                    cv.Settings = sheet.NamedRanges.AutoFilter.Clone();
                    ViewState2 j = new ViewState2();
                    // The qualified name combines the view GUID with the built-in filter-data
                    // name, so each view's records can be told apart on the same sheet.
                    j.Caption = NameFormatter.GetQualifiedName(guid, BuiltInName.FilterData);
                    j.Text = sheet.CalculationOptions.GetRangeText(sheet.NamedRanges.AutoFilter.Range.ToString());
                    j.Visible = true;
                    sheet.CalculationOptions.Workbook.Add(j);
                }

                // Hidden rows
                if (sheet.ColumnAxis.HiddenRuns.SegmentArray != null && sheet.ColumnAxis.HiddenRuns.SegmentArray.Length != 0)
                {
                    cv.ShowColumnHeaders = true;
                    RangeSet rhs = sheet.ColumnAxis.HiddenRuns;
                    // Read even when the sheet has no auto filter; the filter range's rows decide
                    // which hidden runs are recorded.
                    CellRange4 ar = sheet.NamedRanges.AutoFilter.Range;
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();

                    for (int i = 0; i < rhs.Count; i++)
                    {
                        // A hidden run is recorded only if it starts above the filter range or
                        // ends below it. For example, with the filter over rows 10..20, a run over
                        // rows 12..15 is skipped, while a run over rows 5..6 or 18..25 is written.
                        if (rhs[i].Start < ar.Row || rhs[i].End > ar.EndRow)
                        {
                            CellReference re;
                            re = default;
                            re.Row = rhs[i].Start;
                            // The run's last row is Start + Length - 1; a run with Start 5 and
                            // Length 3 covers rows 5, 6 and 7.
                            re.LastRow = rhs[i].Start + rhs[i].Length - 1;
                            re.Column = 0;
                            // Column indices 0..16383 span the full sheet width, so each recorded
                            // piece is an entire-row range.
                            re.LastColumn = 16383;
                            re.SheetName = sheet.Name;
                            re.IsRange = true;
                            if (sb.Length > 0)
                            {
                                sb.Append(',');
                            }

                            sb.Append(re.ToAbsoluteAddress(0, 0, null));
                        }
                    }

                    // No record is written when every hidden run fell inside the filter range,
                    // even though the entry's flag above was already set.
                    if (sb.Length > 0)
                    {
                        ViewState2 j = new ViewState2();
                        j.Caption = NameFormatter.GetQualifiedName(guid, BuiltInName.Rows);
                        j.Text = sb.ToString();
                        j.Visible = true;
                        sheet.CalculationOptions.Workbook.Add(j);
                    }
                }

                // Hidden columns
                if (sheet.ColumnAxis2.HiddenRuns.SegmentArray != null && sheet.ColumnAxis2.HiddenRuns.SegmentArray.Length != 0)
                {
                    cv.ShowRowHeaders = true;
                    RangeSet chs = sheet.ColumnAxis2.HiddenRuns;
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();

                    for (int i = 0; i < chs.Count; i++)
                    {
                        CellReference rf;
                        rf = default;
                        rf.Column = chs[i].Start;
                        // The same inclusive-end rule as for rows: Start 2 with Length 2 gives
                        // columns 2..3.
                        rf.LastColumn = chs[i].Start + chs[i].Length - 1;
                        rf.Row = 0;
                        // Row indices 0..1048575 span the full sheet height, so each piece is an
                        // entire-column range; unlike rows, no run is filtered out here.
                        rf.LastRow = 1048575;
                        rf.SheetName = sheet.Name;
                        rf.IsRange = true;
                        if (sb.Length > 0)
                        {
                            sb.Append(',');
                        }

                        sb.Append(rf.ToAbsoluteAddress(0, 0, null));
                    }

                    if (sb.Length > 0)
                    {
                        ViewState2 j = new ViewState2();
                        j.Caption = NameFormatter.GetQualifiedName(guid, BuiltInName.Cols);
                        j.Text = sb.ToString();
                        j.Visible = true;
                        sheet.CalculationOptions.Workbook.Add(j);
                    }
                }
            }

            if (printSettings)
            {
                // The print area record is written only when a print area is set; the flag on the
                // entry goes with that record.
                if (!string.IsNullOrEmpty(sheet.CalculationOptions.PrintArea))
                {
                    cv.ShowComments = true;
                    ViewState2 j = new ViewState2();
                    j.Caption = NameFormatter.GetQualifiedName(guid, BuiltInName.PrintArea);
                    j.Text = sheet.CalculationOptions.GetRangeText(sheet.CalculationOptions.PrintArea);
                    j.Visible = true;
                    sheet.CalculationOptions.Workbook.Add(j);
                }

                // The two title parts are joined with a comma only when both are
                // non-empty. With only the second part, the text is that part alone.
                if (!string.IsNullOrEmpty(sheet.CalculationOptions.PrintTitleRows) || !string.IsNullOrEmpty(sheet.CalculationOptions.PrintTitleColumns))
                {
                    string s1 = sheet.CalculationOptions.GetRangeText(sheet.CalculationOptions.PrintTitleRows);
                    string s2 = sheet.CalculationOptions.GetRangeText(sheet.CalculationOptions.PrintTitleColumns);
                    string s3 = "";

                    if (!string.IsNullOrEmpty(s1))
                    {
                        s3 = string.IsNullOrEmpty(s2) ? s1 : s1 + ",";
                    }

                    s3 += s2;
                    ViewState2 j = new ViewState2();
                    j.Caption = NameFormatter.GetQualifiedName(guid, BuiltInName.PrintTitles);
                    j.Text = s3;
                    j.Visible = true;
                    sheet.CalculationOptions.Workbook.Add(j);
                }

                // A new list of cloned breaks is built so the entry does not share the sheet's own
                // list object; row breaks go to SecondaryItems and column breaks to Items.
                if (sheet.PageSetup.RowBreaks != null && sheet.PageSetup.RowBreaks.Count > 0)
                {
                    List<PageBreak> l = new List<PageBreak>();
                    foreach (PageBreak bc in sheet.PageSetup.RowBreaks)
                    {
                        l.Add(bc.Clone());
                    }

                    cv.SecondaryItems = l;
                }

                if (sheet.PageSetup.ColumnBreaks != null && sheet.PageSetup.ColumnBreaks.Count > 0)
                {
                    List<PageBreak> l = new List<PageBreak>();
                    foreach (PageBreak bc in sheet.PageSetup.ColumnBreaks)
                    {
                        l.Add(bc.Clone());
                    }

                    cv.Items = l;
                }

                // Copied without a null check, unlike the margins, setup and header/footer members
                // below.
                cv.Customization = sheet.PageSetup.HeaderFooter2.Clone();
                if (sheet.PageSetup.Margins != null)
                {
                    cv.PrintLayout = sheet.PageSetup.Margins.Clone();
                }

                if (sheet.PageSetup.Setup != null)
                {
                    cv.ShowRuler = true;
                    // The second flag is set only when a page setup exists and fit-to-page is on.
                    if (sheet.SheetData.PageSetupProperties.FitToPage)
                    {
                        cv.ShowFormulas = true;
                    }

                    cv.Links = sheet.PageSetup.Setup.Clone();
                }

                if (sheet.PageSetup.HeaderFooter != null)
                {
                    cv.Theme = sheet.PageSetup.HeaderFooter.Clone();
                }
            }

            sheet.ViewOptions.Options.Add(cv);
        }

        /// <summary>
        /// Returns the first entry whose Title equals the given id, ignoring case, or null when the
        /// list has none.
        /// </summary>
        private SheetViewOptions FindSheetCustomView(string guid, List<SheetViewOptions> views)
        {
            foreach (SheetViewOptions cv in views)
            {
                if (string.Equals(guid, cv.Title, StringComparison.OrdinalIgnoreCase))
                {
                    return cv;
                }
            }

            return null;
        }
    }
}

#nullable restore
