using System;
using System.Drawing;

namespace Infragistics.Documents.Excel 
{
	public partial class Worksheet
	{
		#region Methods
		
		#region Public

		#region ShiftCells

		/// <summary>
		/// Implementation of <see cref="Worksheet.ShiftCells(int,int,short,short,int,CellShiftType,CellShiftInitializeFormatType)"/>.
		/// </summary>
		/// <param name="shiftOperation">The operation being performed.</param>
		/// <param name="initializeFormatType">Indicates how new cells, if any, are initialized.</param>
		/// <param name="operationOverride">Optional <see cref="ICellShiftOperationOverride"/> which may override some of the functionality that occurs during the shift operation.</param>
		/// <param name="isInsertingOrDeletingCells">'True' if a cell is being deleted or inserted and not just moved.</param>
		/// <param name="resetCellFormatOptions">Additional flags that may be used to configure how the XF is set when cell data goes from empty to not-empty or vice versa.</param>
		/// <returns>A result of the shift operation.</returns>
		internal WorksheetCellShiftResult ShiftCells(CellShiftOperation shiftOperation, CellShiftInitializeFormatType initializeFormatType, ICellShiftOperationOverride operationOverride = null, bool isInsertingOrDeletingCells = false, CellFormatValueChangedOptions resetCellFormatOptions = CellFormatValueChangedOptions.DefaultBehavior)
		{
			System.Collections.Generic.List<ArrayFormula> arrayFormulasToShift = new System.Collections.Generic.List<ArrayFormula>();
			System.Collections.Generic.Dictionary<ArrayFormula, ShiftingArrayFormulaInfo> arrayFormulaInfoByShiftings = new System.Collections.Generic.Dictionary<ArrayFormula, ShiftingArrayFormulaInfo>();
			System.Collections.Generic.List<WorksheetTable> tablesToShift = new System.Collections.Generic.List<WorksheetTable>();
			System.Collections.Generic.List<WorksheetMergedCellsRegion> mergedRegionsToShift = new System.Collections.Generic.List<WorksheetMergedCellsRegion>();

			// On failure nothing has been changed yet, and no cell shift history entry is added.
			CellShiftResult result = this.VerifyCellShift(shiftOperation, arrayFormulasToShift, tablesToShift, mergedRegionsToShift, operationOverride);

			if (result != CellShiftResult.Success)
				return new WorksheetCellShiftResult(result, null);

			WorksheetCellShiftResult cellShiftResult = default(WorksheetCellShiftResult);

			// The previous flag values are kept here so the finally block can restore them even if
			// the shift throws.
			bool oldPreventImplicitSetCellValueChanges = this.PreventImplicitSetCellValueChanges;

			bool isUndo = operationOverride != null && operationOverride.IsUndoOperation;

			bool oldDisableRowResizeNotifications = this.DisableRowResizeNotifications;
			bool oldDisableColumnResizeNotifications = this.DisableColumnResizeNotifications;

			try
			{
				// Turn this on so that we don't ask the Table to verify if the range is appropriate as we call 
				// SetCellValue over a range.
				this.PreventImplicitSetCellValueChanges = true;

				if (operationOverride != null)
					operationOverride.OnBeforeShift(shiftOperation);

				// Suppress resizing until the shift is complete. This runs as an undoable action.
				//
				this.Workbook.PerformActionWithUndo(delegate()
				{
					this.SetDisableRowResizeNotifications(true, !isUndo);
					this.SetDisableColumnResizeNotifications(true, !isUndo);

					if (isUndo != true)
					{
						this.SetResizeInfo(new WorksheetResizeInfo(), true);
					}
				});
				

				System.Nullable<WorksheetRegionAddress> deletedRegionAddress = shiftOperation.DeletedRegionAddress;
				bool isShiftingRows = false;

				if (operationOverride != null && operationOverride.ShiftsRows)
					isShiftingRows = operationOverride.IsRemoveOperation;

				// Undo unit creation stays off for most of the shift. Steps that need their own
				// undo record turn it on briefly and then off again.
				this.Workbook.PreventUndoUnitCreation = true;

				System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<object, WorksheetRegionAddress>> tempCachedRegions = null;

				// cache all shared formula regions so they can be updated after the shift
				//
				if (null == operationOverride || !operationOverride.IsUndoOperation)
				{
					// The pairs are copied out because the dictionary is changed later during the
					// shift. The copy is compared against the updated dictionary at the end.
					if (this._sharedFormulaRegionsBySharedGroupKey.Count > 0)
					{
						tempCachedRegions = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<object, WorksheetRegionAddress>>(this._sharedFormulaRegionsBySharedGroupKey.Count);
						foreach (System.Collections.Generic.KeyValuePair<object, WorksheetRegionAddress> kvp in this._sharedFormulaRegionsBySharedGroupKey)
							tempCachedRegions.Add(kvp);
					}
				}

				
				// Cache the location of the shapes before we actually shift them since the shape could have anchors to other shapes.
				//
				System.Collections.Generic.Dictionary<WorksheetShape, System.Drawing.Rectangle> preShiftShapeBounds = new System.Collections.Generic.Dictionary<WorksheetShape, System.Drawing.Rectangle>();
				if (isUndo != true)
				{
					System.Action<WorksheetShape> shapeProcessor = 
						(s) => preShiftShapeBounds[s] = s.GetBoundsInTwips();

					// cache all the shapes that are going to move
					for (int i = 0; i < this.Shapes.Count; i++)
					{
						WorksheetShape shape = this.Shapes[i];

						// Add throws if a top-level shape is already in the dictionary. Child
						// shapes and comments use the indexer, which overwrites.
						preShiftShapeBounds.Add(shape, shape.GetBoundsInTwips());

						// process any child shapes as well
						if (shape.ShapesInternal != null)
							shape.ShapesInternal.EnumerateShapes(shapeProcessor);
					}

					// cache the comment shapes as well
					foreach (WorksheetCellComment shape in this.CellOwnedComments.Values)
					{
						preShiftShapeBounds[shape] = shape.GetBoundsInTwips();
						// The comment position is snapshotted in both the normal and the undo
						// paths.
						shape.SnapshotPosition();
					}
				}
				else
				{
					// undo case
					foreach (WorksheetCellComment shape in this.CellOwnedComments.Values)
						shape.SnapshotPosition();
				}

				if (this.HasDataTables)
				{
					WorksheetDataTableCollection dataTables = this.DataTables;

					for (int i = 0; i < dataTables.Count; i++)
					{
						WorksheetDataTable dataTable = dataTables[i];

						// A true result means the data table was removed from the collection, so
						// the index is stepped back to look at the item that moved into this slot.
						if (dataTable.OnCellsShifting(shiftOperation, deletedRegionAddress))
							i--;
					}
				}

				// Process array formulas first.
				//
				int arrayFormulaCount = arrayFormulasToShift.Count;
				for (int i = 0; i < arrayFormulaCount; i++)
				{
					ArrayFormula formula = arrayFormulasToShift[i];
					ShiftingArrayFormulaInfo shifting;
					// A true result takes the formula out of the list of formulas shifted after
					// the cells move; the index and count are stepped back so the next formula is
					// not skipped.
					if (formula.OnBeforeShift(shiftOperation, deletedRegionAddress, out shifting))
					{
						arrayFormulasToShift.RemoveAt(i);
						i--;
						arrayFormulaCount--;
					}

					// Cache the result of the call since it is needed after the shift.
					//
					arrayFormulaInfoByShiftings[formula] = shifting;

					
				}

				// Tables, shapes and validation references are only pre-shifted when cells are
				// being deleted.
				if (deletedRegionAddress != null)
				{
					// pre-shift the regions in all tables first - these regions must be processed before the new cells
					// are initialized because of the way the shift is performed
					
					int count = tablesToShift.Count;

					for (int i = 0; i < count; i++)
					{
						WorksheetTable table = tablesToShift[i];

						if (table.OnBeforeShift(shiftOperation, (WorksheetRegionAddress)deletedRegionAddress))
						{
							tablesToShift.RemoveAt(i);
							i--;
							count--;
						}
					}

					if (null == operationOverride || !operationOverride.IsUndoOperation)
					{
						for (int i = 0; i < this.Shapes.Count; i++)
						{
							WorksheetShape shape = this.Shapes[i];

							// A true result means the shape was removed from Shapes, so the index
							// is stepped back to keep the next shape from being skipped.
							if (shape.OnBeforeShift(shiftOperation, (WorksheetRegionAddress)deletedRegionAddress))
								i--;
						}
					}

					if (this.HasDataValidationRules)
					{
						System.Collections.Generic.List<DataValidationRule> removedRules = null;

						foreach (System.Collections.Generic.KeyValuePair<DataValidationRule, WorksheetReferenceCollection> kvp in this.DataValidationRules)
						{
							if (kvp.Value.OnBeforeShift(shiftOperation, (WorksheetRegionAddress)deletedRegionAddress))
							{
								if (removedRules == null)
									removedRules = new System.Collections.Generic.List<DataValidationRule>();

								removedRules.Add(kvp.Key);
							}
						}

						if (removedRules != null)
						{
							// as we are removing a rule, let this be an explicit remove
							this.Workbook.PreventUndoUnitCreation = false;

							for (int i = 0; i < removedRules.Count; i++)
								this.DataValidationRules.Remove(removedRules[i]);

							this.Workbook.PreventUndoUnitCreation = true;
						}
					}
				}

				// Convert shared formulas affected by the shift to non-shared formulas.
				//
				if (null != this.Workbook)
				{
					System.Collections.Generic.List<Formula> removedFormulas = null;

					foreach (Worksheet ws in this.Workbook.Worksheets)
					{
						foreach (System.Collections.Generic.KeyValuePair<object, WorksheetRegionAddress> kvp in ws._sharedFormulaRegionsBySharedGroupKey)
						{
							WorksheetRegionAddress cachedRegion = kvp.Value;

							// Are any cells in this region the share group formula?
							foreach (WorksheetRow row in ws.Rows.GetItemsInRange(cachedRegion.FirstRowIndex, cachedRegion.LastRowIndex))
							{
								for (int columnIndex = cachedRegion.FirstColumnIndex; columnIndex <= cachedRegion.LastColumnIndex; columnIndex++)
								{
									Formula cellFormula = row.GetCellFormula((short)columnIndex);

									if (null != cellFormula && cellFormula.IsSharedFormula && cellFormula.SharedGroupKey == kvp.Key)
									{
										// Skip formulas that are not split off from their group by the shift
										// and that don't reference the shifted region.
										//
										if (!shiftOperation.RegionAddressBeforeShift.Contains(row.Index, (short)columnIndex) ||
											shiftOperation.RegionAddressBeforeShift.Contains(cachedRegion))
										{
											if (!cellFormula.IsReferencingAnythingInRegion(this.Workbook, this, shiftOperation.RegionAddressBeforeShift))
												continue;
										}

										if (null == removedFormulas)
											removedFormulas = new System.Collections.Generic.List<Formula>();

										removedFormulas.Add(cellFormula);
									}

								}
							}
						}

						if (null != removedFormulas)
						{
							foreach (Formula removedFormula in removedFormulas)
							{
								// Removal from the group is done before conversion, for every
								// collected formula of this worksheet.
								ws.OnSharedFormulaRemoved(removedFormula, false);
								removedFormula.ConvertToNonShared(this.Workbook);
							}
							
							// The list is reused for the next worksheet, so it is emptied after
							// each one.
							removedFormulas.Clear();
						}
					}
				}

				// clear the cells in the deleted region
				if (null != deletedRegionAddress && false == isShiftingRows)
				{
					// Allow undo unit creation for redo. Don't create undo otherwise.
					//
					this.Workbook.PreventUndoUnitCreation = operationOverride != null && operationOverride.IsUndoOperation;
					
					// Row shifts skip this clear, because isShiftingRows is true only for a
					// removing row shift.
					this.ClearCells((WorksheetRegionAddress)deletedRegionAddress,
						isInsertingOrDeletingCells,
						shiftOperation.IsVertical,
						operationOverride != null && operationOverride.ShiftsRows,
						null,
						operationOverride != null && operationOverride.ShiftsColumns && false == operationOverride.ShiftsRows,
						null,
						resetCellFormatOptions);

					// and switch this flag back on
					this.Workbook.PreventUndoUnitCreation = true;
				}

				if (_hyperlinks != null)
					_hyperlinks.PerformShift(shiftOperation, operationOverride);

				// The cell data is moved only after the deleted area has been cleared and the
				// dependent items pre-shifted.
				shiftOperation.ProcessCellShift(operationOverride);

				// Sort the merged regions so that the outermost regions are shifted before the inner regions.
				if (mergedRegionsToShift.Count > 1)
					mergedRegionsToShift.Sort(new RegionShiftComparer<WorksheetMergedCellsRegion>(shiftOperation));

				this.MergedCellsRegions.OnShiftRegion(shiftOperation, operationOverride, mergedRegionsToShift);

				// Notify the cached regions of the shift operation.
				//
				this.IterateCachedRegions(
					new ShiftRegionHelper(shiftOperation).RegionCallback);

				if (shiftOperation.IsVertical)
				{
					// shift the horizontal page breaks
					//
					this.PrintOptions.HorizontalPageBreaks.ShiftPageBreaksVertically(shiftOperation);

					// handle the custom views as well
					//
					if (null != this.Workbook)
					{
						foreach (CustomView customView in this.Workbook.CustomViews)
						{
							PrintOptions customViewPrintOptions = customView.GetPrintOptions(this, false);

							if (customViewPrintOptions != null)
								customViewPrintOptions.HorizontalPageBreaks.ShiftPageBreaksVertically(shiftOperation);
						} 
					}
				}

				// Move the shapes after the validation references and the region caches are notified.
				if (isUndo != true)
				{
					// Shapes are walked from the last one back, so removing the current shape
					// during its shift does not disturb the indexes still to be visited.
					for (int i = this.Shapes.Count - 1; i >= 0; i--)
					{
						WorksheetShape shape = this.Shapes[i];

						ShiftAddressResult shiftResult = shape.ShiftShape(shiftOperation, operationOverride, preShiftShapeBounds);
					}

					foreach (WorksheetCellComment shape in this.CellOwnedComments.Values)
					{
						ShiftAddressResult shiftResult = shape.ShiftShape(shiftOperation, operationOverride, preShiftShapeBounds);
					}
				}

				if (this.HasDataValidationRules)
				{
					foreach (System.Collections.Generic.KeyValuePair<DataValidationRule, WorksheetReferenceCollection> kvp in this.DataValidationRules)
					{
						bool removed;
						kvp.Value.OnCellsShifted(shiftOperation, out removed);
					}
				}

				// Initialize the new cells after the merged regions have been adjusted.
				//
				System.Nullable<WorksheetRegionAddress> insertedRegionAddress = shiftOperation.InsertedRegionAddress;

				// New cells are initialized only after merged regions, validation and shapes have
				// been adjusted.
				if (null != insertedRegionAddress && false == isShiftingRows)
				{
					{
						WorksheetRegionAddress addressBeforeShift = (WorksheetRegionAddress)insertedRegionAddress;
						WorksheetRegionAddress addressAfterShift = shiftOperation.RegionAddressAfterShift;

						// Both indexes stay null for UseDefaultFormat, and ClearCells then gets no
						// range to copy formats from.
						System.Nullable<int> secondRangeFirstIndex = null;
						System.Nullable<int> secondRangeLastIndex = null;

						switch (initializeFormatType)
						{
							case CellShiftInitializeFormatType.UseDefaultFormat:
								secondRangeFirstIndex = null;
								secondRangeLastIndex = null;
								break;
							case CellShiftInitializeFormatType.FromShiftedCellsAdjacentToInsertRegion:
								if (shiftOperation.IsVertical)
								{
									// Rows moved down, so the first shifted row now sits just past
									// the inserted block. Otherwise the last shifted row is the
									// neighbour. For example, inserting rows 5-7 moves rows 5+ to
									// 8+, so formats come from row 8.
									if (addressBeforeShift.FirstRowIndex < addressAfterShift.FirstRowIndex)
									{
										secondRangeFirstIndex = addressAfterShift.FirstRowIndex;
									}
									else
									{
										secondRangeFirstIndex = addressAfterShift.LastRowIndex;
									}
								}
								else
								{
									if (addressBeforeShift.FirstColumnIndex < addressAfterShift.FirstColumnIndex)
									{
										secondRangeFirstIndex = addressAfterShift.FirstColumnIndex;
									}
									else
									{
										secondRangeFirstIndex = addressAfterShift.LastColumnIndex;
									}	
								}

								break;
							case CellShiftInitializeFormatType.FromStationaryCellsAdjacentToInsertRegion:
								if (shiftOperation.IsVertical)
								{
									// if the rows below moved down, use the row above
									if (addressBeforeShift.FirstRowIndex < addressAfterShift.FirstRowIndex)
									{
										// At row 0 there is no row above, so a null index leaves
										// the new cells with the default format.
										if (0 < addressBeforeShift.FirstRowIndex)
										{
											secondRangeFirstIndex = addressBeforeShift.FirstRowIndex - 1;
											secondRangeLastIndex = addressAfterShift.FirstRowIndex;
										}
										else
										{
											secondRangeFirstIndex = null;
										}
									}
									else
									{
										// The block ends on the last row, so there is no row below
										// to copy from and the default format is used.
										if (addressBeforeShift.LastRowIndex < this.Rows.MaxCount - 1)
										{
											secondRangeFirstIndex = addressBeforeShift.LastRowIndex + 1;
										}
										else
										{
											secondRangeFirstIndex = null;
										}	
									}

								}
								else
								{
									if (addressBeforeShift.FirstColumnIndex < addressAfterShift.FirstColumnIndex)
									{
										// Column 0 has no column to its left, so the default
										// format is used.
										if (0 < addressBeforeShift.FirstColumnIndex)
										{
											secondRangeFirstIndex = addressBeforeShift.FirstColumnIndex - 1;
											secondRangeLastIndex = addressAfterShift.FirstColumnIndex;
										}
										else
										{
											secondRangeFirstIndex = null;
										}
									}
									else
									{
										// The block ends on the last column, so the default format
										// is used.
										if (addressBeforeShift.LastColumnIndex < this.Columns.MaxCount - 1)
										{
											secondRangeFirstIndex = addressBeforeShift.LastColumnIndex + 1;
										}
										else
										{
											secondRangeFirstIndex = null;
										}

									}
								}

								break;
						}

						ClearCells((WorksheetRegionAddress)insertedRegionAddress,
							isInsertingOrDeletingCells,
							shiftOperation.IsVertical,
							operationOverride != null && operationOverride.ShiftsRows,
							secondRangeFirstIndex,
							operationOverride != null && operationOverride.ShiftsColumns && false == operationOverride.ShiftsRows,
							secondRangeLastIndex,
							CellFormatValueChangedOptions.DefaultBehavior );
					}
				}

				foreach (WorksheetTable table in tablesToShift)
				{
					// The third argument is false only for an undo operation that shifts columns.
					ShiftAddressResult shiftResult = table.ShiftTable(shiftOperation, operationOverride, operationOverride == null || operationOverride.ShiftsColumns == false || operationOverride.IsUndoOperation == false);
				}

				// Process array formulas last so the regions are set up.
				//
				int count2 = arrayFormulasToShift.Count;

				for (int i = 0; i < count2; i++)
				{
					ArrayFormula formula = arrayFormulasToShift[i];
					formula.OnAfterShift(shiftOperation, operationOverride, arrayFormulaInfoByShiftings[formula]);
				}

				cellShiftResult = new WorksheetCellShiftResult(CellShiftResult.Success, tablesToShift);

				if (null != this.Workbook)
				{
					System.Collections.Generic.HashSet<object> shiftedSharedFormulaKeys = new System.Collections.Generic.HashSet<object>();

					// Filter, sort, conditional format, sparkline and formula updates are recorded
					// as undo units.
					this.Workbook.PreventUndoUnitCreation = false;
					
					this._filterSettings.ShiftRegion(shiftOperation, operationOverride);

					this._sortSettings.ShiftRegion(shiftOperation, operationOverride);

					if (this._conditionalFormats != null)
						this._conditionalFormats.OnShiftRegion(shiftOperation, operationOverride);

					// Sparklines and shapes on every sheet are shifted only for non-undo
					// operations.
					if (operationOverride == null || !operationOverride.IsUndoOperation)
					{
						foreach (Sheet ws in this.Workbook.Sheets)
						{
							Worksheet sheet = ws as Worksheet;
							if (sheet != null)
								sheet._sparklineGroups.OnShiftRegion(shiftOperation, operationOverride);

							// Notify the sheets of shifts to their shapes
							if (ws.ShapesInternal != null)
								ws.ShapesInternal.OnShiftRegion(shiftOperation, operationOverride);
						}
					}

					// Shift the references of the formulas, processing each shared formula group only once.
					//
					this.Workbook.IterateFormulas(
						delegate(Sheet ws, Formula f) {

						// HashSet.Add returns false for a key already seen, so each shared formula
						// group is shifted once, through the first formula met for that key.
						if (f.IsSharedFormula && false == shiftedSharedFormulaKeys.Add(f.SharedGroupKey))
							return;

							f.OnCellsShifted(ws, shiftOperation, ReferenceShiftType.MaintainReference);
					}, 
						false);

					this.Workbook.PreventUndoUnitCreation = true;
				}

				if (this.HasDataTables)
				{
					// Shifting the cells containing data table formulas will update the data table
					// information correctly to point to the new range.
					//
					foreach (WorksheetDataTable dataTable in this.DataTables)
						dataTable.OnCellsShifted(shiftOperation);
				}

				// Update the cached shared formula regions.
				//
				if (tempCachedRegions != null )
				{
					System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<object, WorksheetRegionAddress>> removedSharedFormulaRegions = null;
					System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<object, WorksheetRegionAddress>> modifiedSharedFormulaRegions = null;

					foreach (System.Collections.Generic.KeyValuePair<object, WorksheetRegionAddress> kvp in tempCachedRegions)
					{
						WorksheetRegionAddress address;

						// A missing key means the group was removed after it was cached, so its
						// entry is recorded as removed.
						if (this._sharedFormulaRegionsBySharedGroupKey.TryGetValue(kvp.Key, out address))
						{
							// The address is passed by reference and holds the shifted region
							// afterwards; the false argument is passed through unchanged.
							ShiftAddressResult shiftResult = shiftOperation.ShiftRegionAddress(ref address, false);

							// update the region if it shifted
							if (shiftResult.DidShift)
							{
								// if it is deleted, we need to clear it too
								if (shiftResult.IsDeleted)
								{
									if (removedSharedFormulaRegions == null)
										removedSharedFormulaRegions = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<object, WorksheetRegionAddress>>();

									removedSharedFormulaRegions.Add(kvp);
								}
								else
								{
									if (modifiedSharedFormulaRegions == null)
										modifiedSharedFormulaRegions = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<object, WorksheetRegionAddress>>();

									modifiedSharedFormulaRegions.Add(kvp);
									_sharedFormulaRegionsBySharedGroupKey[kvp.Key] = address;
								}
							}
						}
						else
						{
							if (removedSharedFormulaRegions == null)
								removedSharedFormulaRegions = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<object, WorksheetRegionAddress>>();

							// the key has been removed since caching it
							removedSharedFormulaRegions.Add(kvp);
						}
					}

					if (removedSharedFormulaRegions != null)
					{
						foreach (System.Collections.Generic.KeyValuePair<object, WorksheetRegionAddress> kvp in removedSharedFormulaRegions)
							this._sharedFormulaRegionsBySharedGroupKey.Remove(kvp.Key);
					}

					if (removedSharedFormulaRegions != null || modifiedSharedFormulaRegions != null)
					{
						// The previous setting is restored, not forced, after the explicit change
						// is recorded.
						bool oldPrevent = this.Workbook.PreventUndoUnitCreation;
						this.Workbook.PreventUndoUnitCreation = false;

						// This needs to be an explicit change so it gets recorded.
						ChangeInfo<SharedFormulasShiftChangeContext, object> changeInfo = (ChangeInfo<SharedFormulasShiftChangeContext, object>)_ChangeInfos[SharedFormulasShiftID];
						SharedFormulasShiftChangeContext changeContext = new SharedFormulasShiftChangeContext(this, removedSharedFormulaRegions, modifiedSharedFormulaRegions, null);
						changeInfo.OnChange(changeContext, null, null);

						this.Workbook.PreventUndoUnitCreation = oldPrevent;
					}
				}
			}
			finally
			{
				// This runs even if the shift throws, so the resize suppression started at the
				// beginning is always undone.
				this.Workbook.PerformActionWithUndo(delegate()
				{
					// If this isn't an undo operation, then clear out the resize info.
					//
					if (isUndo != true)
					{
						this.SetResizeInfo(null, true);
					}

					this.SetDisableRowResizeNotifications(oldDisableRowResizeNotifications, !isUndo);
					this.SetDisableColumnResizeNotifications(oldDisableColumnResizeNotifications, !isUndo);
				});

				this.PreventImplicitSetCellValueChanges = oldPreventImplicitSetCellValueChanges;

				this.Workbook.PreventUndoUnitCreation = false;
			}

			// Only a completed shift is recorded. VerifyCellAddress replays this history to update
			// cached cell addresses.
			this.CellShiftHistory.Add(shiftOperation);

			// On exit this leaves undo unit creation enabled, whatever its value was on entry.
			this.Workbook.PreventUndoUnitCreation = false;

			return cellShiftResult;
		}

		/// <summary>
		/// Deletes and shifts the specified cells in the worksheet by updating the values of the remaining cells in this range.
		/// </summary>
		/// <param name="firstRowIndex">Indicates the 0 based row index marking the beginning of the range to delete.</param>
		/// <param name="lastRowIndex">Indicates the 0 based row index marking the end of the range to delete.</param>
		/// <param name="firstColumnIndex">Indicates the 0 based column index marking the beginning of the range to delete.</param>
		/// <param name="lastColumnIndex">Indicates the 0 based column index marking the end of the range to delete.</param>
		/// <param name="shiftAmount">Indicates the amount of cells to shift.</param>
		/// <param name="initializeFormatType">Indicates how new cells are initialized.</param>
		/// <returns>WorksheetCellShiftResult</returns>
		internal WorksheetCellShiftResult ShiftCellsVertically(int firstRowIndex, int lastRowIndex, short firstColumnIndex, short lastColumnIndex, int shiftAmount, CellShiftInitializeFormatType initializeFormatType)
		{
			
			CellShiftOperation shiftOperation = new CellShiftOperation(this, CellShiftType.VerticalShift, firstRowIndex, lastRowIndex, firstColumnIndex, lastColumnIndex, shiftAmount);
			
			// The begin and end calls bracket the shift; the final cleanup runs after the end
			// call.
			this.OnOperationWithShiftBegin(true);

			WorksheetCellShiftResult cellShiftResult = this.ShiftCells(shiftOperation, initializeFormatType, null, false, CellFormatValueChangedOptions.DefaultBehavior);

			this.OnOperationWithShiftEnd();

			this.ProcessShiftOperationFinalCleanup();

			return cellShiftResult;
		}

		#endregion  // ShiftCells

		#region SplitColumnBlock

		/// <summary>
		/// Used to split a Column block.
		/// </summary>
		/// <param name="firstColumnIndex">The zero-based index of the first Column of the range.</param>
		/// <param name="lastColumnIndex">The zero-based index of the last Column of the range.</param>
		/// <returns>The block that encompassed the supplied columns.</returns>
		internal WorksheetColumnBlock SplitColumnBlock(short firstColumnIndex, short lastColumnIndex)
		{
			// Both indexes are assumed to lie in the same block. For example, splitting 3-5 out of
			// block 0-10 leaves 0-2, 3-5 and 6-10.
			int index = this.GetColumnBlockIndex(firstColumnIndex);

			WorksheetColumnBlock block = this.columnBlocks[index];
			short blockLastColumnIndex = block.LastColumnIndex;

			// The new blocks are built with the old block passed in, so the pieces start from the
			// same settings.
			if (block.FirstColumnIndex != firstColumnIndex)
			{
				// start new block
				block.LastColumnIndex = (short)(firstColumnIndex - 1);

				WorksheetColumnBlock newBlock = new WorksheetColumnBlock(firstColumnIndex, blockLastColumnIndex, block);
				
				index++;

				this.columnBlocks.Insert(index, newBlock);

				block = newBlock;
			}

			// The returned block covers exactly firstColumnIndex to lastColumnIndex.
			if (block.LastColumnIndex != lastColumnIndex)
			{
				block.LastColumnIndex = lastColumnIndex;

				WorksheetColumnBlock newBlock = new WorksheetColumnBlock((short)(lastColumnIndex + 1), blockLastColumnIndex, block);

				this.columnBlocks.Insert(index + 1, newBlock);
			}

			return block;
		}

		#endregion //SplitColumnBlock

		#region TryGetDateTimeFromCell

		/// <summary>
		/// Parses the value of the cell at the rowIndex and columnIndex as a DateTime.
		/// </summary>
		/// <param name="row">The row owner of the cell</param>
		/// <param name="columnIndex">The columnIndex of the cell</param>
		/// <param name="value">An out param that will be populated with a DateTime.</param>
		/// <param name="requireDateNumberFormat">A value that determines whether the number format must be a date format to return a DateTime value.</param>
		internal bool TryGetDateTimeFromCell(WorksheetRow row, short columnIndex, out DateTime value, bool requireDateNumberFormat = true)
		{
			// On a false return, value is DateTime.MinValue.
			value = DateTime.MinValue;

			var wb = this.Workbook;

			double serialDate;
			// Empty rows and non-numeric values give false.
			if (row == null || !Utilities.TryGetNumericValue(wb, row.GetCellValueInternal(columnIndex), out serialDate))
				return false;

			DateTime? date = Infragistics.Documents.Excel.CalcEngine.ExcelCalcValue.ExcelDateToDateTime(wb, serialDate);

			if (!date.HasValue)
				return false;

			if (requireDateNumberFormat)
			{
				WorksheetCellFormatData cellFormat = this.GetCellFormatElementReadOnly(row, columnIndex);

				Infragistics.Documents.Excel.CalcEngine.ValueFormatter valueFormatter;

				// Without a workbook the formatter is built from the resolved format string and
				// the worksheet culture.
				if (wb == null)
					valueFormatter = new Infragistics.Documents.Excel.CalcEngine.ValueFormatter(null, cellFormat.FormatStringResolved, this.Culture);
				else
					valueFormatter = wb.Formats.GetValueFormatter(cellFormat.FormatStringIndexResolved);

				// The number format section chosen for this value must be a date section. A
				// general or numeric format gives false even for a valid serial date.
				if (!valueFormatter.IsValid || valueFormatter.GetSectionType(serialDate) != Infragistics.Documents.Excel.CalcEngine.ValueFormatter.SectionType.Date)
					return false;
			}

			value = date.Value;

			return true;
		}

		#endregion //TryGetDateTimeFromCell

		#region TryMergeBlocks

		/// <summary>
		/// Used to see if a block can be merged into an adjacent block
		/// </summary>
		/// <param name="columnIndex">Used to determine the block to check</param>
		/// <returns>The block that totally encompassed the supplied columns.</returns>
		internal WorksheetColumnBlock TryMergeColumnBlock(short columnIndex)
		{
			int index = this.GetColumnBlockIndex(columnIndex);

			WorksheetColumnBlock block = this.columnBlocks[index];
			int defaultColumnWidth = this.DefaultColumnWidth;
			int lastColumnIndex;

			// merge with the previous block if possible   
			if (block.FirstColumnIndex != 0)
			{
				WorksheetColumnBlock previousBlock = this.GetColumnBlock((short)(block.FirstColumnIndex - 1));

				if (block.HasSameValues(previousBlock, (int)defaultColumnWidth))
				{
					this.ColumnBlocks.RemoveAt(index);
					// The removed block's cell format goes back to the shared cache.
					GenericCacheElementEx.ReleaseEx<WorksheetCellFormatData>(block.CellFormat);
					previousBlock.LastColumnIndex = block.LastColumnIndex;
					// After a merge with the previous block, the merged block is the one checked
					// against the next block.
					block = previousBlock;
				}
			}

			// merge with the next block if possible
			lastColumnIndex = this.Columns.MaxCount - 1;
			// The last block on the sheet has no next block.
			if (block.LastColumnIndex != lastColumnIndex)
			{
				// The index is looked up again because a merge with the previous block may have
				// moved positions in the list.
				int nextBlockIndex = this.GetColumnBlockIndex((short)(block.LastColumnIndex + 1));
				WorksheetColumnBlock nextBlock = this.columnBlocks[nextBlockIndex];

				if (block.HasSameValues(nextBlock, (int)defaultColumnWidth))
				{
					this.ColumnBlocks.RemoveAt(nextBlockIndex);
					GenericCacheElementEx.ReleaseEx<WorksheetCellFormatData>(nextBlock.CellFormat);
					block.LastColumnIndex = nextBlock.LastColumnIndex;
				}
			}

			return block;
		}

		#endregion //TryMergeColumnBlock

		#region ValidateCellValue

		/// <summary>
		/// Used to ensure that a cell has a valid value. 
		/// </summary>
		/// <param name="rowIndex">The zero-based row index of the member being validated.</param>
		/// <param name="columnIndex">The zero-based column index of the member being validated.</param>
		/// <returns>If the value is valid, null will be returned. Otherwise, the <see cref="DataValidationRule"/> that was violated will be returned.</returns>
		internal DataValidationRule ValidateCellValue(int rowIndex, int columnIndex)
		{
			if (this.HasDataValidationRules)
			{
				// Only the rule covering this single cell is checked. With no rule, the value
				// counts as valid.
				DataValidationRule rule = this.DataValidationRules.FindRule(new WorksheetRegionAddress(rowIndex, rowIndex, (short)columnIndex, (short)columnIndex));

				if (rule != null && false == rule.Validate(new WorksheetCellAddress(rowIndex, (short)columnIndex)))
					return rule;
			}

			return null;
		}

		#endregion //ValidateCellValue

		#region VerifyCellAddress

		internal bool VerifyCellAddress(ref WorksheetRow row, ref short columnIndex, ref int cellShiftHistoryVersion)
		{
			// Nothing has been shifted since the caller's version, so the address stands.
			if (this.CellShiftHistoryVersion == cellShiftHistoryVersion)
				return true;

			int newVersion = this.CellShiftHistoryVersion;

			int rowIndex = row.Index;

			bool cellAddressShifted = false;

			// The version is an index into CellShiftHistory. Every shift recorded since the
			// caller's version is replayed in order.
			for (int i = cellShiftHistoryVersion; i < newVersion; i++)
			{
				CellShiftOperation shiftOperation = this.CellShiftHistory[i];

				// If the row instances were being shifted, the cell address is not affected by the shift.
				//
				if (!shiftOperation.RowInstancesShift)
				{
					ShiftAddressResult result = shiftOperation.ShiftCellAddress(ref rowIndex, ref columnIndex);

					cellAddressShifted |= result.DidShift;

					// The cell was deleted by a shift. The caller's row, column and version are
					// left at their last values.
					if (result.IsDeleted)
						return false;
				}
			}

			// if the data was shifted, we need to update the row
			if (cellAddressShifted && (rowIndex != row.Index))
				row = this.Rows[rowIndex];

			cellShiftHistoryVersion = newVersion;

			return true;
		} 

		#endregion  // VerifyCellAddress

		#endregion

		#region Internal

		#region VerifyCellShift

		internal CellShiftResult VerifyCellShift(int firstRowIndex, int lastRowIndex, short firstColumnIndex, short lastColumnIndex, int shiftAmount, CellShiftType shiftType)
		{
			CellShiftOperation shiftOperation = new CellShiftOperation(this, shiftType, firstRowIndex,
				lastRowIndex, firstColumnIndex, lastColumnIndex, shiftAmount);

			return VerifyCellShift(shiftOperation, null, null, null, null);
		}

		private CellShiftResult VerifyCellShift(CellShiftOperation shiftOperation, System.Collections.Generic.List<ArrayFormula> arrayFormulasToShift, System.Collections.Generic.List<WorksheetTable> tablesToShift, System.Collections.Generic.List<WorksheetMergedCellsRegion> mergedRegionsToShift, ICellShiftOperationOverride operationOverride)
		{
			WorksheetRegionAddress addressBeforeShift = shiftOperation.RegionAddressBeforeShift;
			WorksheetRegionAddress addressAfterShift = shiftOperation.RegionAddressAfterShift;

			// Shifting to the end of the worksheet should result in data loss error.
			if (addressAfterShift != addressBeforeShift)
			{
				bool wouldExtendBeyondEdge;

				if (shiftOperation.IsVertical)
				{
					int lastValidIndex = this.Rows.MaxCount - 1;

					// The shift is toward higher indexes and the moved block would reach the last
					// valid row. Only then can data be pushed off the sheet.
					wouldExtendBeyondEdge = addressBeforeShift.LastRowIndex < addressAfterShift.LastRowIndex && lastValidIndex <= addressAfterShift.LastRowIndex;
				}
				else
				{
					int lastValidIndex = this.Columns.MaxCount - 1;

					wouldExtendBeyondEdge = addressBeforeShift.LastColumnIndex < addressAfterShift.LastColumnIndex && lastValidIndex <= addressAfterShift.LastColumnIndex;
				}

				if (wouldExtendBeyondEdge)
				{
					System.Nullable<WorksheetRegionAddress> deletedRegionAddress = shiftOperation.DeletedRegionAddress;

					if (null != deletedRegionAddress)
					{
						WorksheetRegionAddress da = (WorksheetRegionAddress)deletedRegionAddress;
						// Trivial cells in the deleted area may be dropped. Any non-trivial cell
						// makes the shift fail.
						if (AreCellsNonTrivial(da.FirstRowIndex, da.LastRowIndex, da.FirstColumnIndex, da.LastColumnIndex, true))
							return CellShiftResult.ErrorLossOfData;
					}
					else if (addressAfterShift.FirstRowIndex < 0 || addressAfterShift.FirstColumnIndex < 0)
						return CellShiftResult.ErrorLossOfData;
				}
			}

			if (_filterSettings.Region != null)
			{
				bool verify = true;

				switch (shiftOperation.ShiftType)
				{
					case CellShiftType.HorizontalShift:
						// A horizontal shift that spans every row moves the whole filter area
						// intact, so only a partial span needs checking.
						verify = addressBeforeShift.FirstRowIndex > 0 || addressBeforeShift.LastRowIndex < this.Rows.MaxCount - 1;
						break;
					case CellShiftType.VerticalShift:
						// A vertical shift that spans every column moves the whole filter area
						// intact.
						verify = addressBeforeShift.FirstColumnIndex > 0 || addressBeforeShift.LastColumnIndex < this.Columns.MaxCount - 1;
						break;
				}

				if (verify && false == shiftOperation.VerifyShiftForNonSplittableItem<Excel.Filtering.WorksheetFilterSettings>(operationOverride, null, _filterSettings, _filterSettings.Region.Address))
					return CellShiftResult.ErrorSplitFilterArea;
			}

			//  verify that shifting will not split any nonresizing tables - resizing tables can be modified to accomodate the shift
			//
			foreach (WorksheetTable table in this.Tables)
			{
				// Resizing tables are skipped here because they can be adjusted to fit the shift.
				if (table.IsResizing == false && false == shiftOperation.VerifyShiftForNonSplittableItem<WorksheetTable>(operationOverride, tablesToShift, table, table.WholeTableAddress))
					return CellShiftResult.ErrorSplitTable;
			}

			// verify that shifting will not split any merged regions
			//
			foreach (WorksheetMergedCellsRegion mergedCellsRegion in this.MergedCellsRegions)
				if (false == shiftOperation.VerifyShiftForNonSplittableItem<WorksheetMergedCellsRegion>(operationOverride, mergedRegionsToShift, mergedCellsRegion, mergedCellsRegion.Address))
					return CellShiftResult.ErrorSplitMergedRegion;

			// verify that shifting will not split any data tables
			foreach (WorksheetDataTable dataTable in this.DataTables)
			{
				WorksheetRegionAddress dataArea = dataTable.CellsInTableAddress;

				if (dataArea.IsValid)
				{
					if (false == shiftOperation.VerifyShiftForNonSplittableItem<WorksheetDataTable>(operationOverride, null, dataTable, dataArea))
						return CellShiftResult.ErrorSplitBlockingValue;
				}
			}

			// Get the smallest and largest indexes of the area involved in the shift operation (before and after)
			//
			int firstRowIndex = System.Math.Min(addressBeforeShift.FirstRowIndex, addressAfterShift.FirstRowIndex);
			int lastRowIndex = System.Math.Max(addressBeforeShift.LastRowIndex, addressAfterShift.LastRowIndex);
			short firstColumnIndex = System.Math.Min(addressBeforeShift.FirstColumnIndex, addressAfterShift.FirstColumnIndex);
			short lastColumnIndex = System.Math.Max(addressBeforeShift.LastColumnIndex, addressAfterShift.LastColumnIndex);

			// the same blocking value can span multiple cells so track the ones we've validated
			System.Collections.Generic.HashSet<IRegionBlockingValue> operations = new System.Collections.Generic.HashSet<IRegionBlockingValue>();

			// verify that shifting will not break the height/width of an array formula or other blocking value
				foreach (WorksheetRow row in this.Rows.GetItemsInRange(firstRowIndex, lastRowIndex))
				{
					if (row.HasCellCalcReferences)
					{
						foreach (CellDataContext item in row.GetCellsWithData(firstColumnIndex, lastColumnIndex, true))
						{
							IRegionBlockingSingleCellComponent indexedValue = row.GetCellValueRaw(item.ColumnIndex) as IRegionBlockingSingleCellComponent;

							if (null != indexedValue && null != indexedValue.OwningValue.BlockedRegion)
							{
								if (operations.Add(indexedValue.OwningValue))
								{
									WorksheetRegion region = indexedValue.OwningValue.BlockedRegion;

									if (indexedValue is ArrayInteriorFormula)
									{
										// Array formulas that pass the check are added to the
										// list, which is then shifted as a whole by ShiftCells.
										if (false == shiftOperation.VerifyShiftForNonSplittableItem<ArrayFormula>(operationOverride, arrayFormulasToShift, ((ArrayInteriorFormula)indexedValue).ArrayFormula, region.Address))
											return CellShiftResult.ErrorSplitBlockingValue;
									}
									else
									{
										if (false == shiftOperation.VerifyShiftForNonSplittableItem<IRegionBlockingSingleCellComponent>(operationOverride, null, indexedValue, region.Address))
											return CellShiftResult.ErrorSplitBlockingValue;
									}
								}
							}
						}
					}
				}

			//	verify that shifting does not move any shapes off the worksheet
			//
			foreach (WorksheetShape shape in this.Shapes)
			{
				if (false == this.VerifyCellShiftForShape(shape, shiftOperation))
					return CellShiftResult.ErrorLossOfObject;
			}

			// Verify cell comments also.
			//
			foreach (WorksheetCellComment shape in this.CellOwnedComments.Values)
			{
				if (!this.VerifyCellShiftForShape(shape, shiftOperation))
					return CellShiftResult.ErrorLossOfObject;
			}

			// A zero shift changes no row or column positions, so no change history is applied.
			if (shiftOperation.ShiftAmount != 0)
			{
				// Row instances shift with the row collection; otherwise the column collection is
				// updated.
				if (shiftOperation.RowInstancesShift)
					this.Rows.ApplyChangeHistoryIfNecessary(shiftOperation);
				else
					this.Columns.ApplyChangeHistoryIfNecessary(shiftOperation);
			}

			return CellShiftResult.Success;
		}

		#endregion //VerifyCellShift

		#region VerifyCellShiftForShape

		private bool VerifyCellShiftForShape(WorksheetShape shape, CellShiftOperation shiftOperation)
		{
			WorksheetCellAddress newTopLeftCell;
			System.Drawing.PointF newTopLeftOffset;
			WorksheetCellAddress newBottomRightCell;
			System.Drawing.PointF newBottomRightOffset;

			ShiftAddressResult result = shape.ShiftShapeHelper(shiftOperation, shape.GetBoundsInTwips(),
				true, out newTopLeftCell, out newTopLeftOffset, out newBottomRightCell, out newBottomRightOffset);

			// Only a shape pushed off the bottom of the worksheet blocks the shift. Other
			// deletions of a shape are allowed.
			if (result.DidShift && result.IsDeleted && result.DeleteReason == CellShiftDeleteReason.ShiftedOffWorksheetBottom)
				return false;

			return true;
		}

		#endregion //VerifyCellShiftForShape

		#region VerifyFormatLimits

		internal override void VerifyFormatLimits(FormatLimitErrors limitErrors, WorkbookFormat testFormat)
		{
			// Check for the Column errors
			this.Columns.VerifyFormatLimits(limitErrors, testFormat);

			// Check for the Row errors
			this.Rows.VerifyFormatLimits(limitErrors, testFormat);


			// Check for merged Cells errors
			if (this.HasMergedCellRegions)
				this.MergedCellsRegions.VerifyFormatLimits(limitErrors, testFormat);

			// Check for PrintOptions errors
			this.PrintOptions.VerifyFormatLimits(limitErrors, testFormat);

			// Check for the base class errors
			base.VerifyFormatLimits(limitErrors, testFormat);
		}

		#endregion


		internal void VerifyFormula(Formula formula, WorksheetRow formulaOwnerRow, short formulaOwnerColumnIndex)
		{
			// With verification bypassed, the formula is accepted unchecked.
			if (this._bypassFormulaVerification)
				return;

			// Let the workbook verify the formula if we have one available
			Workbook workbook = this.Workbook;
			// A worksheet without a workbook does no verification.
			if (workbook != null)
				workbook.VerifyFormula(formula, formulaOwnerRow, formulaOwnerColumnIndex);
		}

		#endregion
		#endregion
	}
}
