/*
 * Writes a single value or a date range into worksheet cells and coordinates the change with the
 * action manager, calculation engine, data binding, tables and UI. Each value setter follows the
 * same sequence. It first asks the action manager whether to stop, then begins dirty-cell or
 * value-changed tracking, stores the value through the data manager, column storage or an
 * action-specific path, and then notifies dependents before ending the matching tracking mode. The
 * rest of the file manages the worksheet's parts: style application over ranges, lazily created
 * collections (tables, pivot tables, data validations, extensions), and pivot-table lookup. It
 * also handles sheet visibility, where hiding the active sheet moves activation to another visible
 * sheet, and formula text produced by the workbook's formula engine.
 */
using GrapeCity.CalcEngine;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.API;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.Internals;
using GrapeCity.Spreadsheet.IO.Exchangeable;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using GrapeCity.Spreadsheet.PivotTables;
using Range = GrapeCity.Spreadsheet.API.Range;
using System;
using System.Xml;


namespace GrapeCity.Spreadsheet
{
	public partial class Worksheet : WorksheetBase, GrapeCity.Spreadsheet.Charts.IChart, ISheet, IOutline, IProtection, NamedObjectCollection<Worksheet, Workbook>.IItem, IAutoFilterOwner, ISortOwner, GrapeCity.CalcEngine.ICalcWorksheet, GrapeCity.CalcEngine.IReferenceSource, System.IComparable, GrapeCity.CalcEngine.IStructuredObject, System.IEquatable<GrapeCity.CalcEngine.IStructuredObject>, IWorksheet, GrapeCity.Spreadsheet.IO.Exchangeable.IExtensibleObject<Worksheet>, GrapeCity.Spreadsheet.IO.Exchangeable.IExtension<Worksheet>, IComments, ICommentsThreaded, IHyperlinks, IPanes
	{
		/// <summary>
		/// Sets the value for a cell.
		/// </summary>
		/// <param name="row">The row index of the cell.</param>
		/// <param name="column">The column index of the cell.</param>
		/// <param name="value">The value to be set.</param>
		/// <param name="notify">The method is notified to repaint the area of ​​the dependent cells after changing the cell to which the value is set.</param>
		internal bool SetValue(int row, int column, GrapeCity.CalcEngine.CalcError value, bool notify, out object cellValue, bool triggerDependencyTree = true, int actionDataDetail = 0x20000)
		{
			// Stores an error value into one cell. The action data built here describes the
			// single-cell change and is checked by the action manager before anything is touched.
			// A veto returns false with cellValue left null; otherwise the method returns true.
			WorkbookSet workbookSet = _workbookSet;
			cellValue = null;
			ActionData actionData = workbookSet._commandManager.CreateActionData(this, row, column, row, column, GrapeCity.Spreadsheet.Actions.Cell, actionDataDetail, null);
			// A stopped action leaves storage, tracking and UI unchanged.
			if (_actionManager.ShouldStopProcessing(ref actionData))
			{
				return false;
			}

			// Repaints any dynamic array range at the active cell before the value changes, and
			// only when a UI manager is attached.
			if (notify && workbookSet._isUIManagerAttached)
			{
				InvalidateDynamicArrayCell(row, column, 1, 1);
			}

			CalculationEngine calcEngine = workbookSet._calcEngine;
			// Both flags are read once so that the stop calls at the end pair with the start calls
			// made here, even if engine state changes while the value is stored. Only one tracking
			// mode runs: dirty-cell tracking takes priority over value-changed tracking.
			bool isCalculationOnDemandDisabled = calcEngine.IsCalculationOnDemandDisabled();
			bool isCellValueChangedEventAvailable = workbookSet.IsCellValueChangedEventAvailable();
			if (isCalculationOnDemandDisabled)
			{
				calcEngine.StartTrackingDirtyCells();
			}
			else if (isCellValueChangedEventAvailable)
			{
				workbookSet.StartTrackingValueChangedCells();
			}

			bool storedByDataManager = false;
			// When the action needs a value change, SetErrorValueWithResult does the whole store,
			// may fill cellValue, and bypasses the storage branch below.
			if (actionData.IsRequiredChangeValue)
			{
				SetErrorValueWithResult(ref actionData, value, true, ref cellValue);
			}
			else
			{
				WorksheetDataStorage storage = _dataStorage;
				bool done;
				// A cell counts as bound only if binding is active and both its column and its row
				// are bound; any other cell goes straight into its column's storage.
				if (storage.IsBindingData() && storage._dataManager.IsColumnBound(column) && storage._dataManager.IsRowBound(row))
				{
					// The cell is cleared before the data manager writes the value.
					storage.Clear(row, column, 1, 1, true, true, false, true);
					storedByDataManager = storage._dataManager.SetValue(row, column, value, false, out done, true, true, true);
					// A true result from the data manager means it owns the change, so
					// notification is resumed here and the tracking and NotifyCellsChanged block
					// below is skipped.
					if (storedByDataManager)
					{
						ResumeDataChangedNotification(true);
					}
				}
				else
				{
					storage.GetColumn(column).SetValue(row, value);
				}

				// Table-bound cells are updated only when the data manager did not take the value.
				if (!storedByDataManager && actionData.ContainsTableBoundCells)
				{
					Tables.SetBoundCellValues(ref actionData, value);
				}
			}

			if (!storedByDataManager)
			{
				// The cell is recorded for the value-changed event only when every change must be
				// reported, not just those found by recalculation.
				if (isCellValueChangedEventAvailable && workbookSet.ShouldNotifiedAllCellValueChanges())
				{
					workbookSet.TrackCalculatedCell(this, row, column);
				}

				NotifyCellsChanged(row, column, notify, false, triggerDependencyTree);
			}

			// Ends whichever tracking mode was started above, chosen by the same captured flags.
			if (isCalculationOnDemandDisabled)
			{
				calcEngine.StopTrackingDirtyCells();
			}
			else if (isCellValueChangedEventAvailable)
			{
				workbookSet.StopTrackingValueChangedCells();
			}

			return true;
		}

		/// <summary>
		/// Sets a Boolean value for a cell.
		/// </summary>
		/// <param name="row">The row index of the cell.</param>
		/// <param name="column">The column index of the cell.</param>
		/// <param name="value">The value to be set.</param>
		public bool SetValue(int row, int column, bool value)
		{
			// The public overload always notifies, always triggers the dependency tree and
			// discards the cell value result.
			return SetValue(row, column, value, notify: true, out _, triggerDependencyTree: true, 0x20000);
		}

		/// <summary>
		/// Repaints one cell. Only an active sheet of the plain worksheet type with an attached UI
		/// manager is repainted. When queuing is true the repaint is queued; otherwise it is
		/// invalidated at once.
		/// </summary>
		internal void Invalidate(int row, int column, bool queuing)
		{
			if (Type == _WorksheetType.Worksheet && IsActive && _workbookSet._isUIManagerAttached)
			{
				if (queuing)
				{
					_workbookSet._uiManager.QueueInvalidate(this, row, column, row, column, GrapeCity.Spreadsheet.UI.ActionCategory.General, null);
				}
				else
				{
					_workbookSet._uiManager.Invalidate((IWorksheet)this, row, column, row, column, GrapeCity.Spreadsheet.UI.ActionCategory.General, null);
				}
			}
		}

		/// <summary>
		/// Queues a repaint of the dynamic array range found at the active cell, using the given
		/// cell block as the trigger area. This covers a spill area that extends beyond the changed
		/// cells.
		/// </summary>
		internal void InvalidateDynamicArrayCell(int row, int column, int rowCount, int columnCount)
		{
			if (Type == _WorksheetType.Worksheet && IsActive)
			{
				int activeRow;
				int activeColumn;
				View.GetActiveCell(out activeRow, out activeColumn);
				// This is the position test on the active cell; only if it passes is the dynamic
				// array range looked up.
				if (row >= activeRow && activeRow < row + rowCount && column >= activeColumn && activeColumn < column + columnCount)
				{
					Reference dynamicArrayRange = GetDynamicArrayRange(activeRow, activeColumn, false, false);
					// An empty reference means no dynamic array covers the active cell, so nothing
					// is queued. The null-conditional call skips the repaint when no UI manager
					// exists.
					if (!dynamicArrayRange.IsEmpty())
					{
						_workbookSet._uiManager?.QueueInvalidate(this, dynamicArrayRange.Row, dynamicArrayRange.Column, dynamicArrayRange.Row2, dynamicArrayRange.Column2, GrapeCity.Spreadsheet.UI.ActionCategory.General, null);
					}
				}
			}
		}

		/// <summary>
		/// Sets a Boolean value for a cell.
		/// </summary>
		/// <param name="row">The row index of the cell.</param>
		/// <param name="column">The column index of the cell.</param>
		/// <param name="value">The value to be set.</param>
		/// <param name="notify">The method is notified to repaint the area of ​​the dependent cells after changing the cell to which the value is set.</param>
		internal bool SetValue(int row, int column, bool value, bool notify, out object cellValue, bool triggerDependencyTree = true, int actionDataDetail = 0x20000)
		{
			// Stores a Boolean into one cell with the same steps as the error-value overload: veto
			// check, paired tracking, bound or unbound storage, table-bound update and dependent
			// notification. The only difference is that SetBooleanValueWithResult handles the
			// action path.
			WorkbookSet workbookSet = _workbookSet;
			cellValue = null;
			ActionData actionData = workbookSet._commandManager.CreateActionData(this, row, column, row, column, GrapeCity.Spreadsheet.Actions.Cell, actionDataDetail, null);
			if (_actionManager.ShouldStopProcessing(ref actionData))
			{
				return false;
			}

			if (notify && workbookSet._isUIManagerAttached)
			{
				InvalidateDynamicArrayCell(row, column, 1, 1);
			}

			CalculationEngine calcEngine = workbookSet._calcEngine;
			bool isCalculationOnDemandDisabled = calcEngine.IsCalculationOnDemandDisabled();
			bool isCellValueChangedEventAvailable = workbookSet.IsCellValueChangedEventAvailable();
			if (isCalculationOnDemandDisabled)
			{
				calcEngine.StartTrackingDirtyCells();
			}
			else if (isCellValueChangedEventAvailable)
			{
				workbookSet.StartTrackingValueChangedCells();
			}

			bool storedByDataManager = false;
			if (actionData.IsRequiredChangeValue)
			{
				SetBooleanValueWithResult(ref actionData, value, true, ref cellValue);
			}
			else
			{
				WorksheetDataStorage storage = _dataStorage;
				bool done;
				// Bound cells go through the data manager after a clear, and a successful store
				// skips the notification block below.
				if (storage.IsBindingData() && storage._dataManager.IsColumnBound(column) && storage._dataManager.IsRowBound(row))
				{
					storage.Clear(row, column, 1, 1, true, true, false, true);
					storedByDataManager = storage._dataManager.SetValue(row, column, value, false, out done, true, true, true);
					if (storedByDataManager)
					{
						ResumeDataChangedNotification(true);
					}
				}
				else
				{
					storage.GetColumn(column).SetValue(row, value);
				}

				if (!storedByDataManager && actionData.ContainsTableBoundCells)
				{
					Tables.SetBoundCellValues(ref actionData, value);
				}
			}

			if (!storedByDataManager)
			{
				if (isCellValueChangedEventAvailable && workbookSet.ShouldNotifiedAllCellValueChanges())
				{
					workbookSet.TrackCalculatedCell(this, row, column);
				}

				NotifyCellsChanged(row, column, notify, false, triggerDependencyTree);
			}

			if (isCalculationOnDemandDisabled)
			{
				calcEngine.StopTrackingDirtyCells();
			}
			else if (isCellValueChangedEventAvailable)
			{
				workbookSet.StopTrackingValueChangedCells();
			}

			return true;
		}

		/// <summary>
		/// Sets a date value for a cell.
		/// </summary>
		/// 
		/// <param name="row">The row index of the cell.</param>
		/// <param name="column">The column index of the cell.</param>
		/// <param name="row2">The row2 index of the destination range.</param>
		/// <param name="column2">The column2 index of the destination range.</param>
		/// <param name="value">The value to be set.</param>
		public bool SetValue(int row, int column, int row2, int column2, DateTime value)
		{
			// Stores one date into every cell of the rectangle row..row2 by column..column2.
			// Unlike the single-cell overloads, binding is tested only for the sheet as a whole,
			// not per cell. The action-specific date path also runs after storage here, not
			// instead of it.
			WorkbookSet workbookSet = _workbookSet;
			ActionData actionData = workbookSet._commandManager.CreateActionData(this, row, column, row2, column2, Actions.Cell, 0x20000, null);
			if (_actionManager.ShouldStopProcessing(ref actionData))
			{
				return false;
			}

			// The block size is inclusive on both ends; rows 2 to 4 give 4 - 2 + 1 = 3 rows. This
			// repaint is not gated by an attached UI manager.
			InvalidateDynamicArrayCell(row, column, row2 - row + 1, column2 - column + 1);

			var calcEngine = workbookSet._calcEngine;
			// The variable name notwithstanding, it holds the result of
			// IsCalculationOnDemandDisabled and selects dirty-cell tracking, exactly as in the
			// other overloads.
			var isCalculationOnDemandEnabled = calcEngine.IsCalculationOnDemandDisabled();
			var needToFireCellValueChangedEvent = workbookSet.IsCellValueChangedEventAvailable();
			if (isCalculationOnDemandEnabled)
			{
				calcEngine.StartTrackingDirtyCells();
			}
			else if (needToFireCellValueChangedEvent)
			{
				workbookSet.StartTrackingValueChangedCells();
			}

			WorksheetDataStorage storage = _dataStorage;
			var isBindingDataBaseDateTimeFormat = false;
			bool storedByDataManager = false;
			// With binding active, the whole rectangle is cleared and handed to the data manager,
			// which also reports through isBindingDataBaseDateTimeFormat.
			if (_dataStorage.IsBindingData())
			{
				storage.Clear(row, column, row2 - row + 1, column2 - column + 1, true, true, false, true);

				storedByDataManager = storage._dataManager.SetValue(row, column, row2, column2, value, true, out isBindingDataBaseDateTimeFormat, true, true);
				if (storedByDataManager)
				{
					ResumeDataChangedNotification(true);
				}
			}
			else
			{
				// Without binding, the storage writes the date across the rectangle in one call.
				storage.SetValue(row, column, row2, column2, value);
			}

			// All follow-up work, including table updates, change tracking, the action path and
			// the data-changed notification, is skipped when the data manager stored the value.
			if (!storedByDataManager)
			{
				if (actionData.ContainsTableBoundCells)
				{
					Tables.SetBoundCellValues(ref actionData, value);
				}

				if (needToFireCellValueChangedEvent && workbookSet.ShouldNotifiedAllCellValueChanges())
				{
					workbookSet.TrackCalculatedCell(this, row, column, row2, column2);
				}

				// SetDateValue is given false here, while the single-cell overload passes true
				// when it uses this path in place of storage.
				if (actionData.IsRequiredChangeValue)
				{
					SetDateValue(ref actionData, value, false);
				}

				// Reports the whole rectangle as changed data rather than notifying one cell at a
				// time.
				NotifyDataChanged(row, column, row2, column2, true, UI.ActionCategory.Data, false, true);
			}

			if (isCalculationOnDemandEnabled)
			{
				calcEngine.StopTrackingDirtyCells();
			}
			else if (needToFireCellValueChangedEvent)
			{
				workbookSet.StopTrackingValueChangedCells();
			}

			return true;
		}

		/// <summary>
		/// Sets a date value for a cell.
		/// </summary>
		/// 
		/// <param name="row">The row index of the cell.</param>
		/// <param name="column">The column index of the cell.</param>
		/// <param name="value">The value to be set.</param>
		public bool SetValue(int row, int column, DateTime value)
		{
			// The public single-cell date setter always notifies and triggers the dependency tree.
			return SetValue(row, column, value, true, true);
		}

		/// <summary>
		/// Sets a date value for a cell.
		/// </summary>
		/// <param name="row">The row index of the cell.</param>
		/// <param name="column">The column index of the cell.</param>
		/// <param name="value">The value to be set.</param>
		/// <param name="notify">The method is notified to repaint the area of ​​the dependent cells after changing the cell to which the value is set.</param>
		internal bool SetValue(int row, int column, DateTime value, bool notify, bool triggerDependencyTree = true)
		{
			// Stores a date into one cell. It follows the Boolean and error overloads, with one
			// addition: after an unbound store it triggers the calculation engine's volatile cells
			// when dependency triggering is requested.
			WorkbookSet workbookSet = _workbookSet;
			ActionData actionData = workbookSet._commandManager.CreateActionData(this, row, column, row, column, Actions.Cell, 0x20000, null);
			if (_actionManager.ShouldStopProcessing(ref actionData))
			{
				return false;
			}
			if (notify && workbookSet._isUIManagerAttached)
			{
				InvalidateDynamicArrayCell(row, column, 1, 1);
			}
			var calcEngine = workbookSet._calcEngine;
			var isCalculationOnDemandEnabled = calcEngine.IsCalculationOnDemandDisabled();
			var needToFireCellValueChangedEvent = workbookSet.IsCellValueChangedEventAvailable();
			if (isCalculationOnDemandEnabled)
			{
				calcEngine.StartTrackingDirtyCells();
			}
			else if (needToFireCellValueChangedEvent)
			{
				workbookSet.StartTrackingValueChangedCells();
			}

			bool storedByDataManager = false;
			// The action path takes the whole store, so the bound and unbound branches are
			// skipped.
			if (actionData.IsRequiredChangeValue)
			{
				SetDateValue(ref actionData, value, true);
			}
			else
			{
				WorksheetDataStorage storage = _dataStorage;
				var isBindingDataBaseDateTimeFormat = false;
				// Same per-cell binding test as the other single-cell setters: binding must be
				// active and both the column and the row must be bound.
				if (storage.IsBindingData() && storage._dataManager.IsColumnBound(column) && storage._dataManager.IsRowBound(row))
				{
					storage.Clear(row, column, 1, 1, true, true, false, true);

					storedByDataManager = storage._dataManager.SetValue(row, column, value, false, out isBindingDataBaseDateTimeFormat, true, true, true);
					if (storedByDataManager)
					{
						ResumeDataChangedNotification(true);
					}
				}
				else
				{
					storage.GetColumn(column).SetValue(row, value);
				}

				if (!storedByDataManager && actionData.ContainsTableBoundCells)
				{
					Tables.SetBoundCellValues(ref actionData, value);
				}
			}

			if (!storedByDataManager)
			{
				if (needToFireCellValueChangedEvent && workbookSet.ShouldNotifiedAllCellValueChanges())
				{
					workbookSet.TrackCalculatedCell(this, row, column);
				}

				// Volatile cells are triggered only when the engine reports that some exist and
				// the caller asked for the dependency tree to run.
				if (triggerDependencyTree && calcEngine.IsVolatileCellsAvailable())
				{
					calcEngine.TriggerVolatileCells();
				}

				NotifyCellsChanged(row, column, notify, false, triggerDependencyTree);
			}

			if (isCalculationOnDemandEnabled)
			{
				calcEngine.StopTrackingDirtyCells();
			}
			else if (needToFireCellValueChangedEvent)
			{
				workbookSet.StopTrackingValueChangedCells();
			}

			return true;
		}

		/// <summary>
		/// Sets the style for a cell or range.
		/// </summary>
		/// 
		/// <param name="row">The row index of the cell.</param>
		/// <param name="column">The column index of the cell.</param>
		/// <param name="row2">The row2 index of the destination range.</param>
		/// <param name="column2">The column2 index of the destination range.</param>
		/// <param name="modifier">An object representing the items available to set for style extended data.</param>
		public void ApplyStyleExtend(int row, int column, int row2, int column2, API.StyleExtendDataModifier modifier)
		{
			// Negative start indices widen the target to whole rows or columns through
			// GetAccessibleRange. The modifier must have the style storage before ApplyData reads
			// it.
			var range = new StyleExtendDataImpl(GetAccessibleRange(row, column, row2, column2));
			modifier.SetStyleStorage(_styleStorage);
			range.ApplyData(modifier, isNumberFormat: false);
		}

		/// <summary>
		/// Sets the NumberFormat or FormatDataTypes for a cell or range.
		/// </summary>
		/// 
		/// <param name="row">The row index of the cell.</param>
		/// <param name="column">The column index of the cell.</param>
		/// <param name="row2">The row2 index of the destination range.</param>
		/// <param name="column2">The column2 index of the destination range.</param>
		/// <param name="modifier">A <see cref="T:GrapeCity.Spreadsheet.API.NumberFormatExtendDataModifier" /> object representing the items available to set for style extended data.</param>
		public void ApplyStyleFormatter(int row, int column, int row2, int column2, NumberFormatExtendDataModifier modifier)
		{
			// Same steps as ApplyStyleExtend, except that isNumberFormat tells ApplyData to treat
			// the modifier as number-format data.
			var range = new StyleExtendDataImpl(GetAccessibleRange(row, column, row2, column2));
			modifier.SetStyleStorage(_styleStorage);
			range.ApplyData(modifier, isNumberFormat: true);
		}

		/// <summary>
		/// Turns a negative row or column into full-sheet coverage on that axis. For example, row
		/// -1 with columns 2 to 4 gives rows 0 to RowCount - 1 over columns 2 to 4, and both
		/// negative gives the whole sheet. Only the start indices are tested; row2 and column2 are
		/// used as given when their start is non-negative.
		/// </summary>
		internal Range GetAccessibleRange(int row, int column, int row2, int column2)
		{
			if (row < 0)
			{
				if (column < 0)
				{
					return new Range(this, 0, 0, RowCount - 1, ColumnCount - 1, true);
				}

				return new Range(this, 0, column, RowCount - 1, column2, true);
			}

			if (column < 0)
			{
				return new Range(this, row, 0, row2, ColumnCount - 1, true);
			}

			return new Range(this, row, column, row2, column2, true);
		}

		/// <summary>
		/// The extension collection is created on first access and cached in the extensions field,
		/// so later reads return the same instance.
		/// </summary>
		GrapeCity.Spreadsheet.IO.Exchangeable.IExtensionCollection<Worksheet> GrapeCity.Spreadsheet.IO.Exchangeable.IExtensibleObject<Worksheet>.Extensions
		{
			get
			{
				ExtensionCollection<Worksheet> collection = extensions;
				if (collection == null)
				{
					extensions = collection = new ExtensionCollection<Worksheet>(this);
				}
				return collection;
			}
		}

		GrapeCity.Spreadsheet.IO.Exchangeable.IExtension<Worksheet> GrapeCity.Spreadsheet.IO.Exchangeable.IExtensibleObject<Worksheet>.CreateExtension(XmlReader reader, ImportContext context, Guid extensionType)
		{
			// Extensions read during import are resolved only as built-in worksheet extension
			// types.
			return CreateBuiltInExtension(reader, context, extensionType);
		}

		private IExtension<Worksheet> CreateBuiltInExtension(XmlReader xmlReader, ImportContext context, Guid extensionType)
		{
			BuiltInWorksheetExtension builtInWorksheetExtension = BuiltInWorksheetExtension.Create(extensionType);
			// With the shape engine feature on, the slicer lists (types up to SlicerList2010: slicers
			// are shapes) are not built in and null is returned.
			if (builtInWorksheetExtension.Type <= BuiltInWorksheetExtensions.SlicerList2010 && context.Workbook.CompatibleFeatures.ShapeEngine)
			{
				return null;
			}

			return builtInWorksheetExtension;
		}

		/// <summary>
		/// Writes no extra export data and returns false; subclasses may override this to write
		/// their own.
		/// </summary>
		internal virtual bool ExportExtraData(XmlWriter writer, PackagePart wsPackagePart, PackagePart contextPart, ExportContext exportContext, WorksheetElements elements)
		{
			return false;
		}

		/// <summary>This is called before the drawing elements are written.</summary>
		/// <param name="writer">This represents an instance of <see cref="T:System.Xml.XmlWriter" />.</param>
		/// <param name="drawingPart">The PackagePart for the drawing.</param>
		/// <param name="exportContext">The parameters that occur during the export.</param>
		protected internal virtual void OnBeforeExportDrawingObjects(XmlWriter writer, PackagePart drawingPart, ExportContext exportContext)
		{
		}

		/// <summary>This is called after the drawing elements are written.</summary>
		/// <param name="writer">This represents an instance of <see cref="T:System.Xml.XmlWriter" />.</param>
		/// <param name="drawingPart">The PackagePart for the drawing.</param>
		/// <param name="exportContext">The parameters that occur during the export.</param>
		protected internal virtual void OnAfterExportDrawingObjects(XmlWriter writer, PackagePart drawingPart, ExportContext exportContext)
		{
		}
		/// <summary>
		/// Adjusts conditional formats and data validations to a table resize from oldRef to
		/// _rangeRef with new last row newRow2. Each collection is called only if it exists and
		/// holds objects.
		/// </summary>
		internal void FitResizingTable(Table table, ref Reference oldRef, ref Reference _rangeRef, int newRow2)
		{
			if (_formatConditions != null && _formatConditions._objLength != 0)
			{
				_formatConditions.FitResizingTable(table, ref oldRef, ref _rangeRef, newRow2);
			}

			if (_dataValidations != null && _dataValidations._objLength != 0)
			{
				_dataValidations.FitResizingTable(table, ref oldRef, ref _rangeRef, newRow2);
			}
		}

		/// <summary>
		/// Gets the collection of tables in the worksheet.
		/// </summary>
		public Tables Tables
		{
			get
			{
				// The table collection comes from the workbook set's factory on first access and
				// is cached.
				if (_listTables == null)
				{
					 _listTables = _workbookSet._factory.GetTables(this);
				} 
				return _listTables;
			}
		}

		ITables IWorksheet.Tables => Tables;

		IAutoFilter IWorksheet.AutoFilter => AutoFilter;

		ISort IWorksheet.Sort => Sort;
		/// <summary>
		/// Returns the first pivot table whose layout range contains the cell. Tables are checked
		/// in collection order, and those without a layout are skipped. With includeFilterRange, a
		/// filter-area hit ends the search at once.
		/// </summary>
		internal SpreadsheetPivotTable FindPivotTable(int row, int column, bool includeFilterRange = false)
		{
			if (_pivotTables != null)
			{
				for (int i = 0; i < _pivotTables.Count; i++)
				{
					SpreadsheetPivotTable spreadsheetPivotTable = _pivotTables[i];
					PivotLayout layout = spreadsheetPivotTable.Layout;
					if (!(layout != null))
					{
						continue;
					}
					Reference range = layout.Range;
					// A table with only page fields has its range swapped for Reference.Empty
					// before the non-negative row and column test that gates matching on the body.
					if (spreadsheetPivotTable.RowFieldCount == 0 && spreadsheetPivotTable.ColumnFieldCount == 0 && spreadsheetPivotTable.DataFieldCount == 0 && spreadsheetPivotTable.PageFieldCount != 0)
					{
						range = Reference.Empty;
					}
					if (range.Row >= 0 && range.Column >= 0 && layout.Range.Contains(row, column))
					{
						return spreadsheetPivotTable;
					}
					if (includeFilterRange && layout.FilterRange.Contains(row, column))
					{
						// When the cell lies in this table's filter range, the result is the table
						// only if a page field sits at that cell; otherwise null is returned
						// without checking later tables.
						return layout.FindPivotPageField(row, column, out var _) != null ? spreadsheetPivotTable : null;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Returns the first pivot table whose body or filter range intersects the rectangle, or
		/// null when there is none.
		/// </summary>
		internal SpreadsheetPivotTable FindPivotTable(int row, int column, int row2, int column2)
		{
			if (_pivotTables != null)
			{
				for (int i = 0; i < _pivotTables.Count; i++)
				{
					SpreadsheetPivotTable spreadsheetPivotTable = _pivotTables[i];
					PivotLayout layout = spreadsheetPivotTable.Layout;
					if (layout != null && (layout.Range.IsIntersected(row, column, row2, column2) || layout.FilterRange.IsIntersected(row, column, row2, column2)))
					{
						return spreadsheetPivotTable;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Re-registers a regenerated pivot table with the action manager. The single-cell entry at
		/// its location is removed, and the table is then registered over its full layout range.
		/// </summary>
		internal void OnPivotTableGenerated(SpreadsheetPivotTable spreadsheetPivotTable)
		{
			int row = spreadsheetPivotTable._location.Row;
			int column = spreadsheetPivotTable._location.Column;
			PivotTable value = _actionManager.QueryObject<PivotTable>(row, column, ActionObserverType.PivotTable);
			_actionManager.RemoveRange(row, column, row, column, value);
			Reference range = spreadsheetPivotTable.Layout.Range;
			// With page fields, the filter area is merged into the registered range so that
			// actions on the filter cells also reach the table.
			if (spreadsheetPivotTable.PageFieldCount > 0)
			{
				range.Union(spreadsheetPivotTable.Layout.FilterRange);
			}

			_actionManager.AddRange(range, new ActionNode(spreadsheetPivotTable));
		}

		internal PivotTableCollection PivotTables
		{
			get
			{
				// The pivot table collection is created on first access.
				if (_pivotTables == null)
				{
					_pivotTables = new PivotTableCollection(this);
				} 
				return _pivotTables;
			}
		}

		/// <summary>
		/// Gets the collection of data validations.
		/// </summary>
		public DataValidations DataValidations
		{
			get
			{
				// EnsureDataValidations both creates the collection and registers it as a
				// worksheet extension.
				if (_dataValidations == null)
				{
					EnsureDataValidations(_workbookSet._factory);
				} 
				return _dataValidations;
			}
		}

		private void EnsureDataValidations(Factory factory)
		{
			// The factory-made validations are added to the extension collection before they are
			// cached in _dataValidations.
			DataValidations dataValidations = factory.GetDataValidations(this);
			((GrapeCity.Spreadsheet.IO.Exchangeable.IExtensibleObject<Worksheet>)this).Extensions.Add((IExtension<Worksheet>)dataValidations);
			_dataValidations = dataValidations;
		}

		/// <summary>
		/// Gets or sets the Visible flag of the worksheet.
		/// </summary>
		public SheetVisibility Visible
		{

			get
			{
				return _visible;
			}

			// This setter lets every sheet be hidden, sends no UI notification and fires no
			// activation event; ISheet.Visible below uses the stricter settings.
			set
			{
				if (_visible != value)
				{
					ChangeVisible(value, allowHiddenAllSheet: true, notifyUI: false);
				}
			}
		}

		/// <summary>
		/// Fixes up workbook activation after _visible has changed. It acts only when the sheet was
		/// the visible active sheet or when no sheet was active. In that case it looks for the
		/// nearest visible sheet after the active index, then before it. For example, with four
		/// sheets and sheet 1 active being hidden, it checks 2 and 3, then 0.
		/// </summary>
		protected virtual void AfterVisibleChanged(SheetVisibility oldValue, SheetVisibility value, bool allowHiddenAllSheet, bool notifyUI = true, bool fireEvent = false)
		{
			Workbook workbook = _workbook;
			// A sheet that is not attached to a workbook needs no activation change.
			if (workbook == null)
			{
				return;
			}

			bool tabSelected = _view.TabSelected;
			if ((oldValue == SheetVisibility.Visible && workbook.ActiveSheet == this) || (oldValue != SheetVisibility.Visible && workbook._activeSheetIndex == -1))
			{
				WorksheetCollection worksheets = workbook._worksheets;
				int activeIndex = workbook._activeSheetIndex;
				int oldActiveIndex = activeIndex;
				// If the first displayed tab was the active sheet, FirstSheet follows the new
				// active sheet further down.
				bool isFirstSheet = workbook.FirstSheet == activeIndex;
				int visibleIndex = -1;
				// When no sheet is active (index -1), this forward search starts at sheet 0.
				for (int i = activeIndex + 1; i < worksheets.Count; i++)
				{
					if (worksheets[i].Visible == SheetVisibility.Visible)
					{
						visibleIndex = i;
						break;
					}
				}

				if (visibleIndex < 0)
				{
					for (int i = activeIndex - 1; i >= 0; i--)
					{
						if (worksheets[i].Visible == SheetVisibility.Visible)
						{
							visibleIndex = i;
							break;
						}
					}
				}

				// No visible sheet remains. If hiding everything is allowed, the workbook is left
				// with no active sheet; otherwise the old visibility and tab selection are
				// restored.
				if (visibleIndex < 0)
				{
					if (allowHiddenAllSheet)
					{
						workbook._activeSheetIndex = -1;
						if (workbook._workbookSet._isUIManagerAttached)
						{
							workbook._workbookSet._uiManager.Invalidate(workbook, GrapeCity.Spreadsheet.UI.ActionCategory.TabStrip | GrapeCity.Spreadsheet.UI.ActionCategory.FormulaBar | GrapeCity.Spreadsheet.UI.ActionCategory.View);
						}

						if (value != SheetVisibility.Visible)
						{
							_view.TabSelected = false;
						}
					}
					else
					{
						_visible = oldValue;
						_view.TabSelected = tabSelected;
					}

					return;
				}

				Worksheet worksheet = worksheets[visibleIndex];
				activeIndex = (workbook._activeSheetIndex = visibleIndex);
				if (isFirstSheet)
				{
					workbook.FirstSheet = activeIndex;
				}

				if (value != SheetVisibility.Visible)
				{
					_view.TabSelected = false;
				}

				// If the new active sheet's tab is not already selected, all tab selections are
				// cleared so that only the new active tab is selected.
				if (!worksheets[activeIndex].View.TabSelected)
				{
					for (int j = 0; j < worksheets.Count; j++)
					{
						worksheets[j].View.TabSelected = false;
					}

					worksheets[activeIndex].View.TabSelected = true;
				}

				// The activation event fires only when the caller asked for it and the active
				// index actually changed.
				if (fireEvent && oldActiveIndex != activeIndex)
				{
					workbook.OnSheetActivate(worksheets[activeIndex]);
				}

				if (workbook._workbookSet._isUIManagerAttached)
				{
					workbook._workbookSet._uiManager.Invalidate(worksheet, -1, -1, -1, -1, GrapeCity.Spreadsheet.UI.ActionCategory.TabStrip | GrapeCity.Spreadsheet.UI.ActionCategory.FormulaBar | GrapeCity.Spreadsheet.UI.ActionCategory.View, null);
					NotifyUIManager(-1, -1, -1, -1, GrapeCity.Spreadsheet.UI.ActionCategory.Data | GrapeCity.Spreadsheet.UI.ActionCategory.View, notifyUI, false);
				}
			}
			else if (workbook._workbookSet._isUIManagerAttached)
			{
				workbook._workbookSet._uiManager.Invalidate(this, -1, -1, -1, -1, GrapeCity.Spreadsheet.UI.ActionCategory.TabStrip | GrapeCity.Spreadsheet.UI.ActionCategory.FormulaBar, null);
				NotifyUIManager(-1, -1, -1, -1, GrapeCity.Spreadsheet.UI.ActionCategory.Data | GrapeCity.Spreadsheet.UI.ActionCategory.View, notifyUI, false);
			}
		}

		/// <summary>
		/// _visible is updated before AfterVisibleChanged runs. AfterVisibleChanged may then
		/// restore the old value if the change would leave no visible sheet.
		/// </summary>
		protected void ChangeVisible(SheetVisibility value, bool allowHiddenAllSheet, bool notifyUI = true, bool fireEvent = false)
		{
			SheetVisibility sheetVisibility = _visible;
			_visible = value;
			AfterVisibleChanged(sheetVisibility, value, allowHiddenAllSheet, notifyUI, fireEvent);
		}

		SheetVisibility ISheet.Visible
		{
			get
			{
				return _visible;
			}
			// The interface setter tells the UI manager before the change, forbids hiding every
			// sheet, notifies the UI and fires activation events. It then calls OnVisibleChanged
			// even when the change was reverted.
			set
			{
				if (_visible != value)
				{
					if (_workbookSet._isUIManagerAttached)
					{
						_workbookSet._uiManager.BeforeVisibleSheet(this, value);
					}
					ChangeVisible(value, allowHiddenAllSheet: false, notifyUI: true, fireEvent: true);
					OnVisibleChanged(value);
				}
			}
		}

		/// <summary>
		/// Empty hooks that subclasses can override to react to visibility and zoom changes.
		/// </summary>
		protected internal virtual void OnVisibleChanged(SheetVisibility sheetVisibility)
		{
		}

		protected internal virtual void OnZoomScaleChanged(float zoomFactor)
		{
		}

		/// <summary>
		/// Returns the formula text of cell (r, c), or an empty string when the column has no data
		/// or the cell has no expression.
		/// </summary>
		internal string GetFormula(int r, int c, bool isA1, bool requireFullSyntax = false)
		{
			ColumnData columnData = _dataStorage[c];
			if (columnData != null)
			{
				Expression expression = columnData.GetExpression(r);
				if (expression != null)
				{
					return GetFormula(r, c, expression, isA1, requireFullSyntax);
				}
			}

			return "";
		}

		public string GetFormula(int r, int c, Expression expression, bool isA1)
		{
			return GetFormula(r, c, expression, isA1, false);
		}

		/// <summary>
		/// Produces formula text through the workbook's formula engine, which is entered in the
		/// context of a cell and must be exited after unparsing.
		/// </summary>
		internal string GetFormula(int r, int c, Expression expression, bool isA1, bool requireFullSyntax)
		{
			string result;
			FormulaEngine formulaEngine = _workbook._formulaEngine;
			// Array formulas and array bindings are unparsed relative to the top-left cell of
			// their array range, not the cell asked for, and only their inner expression is
			// unparsed.
			if (expression._exprType == GrapeCity.CalcEngine.ExpressionTypes.ArrayFormulaExpression || expression._exprType == GrapeCity.CalcEngine.ExpressionTypes.ArrayBindingExpression)
			{
				ArrayFormulaExpression arrayExpr = (ArrayFormulaExpression)expression;
				Reference range = arrayExpr.Range;
				formulaEngine.EnterContext(this, range.Row, range.Column, isA1);
				// The engine's full-syntax setting is saved and put back so that this call does
				// not change later unparsing.
				bool isRequiredFullSyntax = formulaEngine.IsRequiredFullSyntax;
				formulaEngine.IsRequiredFullSyntax = requireFullSyntax;
				result = formulaEngine.Unparse(arrayExpr._expression);
				formulaEngine.IsRequiredFullSyntax = isRequiredFullSyntax;
			}
			else
			{
				formulaEngine.EnterContext(this, r, c, isA1);
				result = formulaEngine.Unparse(expression);
			}

			// ExitContext runs after either branch to match the EnterContext call above.
			formulaEngine.ExitContext();
			return result;
		}

		/// <summary>
		/// Returns the dynamic array expression covering the cell. isSpilledCell is true when that
		/// expression's anchor (row2, col) differs from the queried cell. For example, an array
		/// anchored at (0,0) queried at (1,0) is a spilled cell.
		/// </summary>
		public Expression GetExpression2(int row, int column, out bool isSpilledCell)
		{
			ColumnData columnData = _dataStorage[column];
			if (columnData != null)
			{
				Expression dynamicArrayExpression = columnData.GetDynamicArrayExpression(row, out var row2, out var col);
				isSpilledCell = dynamicArrayExpression != null && (row != row2 || column != col);
				return dynamicArrayExpression;
			}

			isSpilledCell = false;
			return null;
		}

		/// <summary>
		/// The internal overloads pass notify as false; only the public overload notifies by
		/// default.
		/// </summary>
		internal ActionResult<object> SetExpression(Reference rangeRef, Expression expression, bool autoFormatting = false)
		{
			return SetExpressionInternal(rangeRef.Row, rangeRef.Column, rangeRef.Row2, rangeRef.Column2, ref expression, autoFormatting, false, false);
		}

		internal ActionResult<object> SetExpression(ref Reference rangeRef, Expression expression, bool autoFormatting = false)
		{
			return SetExpressionInternal(rangeRef.Row, rangeRef.Column, rangeRef.Row2, rangeRef.Column2, ref expression, autoFormatting, false, false);
		}

		public ActionResult<object> SetExpression(int row, int column, int row2, int column2, Expression expression, bool autoFormatting = false, bool notify = true)
		{
			return SetExpressionInternal(row, column, row2, column2, ref expression, autoFormatting, notify, false);
		}
	}
}
