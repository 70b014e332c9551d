/*
 * Writes many of the child elements of a worksheet's XML part: formulas, rows, panes and
 * selections, hyperlinks, merged cells, protected ranges, page setup, header/footer, legacy
 * drawings and the extLst extensions. Each method opens an element through a SpreadsheetMLMain or
 * SpreadsheetML2009Main writer and then closes it with WriteEndElement, so every start must be
 * matched by exactly one end for the output to stay well formed. Most methods return early and
 * write nothing when the worksheet has no matching content. The static helpers take any
 * XmlPartManagerBase and PrintOptionsBase, so they do not depend on this part manager's own
 * worksheet. Slicer output is produced through WorkItems, so the closing tags for slicerList, ext
 * and extLst are written in continuations that run after that work finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infragistics.Documents.Excel;
using Infragistics.Documents.OfficeOpenXml.Excel.PartManagers;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
using Infragistics.Documents.OfficeOpenXml.Excel;
using Infragistics.Documents.Core.Serialization;
using Infragistics.Documents.Core;
using Infragistics.Documents.Excel.FormulaUtilities;
using Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions;
using Infragistics.Documents.OfficeOpenXml.Core.NamespaceDefinitions;

namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers
{
    /// <summary>
    /// Part manager for sheet part.
    /// </summary>
    /// <remarks>
    /// <para class="body">The purpose of this part manager is to serialize the sheet part used by a <i>worksheet</i>.</para>
    /// <para class="body">In order for that to happen, the worksheet is required to be bound to a document manager and an XML write manager.</para>
    /// </remarks>
    internal sealed partial class ObjectModelWorksheetPartManager : WorksheetPartManager
    {

        #region Internal Methods

        /// <summary>
        /// Serializes the element that has the ID CCE6A557-97BC-4b89-ADB6-D9C93CAAB3DF.
        /// </summary>
        /// <param name="saveManager"></param>
        /// <param name="dataValidations3d"></param>
        private void SaveExtElement_DataValidations(WorkbookSaveManagerExcel2007 saveManager,
          List<KeyValuePair<DataValidationRule, WorksheetReferenceCollection>> dataValidations3d)
        {
            // A null list and an empty list are handled the same way, so callers can pass either
            // when there are no data validations to write here.
            if (dataValidations3d == null || dataValidations3d.Count == 0)
            {
                return;
            }

            // Opens an ext element identified by this fixed URI string. The second end element at
            // the bottom of the method closes it.
            SpreadsheetMLMain.WriteExtElement(
              this
              , "{CCE6A557-97BC-4b89-ADB6-D9C93CAAB3DF}"
              , null
              );

            // Declares the 2009 namespace while the ext element is open and before the
            // dataValidations child that uses it is written.
            this.XmlWriteManager.WriteNamespaceDeclaration(SpreadsheetML2009Main.Instance, false);

            // The count attribute is the number of rule/reference pairs. For example, three pairs
            // give a count of 3, and the loop below writes three dataValidation children.
            SpreadsheetML2009Main.WriteDataValidationsElement(
              this
              , false
              , null
              , null
              , (uint)dataValidations3d.Count
              );

            this.XmlWriteManager.WriteNamespaceDeclaration(Excel2006Main.Instance, false);

            // Each pair is saved with the third argument true, which sets these rules apart from
            // the ordinary data validations that are saved with the same method.
            dataValidations3d
              .ForEach(d => SaveDataValidationElement(saveManager, d, true));

            // The first end element closes dataValidations and the second closes ext. They must
            // come in this order to match the two opens above.
            this.XmlWriteManager.WriteEndElement();
            this.XmlWriteManager.WriteEndElement(); // ext
        }
        /// <summary>
        /// Serializes the element that has the ID A8765BA9-456A-4dab-B4F3-ACF838C121DE.
        /// </summary>
        private WorkItem SaveExtElement_SlicerList()
        {
            // Slicers are the only content of this ext element, so a worksheet without them
            // produces no element and a null WorkItem.
            if (_worksheet.HasSlicers == false)
                return null;

            SpreadsheetMLMain.WriteExtElement(
              this
              , "{A8765BA9-456A-4dab-B4F3-ACF838C121DE}"
              , null
              );

            this.XmlWriteManager.WriteNamespaceDeclaration(SpreadsheetML2009Main.Instance, false);
            SpreadsheetML2009Main.WriteSlicerListElement(this);
            // Each slicer is saved through SaveSlicerElement as part of a chained WorkItem. The
            // two end elements run in the continuation, so they are written only after every
            // slicer element has been written.
            return WorkItemExtensions.Then(_worksheet.GetSlicers().ForEach<BinaryData>(this.SaveSlicerElement),
              delegate
              {
                  this.XmlWriteManager.WriteEndElement(); // slicerList
                  this.XmlWriteManager.WriteEndElement(); // ext
              }
            );
        }
        /// <summary>
        /// Serializes the extLst element.
        /// </summary>
        private WorkItem SaveExtLstElement(WorkbookSaveManagerExcel2007 saveManager,
          List<KeyValuePair<DataValidationRule, WorksheetReferenceCollection>> dataValidations3d)
        {
            // Both serializers stay null when the save manager has no dictionary or no entry for
            // this worksheet. Either case counts as having no content of that kind.
            ConditionalFormattingSerializer cfSerializer = null;
            SparklinesSerializer sparklineSerializer = null;

            if (saveManager._cfSerializers != null)
            {
                saveManager._cfSerializers.TryGetValue(_worksheet, out cfSerializer);
            }
            if (saveManager._sparklineSerializers != null)
            {
                saveManager._sparklineSerializers.TryGetValue(_worksheet, out sparklineSerializer);
            }

            // extLst is written if any one of four sources has content. A sparkline serializer
            // counts just by being present, while a conditional formatting serializer counts only
            // when it reports x14 content.
            bool shouldSerializeExtLst =
              _worksheet.HasSlicers ||
              (cfSerializer != null && cfSerializer.HasX14Content) ||
              sparklineSerializer != null ||
              (dataValidations3d != null && dataValidations3d.Count != 0);

            // Returns null without writing anything, so the part gets no empty extLst element.
            if (shouldSerializeExtLst == false)
            {
                return null;
            }

            SpreadsheetMLMain.WriteExtLstElement(this);

            // The children are written in a fixed order: conditional formatting, sparklines, data
            // validations, and then slicers last, because the slicer work may finish later.
            if (cfSerializer != null)
                cfSerializer.SaveConditionalFormattingX14(this, saveManager, this.XmlWriteManager, false);

            if (sparklineSerializer != null)
                sparklineSerializer.Save(this, saveManager, this.XmlWriteManager);

            // No guard is needed here because SaveExtElement_DataValidations returns on its own
            // when the list is null or empty.
            SaveExtElement_DataValidations(saveManager, dataValidations3d);

            // extLst is closed in a continuation of the slicer work, so its end tag follows any
            // slicer content written asynchronously.
            return this.SaveExtElement_SlicerList().Then(
              delegate
              {
                  this.XmlWriteManager.WriteEndElement(); // extLst
              }
            );
        }
        /// <summary>
        /// Serialize the F element.
        /// </summary>
        /// <param name="saveManager">A <b>WorkbookSaveManagerExcel2007</b> instance.</param>
        /// <param name="row">The <see cref="WorksheetRow"/> indexer.</param>
        /// <param name="columnIndex">The index of the column.</param>
        /// <param name="cellValue">The value being serialized.</param>
        private void SaveFElement(WorkbookSaveManagerExcel2007 saveManager,
          WorksheetRow row, short columnIndex, object cellValue)
        {
            // Only a SingleTargetFormula whose target is the primary owner of the value writes an
            // f element. Any other cell value, including a plain constant, returns without output.
            SingleTargetFormula formula = cellValue as SingleTargetFormula;
            if (formula == null || formula.IsTargetThePrimaryOwnerOfValue == false)
            {
                return;
            }

#pragma warning disable 219
            // These locals start at the values that the f element treats as absent or default.
            // Each branch below overwrites only the ones it needs.
            string formulaStr = null;
            string refStr = null;
            ST_CellFormulaType formulaType = ST_CellFormulaType.Normal;
            bool dt2D = false;
            bool dtRowCalculated = false;
            string dt1 = null;
            string dt2 = null;
            uint? sharedGroupIndex = null;
            // these wont be serialized because they are same as the base value
            bool alwaysCalculateArray = false;
            bool bx = false;
#pragma warning restore 219

            // get the type specific output
            if (formula.IsDataTableInteriorFormula)
            {
                // A data table interior cell writes no formula text. Its ref is the table's
                // interior cells, and its inputs are given as cell references.
                WorksheetDataTable dataTable = ((DataTableInteriorFormula)formula).DataTable;

                formulaType = ST_CellFormulaType.DataTable;
                refStr = dataTable.InteriorCells.ToString(CellReferenceMode.A1, false, true, true);

                WorksheetCell columnInputCell = dataTable.ColumnInputCell;
                WorksheetCell rowInputCell = dataTable.RowInputCell;

                bool twoD = columnInputCell != null && rowInputCell != null;

                dt2D = twoD;
                // dt2D is true only when both input cells exist. dtRowCalculated is true whenever
                // a row input cell exists. For example, a table with only a row input gives dt2D
                // false, dtRowCalculated true and dt1 set to the row input cell.
                dtRowCalculated = rowInputCell != null;

                // dt1 takes the row input cell if there is one, otherwise the column input cell.
                // dt2 is set only in the two-input case, and then it holds the column input cell.
                dt1 = (rowInputCell != null ? rowInputCell : columnInputCell).ToString(CellReferenceMode.A1, false, true, true);
                if (twoD)
                    dt2 = columnInputCell.ToString(CellReferenceMode.A1, false, true, true);
            }
            else if (formula.IsArrayInteriorFormula)
            {
                // For an array interior cell, ref covers the whole array range and the formula
                // text is taken from the owning ArrayFormula, not from the interior cell.
                formulaType = ST_CellFormulaType.Array;

                ArrayFormula arrayFormula = ((ArrayInteriorFormula)formula).ArrayFormula;

                refStr = arrayFormula.CellRange.ToString(CellReferenceMode.A1, false, true, true);
                formulaStr = saveManager.GetSerializableFormula(arrayFormula);
            }
            else
            {
                formulaStr = saveManager.GetSerializableFormula(formula);

                // Plain, array, named-reference and external named-reference formulas, and any
                // unlisted type, are all written as Normal. Only SharedFormula changes the output.
                switch (formula.Type)
                {
                    case FormulaType.Formula:
                    case FormulaType.ArrayFormula:
                    case FormulaType.NamedReferenceFormula:
                    default:
                        formulaType = ST_CellFormulaType.Normal;
                        break;

                    case FormulaType.SharedFormula:
                        formulaType = ST_CellFormulaType.Shared;

                        bool primary;
                        WorksheetRegion sharedFormulaRegion;
                        // The save manager gives the shared group index, whether this cell is the
                        // group's primary cell, and the group's region. A null region leaves ref
                        // unset.
                        sharedGroupIndex = (uint)saveManager.GetSharedGroupIndex(row.Worksheet, formula, out primary, out sharedFormulaRegion);

                        if (sharedFormulaRegion != null)
                        {
                            refStr = sharedFormulaRegion.ToString(CellReferenceMode.A1, false, true, true);
                        }

                        // Non-primary members of a shared group write no formula text, only the
                        // group index, so the text appears once per group.
                        if (primary == false)
                        {
                            formulaStr = null;
                        }
                        break;

                    case FormulaType.ExternalNamedReferenceFormula:
                        formulaType = ST_CellFormulaType.Normal;
                        break;
                }
            }

            // The recalculation flag is read from the cell's calc reference at this column, not
            // from the formula object.
            bool recalcOnLoad = row.GetCellCalcReference(columnIndex).ShouldBeRecalculatedOnNextLoad();

            SpreadsheetMLMain.WriteFElement(
              this
              , formulaStr
              , formulaType
              , false
              , refStr
              , dt2D
              , dtRowCalculated
              , alwaysCalculateArray
              , bx
              , dt1
              , dt2
              , recalcOnLoad
              , sharedGroupIndex
              , false
              );

            this.XmlWriteManager.WriteEndElement(); // f
        }
        /// <summary>
        /// Serializes the oddHeader and/or oddFooter elements.
        /// </summary>
        internal static void SaveHeaderFooterElement(XmlPartManagerBase partManager, PrintOptionsBase printOptions)
        {
            // A header or footer counts as present only when its string is neither null nor empty.
            bool hasHeader = String.IsNullOrEmpty(printOptions.Header) == false;
            bool hasFooter = String.IsNullOrEmpty(printOptions.Footer) == false;
            bool hasFlagDefaultValues =
              printOptions.AlignHeadersAndFootersWithMargins &&
              printOptions.ScaleHeadersAndFootersWithDocument;

            // The element is skipped only when there is no header, no footer, and both alignment
            // and scaling flags are true. If either flag is false, an empty headerFooter element
            // is still written so that the flag is kept.
            if (hasHeader == false && hasFooter == false && hasFlagDefaultValues == true)
            {
                return;
            }

            SpreadsheetMLMain.WriteHeaderFooterElement(
              partManager
              , false
              , false
              , printOptions.ScaleHeadersAndFootersWithDocument
              , printOptions.AlignHeadersAndFootersWithMargins
              );

            // The odd header and odd footer are each opened and closed inside the outer element.
            // The last WriteEndElement closes headerFooter itself.
            if (hasHeader == true)
            {
                SpreadsheetMLMain.WriteOddHeaderElement(partManager, printOptions.Header);
                partManager.XmlWriteManager.WriteEndElement();
            }

            if (hasFooter == true)
            {
                SpreadsheetMLMain.WriteOddFooterElement(partManager, printOptions.Footer);
                partManager.XmlWriteManager.WriteEndElement();
            }

            partManager.XmlWriteManager.WriteEndElement();
        }
        /// <summary>
        /// Serializes a hyperlink element.
        /// </summary>
        private void SaveHyperlinkElement(WorksheetHyperlink hyperlink)
        {
            string protocol, fileName, fragment;

            // The hyperlink is split into protocol, fragment and file name parts. Only the
            // protocol and fragment are written below.
            WorkbookSaveManager.SeparateHyperlinkInfo(hyperlink, out protocol, out fragment, out fileName);

            string relationshipId = null;

            // An external relationship is created only when there is a protocol. A link with only
            // a fragment gets no relationship id and relies on the fragment alone.
            if (protocol != null)
            {
                relationshipId = this.DocumentManager.CreateExternalRelationship(protocol, this.ExcelDocumentManager.GetHyperlinkRelationshipType());
            }

            // The source cell takes priority. The source region is used only when the source cell
            // is null.
            string reference = hyperlink.SourceCell != null
              ? hyperlink.SourceCell.ToString(CellReferenceMode.A1, false, true, true)
              : hyperlink.SourceRegion.ToString(CellReferenceMode.A1, false, true, true);

            SpreadsheetMLMain.WriteHyperlinkElement(
              this
              , reference
              , relationshipId
              , fragment
              , hyperlink.ToolTip
              , hyperlink.DisplayText
              );

            this.XmlWriteManager.WriteEndElement(); // hyperlink
        }
        /// <summary>
        /// Serializes the hyperlinks element.
        /// </summary>
        private void SaveHyperlinksElement()
        {
            if (_worksheet.HasHyperlinks == true)
            {
                SpreadsheetMLMain.WriteHyperlinksElement(this);
                // Each hyperlink is written as one child element between the open and close of the
                // hyperlinks container.
                _worksheet.Hyperlinks.ForEach(this.SaveHyperlinkElement);
                this.XmlWriteManager.WriteEndElement(); // hyperlinks
            }
        }
        /// <summary>
        /// Serializes the legacyDrawing element.
        /// </summary>
        internal static void SaveLegacyDrawingElement(XmlPartManagerBase partManager, string relationshipId)
        {
            // A null relationship id means there is no legacy drawing, so nothing is written.
            if (relationshipId == null)
            {
                return;
            }

            // In Strict conformance the element is written directly. Otherwise it is wrapped in an
            // AlternateContent block whose single Choice requires the VML namespace and which has
            // no fallback.
            bool needsMCWrapping = partManager.DocumentManager.Conformance != ST_ConformanceClass.Strict;

            if (needsMCWrapping == false)
            {
                SpreadsheetMLMain.WriteLegacyDrawingElement(partManager, relationshipId);
                partManager.XmlWriteManager.WriteEndElement(); // legacyDrawing element
                return;
            }

            partManager.XmlWriteManager.WriteAlternateContentElement(
              new AlternateContentChoice[]
                {
                    new AlternateContentChoice(VmlNamespace.Instance,
                      delegate
                      {
                          SpreadsheetMLMain.WriteLegacyDrawingElement(partManager, relationshipId);
                          partManager.XmlWriteManager.WriteEndElement(); // legacyDrawing element
                        }
                    )
                }
              , null
              , true
              );
        }
        /// <summary>
        /// Serializes the legacyDrawingHF element.
        /// </summary>
        internal static void SaveLegacyDrawingHFElement(XmlPartManagerBase partManager, string relationshipIdLegacy)
        {
            // Same pattern as SaveLegacyDrawingElement, but for the header/footer drawing
            // relationship.
            if (relationshipIdLegacy == null)
            {
                return;
            }

            // Strict conformance writes the element directly. Any other conformance class wraps it
            // in an AlternateContent choice tied to the VML namespace.
            bool needsMCWrapping = partManager.DocumentManager.Conformance != ST_ConformanceClass.Strict;

            if (needsMCWrapping == false)
            {
                SpreadsheetMLMain.WriteLegacyDrawingHFElement(partManager, relationshipIdLegacy);
                partManager.XmlWriteManager.WriteEndElement(); // legacyDrawingHF element
                return;
            }

            partManager.XmlWriteManager.WriteAlternateContentElement(
              new AlternateContentChoice[]
                {
                    new AlternateContentChoice(VmlNamespace.Instance,
                      delegate
                      {
                          SpreadsheetMLMain.WriteLegacyDrawingHFElement(partManager, relationshipIdLegacy);
                          partManager.XmlWriteManager.WriteEndElement(); // legacyDrawingHF element
                        }
                    )
                }
              , null
              , true
              );
        }
        /// <summary>
        /// Serializes a mergeCell element.
        /// </summary>
        private void SaveMergeCellElement(WorksheetMergedCellsRegion region)
        {
            // The region is written as an A1 reference string, and each merged region becomes its
            // own self-closed element.
            SpreadsheetMLMain.WriteMergeCellElement(this, region.ToString(CellReferenceMode.A1, false, true, true));
            this.XmlWriteManager.WriteEndElement(); // mergeCell
        }
        /// <summary>
        /// Serializes the mergeCells element.
        /// </summary>
        private void SaveMergeCellsElement()
        {
            // The regions come from the save manager rather than directly from the worksheet.
            IEnumerable<WorksheetMergedCellsRegion> regions = GetExcelDocumentManager(this).SaveManager.GetMergedCellRegions(_worksheet);

            // The sequence is enumerated once to count it and once more to write it. The count
            // goes into the container's count attribute.
            int count = regions.Count();

            if (count == 0)
            {
                return;
            }

            SpreadsheetMLMain.WriteMergeCellsElement(this, (uint)count);
            regions.ForEach(this.SaveMergeCellElement);
            this.XmlWriteManager.WriteEndElement(); // mergeCells
        }
        /// <summary>
        /// Serializes the outlinePr element.
        /// </summary>
        private void SaveOutlinePrElement()
        {
            // The expansion indicator settings are passed as their resolved values. The outline
            // symbols flag is passed as it is stored.
            SpreadsheetMLMain.WriteOutlinePrElement(
              this
              , false
              , _worksheet.DisplayOptions.ShowExpansionIndicatorBelowGroupedRowsResolved
              , _worksheet.DisplayOptions.ShowExpansionIndicatorToRightOfGroupedColumnsResolved
              , _worksheet.DisplayOptions.ShowOutlineSymbols
              );

            this.XmlWriteManager.WriteEndElement(); // outlinePr
        }
        /// <summary>
        /// Serializes the pageMargins element.
        /// </summary>
        internal static void SavePageMarginsElement(XmlPartManagerBase partManager, PrintOptionsBase printOptions)
        {
            // The margins are written in the order left, right, top, bottom, header, footer, which
            // is the parameter order of the writer.
            SpreadsheetMLMain.WritePageMarginsElement(
              partManager
              , printOptions.LeftMargin
              , printOptions.RightMargin
              , printOptions.TopMargin
              , printOptions.BottomMargin
              , printOptions.HeaderMargin
              , printOptions.FooterMargin
              );

            partManager.XmlWriteManager.WriteEndElement(); // pageMargins
        }
        /// <summary>
        /// Serializes the pageSetup element.
        /// </summary>
        internal static void SavePageSetupElement(XmlPartManagerBase partManager, PrintOptionsBase printOptions)
        {
            // The whole element is skipped when the print options report that there is no page
            // setup information to write.
            if (printOptions.ShouldSerializePageSetupInfo() == false)
                return;

            string printerSettingsRelationshipId = null;
            if (printOptions.PrinterSettings != null)
            {
                // The printer settings part is created synchronously by waiting on the result. Its
                // relationship id, the second tuple item, is written only when creation returns a
                // tuple.
                Tuple<Uri, string> printerSettingsTuple =
                    partManager.DocumentManager.CreatePart(
                        ObjectModelPrinterSettingsPartManager.Instance,
                        printOptions.PrinterSettings).GetResult();
                if (printerSettingsTuple != null)
                    printerSettingsRelationshipId = printerSettingsTuple.Item2;
            }

            int scalingFactor;
            int maxPagesHorizontally;
            int maxPagesVertically;
            ST_PageOrder pageOrder;

            // default values per the schema
            scalingFactor = 100;
            maxPagesHorizontally = 1;
            maxPagesVertically = 1;
            pageOrder = ST_PageOrder.downThenOver;

            // Only the PrintOptions subtype provides scaling, fit-to-page counts and page order.
            // Any other PrintOptionsBase keeps the defaults of 100, 1, 1 and down-then-over.
            if (printOptions is PrintOptions)
            {
                PrintOptions printOptionsR2 = (PrintOptions)printOptions;

                scalingFactor = printOptionsR2.ScalingFactor;
                maxPagesHorizontally = printOptionsR2.MaxPagesHorizontally;
                maxPagesVertically = printOptionsR2.MaxPagesVertically;
                pageOrder = printOptionsR2.PageOrder.ToST_PageOrder();
            }


            // The int values are cast to uint for the writer. Page numbering is written as a flag
            // that is true only when numbering uses the start page number.
            SpreadsheetMLMain.WritePageSetupElement(
              partManager
              , (uint)(int)printOptions.PaperSize
              , null
              , null
              , (uint)scalingFactor
              , (uint)printOptions.StartPageNumber
              , (uint)maxPagesHorizontally
              , (uint)maxPagesVertically
              , pageOrder
              , printOptions.Orientation.ToST_Orientation()
              , true
              , printOptions.PrintInBlackAndWhite
              , printOptions.DraftQuality
              , printOptions.PrintNotes.ToST_CellComments()
              , printOptions.PageNumbering == PageNumbering.UseStartPageNumber
              , printOptions.PrintErrors.ToST_PrintError()
              , (uint)printOptions.Resolution
              , (uint)printOptions.VerticalResolution
              , (uint)printOptions.NumberOfCopies
              , printerSettingsRelationshipId
              );

            // We are writing the pageSetup element so we need to close it.
            partManager.XmlWriteManager.WriteEndElement(); // end pageSetup
        }
        /// <summary>
        /// Serializes the pageSetUpPr element.
        /// </summary>
        private void SavePageSetUpPrElement()
        {
            // The fit-to-page flag is true only when the scaling type is FitToPages. Any other
            // scaling type writes false.
            SpreadsheetMLMain.WritePageSetUpPrElement(this, true, _worksheet.PrintOptions.ScalingType == ScalingType.FitToPages);
            this.XmlWriteManager.WriteEndElement(); // pageSetUpPr
        }
        /// <summary>
        /// Serializes the pane element.
        /// </summary>
        private void SavePaneElement(DisplayOptions displayOptions)
        {
            Workbook workbook = this.ExcelDocumentManager.Workbook;

            // The selection info is verified before the active pane is read from the display
            // options.
            displayOptions.VerifySelectionInfo();

            ST_Pane activePane = displayOptions.ActivePane.ToST_Pane();

            if (displayOptions.PanesAreFrozen)
            {
                FrozenPaneSettings fps = displayOptions.FrozenPaneSettings;

                string topLeftCell = null;
                // Math.Max keeps the first unfrozen column and row from falling inside the frozen
                // area. For example, 2 frozen columns with FirstColumnInRightPane 0 give 2, so the
                // top-left cell starts at column index 2.
                int firstColumnInRightPane = Math.Max(fps.FrozenColumns, fps.FirstColumnInRightPane);
                int firstRowInBottomPane = Math.Max(fps.FrozenRows, fps.FirstRowInBottomPane);

                // topLeftCell stays null when both values are 0, for example when no rows or
                // columns are frozen.
                if (firstColumnInRightPane > 0 || firstRowInBottomPane > 0)
                {
                    topLeftCell = CellAddress.GetCellReferenceString(
                      firstRowInBottomPane
                      , firstColumnInRightPane
                      , workbook.CurrentFormat
                      , true
                      , true
                      , -1
                      , -1
                      , false
                      , CellReferenceMode.A1
                      );
                }

                // A frozen pane writes its frozen column and row counts as the split values. The
                // state becomes frozenSplit when the split should stay after the freeze is
                // removed.
                ST_PaneState paneState = fps.KeepSplitIfRemoveFreeze ? ST_PaneState.frozenSplit : ST_PaneState.frozen;

                SpreadsheetMLMain.WritePaneElement(
                    this
                  , (double)fps.FrozenColumns
                  , (double)fps.FrozenRows
                  , topLeftCell
                  , activePane
                  , paneState
                  );
            }
            else
            {
                UnfrozenPaneSettings ups = displayOptions.UnfrozenPaneSettings;

                string topLeftCell = null;

                // cell ref at which to the split panes are offset.
                if (ups.FirstColumnInRightPane > 0 || ups.FirstRowInBottomPane > 0)
                {
                    topLeftCell = CellAddress.GetCellReferenceString(
                      ups.FirstRowInBottomPane
                      , ups.FirstColumnInRightPane
                      , workbook.CurrentFormat
                      , true
                      , true
                      , -1
                      , -1
                      , false
                      , CellReferenceMode.A1
                      );
                }

                SpreadsheetMLMain.WritePaneElement(
                    this
                  , ups.LeftPaneWidth
                  , ups.TopPaneHeight
                  , topLeftCell
                  , activePane
                  , ST_PaneState.split
                  );
            }

            this.XmlWriteManager.WriteEndElement(); // pane
        }
        /// <summary>
        /// Serializes the picture element.
        /// </summary>
        internal static void SavePictureElement(XmlPartManagerBase partManager, WorkbookSaveManagerExcel2007 saveManager, SheetSerializationCache cache)
        {
            // Without a background image id there is no picture element.
            if (cache.ImageBackgroundId == null)
            {
                return;
            }

            SpreadsheetMLMain.WritePictureElement(partManager, cache.ImageBackgroundId);
            partManager.XmlWriteManager.WriteEndElement(); // picture
        }
        /// <summary>
        /// Serializes the printOptions element.
        /// </summary>
        private void SavePrintOptionsElement(PrintOptions printOptions)
        {
            // Centering, headings and gridlines come straight from the worksheet print options.
            // The last flag is always true here.
            SpreadsheetMLMain.WritePrintOptionsElement(
              this
              , printOptions.CenterHorizontally
              , printOptions.CenterVertically
              , printOptions.PrintRowAndColumnHeaders
              , printOptions.PrintGridlines
              , true
              );

            this.XmlWriteManager.WriteEndElement(); // printOptions
        }
        /// <summary>
        /// Serializes a protectedRange element.
        /// </summary>
        private void SaveProtectedRangeElement(WorksheetProtectedRange range)
        {
            // isStrict starts from the document's conformance. A strict document whose XOR
            // password value equals 0 is moved to the other branch. A null XOR value does not
            // equal 0, so it stays on the strict branch.
            bool isStrict = this.DocumentManager.Conformance == ST_ConformanceClass.Strict;

            if (isStrict == true)
            {
                int? xorPasswordValue = range.PasswordInfo.GetXorPasswordValue();

                if (xorPasswordValue == 0)
                {
                    isStrict = false;
                }
            }

            // combine the addresses into space separated reference string
            string refStr = null;
            // The protected range addresses are joined with spaces into one reference string. A
            // range with no addresses writes a null reference.
            if (range.Ranges.Count > 0)
            {
                refStr = WorksheetReferenceCollection.ToStringHelper(CellReferenceMode.A1, _worksheet, range.Ranges.Select(r=>r.Address), " ");
            }

            // This branch writes the algorithm name, hash and salt (each Base64-encoded when
            // present) and the spin count.
            if (isStrict == false)
            {
                string algorithmName;
                byte[] hashValue;
                byte[] saltValue;
                uint? spinCount;

                range.PasswordInfo.GetStrictPasswordValue(out algorithmName, out hashValue, out saltValue, out spinCount);

                SpreadsheetMLMain.WriteProtectedRangeElement(
                    this
                  , range.GetSecurityDescriptorAsSddlForm()
                  , refStr
                  , range.Title
                  , algorithmName
                  , hashValue == null ? null : Convert.ToBase64String(hashValue)
                  , saltValue == null ? null : Convert.ToBase64String(saltValue)
                  , spinCount
                  );

                
            }
            else
            {
                // This branch writes the XOR password as a hex value, or leaves it out when the
                // value is null.
                ushort? xorPasswordValue = range.PasswordInfo.GetXorPasswordValue();

                ST_UnsignedShortHex? xorPassword = xorPasswordValue == null ? (ST_UnsignedShortHex?)null : new ST_UnsignedShortHex(xorPasswordValue.Value);

                SpreadsheetMLMain.WriteProtectedRangeElement(
                    this
                  , range.GetSecurityDescriptorAsSddlForm()
                  , refStr
                  , range.Title
                  , xorPassword
                  );
            }
            

            this.XmlWriteManager.WriteEndElement(); // protectedRange
        }
        /// <summary>
        /// Serializes the protectedRanges element.
        /// </summary>
        private void SaveProtectedRangesElement()
        {
            WorksheetProtection protection = _worksheet.Protection;

            // No allowed edit ranges means no protectedRanges container at all.
            if (protection.AllowedEditRanges.Count == 0)
            {
                return;
            }

            SpreadsheetMLMain.WriteProtectedRangesElement(this);
            protection.AllowedEditRanges.ForEach(SaveProtectedRangeElement);
            this.XmlWriteManager.WriteEndElement(); // protectedRanges
        }
        /// <summary>
        /// Serializes a row element.
        /// </summary>
        private int SaveRowElement(WorkbookSaveManagerExcel2007 saveManager, WorksheetRow row, WorksheetRowSerializationCache rowCache)
        {
            // get the style index for the row format
            uint rowFormatStyleIndex = 0;
            // The row style index stays 0 and customFormat stays false unless the row has a format
            // that is not empty.
            bool customFormatting = false;
            if (row.HasCellFormat && row.CellFormatInternal.IsEmpty == false)
            {
                rowFormatStyleIndex = saveManager.GetCellFormatIndex(row.CellFormatInternal.Element);
                customFormatting = true;
            }

            // set the custom row height
            double? customHeight = null;
            // Heights are stored divided by 20 in the written value. For example, a height of 300
            // becomes 15.0. When the row has no height of its own, a custom worksheet default
            // height is used; otherwise no height is written.
            int height = row.GetHeight(true);
            if (height > -1)
            {
                customHeight = height / 20.0;
            }
            else if (_worksheet.HasCustomDefaultRowHeight)
            {
                customHeight = _worksheet.DefaultRowHeight / 20.0;
            }

            // The row index is zero-based in the model but one-based in the output. For example,
            // row index 0 is written as row 1.
            SpreadsheetMLMain.WriteRowElement(
              this
              , (uint)(row.Index + 1)
              , null
              , rowFormatStyleIndex
              , customFormatting
              , customHeight
              , row.Hidden
              , row.HasCustomHeight
              , (byte)row.OutlineLevel
              , rowCache.HasCollapseIndicator
              , row.HasThickTop
              , row.HasThickBottom
              , false
              );

            WorksheetCellFormatData rowFormatData = row.HasCellFormat ? row.CellFormatInternal.Element : null;
            // The row address string is built once and shared by every cell written in this row.
            string rowAddress = CellAddress.GetRowString(
              row.Index
              , true
              , saveManager.Workbook.CurrentFormat
              , row.Index
              , false
              , CellReferenceMode.A1
              );

            int cellCount = 0;

            // get the cells that have content
            foreach (CellDataContext cell in row.GetCellsWithData(0, int.MaxValue, true))
            {
                // ensure that the format is not null
                if (cell.CellFormatData == null)
                {
                    cell.CellFormatData = rowFormatData ?? _worksheet.GetColumnBlock(cell.ColumnIndex).CellFormat;
                }

                this.SaveCElement(saveManager, row, rowCache, rowAddress, cell);
                cellCount++;
            }

            this.XmlWriteManager.WriteEndElement(); // row element

            // The caller receives the number of cells written for this row.
            return cellCount;
        }
        /// <summary>
        /// Serialize a worksheet's row breaks.
        /// </summary>
        /// <param name="printOptions">Print options instance.</param>
        private void SaveRowBreaksElement(PrintOptions printOptions)
        {
            // Nothing is written when there are no horizontal page breaks.
            if (printOptions.HasHorizontalPageBreaks == false)
            {
                return;
            }

            // The element records both the total number of breaks and how many of them are manual.
            // Each break is then written through SaveBrkElement.
            SpreadsheetMLMain.WriteRowBreaksElement(
              this
              , (uint)printOptions.HorizontalPageBreaks.Count
              , (uint)printOptions.HorizontalPageBreaks.GetManualBreakCount()
              );
            printOptions.HorizontalPageBreaks.ForEach(SaveBrkElement);
            this.XmlWriteManager.WriteEndElement(); // rowBreaks
        }
        /// <summary>
        /// Serializes the selection elements.
        /// </summary>
        private void SaveSelectionElements(DisplayOptions displayOptions)
        {
            // Nothing is written when the display options have no selection.
            if (displayOptions.HasSelection == false)
            {
                return;
            }

            WorksheetSelection selection = displayOptions.Selection;
            Workbook workbook = displayOptions.Worksheet.Workbook;
            WorkbookFormat format = workbook.CurrentFormat;

            // cycle over the selection in each pane
            foreach (WorksheetPaneSelection paneSelection in selection.PaneSelections)
            {
                ST_Pane pane = paneSelection.Location.ToST_Pane();

                string activeCell = paneSelection.ActiveCell.ToString(
                  false
                  , false
                  , format
                  , CellReferenceMode.A1
                  );

                // the index into the ranges collection
                uint activeCellRangesId = (uint)paneSelection.ActiveCellRangesId;

                List<string> ranges = new List<string>();
                foreach (WorksheetRegionAddress address in paneSelection.Ranges)
                {
                    ranges.Add(
                      address.ToString(
                          false
                        , false
                        , format
                        , CellReferenceMode.A1
                        , null
                        )
                      );
                }

                SpreadsheetMLMain.WriteSelectionElement(
                  this
                  , pane
                  , activeCell
                  , activeCellRangesId
                  , ranges
                  );

                this.XmlWriteManager.WriteEndElement(); // selection
            }
        }

        #endregion

    }

}
