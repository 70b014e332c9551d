/*
 * Reads and writes the XML of a worksheet part. The static load callbacks take an
 * XmlPartManagerBase, cast it to this manager and forward to instance methods that update
 * _worksheet. The save methods write elements through the NamespaceDefinitions writers and close
 * each one with XmlWriteManager.WriteEndElement. Loading depends on ContextStack holding the
 * current row and cell type, and on _currentColumnIndex being set before a v element is read.
 * PopulateLegacyShapeAndControlCollections must run before SaveControlsElement, because it creates
 * the control list that method reads. Control parts are written asynchronously, and the controls
 * closing tag is written only after every control finishes.
 */
namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers
{
	using System;
	using Infragistics.Documents.Core;
	using Infragistics.Documents.Excel.CalcEngine;
	using Infragistics.Documents.Excel.FormulaUtilities;
	using Infragistics.Documents.Excel.FormulaUtilities.CalcEngine;
	using Infragistics.Documents.OfficeOpenXml.Core;
	using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
	using Infragistics.Documents.OfficeOpenXml.Excel;
	using Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions;
	using Infragistics.Documents.OfficeOpenXml.Excel.PartManagers;
	using NamespaceDefinitions = Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions;

	/// <summary>
	/// Class that holds worksheet specific SAX reader state for the SolvoVio's Worksheet Part Manager. This is the Worksheet specific part of the  <see cref="ObjectModelExcelDocumentPartManager{T}"/> .
	/// </summary>
	internal sealed partial class ObjectModelWorksheetPartManager : WorksheetPartManager
	{
		#region Member Variables

		/// <summary>
		/// ParseShapeId accepts only ids that start with this prefix and end in an integer, so
		/// "_x0000_s1025" yields 1025.
		/// </summary>
		public const string CommentShapeIdPrefix = "_x0000_s";

		#region Private Members

		/// <summary>
		/// Created and filled by PopulateLegacyShapeAndControlCollections. SaveControlsElement
		/// reads Count without a null check, so it stays null until that method has run.
		/// </summary>
		private System.Collections.Generic.List<UnknownShape> _controlShapesInCurrentWorksheet;

		/// <summary>
		/// Set to true by SaveCElement when any calculated cell has a null or ErrorValue cached
		/// result. It is never set back to false here.
		/// </summary>
		private bool _needsFullRecalc;

		#endregion Private Members

		#endregion Member Variables

		#region Private Methods

		private void LoadTabColorElement()
		{
			// The tab color is parsed by the shared color helper, which uses the tabColor reader,
			// and replaces any existing TabColorInfo.
			_worksheet.DisplayOptions.TabColorInfo = ObjectModelCommonPartHelpers.LoadColorInfo(this, NamespaceDefinitions.SpreadsheetMLMain.ReadTabColorElement);
		}

		private static void LoadTablePartElement(XmlPartManagerBase partManager)
		{
			// The callback is expected to be registered only on this manager type; any other
			// manager makes this cast throw.
			ObjectModelWorksheetPartManager objModelPartManager = (ObjectModelWorksheetPartManager)partManager;
			objModelPartManager.LoadTablePartElement();
		}

		private void LoadTablePartElement()
		{
			string relationshipId;
			// Only the relationship id is read here. The table itself comes from the related
			// part's data, looked up through the document manager.
			NamespaceDefinitions.SpreadsheetMLMain.ReadTablePartElement(this, out relationshipId);

			ObjectModelExcelDocumentManager excelDocMgr = this.ExcelDocumentManager;
			WorksheetTable table = excelDocMgr.GetRelationshipDataFromActivePart(relationshipId) as WorksheetTable;

			// A missing id, or data that is not a WorksheetTable, is ignored and adds nothing.
			if (table == null)
				return;

			_worksheet.Tables.InternalAdd(table);
		}

		private static void LoadTablePartsElement(XmlPartManagerBase partManager)
		{
			uint? count;
			// The tableParts wrapper is read, but the tables are added as each child tablePart
			// element is handled.
			NamespaceDefinitions.SpreadsheetMLMain.ReadTablePartsElement(partManager, out count);
		}

		private static void LoadVElement(XmlPartManagerBase partManager)
		{
			WorksheetRow worksheetRow = partManager.ContextStack.Get<WorksheetRow>();
			ST_CellType? cellType = partManager.ContextStack.Get<ST_CellType?>();
			// A v element is ignored unless ContextStack holds both a WorksheetRow and a cell
			// type.
			if (worksheetRow == null || cellType == null)
				return;

			ObjectModelWorksheetPartManager objModelPartManager = (ObjectModelWorksheetPartManager)partManager;
			// The value is parsed for _currentColumnIndex, which must already point at the cell
			// being read.
			object cellValue = ObjectModelCommonPartHelpers.LoadVElementHelper(partManager, objModelPartManager._currentColumnIndex);

			WorksheetCellBlock cellBlock = worksheetRow.GetCellBlock(objModelPartManager._currentColumnIndex);
			// The raw content is read to check whether a formula or data table was already placed
			// in this cell.
			object cellValueRaw = cellBlock.GetCellValueRaw(worksheetRow, objModelPartManager._currentColumnIndex, null);

			if (cellValueRaw is Formula || cellValueRaw is WorksheetDataTable)
			{
				// this is because we don't want to overwrite the formula,
				// which we already set.
				worksheetRow.SetCachedCalculatedValue(objModelPartManager._currentColumnIndex,
					CalcUtilities.CreateExcelCalcValue(cellValue),
					false);
			}
			else
			{
				WorksheetCellBlock newCellBlock;
				// For a plain cell the parsed value becomes the cell content. The call may move
				// the cell into a different block, which it returns in newCellBlock.
				cellBlock.SetCellValueRaw(worksheetRow, objModelPartManager._currentColumnIndex,
					cellValue,
					out newCellBlock,
					false, false);

				cellBlock = newCellBlock ?? cellBlock;
			}
		}

		private static void LoadWorksheetElement(XmlPartManagerBase partManager)
		{
			ObjectModelWorksheetPartManager objModelPartManager = (ObjectModelWorksheetPartManager)partManager;
			objModelPartManager.LoadWorksheetElement();
		}

		private void LoadWorksheetElement()
		{
			_worksheet.ShowExpansionIndicatorBelowGroup = true; // assume it is true
			// PrintOptions is pushed so it can be fetched from ContextStack while the worksheet's
			// child elements are read.
			this.ContextStack.Push(_worksheet.PrintOptions);
		}

		private static void LoadWorksheetEndElement(XmlPartManagerBase partManager)
		{
			ObjectModelWorksheetPartManager objModelPartManager = partManager as ObjectModelWorksheetPartManager;

			ConditionalFormatInfo cfInfo = objModelPartManager._conditionalFormatInfo;
			// Conditional formats gathered during the read are committed once, at the end of the
			// worksheet. The field is then cleared so a second end event commits nothing.
			if (cfInfo != null)
			{
				cfInfo.Commit();
				objModelPartManager._conditionalFormatInfo = null;
			}

			objModelPartManager.LoadWorksheetEndElement();
		}

		private void LoadWorksheetEndElement()
		{
			// This runs after every child element is loaded, so invalid shapes are removed only
			// once all shape data is in place.
			_worksheet.Shapes.RemoveInvalidShapes();
		}

		private static uint? ParseShapeId(string id)
		{
			if (id == null)
				return null;

			// Returns null for null input, for a missing prefix, or for a suffix that int.TryParse
			// rejects, such as "_x0000_sabc".
			if (!id.StartsWith(CommentShapeIdPrefix))
				return null;

			string substring = id.Substring(CommentShapeIdPrefix.Length);

			int ret;
			if (!int.TryParse(substring, out ret))
				return null;

			return (uint)ret;
		}

		/// <summary>
		/// Populates two lists passed in:
		/// 1.) <param name="controlShapesInCurrentWorksheet" /> the UnknownShapes that are marked as controls
		/// 2.) <param name="legacyShapesInCurrentWorksheet" /> all UnknownShape / WorksheetCellComment shapes
		/// </summary>
		/// <param name="worksheet"></param>
		/// <param name="cache"></param>
		public void PopulateLegacyShapeAndControlCollections(Worksheet worksheet, WorksheetSerializationCache cache)
		{
			// Both lists are rebuilt on each call, so shapes from an earlier worksheet never carry
			// over.
			this._controlShapesInCurrentWorksheet = new System.Collections.Generic.List<UnknownShape>();
			this._legacyShapesInCurrentWorksheet = new System.Collections.Generic.List<WorksheetShape>();
			// The cached comment shapes are added first, so they come before the worksheet's own
			// shapes in the legacy list.
			foreach (WorksheetCellComment comment in cache.CommentShapes)
			{
				this._legacyShapesInCurrentWorksheet.Add(comment);
			}
			PopulateLegacyShapeAndControlCollections(worksheet.Shapes, this._controlShapesInCurrentWorksheet, this._legacyShapesInCurrentWorksheet);
		}

		internal static void PopulateLegacyShapeAndControlCollections(
			WorksheetShapeCollection shapes,
			System.Collections.Generic.List<UnknownShape> controlShapesInCurrentWorksheet,
			System.Collections.Generic.List<WorksheetShape> legacyShapesInCurrentWorksheet)
		{
			foreach (WorksheetShape shape in shapes)
			{
				// A group is not added itself. Its children are walked recursively at any depth.
				WorksheetShapeGroupBase group = shape as WorksheetShapeGroupBase;
				if (group != null)
				{
					// need to recurse this group and its children
					PopulateLegacyShapeAndControlCollections(group.Shapes, controlShapesInCurrentWorksheet, legacyShapesInCurrentWorksheet);
					continue;
				}

				UnknownShape us = shape as UnknownShape;
				// Only UnknownShape instances with 2007 shape data count as legacy shapes; every
				// other shape type is skipped.
				if (us != null && us.ShapeData2007 /*OK to use 2007 because 2010 is written last with same state*/ != null)
				{
					legacyShapesInCurrentWorksheet.Add(us);
					// Old style controls are the ones we care about.
					if (us.ControlData2007 /*OK to use 2007 because 2010 is written last with same state*/ != null &&
						us.ControlData2007.ContentType == "application/vnd.ms-office.activeX+xml")
					{
						controlShapesInCurrentWorksheet.Add(us);
					}
				}
			}
		}

		private void SaveAutoFilterElement(WorkbookSaveManagerExcel2007 saveManager, Infragistics.Documents.Excel.Filtering.WorksheetFilterSettings filterSettings, bool onlyIfHasSortOrFilters)
		{
			// Nothing is written when there is no region or the region address is invalid.
			WorksheetRegion region = filterSettings.Region;
			if (region == null || !region.Address.IsValid)
				return;

			// When onlyIfHasSortOrFilters is true, an autoFilter with no sort conditions and no
			// filters is left out entirely.
			if (onlyIfHasSortOrFilters &&
				filterSettings.SortSettings.SortConditions.Count == 0 &&
				filterSettings.FiltersCount == 0)
			{
				return;
			}

			NamespaceDefinitions.SpreadsheetMLMain.WriteAutoFilterElement(this, region.ToString(CellReferenceMode.A1, false, true, true));

			// i is the column offset inside the region. For a region C2:E10 the width is 3, so i
			// runs 0 to 2, and colId 0 means column C.
			for (int i = 0; i < region.Width; i++)
			{
				Infragistics.Documents.Excel.Filtering.Filter filter = filterSettings.GetFilter(i);
				if (filter != null)
				{
					// Each filterColumn is opened, filled with its filter content and then closed
					// before the next column.
					NamespaceDefinitions.SpreadsheetMLMain.WriteFilterColumnElement(this, (uint)i, false, true);

					ObjectModelTablePartManager.SaveFilter(this, this.ExcelDocumentManager, saveManager, filter);

					this.XmlWriteManager.WriteEndElement();
				}
			}

			// sortState is written inside autoFilter, after the filter columns and before the
			// closing tag.
			if (filterSettings.SortSettings.SortConditions.Count > 0)
				SaveSortStateElement(saveManager, region, filterSettings.SortSettings, true, WorksheetSortType.Rows);

			this.XmlWriteManager.WriteEndElement();
		}

		private void SaveBrkElement(PageBreak pageBreak)
		{
			// Min and Max are converted to uint, and an absent bound stays null.
			uint? min = pageBreak.Min != null ? (uint)pageBreak.Min : (uint?)null;
			uint? max = pageBreak.Max != null ? (uint)pageBreak.Max : (uint?)null;

			NamespaceDefinitions.SpreadsheetMLMain.WriteBrkElement(this, (uint)pageBreak.Id, min, max, pageBreak.ManuallyCreated, pageBreak.CreatedByPivotTable);
			this.XmlWriteManager.WriteEndElement();
		}

		private void SaveCElement(WorkbookSaveManagerExcel2007 saveManager, WorksheetRow row, WorksheetRowSerializationCache rowCache, string rowReferenceString, CellDataContext cellDataContext)
		{
			WorksheetCellBlock cellBlock = cellDataContext.CellBlock;

			// The false argument returns the stored content, such as a formula, rather than its
			// calculated result.
			object cellValue = saveManager.GetSerializableCellValue(row, cellDataContext, false);

			bool usesCalcs;
			object cachedCalcedValue;
			// For a cell that uses calculations, the value written to v is the cached result,
			// fetched with true.
			if (cellBlock != null && cellBlock.DoesCellUseCalculations(cellDataContext.DataType, cellDataContext.CellValue))
			{
				usesCalcs = true;
				cachedCalcedValue = saveManager.GetSerializableCellValue(row, cellDataContext, true);

				// see if we need to do a full recalc once the workbook is loaded.
				if (!_needsFullRecalc && // no need to check for false if we already have.
					(cachedCalcedValue == null || cachedCalcedValue.GetType() == typeof(ErrorValue)))
				{
					_needsFullRecalc = true;
				}
			}
			else
			{
				usesCalcs = false;
				// For a plain cell the written value is the cell value itself.
				cachedCalcedValue = cellValue;
			}

			ST_CellType cellType;
			string strCachedValue;
			// The c element's type attribute and the v text both come from the cached value.
			WorkbookSaveManagerExcel2007.GetCellValueInfo(cachedCalcedValue, out cellType, out strCachedValue);

			//write the C element
			NamespaceDefinitions.SpreadsheetMLMain.WriteCElement(this, GetColumnString(cellDataContext.ColumnIndex) + rowReferenceString, (uint)saveManager.GetCellFormatIndex(cellDataContext.CellFormatData), cellType, 0, 0, false);

			// see if there's a formula to write
			if (usesCalcs)
				SaveFElement(saveManager, row, cellDataContext.ColumnIndex, cellValue);

			if (strCachedValue != null)
			{
				bool preserveSpace = false;
				// Space is preserved only for a non-empty inline string with leading or trailing
				// whitespace. " abc" needs it, while "a b" does not.
				if (cellType == ST_CellType.InlineString &&
					(strCachedValue as string).Length > 0)
				{
					if (char.IsWhiteSpace(strCachedValue[0]) ||
						char.IsWhiteSpace(strCachedValue[strCachedValue.Length - 1]))
					{
						preserveSpace = true;
					}
				}

				NamespaceDefinitions.SpreadsheetMLMain.WriteVElementFast(this, strCachedValue, preserveSpace);
				this.XmlWriteManager.WriteEndElement();

				// rather than go through the whole serialization in the SaveSharedStrings (which would go through all the records again)
				// we'll do it here if this writer is using a StringElementIndex.
				if (ST_CellType.SharedString == cellType)
				{
					StringElementIndex stringCacheInfo = cachedCalcedValue as StringElementIndex;
					if (stringCacheInfo != null)
						stringCacheInfo.Free();
				} // if (ST_CellType.SharedString == cellType)
			}

			// Closes the c element after any f and v children.
			this.XmlWriteManager.WriteEndElement();
		}

		private void SaveColBreaksElement(PrintOptions printOptions)
		{
			if (!printOptions.HasVerticalPageBreaks)
				return;

			// The first count is the total number of vertical breaks and the second is the number
			// of manual breaks.
			NamespaceDefinitions.SpreadsheetMLMain.WriteColBreaksElement(this, (uint)printOptions.VerticalPageBreaks.Count, (uint)printOptions.VerticalPageBreaks.GetManualBreakCount());
			Utilities.ForEach<VerticalPageBreak>(printOptions.VerticalPageBreaks, SaveBrkElement);
			this.XmlWriteManager.WriteEndElement();
		}

		private void SaveColElement(WorkbookSaveManagerExcel2007 saveManager, WorksheetColumnBlock columnBlock)
		{
			double width = 0.0;

			// Widths are stored in 1/256 character units, so 2560 becomes 10.0. A negative width
			// means the worksheet default is used.
			if (columnBlock.Width >= 0)
				width = (double)columnBlock.Width / 256.0;
			else
				width = (double)_worksheet.DefaultColumnWidth / 256.0;

			// Column indexes are zero-based in the model and one-based in the file, so a block
			// from 0 to 2 becomes min 1, max 3. Style 0 is written for an empty format.
			// customWidth is set only when the block has its own width and that width differs from
			// the default or is marked custom.
			NamespaceDefinitions.SpreadsheetMLMain.WriteColElement(
				this, (uint)(columnBlock.FirstColumnIndex + 1), (uint)(columnBlock.LastColumnIndex + 1), width,
				(uint)(columnBlock.CellFormat.IsEmpty ? 0 : saveManager.GetCellFormatIndex(columnBlock.CellFormat)), columnBlock.Hidden, false,
				columnBlock.Width >= 0 && (columnBlock.Width != _worksheet.DefaultColumnWidth || columnBlock.IsCustomWidth),/*bestFit*/false,
				columnBlock.OutlineLevel, saveManager.DoesColumnBlockHaveCollapseIndicator(columnBlock));
			this.XmlWriteManager.WriteEndElement();
		}

		private void SaveColsElement(WorkbookSaveManagerExcel2007 saveManager)
		{
			System.Collections.Generic.List<WorksheetColumnBlock> columnBlocks = _worksheet.ColumnBlocks;
			// A single empty column block means there are no column settings, so cols is left out.
			if (columnBlocks.Count == 1 && columnBlocks[0].IsEmpty)
				return;

			NamespaceDefinitions.SpreadsheetMLMain.WriteColsElement(this);
			columnBlocks.ForEach(delegate(WorksheetColumnBlock columnBlock) { this.SaveColElement(saveManager, columnBlock); });
			this.XmlWriteManager.WriteEndElement();
		}

		private void SaveConditionalFormatting(WorkbookSaveManagerExcel2007 saveManager)
		{
			if (saveManager._cfSerializers != null)
			{
				ConditionalFormattingSerializer serializer = null;
				// Conditional formatting is written only when the save manager holds a serializer
				// for this worksheet.
				if (saveManager._cfSerializers.TryGetValue(_worksheet, out serializer))
					serializer.SaveConditionalFormatting(this, saveManager, this.XmlWriteManager);
			}
		}

		private WorkItem SaveControlElement(UnknownShape control)
		{
			// The control's part is created first. The continuation then takes the new
			// relationship id from Item2 and writes the control element with the shape id and the
			// legacy shape id.
			return ExcelDocumentManager.CreatePart(control.ControlData2007.ContentType, control.ControlData2007.PartPath, control.ControlData2007, null)
				.Then(t =>
				{
					string id = t.GetResult().Item2;
					NamespaceDefinitions.SpreadsheetMLMain.WriteControlElement(
						this,
						control.ShapeId,
						id,
						((LegacyShapeData)control.ShapeData2007).ShapeId);

					this.XmlWriteManager.WriteEndElement();
				} /*continuation*/);
		}
		
		private WorkItem SaveControlsElement()
		{
			// With no controls, nothing is written and null is returned instead of a WorkItem.
			if (_controlShapesInCurrentWorksheet.Count == 0)
				return null;

			NamespaceDefinitions.SpreadsheetMLMain.WriteControlsElement(this);

			// Each control runs through Async.ForEach, and the controls end tag is written only in
			// the final continuation, after all controls are done.
			return
				Async.ForEach(_controlShapesInCurrentWorksheet, this.SaveControlElement)
				.Then(() =>
				{
					this.XmlWriteManager.WriteEndElement();
				} );
		}

		private void SaveCT_Formula1Element(WorkbookSaveManagerExcel2007 saveManager, Func<string, Formula> getFormula, WorksheetReferenceCollection references, Action<XmlPartManagerBase, string> writeFormulaElement)
		{
			string entryCellString;
			// With exactly one region, its top-left cell is the entry cell that getFormula uses.
			// Otherwise, or when that cell has no worksheet, "A1" or "R1C1" is used, following the
			// workbook's reference mode.
			if (references.Regions.Count == 1)
			{
				WorksheetCell topLeft = references.TopLeftCell;
				if (topLeft == null || topLeft.Worksheet == null)
					entryCellString = saveManager.Workbook.CellReferenceMode == CellReferenceMode.A1 ? "A1" : "R1C1";
				else
					entryCellString = topLeft.ToString(topLeft.Worksheet.CellReferenceMode, false);
			}
			else
			{
				entryCellString = saveManager.Workbook.CellReferenceMode == CellReferenceMode.A1 ? "A1" : "R1C1";
			}

			Formula formula = getFormula(entryCellString);
			// If the rule has no formula for this entry cell, nothing is written, not even the
			// wrapping element.
			if (null == formula)
				return;

			writeFormulaElement(this, saveManager.GetSerializableFormula(formula));
			this.XmlWriteManager.WriteEndElement();
		}

		private void SaveCustomSheetViewElement(CustomView customView, WorkbookSaveManagerExcel2007 saveManager)
		{
			// A view without display options for this worksheet writes nothing.
			CustomViewDisplayOptions displayOptions = customView.GetDisplayOptions(_worksheet, false);
			if (displayOptions == null)
				return;

			HiddenRowCollection hiddenRows = customView.GetHiddenRows(_worksheet, false);
			HiddenColumnCollection hiddenColumns = customView.GetHiddenColumns(_worksheet, false);
			Infragistics.Documents.Excel.Filtering.WorksheetFilterSettings filterSettings = customView.GetFilterSettings(_worksheet, false);

			// topLeftCell is the first row and column of the unfrozen panes, written as an A1
			// reference.
			string topLeftCell = CellAddress.GetCellReferenceString(
				displayOptions.UnfrozenPaneSettings.FirstRowInTopPane, displayOptions.UnfrozenPaneSettings.FirstColumnInLeftPane,
				WorkbookFormat.Excel2007, true, true, -1, -1, false, CellReferenceMode.A1);

			NamespaceDefinitions.SpreadsheetMLMain.WriteCustomSheetViewElement(
				this,
				(ST_Guid)customView.Id,
				(uint)displayOptions.MagnificationInCurrentView,
				(uint)displayOptions.GridlineColorIndex,
				false,// display auto options in save
				displayOptions.ShowFormulasInCells,
				displayOptions.ShowGridlines,
				displayOptions.ShowRowAndColumnHeaders,
				displayOptions.ShowOutlineSymbols,
				displayOptions.ShowZeroValues,
				false, // top left cell + pane/selection settings
				false, // show ruler, guts, page break preview
				filterSettings != null && filterSettings.FiltersCount > 0,
				displayOptions.ShowAutoFilter,
				hiddenRows != null && hiddenRows.Count > 0,
				hiddenColumns != null && hiddenColumns.Count > 0,
				XlsxUtilities.ToST_SheetState(displayOptions.Visibility),
				false, // view workbook rid
				XlsxUtilities.ToST_SheetViewType(displayOptions.View),
				displayOptions.ShowRulerInPageLayoutView,
				topLeftCell);

			if (displayOptions.ShouldSerializeFrozenPaneSettings() || displayOptions.ShouldSerializeUnfrozenPaneSettings())
				SavePaneElement(displayOptions);

			this.SaveSelectionElements(displayOptions);

			// write pagebreaks/hpagebreaks
			if (customView.SavePrintOptions)
			{
				PrintOptions printOptions = customView.GetPrintOptions(_worksheet, false);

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

			// The view's autoFilter is written only when hidden rows and columns are saved, and
			// then only if it has sorts or filters.
			if (customView.SaveHiddenRowsAndColumns && filterSettings != null)
				SaveAutoFilterElement(saveManager, filterSettings, true);

			this.XmlWriteManager.WriteEndElement();   // customSheetView
		}

		private void SaveCustomSheetViewsElement(WorkbookSaveManagerExcel2007 saveManager)
		{
			Workbook workbook = this.ExcelDocumentManager.Workbook;
			if (!workbook.HasCustomViews)
				return;

			// only include those that actually have view info in this worksheet.
			if (!System.Linq.Enumerable.Any(workbook.CustomViews,
				v => v.GetDisplayOptions(_worksheet, false) != null))
			{
				return;
			}

			NamespaceDefinitions.SpreadsheetMLMain.WriteCustomSheetViewsElement(this);
			Utilities.ForEach<CustomView>(workbook.CustomViews, (cv) => { this.SaveCustomSheetViewElement(cv, saveManager); });
			this.XmlWriteManager.WriteEndElement();
		}

		/// <summary>
		/// Write a dataValidation element.
		/// </summary>
		/// <param name="saveManager">Save manager used to get to shared formulas</param>
		/// <param name="dvRuleAndReferences">Key is a DataValidationRule. Value is a WorksheetReferenceCollection that has the DataValidationRule applied. </param>
		/// <param name="isInExtLst">True to write a dataValidation2009 element. </param>
		private void SaveDataValidationElement(WorkbookSaveManagerExcel2007 saveManager, System.Collections.Generic.KeyValuePair<DataValidationRule, WorksheetReferenceCollection> dvRuleAndReferences, bool isInExtLst)
		{
			DataValidationRule dvRule = dvRuleAndReferences.Key;
			WorksheetReferenceCollection references = dvRuleAndReferences.Value;
			bool showIL = false;

			string strSqref = references.ToString(CellReferenceMode.A1);

			// if it's a list, get the properties
			ListDataValidationRule listRule = dvRule as ListDataValidationRule;
			// The showDropDown attribute in the file hides the in-cell list when true, so it is
			// the inverse of ShowDropdown. Rules that are not lists keep false.
			if (listRule != null)
				showIL = !listRule.ShowDropdown;

			// The extension version writes the formulas as child f elements and sqref as an
			// element of its own rather than an attribute.
			if (isInExtLst)
			{
				// if we're writing to 2009 format we use the dataValidation2009 element

				NamespaceDefinitions.SpreadsheetML2009Main.WriteDataValidationElement(
					this,
					XlsxUtilities.ToST_DataValidationType(dvRule.ValidationType),
					XlsxUtilities.ToST_DataValidationErrorStyle(dvRule.ErrorStyle),
					XlsxUtilities.ToST_DataValidationImeMode(dvRule.ImeMode),
					XlsxUtilities.ToST_DataValidationOperator(dvRule.OperatorType),
					dvRule.AllowNullInternal,
					showIL,
					dvRule.ShowInputMessage,
					dvRule.ShowErrorMessageForInvalidValue,
					dvRule.ErrorMessageTitle,
					DataValidationEscapeDescription(dvRule.ErrorMessageDescription),
					dvRule.InputMessageTitle,
					DataValidationEscapeDescription(dvRule.InputMessageDescription));

				// The formula wrapper is written only when the rule has that formula, so no empty
				// formula1 or formula2 element appears.
				if (dvRule.GetFormula1(null) != null)
				{
					NamespaceDefinitions.SpreadsheetML2009Main.WriteFormula1Element(this);
					this.SaveCT_Formula1Element(saveManager, dvRule.GetFormula1, references, NamespaceDefinitions.Excel2006Main.WriteFElement);
					this.XmlWriteManager.WriteEndElement();
				}

				if (dvRule.GetFormula2(null) != null)
				{
					NamespaceDefinitions.SpreadsheetML2009Main.WriteFormula2Element(this);
					this.SaveCT_Formula1Element(saveManager, dvRule.GetFormula2, references, NamespaceDefinitions.Excel2006Main.WriteFElement);
					this.XmlWriteManager.WriteEndElement();
				}

				// need to include sqref here in the extensions
				NamespaceDefinitions.Excel2006Main.WriteSqrefElement(this, strSqref);
				// The first end tag closes sqref and the second closes the dataValidation element.
				this.XmlWriteManager.WriteEndElement();

				this.XmlWriteManager.WriteEndElement();
				return;
			}

			// Write data validation. Example: <dataValidation type="decimal" allowBlank="1" showInputMessage="1" showErrorMessage="1" error="gkjglkg" promptTitle="mytitle" prompt="myprompt" sqref="D4:D8"><formula1>1</formula1></dataValidation>

			NamespaceDefinitions.SpreadsheetMLMain.WriteDataValidationElement(
				this,
				strSqref,
				XlsxUtilities.ToST_DataValidationType(dvRule.ValidationType),
				XlsxUtilities.ToST_DataValidationErrorStyle(dvRule.ErrorStyle),
				XlsxUtilities.ToST_DataValidationImeMode(dvRule.ImeMode),
				XlsxUtilities.ToST_DataValidationOperator(dvRule.OperatorType),
				dvRule.AllowNullInternal,
				showIL,
				dvRule.ShowInputMessage,
				dvRule.ShowErrorMessageForInvalidValue,
				dvRule.ErrorMessageTitle,
				DataValidationEscapeDescription(dvRule.ErrorMessageDescription),
				dvRule.InputMessageTitle,
				DataValidationEscapeDescription(dvRule.InputMessageDescription));
			
			// There is no pre-check here, because SaveCT_Formula1Element writes nothing when the
			// formula is null, so formula2 is left out for rules with one formula.
			SaveCT_Formula1Element(saveManager, dvRule.GetFormula1, references, NamespaceDefinitions.SpreadsheetMLMain.WriteFormula1Element);
			SaveCT_Formula1Element(saveManager, dvRule.GetFormula2, references, NamespaceDefinitions.SpreadsheetMLMain.WriteFormula2Element);

			this.XmlWriteManager.WriteEndElement();
		}
		
		private void SaveDataValidationsElement(WorkbookSaveManagerExcel2007 saveManager, System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<DataValidationRule, WorksheetReferenceCollection>> dataValidationsNon3d)
		{
			// A null or empty list writes no dataValidations element.
			if (dataValidationsNon3d == null || dataValidationsNon3d.Count == 0)
				return;

			NamespaceDefinitions.SpreadsheetMLMain.WriteDataValidationsElement(this, false, null, null, (uint)dataValidationsNon3d.Count);
			dataValidationsNon3d.ForEach(delegate(System.Collections.Generic.KeyValuePair<DataValidationRule, WorksheetReferenceCollection> d) { SaveDataValidationElement(saveManager, d, false); });
			this.XmlWriteManager.WriteEndElement();
		}

		private void SaveDimensionElement(WorkbookSaveManagerExcel2007 saveManager, WorksheetSerializationCache cache)
		{
			// The used range is limited by the cached bounds. The tail values are exclusive, so 1
			// is subtracted, and Math.Max keeps a tail of 0 at index 0 instead of -1.
			WorksheetRegionAddress regionAddress = _worksheet.GetUsedRange(
				(int)cache.FirstRow, Math.Max(0, (int)cache.FirstRowInUndefinedTail - 1), 
				(short)cache.FirstColumn, (short)Math.Max(0, (int)cache.FirstColumnInUndefinedTail - 1), 
				false, false);

			WorksheetRegion region = _worksheet.GetCachedRegion(regionAddress);
			if (region == null)
				return;

			// A single cell is written as one reference, such as "B3", not as the range "B3:B3".
			string address = region.IsSingleCell
				? region.TopRow.GetCellAddressString(region.FirstColumnInternal, CellReferenceMode.A1, false, true, true)
				: region.ToString(CellReferenceMode.A1, false, true, true);

			NamespaceDefinitions.SpreadsheetMLMain.WriteDimensionElement(this, address);
			this.XmlWriteManager.WriteEndElement();
		}

		internal static void SaveDrawingElement(XmlPartManagerBase partManager, string relationshipId)
		{
			// A null relationship id means the worksheet has no drawing part, so no drawing
			// element is written.
			if (relationshipId == null)
				return;

			NamespaceDefinitions.SpreadsheetMLMain.WriteDrawingElement(partManager, relationshipId);
			partManager.XmlWriteManager.WriteEndElement();
		}

		#endregion Private Methods
	}
}
