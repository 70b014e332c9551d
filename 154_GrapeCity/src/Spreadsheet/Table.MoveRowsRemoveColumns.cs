using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Conditional;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.Slicers;
using GrapeCity.Spreadsheet.UI;
using SystemFont = System.Drawing.Font;

namespace GrapeCity.Spreadsheet
{
	/// <summary>
	/// Represents a range and data setting in a worksheet's table.
	/// </summary>
	public partial class Table :
		ITable,
		ITableRows,
		ITableColumns,
		IStructuredObject,
		IEquatable<IStructuredObject>,
		IEquatable<Table>,
		IComparable<Table>,
		IAutoFilterOwner,
		ISortOwner,
		ISlicers
	{
		#region Private

		/// <summary>
		/// Grows conditional-format ranges that touch the line just before an inserted block of
		/// rows or columns, so the new cells pick up the same formats. The span is measured against
		/// _oldRangeRef, so that must be captured before _rangeRef changes.
		/// </summary>
		internal void ExtendConditionalObjects<TItem, TObject, TExecutedResult>(ConditionalObjects<TItem, TObject, TExecutedResult> ConditionalObjects, bool insertRow, int index, int count)
			where TItem : ConditionalObjects<TItem, TObject, TExecutedResult>.ConditionalItem
			where TObject : ConditionalObjects<TItem, TObject, TExecutedResult>.ConditionalObject
		{
			// Extend the end row of range references
			Reference old = _oldRangeRef;
			IntervalBitmap dob;
			// The row that includes the head column is excluded in tables.
			var p = insertRow ? (index - 1) : Math.Max(index - 1, _rangeRef.Column);
			int start;
			int end;
			if (insertRow)
			{
				// Only objects crossing row p within the old table's column span are candidates.
				// start and end bound the cross axis that the new cells may take.
				dob = ConditionalObjects.DumpSplitableObjectIndexes(p, old.Column, p, old.Column2);
				start = old.Column;
				end = old.Column2;
			}
			else
			{
				dob = ConditionalObjects.DumpSplitableObjectIndexes(old.Row, p, old.Row2, p);
				start = old.Row;
				end = old.Row2;
			}

			// Nothing touches the edge line, so no conditional format changes.
			if (dob == null || dob._elementCount == 0)
			{
				return;
			}

			for (int m = 0; m < dob._elementCount; m++)
			{
				for (int i = dob._startIndexes[m]; i <= dob._endIndexes[m]; i++)
				{
					Reference[] refs = ConditionalObjects._objList[i]._refs;
					List<Reference> list = null;

					// Indexes of refs merged into a grown ref. Those refs are dropped from the
					// list afterwards so the same cells are not covered twice.
					List<int> list2 = new List<int>();
					if (insertRow)
					{
						for (int j = 0; j < refs.Length; j++)
						{
							Reference r = refs[j];
							// Only refs ending on row p are extended. Refs after the first match
							// are copied into the list as they are, so untouched refs keep their
							// order.
							if (r.Row2 == p)
							{
								if (list == null)
								{
									// Starts the replacement list with the refs before index j,
									// which are unchanged.
									list = [.. refs];
									list.RemoveRange(j, refs.Length - j);
								}
								// The ref lies wholly inside the table's columns, so its bottom is
								// pushed down by count. For example, a ref ending at row 10 with 3
								// inserted rows now ends at row 13. If it then touches a ref of
								// the same column span, that ref is absorbed.
								if (r.Column >= start && r.Column2 <= end)
								{
									r.Row2 += count;
									for (int k = 0; k < refs.Length; ++k)
									{
										if (k != j)
										{
											var r2 = refs[k];
											if (r.Column == r2.Column && r.Column2 == r2.Column2 && r.Row2 == r2.Row - 1)
											{
												r.Row2 = r2.Row2; list2.Add(k); break;
											}
										}
									}
									list.Add(r);
								}
								else
								{
									// The ref sticks out past the table, so it stays as it was. A
									// new ref covers only the inserted rows, clipped to the
									// table's columns, so formats do not spill outside the table.
									list.Add(r);
									Reference rnew = new Reference(
										p + 1,
										System.Math.Max(start,
										r.Column),
										p + count,
										System.Math.Min(end,
										r.Column2));
									for (int k = 0; k < refs.Length; ++k)
									{
										if (k != j)
										{
											var r2 = refs[k];
											if (rnew.Column == r2.Column && rnew.Column2 == r2.Column2 && rnew.Row2 == r2.Row - 1)
											{
												rnew.Row2 = r2.Row2; list2.Add(k); break;
											}
										}
									}
									list.Add(rnew);
								}
							}
							else
							{
								if (list != null)
								{
									list.Add(r);
								}
							}
						}
						// Removes absorbed refs by value. Refs reached only through the merge are
						// taken out even if they were already copied in.
						int num2 = list2.Count;
						{
							for (int n = 0; n < num2; n++)
							{
								list.Remove(refs[list2[n]]);
							}
						}
					}
					else
					{
						for (int n = 0; n < refs.Length; n++)
						{
							// The column branch mirrors the row branch. It casts to RangeReference
							// to write the bottom-right column field directly.
							RangeReference r = (RangeReference)refs[n];
							if (r.Column2 == p)
							{
								if (null == list)
								{
									// Seeds the list with the refs before index n. The cases for 0
									// and 1 avoid copying the whole array and trimming it.
									switch (n)
									{
										case 0:
											list = [];
											break;
										case 1:
											list = new(1); list.Add(refs[0]); break;
										default:
											list = [.. refs];
											list.RemoveRange(n, refs.Length - n); break;
									}
								}
								if (r.Row >= start && r.Row2 <= end)
								{
									// The ref is inside the table's rows, so its right edge moves
									// by count. For example, column 4 with 2 inserted columns
									// becomes column 6.
									r._bottomRight._column += count;
									for (int j = 0; j < refs.Length; ++j)
									{
										if (j != n)
										{
											RangeReference r2 = (RangeReference)refs[j];
											if (r.Row == r2.Row && r.Row2 == r2.Row2 && r.Column2 == r2.Column - 1)
											{
												r._bottomRight._column = r2.Column2; list2.Add(j); break;
											}
										}
									}
									list.Add((Reference)r);
								}
								else
								{
									list.Add((Reference)r);
									Reference rnew = new Reference(
										System.Math.Max(start,
										r.Row),
										p + 1,
										System.Math.Min(end,
										r.Row2),
										p + count);
									for (int j = 0; j < refs.Length; ++j)
									{
										if (j != n)
										{
											RangeReference r2 = (RangeReference)refs[j];
											if (rnew.Row == r2.Row && rnew.Row2 == r2.Row2 && rnew.Column2 == r2.Column - 1)
											{
												rnew.Column2 = r2.Column2; list2.Add(j); break;
											}
										}
									}
									list.Add(rnew);
								}
							}
							else
							{
								if (list != null)
								{
									list.Add((Reference)r);
								}
							}
						}
						int count2 = list2.Count;
						for (int n = 0; n < count2; ++n)
						{
							list.Remove(refs[list2[n]]);
						}
					}
					// A null list means no ref ended on p, so this object keeps its references.
					if (list != null)
					{
						ConditionalObjects._objList[i].ReplaceReferences(list.ToArray());
					}
				}
			}
		}

		/// <summary>
		/// Grows the table for rows inserted in the sheet. It returns false, after restoring the
		/// bound data, when the bound source rejects the insert. If the insert is at or above the
		/// table's first row and it is not a table insert, the whole table only shifts down.
		/// </summary>
		internal bool InsertRowsUpdateOnly(int row, int count, bool tableInsertRow, ref AdjustExpressionData adjustData)
		{
			Reference dataRef = DataRangeRef;
			int column = dataRef.Column;
			bool updateOnly = (tableInsertRow || _rangeRef.Row < row) ? false : true;
			bool first = false;

			if (!updateOnly)
			{
				if (IsBinding())
				{
					CalculationEngine calcEngine = workbookSet._calcEngine;
					// Processing of untouched expression ranges is held while the data source
					// inserts. It is resumed before the failure check, so it is resumed on both
					// paths.
					bool suspended = calcEngine.SuspendProcessingUntouchedExpressionRanges();
					TableDataManager dataManager = _dataManager;
					dataManager.DetachEvents();
					bool fail;
					try
					{
						dataManager.InsertRows(row - DataRow, count, true, false, false);
						// Success is judged by the source row count. The source must have grown by
						// exactly count rows; anything else counts as failure.
						fail = dataManager.RowCount != DataRowCount + count;
						if (!fail)
						{
							first = true;
						}
					}
					catch
					{
						fail = true;
					}
					calcEngine.ResumeProcessingUntouchedExpressionRanges(suspended, false, false, false);
					if (fail)
					{
						_processingAction = StructuredObjectAction.None;
						// On failure, the rebind covers the old data rows plus the inserted gap,
						// so the gap cells are cleared and refilled from the source.
						dataRef.Row2 += count;
						dataManager.ClearBindData(false, dataRef.Row, dataRef.Column, dataRef.Row2, dataRef.Column2, true, false);
						dataManager.RefreshBindingData(false);
						dataManager.AttachEvents(true);
						return false;
					}
				}
			}

			_processingAction = StructuredObjectAction.None;
			// The range is taken out of the action manager before _rangeRef changes and added back
			// afterwards. The manager keys on the range, so it must not see a half-updated one.
			worksheet._actionManager.RemoveRange(ref _rangeRef, this);
			_rangeRef.Row2 += count;

			if (updateOnly)
			{
				_rangeRef.Row += count;
			}
			else
			{
				if (first)
				{
					TableDataManager dataManager = _dataManager;
					// Rebinds from the insert point to the last data row, because every row below
					// the insert moved.
					dataManager.BindData(row - DataRow, DataRow2 - row + 1, false, false, -1, 0, false);
					dataManager.AttachEvents(true);
				}
				ApplyAutomatedStyles(0, _tableColumns.Length - 1, row, count, int.MinValue, DataRowDxfId, _dataRowCellStyle, DataRowDxfIdAt,
					DataRowCellStyleAt, true, true);
			}
			worksheet._actionManager.AddRange(ref _rangeRef, new ActionNode(this));

			_autoFilter?.InsertRows(row, count, false, true);

			// Calculated-column formulas are filled only when the new rows fall inside the data
			// area. A pure shift of the table does not fill them.
			if (DataRow <= row && row <= DataRow2)
			{
				FillCalculatedColumnFormulas(column, row, count);
			}

			// Structured references and slicers are adjusted only when rows were appended past the
			// old last data row.
			if (row > dataRef.Row2)
			{
				AdjustExpressionsForRange(ref adjustData, ref dataRef, StructuredObjectAction.InsertRows, AdjustType.DeleteColumns);
				NotifySlicerCacheChanged(dataRef.Column, dataRef.Column2, SlicerCache.ChangeReasons.ItemCount, null, true);
			}

			return true;
		}

		/// <summary>
		/// Writes each calculated column's formula into the empty cells of rows row..row+count-1.
		/// start is the sheet column of table column 0. Cells that already hold content are left
		/// alone.
		/// </summary>
		private void FillCalculatedColumnFormulas(int start, int row, int count)
		{
			Workbook book = worksheet.Workbook;
			var dataStorage = worksheet._dataStorage;

			int r2 = row + count - 1;
			for (int i = 0; i < _rangeRef.ColumnCount; i++)
			{
				if (_tableColumns[i].IsCalculatedColumn)
				{
					Expression expr = _tableColumns[i]._expression;
					Expression expr2 = expr;
					// Id-based expressions are mapped back to table objects before being written
					// to cells. When the mapping yields a different instance, the column also
					// stores the mapped form.
					if (expr2 != null && 0 != (expr2._exprFlags & ExpressionFlags.IsIdBased))
					{
						expr2 = CalculationEngine.MapIdToTableObject(expr2, book);
					}

					bool isDiff = !ReferenceEquals(expr, expr2);

					expr2 = workbookSet._calcEngine.Intern(expr2);

					ColumnData cd = dataStorage.GetColumn(i + start);
					// The whole block is empty, so the formula is set in one call instead of cell
					// by cell.
					if (cd.IsEmpty(row, r2))
					{
						cd.SetExpression(row, row + count - 1, expr2);
					}
					else
					{
						for (int j = row; j <= r2; j++)
						{
							if (cd.IsEmpty(j))
							{
								cd.SetExpression(j, expr2);
							}
						}
					}

					if (isDiff)
						_tableColumns[i].SetExpression(expr2);
				}
			}
		}

		bool ITableRows.Move(int index, int toIndex, int count)
		{
			return MoveRows(index, toIndex, count).Success;
		}

		#region PublicAPI-2016-J

		/// <summary>
		/// Moves the cell ranges located in the column of the table containing this object to the designated position, and returns the methods from <see cref="ActionResult{T}.Success" />.
		/// </summary>
		/// <param name="index">The index to the first cell range to be moved in the table.</param>
		/// <param name="toIndex">The index to the destination cell range.</param>
		/// <param name="count">The number of cells to move from the destination cell range. The move is performed when the cell range is a range that can perform the move.</param>
		/// <returns>The class of the target <see cref="Table" />. The table can also be moved even if it is unable to complete the move due to operation restrictions. If an error occurs, but part of the table is moved, a <see cref="DataChangedEvent" /> event is performed. If the move fails <see cref="ActionResult{T}.Value" /> is null.</returns>
		/// <includesample page="S_Table_MoveRows">S_Table_MoveRows</includesample>
		/// <example>//Move 2 data rows in the lower position in the data row against the column in which D12:E15 in C12:F15 of the worksheet is set as a table. //After this, return the target table column 9 SpecifiedValue in the 15th row of D in the work sheet to 'Newopposite of D15 June' are set.
		/// <code>//Move 2 data rows in the lower position in the data row against the column in which D12:E15 in C12:F15 of the worksheet is set as a table.
		/// //After this, return the target table column 9 SpecifiedValue in the 15th row of D in the work sheet to 'Newopposite of D15 June' are set.
		/// var sheet = workbook.Worksheets[0];
		/// var table = sheet.Tables.ById(10);
		/// //Outputs 'Macintosh: 800' in Console 
		/// Console.WriteLine("Table of range {0}: {1}.", table.Range.Address, ((ITable)table).TotalRowsFunction(9));
		/// 
		/// bool result = table.MoveRows(1, 0, 2).Success;
		/// //Moves to column D row 15, column E row 15 of the input table and then updates the table contents.
		/// //Return True to the result because the move is successful. 
		/// 
		/// //Outputs 'Newopposite of D15 June' in Console.
		/// Console.WriteLine("顧客名: {0}", sheet.GetValue(15, 3));
		/// //Outputs 'Macintosh: 1200' in Console.
		/// Console.WriteLine("Table of range {0}: {1}.", table.Range.Address, ((ITable)table).TotalRowsFunction(9));
		/// </code>/// </example>
		public ActionResult<Table> MoveRows(int index, int toIndex, int count)
		{
			AdjustExpressionData adjustData = default;
			return MoveRows(index, toIndex, count, ref adjustData);
		}
		#endregion PublicAPI-2016-J

		/// <summary>
		/// Moves count data rows, starting at index, so they sit before toIndex. It is refused
		/// while a filter is active. toIndex must lie outside index..index+count, since moving rows
		/// inside their own block does nothing. toIndex may equal DataRowCount, which means after
		/// the last row.
		/// </summary>
		internal ActionResult<Table> MoveRows(int index, int toIndex, int count, ref AdjustExpressionData adjustData)
		{
			bool filterMode = _autoFilter != null && _autoFilter.FilterMode;

			if (!filterMode
				&& 0 < count
				&& 0 <= index
				&& index < DataRowCount
				&& index + count <= DataRowCount
				&& 0 <= toIndex
				&& (toIndex < index || index + count < toIndex)
				&& (toIndex <= DataRowCount))
			{
				// Check if cell data doesn't exceed the bottom edge of worksheet.
				int column = _rangeRef.Column;
				int column2 = _rangeRef.Column2;
				int rows1End = worksheet.LastNonEmptyRowIndex(column, column2);
				int rowCount = worksheet.RowCount;
				// Moving needs count free rows at the bottom of the sheet for the temporary gap.
				// Data in the last count rows, or a table that would pass the last row, stops the
				// move.
				if (rows1End >= rowCount - count || _rangeRef.Row2 + count > rowCount - 1)
				{
					return new ActionResult<Table>(this,
						Localizer.Exceptions.GetLocalizedText("Table.MoveOverWorksheetSize"),
						ActionCategory.Table);
				}
				#region Move
				WorkbookSet book = workbookSet;
				CalculationEngine calcEngine = book._calcEngine;
				bool isCalcOnDemandDisabled = calcEngine.IsCalculationOnDemandDisabled();
				bool isCellValueChangedEventAvailable = book.IsCellValueChangedEventAvailable();
				// Dirty cells or changed values are tracked around the whole move, and tracking
				// stops on both success and failure.
				if (isCalcOnDemandDisabled)
				{
					calcEngine.StartTrackingDirtyCells();
				}
				else
				{
					if (isCellValueChangedEventAvailable)
					{
						book.StartTrackingValueChangedCells();
					}
				}
				int rows1Start = DataRow;
				int rows1Top = rows1Start + index;
				int rows2Top = rows1Start + toIndex;

				_processingAction = StructuredObjectAction.MoveRows;
				// The pre-move range is kept so that handlers running during the move can see the
				// old geometry.
				_oldRangeRef = _rangeRef;

				int columnCount = _rangeRef.ColumnCount;
				int rowCount2 = rows2Top + count;
				ActionResult<Table> result = new ActionResult<Table>(this);
				// Step 1 opens a gap of count rows at the destination by shifting everything below
				// it down.
				bool apply = worksheet.MoveInternal(rows2Top, column, rowCount2, column, rowCount - rowCount2,
					columnCount, BaseManipulationOptions.All, ref result, ref adjustData, true, false, null);
				if (apply)
				{
					// When moving down, the source sits above the gap. It is moved into the gap,
					// then the rows below the source close the hole it left.
					if (index < toIndex)
					{
						AllowResizeWithoutIntersecting = true;
						// AllowResizeWithoutIntersecting is set only for the move that lifts rows
						// into the gap, where the table is briefly split.
						worksheet.MoveInternal(rows1Top, column, rows2Top, column, count,
							columnCount, BaseManipulationOptions.All, ref result, ref adjustData, true, false, null);
						AllowResizeWithoutIntersecting = false;
						rowCount2 = rows1Top + count;
						worksheet.MoveInternal(rowCount2, column, rows1Top, column, rowCount - rowCount2,
							columnCount, BaseManipulationOptions.All, ref result, ref adjustData, true, false, null);
						// rows1Top..rows2Top now span the rows touched by the move, used for the
						// change notice below.
						rows2Top--;
					}
					else
					{
						// When moving up, the gap opened above the source, so the source now
						// starts count rows lower at rows1Top+count.
						rowCount2 = rows1Top + count;
						AllowResizeWithoutIntersecting = true;
						worksheet.MoveInternal(rowCount2, column, rows2Top, column, count,
							columnCount, BaseManipulationOptions.All, ref result, ref adjustData, true, false, null);
						AllowResizeWithoutIntersecting = false;
						worksheet.MoveInternal(rowCount2 + count, column, rowCount2, column, rowCount - rowCount2 - count,
							columnCount, BaseManipulationOptions.All, ref result, ref adjustData, true, false, null);
						// Swaps the bounds so that rows1Top is the top of the changed span and
						// rows2Top is the last row the source came from.
						rows1End = rows2Top;
						rows2Top = rows1Top + count - 1;
						rows1Top = rows1End;
					}

					TableDataManager dataManager = _dataManager;
					if (dataManager != null)
					{
						dataManager.MoveRows(index, toIndex, count);
						int start = Math.Min(index, toIndex);
						int end = Math.Max(index, toIndex);
						// Rebinds every data row between the two indexes, since all of them moved.
						dataManager.BindData(start, end - start + 1, false, false, -1, 0, false);
					}

					_processingAction = StructuredObjectAction.None;
					bool isChangingStructuredObject = calcEngine._isChangingStructuredObject;
					// The data change is raised with _isChangingStructuredObject set, then the
					// flag is restored to its prior value so nested calls keep theirs.
					calcEngine._isChangingStructuredObject = true;
					worksheet.NotifyDataChanged(rows1Top, column, rows2Top, column2, true, ActionCategory.Data, false, true);
					calcEngine._isChangingStructuredObject = isChangingStructuredObject;
				}
				else
				{
					_processingAction = StructuredObjectAction.None;
				}
				if (isCalcOnDemandDisabled)
				{
					calcEngine.StopTrackingDirtyCells();
				}
				else
				{
					if (isCellValueChangedEventAvailable)
					{
						book.StopTrackingValueChangedCells();
					}
				}
				if (apply)
					return new ActionResult<Table>(this);
				#endregion Move
			}

			if (filterMode)
				return new ActionResult<Table>(Localizer.Exceptions.GetLocalizedText("Filter.MoveCellsInFilteredRange"));
			else
				return ActionResult<Table>.Failed;
		}

		bool ITableRows.MoveOut(int fromIndex, int count, bool moveDown)
		{
			AdjustExpressionData adjustData = default;
			ActionCategory changeCategory;
			return MoveRowsOut(fromIndex, count, out changeCategory, moveDown, ref adjustData).Success;
		}

		/// <summary>
		/// Moves count data rows out of the table, below it when moveDown is set, otherwise above
		/// it, then deletes them from the table. count must be smaller than DataRowCount so at
		/// least one data row stays.
		/// </summary>
		internal ActionResult<Table> MoveRowsOut(int index, int count, out ActionCategory actionCategory, bool moveDown, ref AdjustExpressionData adjustData)
		{
			actionCategory = ActionCategory.General;
			if ((_autoFilter == null || !_autoFilter.FilterMode)
				&& 0 < count
				&& count < DataRowCount
				&& 0 <= index
				&& index < DataRowCount
				&& index + count <= DataRowCount)
			{
				int rowCount = worksheet.RowCount;
				// Check if cell data doesn't exceed the bottom edge of worksheet.
				int column = _rangeRef.Column;
				int column2 = _rangeRef.Column2;
				int columnCount = _rangeRef.ColumnCount;
				int rowsBottomEnd = worksheet.LastNonEmptyRowIndex(column, column2);
				if (rowsBottomEnd >= rowCount - count || _rangeRef.Row2 + count > rowCount - 1)
				{
					return new ActionResult<Table>(this,
						Localizer.Exceptions.GetLocalizedText("Table.MoveOverWorksheetSize"),
						ActionCategory.Table);
				}
				#region Move
				WorkbookSet book = workbookSet;
				CalculationEngine calcEngine = book._calcEngine;
				bool isCalcOnDemandDisabled = calcEngine.IsCalculationOnDemandDisabled();
				bool isCellValueChangedEventAvailable = book.IsCellValueChangedEventAvailable();
				if (isCalcOnDemandDisabled)
				{
					calcEngine.StartTrackingDirtyCells();
				}
				else
				{
					if (isCellValueChangedEventAvailable)
					{
						book.StartTrackingValueChangedCells();
					}
				}

				ActionResult<Table> result = new ActionResult<Table>(this);
				bool apply = false;

				if (moveDown)
				{
					int rowsBottomStart = _rangeRef.Row2 + 1;

					// Opens count rows under the table. The rows are styled with the table's look
					// before they leave, so they keep it once outside.
					if (worksheet.MoveInternal(rowsBottomStart, column, rowsBottomStart + count, column,
						rowCount - rowsBottomStart - count, columnCount, BaseManipulationOptions.All, ref result, ref adjustData, true, false, null))
					{
						int rowsTableStart = index + DataRow;
						ApplyStyleFormatsToRange(rowsTableStart, column, rowsTableStart + count - 1, column2);
						worksheet.MoveInternal(rowsTableStart, column, rowsBottomStart, column, count,
							columnCount, BaseManipulationOptions.All, ref result, ref adjustData, true, false, null);
						// The moved rows' slots are still inside the table, so the table shrinks
						// by removing those now-empty rows.
						RemoveRowsInternal(index, count, ref adjustData, true);
						worksheet.NotifyDataChanged(rowsTableStart, column, rowCount - 1, column2, true, ActionCategory.Data, false, true);
						if (book._isUIManagerAttached)
						{
							book._uiManager.Invalidate(worksheet, rowsTableStart, column, rowCount - 1, column2, ActionCategory.Table, this);
						}
						apply = true;
					}
				}
				else
				{
					int rowsTableStart = _rangeRef.Row;

					ActionData adCut;
					// Shifts the whole table down by count to make space above it. Cut semantics
					// are used, and the result category is collected for the caller.
					ActionData ad = adCut = worksheet.MoveInternal(rowsTableStart, column, rowsTableStart + count, column,
						rowCount - rowsTableStart - count, columnCount, ManipulationOptions.All,
						ref adjustData, null, true, false, Worksheet.CopyType.Cut, ActionData.WORKSHEET_ACTION_SHIFT_DOWN);
					if (ad.Result.Success)
					{
						actionCategory |= adCut.Result.Category;
						int rowsBottomStart = index + DataRow;
						ApplyStyleFormatsToRange(rowsBottomStart, column, rowsBottomStart + count - 1, column2);
						ad = worksheet.MoveInternal(rowsBottomStart, column, rowsTableStart, column, count,
							columnCount, ManipulationOptions.All, null, true, Worksheet.CopyType.Cut);
						actionCategory |= ad.Result.Category;
						RemoveRowsInternal(index, count, ref adjustData, true);
						worksheet.NotifyDataChanged(rowsTableStart, column, rowCount - 1, column2, true, ActionCategory.Data, false, true);
						if (book._isUIManagerAttached)
						{
							book._uiManager.Invalidate(worksheet, rowsTableStart, column, rowCount - 1, column2, ActionCategory.Table, this);
						}
						apply = true;
					}
				}

				if (isCalcOnDemandDisabled)
				{
					calcEngine.StopTrackingDirtyCells();
				}
				else
				{
					if (isCellValueChangedEventAvailable)
					{
						book.StopTrackingValueChangedCells();
					}
				}
				if (apply)
					return new ActionResult<Table>(this);
				#endregion Move
			}
			return ActionResult<Table>.Failed;
		}

		#region PublicAPI-2019-J

		/// <summary>
		/// Deletes a specified number of columns in a table and returns the methods from <see cref="ActionResult{T}.Success" />.
		/// </summary>
		/// <param name="index">The index to the table column from which to start deleting.</param>
		/// <param name="count">The number of columns to delete.</param>
		/// <returns>The class of the target <see cref="Table" />. The table can also be deleted even if it is unable to complete the deletion due to operation restrictions. In addition, although it was not possible to delete the table column, if part of the table is deleted, an exception is returned to <see cref="ActionResult{T}.Details" />.Perform a <see cref="DataChangedEvent" />event.</returns>
		/// <exception cref="System.ArgumentOutOfRangeException">Thrown when <paramref name="index" /> is negative. Thrown when the sum of <paramref name="index" /> and <paramref name="count" /> is greater than the number of existing table columns.</exception>
		public ActionResult<Table> RemoveColumns(int index, int count)
		{
			return RemoveColumns(index, count, true);
		}
		#endregion PublicAPI-2019-J

		internal ActionResult<Table> RemoveColumns(int index, int count, bool notifyUI)
		{
			AdjustExpressionData ad = default;
			return RemoveColumnsInternal(index, count, ref ad, notifyUI);
		}

		/// <summary>
		/// Removes table columns index..index+count-1. count is capped at the number of columns
		/// left. If every column goes, the table itself is deleted.
		/// </summary>
		internal ActionResult<Table> RemoveColumnsInternal(int index, int count, ref AdjustExpressionData adjustData, bool notifyUI)
		{
			if (0 <= index)
			{
				int columnCount;
				if (index < (columnCount = _rangeRef.ColumnCount) && 0 < count)
				{
					if (columnCount < index + count)
					{
						count = columnCount - index;
					}

					if (0 == count)
						return new ActionResult<Table>(this);

					#region Edit
					WorkbookSet book = workbookSet;
					CalculationEngine calcEngine = book._calcEngine;
					bool isCalcOnDemandDisabled = calcEngine.IsCalculationOnDemandDisabled();
					bool isCellValueChangedEventAvailable = book.IsCellValueChangedEventAvailable();
					if (isCalcOnDemandDisabled)
					{
						calcEngine.StartTrackingDirtyCells();
					}
					else
					{
						if (isCellValueChangedEventAvailable)
						{
							book.StartTrackingValueChangedCells();
						}
					}
					ActionResult<Table> result = new ActionResult<Table>(this);
					Worksheet sheet = worksheet;
					int wsColumnCount = sheet.ColumnCount;
					// When the removal spans every sheet column, the rows are cleared instead of
					// moved.
					if (0 == index && count == wsColumnCount)
					{
						sheet.Clear(_rangeRef.Row, 0, _rangeRef.RowCount, wsColumnCount, ManipulationOptions.All);
					}
					else
					{
						#region Write
						ActionData ad = book._commandManager.CreateActionData(sheet,
							_rangeRef.Row, _rangeRef.Column2, _rangeRef.Row2, wsColumnCount - 1, Actions.Table, ActionData.TABLE_ACTION_REMOVE_COLUMN, this);
						ad.ProcessingTable = this;
						// The action manager may veto the edit. Tracking is stopped before it
						// returns.
						if (sheet._actionManager.ShouldStopProcessing(ref ad))
						{
							if (isCalcOnDemandDisabled)
							{
								calcEngine.StopTrackingDirtyCells();
							}
							else if (isCellValueChangedEventAvailable)
							{
								book.StopTrackingValueChangedCells();
							}
							return new ActionResult<Table>(ad.Result.Details, ad.Result.ExceptionType);
						}

						int column = _rangeRef.Column + index;
						int column2 = _rangeRef.Column2;
						int row = _rangeRef.Row;
						int num4 = column + count;
						int num5 = wsColumnCount - num4;

						_processingAction = StructuredObjectAction.RemoveColumns;
						_oldRangeRef = _rangeRef;

						// Shifts all columns right of the removed block left by count. If fewer
						// columns remain than were removed, the leftover strip at the right edge
						// is cleared.
						if (sheet.MoveInternal(row, num4, row, column, _rangeRef.RowCount, num5,
							BaseManipulationOptions.All, ref result, ref adjustData, true, false, null))
						{
							if (column + num5 < num4)
							{
								sheet.ClearInternal(row, column + num5, _rangeRef.RowCount, num4 - (column + num5),
									BaseManipulationOptions.All, ref adjustData, false, true, out _);
							}

							_processingAction = StructuredObjectAction.None;

							AutoFilter af = _autoFilter;
							if (count != columnCount)
							{
								RemoveColumnDxfStyles(index, count);
								NotifySlicerCacheChanged(index, index + count - 1, SlicerCache.ChangeReasons.Delete, null, notifyUI);
								// The column array, the range and expressions are updated after
								// the cells move, so reference adjustment sees the final layout.
								sheet._actionManager.RemoveRange(ref _rangeRef, this);
								RemoveTableColumnsArray(index, count, ref adjustData);
								_rangeRef.Column2 -= count;
								sheet._actionManager.AddRange(ref _rangeRef, new ActionNode(this));
								AdjustColumnExpressions(0, _rangeRef.ColumnCount, AdjustType.DeleteColumns, ref adjustData);
								AdjustExpressionsForRange(ref adjustData, ref _oldRangeRef, StructuredObjectAction.None, AdjustType.DeleteColumns);

								if (af != null)
								{
									af.RemoveColumns(index, count);
									UpdateAutoFilterRangeRef();
								}
							}
							else
							{
								DeleteInternal(notifyUI, notifyUI, ref adjustData);
							}

							bool isChangingStructuredObject = calcEngine._isChangingStructuredObject;
							calcEngine._isChangingStructuredObject = true;
							sheet.NotifyDataChanged(row, column, _rangeRef.Row2, wsColumnCount - 1, true, ActionCategory.Data, false, true);
							calcEngine._isChangingStructuredObject = isChangingStructuredObject;
							if (book._isUIManagerAttached)
							{
								book._uiManager.Invalidate(sheet, row, column, _rangeRef.Row2, column2, ActionCategory.Table | result.Category, this);
							}
							result = new ActionResult<Table>(this);
						}
						else
						{
							_processingAction = StructuredObjectAction.None;
						}
						#endregion Write
					}
					sheet.Workbook.PivotCaches?.OnChangeTableRange(this);
					if (isCalcOnDemandDisabled)
					{
						calcEngine.StopTrackingDirtyCells();
					}
					else
					{
						if (isCellValueChangedEventAvailable)
						{
							book.StopTrackingValueChangedCells();
						}
					}
					#endregion Edit
					return result;
				}
			}
			return ActionResult<Table>.Failed;
		}

		/// <summary>
		/// Handles a sheet column deletion that overlaps the table. index and count are the overlap
		/// in table coordinates. For example, a table in columns 5..9 with columns 3..6 deleted
		/// gives index 0 and count 2.
		/// </summary>
		internal bool RemoveColumnsFromWorksheet(int removedColumn, int removedCount, ref AdjustExpressionData adjustData, bool notifyUI)
		{
			int targetColumn = Math.Max(removedColumn, _rangeRef.Column);
			int index = (targetColumn - _rangeRef.Column); // table select
			int count = (Math.Min(removedColumn + removedCount - 1, _rangeRef.Column2) - targetColumn + 1); // intersection delete count

			int columnCount;
			if (0 <= index && index < (columnCount = _rangeRef.ColumnCount) && 0 < count)
			{
				if (columnCount < index + count)
				{
					count = columnCount - index;
				}

				if (count == 0)
					return true;

				#region Edit
				Worksheet sheet = worksheet;
				int clearTopStart = _rangeRef.Column + index;
				int startRow = _rangeRef.Row;
				Reference oldRef = _rangeRef;

				if (count != columnCount)
				{
					NotifySlicerCacheChanged(index, index + count - 1, SlicerCache.ChangeReasons.Delete, null, notifyUI);
					sheet._actionManager.RemoveRange(ref _rangeRef, this);
					RemoveTableColumnsArray(index, count, ref adjustData);
					// Deleted columns start left of the table, so it also loses the columns before
					// it. Its left edge moves to removedColumn.
					if (removedColumn < _rangeRef.Column) //when target exists at previous column
					{
						_rangeRef.Column2 -= _rangeRef.Column - removedColumn + count;
						_rangeRef.Column = removedColumn;
					}
					else //when target exists at current column or after its column
					{
						_rangeRef.Column2 -= count;
					}

					AutoFilter af = _autoFilter;
					if (af != null)
					{
						af.RemoveColumns(index, count);
						UpdateAutoFilterRangeRef();
					}

					AdjustExpressionsForRange(ref adjustData, ref oldRef, StructuredObjectAction.RemoveColumns, AdjustType.DeleteColumns);
					sheet._actionManager.AddRange(ref _rangeRef, new ActionNode(this));
				}
				else
				{
					DeleteInternal(true, true, ref adjustData);
				}

				CalculationEngine calcEngine = sheet._workbookSet._calcEngine;
				bool isChangingStructuredObject = calcEngine._isChangingStructuredObject;
				calcEngine._isChangingStructuredObject = true;
				sheet.NotifyDataChanged(startRow, clearTopStart, oldRef.Row2, oldRef.Column2, true, ActionCategory.Data, false, true);
				calcEngine._isChangingStructuredObject = isChangingStructuredObject;
				#endregion Edit

				return true;
			}
			return false;
		}
		/// <summary>
		/// Drops count column definitions and their name-to-id entries. The remaining columns'
		/// formulas are moved left by count, as if the cells to the right of the removed block had
		/// shifted.
		/// </summary>
		internal void RemoveTableColumnsArray(int index, int count, ref AdjustExpressionData adjustData)
		{
			int last = index + count;
			Dictionary<string, uint> dict = _columnNamesToIDs;
			for (int i = index; i < last; ++i)
			{
				dict.Remove(_tableColumns[i]._name);
			}

			int oldColumnCount = _rangeRef.ColumnCount;
			TableColumn[] newTclmArray = new TableColumn[oldColumnCount - count];
			if (index != 0)
			{
				Array.Copy(_tableColumns, 0, newTclmArray, 0, index);
			}
			if (index != oldColumnCount)
			{
				Array.Copy(_tableColumns, last, newTclmArray, index, oldColumnCount - last);
			}

			int rangeColumn = _rangeRef.Column;
			Workbook book = worksheet._workbook;
			adjustData.SetParser(book._formulaEngine, workbookSet._calcEngine._evaluationContext);
			adjustData.ChangingSource = worksheet;
			adjustData.ContextSource = worksheet;
			adjustData.CellSource = worksheet;
			adjustData.Row = _rangeRef.Row;
			adjustData.RowCount = _rangeRef.RowCount;
			adjustData.Column = index + rangeColumn + count;
			adjustData.ToRow = adjustData.Row;//nomove
			adjustData.ToColumn = index + rangeColumn;//move left
			adjustData.ColumnCount = worksheet.ColumnCount - adjustData.Column;
			adjustData.StructuredObject = this;
			adjustData.Type = AdjustType.Move;
			for (int i = 0, len = newTclmArray.Length; i < len; i++)
			{
				Expression ex = newTclmArray[i]._expression;
				if (ex != null && ex.ContainsReference())
				{
					// ContextColumn is the column's position before the removal, because
					// references are adjusted from the old layout.
					adjustData.ContextRow = DataRow;
					if (i < index)
					{
						adjustData.ContextColumn = i + rangeColumn;
					}
					else
					{
						adjustData.ContextColumn = i + rangeColumn + count;
					}
					if (0 != (ex._exprFlags & ExpressionFlags.IsIdBased))
					{
						ex = CalculationEngine.MapIdToTableObject(ex, book);
						newTclmArray[i].SetExpression(ex.Move(ref adjustData));
					}
					else
					{
						newTclmArray[i]._expression = ex.Move(ref adjustData);
					}
				}
				if ((ex = newTclmArray[i]._totalsRowExpression) != null && ex.ContainsReference())
				{
					adjustData.ContextRow = TotalsRow;
					if (i < index)
					{
						adjustData.ContextColumn = i + rangeColumn;
					}
					else
					{
						adjustData.ContextColumn = i + rangeColumn + count;
					}
					if (0 != (ex._exprFlags & ExpressionFlags.IsIdBased))
					{
						ex = CalculationEngine.MapIdToTableObject(ex, book);
						newTclmArray[i].SetTotalsRowExpression(ex.Move(ref adjustData));
					}
					else
					{
						newTclmArray[i]._totalsRowExpression = ex.Move(ref adjustData);
					}
				}
			}
			_tableColumns = newTclmArray;
			_dataManager?.RemoveColumns(index, count);
		}

		/// <summary>
		/// Rewrites column formulas after a structure change. IntegratedDeleteColumns touches the
		/// columns after the range; DeleteColumns and RenameColumns touch the columns inside it.
		/// </summary>
		private void AdjustColumnExpressions(int index, int count, AdjustType type, ref AdjustExpressionData adjustData)
		{
			int tablesLeft = _rangeRef.Column;

			Workbook book = worksheet._workbook;
			adjustData.SetParser(book._formulaEngine, workbookSet._calcEngine._evaluationContext);
			adjustData.Column = index + tablesLeft;
			adjustData.ColumnCount = count;
			adjustData.Type = type;
			adjustData.ChangingSource = worksheet;
			adjustData.StructuredObject = this;
			adjustData.ContextRow = DataRow;
			adjustData.AffectedExprFlags = ExpressionFlags.IsIdBased;

			int l = index + count;
			int last;
			switch (type)
			{
				case AdjustType.IntegratedDeleteColumns:
					last = _rangeRef.ColumnCount;
					for (int i = l; i < last; i++)
					{
						Expression ex = _tableColumns[i]._expression;
						if (ex != null && ex.ContainsReference())
						{
							adjustData.ContextColumn = i + tablesLeft;
							if (0 != (ex._exprFlags & ExpressionFlags.IsIdBased))
							{
								ex = CalculationEngine.MapIdToTableObject(ex, book);
								_tableColumns[i].SetExpression(ex.RemoveColumns(ref adjustData));
							}
							else
							{
								_tableColumns[i]._expression = ex.RemoveColumns(ref adjustData);
							}
						}
					}
					break;
				case AdjustType.DeleteColumns:
				case AdjustType.RenameColumns:
					for (int i = index, end = index + count; i < end; ++i)
					{
						adjustData.ContextColumn = i + tablesLeft;
						Expression ex = _tableColumns[i]._expression;
						if (ex != null)
						{
							if (0 != (ex._exprFlags & ExpressionFlags.IsIdBased))
							{
								ex = CalculationEngine.MapIdToTableObject(ex, book);
								// The id-based path applies OnStructuredReferenceChanged once,
								// then stores the result.
								ex = ex.OnStructuredReferenceChanged(ref adjustData);
								_tableColumns[i].SetExpression(ex);
							}
							else
							{
								_tableColumns[i]._expression = ex.OnStructuredReferenceChanged(ref adjustData);
							}
						}
					}
					break;
			}
		}

		#region ITableRows Members

		#region PublicAPI-2019-J

		/// <summary>
		/// Deletes a specified number of rows in a table and returns the methods from <see cref="ActionResult{T}.Success" />.
		/// </summary>
		/// <param name="index">The index to the first row to be deleted in the table.</param>
		/// <param name="count">The number of rows to delete from the index.</param>
		/// <returns>The class of the target <see cref="Table" />.
		///The table can also be deleted even if it is unable to complete the deletion due to operation restrictions. In addition, although it was not possible to delete the table row, if part of the table is deleted, an exception is returned to <see cref="ActionResult{T}.Details" />.Perform a<see cref="DataChangedEvent" />event.</returns>
		/// <remarks> This method corresponds to the following range reference. [Table Name] : The sum of index of [@] and count of range reference based on [#Data ], [#data]</remarks>
		public ActionResult<Table> RemoveRows(int index, int count)
		{
			AdjustExpressionData adjustData = default;
			return RemoveRows(index, count, ref adjustData);
		}
		#endregion PublicAPI-2019-J
		#endregion ITableRows Members
		#endregion Private
	}
}
