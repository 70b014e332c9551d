/*
 * Provides a set of worksheet services: default preferred cell size, turning frozen panes into
 * header sheets on import, number format lookup, header detection for a range, finding the owner
 * of an auto filter, recomputing the default auto row height from column fonts, calc-engine
 * callbacks, and XML import/export of default axis data. ConvertFrozensToHeaders runs as a fixed
 * sequence. It clears array formulas, tables and boundary merges in the frozen band, copies the
 * band into the row or column header sheet, removes it from the grid, and then shifts the freeze
 * state and active selection. GetAutoFilter refines the range, asks FinAutoFilterOwner for an
 * owner and creates a filter only on request. Default axis data leaves through
 * ExportExtensionData, WriteDefaultAxisDatas and ExportDefaultAxisData. It returns through
 * ImportExtensionData, ImportDefaultAxis and ImportDefaultAxisData, and both directions act only
 * under the SpreadDesktopExtension key.
 */
using System;
using System.Xml;
using GrapeCity.Native;
using GrapeCity.Spreadsheet.Axis;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.Storages;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.Exchangeable;

namespace GrapeCity.Spreadsheet
{
	public partial class Worksheet : WorksheetBase, IChart, ISheet, IOutline, IProtection, NamedObjectCollection<Worksheet, Workbook>.IItem, IAutoFilterOwner, ISortOwner, GrapeCity.CalcEngine.ICalcWorksheet, GrapeCity.CalcEngine.IReferenceSource, IComparable, GrapeCity.CalcEngine.IStructuredObject, IEquatable<GrapeCity.CalcEngine.IStructuredObject>, IWorksheet, IExtensibleObject<Worksheet>, IExtension<Worksheet>, IComments, ICommentsThreaded, IHyperlinks, IPanes
	{
		/// <summary>
		/// Calculates and gets the preferred size of a cell.
		/// </summary>
		/// <param name="row">The row index of the base cell.</param>
		/// <param name="column">The column index of the base cell.</param>
		/// <param name="cfResult">The conditional formatting result to be applied to the cell. Refer to definition of <see cref="DataBarIconSetInformation"/>.</param>
		/// <param name="cellValue">This value will be used as the supposing base cell value for preferred size calculation. If this value is AutoMeasureValue.UseCurrentCell, current cell value will be used.</param>
		/// <param name="fixedSize">This value will used for calculation of the preferred size in the direction of the preferred size. For example, if you prefer height of the cell, then this size will taken as width.</param>
		/// <param name="preferHeight">if set to <c>true</c> for preferring the height of the cell, otherwise this parameter is used to specify the width.</param>
		/// <returns>Calculated preferred size. (Pay Attention: DO NOT COUNT the width of the borders or the padding value of the cell.)</returns>
		protected internal virtual int GetPreferredCellSize(int row, int column, ref CfExecutedResult cfResult, object cellValue, double fixedSize, bool preferHeight)
		{
			// This base version ignores the cell, the value, the cfResult and fixedSize. It
			// returns only the layout manager's default column width or default row height, picked
			// by preferHeight; being virtual, subclasses can replace it with real measuring.
			if (!preferHeight)
			{
				//
				// Calc preferred width
				//
				return _layoutManager.DefaultColumnWidth;
			}

			//
			// Calc preferred height
			//
			return _layoutManager.DefaultRowHeight;
		}

		#region Frozen panes stuff

		#region Freeze pane manipulation

		/// <summary>
		/// Moves frozen rows and columns out of the grid into the header sheets. A sheet with two
		/// frozen rows ends up with a two-row column header holding those rows, and its data starts
		/// at row 0. The two flags decide, separately, whether rows and columns are converted.
		/// </summary>
		internal virtual void ConvertFrozensToHeaders(ImportContext context, bool isTranslatedRows, bool isTranslatedCols)
		{
			var view = this._view;

			// Passed as the throw flag to both header resize calls below.
			const bool @throw = false;

			// Only frozen panes are converted; a sheet without FreezePanes set is left untouched.
			if (!view.FreezePanes) return;

			var self = this;

			var frozenRowCount = 0;
			var frozenColumnCount = 0;
			// When isTranslatedRows is false, frozenRowCount stays 0, so every later row step is
			// skipped even if SplitRow is nonzero. The same holds for columns below.
			if (isTranslatedRows)
			{
				frozenRowCount = view.SplitRow;
				if (frozenRowCount > 0)
				{
					// The column header receives as many rows as there are frozen rows, so the
					// copy below has room; for example, SplitRow 3 gives a three-row column
					// header.
					self._columnHeader.SetRowCount(frozenRowCount, @throw);
				}
			}

			if (isTranslatedCols)
			{
				frozenColumnCount = view.SplitColumn;
				if (frozenColumnCount > 0)
				{
					self._rowHeader.SetColumnCount(frozenColumnCount, @throw);
				}
			}

			#region Manipulations for existing stuffs.

			var layoutManager = self._layoutManager;
			var rowAxis = layoutManager._rowAxis;
			var mergedCells = layoutManager.MergedCells;

			var actionManager = self._actionManager;

			var rowCount = self._rowCount;
			var columnCount = self._columnCount;
			// One adjust-data value is shared by every ClearInternal and DeleteInternal call
			// below, so expression adjustments from all removals go through the same object.
			var hAdjustData = new GrapeCity.CalcEngine.AdjustExpressionData();

			ActionCategory ac;

			#region 1. Deletes stuffs in the frozen col area.
			// The column band is columns 0 to frozenColumnCount-1 across all rows. Array formulas,
			// tables and merges that touch it are dealt with before the band is copied and
			// deleted.
			if (frozenColumnCount > 0)
			{
				ArrayFormulaExpression[] ranges = actionManager.QueryObjects<ArrayFormulaExpression>(
					0,
					0,
					rowCount - 1,
					frozenColumnCount - 1,
					true,
					ActionObserverType.ArrayFormula,
					out int count);

				for (int i = 0; i < count; i++)
				{
					ArrayFormulaExpression range = ranges[i];
					Reference refer = range.Range;
					// The whole formula range is cleared on the worksheet that owns the formula,
					// including any part lying outside the band.
					range._worksheet.ClearInternal(refer._row, refer._column, refer.RowCount, refer.ColumnCount, BaseManipulationOptions.Formulas, ref hAdjustData, false, false, out ac);
				}

				var tables = actionManager.QueryObjects<Table>(
					0,
					0,
					rowCount - 1,
					frozenColumnCount - 1,
					true,
					ActionObserverType.Table,
					out count);

				for (int i = 0; i < count; i++)
				{
					var table = tables[i];
					// Each table found in the band is deleted outright, with the shared adjust
					// data passed by reference.
					table.DeleteInternal(true, false, ref hAdjustData);
				}

				Reference[] referList = null;
				int findCount = 0;
				if (mergedCells != null)
				{
					if (mergedCells.FindInternal(0, 0, rowCount - 1, frozenColumnCount - 1, ref referList, ref findCount))
					{
						var mergeArea = new Reference(0, 0, rowCount - 1, frozenColumnCount - 1);
						for (int i = 0; i < findCount; i++)
						{
							var area = referList[i];
							// Only merged areas that intersect the band but for which IsOverlapped
							// is false are unmerged. Areas where IsOverlapped holds keep their
							// merge and travel with the copy.
							if (!area.IsOverlapped(ref mergeArea) && area.IsIntersected(ref mergeArea))
							{
								mergedCells.UnMerge(area._row, area._column, area._row2, area._column2, false);
							}
						}
					}
				}
			}
			#endregion Deletes stuffs in the frozen col area

			#region 2. Deletes stuffs in the frozen row area
			// The same three clean-up steps repeated for the row band, rows 0 to frozenRowCount-1
			// across all columns. The top-left corner lies in both bands and is queried twice.
			if (frozenRowCount > 0)
			{
				ArrayFormulaExpression[] ranges = actionManager.QueryObjects<ArrayFormulaExpression>(
					0,
					0,
					frozenRowCount - 1,
					columnCount - 1,
					true,
					ActionObserverType.ArrayFormula,
					out int count);

				for (int i = 0; i < count; i++)
				{
					ArrayFormulaExpression range = ranges[i];
					Reference refer = range.Range;
					range._worksheet.ClearInternal(refer._row, refer._column, refer.RowCount, refer.ColumnCount, BaseManipulationOptions.Formulas, ref hAdjustData, false, false, out ac);
				}

				var tables = actionManager.QueryObjects<Table>(
					0,
					0,
					frozenRowCount - 1,
					columnCount - 1,
					true,
					ActionObserverType.Table,
					out count);

				for (int i = 0; i < count; i++)
				{
					var table = tables[i];
					table.DeleteInternal(true, false, ref hAdjustData);
				}

				Reference[] referList = null;
				int findCount = 0;
				if (mergedCells != null)
				{
					if (mergedCells.FindInternal(0, 0, frozenRowCount - 1, columnCount - 1, ref referList, ref findCount))
					{
						var mergeArea = new Reference(0, 0, frozenRowCount - 1, columnCount - 1);
						for (int i = 0; i < findCount; i++)
						{
							var area = referList[i];
							if (!area.IsOverlapped(ref mergeArea) && area.IsIntersected(ref mergeArea))
							{
								mergedCells.UnMerge(area._row, area._column, area._row2, area._column2, false);
							}
						}
					}
				}
			}
			#endregion Deletes stuffs in the frozen row area
			#endregion Manipulations for existing stuffs.

			#region Copies the frozen rows and cols to the headers area
			if (frozenColumnCount > 0)
			{
				// Copies the first frozenColumnCount columns into the row header sheet at column
				// 0. Row arguments of -1 are used throughout, and values, formulas, formatting and
				// number formats are copied.
				self.Copy(-1, 0, -1, 0, -1, frozenColumnCount, ManipulationOptions.Values | ManipulationOptions.Formulas | ManipulationOptions.Formatting | ManipulationOptions.NumberFormats, (Worksheet)self._rowHeader);
				// ICellInfo does not have a method for getting DefaultSize so we should get it from worksheet.
				var defaultWidth = self._layoutManager._columnAxis.DefaultSize;
				var rowHeaderColumnAxis = self._rowHeader._layoutManager._columnAxis;
				// Header columns without an explicit size get the worksheet's default column
				// width, so the header matches the grid it came from. Sizes that were set
				// explicitly are left as they are.
				for (var i = 0; i < frozenColumnCount; i++)
				{
					if (!rowHeaderColumnAxis.IsSizeSet(i))
					{
						rowHeaderColumnAxis.SetSize(i, defaultWidth);
					}
				}
			}
			if (frozenRowCount > 0)
			{
				// Mirror of the column copy: the first frozenRowCount rows go into the column
				// header sheet, with column arguments of -1.
				self.Copy(0, -1, 0, -1, frozenRowCount, -1, ManipulationOptions.Values | ManipulationOptions.Formulas | ManipulationOptions.Formatting | ManipulationOptions.NumberFormats, (Worksheet)self._columnHeader);
				// ICellInfo does not have a method for getting DefaultSize so we should get it from worksheet.
				var defaultHeight = self._layoutManager._rowAxis.DefaultSize;
				var columnHeaderRowAxis = self._columnHeader._layoutManager._rowAxis;
				// Unsized header rows take the worksheet's default row height, for the same reason
				// as the columns above.
				for (var i = 0; i < frozenRowCount; i++)
				{
					if (!columnHeaderRowAxis.IsSizeSet(i))
					{
						columnHeaderRowAxis.SetSize(i, defaultHeight);
					}
				}
			}
			#endregion Copies the frozen rows and cols to the headers area

			#region Deletes the frozen cols and rows
			// Deletion comes only after both copies, because the copies read from these rows and
			// columns.
			if (frozenColumnCount > 0)
			{
				self.RemoveColumns(0, frozenColumnCount, false);
			}
			if (frozenRowCount > 0)
			{
				self.RemoveRows(0, frozenRowCount, false);
			}
			#endregion Deletes the frozen cols and rows

			#region Corrects all view info

			#region 1. Corrects frozen position
			// When both bands were converted, freezing is switched off and the pane offsets are
			// zeroed. When only one was converted, only that split is cleared, so a row freeze
			// that was not translated stays active.
			if (frozenColumnCount > 0)
			{
				if (frozenRowCount > 0)
				{
					self._view.FreezePanes = false;
					self._view._paneTop = self._view._paneLeft = 0;
				}
				else
				{
					self._view.SplitColumn = 0;
				}
			}
			else if (frozenRowCount > 0)
			{
				self._view.SplitRow = 0;
			}
			#endregion Corrects frozen position

			#region 2. Translates the other view informations
			// The view is adjusted only when something was actually removed. Only the active
			// pane's selection is shifted.
			if (frozenColumnCount > 0 || frozenRowCount > 0)
			{
				// 2.2. Selections:
				var activeSelIndex = _view._activePane;
				Selection activeSel = _view._selections[activeSelIndex];
				int count = activeSel._selectionLength;
				if (count > 0)
				{
					Reference[] sqrefs = activeSel._sqref;
					for (int i = 0; i < count; i++)
					{
						// Moves all selection up by frozenRowCount.
						sqrefs[i].TranslateTo(-frozenRowCount, -frozenColumnCount);

						// Removes invalid Range
						if (sqrefs[i].Column < 0 || sqrefs[i].Row < 0)
						{
							// A range whose start became negative is dropped by shifting the
							// remaining entries one place left. For example, with count 3 and
							// entry 1 invalid, entry 2 moves to slot 1 and count becomes 2.
							if (i < count - 1)
							{
								var start = i + 1;
								Array.Copy(sqrefs, start, sqrefs, i, count - start);
							}
							// Stepping i back re-examines the entry that was just shifted into
							// slot i.
							i--;
							count--;
						}
					}

					// The selection never becomes empty: if every range was dropped, slot 0 is
					// reset to a default Reference and the length is set to 1.
					if (count == 0)
					{
						sqrefs[0] = default;
						activeSel._selectionLength = 1;
					}
					else
					{
						activeSel._selectionLength = count;
					}

					// The active cell shifts by the same amounts and is clamped at 0, so an active
					// cell that sat inside the frozen band lands on row or column 0.
					_view._selections[activeSelIndex]._activeRow = Math.Max(_view._selections[activeSelIndex]._activeRow - frozenRowCount, 0);
					_view._selections[activeSelIndex]._activeColumn = Math.Max(_view._selections[activeSelIndex]._activeColumn - frozenColumnCount, 0);
				}
			}
			#endregion 2. Translates the other view informations

			#endregion Corrects all view info

			// Pending expression finalization runs right away, unless the calc engine currently
			// prevents changes to expression range structure.
			var calcEngine = _workbookSet._calcEngine;
			if (!calcEngine.IsPreventChangingExpressionRangeStructure)
			{
				calcEngine.ExecutePendingFinalize(false, false);
			}
		}
		#endregion Freeze pane manipulation
		#endregion Frozen panes stuff

		/// <summary>
		/// Gets the number format instance which is used to format the content of the specified cell.
		/// </summary>
		/// <param name="row">The zero - based row index of the cell.</param>
		/// <param name="column">The zero - based column index of the cell.</param>
		/// <returns>The instance of the number foramt. If there is no number format is applied to the specified cell, null will be returned.</returns>
		public NumberFormat GetNumberFormat(int row, int column)
		{
			return GetNumberFormat(row, column, out var _);
		}

		/// <summary>
		/// Gets the number format instance which is used to format the content of the specified cell.
		/// </summary>
		/// <param name="row">The zero-based row index of the cell.</param>
		/// <param name="column">The zero-based column index of the cell.</param>
		/// <param name="isQuoted">Returns whether the cell has a quote prefix.</param>
		/// <returns>The instance of the number foramt. If there is no number format is applied to the specified cell, null will be returned.</returns>
		public NumberFormat GetNumberFormat(int row, int column, out bool isQuoted)
		{
			// Resolves the cell's composite style through the workbook compositors, starting from
			// StyleData.Empty. Both the quote-prefix flag and the number format id come from that
			// single result.
			StyleData styleData = StyleData.Empty;
			_styleStorage.GetCompositeInfo(_workbook._styles._compositors, row, column, ref styleData, false);
			isQuoted = (styleData._state & StyleDataState.QuotePrefix) != 0;
			var numberFormatID = styleData._numberFormatID;
			// A negative format id means no format was resolved, and NumberFormat.Empty is
			// returned; otherwise the id is looked up in the workbook number format table.
			return numberFormatID < 0 ? NumberFormat.Empty : _styleStorage._workbookStyleStorage._numberFormats.Get(numberFormatID);
		}

		/// <summary>
		/// Determines whether the region contains headers.
		/// </summary>
		/// <param name="row">The zero - based row index of the start point of the region.</param>
		/// <param name="column">The zero - based column index of the start point of the region.</param>
		/// <param name="row2">The zero - based row index of the end point of the region.</param>
		/// <param name="column2">The zero - based column index of the end point of the region.</param>
		/// <returns><c>true</c> if the region contains headers, otherwise, <c>false</c>.</returns>
		public bool HasHeaders(int row, int column, int row2, int column2)
		{
			// At most three rows are examined. For example, row 10 with row2 50 is cut to rows 10
			// to 12: the candidate header row and up to two rows below it.
			if ((row2 - row) > 2)
			{
				row2 = row + 2;
			}

			var storage = this._dataStorage;
			// Formulas in the range are calculated first, so formula cells report their computed
			// types in the checks below.
			storage.EnsureCalculated(this._workbookSet._calcEngine._evaluationContext,
				row, column, row2, column2, this._workbookSet._calcEngine._evaluationContext._enableSpilledArray, true, true, false);

			var headerColumn = column;
			var jumper = default(ColumnDataJumper);
			// The jumper starts at the first non-empty column in the range; null means every
			// column is empty, and the method returns false.
			var columnData = jumper.Init(this, column, column2, row, row2, true, true);
			if (columnData != null)
			{
				// The header type comes from the first non-empty column only. Numeric kinds
				// collapse to Double and Char collapses to String, so later comparisons work by
				// category rather than exact storage type.
				var objectType = columnData.GetRepresentedDataType(row);

				switch (objectType)
				{
					case ColumnData.DataType.Empty:
						return false;

					case ColumnData.DataType.SByte:
					case ColumnData.DataType.Byte:
					case ColumnData.DataType.Int16:
					case ColumnData.DataType.UInt16:
					case ColumnData.DataType.Int32:
					case ColumnData.DataType.UInt32:
					case ColumnData.DataType.Single:
					case ColumnData.DataType.Int64:
					case ColumnData.DataType.UInt64:
					case ColumnData.DataType.Decimal:
						objectType = ColumnData.DataType.Double;
						break;
					case ColumnData.DataType.Char:
						objectType = ColumnData.DataType.String;
						break;
					default:
						break;
				}

				bool dataChanged = false;

				column = columnData.ColumnIndex;
				do
				{
					// headerColumn is the next column that is expected to be filled. If any column
					// between column and column2 is empty, the data is not contiguous and the
					// range is treated as having no headers.
					if (column != headerColumn)
					{
						return false;
					}

					++headerColumn;

					// Goes through every data block of the current column over the examined rows.
					// An empty block ends the check with false, and any block whose category
					// differs from the header row's sets dataChanged.
					while (jumper.MoveNextBlock())
					{
						switch (jumper.DataType)
						{
							case ColumnData.DataType.Empty:
								return false;
							case ColumnData.DataType.Object:
								dataChanged |= objectType != ColumnData.DataType.Object;
								break;
							case ColumnData.DataType.Boolean:
								dataChanged |= objectType != ColumnData.DataType.Boolean;
								break;
							case ColumnData.DataType.Error:
								dataChanged |= objectType != ColumnData.DataType.Error;
								break;
							case ColumnData.DataType.SByte:
							case ColumnData.DataType.Byte:
							case ColumnData.DataType.Int16:
							case ColumnData.DataType.UInt16:
							case ColumnData.DataType.Int32:
							case ColumnData.DataType.UInt32:
							case ColumnData.DataType.Single:
							case ColumnData.DataType.Double:
							case ColumnData.DataType.Int64:
							case ColumnData.DataType.UInt64:
							case ColumnData.DataType.Decimal:
								dataChanged |= objectType != ColumnData.DataType.Double;
								break;
							case ColumnData.DataType.TimeSpan:
								dataChanged |= objectType != ColumnData.DataType.TimeSpan;
								break;
							case ColumnData.DataType.DateTime:
								dataChanged |= objectType != ColumnData.DataType.DateTime;
								break;
							case ColumnData.DataType.Char:
							case ColumnData.DataType.String:
								dataChanged |= objectType != ColumnData.DataType.String;
								break;
							// A formula block can mix result types, so each row in the block is
							// checked on its calculated type. entryIndex is the row's offset
							// inside the block's entry.
							case ColumnData.DataType.Formula:
								var entries = columnData._dataBlock.Values;
								var rowIndex = jumper.RowIndex;
								var entryIndex = rowIndex - entries[jumper.EntryIndex].RowIndex;

								while (rowIndex <= jumper.RowIndex2)
								{
									var calculatedType = entries[jumper.EntryIndex].GetRepresentedDataType(columnData, rowIndex, entryIndex);
									if (calculatedType == 0) //ColumnData.DataType.Empty
									{
										return false;
									}
									else
									{
										dataChanged |= objectType != calculatedType;
									}
									rowIndex++;
									entryIndex++;
								}
								break;
						}
					}
				} while ((columnData = jumper.MoveNextNonEmptyColumn()) != null &&
						 (column = columnData.ColumnIndex) <= column2);

				// True only when some row differs in type from the header row and every column up
				// to column2 was visited. A text header over numbers in columns A to C gives true,
				// while all-text columns give false.
				return dataChanged && headerColumn > column2;
			}

			return false;
		}

		/// <summary>
		/// With no tables, the worksheet itself owns the filter. If exactly one table is found and
		/// IsOverlapped holds between the range and that table, the table is the owner. Any other
		/// table hit, such as two tables or one that fails IsOverlapped, returns null, and then no
		/// filter is returned.
		/// </summary>
		internal IAutoFilterOwner FinAutoFilterOwner(int row, int column, int row2, int column2)
		{
			if (_listTables != null)
			{
				var withinTables = _actionManager.QueryObjects<Table>(row, column, row2, column2, true, ActionObserverType.Table, out int count);
				if (count > 0)
				{
					if (count == 1)
					{
						var reference = new Reference(row, column, row2, column2);
						if (reference.IsOverlapped(ref withinTables[0]._rangeRef))
						{
							return withinTables[0];
						}
					}
					return null;
				}
			}

			return this;
		}
		internal AutoFilter GetAutoFilter(int row, int column, int row2, int column2, bool create, out IAutoFilterOwner owner)
		{
			// The range is refined before the owner lookup, so both the lookup and any new filter
			// use the refined bounds.
			RefineAccessibleRangeReference(ref row, ref column, ref row2, ref column2);

			owner = FinAutoFilterOwner(row, column, row2, column2);
			if (null != owner)
			{
				var af = owner.AutoFilter;
				// A filter is created only when create is true and the owner has none. The new
				// filter is then reported to the owner through its own OnAutoFilterCreated, picked
				// by whether the owner is a Worksheet or a Table.
				if (create && null == af)
				{
					af = owner.CreateAutoFilter(this, row, column, row2, column2);

					if (owner is Worksheet worksheet)
					{
						worksheet.OnAutoFilterCreated(af);
					}
					else if (owner is Table table)
					{
						table.OnAutoFilterCreated();
					}
				}
				return af;
			}
			return null;
		}

		/// <summary>
		/// Updates the auto-size height after importing.
		/// </summary>
		internal void UpdateAutoSizeAfterImport()
		{
			// Applies only to plain worksheets whose default row size is not custom; an explicit
			// default height is never overwritten here.
			if (Type == _WorksheetType.Worksheet)
			{
				var rowAxis = _layoutManager._rowAxis;
				if ((rowAxis._defaultAxisData.BooleanProperties & AxisData.BooleanProps.CustomSize) == 0)
				{
					var preferHeight = CalculatePreferredFontRowHeight();
					var workbook = _workbook;
					var normalPreferHeight = workbook._styles.GetPreferredNormalLineHeight(false); // default font line height
					// Takes the larger of the normal style line height and the tallest
					// column-style font. When no column styles exist,
					// CalculatePreferredFontRowHeight returns -1 and the normal height wins.
					var rowHeight = Math.Max(normalPreferHeight, preferHeight);
					AdjustSizeWithGridLineAndBorder(ref rowHeight);
					rowAxis.AutoSize = rowHeight; // update default autoSize
				}
			}
		}

		/// <summary>
		/// Empty hook; subclasses may enlarge the height for grid lines and borders before it
		/// becomes the default auto size.
		/// </summary>
		internal virtual void AdjustSizeWithGridLineAndBorder(ref int preferHeight) { }

		/// <summary>
		/// Measures the fonts of the column-style blocks and returns the greatest preferred row
		/// height, normalized to 96 DPI, or -1 when there are no column style blocks.
		/// </summary>
		private int CalculatePreferredFontRowHeight()
		{
			var maxPreferHeight = -1;

			var storage = this._styleStorage;
			var styles = storage._workbookStyleStorage;
			var styleDatas = styles._styleDatas;
			var fonts = styles._fonts;
			var workbook = this._workbook;
			var colStyleRange = storage._columnStyles;
			int index;
			// Passing -1 fetches the first non-empty block; each later block is fetched from the
			// previous index until a negative index ends the loop.
			if ((index = colStyleRange.NextNonEmptyBlockByIndex(-1,
					out int begin, out int end, out int styleId)) >= 0)
			{
				var isFlattenStyles = workbook._styles.IsFlattenStyles;
				WindowsGraphics graphics = WindowsGraphics.GetMeasuringGraphics(workbook);
				WindowsFont destFont = null;

				int maxFontID = int.MinValue;

				do
				{
					StyleData styleData = styleDatas.Get(styleId);
					// Named styles are resolved into the style data unless the workbook uses
					// flattened styles.
					if (!isFlattenStyles && (styleData._name != null))
					{
						storage.LookupNamedStyle(ref styleData);
					}

					if (styleData._fontID != int.MinValue)
					{
						// Resolves the full composite style for the block's first column, with row
						// -1 as the row argument.
						storage.GetCompositeInfo(storage._workbookStyleStorage._styles._compositors, -1, begin, ref styleData, false);
						// maxFontID holds the font id measured last, so measuring happens only
						// when the font changes from the previous block. A font that comes back
						// after a different one is measured again.
						if (maxFontID != styleData._fontID)
						{
							var font = fonts.Get(styleData._fontID);
							if (font._themeFont != ThemeFont.None)
								workbook.Theme.GetRenderFont(workbook, ref font);
							var ff = graphics.GetWindowsFont(font, 0, true);
							// Only one measuring font is kept alive: the previous one is deleted
							// before it is replaced.
							if (destFont != null)
								graphics.Delete(destFont);
							destFont = ff;
							maxFontID = styleData._fontID;
							var preferHeight = graphics.GetPreferredRowHeight(destFont);
							if (graphics.DeviceDpiY != 96)
								preferHeight = (int)Math.Ceiling(preferHeight * 96f / graphics.DeviceDpiY);
							if (maxPreferHeight < preferHeight)
								maxPreferHeight = preferHeight;
						}
					}
				} while ((index = colStyleRange.NextNonEmptyBlock(index, out begin, out end, out styleId)) >= 0);
				// The last font and the measuring graphics are released only when at least one
				// block existed; without blocks, neither was created.
				if (destFont != null)
					graphics.Delete(destFont);
				graphics.Dispose();
			}
			return maxPreferHeight;
		}

		void GrapeCity.CalcEngine.ICalcWorksheet.GetSpilledArrayReference(GrapeCity.CalcEngine.EvaluationContext farGCC, int row, int column, GrapeCity.CalcEngine.Value value)
		{
			// The context is cast to SpreadEvaluationContext, so any other context type causes an
			// InvalidCastException.
			GetSpilledArrayReference((SpreadEvaluationContext)farGCC, row, column, value);
		}

		bool GrapeCity.CalcEngine.ICalcWorksheet.IsSpillable(int row, int column, int lastRow, int lastColumn)
		{
			var columnData = _dataStorage[column];
			var blockIndex = columnData.GetExpressionRangeIndex(row);
			// Looks up the expression range block that covers the row in that column and passes
			// its index on. The extra output of the overload is discarded.
			return this.IsSpillable(row, column, lastRow, lastColumn, blockIndex, out var _);
		}

		internal int GetDisplayNumberFormatId(int row, int column)
		{
			var styleId = _styleStorage.GetManualFlattenStyleDataId(row, column);
			// Returns 0 when no manual flattened style exists, and clamps a negative number format
			// id up to 0.
			return styleId == int.MinValue ? 0 : Math.Max(0, this._workbook._styles._workbookStyleStorage._styleDatas._valueLookup[styleId]._numberFormatID);
		}

		int GrapeCity.CalcEngine.ICalcWorksheet.GetDisplayNumberFormatId(int row, int column)
		{
			return GetDisplayNumberFormatId(row, column);
		}

		/// <summary>
		/// Determines whether the specified range has array formula.
		/// </summary>
		/// <param name="reference">Specify the cell range to be checked.</param>
		/// <returns><c>true</c> if the range contains an array formula; otherwise, <c>false</c>.</returns>
		public bool ContainsArrayFormula(Reference reference)
		{
			// Any array formula found in the rectangle by the query makes the result true.
			if (_actionManager.QueryObject<ArrayFormulaExpression>(reference.Row, reference.Column, reference.Row2, reference.Column2, ActionObserverType.ArrayFormula) != null)
				return true;
			return false;
		}

		internal sealed override bool RequireCalculationCallback
		{
			// A callback is needed when the data storage asks for one or when any table is bound
			// to data.
			get { return _dataStorage._requireCalculationCallback || (_listTables != null && _listTables.HasBindingTable()); }
		}

		/// <summary>
		/// After a cell is calculated, its value is pushed into a bound table's data source when
		/// the cell lies in a bound column within the table's data rows. The storage callback then
		/// always runs.
		/// </summary>
		internal sealed override void CalculationCallback(int row, int column)
		{
			if (_listTables != null && _listTables.HasBindingTable())
			{
				var table = _listTables.Find(row, column);

				if (table != null && table.IsBinding())
				{
					var dataManager = table._dataManager;

					// Converts the sheet column to a table-relative column; for example, a table
					// starting at column 3 and a cell in column 5 give 2.
					var tableColumn = column - table._rangeRef._column;

					if (dataManager.IsColumnBound(tableColumn))
					{
						var tableRow = row - table.DataRow;

						// Rows outside the table's data rows are skipped, so nothing above DataRow
						// or past the data row count is written back.
						if (tableRow >= 0 && tableRow < table.DataRowCount)
						{
							dataManager.SetValueWithoutCheckingBound(tableRow, tableColumn, GetValue(row, column), false, true, false, true);
						}
					}
				}
			}
			_dataStorage.CalculationCallback(row, column);
		}

		/// <summary>
		/// Ties this extension to the SpreadDesktopExtension key; attaching and detaching have
		/// nothing to do.
		/// </summary>
		Guid IExtension<Worksheet>.Key { get { return Signatures.SpreadDesktopExtension; } }

		void IExtension<Worksheet>.Attach(Worksheet target) { }

		void IExtension<Worksheet>.Detach(Worksheet target) { }

		void IExtension<Worksheet>.ImportExtensionData(XmlReader reader, GrapeCity.IO.Packaging.PackagePart packagePart, ImportContext context, IExtensibleObject<Worksheet> target, Guid key)
		{
			ImportExtensionData(reader, packagePart, context, target, key);
		}

		/// <summary>
		/// Imports the extension data of the worksheet.
		/// </summary>
		/// <param name="reader">The XmlReader object.</param>
		/// <param name="packagePart">package part.</param>
		/// <param name="context">The import context for the xml base document.</param>
		/// <param name="extensibleObject">The extensible object.</param>
		/// <param name="key">Specifies kind of the extension.</param>
		protected void ImportExtensionData(XmlReader reader, GrapeCity.IO.Packaging.PackagePart packagePart, ImportContext context, IExtensibleObject<Worksheet> extensibleObject, Guid key)
		{
			// Extension data under any other key is ignored here.
			if (key.Equals(Signatures.SpreadDesktopExtension))
			{
				ImportDefaultAxis(reader, context, (Worksheet)extensibleObject);
			}
		}

		bool IExtension<Worksheet>.IsRequiredExport(ExportContext context, Guid key)
		{
			// Default axis data is exported only when the Exchangeable option is set.
			return (context.Options & ExportOptions.Exchangeable) != 0;
		}

		void IExtension<Worksheet>.ExportExtensionData(XmlWriter writer, ExportContext context, IExtensibleObject<Worksheet> target, Guid key)
		{
			ExportExtensionData(writer, context, target, key);
		}

		/// <summary>
		/// Exports the extension information of the worksheet as xml format.
		/// </summary>
		/// <param name="writer">The XmlWriter object.</param>
		/// <param name="context">The ExportContext object.</param>
		/// <param name="extensibleObject">The extensible object.</param>
		/// <param name="key">Specifies kind of the extension.</param>
		protected void ExportExtensionData(XmlWriter writer, ExportContext context, IExtensibleObject<Worksheet> extensibleObject, Guid key)
		{
			if (key.Equals(Signatures.SpreadDesktopExtension))
			{
				this.WriteDefaultAxisDatas(writer, context, (Worksheet)extensibleObject);
			}
		}

		private void WriteDefaultAxisDatas(XmlWriter writer, ExportContext context, Worksheet self)
		{
			var colAxisData = self._layoutManager._columnAxis._defaultAxisData;
			var rowAxisData = self._layoutManager._rowAxis._defaultAxisData;

			// The wrapper element is written only when at least one axis has flags set, so a sheet
			// with untouched defaults writes nothing.
			if (colAxisData.Flags != default || rowAxisData.Flags != default)
			{
				writer.WriteStartElement("defaultAxisDatas");

				ExportDefaultAxisData("colAxisData", self._layoutManager._columnAxis, writer, context);
				ExportDefaultAxisData("rowAxisData", self._layoutManager._rowAxis, writer, context);

				writer.WriteEndElement();
			}
		}

		internal void ExportDefaultAxisData(string name, WorksheetAxisStorage axisStorage, XmlWriter writer, ExportContext context)
		{
			var defaultAxisData = axisStorage._defaultAxisData;
			// An axis with no flags is skipped, even when the other axis was written.
			if (defaultAxisData.Flags != default)
			{
				writer.WriteStartElement(name);

				if ((defaultAxisData.Flags & AxisDataFlags.Hidden) != 0)
				{
					writer.WriteAttributeString("hidden", (defaultAxisData.BooleanProperties & AxisData.BooleanProps.Hidden) != 0 ? "1" : "0");
				}

				if ((defaultAxisData.Flags & AxisDataFlags.Resizable) != 0)
				{
					writer.WriteAttributeString("resizable", (defaultAxisData.BooleanProperties & AxisData.BooleanProps.Resizable) != 0 ? "1" : "0");
				}

				// Size mode comes from BooleanProperties, not Flags. customSize takes precedence,
				// and bestFit is written only when customSize is absent; import keeps this rule no
				// matter the attribute order.
				if ((defaultAxisData.BooleanProperties & AxisData.BooleanProps.CustomSize) != 0)
				{
					writer.WriteAttributeString("customSize", "1");
				}
				else if ((defaultAxisData.BooleanProperties & AxisData.BooleanProps.BestFit) != 0)
				{
					writer.WriteAttributeString("bestFit", "1");
				}

				if ((defaultAxisData.Flags & AxisDataFlags.MergePolicy) != 0)
				{
					// Merge policy is written as a single letter: a for Always, r for Restricted,
					// n for anything else. The import reads back a and r, and treats any other
					// letter as None.
					writer.WriteAttributeString("mergePolicy",
						defaultAxisData.MergePolicy == MergePolicy.Always ? "a"
						: defaultAxisData.MergePolicy == MergePolicy.Restricted ? "r"
						: "n");
				}

				if ((defaultAxisData.Flags & AxisDataFlags.Extended) != 0)
				{
					writer.WriteStartElement("extdata");
					// Extended data is written as an extension list inside its own extdata
					// element.
					writer.WriteExtension(context, null, defaultAxisData.ExtendedData);
					writer.WriteEndElement();
				}

				writer.WriteEndElement();
			}
		}

		internal void ImportDefaultAxis(XmlReader reader, ImportContext context, Worksheet worksheet)
		{
			var isEmpty = reader.IsEmptyElement;

			if (!isEmpty)
			{
				// Reads child elements until a non-element node is reached and dispatches
				// colAxisData and rowAxisData; other names are passed over.
				while (reader.Read() && reader.NodeType == XmlNodeType.Element)
				{
					isEmpty = reader.IsEmptyElement;
					switch (reader.Name)
					{
						case "colAxisData":
							var columnAxis = worksheet._layoutManager._columnAxis;
							ImportDefaultAxisData(reader, context, columnAxis);
							break;
						case "rowAxisData":
							var rowAxis = worksheet._layoutManager._rowAxis;
							ImportDefaultAxisData(reader, context, rowAxis);
							break;
						default:
							break;
					}
				}
				// isEmpty now reflects the last child element read, and one extra Read is done
				// when that child was not empty.
				if (!isEmpty)
				{
					reader.Read();
				}
			}
		}

		/// <summary>
		/// Parses the attributes into local mask, props and mergePolicy values, then applies them.
		/// After that, child elements are scanned for extdata.
		/// </summary>
		internal void ImportDefaultAxisData(XmlReader reader, ImportContext context, WorksheetAxisStorage axisStorage)
		{
			var isEmpty = reader.IsEmptyElement;
			if (reader.MoveToFirstAttribute())
			{
				var mask = AxisDataFlags.Empty;
				var props = AxisData.BooleanProps.None;
				var mergePolicy = MergePolicy.None;

				do
				{
					switch (reader.LocalName)
					{
						case "bestFit":
							// bestFit is ignored once customSize has been seen, and customSize
							// clears BestFit, so CustomSize wins whichever attribute comes first.
							if ((props & AxisData.BooleanProps.CustomSize) == 0 && reader.ReadAttributeAsBoolean())
							{
								props |= AxisData.BooleanProps.BestFit;
							}
							break;
						case "customSize":
							if (reader.ReadAttributeAsBoolean())
							{
								props &= ~AxisData.BooleanProps.BestFit;
								props |= AxisData.BooleanProps.CustomSize;
								mask |= AxisDataFlags.Size;
							}
							break;
						case "hidden":
							if (reader.ReadAttributeAsBoolean())
							{
								// The hidden flag is set in the mask only when the value is true,
								// whereas resizable always sets its mask bit, so an explicit false
								// for resizable is kept as a flagged false.
								mask |= AxisDataFlags.Hidden;
								props |= AxisData.BooleanProps.Hidden;
							}
							break;
						case "resizable":
							mask |= AxisDataFlags.Resizable;
							if (reader.ReadAttributeAsBoolean())
							{
								props |= AxisData.BooleanProps.Resizable;
							}
							break;
						case "mergePolicy":
							mask |= AxisDataFlags.MergePolicy;
							// The first letter selects the policy; any letter other than a or r
							// leaves None, while the MergePolicy mask bit stays set.
							switch (reader.Value[0])
							{
								case 'a':
									mergePolicy = MergePolicy.Always;
									break;
								case 'r':
									mergePolicy = MergePolicy.Restricted;
									break;
							}
							break;
					}
				} while (reader.MoveToNextAttribute());

				// All three default fields are overwritten together, and only when some attribute
				// produced a flag or property; otherwise the existing defaults stay.
				if (props != default || mask != default)
				{
					axisStorage._defaultAxisData.Flags = mask;
					axisStorage._defaultAxisData.BooleanProperties = props;
					axisStorage._defaultAxisData.MergePolicy = mergePolicy;
				}
			}

			if (!isEmpty)
			{
				var factoryObject = axisStorage._worksheet._workbookSet._factory;
				while (reader.Read() && reader.NodeType == XmlNodeType.Element)
				{
					isEmpty = reader.IsEmptyElement;
					if (reader.LocalName == "extdata")
					{
						// The extension data object comes from the factory and is stored at index
						// -1, the slot used for the axis default. The same factory call is used
						// for both the column axis and the row axis.
						var defaultAxis = factoryObject.CreateRowAxisExtendData();
						OpenXmlHelper.ReadExtensionList(reader, context, defaultAxis, Signatures.SpreadDesktopExtension);
						axisStorage.SetImportingExtendedData(-1, defaultAxis);
					}
					else if (!isEmpty)
					{
						// Other non-empty children are skipped in full, so reading continues at
						// the next sibling.
						OpenXmlHelper.IgnoreReadingElement(reader);
					}
				}
			}
		}

		internal void ImportSheetId(int id)
		{
			// The sheet id is stored first; the drawing's legacy id is initialized afterwards,
			// only when a drawing exists.
			_sheetId = id;
			_drawing?.InitLegacyId();
		}

	}

}
