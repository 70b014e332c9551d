/*
 * Widens a rectangular sheet range until merged blocks, tables, array formulas, conditional
 * formats, validations, hyperlink ranges and, optionally, shapes that touch it lie wholly inside,
 * then returns that range as row, column and counts. After a table move or copy, slicers tied to
 * the moved tables and linked drawings left uncopied are rebuilt or reattached in the target
 * worksheet, using the table list and object list carried in the shared ActionData. Other helpers
 * answer queries about locked cells, pinned rows and columns, neighbouring non-empty cells and
 * formula evaluation, each expanding a negative row or column start to the full sheet axis where
 * it handles one.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.Conditional;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Slicers;
using GrapeCity.Spreadsheet.Storages;

namespace GrapeCity.Spreadsheet
{
	public partial class Worksheet
	{
		/// <summary>
		/// Returns the grown range through the ref parameters, or all four set to -1 when a count
		/// exceeds the sheet size. For example, with _rowCount 100, backupRow 98 and backupRowCount
		/// 5, the enabled feature clips the count to 2; a count of 150 instead yields -1
		/// everywhere.
		/// </summary>
		public void FindBackupRange(ref int backupRow, ref int backupColumn, ref int backupRowCount, ref int backupColumnCount, bool clear = false, bool valueOnly = false, bool includingShape = false)
		{
			if (Workbook.Features.PastingExceededValues == PastingExceededValues.Enabled)
			{
				// Clipping runs before the size check, so with the feature enabled an oversized
				// range shrinks to fit rather than being rejected.
				if (backupColumn + backupColumnCount > _columnCount)
				{
					backupColumnCount = _columnCount - backupColumn;
				}
				if (backupRow + backupRowCount > _rowCount)
				{
					backupRowCount = _rowCount - backupRow;
				}
			}
			if (backupRowCount > _rowCount || backupColumnCount > _columnCount)
			{
				backupRow = (backupColumn = (backupRowCount = (backupColumnCount = -1)));
				return;
			}
			Reference reference = new Reference(backupRow, backupColumn, backupRow + backupRowCount - 1, backupColumn + backupColumnCount - 1);
			// When valueOnly is true, this adjustment is the only change made to the range.
			RefineAccessibleRangeReference(ref reference);
			if (!valueOnly)
			{
				LayoutManager layoutManager = _layoutManager;
				FormatConditions formatConditions = _formatConditions;
				DataValidations dataValidations = _dataValidations;
				MergedCellStorage hyperlinkRanges = _hyperlinkRanges;
				// An empty range skips the expansion loop and is returned as refined.
				if (reference.RowCount > 0 && reference.ColumnCount > 0)
				{
					// When clearing, a range that covers the AutoFilter's top-left cell takes in
					// the whole AutoFilter range.
					if (clear && AutoFilter != null && AutoFilter._rangeRef.Row >= 0 && reference.Overlaps(AutoFilter._rangeRef.Row, AutoFilter._rangeRef.Column, AutoFilter._rangeRef.Row, AutoFilter._rangeRef.Column))
					{
						reference.Union(ref AutoFilter._rangeRef);
					}
					bool flag;
					// Each kind of object can pull in more objects once the range grows, so the
					// passes repeat until one full pass leaves the range unchanged. The range only
					// ever grows, and the sheet size bounds it, which ends the loop.
					do
					{
						Reference foundRange;
						DrawingObject[] array;
						int num;
						int num2;
						flag = false;
						// A merged block is taken only when it does not already lie inside the
						// range. Find starts the found block from the range and unions every
						// merge it touches into it, so the found block replaces the range.
						if (layoutManager.IsMergedCellAvailable() && (_layoutManager.MergedCells.Find(reference.Row, reference.Column, reference.Row2, reference.Column2, out foundRange) && !foundRange.IsOverlapped(ref reference)))
						{
							reference = foundRange;
							flag = true;
						}
						Tables listTables = _listTables;
						if (listTables != null)
						{
							Table[] array2 = listTables.Query(reference.Row, reference.Column, reference.Row2, reference.Column2, true);
							num = array2.Length;
							if (num > 0)
							{
								for (num2 = 0; num2 < num; num2++)
								{
									// Only tables that stick out of the range are merged; tables
									// already inside leave flag false, which is what lets the loop
									// stop.
									if (!array2[num2]._rangeRef.IsOverlapped(ref reference))
									{
										reference.Union(ref array2[num2]._rangeRef);
										flag = true;
									}
								}
							}
						}
						if (includingShape && _drawing != null && (num = _drawing._drawingObjects._size) > 0)
						{
							array = _drawing._drawingObjects._innerArray;
							for (num2 = 0; num2 < num; num2++)
							{
								AnchorPoint anchorPoint;
								AnchorPoint anchorPoint2;
								_drawing.GetAnchorPoint(array[num2], out anchorPoint, out anchorPoint2);
								Reference reference2 = new Reference(anchorPoint.Row, anchorPoint.Column, anchorPoint2.Row, anchorPoint2.Column);
								// A shape is merged only when its anchor rectangle touches the
								// range without lying inside it; shapes wholly outside are
								// ignored.
								if (!reference2.IsOverlapped(ref reference) && reference2.IsIntersected(ref reference))
								{
									reference.Union(ref reference2);
									flag = true;
								}
							}
						}
						// Refined again here so the array-formula and later queries use the
						// adjusted range.
						RefineAccessibleRangeReference(ref reference);
						ArrayFormulaExpression[] array3 = _actionManager.QueryObjects<ArrayFormulaExpression>(reference.Row, reference.Column, reference.Row2, reference.Column2, true, ActionObserverType.ArrayFormula, out num);
						if (num > 0)
						{
							for (num2 = 0; num2 < num; num2++)
							{
								if (!array3[num2].Range.IsOverlapped(ref reference))
								{
									reference.Union(array3[num2].Range);
									flag = true;
								}
							}
						}
						if (formatConditions != null)
						{
							// The range before the union is kept so that any growth can be
							// detected and the loop repeated.
							Reference reference3 = reference;
							UnionConditionalRanges<CfRule, ConditionalFormatting, CfExecutedResult>(formatConditions, ref reference);
							if (!reference.IsOverlapped(ref reference3))
							{
								flag = true;
							}
						}
						if (dataValidations != null)
						{
							Reference reference4 = reference;
							UnionConditionalRanges<DataValidator, DataValidation, DataValidationExecutedResult>(dataValidations, ref reference);
							if (!reference.IsOverlapped(ref reference4))
							{
								flag = true;
							}
						}
						if (hyperlinkRanges != null && hyperlinkRanges.Find(reference.Row, reference.Column, reference.Row2, reference.Column2, out foundRange) && !foundRange.IsOverlapped(ref reference))
						{
							reference.Union(ref foundRange);
							flag = true;
						}
					}
					while (flag);
				}
			}
			backupRow = reference.Row;
			backupColumn = reference.Column;
			backupRowCount = reference.RowCount;
			backupColumnCount = reference.ColumnCount;
		}

		/// <summary>
		/// Unions into refRange every area of every conditional object that touches it, leaving
		/// refRange unchanged when the collection is unavailable or reports no matching objects. An
		/// object with several areas pulls in all of them, even areas far from the range.
		/// </summary>
		private void UnionConditionalRanges<TConditionalItem, TConditionalObject, TConditionalResult>(ConditionalObjects<TConditionalItem, TConditionalObject, TConditionalResult> conditionalObjects, ref Reference refRange) where TConditionalItem : ConditionalObjects<TConditionalItem, TConditionalObject, TConditionalResult>.ConditionalItem
			where TConditionalObject : ConditionalObjects<TConditionalItem, TConditionalObject, TConditionalResult>.ConditionalObject
		{
			if (!conditionalObjects.IsAvailable(true))
			{
				return;
			}
			// The bitmap holds runs of object indexes, each from a start index to an end index
			// inclusive, so the inner loop visits every index of every run.
			IntervalBitmap intervalBitmap = conditionalObjects.DumpSplitableObjectIndexes(refRange.Row, refRange.Column, refRange.Row2, refRange.Column2);
			if (intervalBitmap == null)
			{
				return;
			}
			TConditionalObject[] objList = conditionalObjects._objList;
			int[] startIndexes = intervalBitmap._startIndexes;
			int[] endIndexes = intervalBitmap._endIndexes;
			int elementCount = intervalBitmap._elementCount;
			for (int i = 0; i < elementCount; i++)
			{
				for (int j = startIndexes[i]; j <= endIndexes[i]; j++)
				{
					Reference[] refs = objList[j]._refs;
					for (int k = 0; k < refs.Length; k++)
					{
						refRange.Union(ref refs[k]);
					}
				}
			}
		}

		/// <summary>
		/// Runs in two phases: first every in-use slicer of each table in actionData.ChangingTables
		/// gets a cloned cache for the target sheet, and then linked graphic frames recorded as
		/// uncopied are recreated on the target drawing when no shape there has their name.
		/// </summary>
		internal void CopyUncopiedLinkedSlicers(Worksheet targetWorksheet, int row, int column, int toRow, int toColumn, ref ActionData actionData, CopyType copyType = CopyType.General)
		{
			// Searches a drawing tree depth-first through group shapes and moves the first slicer
			// with the given name from its current cache to the target cache; returning true stops
			// the search at that match.
			bool ReattachSlicers(DrawingObject root, SlicerCache targetSlicerCache, string slicerName)
			{
				GraphicFrame graphicFrame;
				if ((object)(graphicFrame = root as GraphicFrame) != null)
				{
					Slicer graphicObject;
					if ((object)(graphicObject = graphicFrame.GraphicObject as Slicer) != null && graphicObject.Name == slicerName)
					{
						graphicObject._slicerCache.Detach(graphicObject, (object)graphicObject._slicerCache != (object)targetSlicerCache);
						targetSlicerCache.Attach(graphicObject);
						return true;
					}
				}
				else if (root is GroupShape groupShape)
				{
					int childCount = groupShape._childShapes._size;
					Shape[] childShapes = groupShape._childShapes._innerArray;
					for (int childIndex = 0; childIndex < childCount; childIndex++)
					{
						if (ReattachSlicers(childShapes[childIndex], targetSlicerCache, slicerName))
						{
							return true;
						}
					}
				}
				return false;
			}
			List<Table> changingTables = actionData.ChangingTables;
			if (changingTables != null)
			{
				Workbook workbook = targetWorksheet._workbook;
				SlicerCaches slicerCaches = workbook.SlicerCaches;
				// Tables whose caches have no slicers in use are skipped, and no clone is made for
				// them.
				for (int i = 0, count = changingTables.Count; i < count; i++)
				{
					Table table = changingTables[i];
					Table illusionTable = table._illusionTable;
					int num = table._slicerCaches._size;
					if (num == 0)
					{
						continue;
					}
					TabularSlicerCache[] innerArray = table._slicerCaches._innerArray;
					for (int j = 0; j < num; j++)
					{
						TabularSlicerCache tabularSlicerCache = innerArray[j];
						int num2 = tabularSlicerCache._usingSlicers._size;
						if (num2 == 0)
						{
							continue;
						}
						SlicerCache slicerCache = tabularSlicerCache.Clone(targetWorksheet, false);
						Slicer[] innerArray2 = tabularSlicerCache._usingSlicers._innerArray;
						for (int k = 0; k < num2; k++)
						{
							Slicer slicer = innerArray2[k];
							Slicer slicer2 = slicerCaches.GetSlicer(slicer.Name);
							// A slicer of that name belonging to a tabular cache of a table other
							// than the illusion table is treated as absent, so a new one is cloned
							// instead of reusing it.
							if (slicer2 != null && slicer2._slicerCache is TabularSlicerCache && (object)((TabularSlicerCache)slicer2._slicerCache)._table != (object)illusionTable)
							{
								slicer2 = null;
							}
							if (slicer2 == null)
							{
								Worksheet worksheet = slicer.WorksheetDrawing.Worksheet;
								// The clone goes to the workbook sheet that has the source
								// slicer's sheet name; a bare worksheet of that name is created
								// when none exists.
								Worksheet worksheet2 = workbook._worksheets[worksheet.Name];
								if (worksheet2 == null)
								{
									worksheet2 = workbook._worksheets.CreatePureWorksheet(worksheet.Name, WorksheetType.Worksheet);
								}
								DrawingObject root = slicer.Root;
								int arrayIndex = root._arrayIndex;
								bool isUndoing = actionData._isUndoing;
								// The whole root drawing object is cloned, so a slicer inside a
								// group is copied together with its group.
								DrawingObject target = root.Clone(worksheet2.Drawing, isUndoing, isUndoing);
								ReattachSlicers(target, slicerCache, slicer.Name);
								// For these copy types, the clone, once attached under this name,
								// is looked up so that it takes the source's multi-select setting.
								if (copyType == CopyType.SaveStateMoving || copyType == CopyType.CopySheet || copyType == CopyType.Undoing)
								{
									slicer2 = slicerCaches.GetSlicer(slicer.Name);
									if (slicer2 != null)
									{
										slicer2.MultiSelect = slicer.MultiSelect;
									}
								}
								if (copyType == CopyType.General)
								{
									// The anchors are copied into locals because they are passed
									// by ref, and the adjusted values are written back to the
									// clone.
									AnchorPoint startAnchorPoint = target._startAnchorPoint;
									AnchorPoint endAnchorPoint = target._endAnchorPoint;
									Drawing.AdjustAnchorPoints(target, row, column, toRow, toColumn, worksheet2.Drawing, ref startAnchorPoint, ref endAnchorPoint);
									target._startAnchorPoint = startAnchorPoint;
									target._endAnchorPoint = endAnchorPoint;
								}
								// For these two copy types the clone is added with -1 and then
								// given the source's array index; when undoing, the index is
								// passed to Add instead, and otherwise -1 is used.
								if (copyType == CopyType.SaveStateMoving || copyType == CopyType.CopySheet)
								{
									worksheet2.Drawing.Add(target, -1, true, true);
									target._arrayIndex = arrayIndex;
								}
								else
								{
									worksheet2.Drawing.Add(target, isUndoing ? arrayIndex : (-1), true, true);
									if (target is Shape shape)
									{
										shape.LoadFormulaBindings(!isUndoing);
									}
								}
								if (copyType != CopyType.Undoing)
								{
									// Connector state is collected under the source object's name
									// for every copy type except Undoing.
									Drawing.CollectConnectorStateData(ref actionData._relativeConnectorsStateData, root._cNvPr._name);
								}
								actionData.AddMoveOrCopyDrawingObject(target, root);
							}
							else
							{
								// An existing slicer is not cloned; it is moved from its current
								// cache to the freshly cloned one.
								slicer2._slicerCache.Detach(slicer2, (object)slicer2._slicerCache != (object)slicerCache);
								slicerCache.Attach(slicer2);
							}
						}
					}
				}
			}
			List<DrawingObject> uncopiedLinkedDrawingObjects = actionData.UncopiedLinkedDrawingObjects;
			if (uncopiedLinkedDrawingObjects == null)
			{
				return;
			}
			Workbook workbook2 = targetWorksheet._workbook;
			WorksheetDrawing worksheetDrawing = targetWorksheet.Drawing;
			foreach (DrawingObject item in uncopiedLinkedDrawingObjects)
			{
				GraphicFrame graphicFrame;
				if ((graphicFrame = item as GraphicFrame) == null)
				{
					continue;
				}
				if (worksheetDrawing.FindShape(graphicFrame.Name, false) == null)
				{
					GraphicObject graphicObject = graphicFrame.GraphicObject;
					Slicer slicer2;
					if ((slicer2 = graphicObject as Slicer) != null)
					{
						// An existing cache of the same name in the target workbook is reused;
						// only when none exists is the source cache cloned.
						SlicerCache slicerCache2 = workbook2.SlicerCaches[slicer2._slicerCache.Name];
						if (slicerCache2 == null)
						{
							slicerCache2 = slicer2._slicerCache.Clone(targetWorksheet, actionData._isUndoing);
						}
						slicer2 = (Slicer)slicer2.Clone(worksheetDrawing, false, actionData._isUndoing);
						slicerCache2.Attach(slicer2);
						worksheetDrawing.AddSlicer(slicer2, false, false);
					}
				}
			}
		}

		internal void InvalidateSelections()
		{
			WorkbookSet workbookSet = _workbookSet;
			// The UI is notified only when a UI manager is attached and this sheet is the
			// workbook's active sheet.
			if (workbookSet != null && workbookSet._isUIManagerAttached && (object)_workbook.ActiveSheet == this)
			{
				workbookSet._uiManager.Invalidate(this, -1, -1, -2, -2, GrapeCity.Spreadsheet.UI.ActionCategory.Selection, null);
			}
		}

		public int PreviousNonEmptyCell(int row, int excludeColumn)
		{
			// Column 0 is passed as the search bound for the backward search, and the last column
			// for the forward search below.
			return _dataStorage.PreviousNonEmptyColumn(row, excludeColumn, 0);
		}

		public int NextNonEmptyCell(int row, int excludeColumn)
		{
			return _dataStorage.NextNonEmptyColumn(row, excludeColumn, _columnCount - 1);
		}

		public void Evaluate(int row, int column, GrapeCity.CalcEngine.Expression expression, out GrapeCity.CalcEngine.IValue evaluatedResult, bool preferRawValue = true)
		{
			GrapeCity.CalcEngine.Value value;
			// Delegates to the internal overload with a null first argument and its other flags
			// off, then exposes the resulting Value through the IValue out parameter.
			Evaluate(null, row, column, expression, out value, preferRawValue, false, false);
			evaluatedResult = value;
		}

		public bool ContainsLockedCell(int row, int column, int row2, int column2)
		{
			// A negative start row stands for whole columns, so the row span becomes the full
			// sheet height; a negative start column likewise spans the full width.
			if (row < 0)
			{
				row = 0;
				row2 = _rowCount - 1;
			}
			if (column < 0)
			{
				column = 0;
				column2 = _columnCount - 1;
			}
			// The Normal style's Locked setting is passed to the storage alongside the range.
			return _styleStorage.ContainsLockedCell(row, column, row2, column2, _workbook._styles.GetNormalStyleRef()._protection.Locked);
		}

		public bool ContainsLockedCell()
		{
			WorksheetView obj = _view;
			int selectionCount = obj.SelectionCount;
			// Returns true at the first selection that contains a locked cell; with no selections
			// the result is false.
			for (int i = 0; i < selectionCount; i++)
			{
				Reference selection = obj.GetSelection(i);
				if (ContainsLockedCell(selection.Row, selection.Column, selection.Row2, selection.Column2))
				{
					return true;
				}
			}
			return false;
		}

		internal bool ContainsPinned(int row, int column, int row2, int column2)
		{
			if (row < 0)
			{
				row = 0;
				row2 = _rowCount - 1;
			}
			if (column < 0)
			{
				column = 0;
				column2 = _columnCount - 1;
			}
			// Each frozen split is checked only when that axis has pinned entries, so a range
			// crossing a split returns false when nothing is pinned on the axis.
			int[] pinned = _layoutManager._rowAxis.GetPinned();
			int[] pinned2 = _layoutManager._columnAxis.GetPinned();
			bool hasPinnedRows = pinned.Length != 0;
			bool hasPinnedColumns = pinned2.Length != 0;
			WorksheetView view = View;
			if (hasPinnedColumns)
			{
				int num2 = (view.FreezePanes ? view.SplitColumn : 0);
				// A range that starts before the frozen split and ends at or after it straddles
				// the split, which counts as containing a pinned column.
				if ((num2 > 0 && column < num2 && column2 >= num2) || IsPinnedInRange(column, column2, pinned2))
				{
					return true;
				}
			}
			if (hasPinnedRows)
			{
				int num3 = (view.FreezePanes ? view.SplitRow : 0);
				if ((num3 > 0 && row < num3 && row2 >= num3) || IsPinnedInRange(row, row2, pinned))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Expects pinned to be non-empty and sorted ascending, as Array.BinarySearch requires;
		/// callers check its length first. With pinned {2, 5, 9}, the span 3..4 gives insertion
		/// point 1, and since 5 &gt; 4 and 2 &lt; 3 the result is false; the span 3..6 finds 5
		/// &lt;= 6 and returns true.
		/// </summary>
		private bool IsPinnedInRange(int row, int row2, int[] pinned)
		{
			// Spans entirely before the first pinned entry or after the last one are rejected
			// without searching.
			if (row2 < pinned[0])
			{
				return false;
			}
			if (row > pinned[pinned.Length - 1])
			{
				return false;
			}
			// When the start is not present, the complement of the result is the index of the
			// first pinned entry greater than the start.
			int num = Array.BinarySearch(pinned, row);
			if (num < 0)
			{
				num = ~num;
			}
			if (num < pinned.Length && pinned[num] <= row2)
			{
				return true;
			}
			if (num > 0 && pinned[num - 1] >= row && pinned[num - 1] <= row2)
			{
				return true;
			}
			return false;
		}

		private bool ExpandSelectionBounds(ref int actualRow, ref int actualColumn, ref int actualRow2, ref int actualColumn2, int specifiedRow, int specifiedColumn)
		{
			bool result = false;
			// A specified row after the current top moves the top down to it; if that passes the
			// bottom, the bottom follows, giving a one-row span, and the method reports true.
			if (specifiedRow != -1 && specifiedRow > actualRow)
			{
				actualRow = specifiedRow;
				if (actualRow > actualRow2)
				{
					actualRow2 = actualRow;
					result = true;
				}
			}
			if (specifiedColumn != -1 && specifiedColumn < actualColumn)
			{
				actualColumn = specifiedColumn;
				if (actualColumn < actualColumn2)
				{
					actualColumn2 = actualColumn;
					result = true;
				}
			}
			return result;
		}
	}
}
