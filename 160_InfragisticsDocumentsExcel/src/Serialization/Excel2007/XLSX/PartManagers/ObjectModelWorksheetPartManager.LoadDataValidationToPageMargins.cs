/*
 * Reads worksheet XML elements, from data validation through page margins, and applies what they
 * describe to the worksheet object model. Static handlers take an XmlPartManagerBase, and many
 * cast it to ObjectModelWorksheetPartManager and forward to an instance method. The handlers share
 * state through the ContextStack, which carries the active DVInfo, WorksheetRow,
 * FormattedStringElement, CustomView and PrintOptionsBase, and through fields such as the
 * worksheet, the current column index and two formula caches. Data validation spans several calls:
 * the start element pushes a DVInfo, formula child elements fill in its text, and the end element
 * attaches the rule and parses the formulas. A shared formula's master cell must be read before
 * the cells that refer to it by si.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
#region Infragistics Source Cleanup Region

using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
using Infragistics.Documents.OfficeOpenXml.Excel;
using Infragistics.Documents.OfficeOpenXml.Excel.PartManagers;
using Infragistics.Documents.Core.Packaging;
using Infragistics.Documents.Excel.FormulaUtilities;
using Infragistics.Documents.Excel;
using Infragistics.Documents.Excel.Serialization;
using Infragistics.Documents.Excel.Serialization.Excel2007.XLSX;
using Infragistics.Documents.Excel.Filtering;
using NamespaceDefinitions = Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions;

#endregion // Infragistics Source Cleanup Region

namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers
{
    internal sealed partial class ObjectModelWorksheetPartManager : WorksheetPartManager
    {
        /// <summary>
        /// This is the column of the cell being read. Formulas and inline strings for the current
        /// row are applied to it.
        /// </summary>
        /// <summary>
        /// Holds the master formula of each shared group, keyed by its si value.
        /// </summary>
        /// <summary>
        /// Holds parsed normal formulas, keyed by formula text after preprocessing.
        /// </summary>

        private void LoadDataValidationElement()
        {
            ST_DataValidationType dataValidationType;
            ST_DataValidationErrorStyle dataValidationErrorStyle;
            ST_DataValidationImeMode dataValidationImeMode;
            ST_DataValidationOperator dataValidationOperator;
            bool allowBlank, showDropDown, showInputMessage, showErrorMessage;
            string errorTitle, error, promptTitle, prompt;

            // DVInfo gathers the rule, the sqref and the raw formula text for one data validation
            // across the start element, its formula children and the end element.
            DVInfo dvInfo = new DVInfo();

            // The 2009 extension element and the main SpreadsheetML element are read by different
            // readers; only the main reader fills dvInfo.Sqref, and the end handler adds the rule
            // only when Sqref is non-null.
            if (this.XmlReadManager.CurrentElementName.GetStrictQualifiedName(this.DocumentManager) == "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/dataValidation")
            {
                NamespaceDefinitions.SpreadsheetML2009Main.ReadDataValidationElement(
                    this, out dataValidationType, out dataValidationErrorStyle, out dataValidationImeMode, out dataValidationOperator,
                    out allowBlank, out showDropDown, out showInputMessage, out showErrorMessage, out errorTitle, out error,
                    out promptTitle, out prompt);
            }
            else
            {
                NamespaceDefinitions.SpreadsheetMLMain.ReadDataValidationElement(
                    this, out dvInfo.Sqref, out dataValidationType, out dataValidationErrorStyle, out dataValidationImeMode, out dataValidationOperator,
                    out allowBlank, out showDropDown, out showInputMessage, out showErrorMessage, out errorTitle, out error,
                    out promptTitle, out prompt);
            }

            // The validation type picks the rule class. The five numeric-style types also need an
            // operator: Between and NotBetween give a two-constraint rule, and the six comparison
            // operators give a one-constraint rule.
            DataValidationRule rule;
            switch (dataValidationType)
            {
                case ST_DataValidationType.Any:
                    rule = new AnyValueDataValidationRule();
                    break;
                case ST_DataValidationType.List:
                    ListDataValidationRule listRule = new ListDataValidationRule();
                    // The showDropDown attribute, when true, hides the in-cell list, so the rule's
                    // flag is set to its opposite: showDropDown false gives ShowDropdown true.
                    listRule.ShowDropdown = !showDropDown;
                    rule = listRule;
                    break;
                case ST_DataValidationType.Custom:
                    rule = new CustomDataValidationRule();
                    break;
                case ST_DataValidationType.DateTime:
                case ST_DataValidationType.Decimal:
                case ST_DataValidationType.Integer:
                case ST_DataValidationType.TextLength:
                case ST_DataValidationType.Time:
                    switch (dataValidationOperator)
                    {
                        case ST_DataValidationOperator.Between:
                        case ST_DataValidationOperator.NotBetween:
                            rule = new TwoConstraintDataValidationRule((TwoConstraintDataValidationOperator)XlsxUtilities.ToDataValidationOperatorType(dataValidationOperator),
                                (DataValidationCriteria)XlsxUtilities.ToDataValidationType(dataValidationType));
                            break;
                        case ST_DataValidationOperator.EqualTo:
                        case ST_DataValidationOperator.GreaterThan:
                        case ST_DataValidationOperator.GreaterThanOrEqualTo:
                        case ST_DataValidationOperator.LessThan:
                        case ST_DataValidationOperator.LessThanOrEqualTo:
                        case ST_DataValidationOperator.NotEqualTo:
                            rule = new OneConstraintDataValidationRule((OneConstraintDataValidationOperator)XlsxUtilities.ToDataValidationOperatorType(dataValidationOperator),
                                (DataValidationCriteria)XlsxUtilities.ToDataValidationType(dataValidationType));
                            break;
                        default:
                            // For an operator not listed here, the method returns before pushing
                            // DVInfo, so this validation produces no rule.
                            return;
                    }
                    break;
                default:
                    // For an unrecognized validation type, the method also returns without pushing
                    // a context, and no rule is added.
                    return;
            }

            // The error and prompt texts go through DataValidationUnescapeDescription before they
            // are stored as message descriptions; the titles are stored as read.
            error = DataValidationUnescapeDescription(error);
            prompt = DataValidationUnescapeDescription(prompt);

            // Every rule, whatever its type, gets the same blank, error style, IME and message
            // settings from the element's attributes.
            rule.AllowNullInternal = allowBlank;
            rule.ErrorStyle = XlsxUtilities.ToDataValidationErrorStyle(dataValidationErrorStyle);
            rule.ImeMode = XlsxUtilities.ToDataValidationImeMode(dataValidationImeMode);
            rule.ShowInputMessage = showInputMessage;
            rule.ShowErrorMessageForInvalidValue = showErrorMessage;
            rule.InputMessageTitle = promptTitle;
            rule.InputMessageDescription = prompt;
            rule.ErrorMessageTitle = errorTitle;
            rule.ErrorMessageDescription = error;
            dvInfo.Rule = rule;

            // The pushed DVInfo is what the formula1, formula2 and xm:f handlers and
            // LoadDataValidationEndElement later look up.
            this.ContextStack.Push(dvInfo);
        }

        /// <summary>
        /// Forwards to the instance method; the cast requires the part manager to be an
        /// ObjectModelWorksheetPartManager.
        /// </summary>
        private static void LoadDataValidationEndElement(XmlPartManagerBase partManager)
        {
            ((ObjectModelWorksheetPartManager)partManager).LoadDataValidationEndElement();
        }

        private void LoadDataValidationEndElement()
        {
            // The end element completes the validation built by LoadDataValidationElement and the
            // formula handlers.
            DVInfo dvInfo = this.ContextStack.Get<DVInfo>();

            // Without an sqref, a rule or an active DVInfo, nothing is added and no formulas are
            // parsed.
            if (dvInfo == null || dvInfo.Sqref == null || dvInfo.Rule == null)
                return;

            // The sqref is read in A1 mode and may hold several space-separated regions, all added
            // to one reference collection.
            WorksheetReferenceCollection refs = new WorksheetReferenceCollection(this._worksheet);
            refs.Add(dvInfo.Sqref, CellReferenceMode.A1);

            // The rule is attached to the worksheet before its formulas are parsed; the formulas
            // are then stored through the rule's SetFormula1 and SetFormula2 callbacks.
            this._worksheet.DataValidationRules.AddInternal(dvInfo.Rule, refs);

            WorksheetCell contextCell;

            // Excel seems to parse the Formulas which refer to named ranges or multiple regions
            // (space character in the sqref) in the context of A1.
            if (refs.Regions.Count == 1 && dvInfo.Sqref.IndexOf(' ') < 0)
                contextCell = refs.TopLeftCell;
            else
                contextCell = this._worksheet.GetCell("A1", CellReferenceMode.A1);

            // Each formula is parsed relative to the context cell with the rule's FormulaType. For
            // sqref "B2:C5" the context is B2; for "A1:A3 C1:C3" the space forces A1.
            if (dvInfo.Formula1 != null)
                LoadCT_FormulaElement(this, contextCell, dvInfo.Formula1, dvInfo.Rule.FormulaType, dvInfo.Rule.SetFormula1);

            // Formula2 is only present for two-constraint rules, so a null Formula2 is skipped.
            if (dvInfo.Formula2 != null)
                LoadCT_FormulaElement(this, contextCell, dvInfo.Formula2, dvInfo.Rule.FormulaType, dvInfo.Rule.SetFormula2);
        }

        /// <summary>
        /// Both branches read the dataValidations attributes into locals; the values are not
        /// applied to the worksheet here.
        /// </summary>
        private static void LoadDataValidationsElement(XmlPartManagerBase partManager)
        {
            if (partManager.XmlReadManager.CurrentElementName.GetStrictQualifiedName(partManager.DocumentManager) == "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/dataValidations")
            {
                bool disablePrompts;
                uint? xWindow, yWindow, count;

                NamespaceDefinitions.SpreadsheetML2009Main.ReadDataValidationsElement(partManager, out disablePrompts, out xWindow, out yWindow, out count);
            }
            else
            {
                bool disablePrompts;
                uint? xWindow, yWindow, count;

                NamespaceDefinitions.SpreadsheetMLMain.ReadDataValidationsElement(partManager, out disablePrompts, out xWindow, out yWindow, out count);
            }
        }

        /// <summary>
        /// The dimension reference is read into a local and not applied to the worksheet.
        /// </summary>
        private static void LoadDimensionElement(XmlPartManagerBase partManager)
        {
            string @ref;

            NamespaceDefinitions.SpreadsheetMLMain.ReadDimensionElement(partManager, out @ref);
        }

        /// <summary>
        /// Forwards to the instance method; the cast requires an ObjectModelWorksheetPartManager.
        /// </summary>
        private static void LoadDrawingElement(XmlPartManagerBase partManager)
        {
            ((ObjectModelWorksheetPartManager)partManager).LoadDrawingElement();
        }

        /// <summary>
        /// Attaches the shapes already loaded for this sheet's drawing part to the worksheet.
        /// </summary>
        private void LoadDrawingElement()
        {
            string id;

            NamespaceDefinitions.SpreadsheetMLMain.ReadDrawingElement(this, out id);

            ObjectModelExcelDocumentManager dm = this.ExcelDocumentManager;
            WorkbookLoadManagerExcel2007 lm = dm.LoadManager;

            // The relationship id from the element is resolved against the active part, and its
            // target path is the key under which the load manager grouped root-level shapes.
            IPackageRelationship rel = dm.GetRelationshipFromActivePart(id);
            string drawingName = PackageUtilities.GetTargetPartPath(rel).OriginalString;

            List<WorksheetShape> shapes;

            // If no shapes were recorded for that drawing part, nothing is attached.
            if (lm.RootLevelShapesByDrawingPartName.TryGetValue(drawingName, out shapes))
            {
                foreach (WorksheetShape shape in shapes)
                    lm.AttachRootLevelShapeToWorksheet(this._worksheet, shape);
            }
        }

        /// <summary>
        /// The ext element's uri is read into a local and not used here.
        /// </summary>
        private static void LoadExtElement(XmlPartManagerBase partManager)
        {
            string uri;

            NamespaceDefinitions.SpreadsheetMLMain.ReadExtElement(partManager, out uri);
        }

        private static void LoadExtLstElement(XmlPartManagerBase partManager)
        {
        }

        /// <summary>
        /// Reads a cell formula (f element) and applies it to the cell at the current row and
        /// _currentColumnIndex; a cell outside an active row is ignored.
        /// </summary>
        private static void LoadFElement(XmlPartManagerBase partManager)
        {
            ObjectModelWorksheetPartManager opm = (ObjectModelWorksheetPartManager)partManager;

            // Get the active Row.
            WorksheetRow row = partManager.ContextStack.Get<WorksheetRow>();
            if (row == null)
                return;

            ST_CellFormulaType cellFormulaType;
            bool dt2D, dtr, del1, del2, ca;
            string @ref, t1, t2;
            bool bx;
            uint? si;
            bool aca;
            string formula;

            // The reader returns the formula type, data table flags (dt2D, dtr, del1, del2), input
            // cell references t1 and t2, the ca recalculation flag, the shared index si and the
            // formula text.
            NamespaceDefinitions.SpreadsheetMLMain.ReadFElement(partManager, out cellFormulaType, out aca, out @ref, out dt2D, out dtr, out del1, out del2, out t1, out t2, out ca, out si, out bx, out formula);

            Worksheet worksheet = row.Worksheet;
            ObjectModelExcelDocumentManager documentManager = GetExcelDocumentManager(partManager);
            Workbook workbook = documentManager.Workbook;

            WorksheetCell t1Cell = null;
            WorksheetCell t2Cell = null;

            // t1 and t2 are resolved to cells only when the address parses; otherwise the input
            // cell stays null.
            if (t1 != null)
            {
                short t1ColumnIndex;
                int t1RowIndex;
                // The t1 value always contains an A1-style reference.
                if (Utilities.ParseA1CellAddress(t1, WorkbookFormat.Excel2007, CultureInfo.InvariantCulture, out t1ColumnIndex, out t1RowIndex))
                {
                    t1Cell = worksheet.Rows[t1RowIndex].Cells[t1ColumnIndex];
                }
            }

            if (t2 != null)
            {
                short t2ColumnIndex;
                int t2RowIndex;
                // The t2 value always contains an A1-style reference.
                if (Utilities.ParseA1CellAddress(t2, WorkbookFormat.Excel2007, CultureInfo.InvariantCulture, out t2ColumnIndex, out t2RowIndex))
                {
                    t2Cell = worksheet.Rows[t2RowIndex].Cells[t2ColumnIndex];
                }
            }

            // The ref attribute gives the array, data table or shared formula range; it stays null
            // when absent.
            WorksheetRegion reference = @ref == null ? null : Utilities.ParseA1RegionAddress(@ref, worksheet, CultureInfo.InvariantCulture);

            // The formula text is preprocessed before the switch, so cache keys and parsing both
            // use the preprocessed text.
            WorkbookLoadManagerExcel2007.PreprocessLoadedFormula(ref formula);

            Formula parsedFormula;

            switch (cellFormulaType)
            {
                // A normal formula is parsed in the context of the current row and column.
                case ST_CellFormulaType.normal:
                    if (formula != null)
                    {
                        FormulaType type = FormulaType.Formula;

                        FormulaContext context = FormulaParser.CreateFormulaContext(documentManager.Workbook, worksheet, row, opm._currentColumnIndex, CultureInfo.InvariantCulture, CellReferenceMode.A1, type);

                        // Duplicate formulas are unnecessarily reparsed. These duplicates
                        // don't have any references since those would make it not be
                        // a duplicate so we can simply avoid reparsing those.
                        //
                        if (documentManager.LoadManager.IsDuplicateFormulaParsingOptimized && opm._parsedNormalFormulas.TryGetValue(formula, out parsedFormula))
                        {
                            // ensure we clone so changing the formula of one cell doesn't impact
                            // the formula applied to another cell.
                            parsedFormula = parsedFormula.Clone();
                        }
                        else
                        {
                            // Every parse result is stored in _parsedNormalFormulas even when the
                            // duplicate optimization is off; a later duplicate with the
                            // optimization on gets a clone of it.
                            parsedFormula = Formula.Parse(formula, type, context, documentManager.LoadManager.OrderedExternalReferences);

                            opm._parsedNormalFormulas[formula] = parsedFormula;
                        }

                        // IsDirtyOnLoad is set only when ca is true, so a false ca leaves the
                        // formula's default in place.
                        if (ca)
                            parsedFormula.IsDirtyOnLoad = ca;

                        parsedFormula.ApplyTo(row, opm._currentColumnIndex, ApplyFormulaFlags.None);
                    }

                    break;
                // An array formula is parsed without a cell context and applied to the whole ref
                // region; without a ref it is parsed but not applied.
                case ST_CellFormulaType.array:
                    if (formula != null)
                    {
                        FormulaType type = FormulaType.ArrayFormula;
                        parsedFormula = Formula.Parse(formula, CellReferenceMode.A1, type, workbook.CurrentFormat,
                            CultureInfo.InvariantCulture, documentManager.LoadManager.OrderedExternalReferences);

                        if (ca)
                            parsedFormula.IsDirtyOnLoad = ca;

                        if (reference != null)
                            parsedFormula.ApplyTo(reference);
                    }

                    break;
                // A data table has no formula text; its ref covers only the result cells, so it is
                // widened by one row above and one column to the left. For ref B2:D5 the stored
                // region becomes A1:D5.
                case ST_CellFormulaType.dataTable:
                    if (reference != null)
                    {
                        // Normalize the region reference so the input cells can be determined.
                        //
                        reference = worksheet.GetCachedRegion(reference.FirstRow - 1, reference.FirstColumn - 1,
                            reference.LastRow, reference.LastColumn);

                        WorksheetCell rowInputCell = null, colInputCell = null;

                        // With dt2D both inputs are used, t1 for rows and t2 for columns;
                        // otherwise dtr decides whether t1 is the row input or the column input.
                        if (dt2D)
                        {
                            rowInputCell = t1Cell;
                            colInputCell = t2Cell;
                        }
                        else if (dtr)
                        {
                            rowInputCell = t1Cell;
                        }
                        else
                        {
                            colInputCell = t1Cell;
                        }

                        worksheet.DataTables.Add(reference, colInputCell, rowInputCell);
                    }
                    break;
                // The master cell of a shared group carries the formula text; follower cells carry
                // only si and an empty formula.
                case ST_CellFormulaType.shared:
                    if (formula != null)
                    {
                        // Parse as a shared formula first so an invalid formula is reported.
                        FormulaParseException parseException;
                        // The first parse, as a shared formula at the master's row and column, is
                        // used only to surface a parse error, which is thrown.
                        parsedFormula = FormulaParser.ParseFormula(formula, CellReferenceMode.A1, FormulaType.SharedFormula, workbook.CurrentFormat,
                            CultureInfo.InvariantCulture, documentManager.LoadManager.OrderedExternalReferences, row.Index, opm._currentColumnIndex, out parseException);

                        if (parseException != null)
                            throw parseException;

                        // The formula is then parsed as a normal formula and converted to a shared
                        // formula anchored at the master cell's row and column.
                        parsedFormula = Formula.Parse(formula, CellReferenceMode.A1, FormulaType.Formula, workbook.CurrentFormat,
                            CultureInfo.InvariantCulture, documentManager.LoadManager.OrderedExternalReferences);
                        parsedFormula = parsedFormula.ToSharedFormula(row.Index, opm._currentColumnIndex, workbook.CurrentFormat);

                        if (ca)
                            parsedFormula.IsDirtyOnLoad = ca;

                        // The ref region is registered with the worksheet as the extent of this
                        // shared formula before the formula is applied to the master cell.
                        worksheet.OnSharedFormulaApplied(parsedFormula, worksheet.GetRegion(@ref, CellReferenceMode.A1));
                        parsedFormula.ApplyTo(row, opm._currentColumnIndex, ApplyFormulaFlags.None);

                        // The formula read back from the cell, not parsedFormula, is stored under
                        // si so followers use what the cell actually holds.
                        if (si.HasValue)
                            opm._sharedFormulas.Add((int)si.Value, row.GetCellFormulaInternal(opm._currentColumnIndex));
                    }
                    else if (si.HasValue && opm._sharedFormulas.TryGetValue((int)si.Value, out parsedFormula))
                    {
                        // A follower reuses the master's formula, shifted from the master cell to
                        // the current cell. If no master was stored for si, the follower cell gets
                        // no formula.
                        parsedFormula.ApplyTo(parsedFormula.OwningCellRow, parsedFormula.OwningCellColumnIndex, row, opm._currentColumnIndex, ApplyFormulaFlags.None);
                    }
                    break;
            }
        }

        /// <summary>
        /// Handles the xm:f element, which may belong to a sparkline, a conditional format or an
        /// extension data validation; they are tried in that order.
        /// </summary>
        private static void LoadFElement_XM(XmlPartManagerBase partManager)
        {
            // When the sparkline deserializer consumes the element, no other handling applies.
            if (SparklinesDeserializer.LoadF(partManager))
                return;

            ObjectModelWorksheetPartManager opm = (ObjectModelWorksheetPartManager)partManager;

            // Inside a conditional format context the element is handled by the 2006 loader
            // instead.
            if (opm != null && opm.ContextStack.Get<ConditionalFormatInfo>() != null)
            {
                LoadFElement2006(partManager);
                return;
            }

            // If there is no active data validation context then no context is necessary.
            DVInfo activeDV = partManager.ContextStack.Get<DVInfo>();

            if (activeDV == null)
                return;

            string formula;

            NamespaceDefinitions.Excel2006Main.ReadFElement(partManager, out formula);

            // Formula1IsActive is set by the formula1 and formula2 extension handlers, so the text
            // goes to whichever extension wrapper is open. For x14:formula2 it is false and the
            // text goes to Formula2.
            if (activeDV.Formula1IsActive)
                activeDV.Formula1 = formula;
            else
                activeDV.Formula2 = formula;
        }

        /// <summary>
        /// Creates the worksheet column filter for a filterColumn once its child elements have
        /// built column.Filter.
        /// </summary>
        private static void LoadFilterColumnEndElement(XmlPartManagerBase partManager)
        {
            ObjectModelTablePartManager.FilterColumnElementContext column = partManager.ContextStack.Get<ObjectModelTablePartManager.FilterColumnElementContext>();
            Worksheet worksheet = ((ObjectModelWorksheetPartManager)partManager)._worksheet;

            if (column == null || null == worksheet)
                return;

            if (column.Filter == null)
                return;

            CustomView view = partManager.ContextStack.Get<CustomView>();

            // Inside a custom view, the filter goes into that view's filter settings for this
            // worksheet; otherwise it goes into the worksheet's own settings.
            WorksheetFilterSettings settings = view != null ? view.GetFilterSettings(worksheet, true) : worksheet.FilterSettings;
            WorksheetColumnFilter filter = new WorksheetColumnFilter(settings, column.ColumnIndex);

            // The new column filter and the loaded filter are linked in both directions before the
            // column filter is added to the settings.
            filter.InitializeFilter(column.Filter);
            column.Filter.SetOwner(filter);
            settings.AddFilter(filter);
        }

        /// <summary>
        /// Stores the formula1 text on the active DVInfo; it is parsed later by
        /// LoadDataValidationEndElement.
        /// </summary>
        private static void LoadFormula1Element(XmlPartManagerBase partManager)
        {
            DVInfo context = partManager.ContextStack.Get<DVInfo>();

            if (context == null)
                return;

            string formula;

            NamespaceDefinitions.SpreadsheetMLMain.ReadFormula1Element(partManager, out formula);
            context.Formula1 = formula;
        }

        /// <summary>
        /// Marks that xm:f text read next belongs to Formula1 of the extension data validation.
        /// </summary>
        private static void LoadFormula1_ExtElement(XmlPartManagerBase partManager)
        {
            DVInfo context = partManager.ContextStack.Get<DVInfo>();

            if (context == null)
                return;

            context.Formula1IsActive = true;
        }

        // Formula2 is the second element within the DataValidation.
        private static void LoadFormula2Element(XmlPartManagerBase partManager)
        {
            // Formula2 text is stored for the end element to parse, like Formula1.
            DVInfo context = partManager.ContextStack.Get<DVInfo>();

            if (context == null)
                return;

            string formula;

            NamespaceDefinitions.SpreadsheetMLMain.ReadFormula2Element(partManager, out formula);
            context.Formula2 = formula;
        }

        /// <summary>
        /// Marks that xm:f text read next belongs to Formula2.
        /// </summary>
        private static void LoadFormula2_ExtElement(XmlPartManagerBase partManager)
        {
            DVInfo context = partManager.ContextStack.Get<DVInfo>();

            if (context == null)
                return;

            context.Formula1IsActive = false;
        }

        /// <summary>
        /// Loads the headerFooter element.
        /// </summary>
        internal static void LoadHeaderFooterElement(XmlPartManagerBase partManager)
        {
            // The print options come from the context stack, so the same handler serves any owner
            // that pushed a PrintOptionsBase; without one, the element is ignored.
            PrintOptionsBase printOptions = partManager.ContextStack.Get<PrintOptionsBase>();

            if (printOptions == null)
                return;

            bool differentOddEven;
            bool differentFirst;
            bool scaleWithDocument;
            bool alignWithMargins;

            // Only the margin alignment and document scaling flags are applied; the odd/even and
            // first-page flags are read but not stored.
            NamespaceDefinitions.SpreadsheetMLMain.ReadHeaderFooterElement(
                partManager, out differentOddEven, out differentFirst, out scaleWithDocument, out alignWithMargins);

            printOptions.AlignHeadersAndFootersWithMargins = alignWithMargins;
            printOptions.ScaleHeadersAndFootersWithDocument = scaleWithDocument;
        }

        /// <summary>
        /// Forwards to the instance method; the cast requires an ObjectModelWorksheetPartManager.
        /// </summary>
        private static void LoadHyperlinkElement(XmlPartManagerBase partManager)
        {
            ((ObjectModelWorksheetPartManager)partManager).LoadHyperlinkElement();
        }

        /// <summary>
        /// Builds a WorksheetHyperlink from the ref, relationship target, location, tooltip and
        /// display text and adds it to the worksheet.
        /// </summary>
        private void LoadHyperlinkElement()
        {
            string reference, rId;
            string location, tooltip, display;

            NamespaceDefinitions.SpreadsheetMLMain.ReadHyperlinkElement(this, out reference, out rId, out location, out tooltip, out display);

            // The ref can be a single address or range.
            WorksheetRegion hyperlinkRegion = _worksheet.GetRegion(reference, CellReferenceMode.A1, null);

            // If the display is not set then use the value from the first cell
            // in the region.
            if (display == null)
            {
                // we need to use this object model api to retrieve the value in the
                // cell.
                object value = hyperlinkRegion.TopRow.GetCellValueRaw(hyperlinkRegion.FirstColumnInternal);

                // if the value is a string then use it.
                if (WorksheetCellBlock.IsStringValue(value))
                    display = value.ToString();
            }
            // target stays null when there is no rId or when the relationship data is neither a
            // Uri nor a string; then only location contributes.
            string target = null;

            if (rId != null)
            {
                object relData = this.DocumentManager.GetRelationshipDataFromActivePart(rId);

                // if an absolute uri then we can use that directly but otherwise
                // we need to convert it to a string
                Uri relUri = relData as Uri;
                if (relUri != null)
                {
                    // Absolute URIs other than file URIs are escaped; if escaping the ToString
                    // form throws, the OriginalString is escaped instead.
                    if (relUri.IsAbsoluteUri && relUri.Scheme.ToLower() != System.Uri.UriSchemeFile)
                    {
                        // The ToString method doesn't return an escaped string so we need
                        // to use the static method.
                        try
                        {
                            target = Uri.EscapeUriString(relUri.ToString());
                        }
                        catch
                        {
                            target = Uri.EscapeUriString(relUri.OriginalString);
                        }
                    }
                    else
                    {
                        // An absolute file URI becomes a local file system path, and a relative
                        // URI is kept as text, falling back to OriginalString if ToString throws.
                        if (relUri.IsAbsoluteUri)
                        {
                            target = relUri.LocalPath;
                        }
                        else
                        {
                            try
                            {
                                target = relUri.ToString();
                            }
                            catch
                            {
                                target = relUri.OriginalString;
                            }
                        }
                    }
                }
                else if (relData is string)
                {
                    target = (string)relData;
                }
            }

            // The workbook combines the external target and the in-document location into one
            // value that may or may not be a string.
            object targetAndLocation = WorkbookLoadManager.CombineHyperlinkTargetAndLocation(this._worksheet.Workbook, target, location);
            WorksheetHyperlink hyperlink = new WorksheetHyperlink(hyperlinkRegion, targetAndLocation, display, tooltip);

            // When the location matches the combined target, flag the hyperlink as having
            // an invalid target location so it is not saved that way in xlsx.
            //
            hyperlink.IsInvalidTargetLocation = location != null && targetAndLocation is string && location == (string)targetAndLocation;

            // Each hyperlink element adds one hyperlink, covering the whole ref region.
            this._worksheet.Hyperlinks.Add(hyperlink);
        }

        private static void LoadHyperlinksElement(XmlPartManagerBase partManager)
        {
        }

        /// <summary>
        /// Starts an inline string; the pushed FormattedStringElement collects the text and runs
        /// until LoadIsEndElement applies it.
        /// </summary>
        private static void LoadIsElement(XmlPartManagerBase partManager)
        {
            partManager.ContextStack.Push(new FormattedStringElement());
        }

        private static void LoadIsEndElement(XmlPartManagerBase partManager)
        {
            // Both the active row and the collected string must be present, or the inline string
            // is dropped.
            WorksheetRow row = partManager.ContextStack.Get<WorksheetRow>();

            FormattedStringElement formattedString = partManager.ContextStack.Get<FormattedStringElement>();

            if (row == null || formattedString == null)
                return;

            ObjectModelWorksheetPartManager opm = (ObjectModelWorksheetPartManager)partManager;

            // If the string has formatting runs then we need to treat this as a formatted
            // string so we can preserve the runs.
            //
            if (formattedString.HasFormatting)
                row.SetCellValue(opm._currentColumnIndex, formattedString);
            else
                row.SetCellValue(opm._currentColumnIndex, formattedString.UnformattedString);
        }

        /// <summary>
        /// Forwards to the instance method; the cast requires an ObjectModelWorksheetPartManager.
        /// </summary>
        private static void LoadLegacyDrawingElement(XmlPartManagerBase partManager)
        {
            ((ObjectModelWorksheetPartManager)partManager).LoadLegacyDrawingElement();
        }

        /// <summary>
        /// Matches the VML shapes of the sheet's legacy drawing with cell comments and shapes
        /// already loaded, applying the VML data to each.
        /// </summary>
        private void LoadLegacyDrawingElement()
        {
            string legacyDrawingRelationshipId;
            NamespaceDefinitions.SpreadsheetMLMain.ReadLegacyDrawingElement(this, out legacyDrawingRelationshipId);

            ObjectModelExcelDocumentManager excelDocumentManager = this.ExcelDocumentManager;

            // get access to the relationship
            IPackageRelationship legacyDrawingRelationship = excelDocumentManager.ActivePart.GetRelationship(legacyDrawingRelationshipId);

            // Only internal relationships are followed; a missing or external target leaves the
            // sheet unchanged.
            if (legacyDrawingRelationship == null || legacyDrawingRelationship.TargetMode != RelationshipTargetMode.Internal)
                return;

            // The legacy drawing part must already have been loaded into a list of
            // LegacyShapeData; otherwise nothing is applied.
            List<LegacyShapeData> legacyShapes = excelDocumentManager.GetPartData(legacyDrawingRelationship) as List<LegacyShapeData>;

            if (legacyShapes == null)
                return;

            string vmlDocumentPartName = PackageUtilities.GetTargetPartPath(legacyDrawingRelationship).OriginalString;

            // The VML part is removed from LegacyDrawingDocuments once its shapes are applied
            // here.
            excelDocumentManager.LoadManager.LegacyDrawingDocuments.Remove(vmlDocumentPartName);

            List<WorksheetCellCommentData> preVmlCommentData = null;

            // find the cell comments relationship - it points to the part holding the comment data.
            foreach (IPackageRelationship relationship in excelDocumentManager.ActivePart.GetRelationships())
            {
                if (relationship.RelationshipType != ObjectModelCommentsPartManager.Instance.GetRelationshipType(excelDocumentManager.Conformance))
                    continue;

                preVmlCommentData = excelDocumentManager.GetPartData(relationship) as List<WorksheetCellCommentData>;
                break;
            }

            if (preVmlCommentData == null)
                preVmlCommentData = new List<WorksheetCellCommentData>();

            // Comments are indexed by cell address so each VML comment shape can find its comment;
            // Dictionary.Add throws if two entries share an address.
            Dictionary<WorksheetCellAddress, WorksheetCellCommentData> preVmlCommentDataByAddress = new Dictionary<WorksheetCellAddress, WorksheetCellCommentData>();

            foreach (WorksheetCellCommentData data in preVmlCommentData)
                preVmlCommentDataByAddress.Add(new WorksheetCellAddress(data.RowIndex, data.ColumnIndex), data);

            foreach (LegacyShapeData shapeData in legacyShapes)
            {
                // Shape data will only have a Row/Column if it is a comment.
                if (shapeData.Row.HasValue && shapeData.Column.HasValue)
                {
                    WorksheetRow row = _worksheet.Rows[shapeData.Row.Value];
                    short columnIndex = (short)shapeData.Column.Value;
                    WorksheetCellAddress address = new WorksheetCellAddress(row.Index, columnIndex);

                    WorksheetCellCommentData cellCommentData;

                    if (preVmlCommentDataByAddress.TryGetValue(address, out cellCommentData))
                    {
                        WorksheetCellComment commentData = cellCommentData.Comment;

                        ApplyLegacyShapeData(commentData, shapeData);

                        row.SetCellCommentInternal(columnIndex, commentData);
                        continue;
                    }
                }

                // Shapes not matched to a comment are found by shape id; a shape without an id is
                // skipped.
                uint? shapeId = GetShapeId(shapeData);

                if (shapeId != null)
                {
                    WorksheetShapeCollection containingCollection;
                    WorksheetShape worksheetShape = this._worksheet.GetShapeById(shapeId.Value, out containingCollection);

                    UnknownShape unknownShape = worksheetShape as UnknownShape;

                    // An existing shape that is not an UnknownShape is wrapped in a new
                    // UnknownShape and removed from its collection so the wrapper can take its
                    // place; with no existing shape, the wrapper goes into the worksheet's Shapes.
                    if (unknownShape == null)
                    {
                        unknownShape = worksheetShape == null ? new UnknownShape() : new UnknownShape(worksheetShape);

                        if (worksheetShape == null)
                            containingCollection = this._worksheet.Shapes;
                        else
                            containingCollection.Remove(worksheetShape);
                    }

                    unknownShape.ShapeData2007 = shapeData;
                    ApplyLegacyShapeData(unknownShape, shapeData);

                    // Cache the shape so a comment loaded later can reference it.
                    //
                    excelDocumentManager.LoadManager.LoadedLegacyShapesByShapeId[unknownShape.ShapeId] = unknownShape;

                    // Only one shape can have a particular id so use the containing collection.
                    containingCollection.Add(unknownShape);
                }
            }
        }

        /// <summary>
        /// Forwards to the instance method; the cast requires an ObjectModelWorksheetPartManager.
        /// </summary>
        private static void LoadLegacyDrawingHFElement(XmlPartManagerBase partManager)
        {
            ((ObjectModelWorksheetPartManager)partManager).LoadLegacyDrawingHFElement();
        }

        /// <summary>
        /// Stores the VML used for header and footer pictures on the worksheet, together with its
        /// parsed shapes.
        /// </summary>
        private void LoadLegacyDrawingHFElement()
        {
            string legacyDrawingRelationshipId;
            NamespaceDefinitions.SpreadsheetMLMain.ReadLegacyDrawingHFElement(this, out legacyDrawingRelationshipId);

            ObjectModelExcelDocumentManager excelDocumentManager = this.ExcelDocumentManager;

            // get access to the relationship
            IPackageRelationship legacyDrawingRelationship = excelDocumentManager.ActivePart.GetRelationship(legacyDrawingRelationshipId);

            if (legacyDrawingRelationship == null || legacyDrawingRelationship.TargetMode != RelationshipTargetMode.Internal)
                return;

            List<LegacyShapeData> legacyShapes = excelDocumentManager.GetPartData(legacyDrawingRelationship) as List<LegacyShapeData>;

            if (legacyShapes == null)
                return;

            string vmlDocumentPartName = PackageUtilities.GetTargetPartPath(legacyDrawingRelationship).OriginalString;

            byte[] vmlShapeData;
            // The raw VML bytes are kept only if the part is still listed in
            // LegacyDrawingDocuments; the entry is then removed.
            if (excelDocumentManager.LoadManager.LegacyDrawingDocuments.TryGetValue(vmlDocumentPartName, out vmlShapeData))
            {
                this._worksheet.LegacyDrawingHFInfo = new LegacyDrawingHFInfo(vmlShapeData, legacyShapes);
                excelDocumentManager.LoadManager.LegacyDrawingDocuments.Remove(vmlDocumentPartName);
            }
        }

        /// <summary>
        /// Forwards to the instance method; the cast requires an ObjectModelWorksheetPartManager.
        /// </summary>
        private static void LoadMergeCellElement(XmlPartManagerBase partManager)
        {
            ((ObjectModelWorksheetPartManager)partManager).LoadMergeCellElement();
        }

        private void LoadMergeCellElement()
        {
            string @ref;

            NamespaceDefinitions.SpreadsheetMLMain.ReadMergeCellElement(this, out @ref);
            WorksheetRegion region = Utilities.ParseA1RegionAddress(@ref, this._worksheet, CultureInfo.InvariantCulture);

            // A ref that does not parse as an A1 region is skipped, and no merged region is added.
            if (region != null)
                this._worksheet.MergedCellsRegions.Add(region.FirstRow, region.FirstColumn, region.LastRow, region.LastColumn);
        }

        /// <summary>
        /// Loads the mergeCells element.
        /// </summary>
        private static void LoadMergeCellsElement(XmlPartManagerBase partManager)
        {
            // The count attribute is read into a local and not applied.
            uint? count;

            NamespaceDefinitions.SpreadsheetMLMain.ReadMergeCellsElement(partManager, out count);
        }


        /// <summary>
        /// Loads the oddFooter element.
        /// </summary>
        internal static void LoadOddFooterElement(XmlPartManagerBase partManager)
        {
            // The oddFooter text becomes the footer as read, with no parsing of its codes here.
            PrintOptionsBase printOptions = partManager.ContextStack.Get<PrintOptionsBase>();

            if (printOptions == null)
                return;

            string text;
            NamespaceDefinitions.SpreadsheetMLMain.ReadOddFooterElement(partManager, out text);
            printOptions.Footer = text;
        }

        /// <summary>
        /// Loads the oddHeader element.
        /// </summary>
        internal static void LoadOddHeaderElement(XmlPartManagerBase partManager)
        {
            // The oddHeader text becomes the header as read.
            PrintOptionsBase printOptions = partManager.ContextStack.Get<PrintOptionsBase>();

            if (printOptions == null)
                return;

            string text;
            NamespaceDefinitions.SpreadsheetMLMain.ReadOddHeaderElement(partManager, out text);
            printOptions.Header = text;
        }

        /// <summary>
        /// Forwards to the instance method; the cast requires an ObjectModelWorksheetPartManager.
        /// </summary>
        private static void LoadOutlinePrElement(XmlPartManagerBase partManager)
        {
            ((ObjectModelWorksheetPartManager)partManager).LoadOutlinePrElement();
        }

        private void LoadOutlinePrElement()
        {
            bool applyStyles;
            bool summaryBelow;
            bool summaryRight;
            bool showOutlineSymbols;

            NamespaceDefinitions.SpreadsheetMLMain.ReadOutlinePrElement(this, out applyStyles, out summaryBelow, out summaryRight, out showOutlineSymbols);

            // summaryBelow sets both the worksheet flag and the display option; summaryRight and
            // showOutlineSymbols set display options only, and applyStyles is not stored.
            this._worksheet.ShowExpansionIndicatorBelowGroup = summaryBelow;
            this._worksheet.DisplayOptions.ShowExpansionIndicatorBelowGroupedRows = XlsxUtilities.ToExcelDefaultableBoolean(summaryBelow);
            this._worksheet.DisplayOptions.ShowExpansionIndicatorToRightOfGroupedColumns = XlsxUtilities.ToExcelDefaultableBoolean(summaryRight);
            this._worksheet.DisplayOptions.ShowOutlineSymbols = showOutlineSymbols;
        }

        /// <summary>
        /// Loads the pageMargins element.
        /// </summary>
        internal static void LoadPageMarginsElement(XmlPartManagerBase partManager)
        {
            // Without print options on the context stack, the margins are not read.
            PrintOptionsBase printOptions = partManager.ContextStack.Get<PrintOptionsBase>();
            if (printOptions == null)
                return;

            double left, right, top, bottom, header, footer;

            NamespaceDefinitions.SpreadsheetMLMain.ReadPageMarginsElement(partManager, out left, out right, out top, out bottom, out header, out footer);

            // The six margins are stored as read, in the units used by the pageMargins element.
            printOptions.LeftMargin = left;
            printOptions.RightMargin = right;
            printOptions.TopMargin = top;
            printOptions.BottomMargin = bottom;
            printOptions.HeaderMargin = header;
            printOptions.FooterMargin = footer;
        }
    }
}
