/*
 * Writes parts of a worksheet's SpreadsheetML XML: auto filter, page breaks, cells with their
 * values and formulas, columns, conditional formatting, controls, custom sheet views, data
 * validations, dimension, drawing reference and the extension list. Each Save method opens an
 * element through a SpreadsheetMLMain (or SpreadsheetML2009Main) writer call and closes it with
 * XmlWriteManager.WriteEndElement, so begin and end calls must stay balanced and nesting follows
 * call order. Methods that return a WorkItem chain their closing end elements onto work items with
 * Then, so those elements stay open until the chained work runs. The methods share the current
 * worksheet, its list of control shapes and a flag that cell saving sets when a calculated value
 * could not be converted.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Infragistics.Documents.Core;
using Infragistics.Documents.Excel;
using Infragistics.Documents.Excel.Filtering;
using Infragistics.Documents.Excel.Serialization;
using Infragistics.Documents.Excel.Sorting;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
using Infragistics.Documents.OfficeOpenXml.Excel;
using Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions;
using Infragistics.Documents.Excel.Serialization.Excel2007.XLSX;

namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers { 
	internal sealed partial class ObjectModelWorksheetPartManager : Infragistics.Documents.OfficeOpenXml.Excel.PartManagers.WorksheetPartManager
	{
		#region Private Members

		/// <summary>
		/// Control shapes written by SaveControlsElement; it reads Count without a null check, so
		/// this must be set before that call.
		/// </summary>
		private List<UnknownShape> _controlShapesInCurrentWorksheet;
		/// <summary>
		/// Worksheet whose XML is being written; nearly every method here reads from it.
		/// </summary>
		private Worksheet _worksheet;
		/// <summary>
		/// Set by SaveCElement when a calculated cell's converted value is null or an ErrorValue;
		/// nothing in this code clears it.
		/// </summary>
		private bool _needsFullRecalc;

		#endregion // Private Members

		#region Methods

		#region SaveAutoFilter
		
		/// <summary>
		/// Writes nothing when the worksheet has no filter region or its address is invalid;
		/// otherwise the autoFilter element stays open while its filterColumn and sortState
		/// children are written, and it is closed at the end.
		/// </summary>
		private void SaveAutoFilterElement(WorkbookSaveManagerExcel2007 saveManager)
		{
			WorksheetRegion autoFilterRegion = _worksheet.FilterSettings.Region;

			if (autoFilterRegion == null || !autoFilterRegion.Address.IsValid)
				return;

			SpreadsheetMLMain.WriteAutoFilterElement(this, autoFilterRegion.ToString(CellReferenceMode.A1, false, true, true));
			// The filterColumn index written is the loop offset i, the same index passed to
			// GetFilter; offsets with no filter produce no element.
			for (int i = 0; i < autoFilterRegion.Width; i++)
			{
				Filter filter = _worksheet.FilterSettings.GetFilter(i);
				if (filter != null)
				{
					// The filterColumn element is left open so SaveFilter can write its child
					// elements before it is closed.
					SpreadsheetMLMain.WriteFilterColumnElement(this, (uint)i, false, true);

					ObjectModelTablePartManager.SaveFilter(this, this.ExcelDocumentManager, saveManager, filter);

					this.XmlWriteManager.WriteEndElement();
				}
			}

			// sortState is nested inside autoFilter, so it must be written before the closing end
			// element below.
			if (_worksheet.FilterSettings.SortSettings.SortConditions.Count > 0)
				this.SaveSortStateElement(saveManager, autoFilterRegion, _worksheet.FilterSettings.SortSettings, true, WorksheetSortType.Rows);

			this.XmlWriteManager.WriteEndElement();
		}

		#endregion // SaveAutoFilter

		#region SaveBrk

		private void SaveBrkElement(PageBreak pageBreak)
		{
			// Min and Max are cast to nullable uint, so the writer receives a value only when the
			// page break has one.
			SpreadsheetMLMain.WriteBrkElement(this, (uint)pageBreak.Id, (uint?)pageBreak.Min, (uint?)pageBreak.Max, pageBreak.ManuallyCreated, pageBreak.CreatedByPivotTable);
			this.XmlWriteManager.WriteEndElement();
		}

		#endregion // SaveBrk

		#region SaveC

		/// <summary>
		/// Gets the cell value twice: without conversion, which keeps the formula object that
		/// SaveFElement needs, and, for calculated cells, with conversion, which yields the result
		/// written into the v element.
		/// </summary>
		private void SaveCElement(WorkbookSaveManagerExcel2007 saveManager, WorksheetRow row, WorksheetRowSerializationCache rowCache, string rowReferenceString, CellDataContext cellDataContext)
		{
			WorksheetCellBlock cellBlock = cellDataContext.CellBlock;

			object unconvertedValue = saveManager.GetSerializableCellValue(
				row, cellDataContext, false);

			ST_CellType valueType;
			string value;

			#region Calculation

			object convertedValue;

			bool hasCalc = false;
			// A null cell block means no calculation, so the unconverted value is also the one
			// written.
			if ( cellBlock != null &&
				cellBlock.DoesCellUseCalculations( 
					cellDataContext.DataType, cellDataContext.CellValue ) )
			{
				hasCalc = true;
				convertedValue = 
					saveManager.GetSerializableCellValue(row, cellDataContext, true);
				
				// Once the flag is set, later cells skip the check; a single unconvertible result
				// is enough.
				if (!_needsFullRecalc)
				{
					// If the calculation could not be converted to a primitive value, then force a full recalc on load
					if (convertedValue == null || convertedValue.GetType() == typeof(ErrorValue))
						_needsFullRecalc = true;
				}
			}
			else
			{
				convertedValue = unconvertedValue;
			}

			// Maps the converted value to the cell type attribute and the text written in v; a
			// null text means no v element.
			WorkbookSaveManagerExcel2007.GetCellValueInfo(convertedValue, out valueType, out value);

			#endregion // Calculation

			// The reference is the column string followed by the row reference string, and the
			// style is the index of the cell's format.
			SpreadsheetMLMain.WriteCElement(
				this
				, this.GetColumnString(cellDataContext.ColumnIndex) + rowReferenceString
				, (uint)saveManager.GetCellFormatIndex(cellDataContext.CellFormatData)
				, valueType
				, 0
				, 0
				, false
			);

			// calc written when target known            
			if (hasCalc)
				this.SaveFElement(
					saveManager, row,
					(short)(ushort)cellDataContext.ColumnIndex,
					unconvertedValue);

			if (value != null)
			{
				// check for space prefix/sufix
				bool space = false;
				// Only inline strings are checked; a leading or trailing whitespace character
				// makes the writer receive the space flag.
				if (valueType == ST_CellType.inlineStr && value.Length > 0)
				{
					if (Char.IsWhiteSpace(((string)value)[0]) 
						|| Char.IsWhiteSpace(((string)value)[((string)value).Length - 1]))
						space = true;
				}
				SpreadsheetMLMain.WriteVElementFast(this, (string)value, space);
				this.XmlWriteManager.WriteEndElement();

				// free StringElementIndex
				if (valueType == ST_CellType.str)
				{
					StringElementIndex sei = convertedValue as StringElementIndex;
					if (sei != null)
						sei.Free();
				}
			}

			// Closes the c element, which is also needed when neither f nor v was written.
			this.XmlWriteManager.WriteEndElement();
		}

		#endregion // SaveC

		#region SaveColBreaks

		/// <summary>
		/// Nothing is written without vertical breaks; otherwise the element carries the total and
		/// the manual break counts, followed by one brk per break.
		/// </summary>
		private void SaveColBreaksElement(PrintOptions printOptions)
		{
			if (!printOptions.HasVerticalPageBreaks)
				return;

			SpreadsheetMLMain.WriteColBreaksElement(this, (uint)printOptions.VerticalPageBreaks.Count, (uint)printOptions.VerticalPageBreaks.GetManualBreakCount());
			Utilities.ForEach(printOptions.VerticalPageBreaks, this.SaveBrkElement);
			this.XmlWriteManager.WriteEndElement();
		}

		#endregion // SaveColBreaks

		#region SaveCol

		/// <summary>
		/// Widths are held in 1/256 character units, so 2560 becomes 10.0; a negative block width
		/// falls back to the worksheet default width.
		/// </summary>
		private void SaveColElement(WorkbookSaveManagerExcel2007 saveManager, WorksheetColumnBlock columnBlock)
		{
			double width = 0;
			if (columnBlock.Width >= 0)
				width = (double)columnBlock.Width / 256d;
			else
				width = (double)_worksheet.DefaultColumnWidth / 256d;

			// Column indices are zero-based in the model but one-based in the file, so a block
			// covering 0 to 2 writes min 1 and max 3. The style is 0 when the block's format is
			// empty. The custom width attribute is true only when a width is set and it differs
			// from the default or is flagged as custom.
			SpreadsheetMLMain.WriteColElement(this,
				(uint)( columnBlock.FirstColumnIndex + 1 ),
				(uint)( columnBlock.LastColumnIndex + 1 ),
				width,
				(uint)( !columnBlock.CellFormat.IsEmpty ? saveManager.GetCellFormatIndex( columnBlock.CellFormat ) : 0 ),
				columnBlock.Hidden,
				false,
				columnBlock.Width >= 0 && ( columnBlock.Width != _worksheet.DefaultColumnWidth || columnBlock.IsCustomWidth ),
				false,
				columnBlock.OutlineLevel,
				saveManager.DoesColumnBlockHaveCollapseIndicator( columnBlock ) );

			this.XmlWriteManager.WriteEndElement();
		}

		#endregion // SaveCol

		#region SaveCols

		/// <summary>
		/// A single empty block means no column settings, so the cols element is skipped; otherwise
		/// every block becomes one col element.
		/// </summary>
		private void SaveColsElement(WorkbookSaveManagerExcel2007 saveManager)
		{
			List<WorksheetColumnBlock> columnBlocks = _worksheet.ColumnBlocks;

			if (columnBlocks.Count == 1 && columnBlocks[0].IsEmpty)
				return;
			
			SpreadsheetMLMain.WriteColsElement(this);
			columnBlocks.ForEach( block => this.SaveColElement( saveManager, block ) );
			this.XmlWriteManager.WriteEndElement();
		}

		#endregion // SaveCols

		#region SaveConditionalFormatting

		/// <summary>
		/// Conditional formatting is written only when the save manager holds a serializer for this
		/// worksheet.
		/// </summary>
		private void SaveConditionalFormatting(WorkbookSaveManagerExcel2007 saveManager)
		{
			if (saveManager._cfSerializers != null)
			{
				ConditionalFormattingSerializer cfSerializer = null;
				if (saveManager._cfSerializers.TryGetValue(_worksheet, out cfSerializer))
				{
					cfSerializer.SaveConditionalFormatting(this, saveManager, this.XmlWriteManager);
				}
			}
		}

		#endregion // SaveConditionalFormatting

		#region Control

		#region SaveControlElement

		/// <summary>
		/// Schedules creation of the control's part and, once it finishes, writes the control
		/// element using the relationship id taken from Item2 of the result, then closes that
		/// element inside the same continuation.
		/// </summary>
		private WorkItem SaveControlElement(UnknownShape control)
		{
			ObjectModelExcelDocumentManager excelDocumentManager = this.ExcelDocumentManager;

			return excelDocumentManager.CreatePart(control.ControlData2007.ContentType, control.ControlData2007.PartPath, control.ControlData2007, null).Then(
				// CreateRelationshipToPart work item has been scheduled
				t =>
				{
					// Get the result
					string relationshipId = t.GetResult().Item2;

					LegacyShapeData shapeData = (LegacyShapeData)control.ShapeData2007;
					SpreadsheetMLMain.WriteControlElement(this, control.ShapeId, relationshipId, shapeData.ShapeId);
				
					// Finish the control element
					this.XmlWriteManager.WriteEndElement();
				});
		}

		#endregion SaveControlElement
		
		#region SaveControlsElement

		/// <summary>
		/// Returns null when there are no controls, so callers must accept a null work item. The
		/// controls element is opened right away but is closed only after every control's work item
		/// has completed.
		/// </summary>
		private WorkItem SaveControlsElement()
		{
			// Nothing to do if there are no controls
			if (_controlShapesInCurrentWorksheet.Count == 0)
				return null;

			SpreadsheetMLMain.WriteControlsElement(this);

			return Async.ForEach(_controlShapesInCurrentWorksheet, this.SaveControlElement).Then(() =>
			{
				// Finish the controls element
				this.XmlWriteManager.WriteEndElement();
			});
		}

		#endregion SaveControlsElement

		#endregion Control

		#region SaveCT_Formula1

		/// <summary>
		/// Resolves a formula for one reference collection and writes it through the supplied
		/// writer, which determines the element name: formula1, formula2 or the inner f. Writes
		/// nothing when the getter returns null.
		/// </summary>
		private void SaveCT_Formula1Element(WorkbookSaveManagerExcel2007 saveManager, Func<string, Formula> getFormula, WorksheetReferenceCollection references, Action<XmlPartManagerBase, string> writeFormulaElement)
		{
			string address;

			// With a single region, the formula is requested relative to that region's top-left
			// cell. With several regions, or no usable cell, "R1C1" or "A1" is passed, chosen to
			// match the workbook's reference mode, so the first cell's address is written in that
			// mode's notation.
			if (references.Regions.Count == 1)
			{
				WorksheetCell topLeftCell = references.TopLeftCell;
				if (topLeftCell == null || topLeftCell.Worksheet == null)
					address = saveManager.Workbook.CellReferenceMode == CellReferenceMode.R1C1 ? "R1C1" : "A1";
				else
					address = topLeftCell.ToString(topLeftCell.Worksheet.CellReferenceMode, false);
			}
			else
			{
				address = saveManager.Workbook.CellReferenceMode == CellReferenceMode.R1C1 ? "R1C1" : "A1";
			}

			Formula formula = getFormula(address);
			if (formula == null)
				return;

			writeFormulaElement(this, saveManager.GetSerializableFormula(formula));
			this.XmlWriteManager.WriteEndElement();
		}

		#endregion // SaveCT_Formula1

		#region SaveCustomSheetView

		#region SaveCustomSheetViewElement

		/// <summary>
		/// Writes one customSheetView for this worksheet; a view without display options for it
		/// writes nothing.
		/// </summary>
		private void SaveCustomSheetViewElement(CustomView customView)
		{
			CustomViewDisplayOptions displayOptions = customView.GetDisplayOptions(_worksheet, false);
			// sanity check
			if (displayOptions == null)
				return;

			HiddenRowCollection hiddenRows = customView.GetHiddenRows(_worksheet, false);
			HiddenColumnCollection hiddenCols = customView.GetHiddenColumns(_worksheet, false);

			// The topLeftCell attribute is built in A1 form from the first row and column of the
			// unfrozen pane.
			string topLeftCell = Infragistics.Documents.Excel.FormulaUtilities.CellAddress.GetCellReferenceString(
				displayOptions.UnfrozenPaneSettings.FirstRowInTopPane,
				displayOptions.UnfrozenPaneSettings.FirstColumnInLeftPane,
				WorkbookFormat.Excel2007,
				true,
				true,
				-1,
				-1,
				false,
				CellReferenceMode.A1);

			SpreadsheetMLMain.WriteCustomSheetViewElement(
				this,
				(ST_Guid)customView.Id,
				(uint)displayOptions.MagnificationInCurrentView,
				(uint)displayOptions.GridlineColorIndex,
				false,
				displayOptions.ShowFormulasInCells,
				displayOptions.ShowGridlines,
				displayOptions.ShowRowAndColumnHeaders,
				displayOptions.ShowOutlineSymbols,
				displayOptions.ShowZeroValues,
				false, // Doesn't get serialized. Master AutoFilter view applies always
				false, // Doesn't get serialized.
				false, // Doesn't get serialized.
				false, // Doesn't get serialized.
				hiddenRows != null && hiddenRows.Count > 0,
				hiddenCols != null && hiddenCols.Count> 0,
				XlsxUtilities.ToST_SheetState(displayOptions.Visibility),
				false, // Doesn't get serialized.
				XlsxUtilities.ToST_SheetViewType(displayOptions.View),
				displayOptions.ShowRulerInPageLayoutView,
				topLeftCell);

			// A pane element is written only when either pane settings need serializing;
			// selections are always written.
			if (displayOptions.ShouldSerializeFrozenPaneSettings() || displayOptions.ShouldSerializeUnfrozenPaneSettings())
			{
				this.SavePaneElement(displayOptions);
			}

			this.SaveSelectionElements(displayOptions);
			
			// Print settings are written only when the view keeps them. Their order (row breaks,
			// column breaks, margins, print options, page setup, header/footer) follows the
			// element sequence the writers produce.
			if (customView.SavePrintOptions)
			{
				PrintOptions printOptions = customView.GetPrintOptions(_worksheet, false);
				// sanity check
				if (printOptions != null)
				{
					this.SaveRowBreaksElement(printOptions);
					this.SaveColBreaksElement(printOptions);

					SavePageMarginsElement(this, printOptions);
					SavePrintOptionsElement(printOptions);
					SavePageSetupElement(this, printOptions);
					SaveHeaderFooterElement(this, printOptions);
				}
			}

			// write out customSheetView
			this.XmlWriteManager.WriteEndElement();
		}

		#endregion // SaveCustomSheetViewElement
		
		#region SaveCustomSheetViewsElement

		/// <summary>
		/// The wrapper is skipped unless at least one custom view has display options for this
		/// sheet; every view is then passed on, and views without options for this sheet write
		/// nothing.
		/// </summary>
		private void SaveCustomSheetViewsElement()
		{
			Workbook workBook = this.ExcelDocumentManager.Workbook;
			if (!workBook.HasCustomViews)
				return;

			// if no custom view has this sheet, just leave
			if (!workBook.CustomViews.Any(v => v.GetDisplayOptions(this._worksheet, false) != null))
				return;

			SpreadsheetMLMain.WriteCustomSheetViewsElement(this);
			Utilities.ForEach(workBook.CustomViews, this.SaveCustomSheetViewElement);
			this.XmlWriteManager.WriteEndElement();
		}

		#endregion // SaveCustomSheetViewsElement

		#endregion // SaveCustomSheetView

		#region SaveDataValidation

		private void SaveDataValidationElement(WorkbookSaveManagerExcel2007 saveManager, KeyValuePair<DataValidationRule, WorksheetReferenceCollection> dvRuleAndReferences, bool isInExtLst)
		{
			DataValidationRule dataValidation = dvRuleAndReferences.Key;
			WorksheetReferenceCollection references = dvRuleAndReferences.Value;

			// For list rules the written flag is the negation of ShowDropdown, because in
			// SpreadsheetML a true showDropDown hides the in-cell list; other rule types write
			// false.
			bool showDropdown = false;
			ListDataValidationRule listDataValidation = dataValidation as ListDataValidationRule;
			if (listDataValidation != null)
				showDropdown = !listDataValidation.ShowDropdown;

			string sqref = references.ToString(CellReferenceMode.A1);

			// The extension form puts each formula inside an x14 formula1 or formula2 element,
			// wrapping an f element, and writes sqref as a child element instead of an attribute.
			// The two final end elements close sqref and then dataValidation.
			if (isInExtLst)
			{
				SpreadsheetML2009Main.WriteDataValidationElement(this,
					XlsxUtilities.ToST_DataValidationType(dataValidation.ValidationType),
					XlsxUtilities.ToST_DataValidationErrorStyle(dataValidation.ErrorStyle),
					ST_DataValidationImeMode.noControl,
					XlsxUtilities.ToST_DataValidationOperator(dataValidation.OperatorType),
					dataValidation.AllowNullInternal,
					showDropdown,
					dataValidation.ShowInputMessage,
					dataValidation.ShowErrorMessageForInvalidValue,
					dataValidation.ErrorMessageTitle,
					this.DataValidationEscapeDescription(dataValidation.ErrorMessageDescription),
					dataValidation.InputMessageTitle,
					this.DataValidationEscapeDescription(dataValidation.InputMessageDescription));

				// Calling the getter with a null address only tests whether a formula exists, so
				// an empty wrapper element is never opened.
				if (dataValidation.GetFormula1(null) != null)
				{
					SpreadsheetML2009Main.WriteFormula1Element(this);
					this.SaveCT_Formula1Element(
						saveManager,
						new Func<string, Formula>(dataValidation.GetFormula1),
						references,
						Excel2006Main.WriteFElement);
					this.XmlWriteManager.WriteEndElement();
				}

				if (dataValidation.GetFormula2(null) != null)
				{
					SpreadsheetML2009Main.WriteFormula2Element(this);
					this.SaveCT_Formula1Element(
						saveManager,
						new Func<string, Formula>(dataValidation.GetFormula2),
						references,
						Excel2006Main.WriteFElement);
					this.XmlWriteManager.WriteEndElement();
				}

				Excel2006Main.WriteSqrefElement(this, sqref);
				this.XmlWriteManager.WriteEndElement();
				this.XmlWriteManager.WriteEndElement();
				return;
			}

			SpreadsheetMLMain.WriteDataValidationElement(this,
				sqref,
				XlsxUtilities.ToST_DataValidationType(dataValidation.ValidationType),
				XlsxUtilities.ToST_DataValidationErrorStyle(dataValidation.ErrorStyle),
				ST_DataValidationImeMode.noControl,
				XlsxUtilities.ToST_DataValidationOperator(dataValidation.OperatorType),
				dataValidation.AllowNullInternal,
				showDropdown,
				dataValidation.ShowInputMessage,
				dataValidation.ShowErrorMessageForInvalidValue,
				dataValidation.ErrorMessageTitle,
				this.DataValidationEscapeDescription(dataValidation.ErrorMessageDescription),
				dataValidation.InputMessageTitle,
				this.DataValidationEscapeDescription(dataValidation.InputMessageDescription));

			// In the main form, the formula elements are written without a pre-check, because
			// SaveCT_Formula1Element itself skips a null formula.
			this.SaveCT_Formula1Element(
				saveManager,
				new Func<string, Formula>(dataValidation.GetFormula1),
				references,
				SpreadsheetMLMain.WriteFormula1Element);
			this.SaveCT_Formula1Element(
				saveManager,
				new Func<string, Formula>(dataValidation.GetFormula2),
				references,
				SpreadsheetMLMain.WriteFormula2Element);
			this.XmlWriteManager.WriteEndElement();
		}

		#endregion // SaveDataValidation

		#region SaveDataValidations

		private void SaveDataValidationsElement(WorkbookSaveManagerExcel2007 saveManager, List<KeyValuePair<DataValidationRule, WorksheetReferenceCollection>> dataValidationsNon3d)
		{
			if (dataValidationsNon3d == null || dataValidationsNon3d.Count == 0)
				return;

			// The count attribute equals the number of entries, and every entry is written in the
			// main (non-extension) form.
			SpreadsheetMLMain.WriteDataValidationsElement(this, false, null, null, (uint)dataValidationsNon3d.Count);
			dataValidationsNon3d.ForEach(d => this.SaveDataValidationElement(saveManager, d, false));
			this.XmlWriteManager.WriteEndElement();
		}

		#endregion // SaveDataValidations

		#region SaveDimension

		/// <summary>
		/// The used region spans from the cache's first row and column to the cells just before the
		/// undefined tails, clamped at 0. For example, a row tail starting at 10 gives a last row
		/// of 9. A null region means no cells, so no dimension element is written.
		/// </summary>
		private void SaveDimensionElement(WorkbookSaveManagerExcel2007 saveManager, WorksheetSerializationCache cache)
		{			
			// Calculate the worksheet dimensions
			WorksheetRegion usedRegion = _worksheet.GetCachedRegion(
				cache.FirstRow, 
				cache.FirstColumn, 
				Math.Max(0, cache.FirstRowInUndefinedTail - 1), 
				Math.Max(0, cache.FirstColumnInUndefinedTail - 1));

			// Don't write anything if there are no cells
			if (usedRegion == null)
				return;

			// A single cell is written as one address rather than as a range.
			string dimensionString = usedRegion.IsSingleCell
				? usedRegion.TopRow.GetCellAddressString(usedRegion.FirstColumnInternal, CellReferenceMode.A1, false, true, true)
				: usedRegion.ToString(CellReferenceMode.A1, false, true, true);

			// Write the dimension element
			SpreadsheetMLMain.WriteDimensionElement(this, dimensionString);
			this.XmlWriteManager.WriteEndElement();
		}

		#endregion // SaveDimension

		#region SaveDrawing

		/// <summary>
		/// Static so other part managers can call it; a null relationship id means there is no
		/// drawing, and nothing is written.
		/// </summary>
		internal static void SaveDrawingElement(XmlPartManagerBase partManager, string relationshipId)
		{
			if (relationshipId == null)
				return;

			SpreadsheetMLMain.WriteDrawingElement(partManager, relationshipId);
			partManager.XmlWriteManager.WriteEndElement();
		}

		#endregion // SaveDrawing

		#region SaveExtElement_DataValidations

		/// <summary>
		/// Writes the given data validations inside an ext element with the x14 namespace. The
		/// Excel2006Main namespace is declared on dataValidations so the nested f and sqref
		/// elements resolve, and each rule is then written in its extension form.
		/// </summary>
		private void SaveExtElement_DataValidations(WorkbookSaveManagerExcel2007 saveManager, List<KeyValuePair<DataValidationRule, WorksheetReferenceCollection>> dataValidations3d)
		{
			if (dataValidations3d == null || dataValidations3d.Count == 0)
				return;

			SpreadsheetMLMain.WriteExtElement(this, "{CCE6A557-97BC-4b89-ADB6-D9C93CAAB3DF}", null);
			this.XmlWriteManager.WriteNamespaceDeclaration(SpreadsheetML2009Main.Instance, false);
			SpreadsheetML2009Main.WriteDataValidationsElement(this, false, null, null, (uint)dataValidations3d.Count);
			this.XmlWriteManager.WriteNamespaceDeclaration(Excel2006Main.Instance, false);
			dataValidations3d.ForEach(d => this.SaveDataValidationElement(saveManager, d, true));

			// end dataValidations
			this.XmlWriteManager.WriteEndElement();

			// end ext
			this.XmlWriteManager.WriteEndElement();
		}

		#endregion // SaveExtElement_DataValidations

		#region SaveExtLst

		/// <summary>
		/// Returns null when the worksheet has no slicers. Otherwise it opens ext and slicerList,
		/// and closes both only after every slicer's work item has finished.
		/// </summary>
		private WorkItem SaveExtElement_SlicerList()
		{
			if (_worksheet.HasSlicers == false)
				return null;
			
			SpreadsheetMLMain.WriteExtElement(this, "{A8765BA9-456A-4dab-B4F3-ACF838C121DE}", null);
			this.XmlWriteManager.WriteNamespaceDeclaration(SpreadsheetML2009Main.Instance, false);
			SpreadsheetML2009Main.WriteSlicerListElement(this);

			return Async.ForEach(_worksheet.GetSlicers(), this.SaveSlicerElement)
			.Then(() =>
			{
				// Finish the SlicerList element
				this.XmlWriteManager.WriteEndElement();

				// Finish the ext element
				this.XmlWriteManager.WriteEndElement();
			});
		}

		/// <summary>
		/// The extLst element is written only when there is x14 content (slicers, x14 conditional
		/// formatting or sparklines) or there are data validations for the extension block.
		/// </summary>
		private WorkItem SaveExtLstElement(WorkbookSaveManagerExcel2007 saveManager, List<KeyValuePair<DataValidationRule, WorksheetReferenceCollection>> dataValidations3d)
		{
			ConditionalFormattingSerializer cfSerializer = null;
			SparklinesSerializer sparklineSerializer = null;

			if (saveManager._cfSerializers != null)
				saveManager._cfSerializers.TryGetValue(_worksheet, out cfSerializer);

			if (saveManager._sparklineSerializers != null)
				saveManager._sparklineSerializers.TryGetValue(_worksheet, out sparklineSerializer);

			bool hasX14Content = _worksheet.HasSlicers ||
				(cfSerializer != null && cfSerializer.HasX14Content) ||
				sparklineSerializer != null;

			bool has3dDataValidation = dataValidations3d != null && dataValidations3d.Count > 0;

			if (!hasX14Content && !has3dDataValidation)
				return null;

			SpreadsheetMLMain.WriteExtLstElement(this);

			// Extension children are written in this order: x14 conditional formatting,
			// sparklines, data validations, then the slicer list.
			if (cfSerializer != null)
				cfSerializer.SaveConditionalFormattingX14(this, saveManager, this.XmlWriteManager, false);

			if (sparklineSerializer != null)
				sparklineSerializer.Save(this, saveManager, this.XmlWriteManager);

			this.SaveExtElement_DataValidations(saveManager, dataValidations3d);

			// The extLst end element is chained with Then onto the slicer list work item, so it
			// follows the slicer output.
			return this.SaveExtElement_SlicerList().Then(() =>
			{
				// end extLst
				this.XmlWriteManager.WriteEndElement();
			});
		}

		#endregion // SaveExtLst

		#region SaveF

		/// <summary>
		/// Writes the f element only when the cell value is a SingleTargetFormula whose target is
		/// its primary owner; any other value writes nothing.
		/// </summary>
		private void SaveFElement(WorkbookSaveManagerExcel2007 saveManager, WorksheetRow row, short columnIndex, object cellValue)
		{
			SingleTargetFormula singleFormula = cellValue as SingleTargetFormula;

			if (singleFormula == null || singleFormula.IsTargetThePrimaryOwnerOfValue == false)
				return;

			string formulaText = null, refersTo = null;
			ST_CellFormulaType formulaType = ST_CellFormulaType.normal;
			bool dt2d = false, dtr1 = false;
			string dtCr = null, dtDel2 = null;
			uint? si = null;

			// SingleTargetFormula 
			if (singleFormula.IsDataTableInteriorFormula)
			{
				WorksheetDataTable dataTable = ((DataTableInteriorFormula)singleFormula).DataTable;
				formulaType = ST_CellFormulaType.dataTable;
				refersTo = dataTable.InteriorCells.ToString(CellReferenceMode.A1, false, true, true);
				WorksheetCell cell1 = dataTable.ColumnInputCell;
				WorksheetCell cell2 = dataTable.RowInputCell;
				bool is2d = cell1 != null && cell2 != null;
				dt2d = is2d;
				dtr1 = cell2 != null;
				dtCr = ( cell2 ?? cell1 ).ToString(CellReferenceMode.A1, false, true, true);
				if (is2d)
					dtDel2 = cell1.ToString(CellReferenceMode.A1, false, true, true);
			} 
				// ArrayInteriorFormula
			else if (singleFormula.IsArrayInteriorFormula)
			{
				formulaType = ST_CellFormulaType.array;
				ArrayFormula arrayFormula = ((ArrayInteriorFormula)singleFormula).ArrayFormula;
				refersTo = arrayFormula.CellRange.ToString(CellReferenceMode.A1, false, true, true);

				formulaText = saveManager.GetSerializableFormula(arrayFormula);
			}
				// SingleTargetFormula and its subclasses
			else
			{
				formulaText = saveManager.GetSerializableFormula(singleFormula);
				switch (singleFormula.Type)
				{
					case FormulaType.Formula:
					case FormulaType.ArrayFormula:
					case FormulaType.NamedReferenceFormula:
					case FormulaType.ExternalNamedReferenceFormula:
						formulaType = ST_CellFormulaType.normal;
						break;
					// Shared formulas write their group index. ref is written when the group has a
					// region, and only the master owner keeps the formula text, so the other
					// members carry just si.
					case FormulaType.SharedFormula:
						formulaType = ST_CellFormulaType.shared;
						bool isMasterOwner;
						WorksheetRegion sharedGroupRegion;
						si = (uint)saveManager.GetSharedGroupIndex(row.Worksheet, singleFormula, out isMasterOwner, out sharedGroupRegion);
						if (sharedGroupRegion != null)
							refersTo = sharedGroupRegion.ToString(CellReferenceMode.A1, false, true, true);
						if (isMasterOwner == false)
							formulaText = null;
						break;
				}
			}

			// The ca attribute comes from whether the cell's calc reference should be recalculated
			// on the next load.
			bool ca = row.GetCellCalcReference(columnIndex).ShouldBeRecalculatedOnNextLoad();

			SpreadsheetMLMain.WriteFElement(
				this,
				formulaText, // #text (string-formula value)
				formulaType,
				false, // bx
				refersTo,
				dt2d, //dt2D
				dtr1, //dtr1
				false, // del1
				false, // del2
				dtCr,
				dtDel2,
				ca, //ca
				si, // si
				false); // r2

			this.XmlWriteManager.WriteEndElement();
		}

		#endregion // SaveF

		#endregion Methods
	}

}
