/*
 * Loads the elements of an XLSX worksheet part into a Worksheet object. Each static handler
 * receives the generic part manager and usually casts it to this class before forwarding to an
 * instance method. Handlers share state through fields and the context stack. The worksheet
 * element pushes PrintOptions, sheetView pushes the display options and each row pushes its
 * WorksheetRow, and child handlers such as printOptions, rowBreaks, selection and v fetch them
 * with ContextStack.Get. Order matters: sheetFormatPr defaults come before rows, sheetData's end
 * applies a row-height fix-up, and the worksheet's end commits conditional formatting and prunes
 * invalid shapes. A separate entry point collects legacy and ActiveX shapes into per-worksheet
 * lists.
 */
namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers
{
    using System;
    using System.Globalization;
    using Infragistics.Documents.Core.MsoCrypto;
    using Infragistics.Documents.Excel.Sorting;
    using Infragistics.Documents.Excel.Serialization;
    using Infragistics.Documents.Excel.Serialization.Excel2007.Binary;
    using Infragistics.Documents.Excel.Serialization.Excel2007.Intermediate;
    using Infragistics.Documents.Excel.Serialization.Persistence;
    using Infragistics.Documents.Excel.SlicerSupport;
    using Infragistics.Documents.Excel.FormulaUtilities.CalcEngine;
    using Infragistics.Documents.OfficeOpenXml.Core;
    using Infragistics.Documents.OfficeOpenXml.Core.NamespaceDefinitions;
    using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
    using Infragistics.Documents.OfficeOpenXml.Excel;
    using Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions;
    using Infragistics.Documents.OfficeOpenXml.Excel.PartManagers;
    using Infragistics.Documents.Core;
    using System.Collections.Generic;

    internal sealed partial class ObjectModelWorksheetPartManager : WorksheetPartManager
    {
        /// <summary>
        /// ParseShapeId only returns a number for ids that begin with this prefix, so
        /// "_x0000_s1025" yields 1025 while an id without the prefix yields null.
        /// </summary>
        public const string CommentShapeIdPrefix = "_x0000_s";

        /// <summary>
        /// Holds shapes that carry 2007 shape data and ActiveX control data.
        /// PopulateLegacyShapeAndControlCollections rebuilds it, and every entry is also added to
        /// _legacyShapesInCurrentWorksheet.
        /// </summary>
        private List<UnknownShape> _controlShapesInCurrentWorksheet;
        /// <summary>
        /// Column of the cell currently being read. LoadVElement uses it to choose which cell of
        /// the current row receives the parsed value.
        /// </summary>
        private short _currentColumnIndex;
        /// <summary>
        /// Holds the cache's comment shapes first, followed by the worksheet's unknown shapes that
        /// have 2007 shape data, in the order PopulateLegacyShapeAndControlCollections visits them.
        /// </summary>
        private List<WorksheetShape> _legacyShapesInCurrentWorksheet;
        /// <summary>
        /// The worksheet that every load handler in this file writes into.
        /// </summary>
        private Worksheet _worksheet;
        /// <summary>
        /// Index of the first row whose row element had customHeight set. A negative value means no
        /// such row has been seen yet, and LoadRowElement only assigns it while it is still
        /// negative.
        /// </summary>
        private int _firstCustomHeightRowIndex;
        /// <summary>
        /// When true, sortState and sortCondition handlers write to the filter settings' sort
        /// settings instead of the worksheet's own sort settings.
        /// </summary>
        private bool _loadingAutoFilter;
        /// <summary>
        /// Conditional formatting collected while loading. LoadWorksheetEndElement commits it and
        /// then clears the field, so a commit happens at most once per stored instance.
        /// </summary>
        internal ConditionalFormatInfo _conditionalFormatInfo;

        /// <summary>
        /// Static handler that casts the part manager to this class and forwards to the instance
        /// method of the same name. The explicit cast throws if a different manager type is passed,
        /// and the other static handlers in this file that use a hard cast follow the same pattern.
        /// </summary>
        private static void LoadPictureElement(XmlPartManagerBase partManager)
        {
            ((ObjectModelWorksheetPartManager)partManager).LoadPictureElement();
        }

        private void LoadPictureElement()
        {
            string rId;
            SpreadsheetMLMain.ReadPictureElement(this, out rId);

            // The relationship id is resolved against the active part. Anything that is not
            // ImageData, including a missing target, leaves the background image untouched.
            var imageData = this.ExcelDocumentManager.GetRelationshipDataFromActivePart(rId) as ImageData;
            if (imageData != null)
            {
                var imageHolder = XlsxUtilities.GetImageHolder(imageData);
                // Both the bitmap and its preferred format are taken from the same holder, so the
                // background keeps the format it was stored in.
                this._worksheet.ImageBackground = imageHolder.ToBitmap();
                this._worksheet.PreferredImageBackgroundFormat = imageHolder.PreferredFormat;
            }
        }

        private static void LoadPrintOptionsElement(XmlPartManagerBase partManager)
        {
            // PrintOptions is pushed by LoadWorksheetElement. If it is not on the stack, the
            // element is skipped without being read.
            PrintOptions printOptions = partManager.ContextStack.Get<PrintOptions>();
            if (printOptions == null)
            {
                return;
            }

            bool centerHorizontally;
            bool centerVertically;
            bool printRowAndColumnHeaders;
            bool printGridlines;
            bool printGridlinesOverride;
            SpreadsheetMLMain.ReadPrintOptionsElement(partManager, out centerHorizontally, out centerVertically, out printRowAndColumnHeaders, out printGridlines, out printGridlinesOverride);

            printOptions.CenterHorizontally = centerHorizontally;
            printOptions.CenterVertically = centerVertically;
            printOptions.PrintRowAndColumnHeaders = printRowAndColumnHeaders;
            // Gridlines are printed only when both flags are true. For example, printGridlines
            // true with the override flag false stores false.
            printOptions.PrintGridlines = printGridlines && printGridlinesOverride;
        }

        private static void LoadProtectedRangeElement(XmlPartManagerBase partManager)
        {
            ((ObjectModelWorksheetPartManager)partManager).LoadProtectedRangeElement();
        }

        private void LoadProtectedRangeElement()
        {
            string saPassword;
            string rangeName;
            string sqref;
            ProtectionValidationInfo protectionValidationInfo = null;

            // The strict form carries a hash algorithm, a base64 hash, a base64 salt and a spin
            // count. The other form carries a 16-bit hex password.
            if (SpreadsheetMLMain.ShouldReadStrictSheetProtectionElement(this))
            {
                string algorithmName;
                string hashValue;
                string saltValue;
                uint? spinCount;
                SpreadsheetMLMain.ReadProtectedRangeElement(this, out saPassword, out sqref, out rangeName, out algorithmName, out hashValue, out saltValue, out spinCount);

                // Validation info is built only when hash, salt and spin count are all present.
                // With any of them missing, it stays null. Convert.FromBase64String throws
                // FormatException on text that is not valid base64.
                if (hashValue != null && saltValue != null && spinCount.HasValue)
                {
                    protectionValidationInfo = ProtectionValidationInfo.Create(algorithmName, Convert.FromBase64String(hashValue), Convert.FromBase64String(saltValue), spinCount.Value);
                }
            }
            else
            {
                ST_UnsignedShortHex? passwordAsST_UnsignedShortHex;
                SpreadsheetMLMain.ReadProtectedRangeElement(this, out saPassword, out sqref, out rangeName, out passwordAsST_UnsignedShortHex);

                // Without a password attribute, protectionValidationInfo stays null, and that null
                // is what gets stored as the pending validation info below.
                if (passwordAsST_UnsignedShortHex.HasValue)
                {
                    protectionValidationInfo = ProtectionValidationInfo.Create(passwordAsST_UnsignedShortHex.Value.ToUnsignedShort());
                }
            }

            WorksheetProtectedRange protectedRange = new WorksheetProtectedRange(rangeName);
            // The sqref may list several regions. They are parsed in A1 mode with the worksheet's
            // culture, and each one becomes a range of the same protected range.
            foreach (var region in WorksheetReferenceCollection.GetRegions(this._worksheet, sqref, CellReferenceMode.A1, this._worksheet.Culture))
            {
                protectedRange.Ranges.Add(region);
            }

            // A security descriptor is set only when the attribute is non-empty, so a null or
            // empty value leaves the range without one.
            if (!string.IsNullOrEmpty(saPassword))
            {
                protectedRange.InitializeSecurityDescriptor(saPassword);
            }

            // The hash or password is kept as pending validation info rather than being checked
            // now. The range is then added to the worksheet's allowed edit ranges.
            protectedRange.PasswordInfo.PendingValidationInfo = protectionValidationInfo;

            this._worksheet.Protection.AllowedEditRanges.Add(protectedRange);
        }

        private static void LoadProtectedRangesElement(XmlPartManagerBase partManager)
        {
            // No op. Let the ProtectedRange child element handle loading
        }

        private static void LoadRowElement(XmlPartManagerBase partManager)
        {
            ((ObjectModelWorksheetPartManager)partManager).LoadRowElement();
        }

        private void LoadRowElement()
        {
            uint? reference;
            List<string> spans;
            uint styleIndex;
            bool hasCustomStyle;
            double? height;
            bool hidden;
            bool hasCustomHeight;
            byte outlineLevel;
            bool collapsed, thickTop, thickBottom, phonetic;
            // Reads every row attribute in one call. The handler then applies the style, height,
            // borders, visibility and outline level to the chosen row.
            SpreadsheetMLMain.ReadRowElement(this, out reference, out spans, out styleIndex, out hasCustomStyle, out height, out hidden, out hasCustomHeight, out outlineLevel, out collapsed, out thickTop, out thickBottom, out phonetic, true);

            ObjectModelExcelDocumentManager documentManager = this.ExcelDocumentManager;

            WorksheetRow row = null;
            WorksheetRowCollection rows = this._worksheet.Rows;
            // The row reference is 1-based, so r="5" selects rows[4].
            if (reference != null)
            {
                row = rows[(int)reference - 1];
            }
            else
            {
                // Make sure to skip over rows that have already been loaded. For example, this could happen on rows never seen before, yet already created because of a conditional formatting block
                while (rows.GetIfCreated(++rows.LastLoadedIndex) != null)
                {
                }

                // Without a reference, the loop above advances LastLoadedIndex past rows that
                // already exist. For example, with LastLoadedIndex 2 and row 3 already created, it
                // tries 3, then 4, stops at the first index with no row, and loads row 4.
                row = rows[rows.LastLoadedIndex];
            }

            if (hasCustomStyle)
            {
                // A style index is applied only when it falls inside the loaded CellXfs list. An
                // out-of-range index is ignored, and the comparison is done as long so no value
                // can overflow the int cast.
                if ((long)styleIndex < documentManager.LoadManager.CellXfs.Count)
                {
                    row.CellFormat.SetFormatting(documentManager.LoadManager.CellXfs[(int)styleIndex].FormatDataObject);
                }
            }

            // Records the first row flagged with a custom height. LoadSheetDataEndElement and
            // later rows use it to decide when to give rows the measured default height.
            if (hasCustomHeight)
            {
                if (this._firstCustomHeightRowIndex < 0)
                {
                    this._firstCustomHeightRowIndex = row.Index;
                }
            }

            if (height.HasValue)
            {
                // The height is multiplied by 20 and rounded half away from zero before being
                // narrowed to short. For example, 14.25 gives 285 and 12.025 gives 241.
                short newHeight = (short)MathUtilities.MidpointRoundingAwayFromZero(height.Value * 20);

                // A custom height goes through the Height property. Otherwise HeightInternal is
                // set, which is the same split LoadSheetDataEndElement relies on when it checks
                // HasCustomHeight.
                if (hasCustomHeight)
                {
                    row.Height = newHeight;
                }
                else
                {
                    row.HeightInternal = newHeight;
                }
            }
            else if (this._worksheet.HasCustomDefaultRowHeight)
            {
                row.HasCustomHeight = hasCustomHeight;

                if (this._firstCustomHeightRowIndex >= 0)
                {
                    row.HeightInternal = (short)this._worksheet.MeasuredRowHeight;
                }
            }

            row.HasThickBottom = thickBottom;
            row.HasThickTop = thickTop;

            row.HiddenInternal = hidden;
            row.OutlineLevel = outlineLevel;

            // Pushing the row lets child cell and value handlers find it through
            // ContextStack.Get<WorksheetRow>.
            this.ContextStack.Push(row);
        }

        private static void LoadRowBreaksElement(XmlPartManagerBase partManager)
        {
            // Without PrintOptions on the stack, the element is skipped and nothing is pushed, so
            // any break children have no page-break collection to find.
            PrintOptions printOptions = partManager.ContextStack.Get<PrintOptions>();
            if (printOptions == null)
            {
                return;
            }

            uint count, manualBreakCount;
            SpreadsheetMLMain.ReadRowBreaksElement(partManager, out count, out manualBreakCount);

            // The count attributes are read first. The horizontal page-break collection is then
            // pushed for the child break elements.
            partManager.ContextStack.Push(printOptions.HorizontalPageBreaks);
        }

        private static void LoadSelectionElement(XmlPartManagerBase partManager)
        {
            // Display options are pushed by LoadSheetViewElement. Without them, the selection is
            // skipped.
            DisplayOptions displayOptions = partManager.ContextStack.Get<DisplayOptions>();
            if (displayOptions == null)
            {
                return;
            }

            ST_Pane pane;
            string activeCell;
            uint activeCellId;
            List<string> refs;
            SpreadsheetMLMain.ReadSelectionElement(partManager, out pane, out activeCell, out activeCellId, out refs);

            WorksheetSelection selection = displayOptions.Selection;
            Workbook workbook = displayOptions.Worksheet.Workbook;

            WorksheetPaneSelection paneSelection = new WorksheetPaneSelection();
            paneSelection.Location = pane.ToPaneLocation();
            // The active cell range index is copied as read, with a uint to int cast.
            paneSelection.ActiveCellRangesId = (int)activeCellId;

            CultureInfo invariantCulture = Workbook.InvariantCultureForSerialization;

            int row, lastRow;
            short column, lastColumn;

            // A missing active cell becomes A1, which is row 0 and column 0. The fallback range
            // below then uses those coordinates.
            if (activeCell != null)
            {
                // Cell addresses in the part are parsed with the invariant serialization culture
                // and the workbook's current format, not the worksheet's culture.
                Utilities.ParseA1CellAddress(activeCell, workbook.CurrentFormat, invariantCulture, out column, out row);
            }
            else
            {
                column = 0;
                row = 0;
                activeCell = "A1";
            }

            paneSelection.ActiveCell = new WorksheetCellAddress(row, column);

            // we now need to add all of the ranges
            if (refs != null &&
                refs.Count > 0)
            {
                foreach (string reference in refs)
                {
                    Utilities.ParseRegionAddress(reference, workbook.CurrentFormat, CellReferenceMode.A1, invariantCulture, null, -1, out row, out column, out lastRow, out lastColumn);

                    paneSelection.Ranges.Add(new WorksheetRegionAddress(row, lastRow, column, lastColumn));
                }
            }
            else
            {
                paneSelection.Ranges.Add(new WorksheetRegionAddress(row, row, column, column));
            }

            // Each selection element adds one pane selection, so a sheet view with several panes
            // ends up with several entries.
            selection.PaneSelections.Add(paneSelection);
        }

        private static void LoadSheetCalcPrElement(XmlPartManagerBase partManager)
        {
            bool fullCalcOnLoad;
            SpreadsheetMLMain.ReadSheetCalcPrElement(partManager, out fullCalcOnLoad);
        }

        private static void LoadSheetDataElement(XmlPartManagerBase partManager)
        {
            // Cells inside sheetData are numerous, so the reader switches to its fast-loading mode
            // for all descendants of this element.
            partManager.XmlReadManager.UseFastLoadingForDescendants();
        }

        private static void LoadSheetDataEndElement(XmlPartManagerBase partManager)
        {
            ((ObjectModelWorksheetPartManager)partManager).LoadSheetDataEndElement();
        }

        private void LoadSheetDataEndElement()
        {
            // The fix-up runs only when the sheet has a custom default row height and at least one
            // custom-height row was loaded. Rows that have HasCustomHeight set are left alone.
            if (this._worksheet.HasCustomDefaultRowHeight)
            {
                if (this._firstCustomHeightRowIndex >= 0)
                {
                    // these are for rows that are at a default of zero that are prior to the
                    // row with the custom height. This will generally only apply to rows[0]
                    // through rows[firstCustomHeightRowIndex - 1]. Also, as these rows are 
                    // probably added after the fact by the row with the custom height we'll
                    // make sure they don't maintain any custom height so that any future
                    // changes to the DefaultRowHeight, for example, could still be honored.
                    foreach (WorksheetRow row in this._worksheet.Rows.GetItemsInRange(0, this._firstCustomHeightRowIndex))
                    {
                        if (!row.HasCustomHeight)
                        {
                            row.HeightInternal = (short)this._worksheet.MeasuredRowHeight;
                        }
                    }
                }
            }
        }

        private static void LoadSheetFormatPrElement(XmlPartManagerBase partManager)
        {
            ((ObjectModelWorksheetPartManager)partManager).LoadSheetFormatPrElement();
        }

        private void LoadSheetFormatPrElement()
        {
            double defaultRowHeight;
            uint defaultColumnWidth;
            double? baseColumnWidth;
            bool customHeight, hidden, thickTop, thickBottom;
            byte outlineLevelRow, outlineLevelColumn;
            SpreadsheetMLMain.ReadSheetFormatPrElement(this, out defaultRowHeight, out defaultColumnWidth, out baseColumnWidth, out customHeight, out hidden, out thickTop, out thickBottom, out outlineLevelRow, out outlineLevelColumn);

            // A baseColumnWidth attribute takes priority and marks the width as explicitly loaded.
            // The older defaultColumnWidth is used only when baseColumnWidth is absent and the
            // value is greater than zero.
            if (baseColumnWidth.HasValue)
            {
                // If this is loaded then we'll only save the new element.
                this._worksheet.hasExplicitlyLoadedDefaultColumnWidth = true;                
                this._worksheet.ShouldSaveDefaultColumnWidths256th = true;
                this._worksheet.SetDefaultColumnWidth(baseColumnWidth.Value, WorksheetColumnWidthUnit.Character);
            }
            else if (defaultColumnWidth > 0)
            {
                this._worksheet.SetDefaultColumnWidth(defaultColumnWidth, WorksheetColumnWidthUnit.CharacterPaddingExcluded, true, false);
            }

            // The default row height is taken only when customHeight is set and the value is
            // positive. The multiplied value is truncated rather than rounded, so 15.75 gives 315
            // and 15.76 gives 315 as well.
            if (customHeight && defaultRowHeight > 0)
            {
                this._worksheet.DefaultRowHeight = (int)(defaultRowHeight * 20);
            }
            
            // Thick borders and hidden state become worksheet-wide row defaults, whatever the
            // height attributes contained.
            this._worksheet.DefaultRowHasThickBottom = thickBottom;
            this._worksheet.DefaultRowHasThickTop = thickTop;
            this._worksheet.DefaultRowHidden = hidden;
        }

        private static void LoadSheetPrElement(XmlPartManagerBase partManager)
        {
            ((ObjectModelWorksheetPartManager)partManager).LoadSheetPrElement();
        }

        private void LoadSheetPrElement()
        {
            bool syncHorizontal, syncVertical;
            string syncRef;
            bool transitionEvaluation, transitionEntry, published;
            string codeName;
            bool filterMode, enableFormatConditionsCalculation;
            // All sheetPr attributes are read, but only codeName is copied into the worksheet, as
            // its VBAObjectName.
            SpreadsheetMLMain.ReadSheetPrElement(this, out syncHorizontal, out syncVertical, out syncRef, out transitionEvaluation, out transitionEntry, out published, out codeName, out filterMode, out enableFormatConditionsCalculation);

            this._worksheet.VBAObjectName = codeName;
        }

        private static void LoadSheetProtectionElement(XmlPartManagerBase partManager)
        {
            ((ObjectModelWorksheetPartManager)partManager).LoadSheetProtectionElement();
        }

        private void LoadSheetProtectionElement()
        {
            ProtectionValidationInfo protectionValidationInfo = null;

            bool editObjects, editScenarios, formatCells, formatColumns, formatRows, insertColumns, insertRows, insertHyperlinks,
                deleteColumns, deleteRows, selectLockedCells, sort, autoFilter, pivotTables, selectUnlockedCells, sheet;

            // Same strict-versus-legacy choice as in LoadProtectedRangeElement. Validation info is
            // created only when hash, salt and spin count are all present, or when a hex password
            // exists.
            if (SpreadsheetMLMain.ShouldReadStrictSheetProtectionElement(this))
            {
                string algorithmName;
                string hashValue;
                string saltValue;
                uint? spinCount;
                SpreadsheetMLMain.ReadSheetProtectionElement(this, out algorithmName, out hashValue, out saltValue, out spinCount, out sheet, out editObjects, out editScenarios, out formatCells, out formatColumns, out formatRows, out insertColumns, out insertRows, out insertHyperlinks, out deleteColumns, out deleteRows, out selectLockedCells, out sort, out autoFilter, out pivotTables, out selectUnlockedCells);

                if (hashValue != null && saltValue != null && spinCount.HasValue)
                {
                    protectionValidationInfo = ProtectionValidationInfo.Create(algorithmName, Convert.FromBase64String(hashValue), Convert.FromBase64String(saltValue), spinCount.Value);
                }
            }
            else
            {
                ST_UnsignedShortHex? passwordAsST_UnsignedShortHex;
                SpreadsheetMLMain.ReadSheetProtectionElement(this, out passwordAsST_UnsignedShortHex, out sheet, out editObjects, out editScenarios, out formatCells, out formatColumns, out formatRows, out insertColumns, out insertRows, out insertHyperlinks, out deleteColumns, out deleteRows, out selectLockedCells, out sort, out autoFilter, out pivotTables, out selectUnlockedCells);

                if (passwordAsST_UnsignedShortHex.HasValue)
                {
                    protectionValidationInfo = ProtectionValidationInfo.Create(passwordAsST_UnsignedShortHex.Value.ToUnsignedShort());
                }
            }

            WorksheetProtection protection = this._worksheet.Protection;
            // Each attribute in the part marks an action as protected, so every Allow property
            // receives the negation. For example, formatCells true gives AllowFormattingCells
            // false.
            protection.AllowEditObjects = !editObjects;
            protection.AllowEditScenarios = !editScenarios;
            protection.AllowFormattingCells = !formatCells;
            protection.AllowFormattingColumns = !formatColumns;
            protection.AllowFormattingRows = !formatRows;
            protection.AllowInsertingColumns = !insertColumns;
            protection.AllowInsertingRows = !insertRows;
            protection.AllowInsertingHyperlinks = !insertHyperlinks;
            protection.AllowDeletingColumns = !deleteColumns;
            protection.AllowDeletingRows = !deleteRows;
            protection.AllowSorting = !sort;
            protection.AllowFiltering = !autoFilter;
            protection.AllowUsingPivotTables = !pivotTables;
            // The two select flags are negated as well and handed to InitializeSelectionMode
            // together rather than being set one at a time.
            protection.InitializeSelectionMode(!selectLockedCells, !selectUnlockedCells);            
            protection.PasswordInfo.PendingValidationInfo = protectionValidationInfo;
            // The sheet counts as protected when the sheet flag or either the editObjects or
            // editScenarios flag is set.
            protection.PasswordInfo.InitializeIsProtected(sheet || editObjects || editScenarios);
        }

        private static void LoadSheetViewElement(XmlPartManagerBase partManager)
        {
            ((ObjectModelWorksheetPartManager)partManager).LoadSheetViewElement();
        }

        private void LoadSheetViewElement()
        {
            uint workbookViewId;
            bool windowProtection, fShowFormulas, fShowGridLines, fShowRowColHeaders, fShowZerosValues, fRightToLeft, tabSelected,
                showRuler, showOutlineSymbols, defaultGridColor, showWhitespace;

            ST_SheetViewType view;
            string topLeftCell;

            uint colorId, zoomScale, zoomScaleNormal, zoomScaleSheetLayoutView, zoomScalePageLayoutView;

            SpreadsheetMLMain.ReadSheetViewElement(this, out workbookViewId, out windowProtection, out fShowFormulas, out fShowGridLines, out fShowRowColHeaders, out fShowZerosValues, out fRightToLeft, out tabSelected, out showRuler, out showOutlineSymbols, out defaultGridColor, out showWhitespace, out view, out topLeftCell, out colorId, out zoomScale, out zoomScaleNormal, out zoomScaleSheetLayoutView, out zoomScalePageLayoutView);

            WorksheetDisplayOptions options = this._worksheet.DisplayOptions;
            // The options are pushed before the HasLoadedSheetView check, so children of every
            // sheetView element, such as selection, can still find them.
            this.ContextStack.Push(options);

            // Only the first sheetView element's attributes are applied. Any later sheetView
            // returns here after the push.
            if (this._worksheet.HasLoadedSheetView)
                return;

            this._worksheet.HasLoadedSheetView = true;

            // Any colorId other than 64 turns automatic gridline color off. The index itself is
            // stored in every case.
            if (colorId != 64)
                options.UseAutomaticGridlineColor = false;

            options.GridlineColorIndex = (int)colorId;


            options.OrderColumnsRightToLeft = fRightToLeft;
            options.ShowFormulasInCells = fShowFormulas;
            options.ShowGridlines = fShowGridLines;
            options.ShowOutlineSymbols = showOutlineSymbols;
            options.ShowRowAndColumnHeaders = fShowRowColHeaders;
            options.ShowRulerInPageLayoutView = showRuler;
            options.ShowWhitespaceInPageLayoutView = showWhitespace;
            options.ShowZeroValues = fShowZerosValues;
            this._worksheet.IsTabSelected = tabSelected;

            // topLeftCell is parsed as an Excel 2007 A1 address with the invariant culture. It
            // sets the first visible column and row of the unfrozen panes, and when the attribute
            // is absent those settings are untouched.
            if (topLeftCell != null)
            {
                short column;
                int row;
                Utilities.ParseA1CellAddress(topLeftCell, WorkbookFormat.Excel2007, System.Globalization.CultureInfo.InvariantCulture, out column, out row);

                options.UnfrozenPaneSettings.FirstColumnInLeftPane = column;
                options.UnfrozenPaneSettings.FirstRowInTopPane = row;
            }

            options.View = view.ToWorksheetView();
            // Each per-view magnification is passed through EnsureMagnificationIsValid before
            // being stored, which may adjust it. The current zoomScale is stored directly without
            // that step.
            int zs = (int)zoomScaleNormal;
            Utilities.EnsureMagnificationIsValid(ref zs);
            options.MagnificationInNormalView = zs;

            int pgv = (int)zoomScalePageLayoutView;
            Utilities.EnsureMagnificationIsValid(ref pgv);
            options.MagnificationInPageLayoutView = pgv;

            int slv = (int)zoomScaleSheetLayoutView;
            Utilities.EnsureMagnificationIsValid(ref slv);
            options.MagnificationInPageBreakView = slv;

            options.CurrentMagnificationLevel = (int)zoomScale;
        }

        private static void LoadSheetViewsElement(XmlPartManagerBase partManager)
        {
        }

        private static void LoadSlicerElement(XmlPartManagerBase partManager)
        {
            ((ObjectModelWorksheetPartManager)partManager).LoadSlicerElement();
        }

        private void LoadSlicerElement()
        {
            string rid;
            SpreadsheetML2009Main.ReadSlicerElement(this, out rid);

            // The slicer's relationship id must resolve to BinaryData on the active part.
            // Otherwise no slicer is added.
            BinaryData slicerCacheData = this.ExcelDocumentManager.GetRelationshipDataFromActivePart(rid) as BinaryData;
            if (slicerCacheData != null)
                this._worksheet.AddSlicer(slicerCacheData);
        }

        private static void LoadSlicerListElement(XmlPartManagerBase partManager)
        {
        }

        private static void LoadSortConditionElement(XmlPartManagerBase partManager)
        {
            ObjectModelWorksheetPartManager objectModelPartManager = partManager as ObjectModelWorksheetPartManager;
            Worksheet worksheet = objectModelPartManager._worksheet;
            Workbook workbook = worksheet.Workbook;

            // Computed before the element is read. Only a worksheet sort whose SortType is
            // Columns, set by an earlier sortState, indexes conditions by row; an autofilter sort
            // never does.
            bool isColumnSort = !objectModelPartManager._loadingAutoFilter && worksheet.SortSettings.SortType == WorksheetSortType.Columns;

            string reference;
            bool descending;
            ST_SortBy sortBy;
            string customList;
            uint? dxfId;
            ST_IconSetType iconSet;
            uint? iconId;
            SpreadsheetMLMain.ReadSortConditionElement(partManager, out reference, out descending, out sortBy, out customList, out dxfId, out iconSet, out iconId);

            // A condition without a reference is skipped because its offset inside the sort region
            // cannot be computed.
            if (string.IsNullOrEmpty(reference))
                return;

            ObjectModelExcelDocumentManager documentManager = ObjectModelWorksheetPartManager.GetExcelDocumentManager(partManager);

            int row, lastRow;
            short column, lastColumn;
            Utilities.ParseRegionAddress(reference, documentManager.Workbook.CurrentFormat, CellReferenceMode.A1, System.Globalization.CultureInfo.InvariantCulture, null, -1, out row, out column, out lastRow, out lastColumn);

            // The descending flag maps to the enum value 1, and ascending maps to 0.
            SortDirection sortDirection = (SortDirection)(descending ? 1 : 0);

            SortCondition sortCondition;
            switch (sortBy)
            {
                // A value sort with a customList becomes a custom-list condition whose entries are
                // split on commas. For example, "Low,Medium,High" gives three entries.
                case ST_SortBy.Value:
                    if (customList == null)
                        sortCondition = new OrderedSortCondition(sortDirection);
                    else
                        sortCondition = new CustomListSortCondition(sortDirection, customList.Split(','));

                    break;
                case ST_SortBy.CellColor:
                    // Color conditions are built from the differential format index through the
                    // load manager. A null result from these factories skips the condition below.
                    sortCondition = FillSortCondition.CreateFillSortCondition(documentManager.LoadManager, dxfId, sortDirection);
                    break;
                case ST_SortBy.FontColor:
                    sortCondition = FontColorSortCondition.CreateFontColorSortCondition(documentManager.LoadManager, dxfId, sortDirection);
                    break;
                case ST_SortBy.Icon:
                    sortCondition = new IconSortCondition(sortDirection == SortDirection.Ascending, iconSet, iconId);
                    break;
                // Any other sortBy value leaves no condition, so the element is ignored.
                default:
                    return;
            }

            if (sortCondition == null)
                return;

            // Conditions are added only when the target settings already have a region, which the
            // sortState or filter element must set first.
            if (objectModelPartManager._loadingAutoFilter)
            {
                if (worksheet.FilterSettings.Region != null)
                {
                    worksheet.FilterSettings.SortSettings.SortConditions.Add(new RelativeIndex(column - worksheet.FilterSettings.Region.FirstColumnInternal), sortCondition);
                }
            }
            else
            {
                if (worksheet.SortSettings.Region != null)
                {
                    // The key is an offset from the region's start. With region B2:F10 and a row
                    // sort, condition D2:D10 gives 3 - 1 = 2, while a column sort uses the row
                    // offset instead.
                    worksheet.SortSettings.SortConditions.Add(new RelativeIndex(isColumnSort
                        ? row - worksheet.SortSettings.Region.FirstRow
                        : column - worksheet.SortSettings.Region.FirstColumnInternal), sortCondition);
                }
            }
        }        

        private static void LoadSortStateElement(XmlPartManagerBase partManager)
        {
            // Must run before its sortCondition children, since those read the SortType and Region
            // that this handler sets.
            ObjectModelWorksheetPartManager objPartManager = partManager as ObjectModelWorksheetPartManager;

            string reference;
            bool sortByColumn, caseSensitive;
            ST_SortMethod sortMethod;
            SpreadsheetMLMain.ReadSortStateElement(partManager, out reference, out sortByColumn, out caseSensitive, out sortMethod);

            if (string.IsNullOrEmpty(reference))
                return;

            Worksheet worksheet = objPartManager._worksheet;
            Workbook workbook = worksheet.Workbook;

            // For an autofilter, only case sensitivity and the sort method are copied. Its region
            // comes from the filter settings instead.
            if (objPartManager._loadingAutoFilter)
            {
                worksheet.FilterSettings.SortSettings.CaseSensitive = caseSensitive;
                worksheet.FilterSettings.SortSettings.SortMethod = sortMethod;
            }
            else
            {
                worksheet.SortSettings.SortType = sortByColumn ? WorksheetSortType.Columns : WorksheetSortType.Rows;
                worksheet.SortSettings.CaseSensitive = caseSensitive;
                worksheet.SortSettings.SortMethod = sortMethod;

                int row, lastRow;
                short column, lastColumn;
                Utilities.ParseRegionAddress(reference, workbook.CurrentFormat, CellReferenceMode.A1, System.Globalization.CultureInfo.InvariantCulture, null, -1, out row, out column, out lastRow, out lastColumn);

                // The parsed reference is rebuilt as a WorksheetRegionAddress and turned back into
                // an A1 string, which SetRegion then parses in A1 mode.
                WorksheetRegionAddress address = new WorksheetRegionAddress(row, lastRow, column, lastColumn);

                worksheet.SortSettings.SetRegion(address.ToString(false, false, workbook.CurrentFormat, CellReferenceMode.A1, null), CellReferenceMode.A1);
            }
        }

        private static void LoadSqrefElement(XmlPartManagerBase partManager)
        {
            // Sparkline handling gets first claim on sqref. If it consumes the element, neither
            // conditional formatting nor data validation sees it.
            if (SparklinesDeserializer.LoadSqref(partManager))
                return;

            var objectModelPartManager = partManager as ObjectModelWorksheetPartManager;
            var cfInfo = objectModelPartManager != null ? objectModelPartManager.ContextStack.Get<ConditionalFormatInfo>() : null;
            // Conditional formatting on the stack takes precedence. Its region references are
            // parsed into a list and applied through PopulateRegions.
            if (cfInfo != null)
            {
                Worksheet worksheet = cfInfo.Worksheet;

                string s = null;
                Excel2006Main.ReadSqrefElement(partManager, out s);

                List<string> regionRefs = XmlNamespaceDefinitionBase.ParseList<string>(s, ss => ss);

                ConditionalFormatInfo.PopulateRegions(cfInfo, regionRefs);
            }
            else
            {
                // Otherwise the text goes straight into the data validation info's Sqref. With
                // neither context present, the element is left unread.
                DVInfo dvInfo = partManager.ContextStack.Get<DVInfo>();
                if (dvInfo == null)
                    return;

                Excel2006Main.ReadSqrefElement(partManager, out dvInfo.Sqref);
            }
        }

        private static void LoadTabColorElement(XmlPartManagerBase partManager)
        {
            ((ObjectModelWorksheetPartManager)partManager).LoadTabColorElement();
        }

        private void LoadTabColorElement()
        {
            // The color is read with the shared color helper and stored as the worksheet tab's
            // color info.
            this._worksheet.DisplayOptions.TabColorInfo = ObjectModelCommonPartHelpers.LoadColorInfo(this, SpreadsheetMLMain.ReadTabColorElement);
        }

        private static void LoadTablePartElement(XmlPartManagerBase partManager)
        {
            ((ObjectModelWorksheetPartManager)partManager).LoadTablePartElement();
        }

        private void LoadTablePartElement()
        {
            // resolve the table by the rid
            string rid;
            SpreadsheetMLMain.ReadTablePartElement(this, out rid);

            // The table part's relationship id must resolve to a WorksheetTable on the active
            // part. Otherwise nothing is added.
            WorksheetTable wt = this.ExcelDocumentManager.GetRelationshipDataFromActivePart(rid) as WorksheetTable;

            if (wt != null)
                this._worksheet.Tables.InternalAdd(wt);
        }

        private static void LoadTablePartsElement(XmlPartManagerBase partManager)
        {
            uint? count;
            // Reads the count attribute of the tableParts wrapper. The tables themselves are added
            // by LoadTablePartElement for each child.
            SpreadsheetMLMain.ReadTablePartsElement(partManager, out count);
        }

        private static void LoadVElement(XmlPartManagerBase partManager)
        {
            // Both the current row and the cell type pushed by earlier handlers are needed. If
            // either is missing, the value is skipped.
            WorksheetRow row = partManager.ContextStack.Get<WorksheetRow>();
            ST_CellType? valueType = partManager.ContextStack.Get<ST_CellType?>();

            if (row == null || valueType == null)
                return;

            ObjectModelWorksheetPartManager objectModelWorksheetPartManager = (ObjectModelWorksheetPartManager)partManager;
            object cellValue = ObjectModelCommonPartHelpers.LoadVElementHelper(partManager, objectModelWorksheetPartManager._currentColumnIndex);

            // TFS70654: To set data on the current cell and retain properties, call SetCellValueRaw rather than Value 
            // Be sure to set to the appropriate ColumnCellData if this call results in a cell block split (B1)
            // Also Note that there is no need to modify any of the additionalInfo since we aren't changing the objects,
            // just the underlying data values (B2)
            WorksheetCellBlock cellData = row.GetCellBlock(objectModelWorksheetPartManager._currentColumnIndex);
            object formulaOrDataTable = cellData.GetCellValueRaw(row, objectModelWorksheetPartManager._currentColumnIndex, null);

            // When the cell already holds a formula or data table, the parsed value becomes its
            // cached calculated result, so the formula itself is kept.
            if (formulaOrDataTable is Formula || formulaOrDataTable is WorksheetDataTable)
            {
                row.SetCachedCalculatedValue(objectModelWorksheetPartManager._currentColumnIndex, CalcUtilities.CreateExcelCalcValue(cellValue), false);
            }
            else
            {
                WorksheetCellBlock replacementBlock;
                cellData.SetCellValueRaw(row, objectModelWorksheetPartManager._currentColumnIndex, cellValue, out replacementBlock, false, false);
                cellData = replacementBlock ?? cellData; // B1
            }
        }

        private static void LoadWorksheetElement(XmlPartManagerBase partManager)
        {
            ((ObjectModelWorksheetPartManager)partManager).LoadWorksheetElement();
        }

        private void LoadWorksheetElement()
        {
            // As 'Office Excel' might leave out some of the worksheet attributes, we have to default them here.
            this._worksheet.ShowExpansionIndicatorBelowGroup = true;

            this.ContextStack.Push(this._worksheet.PrintOptions);
        }

        private static void LoadWorksheetEndElement(XmlPartManagerBase partManager)
        {
            var manager = partManager as ObjectModelWorksheetPartManager;
            var cfInfo = manager._conditionalFormatInfo;

            // Conditional formatting is committed before the shape cleanup and only when some was
            // collected. The field is cleared afterward so it cannot be committed twice.
            if (cfInfo != null)
            {
                cfInfo.Commit();
                manager._conditionalFormatInfo = null;
            }

            ((ObjectModelWorksheetPartManager)partManager).LoadWorksheetEndElement();
        }

        private void LoadWorksheetEndElement()
        {
            // Since we're now serializing a pict with transparent background we can get an invalid shape
            // due to the vml - in this case the instance of an Shape class since we aren't sure what it
            // really will be. To be safe we'll defer that to the post-processing.
            //
            this._worksheet.Shapes.RemoveInvalidShapes();
        }

        private static uint? ParseShapeId(string id)
        {
            // Returns null for a null id, an id without the prefix, or a suffix that is not an
            // integer. For example, "_x0000_s1025" gives 1025.
            if (id == null)
                return null;

            if (!id.StartsWith(CommentShapeIdPrefix))
                return null;

            int value;
            if (int.TryParse(id.Substring(CommentShapeIdPrefix.Length), out value) == false)
                return null;

            return (uint)value;
        }

        public void PopulateLegacyShapeAndControlCollections(Worksheet worksheet, WorksheetSerializationCache cache)
        {
            // Both lists are replaced on each call, so shapes from a previously processed
            // worksheet are not carried over.
            this._controlShapesInCurrentWorksheet = new List<UnknownShape>();
            this._legacyShapesInCurrentWorksheet = new List<WorksheetShape>();

            // Comment shapes from the serialization cache go first, so they come before any
            // unknown shapes in the legacy list.
            foreach (WorksheetCellComment commentShape in cache.CommentShapes)
            {
                this._legacyShapesInCurrentWorksheet.Add(commentShape);
            }

            PopulateLegacyShapeAndControlCollections(worksheet.Shapes, this._controlShapesInCurrentWorksheet, this._legacyShapesInCurrentWorksheet);
        }

        internal static void PopulateLegacyShapeAndControlCollections(
            WorksheetShapeCollection shapes,
            List<UnknownShape> controlShapesInCurrentWorksheet,
            List<WorksheetShape> legacyShapesInCurrentWorksheet)
        {
            foreach (WorksheetShape shape in shapes)
            {
                // A group is never added itself. Its child shapes are walked recursively with the
                // same lists, so shapes nested at any depth are collected.
                WorksheetShapeGroupBase group = shape as WorksheetShapeGroupBase;

                if (group != null)
                {
                    PopulateLegacyShapeAndControlCollections(
                        group.Shapes, 
                        controlShapesInCurrentWorksheet,
                        legacyShapesInCurrentWorksheet);

                    continue;
                }

                UnknownShape unknownShape = shape as UnknownShape;
                // Only unknown shapes that carry 2007 shape data are collected. Other shape types
                // are passed over.
                if (unknownShape != null && unknownShape.ShapeData2007 != null)
                {
                    legacyShapesInCurrentWorksheet.Add(unknownShape);
                    // A shape counts as a control only when its control data has the ActiveX
                    // content type. Such shapes end up in both lists.
                    if (unknownShape.ControlData2007 != null && unknownShape.ControlData2007.ContentType == "application/vnd.ms-office.activeX+xml")
                    {
                        controlShapesInCurrentWorksheet.Add(unknownShape);
                    }
                }
            }
        }

    }
}
