/*
 * Serializes one worksheet of the in-memory workbook into the SpreadsheetML worksheet part of an
 * .xlsx package. SaveWorksheetElement drives the output: it opens the worksheet element and writes
 * the leading children in order. It then writes the sheet data as a sliced work item and chains
 * each later element onto it with Then, so those elements follow the rows and the closing tag
 * comes last. Each Save...Element helper opens its element through
 * NamespaceDefinitions.SpreadsheetMLMain, writes any children, and pairs the start tag with one
 * WriteEndElement to keep the XML nesting balanced. The helpers share the _worksheet field and the
 * _needsFullRecalc flag, which SaveWorksheetElement sets before any helper that reads it runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infragistics.Documents.Excel.FormulaUtilities;
using Infragistics.Documents.Core;
using Infragistics.Documents.Excel.ConditionalFormatting;
using Infragistics.Documents.Excel.Filtering;
using Infragistics.Documents.OfficeOpenXml;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
using Infragistics.Documents.OfficeOpenXml.Excel;
using Infragistics.Documents.OfficeOpenXml.Excel.PartManagers;
using Infragistics.Documents.Excel.Serialization;
using Infragistics.Documents.Excel.Serialization.Excel2007;
using Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers;
using Infragistics.Documents.Excel.Sorting;
using NamespaceDefinitions = Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions;

namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers
{
	/// <summary>
	/// WorksheetPartManager implementation capable of serializing the in-memory object model to an .xlsx document.
	/// </summary>
	internal sealed partial class ObjectModelWorksheetPartManager : WorksheetPartManager
	{
		#region Public Properties

		/// <summary>
		/// A singleton instance of this manager.
		/// </summary>
		public static readonly ObjectModelWorksheetPartManager Instance = new ObjectModelWorksheetPartManager();

		/// <summary>
		/// Returns the <see cref="DocumentManager"/> this manager is being used by.
		/// </summary>
		public ObjectModelExcelDocumentManager ExcelDocumentManager
		{
			// Resolved on each access through GetExcelDocumentManager rather than cached, so it
			// follows the part manager's current DocumentManager.
			get { return GetExcelDocumentManager(this); }
		}

		#endregion

		#region Private Instance Variables




		#endregion

		#region Private Methods

		/// <summary>
		/// Writes sheetCalcPr, passing true, only when _needsFullRecalc is set. It is left out
		/// entirely whenever the save manager holds any external reference keyed by an
		/// OleLinkWorkbookReference, even if a recalculation would otherwise be forced. The start
		/// and end tags are written only together, so an early return leaves the XML balanced.
		/// </summary>
		private void SaveSheetCalcPrElement()
		{
			var externalLinks =
				ExcelDocumentManager.SaveManager.ExternalReferences.Where(e => e.Key is OleLinkWorkbookReference);

			if (externalLinks.Any())
				return;

			// _needsFullRecalc is assigned by SaveWorksheetElement from ShouldForceFullCalcOnLoad
			// before the sheet data is written, so this check sees the current worksheet's value.
			if (_needsFullRecalc is false)
				return;

			NamespaceDefinitions
				.SpreadsheetMLMain
				.WriteSheetCalcPrElement(this, true);

			this.XmlWriteManager.WriteEndElement(); // WriteSheetCalcPrElement
		}

		/// <summary>
		/// Opens sheetData and writes its rows as a WorkItem that ForEachSlice processes in pieces;
		/// the closing tag is chained with Then so it is written only after the last row.
		/// </summary>
		private WorkItem SaveSheetDataElement(WorkbookSaveManagerExcel2007 saveManager)
		{
			NamespaceDefinitions
				.SpreadsheetMLMain
				.WriteSheetDataElement(this);

			// Counts cells written since the last false return; the lambda captures it, so it
			// persists across rows.
			int cellCount = 0;

			return saveManager
				.GetRowsToSave(_worksheet, false)
				.ForEachSlice(row =>
					{
						var cache = saveManager.GetSerializationCache(row);

						// Rows without a serialization cache are skipped and add nothing to the
						// count.
						if (cache is not null)
						{
							cellCount += this.SaveRowElement(saveManager, row, cache);

							// The lambda returns false once more than 1000 cells have accumulated,
							// then resets the count. Example: rows of 400 cells give 400, 800,
							// 1200; the third row returns false and the fourth row counts again
							// from 0.
							if (1000 < cellCount)
							{
								cellCount = 0;
								return false;
							}
						}

						return true;
					})
				.Then(() => this.XmlWriteManager.WriteEndElement()); // WriteSheetDataElement
		}

		/// <summary>
		/// Writes sheetFormatPr with the sheet's default row and column metrics; both outline
		/// levels are always written as 0.
		/// </summary>
		private void SaveSheetFormatPrElement()
		{
			#region Compute 'default col width'

			// The base column width in characters is only written when the worksheet says default
			// widths should be saved; otherwise null is passed.
			double? defaultColumnWidthInExcelCharacters = _worksheet.ShouldSaveDefaultColumnWidths256th
				? _worksheet.GetDefaultColumnWidth(WorksheetColumnWidthUnit.Character)
				: (double?)null;

			// When every column block is hidden the width is written as 0. Enumerable.All is true
			// for an empty sequence, so a sheet with no column blocks also gets 0 here.
			if ((defaultColumnWidthInExcelCharacters != null)
				&& _worksheet.ColumnBlocks.All(b => b.Hidden))
			{
				defaultColumnWidthInExcelCharacters = 0;
			}

			#endregion // Compute 'default col width'

			// Row height is held in twentieths of a point, so a DefaultRowHeight of 300 is written
			// as 15.0.
			NamespaceDefinitions
				.SpreadsheetMLMain
				.WriteSheetFormatPrElement(
					this,
					/* defaultRowHeight = */ _worksheet.DefaultRowHeight / (20.0d), // 1 point = 20 in saved format
					(uint)MathUtilities.Truncate(_worksheet.GetDefaultColumnWidth(WorksheetColumnWidthUnit.CharacterPaddingExcluded)),
					/* baseColWidthInExcelChars = */ defaultColumnWidthInExcelCharacters,
					_worksheet.HasCustomDefaultRowHeight,
					_worksheet.DefaultRowHidden,
					/* thickTop = */ _worksheet.DefaultRowHasThickTop,
					/* thickBottom = */ _worksheet.DefaultRowHasThickBottom,
					/* outlineLevelRow = */ 0,
					/* outlineLevelCol = */ 0
					);

			this.XmlWriteManager.WriteEndElement(); // WriteSheetFormatPrElement
		}

		/// <summary>
		/// Writes sheetPr with its nested children. Tab color, outline properties and page setup
		/// properties are written between the start tag and WriteEndElement so they nest inside
		/// sheetPr, in that order.
		/// </summary>
		private void SaveSheetPrElement()
		{
			// A code name is written only when the workbook carries VBA data; otherwise null is
			// passed.
			string codeName = null;
			if (_worksheet.Workbook.VBAData2007 is not null)
				codeName = _worksheet.VBAObjectName;

			NamespaceDefinitions
				.SpreadsheetMLMain
				.WriteSheetPrElement(
					this,
					/* syncHorizontal = */ false,
					/* syncVertical = */ false,
					/* syncRef = */ null,
					/* transitionEvaluation = */ false,
					/* transitionEntry = */ false,
					/* published = */ true,
					/* codeName = */ codeName,
					/* filterMode = */ false,
					/* enableFormatConditionsCalculation = */ true);

			SaveTabColorElement();

			SaveOutlinePrElement();

			SavePageSetUpPrElement();

			this.XmlWriteManager.WriteEndElement(); // WriteSheetPrElement
		}

		/// <summary>
		/// Writes sheetProtection in one of two forms chosen below: a legacy XOR password, or the
		/// strict algorithm name, Base64 hash, Base64 salt and spin count. Both forms carry the
		/// same set of protection flags.
		/// </summary>
		private void SaveSheetProtectionElement()
		{
			// An unprotected sheet has no sheetProtection element: its objects and scenarios flags
			// alone mark a sheet protected when it is read.
			if (_worksheet.IsProtected == false)
				return;

			WorksheetProtection protection = _worksheet.Protection;

			// The legacy password is only written for transitional documents with a non-zero XOR password.
			bool useLegacyPassword = this.DocumentManager.Conformance == ST_ConformanceClass.Transitional;
			if (useLegacyPassword)
			{
				ushort? xorPw = protection.PasswordInfo.GetXorPasswordValue();
				if (xorPw == 0)
					useLegacyPassword = false;
			}
			// A missing XOR value also falls back to the strict form, so the legacy branch below
			// only runs with a non-null value.
			if (useLegacyPassword)
			{
				ushort? xorPw = protection.PasswordInfo.GetXorPasswordValue();
				if (xorPw is null)
					useLegacyPassword = false;
			}

			if (useLegacyPassword is false)
			{
				// Strict strength saving is being used.
				protection.PasswordInfo.GetStrictPasswordValue(out string? algorithmName, out byte[]? hashValue, out byte[]? salt, out uint? spinCount);

				// Each flag is the negation of the matching Allow or Select property, because the
				// attributes mark blocked actions: a sheet that allows sorting writes sort as
				// false. A null hash or salt array is passed as null rather than encoded.
				NamespaceDefinitions
					.SpreadsheetMLMain
					.WriteSheetProtectionElement(
						this,
						algorithmName,
						hashValue != null ? System.Convert.ToBase64String(hashValue) : null,
						salt != null ? System.Convert.ToBase64String(salt) : null,
						spinCount,

						_worksheet.IsProtected,
						/* objects = */ !protection.AllowEditObjects,
						/* scenarios = */ !protection.AllowEditScenarios,
						/* formatCells = */ !protection.AllowFormattingCells,
						/* formatColumns = */ !protection.AllowFormattingColumns,
						/* formatRows = */ !protection.AllowFormattingRows,
						/* insertColumns = */ !protection.AllowInsertingColumns,
						/* insertRows = */ !protection.AllowInsertingRows,
						/* insertHyperlinks = */ !protection.AllowInsertingHyperlinks,
						/* deleteColumns = */ !protection.AllowDeletingColumns,
						/* deleteRows = */ !protection.AllowDeletingRows,
						/* selectLockedCells = */ !protection.SelectLockedCells,
						/* sort = */ !protection.AllowSorting,
						/* autoFilter = */ !protection.AllowFiltering,
						/* pivotTables = */ !protection.AllowUsingPivotTables,
						/* selectUnlockedCells = */ !protection.SelectUnlockedCells);
			}
			else
			{
				// Legacy compatible saving is being used.
				ushort? xorPw = protection.PasswordInfo.GetXorPasswordValue();
				// The checks above guarantee xorPw is non-null here, so password is always set in
				// this branch.
				ST_UnsignedShortHex? password = xorPw != null ? new ST_UnsignedShortHex((ushort)xorPw) : null;
				NamespaceDefinitions
					.SpreadsheetMLMain
					.WriteSheetProtectionElement(
						this,
						password,
						_worksheet.IsProtected,
						/* objects = */ !protection.AllowEditObjects,
						/* scenarios = */ !protection.AllowEditScenarios,
						/* formatCells = */ !protection.AllowFormattingCells,
						/* formatColumns = */ !protection.AllowFormattingColumns,
						/* formatRows = */ !protection.AllowFormattingRows,
						/* insertColumns = */ !protection.AllowInsertingColumns,
						/* insertRows = */ !protection.AllowInsertingRows,
						/* insertHyperlinks = */ !protection.AllowInsertingHyperlinks,
						/* deleteColumns = */ !protection.AllowDeletingColumns,
						/* deleteRows = */ !protection.AllowDeletingRows,
						/* selectLockedCells = */ !protection.SelectLockedCells,
						/* sort = */ !protection.AllowSorting,
						/* autoFilter = */ !protection.AllowFiltering,
						/* pivotTables = */ !protection.AllowUsingPivotTables,
						/* selectUnlockedCells = */ !protection.SelectUnlockedCells);
			}

			// Closes sheetProtection for either password form.
			this.XmlWriteManager.WriteEndElement(); // WriteSheetProtectionElement
		}

		/// <summary>
		/// Writes one sheetView with the display options, then an optional pane element and the
		/// selection elements, before closing it.
		/// </summary>
		private void SaveSheetViewElement()
		{
			Workbook workbook = this.ExcelDocumentManager.Workbook;
			WorksheetDisplayOptions options = _worksheet.DisplayOptions;

			string topLeftAddrString = null;

			int firstColumnInLeftPane = options.UnfrozenPaneSettings.FirstColumnInLeftPane;
			int firstRowInTopPane = options.UnfrozenPaneSettings.FirstRowInTopPane;

			// topLeftCell is only written when the unfrozen pane settings start past the first row
			// or column; at row 0 and column 0 it stays null.
			if (0 < firstColumnInLeftPane || 0 < firstRowInTopPane)
			{
				topLeftAddrString = FormulaUtilities.CellAddress.GetCellReferenceString(
					firstRowInTopPane, firstColumnInLeftPane,
					workbook.CurrentFormat,
					true, true, -1, -1, false,
					CellReferenceMode.A1
				);
			}

			// The tab is marked selected when the sheet is the workbook's selected sheet or has
			// its own IsTabSelected flag set; the workbook view id is always 0.
			NamespaceDefinitions
				.SpreadsheetMLMain
				.WriteSheetViewElement(
					this,
					/* workbookViewId = */ 0,
					/* simplifiedView = */ false,
					/* showFormulas = */ options.ShowFormulasInCells,
					/* showGridlines = */ options.ShowGridlines,
					/* showRowAndColHeaders = */ options.ShowRowAndColumnHeaders,
					/* showZeroValues = */ options.ShowZeroValues,
					/* columnsRightToLeft = */ options.OrderColumnsRightToLeft,
					/* isTabSelected = */ workbook.WindowOptions.SelectedSheet == _worksheet || _worksheet.IsTabSelected,
					/* showRulerInPageLayoutView = */ options.ShowRulerInPageLayoutView,
					/* showingOutliningSymbols = */ options.ShowOutlineSymbols,
					/* useDefaultGridlineColor = */ options.GridlineColorIndex == 64,
					/* showSpace = */ options.ShowWhitespaceInPageLayoutView,
					/* sheetViewType = */ options.View.ToST_SheetViewType(),
					/* topLeftCell = */ topLeftAddrString,
					/* gridlineColorIndex = */ (uint)options.GridlineColorIndex,
					/* currentMagnification = */ (uint)options.CurrentMagnificationLevel,
					/* magnificationInNormalView = */ (uint)options.MagnificationInNormalView,
					/* magnificationInPageBreakView = */ (uint)options.MagnificationInPageBreakView,
					/* magnificationInPageLayoutView = */ (uint)options.MagnificationInPageLayoutView);

			/* write the <pane> element if the panes are frozen or split.*/
			FrozenPaneSettings frozenPaneSettings = _worksheet.DisplayOptions.FrozenPaneSettings;
			UnfrozenPaneSettings unfrozenPaneSettings = _worksheet.DisplayOptions.UnfrozenPaneSettings;

			// Which split flags count depends on PanesAreFrozen: frozen panes check the frozen
			// settings and split panes check the unfrozen ones, so settings of the inactive kind
			// never produce a pane element. Selection elements are written either way.
			if ((options.PanesAreFrozen && (frozenPaneSettings.HasHorizontalSplit || frozenPaneSettings.HasVerticalSplit))
				|| (!options.PanesAreFrozen && (unfrozenPaneSettings.HasHorizontalSplit || unfrozenPaneSettings.HasVerticalSplit)))
			{
				SavePaneElement(options);
			}

			SaveSelectionElements(options);

			this.XmlWriteManager.WriteEndElement(); // WriteSheetViewElement
		}

		/// <summary>
		/// sheetViews wraps a single sheetView for this worksheet.
		/// </summary>
		private void SaveSheetViewsElement()
		{
			NamespaceDefinitions
				.SpreadsheetMLMain
				.WriteSheetViewsElement(this);

			SaveSheetViewElement();

			this.XmlWriteManager.WriteEndElement(); // WriteSheetViewsElement
		}

		/// <summary>
		/// Writes sortState for a region and one sortCondition for each entry in SortConditions; a
		/// null region writes nothing. The same method serves worksheet sorts and filter sorts,
		/// with isFilterSort choosing which lookup supplies the differential format ids.
		/// </summary>
		private void SaveSortStateElement(
			WorkbookSaveManagerExcel2007 saveManager,
			WorksheetRegion region, SortSettings<RelativeIndex> sortSettings,
			bool isFilterSort, WorksheetSortType sortType = WorksheetSortType.Rows)
		{
			if (region is null)
				return;

			NamespaceDefinitions
			  .SpreadsheetMLMain
			  .WriteSortStateElement(
				this,
				region.ToString(CellReferenceMode.A1, false, true, true),
				/* sortByColumn = */ sortType == WorksheetSortType.Columns,
				/* caseSensitive = */ sortSettings.CaseSensitive,
				/* sortMethod = */ sortSettings.HasAlternateSortMethod ?
					sortSettings.SortMethod.ToST_SortMethod() :
					ST_SortMethod.None);

			var cache = saveManager.GetSerializationCache(region.Worksheet);

			foreach (var conditionPair in sortSettings.SortConditions)
			{
				RelativeIndex key = conditionPair.Key;
				SortCondition condition = conditionPair.Value;

				string listString = null;
				// Conditions that are not icon conditions still pass an icon set: ThreeArrows with
				// a null icon id.
				ST_IconSetType iconSetType = ST_IconSetType.ThreeArrows;
				uint? iconIndex = null;

				if (condition is CustomListSortCondition customListCondition)
				{
					listString = customListCondition.GetListString();
				}

				if (condition is IconSortCondition iconCondition)
				{
					iconSetType = iconCondition.IconSetInternal;
					iconIndex = iconCondition.IconIndexInternal;
				}

				// Each condition key is an offset from the region's start: for column sorts it
				// picks one row, otherwise one column. Example: region B2:E10 sorted by rows with
				// key index 2 gives column 1 + 2 = 3, a reference covering D2 to D10.
				WorksheetRegionAddress subRefAddress = region.Address;
				if (sortType == WorksheetSortType.Columns)
				{
					subRefAddress = subRefAddress.WithFirstRowIndex((short)(subRefAddress.FirstRowIndex + key.Index))
												 .WithLastRowIndex((short)(subRefAddress.FirstRowIndex + key.Index));
				}
				else
				{
					subRefAddress = subRefAddress.WithFirstColumnIndex((short)(subRefAddress.FirstColumnIndex + key.Index))
												 .WithLastColumnIndex((short)(subRefAddress.FirstColumnIndex + key.Index));
				}

				// Filter sorts look up format ids with a short index and worksheet sorts with an
				// int index, both from the serialization cache of the region's worksheet.
				NamespaceDefinitions
					.SpreadsheetMLMain
					.WriteSortConditionElement(
						this,
						subRefAddress.ToString(true, true, _worksheet.CurrentFormat, CellReferenceMode.A1),
						/* sortDescending = */ condition.SortDirection == SortDirection.Descending,
						/* sortByValue = */ condition.SortByValue,
						/* customList = */ listString,
						/* differentialFormatId = */
							(isFilterSort
							? cache.GetWorksheetFilterSortConditionDxfIds((short)key.Index)
							: cache.GetWorksheetSortConditionDxfIds((int)key.Index)),
						/* iconSet = */ iconSetType,
						/* iconId = */ iconIndex);
			}

			// Closes sortState after all of its sortCondition children.
			this.XmlWriteManager.WriteEndElement(); // WriteSortStateElement
		}

		/// <summary>
		/// Creates the slicer's own part first. Once that completes, it writes the slicer element
		/// from the 2009 SpreadsheetML namespace using the second item of the part's result, then
		/// closes it.
		/// </summary>
		private WorkItem SaveSlicerElement(BinaryData slicer)
        {
			return this.ExcelDocumentManager
					   .CreatePart(ObjectModelSlicerPartManager.Instance, slicer)
					   .Then(t =>
							{
								Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions.SpreadsheetML2009Main
											.WriteSlicerElement(this, t.GetResult().Item2);
								this.XmlWriteManager.WriteEndElement();
							}); // WriteSlicerElement
		}

		/// <summary>
		/// Nothing is written when the worksheet has no tab color; otherwise the shared color
		/// helper writes tabColor.
		/// </summary>
		private void SaveTabColorElement()
		{
			if (_worksheet.DisplayOptions.TabColorInfo == null)
				return;

			ObjectModelCommonPartHelpers.SaveColorInfo(
				this, _worksheet.DisplayOptions.TabColorInfo,
				ColorableItem.WorksheetTab,
				NamespaceDefinitions.SpreadsheetMLMain.WriteTabColorElement);
		}

		/// <summary>
		/// Each tablePart refers to the table's part by the relationship id taken from the active
		/// part, so that relationship must exist when this runs.
		/// </summary>
		private void SaveTablePartElement(WorksheetTable table)
		{
			string id = this.ExcelDocumentManager.GetRelationshipFromActivePart(table).Id;

			NamespaceDefinitions
				.SpreadsheetMLMain
				.WriteTablePartElement(this, id);

			this.XmlWriteManager.WriteEndElement(); // WriteTablePartElement
		}

		/// <summary>
		/// Skipped for a sheet with no tables; otherwise the count attribute equals the number of
		/// tablePart children written.
		/// </summary>
		private void SaveTablePartsElement()
		{
			if (_worksheet.Tables.Count == 0)
				return;

			NamespaceDefinitions
				.SpreadsheetMLMain
				.WriteTablePartsElement(this, (uint)_worksheet.Tables.Count);

			Utilities.ForEach(_worksheet.Tables,
				t => this.SaveTablePartElement(t));

			this.XmlWriteManager.WriteEndElement(); // WriteTablePartsElement
		}

		/// <summary>
		/// Returns true when the workbook is in manual calculation mode and does not recalculate
		/// before saving, or when any shape in the worksheet's Shapes collection is a
		/// WorksheetChart; otherwise false.
		/// </summary>
		private static bool ShouldForceFullCalcOnLoad(Worksheet ws)
		{
			if (ws.Workbook.CalculationMode == CalculationMode.Manual &&
				ws.Workbook.RecalculateBeforeSave is false)
				return true;

			// Worksheets containing charts are recalculated on load.
			if (ws.Shapes.Count > 0)
			{
				WorksheetShapeCollection shapes = ws.Shapes;
				for (int i = 0; i < shapes.Count; i++)
				{
					if (shapes[i] is WorksheetChart)
						return true; // force calc on load
				}
			}

			return false;
		}

		/// <summary>
		/// Entry point for the worksheet part. Both the direct writes before the sheet data and the
		/// chained writes after it follow the element sequence of the SpreadsheetML worksheet
		/// schema, so a new element has to be inserted at its schema position.
		/// </summary>
		private WorkItem SaveWorksheetElement(
			WorkbookSaveManagerExcel2007 saveManager, SheetRelationships relationships)
		{
			var printOptions = _worksheet.PrintOptions;
			var cache = saveManager.GetSerializationCache(_worksheet);

			// Set before SaveSheetDataElement starts because SaveSheetCalcPrElement reads it in
			// the continuation.
			_needsFullRecalc = ShouldForceFullCalcOnLoad(_worksheet);

			List<KeyValuePair<DataValidationRule, WorksheetReferenceCollection>>
				dataValidationsNon3d = null;
			List<KeyValuePair<DataValidationRule, WorksheetReferenceCollection>>
				dataValidations3d = null;

			// Rules whose first or second formula has a 3D reference are kept apart: the plain
			// ones go to dataValidations and the 3D ones are handed to SaveExtLstElement. A list
			// stays null when no rule falls into it.
			foreach (var ruleRefsPair in _worksheet.DataValidationRules)
			{
				var rule = ruleRefsPair.Key;

				if (Has3dReferences(rule.GetFormula1(null)) ||
					Has3dReferences(rule.GetFormula2(null)))
				{
					if (dataValidations3d is null)
						dataValidations3d =
							new List<KeyValuePair<DataValidationRule, WorksheetReferenceCollection>>();

					dataValidations3d.Add(ruleRefsPair);
				}
				else
				{
					if (dataValidationsNon3d is null)
						dataValidationsNon3d =
							new List<KeyValuePair<DataValidationRule, WorksheetReferenceCollection>>();

					dataValidationsNon3d.Add(ruleRefsPair);
				}
			}

			NamespaceDefinitions
				.SpreadsheetMLMain
				.WriteWorksheetElement(this);

			// The VML namespace is declared on the worksheet element itself, so it has to be
			// written right after the start tag and before any child element.
			if (relationships.LegacyDrawingRelationshipId is not null
				|| relationships.LegacyDrawingHFRelationshipId is not null)
			{
				this.XmlWriteManager.WriteNamespaceDeclaration(
					Infragistics.Documents.OfficeOpenXml.Core.NamespaceDefinitions.VmlNamespace.Instance);
			}

			SaveSheetPrElement();
			SaveDimensionElement(saveManager, cache);
			SaveSheetViewsElement();
			SaveSheetFormatPrElement();
			SaveColsElement(saveManager);

			// Sheet data may finish later, so everything after it is chained; controls, table
			// parts, the extension list and the closing worksheet tag each run only after the
			// previous step completes.
			return this.SaveSheetDataElement(saveManager).Then(
				() =>
				{
					SaveSheetCalcPrElement();
					SaveSheetProtectionElement();
					SaveProtectedRangesElement();
					SaveAutoFilterElement(saveManager, _worksheet.FilterSettings, false);

					this.SaveSortStateElement(saveManager,
						_worksheet.SortSettings.Region, _worksheet.SortSettings,
						/* isFilterSort = */ false, _worksheet.SortSettings.SortType);

					SaveCustomSheetViewsElement(saveManager);
					SaveMergeCellsElement();
					SaveConditionalFormatting(saveManager);
					SaveDataValidationsElement(saveManager, dataValidationsNon3d);
					SaveHyperlinksElement();
					SavePrintOptionsElement(printOptions);
					SavePageMarginsElement(this, printOptions);
					SavePageSetupElement(this, printOptions);
					SaveHeaderFooterElement(this, printOptions);
					SaveRowBreaksElement(printOptions);
					SaveColBreaksElement(printOptions);
					SaveDrawingElement(this, relationships.DrawingRelationshipId);

					SaveLegacyDrawingElement(this, relationships.LegacyDrawingRelationshipId);
					SaveLegacyDrawingHFElement(this, relationships.LegacyDrawingHFRelationshipId);
					SavePictureElement(this, saveManager, cache);
				}
			).Then(
				() => SaveControlsElement()
			).Then(
				() =>
				{
					SaveTablePartsElement();
				}
			).Then(
				() => this.SaveExtLstElement(saveManager, dataValidations3d)
			).Then(
				() => this.XmlWriteManager.WriteEndElement()); // WriteWorksheetElement
		}

		#endregion // Private Methods

		#region Private Class - DVInfo

		/// <summary>
		/// Holds one data validation rule with its two formula strings, whether the first formula
		/// is active, and its sqref text.
		/// </summary>
		private class DVInfo
		{
			public DataValidationRule Rule;
			public string Formula1;
			public bool Formula1IsActive;
			public string Formula2;
			public string Sqref;
		}

		#endregion // Private Class - DVInfo

		#region Helper Methods

		/// <summary>
		/// Returns the worksheet part manager's current conditional format info, with its current
		/// rule through the out parameter, or null when either fails its Assert check. When only
		/// the rule check fails, rule is still set to that rule; when the info check fails, rule
		/// stays null.
		/// </summary>
		private static ConditionalFormatInfo GetConditionalFormatInfo(
			XmlPartManagerBase partManager,
			out CfRuleInfo rule
		)
		{
			rule = null;

			ObjectModelWorksheetPartManager wpm =
				partManager as ObjectModelWorksheetPartManager;

			ConditionalFormatInfo cfInfo = wpm._conditionalFormatInfo;

			if (ConditionalFormatInfo.Assert(cfInfo) is false)
				return null;

			rule = cfInfo.CurrentRule;

			if (CfRuleInfo.Assert(rule) is false)
				return null;

			return cfInfo;
		}

		#endregion // Helper Methods

		#region GetExcelDocumentManager

		/// <summary>
		/// A direct cast, so the part manager's DocumentManager has to be an
		/// ObjectModelExcelDocumentManager or an InvalidCastException is thrown.
		/// </summary>
		private static ObjectModelExcelDocumentManager GetExcelDocumentManager(XmlPartManagerBase partManager)
		{
			return (ObjectModelExcelDocumentManager)partManager.DocumentManager;
		}

		#endregion // GetExcelDocumentManager

		#region Worksheet

		/// <summary>
		/// Returns the worksheet handled by this manager.
		/// </summary>
		internal Worksheet Worksheet
		{
			get { return _worksheet; }
		}

		#endregion // Worksheet
	}
}
