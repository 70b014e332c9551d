/*
 * Applies the elements of a worksheet XML part to the worksheet held in _worksheet as the part is
 * loaded. Static handlers receive the part manager and cast it to this type when they need
 * instance state. They find the object each element configures (current row, data validation info,
 * print or display options, filter context) on the ContextStack set up by enclosing elements, and
 * return without effect when it is absent. Cell value and formula handlers write into the column
 * held in _currentColumnIndex, so that field must already name the current cell. Some handlers
 * only record state, such as which data validation formula is active, which a later f or end
 * handler consumes.
 */
namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers
{
    using System;
    using System.Collections.Generic;
    using Infragistics.Documents;
    using Infragistics.Documents.Core;
    using Infragistics.Documents.Core.Packaging;
    using Infragistics.Documents.Core.Serialization.Excel2007;
    using Infragistics.Documents.OfficeOpenXml.Core;
    using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
    using Infragistics.Documents.OfficeOpenXml.ExcelClassicFormat.ExcelStrings;
    using Infragistics.Documents.OfficeOpenXml.Excel;
    using Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions;
    using Infragistics.Documents.OfficeOpenXml.Excel.PartManagers;
    using Infragistics.Documents.Excel.ConditionalFormatting;
    using System.Globalization;
    using Infragistics.Documents.Excel.FormulaUtilities;
    using Infragistics.Documents.Excel.Serialization.Excel2007.XLSX;

    internal sealed partial class ObjectModelWorksheetPartManager : WorksheetPartManager
    {
        /// <summary>
        /// Column of the cell being read; LoadFElement and LoadIsEndElement write into this column
        /// of the row taken from the context stack.
        /// </summary>
        private short _currentColumnIndex;
        /// <summary>
        /// Shared formulas keyed by their si group index. The cell carrying the formula text adds
        /// the entry, and later cells of the group that carry only the index look it up here.
        /// </summary>
        private Dictionary<int, Formula> _sharedFormulas;
        /// <summary>
        /// Normal formulas keyed by their exact (preprocessed) text, so a repeated text can be
        /// cloned instead of parsed again when the load manager enables that optimization.
        /// </summary>
        private Dictionary<string, Formula> _parsedNormalFormulas;
        /// <summary>
        /// Worksheet that receives everything read from this part; hyperlink, merge, drawing,
        /// outline and filter handlers write to it directly.
        /// </summary>
        private Worksheet _worksheet;

        /// <summary>
        /// Runs when a data validation element closes, after its sqref, rule and formula texts have
        /// been gathered in the DVInfo on the context stack. Nothing is added unless DVInfo, its
        /// sqref and its rule are all present.
        /// </summary>
        private void LoadDataValidationEndElement()
        {
            DVInfo dvInfo = ContextStack.Get<DVInfo>();
            if (dvInfo == null || dvInfo.Sqref == null || dvInfo.Rule == null)
                return;

            // The sqref may list several space-separated ranges; all of them go into one reference
            // collection so the single rule covers every range.
            WorksheetReferenceCollection references = new WorksheetReferenceCollection( this._worksheet );
            references.Add(dvInfo.Sqref, CellReferenceMode.A1);

            this._worksheet.DataValidationRules.AddInternal(dvInfo.Rule, references);

            WorksheetCell sformulaOwningCell;
            // Formulas are parsed relative to an owning cell. A single range such as "B2:B10" uses
            // its top-left cell B2; a list such as "B2:B10 D2:D10" falls back to A1, so relative
            // references in the formula text are read against A1.
            if (references.Regions.Count == 1 && dvInfo.Sqref.IndexOf(' ') < 0)
                sformulaOwningCell = references.TopLeftCell;
            else
                sformulaOwningCell = _worksheet.GetCell("A1", CellReferenceMode.A1);

            // Each formula is parsed with the rule's formula type and handed back through the
            // setter passed as a delegate; a missing formula leaves that slot of the rule
            // untouched.
            if (dvInfo.Formula1 != null)
            {
                LoadCT_FormulaElement(
                    this,
                    sformulaOwningCell,
                    dvInfo.Formula1,
                    dvInfo.Rule.FormulaType,
                    dvInfo.Rule.SetFormula1);
            }

            if (dvInfo.Formula2 != null)
            {
                LoadCT_FormulaElement(
                    this,
                    sformulaOwningCell,
                    dvInfo.Formula2,
                    dvInfo.Rule.FormulaType,
                    dvInfo.Rule.SetFormula2);
            }
        }

        /// <summary>
        /// Chooses the reader by the element's strict qualified name: the 2009 extension namespace
        /// form or the main SpreadsheetML form. None of the attribute values read here are used.
        /// </summary>
        private static void LoadDataValidationsElement(XmlPartManagerBase partManager)
        {
            bool disablePrompts;
            uint? window;
            uint? xWindow;
            uint? yWindow;

            if (partManager.XmlReadManager.CurrentElementName.GetStrictQualifiedName(partManager.DocumentManager)
                == "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/dataValidations")
            {
                SpreadsheetML2009Main.ReadDataValidationsElement(
                    partManager,
                    out disablePrompts,
                    out window,
                    out xWindow,
                    out yWindow);
            }
            else
            {
                SpreadsheetMLMain.ReadDataValidationsElement(
                    partManager,
                    out disablePrompts,
                    out window,
                    out xWindow,
                    out yWindow);
            }
        }

        /// <summary>
        /// The dimension ref is read so the element is consumed, but the value is not used.
        /// </summary>
        private static void LoadDimensionElement(XmlPartManagerBase partManager)
        {
            string refValue;
            SpreadsheetMLMain.ReadDimensionElement(partManager, out refValue);
        }

        private static void LoadDrawingElement(XmlPartManagerBase partManager)
        {
            ((ObjectModelWorksheetPartManager)partManager).LoadDrawingElement();
        }

        /// <summary>
        /// Resolves the drawing relationship to the drawing part's path and attaches each
        /// root-level shape the load manager recorded under that path to this worksheet. If nothing
        /// was recorded for the path, no shapes are attached.
        /// </summary>
        private void LoadDrawingElement()
        {
            String relId;
            SpreadsheetMLMain.ReadDrawingElement(this, out relId);

            ObjectModelExcelDocumentManager excelDocumentManager = ExcelDocumentManager;
            WorkbookLoadManagerExcel2007 loadManager = excelDocumentManager.LoadManager;
            String drawingPartName = PackageUtilities.GetTargetPartPath(excelDocumentManager.GetRelationshipFromActivePart(relId)).OriginalString;

            List<WorksheetShape> rootLevelShapes;
            if (loadManager.RootLevelShapesByDrawingPartName.TryGetValue(drawingPartName, out rootLevelShapes))
            {
                foreach (WorksheetShape rootLevelShape in rootLevelShapes)
                {
                    loadManager.AttachRootLevelShapeToWorksheet(_worksheet, rootLevelShape);
                }
            }
        }

        /// <summary>
        /// The ext uri is read but not acted upon.
        /// </summary>
        private static void LoadExtElement(XmlPartManagerBase partManager)
        {
            String uri;
            SpreadsheetMLMain.ReadExtElement(partManager, out uri);
        }

        private static void LoadExtLstElement(XmlPartManagerBase partManager)
        {
        }

        /// <summary>
        /// Handles a cell's f element. It needs a row on the context stack and uses
        /// _currentColumnIndex for the column; the formula type selects shared, array, normal or
        /// data table handling.
        /// </summary>
        private static void LoadFElement(XmlPartManagerBase partManager)
        {
            ObjectModelWorksheetPartManager thisPartManager = (ObjectModelWorksheetPartManager)partManager;
            WorksheetRow row = partManager.ContextStack.Get<WorksheetRow>();
            if (row == null)
                return;

            ST_CellFormulaType formulaType;
            bool ca;
            string refValue;
            bool dt2D;
            bool dtr1;
            bool del1;
            bool del2;
            string r1, r2;
            bool si;
            uint? groupFormulaSharedIndex;
            bool isDirtyOnLoad;
            string formula;

            SpreadsheetMLMain.ReadFElement(
                partManager,
                out formulaType,
                out ca,
                out refValue,
                out dt2D,
                out dtr1,
                out del1,
                out del2,
                out r1,
                out r2,
                out isDirtyOnLoad,
                out groupFormulaSharedIndex,
                out si,
                out formula);

            Worksheet worksheet = row.Worksheet;
            ObjectModelExcelDocumentManager excelDocumentManager = GetExcelDocumentManager(partManager);
            Workbook workbook = excelDocumentManager.Workbook;

            // Resolve data table row input cell refs
            WorksheetCell r1Ref = null;
            WorksheetCell r2Ref = null;
            // r1 and r2 are only consumed by the data table case; an address that does not parse
            // leaves its reference null.
            if (r1 != null)
            {
                short col;
                int rowIndex;
                if (Utilities.ParseA1CellAddress(r1, WorkbookFormat.Excel2007, CultureInfo.InvariantCulture, out col, out rowIndex))
                    r1Ref = worksheet.Rows[rowIndex].Cells[col];
            }

            if (r2 != null)
            {
                short col;
                int rowIndex;
                if (Utilities.ParseA1CellAddress(r2, WorkbookFormat.Excel2007, CultureInfo.InvariantCulture, out col, out rowIndex))
                    r2Ref = worksheet.Rows[rowIndex].Cells[col];
            }

            // ref gives the range a shared, array or data table formula spans; it stays null when
            // the attribute is absent.
            WorksheetRegion region;
            if (refValue == null)
                region = null;
            else
                region = Utilities.ParseA1RegionAddress(refValue, worksheet, CultureInfo.InvariantCulture);

            // The text is passed by ref, so every branch below, and the key of the normal-formula
            // cache, sees the text as rewritten by the load manager.
            WorkbookLoadManagerExcel2007.PreprocessLoadedFormula(ref formula);

            Formula resultFormula;
            switch (formulaType)
            {
                // A shared formula cell with text is the master of its group; a cell with no text
                // but an si index reuses the master's formula.
                case ST_CellFormulaType.Shared:
                {
                    if (formula != null)
                    {
                        // This first parse as a shared formula at the current row and column is
                        // used only to raise its parse exception; its result is replaced by the
                        // plain parse that follows.
                        FormulaParseException ex;
                        FormulaType parseFormulaType = FormulaType.SharedFormula;
                        resultFormula =
                            Infragistics.Documents.Excel.FormulaUtilities.FormulaParser.ParseFormula(
                                formula,
                                CellReferenceMode.A1,
                                parseFormulaType,
                                workbook.CurrentFormat,
                                CultureInfo.InvariantCulture,
                                excelDocumentManager.LoadManager.OrderedExternalReferences,
                                row.Index,
                                thisPartManager._currentColumnIndex,
                                out ex);
                        if (ex != null)
                            throw ex;
                        resultFormula = Formula.Parse(
                            formula,
                            CellReferenceMode.A1,
                            FormulaType.Formula,
                            workbook.CurrentFormat,
                            CultureInfo.InvariantCulture,
                            excelDocumentManager.LoadManager.OrderedExternalReferences);

                        // The plain formula is converted to shared form anchored at the master
                        // cell, so its relative references can shift for other cells of the group.
                        resultFormula = resultFormula.ToSharedFormula(row.Index, thisPartManager._currentColumnIndex, workbook.CurrentFormat);

                        if (isDirtyOnLoad)
                            resultFormula.IsDirtyOnLoad = isDirtyOnLoad;

                        // The worksheet is given the whole range named by ref before the formula
                        // is applied to the master cell.
                        worksheet.OnSharedFormulaApplied(resultFormula, worksheet.GetRegion(refValue, CellReferenceMode.A1));
                        resultFormula.ApplyTo(row, thisPartManager._currentColumnIndex, ApplyFormulaFlags.None);

                        // The formula is stored as read back from the cell after applying, so
                        // dependents copy the object the master cell actually owns.
                        if (groupFormulaSharedIndex != null)
                        {
                            thisPartManager._sharedFormulas.Add((int)groupFormulaSharedIndex.Value, row.GetCellFormulaInternal(thisPartManager._currentColumnIndex));
                        }
                    }
                    else
                    {
                        // A dependent cell copies the master's formula from the master's row and
                        // column to its own position; for example a master =A2*2 in B2 read for B3
                        // is applied relative to B3. If the index was never stored, the cell gets
                        // no formula.
                        if (groupFormulaSharedIndex != null && thisPartManager._sharedFormulas.TryGetValue((int)groupFormulaSharedIndex.Value, out resultFormula))
                            resultFormula.ApplyTo(resultFormula.OwningCellRow, resultFormula.OwningCellColumnIndex, row, thisPartManager._currentColumnIndex, ApplyFormulaFlags.None);
                    }

                    break;
                }
                    // array formula
                case ST_CellFormulaType.Array:
                    // Array formula: parsed once and applied to the whole ref region; when ref is
                    // absent the parsed formula is not applied anywhere.
                    if (formula != null)
                    {
                        resultFormula = Formula.Parse(
                            formula,
                            CellReferenceMode.A1,
                            FormulaType.ArrayFormula,
                            excelDocumentManager.Workbook.CurrentFormat,
                            CultureInfo.InvariantCulture,
                            excelDocumentManager.LoadManager.OrderedExternalReferences);

                        if (isDirtyOnLoad)
                            resultFormula.IsDirtyOnLoad = isDirtyOnLoad;

                        if (region != null)
                            resultFormula.ApplyTo(region);
                    }

                    break;
                    // normal formula
                case ST_CellFormulaType.Normal:
                    if (formula != null)
                    {
                        FormulaType parseFormulaType = FormulaType.Formula;
                        // The context ties parsing to this row and column so relative references
                        // are resolved for this cell.
                        FormulaContext formulaContext = FormulaParser.CreateFormulaContext(excelDocumentManager.Workbook, worksheet, row, thisPartManager._currentColumnIndex, CultureInfo.InvariantCulture, CellReferenceMode.A1, parseFormulaType);
                        // The first cell with a given text gets the newly parsed instance, which
                        // is also cached; later cells with the same text get clones of it, so no
                        // two cells share one formula object.
                        if (excelDocumentManager.LoadManager.IsDuplicateFormulaParsingOptimized && thisPartManager._parsedNormalFormulas.TryGetValue(formula, out resultFormula))
                        {
                            resultFormula = resultFormula.Clone();
                        }
                        else
                        {
                            resultFormula = Formula.Parse(
                                formula,
                                parseFormulaType,
                                formulaContext,
                                excelDocumentManager.LoadManager.OrderedExternalReferences);
                            // The cache is filled whether or not the optimization is enabled; only
                            // the lookup depends on it.
                            thisPartManager._parsedNormalFormulas[formula] = resultFormula;
                        }

                        if (isDirtyOnLoad)
                            resultFormula.IsDirtyOnLoad = isDirtyOnLoad;
                        resultFormula.ApplyTo(row, thisPartManager._currentColumnIndex, ApplyFormulaFlags.None);
                    }
                    break;
                case ST_CellFormulaType.DataTable:
                    // The ref covers only the result cells, so the region is widened by one row
                    // above and one column to the left. Example: ref B2:D5 (rows 1–4, columns 1–3,
                    // zero-based) becomes rows 0–4, columns 0–3, which is A1:D5.
                    if (region != null)
                    {
                        region = worksheet.GetCachedRegion(
                            region.FirstRow - 1,
                            region.FirstColumn - 1,
                            region.LastRow,
                            region.LastColumn);
                        WorksheetCell r1CellRef = null;
                        WorksheetCell r2CellRef = null;
                        // With dt2D both r1 and r2 are passed; with dtr1 only r1 goes in the third
                        // argument; otherwise r1 is passed in the second argument position. Add
                        // receives r2CellRef before r1CellRef.
                        if (dt2D)
                        {
                            r1CellRef = r1Ref;
                            r2CellRef = r2Ref;
                        }
                        else if (dtr1)
                        {
                            r1CellRef = r1Ref;
                        }
                        else
                        {
                            r2CellRef = r1Ref;
                        }

                        worksheet.DataTables.Add(region, r2CellRef, r1CellRef);
                    }

                    break;
            }
        }

        /// <summary>
        /// An f element in this namespace is shared by several extension contexts, tried in order:
        /// sparklines first, then conditional formatting, then data validation. The first context
        /// that applies consumes the element; with none, it is ignored.
        /// </summary>
        private static void LoadFElement_XM(XmlPartManagerBase partManager)
        {
            if (SparklinesDeserializer.LoadF(partManager))
                return;

            ConditionalFormatInfo cfInfo = ((ObjectModelWorksheetPartManager)partManager)?.ContextStack.Get<ConditionalFormatInfo>();
            if (cfInfo != null)
            {
                LoadFElement2006(partManager);
                return;
            }
            DVInfo dvInfo = partManager.ContextStack.Get<DVInfo>();
            if (dvInfo == null)
            {
                return;
            }
            String formula;
            Excel2006Main.ReadFElement(partManager, out formula);
            // The flag set by LoadFormula1_ExtElement or LoadFormula2_ExtElement decides which
            // slot receives the text, so those start handlers must run before this f element.
            if (dvInfo.Formula1IsActive)
            {
                dvInfo.Formula1 = formula;
            }
            else
            {
                dvInfo.Formula2 = formula;
            }

        }
        /// <summary>
        /// When a filterColumn element closes, wraps the filter built in its context in a worksheet
        /// column filter for the context's column and adds it to the worksheet's filter settings.
        /// Nothing happens without a context, a worksheet or a filter.
        /// </summary>
        private static void LoadFilterColumnEndElement(XmlPartManagerBase partManager)
        {
            ObjectModelTablePartManager.FilterColumnElementContext context
                = partManager.ContextStack.Get<ObjectModelTablePartManager.FilterColumnElementContext>();
            var worksheet
                = ((ObjectModelWorksheetPartManager)partManager)._worksheet;

            if (context == null || worksheet == null)
            {
                return;
            }
            var columnFilter
                = context.Filter;
            if (columnFilter == null)
            {
                return;
            }

            Filtering.WorksheetColumnFilter wsColumnFilter =
                new Filtering.WorksheetColumnFilter(worksheet, context.ColumnIndex);

            // The link is set both ways: the wrapper is initialized from the filter, and the
            // filter is given the wrapper as its owner.
            wsColumnFilter.InitializeFilter(columnFilter);
            columnFilter.SetOwner(wsColumnFilter);

            worksheet.FilterSettings.AddFilter(wsColumnFilter);


        }
        /// <summary>
        /// Main-namespace form: the formula1 text is read straight into DVInfo.Formula1 through the
        /// ref parameter.
        /// </summary>
        private static void LoadFormula1Element(XmlPartManagerBase partManager)
        {
            DVInfo dvInfo = partManager.ContextStack.Get<DVInfo>();
            if (dvInfo == null)
            {
                return;
            }

            SpreadsheetMLMain.ReadFormula1Element(partManager, ref dvInfo.Formula1);
        }

        /// <summary>
        /// Extension form: the formula1 element only marks that the next f element fills Formula1;
        /// the text itself arrives through LoadFElement_XM.
        /// </summary>
        private static void LoadFormula1_ExtElement(XmlPartManagerBase partManager)
        {
            DVInfo dvInfo = partManager.ContextStack.Get<DVInfo>();
            if (dvInfo == null)
            {
                return;
            }
            dvInfo.Formula1IsActive = true;

        }

        private static void LoadFormula2Element(XmlPartManagerBase partManager)
        {
            DVInfo dvInfo = partManager.ContextStack.Get<DVInfo>();
            if (dvInfo == null)
            {
                return;
            }

            SpreadsheetMLMain.ReadFormula2Element(partManager, ref dvInfo.Formula2);
        }

        /// <summary>
        /// Extension form: marks Formula2 as the slot the next f element fills.
        /// </summary>
        private static void LoadFormula2_ExtElement(XmlPartManagerBase partManager)
        {
            DVInfo dvInfo = partManager.ContextStack.Get<DVInfo>();
            if (dvInfo == null)
            {
                return;
            }
            dvInfo.Formula1IsActive = false;
        }

        /// <summary>
        /// Works on whatever PrintOptionsBase is on the context stack. Only the margin alignment
        /// and document scaling flags are kept; the odd/even and first-page flags are read and
        /// dropped.
        /// </summary>
        internal static void LoadHeaderFooterElement(XmlPartManagerBase partManager)
        {
            PrintOptionsBase printOptions
                = partManager.ContextStack.Get<PrintOptionsBase>();
            if (printOptions == null)
                return;

            Boolean alignWithMargins;
            Boolean differentFirst, differentOddEven;
            Boolean scaleWithDoc;
            SpreadsheetMLMain.ReadHeaderFooterElement(
                partManager,
                out differentOddEven,
                out differentFirst,
                out scaleWithDoc,
                out alignWithMargins);

            printOptions.AlignHeadersAndFootersWithMargins = alignWithMargins;
            printOptions.ScaleHeadersAndFootersWithDocument = scaleWithDoc;
        }

        private static void LoadHyperlinkElement(XmlPartManagerBase partManager)
        {
            ((ObjectModelWorksheetPartManager)partManager).LoadHyperlinkElement();
        }

        /// <summary>
        /// Builds a hyperlink for the range named by ref. An external target comes from the
        /// relationship named by relId, and an in-workbook location from the location attribute;
        /// the two are combined before the hyperlink is created.
        /// </summary>
        private void LoadHyperlinkElement()
        {
            string refValue;
            string relId;
            string location;
            string toolTip;
            string display;
            SpreadsheetMLMain.ReadHyperlinkElement(this, out refValue, out relId, out location, out toolTip, out display);

            WorksheetRegion region = _worksheet.GetRegion(refValue, CellReferenceMode.A1, null);
            // Without a display attribute, the text of the range's top-left cell is used when that
            // cell holds a string; otherwise display stays null.
            if (display == null)
            {
                object val = region.TopRow.GetCellValueRaw(region.FirstColumnInternal);
                if (WorksheetCellBlock.IsStringValue(val))
                    display = val.ToString();
            }

            string target = null;

            if (relId != null)
            {
                object data = this.DocumentManager.GetRelationshipDataFromActivePart(relId);
                Uri uri = data as Uri;
                if (uri != null)
                {
                    // Absolute URIs other than file ones are escaped, falling back to escaping
                    // OriginalString if ToString throws. Absolute file URIs become a local path,
                    // and relative URIs keep their text.
                    if (uri.IsAbsoluteUri && uri.Scheme.ToLower() != "file")
                    {
                        try
                        {
                            target = Uri.EscapeUriString(uri.ToString());
                        }
                        catch
                        {
                            target = Uri.EscapeUriString(uri.OriginalString);
                        }
                    }
                    else if (uri.IsAbsoluteUri)
                    {
                        target = uri.LocalPath;
                    }
                    else
                    {
                        try
                        {
                            target = uri.ToString();
                        }
                        catch
                        {
                            target = uri.OriginalString;
                        }
                    }
                }
                else
                {
                    // Relationship data may also be a plain string, used as is; any other data
                    // leaves target null.
                    if (data is string)
                        target = (string)data;
                }
            }

            object location1 = WorkbookLoadManager.CombineHyperlinkTargetAndLocation(_worksheet.Workbook, target, location);
            WorksheetHyperlink hyperlink = new WorksheetHyperlink(region, location1, display, toolTip);
            // The hyperlink is flagged when a location was given and combining returned a string
            // equal to that location.
            hyperlink.IsInvalidTargetLocation = location != null && location1 is string && location == (string)location1;

            _worksheet.Hyperlinks.Add(hyperlink);
        }

        private static void LoadHyperlinksElement(XmlPartManagerBase partManager)
        {
        }

        /// <summary>
        /// Starts an inline string by pushing an empty FormattedStringElement, which
        /// LoadIsEndElement reads back from the stack.
        /// </summary>
        private static void LoadIsElement(XmlPartManagerBase partManager)
        {
            partManager.ContextStack.Push(new FormattedStringElement());
        }

        /// <summary>
        /// Writes the inline string to the current cell: the formatted element itself when it has
        /// formatting, otherwise only its plain text. Nothing is written if the row or the element
        /// is missing from the stack.
        /// </summary>
        private static void LoadIsEndElement(XmlPartManagerBase partManager)
        {
            WorksheetRow row = partManager.ContextStack.Get<WorksheetRow>();
            FormattedStringElement fsElement = partManager.ContextStack.Get<FormattedStringElement>();

            if (row == null || fsElement == null)
                return;

            ObjectModelWorksheetPartManager thisPartManager = (ObjectModelWorksheetPartManager)partManager;

            if (fsElement.HasFormatting)
            {
                row.SetCellValue(thisPartManager._currentColumnIndex, fsElement);
            }
            else
            {
                row.SetCellValue(thisPartManager._currentColumnIndex, fsElement.UnformattedString);
            }
        }

        private static void LoadLegacyDrawingElement(XmlPartManagerBase partManager)
        {
            ((ObjectModelWorksheetPartManager)partManager).LoadLegacyDrawingElement();
        }

        /// <summary>
        /// Applies a legacy drawing whose shapes are already parsed into LegacyShapeData and stored
        /// as the part's data. Only internal relationships are followed; a missing relationship or
        /// data of another type ends the handler.
        /// </summary>
        private void LoadLegacyDrawingElement()
        {
            string part;
            SpreadsheetMLMain.ReadLegacyDrawingElement(this, out part);

            ObjectModelExcelDocumentManager excelDocumentManager = ExcelDocumentManager;

            IPackageRelationship relationship = excelDocumentManager.ActivePart.GetRelationship(part);
            if (relationship == null || relationship.TargetMode != RelationshipTargetMode.Internal)
                return;

            List<LegacyShapeData> shapeDatas =
                excelDocumentManager.GetPartData(relationship) as List<LegacyShapeData>;
            if (shapeDatas == null)
                return;

            String drawingPartName = PackageUtilities.GetTargetPartPath(relationship).OriginalString;

            // The part's entry is dropped from LegacyDrawingDocuments; LoadLegacyDrawingHFElement
            // acts only on parts still listed there.
            excelDocumentManager.LoadManager.LegacyDrawingDocuments.Remove(drawingPartName);

#pragma warning disable 0612, 0618 // Obsolete warning
            // Comment data comes from the first relationship of the comments part type; when there
            // is none, an empty list is used and every shape takes the shape path below.
            List<WorksheetCellCommentData> commentDatas = null;
            foreach (IPackageRelationship rel in excelDocumentManager.ActivePart.GetRelationships())
            {
                if (rel.RelationshipType != ObjectModelCommentsPartManager.Instance.GetRelationshipType(excelDocumentManager.Conformance))
                    continue;
                commentDatas = excelDocumentManager.GetPartData(rel) as List<WorksheetCellCommentData>;
                break;
            }

            if (commentDatas == null)
                commentDatas = new List<WorksheetCellCommentData>();

            // Comments are indexed by cell address; two comments at the same address would make
            // Add throw.
            Dictionary<WorksheetCellAddress, WorksheetCellCommentData> comments = new Dictionary<WorksheetCellAddress, WorksheetCellCommentData>();
            foreach (var item in commentDatas)
            {
                comments.Add(new WorksheetCellAddress(item.RowIndex, item.ColumnIndex), item);
            }
#pragma warning restore 0612, 0618 // Obsolete warning

            foreach (LegacyShapeData shapeData in shapeDatas)
            {
                // A shape with both row and column set is matched to the comment at that cell,
                // gets the shape's layout and is attached to the cell. With no matching comment it
                // falls through and is handled like any other shape.
                if (shapeData.Row != null && shapeData.Column != null)
                {
                    // This must be a comment.
                    WorksheetRow row = _worksheet.Rows[(int)shapeData.Row];
                    short column = (short)(uint)shapeData.Column;

                    WorksheetCellAddress address = new WorksheetCellAddress(row.Index, column);

                    WorksheetCellCommentData commentData = null;
                    if (comments.TryGetValue(address, out commentData))
                    {
                        WorksheetCellComment comment = commentData.Comment;

                        ApplyLegacyShapeData(comment, shapeData);
                        row.SetCellCommentInternal(column, comment);
                        continue;
                    }
                }

                // Other shapes are keyed by id. An existing shape with that id that is not an
                // UnknownShape is replaced by an UnknownShape built from it; with no existing
                // shape a new one goes to the worksheet's top-level shapes. A shape without an id
                // is dropped.
                uint? shapeIdNullable = GetShapeId(shapeData);
                if (shapeIdNullable != null)
                {
                    uint shapeId = (uint)shapeIdNullable;
                    WorksheetShapeCollection shapes;
                    WorksheetShape oldShape = _worksheet.GetShapeById(shapeId, out shapes);
                    UnknownShape unknownShape
                        = oldShape as UnknownShape;
                    if (unknownShape == null)
                    {
                        if (oldShape == null)
                        {
                            unknownShape = new UnknownShape();
                            shapes = _worksheet.Shapes;
                        }
                        else
                        {
                            unknownShape = new UnknownShape(oldShape);
                            shapes.Remove(oldShape);
                        }
                    }

                    unknownShape.ShapeData2007 = shapeData;
                    ApplyLegacyShapeData(unknownShape, shapeData);

                    // Recorded by id in the load manager; a later shape with the same id
                    // overwrites the entry.
                    excelDocumentManager.LoadManager.LoadedLegacyShapesByShapeId[unknownShape.ShapeId] = unknownShape;
                    shapes.Add(unknownShape);
                }
            }
        }

        private static void LoadLegacyDrawingHFElement(XmlPartManagerBase partManager)
        {
            ((ObjectModelWorksheetPartManager)partManager).LoadLegacyDrawingHFElement();
        }

        /// <summary>
        /// Header/footer legacy drawing: stored on the worksheet, raw bytes together with the
        /// parsed shapes, only while the drawing's bytes are still listed in
        /// LegacyDrawingDocuments. The entry is removed afterwards, so a part is stored at most
        /// once.
        /// </summary>
        private void LoadLegacyDrawingHFElement()
        {
            string relId;
            SpreadsheetMLMain.ReadLegacyDrawingHFElement(this, out relId);

            ObjectModelExcelDocumentManager excelDocumentManager = ExcelDocumentManager;

            IPackageRelationship relationship = excelDocumentManager.ActivePart.GetRelationship(relId);
            if (relationship == null || relationship.TargetMode != RelationshipTargetMode.Internal)
                return;
            List<LegacyShapeData> shapeDatas = excelDocumentManager.GetPartData(relationship) as List<LegacyShapeData>;
            if (shapeDatas == null)
                return;

            String drawingPartName = PackageUtilities.GetTargetPartPath(relationship).OriginalString;

            byte[] drawingBytes;
            if (excelDocumentManager.LoadManager.LegacyDrawingDocuments.TryGetValue(drawingPartName, out drawingBytes))
            {
                this._worksheet.LegacyDrawingHFInfo = new LegacyDrawingHFInfo(drawingBytes, shapeDatas);
                excelDocumentManager.LoadManager.LegacyDrawingDocuments.Remove(drawingPartName);
            }
        }

        private static void LoadMergeCellElement(XmlPartManagerBase partManager)
        {
            ((ObjectModelWorksheetPartManager)partManager).LoadMergeCellElement();
        }

        /// <summary>
        /// A ref such as "A1:C2" becomes a merged region; a ref the parser returns null for is
        /// skipped.
        /// </summary>
        private void LoadMergeCellElement()
        {
            String refString;
            SpreadsheetMLMain.ReadMergeCellElement(this, out refString);

            WorksheetRegion region = Utilities.ParseA1RegionAddress(refString, this._worksheet, System.Globalization.CultureInfo.InvariantCulture);
            if (region != null)
            {
                _worksheet.MergedCellsRegions.Add(region.FirstRow, region.FirstColumn, region.LastRow, region.LastColumn);
            }
        }

        /// <summary>
        /// The count attribute is read and not used; each mergeCell child adds its own region.
        /// </summary>
        private static void LoadMergeCellsElement(XmlPartManagerBase partManager)
        {
            uint? count;
            SpreadsheetMLMain.ReadMergeCellsElement(partManager, out count);
        }

        /// <summary>
        /// Replaces the Footer of the print options on the context stack with the odd footer text.
        /// </summary>
        internal static void LoadOddFooterElement(XmlPartManagerBase partManager)
        {
            PrintOptionsBase printOptions
                = partManager.ContextStack.Get<PrintOptionsBase>();
            if (printOptions == null)
                return;

            String value;
            SpreadsheetMLMain.ReadOddFooterElement(partManager, out value);
            printOptions.Footer = value;
        }

        /// <summary>
        /// Replaces the Header of the print options on the context stack with the odd header text.
        /// </summary>
        internal static void LoadOddHeaderElement(XmlPartManagerBase partManager)
        {
            PrintOptionsBase printOptions
                = partManager.ContextStack.Get<PrintOptionsBase>();
            if (printOptions == null)
                return;

            String value;
            SpreadsheetMLMain.ReadOddHeaderElement(partManager, out value);
            printOptions.Header = value;
        }
        private static void LoadOutlinePrElement(XmlPartManagerBase partManager)
        {
            ((ObjectModelWorksheetPartManager)partManager).LoadOutlinePrElement();
        }

        /// <summary>
        /// summaryBelowCol sets the worksheet property directly, summaryBelow and summaryRight are
        /// converted to defaultable booleans, and outlineSymbols is copied as is.
        /// </summary>
        private void LoadOutlinePrElement()
        {
            Boolean summaryBelow;
            bool summaryBelowCol;
            Boolean summaryRight;
            Boolean outlineSymbols;

            SpreadsheetMLMain.ReadOutlinePrElement(
                this,
                out summaryBelow,
                out summaryBelowCol,
                out summaryRight,
                out outlineSymbols);

            this._worksheet.ShowExpansionIndicatorBelowGroup = summaryBelowCol;

            this._worksheet.DisplayOptions.ShowExpansionIndicatorBelowGroupedRows
                    = XlsxUtilities.ToExcelDefaultableBoolean(summaryBelow);

            this._worksheet.DisplayOptions.ShowExpansionIndicatorToRightOfGroupedColumns
                    = XlsxUtilities.ToExcelDefaultableBoolean(summaryRight);
            this._worksheet.DisplayOptions.ShowOutlineSymbols = outlineSymbols;
        }

        /// <summary>
        /// Copies the six margins one-to-one onto the print options found on the context stack.
        /// </summary>
        internal static void LoadPageMarginsElement(XmlPartManagerBase partManager)
        {
            PrintOptionsBase printOptions
                = partManager.ContextStack.Get<PrintOptionsBase>();
            if (printOptions == null)
                return;

            Double left;
            Double right;
            Double top;
            Double bottom;
            Double header;
            Double footer;
            SpreadsheetMLMain.ReadPageMarginsElement(
                partManager,
                out left,
                out right,
                out top,
                out bottom,
                out header,
                out footer);

            printOptions.LeftMargin = left;
            printOptions.RightMargin = right;
            printOptions.TopMargin = top;
            printOptions.BottomMargin = bottom;
            printOptions.HeaderMargin = header;
            printOptions.FooterMargin = footer;
        }
        /// <summary>
        /// Copies page setup attributes onto the print options from the context stack. paperHeight,
        /// paperWidth, usePrinterDefaults and copies-related fields aside, each value is converted
        /// to the object model's type.
        /// </summary>
        internal static void LoadPageSetupElement(XmlPartManagerBase partManager)
        {
            PrintOptionsBase printOptions
                = partManager.ContextStack.Get<PrintOptionsBase>();
            if (printOptions == null)
                return;

            uint paperSize;
            String paperHeight, paperWidth;
            UInt32 scale;
            UInt32 fitToWidth, fitToHeight;
            UInt32 firstPageNumber;
            ST_PageOrder pageOrder;
            ST_Orientation orientation;
            Boolean usePrinterDefaults, blackAndWhite, draft;
            ST_CellComments cellComments;
            Boolean useFirstPageNumber;
            ST_PrintError errors;
            uint horizontalDpi, verticalDpi;
            uint copies;
            string printerSettingRelId;

            SpreadsheetMLMain.ReadPageSetupElement(
                partManager,
                out paperSize,
                out paperHeight,
                out paperWidth,
                out scale,
                out firstPageNumber,
                out fitToWidth,
                out fitToHeight,
                out pageOrder,
                out orientation,
                out usePrinterDefaults,
                out blackAndWhite,
                out draft,
                out cellComments,
                out useFirstPageNumber,
                out errors,
                out horizontalDpi,
                out verticalDpi,
                out copies,
                out printerSettingRelId);

            // The numeric paper size is applied only if it names a defined PaperSize value;
            // otherwise the current paper size is kept.
            PaperSize size = (PaperSize)paperSize;
            if (Enum.IsDefined(typeof(PaperSize), size))
                printOptions.PaperSize = size;

            // Scaling factor, fit-to-page counts and page order exist only on PrintOptions; other
            // PrintOptionsBase types skip them.
            PrintOptions printOptionsExtended = printOptions as PrintOptions;
            if (printOptionsExtended != null)
            {
                printOptionsExtended.SetScalingFactor((int)scale, false);
                printOptionsExtended.MaxPagesHorizontally = (int)fitToWidth;
                printOptionsExtended.MaxPagesVertically = (int)fitToHeight;
                printOptionsExtended.PageOrder = XlsxUtilities.ToPageOrder(pageOrder);
            }

            printOptions.StartPageNumber = (int)firstPageNumber;
            printOptions.Orientation = XlsxUtilities.ToOrientation(orientation);

            printOptions.PrintInBlackAndWhite = blackAndWhite;
            printOptions.DraftQuality = draft;
            printOptions.PrintNotes = XlsxUtilities.ToPrintNotes(cellComments);
            // With useFirstPageNumber false, numbering continues from the previous worksheet
            // instead of starting at StartPageNumber.
            printOptions.PageNumbering = useFirstPageNumber ? PageNumbering.UseFirstPageNumber : PageNumbering.ContinueFromPreviousWorksheet;

            printOptions.PrintErrors = XlsxUtilities.ToPrintErrors(errors);

            // Resolutions are limited to 0–65535: 600 stays 600, 70000 becomes 65535, and a value
            // above int.MaxValue turns negative in the cast and so becomes 0.
            printOptions.Resolution = Math.Max(0, Math.Min((int)horizontalDpi, 65535));
            printOptions.VerticalResolution = Math.Max(0, Math.Min((int)verticalDpi, 65535));
            printOptions.NumberOfCopies = (int)copies;

            // Printer settings come from the relationship's data; data that is not BinaryData sets
            // PrinterSettings to null.
            if (!String.IsNullOrEmpty(printerSettingRelId))
            {
                BinaryData printerSettings
                    = partManager.DocumentManager.GetRelationshipDataFromActivePart(printerSettingRelId) as BinaryData;
                printOptions.PrinterSettings = printerSettings;
            }
        }

        private static void LoadPageSetUpPrElement(XmlPartManagerBase partManager)
        {
            ((ObjectModelWorksheetPartManager)partManager).LoadPageSetUpPrElement();
        }

        /// <summary>
        /// fitToPage selects FitToPages scaling; otherwise the scaling factor read from pageSetup
        /// applies.
        /// </summary>
        private void LoadPageSetUpPrElement()
        {
            Boolean autoPageBreaks;
            Boolean fitToPage;
            SpreadsheetMLMain.ReadPageSetUpPrElement(this, out autoPageBreaks, out fitToPage);

            if (fitToPage)
            {
                _worksheet.PrintOptions.ScalingType = ScalingType.FitToPages;
            }
            else
            {
                _worksheet.PrintOptions.ScalingType = ScalingType.UseScalingFactor;
            }
        }

        /// <summary>
        /// Applies pane layout to the DisplayOptions on the context stack, choosing unfrozen or
        /// frozen settings by the pane state.
        /// </summary>
        private static void LoadPaneElement(XmlPartManagerBase partManager)
        {
            DisplayOptions displayOptions
                = partManager.ContextStack.Get<DisplayOptions>();
            if (displayOptions == null)
                return;

            Double xSplit, ySplit;
            String topLeftCell;
            ST_Pane activePane;
            ST_PaneState state;
            SpreadsheetMLMain.ReadPaneElement(
                partManager,
                out xSplit,
                out ySplit,
                out topLeftCell,
                out activePane,
                out state);

            // -1 marks a missing top-left cell; pane positions are written only when both row and
            // column are known.
            short firstColumnInRightPane = -1;
            int firstRowInBottomPane = -1;
            if (topLeftCell != null)
                Utilities.ParseA1CellAddress(topLeftCell, WorkbookFormat.Excel2007, CultureInfo.InvariantCulture, out firstColumnInRightPane, out firstRowInBottomPane);

            displayOptions.ActivePane = XlsxUtilities.ToPaneLocation(activePane);

            UnfrozenPaneSettings unfrozenPaneInfo;
            // Split returns early after filling the unfrozen settings. FrozenSplit first sets
            // KeepSplitIfRemoveFreeze and then continues as frozen; Frozen and any other state go
            // straight to the frozen settings.
            switch (state)
            {
                case ST_PaneState.Split:
                    {
                        displayOptions.PanesAreFrozen = false;
                        unfrozenPaneInfo = displayOptions.UnfrozenPaneSettings;

                        if (firstColumnInRightPane > -1 && firstRowInBottomPane > -1)
                        {
                            unfrozenPaneInfo.FirstColumnInRightPane = firstColumnInRightPane;
                            unfrozenPaneInfo.FirstRowInBottomPane = firstRowInBottomPane;
                        }

                        // xSplit and ySplit are truncated to int for the pane sizes.
                        unfrozenPaneInfo.LeftPaneWidth = (int)xSplit;
                        unfrozenPaneInfo.TopPaneHeight = (int)ySplit;
                        return;
                    }
                case ST_PaneState.FrozenSplit:
                    displayOptions.FrozenPaneSettings.KeepSplitIfRemoveFreeze = true;
                    break;
            }

            displayOptions.PanesAreFrozen = true;
            FrozenPaneSettings frozenPaneInfo = displayOptions.FrozenPaneSettings;
            if (firstColumnInRightPane > -1 && firstRowInBottomPane > -1)
            {
                frozenPaneInfo.FirstColumnInRightPane = firstColumnInRightPane;
                frozenPaneInfo.FirstRowInBottomPane = firstRowInBottomPane;
            }

            // Frozen panes take xSplit and ySplit as column and row counts; for example xSplit 2
            // and ySplit 1 freeze two columns and one row.
            frozenPaneInfo.FrozenColumns = (int)xSplit;
            frozenPaneInfo.FrozenRows = (int)ySplit;
        }
    }
}
