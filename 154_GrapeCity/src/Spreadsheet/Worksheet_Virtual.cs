/*
 * Finds runs of equal, non-empty cell text that should be shown as automatically merged, and
 * serves other sheet features: rich-value lookup, protection and content checks, pinned rows and
 * columns, comments, export and events. ProcessAutoMergedCells does a horizontal pass over rows
 * and then a vertical pass over columns. Each pass uses the axis merge policy, the existing merged
 * cells and, for on-screen use, the hidden rows and columns. The Expand and FindNext helpers walk
 * single cells to find where runs start and end. Horizontal results are merged into a private copy
 * of the merge storage before the vertical pass, so vertical runs never overlap them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Core;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.Printing;
using GrapeCity.Spreadsheet.Storages;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Core;
using GrapeCity.Spreadsheet.Charts;

namespace GrapeCity.Spreadsheet
{
	partial class Worksheet
	{
		/// <summary>
		/// Returns horizontal ranges first and vertical ranges after them; rowAutoMergedCount is
		/// the number of horizontal ones at the head of the list. Returns null when nothing merges.
		/// Always policy merges any run of two or more equal texts. Restricted merges a run only
		/// where it overlaps a run merged on the previous row (or column), so merges nest. For
		/// example, a previous chunk 0..2 and a current run 1..4 give 1..2.
		/// </summary>
		protected internal virtual List<Reference> ProcessAutoMergedCells(int row, int column, int row2, int column2, bool displayOnly, out int rowAutoMergedCount)
		{
			LayoutManager layoutMgr = this._layoutManager;
			// The range is clipped to the used area; a start beyond it yields no merges.
			int colLast = _dataStorage.LastNonEmptyColumn();
			if (column > colLast)
			{
				rowAutoMergedCount = 0;
				return null;
			}

			if (column2 > colLast)
				column2 = colLast;

			int rowLast = _dataStorage.LastNonEmptyRow();
			if (row > rowLast)
			{
				rowAutoMergedCount = 0;
				return null;
			}

			if (row2 > rowLast)
				row2 = rowLast;

			// These values only decide whether each pass runs. A non-None default policy at index
			// -1 lets the whole axis take part.
			int rowAxisLastNonEmpty = layoutMgr.GetRowMergePolicy(-1) == MergePolicy.None ? layoutMgr._rowAxis.LastNonEmptyIndex() : this._rowCount - 1;
			int colAxisLastNonEmpty = layoutMgr.GetColumnMergePolicy(-1) == MergePolicy.None ? layoutMgr._columnAxis.LastNonEmptyIndex() : this._columnCount - 1;

			MergedCellStorage mc = layoutMgr.IsMergedCellAvailable() ? layoutMgr.MergedCells : null;
			// When the layout has no merges, an empty storage stands in, so the Find calls below
			// need no null checks.
			MergedCellStorage mcMerged = mc is null ? new MergedCellStorage(32) : mc;

			WorksheetAxisStorage axisRow = layoutMgr._rowAxis;
			WorksheetAxisStorage axisCol = layoutMgr._columnAxis;

			// Bitmaps of hidden indexes, built only for on-screen use; they are null otherwise and
			// are read only under displayOnly.
			IntervalBitmap hiddenRows = displayOnly ? layoutMgr.GetRowAxisVisibilityAsIntervalBitmap(0, rowLast, false) : null;
			IntervalBitmap hiddenCols = displayOnly ? layoutMgr.GetColumnAxisVisibilityAsIntervalBitmap(0, colLast) : null;

			// rowList holds the previous row's merged chunks, which Restricted rows intersect
			// with; rowList2 collects the current row's chunks.
			var rowList = new List<Chunk>();
			var rowList2 = new List<Chunk>();
			var autoMerged = new List<Reference>();

			MergePolicy prevPolicy = MergePolicy.None;
			int col;

			// One-element buffer passed by ref to the range form of Find, which may return several
			// ranges through it.
			Reference[] tempRange = new Reference[1];

			int cnt;
			int cnt2;
			int foundCount;

			int row1;

			if (rowAxisLastNonEmpty >= 0)
			{
				// FindMergeBoundary may move the start away from the requested row.
				row1 = this.FindMergeBoundary(axisRow, row, 0);
				while (row1 <= row2)
				{
					var policy = axisRow.GetMergePolicy(row1);
					// A Restricted row needs the row before it to have policy and chunks; if it
					// has none, the chain resets and the row is skipped.
					if (policy == MergePolicy.None
						|| (policy == MergePolicy.Restricted && (prevPolicy == MergePolicy.None || rowList.Count == 0)))
					{
						rowList.Clear();
						prevPolicy = MergePolicy.None;
						row1++;
						continue;
					}

					col = column;

					//If [row, col] is already in a merged range, skip it;
					bool covered = false;
					Reference r;
					// Jumps past existing merges at the row's start. If the jumps reach column2,
					// nothing is left to merge on this row.
					while (col <= column2 && mcMerged.Find(row1, col, out r))
					{
						col = r.Column2 + 1;
						if (col >= column2)
						{
							covered = true;
							break;
						}
					}

					if (covered)
					{
						rowList.Clear();
						rowList2.Clear();
						prevPolicy = MergePolicy.None;
						row1++;
						continue;
					}

					object value = this.GetValue(row1, col);
					string text = value != null ? GetText(row1, col) : null;
					// A text found mid-run is extended left to the start of its equal-text run, so
					// a visible window still merges with cells left of column. At column 0 nothing
					// lies to the left.
					if (!string.IsNullOrEmpty(text))
					{
						if (col > 0)
							cnt = this.ExpandTextLeft(row1, col, text, mcMerged);
						else
							cnt = col;
					}
					else
					{
						// With no text at col, scanning continues to the next text cell; none
						// means the row gives no chunk.
						cnt = col = this.FindNextTextColumn(row1, col, column2, out text);
						if (cnt < 0)
						{
							rowList.Clear();
							prevPolicy = MergePolicy.None;
							row1++;
							continue;
						}
					}

					// Each loop handles one run. For example, with Always and texts A,A,A,B,B in
					// columns 0..4, the first run ends at 2 with nextText B, giving chunk 0..2.
					// The next starts at 3 and gives 3..4.
					while (cnt <= column2)
					{
						int nColIndex2Ahead;
						string nextText;
						// At the last used column there is nothing to the right to compare, so the
						// run ends here.
						if (col >= colLast)
						{
							nColIndex2Ahead = colLast;
							nextText = text;
						}
						else
						{
							nColIndex2Ahead = this.ExpandTextRight(mcMerged, row1, col, colLast, text, out nextText);
						}

						// A run of one cell (cnt equal to its end) is not merged.
						if (cnt < nColIndex2Ahead)
						{
							int index_r = 0;
							int columnFound, columnFound2;
							// Existing merges inside the run split it into pieces. The loop skips
							// a merge that starts at or before cnt+1, because the piece in front
							// of it would be a single cell or empty.
							if (mcMerged.Find(row1, cnt, row1, nColIndex2Ahead, ref tempRange, out foundCount))
							{
								columnFound = tempRange[0].Column;
								columnFound2 = tempRange[0].Column2;

								while (columnFound <= cnt + 1)
								{
									cnt = columnFound2 + 1;
									if (++index_r < foundCount)
									{
										columnFound = tempRange[index_r].Column;
										columnFound2 = tempRange[index_r].Column2;
									}
									else
									{
										columnFound = columnFound2 = int.MaxValue;
									}
								}
							}
							else
							{
								columnFound = columnFound2 = int.MaxValue;
							}

							while (cnt < nColIndex2Ahead)
							{
								// A piece ends at the run end or just before the next existing
								// merge; int.MaxValue means no merge remains.
								int cnt3 = Math.Min(nColIndex2Ahead, columnFound - 1);

								if (cnt < cnt3)
								{
									if (policy == MergePolicy.Always)
									{
										rowList2.Add(new Chunk(cnt, cnt3));
									}
									else
									{
										// Both lists hold chunks in ascending, non-overlapping
										// order, so the scan can skip chunks ending before cnt and
										// stop at the first chunk starting after cnt3. Overlaps of
										// one cell are dropped.
										cnt2 = rowList.Count;
										for (int i = 0; i < cnt2; i++)
										{
											var e = rowList[i];
											if (cnt >= e.Index2)
												continue;

											if (cnt3 <= e.Index)
												break;

											int nColIndex = Math.Max(e.Index, cnt);
											int nColIndex2 = Math.Min(e.Index2, cnt3);

											if (nColIndex < nColIndex2)
												rowList2.Add(new Chunk(nColIndex, nColIndex2));
										}
									}
								}

								// Moves past the piece and any merge that blocks the next piece,
								// then tries the rest of the run.
								cnt = cnt3 + 1;
								while (columnFound <= cnt + 1)
								{
									cnt = columnFound2 + 1;
									if (++index_r < foundCount)
									{
										columnFound = tempRange[index_r].Column;
										columnFound2 = tempRange[index_r].Column2;
									}
									else
									{
										columnFound = columnFound2 = int.MaxValue;
									}
								}
							}
						}

						// A different non-empty text right after the run starts the next run at
						// once. An empty cell or a merge makes the code search for the next text
						// cell.
						if (!string.IsNullOrEmpty(nextText))
						{
							cnt = col = nColIndex2Ahead + 1;
							text = nextText;
						}
						else
						{
							if (nColIndex2Ahead >= column2)
								break;

							cnt = col = this.FindNextTextColumn(row1, nColIndex2Ahead + 1, column2, out text);
							if (cnt < 0)
								break;
						}
					}

					prevPolicy = policy;

					// Chunks become Reference ranges on this row. The lists are then swapped, so
					// this row's chunks are what the next Restricted row intersects with.
					cnt2 = rowList2.Count;
					if (cnt2 > 0)
					{
						int cnt3 = 0;
						do
						{
							var e = rowList2[cnt3];
							autoMerged.Add(new Reference(row1, e.Index, row1, e.Index2));
						} while (++cnt3 < cnt2);

						var tmp = rowList;
						rowList = rowList2;
						rowList2 = tmp;
						tmp.Clear();
					}
					else
					{
						rowList.Clear();
						rowList2.Clear();
					}

					row1++;
					// A hidden row breaks the chain. The scan jumps to the next visible merge
					// boundary and clears the chunk state, so runs never join across hidden rows.
					if (displayOnly && hiddenRows.Get(row1))
					{
						int rowNext = layoutMgr.NextDifferenceVisible(hiddenRows, row1);
						rowNext = FindMergeBoundary(axisRow, rowNext, row1);
						if (rowNext > row1)
						{
							row1 = rowNext;
							prevPolicy = MergePolicy.None;
							rowList.Clear();
							rowList2.Clear();
						}
					}
				}

				rowAutoMergedCount = autoMerged.Count;
				if (rowAutoMergedCount > 0)
				{
					// make final ranges
					if (mc != null)
					{
						// The layout's own storage is copied rather than changed. The horizontal
						// results are added to the copy so the vertical pass treats them as
						// occupied.
						mcMerged = new MergedCellStorage(32);
						mc.Copy(0, 0, mcMerged, 0, 0, this._rowCount, this._columnCount, false);
					}

					Reference range;
					for (int i = 0; i < rowAutoMergedCount; i++)
					{
						range = autoMerged[i];
						mcMerged.Merge(range);
					}
				}
			}
			else
			{
				rowAutoMergedCount = 0;
			}

			// Same algorithm along columns, with rows and columns swapped: runs go down each
			// column, and Restricted columns intersect with the previous column's chunks.
			if (colAxisLastNonEmpty >= 0)
			{
				col = this.FindMergeBoundary(axisCol, column, 0);
				while (col <= column2)
				{
					var policy = axisCol.GetMergePolicy(col);
					// prevPolicy and rowList still hold whatever the row pass left in them when
					// this pass starts.
					if (policy == MergePolicy.None
						|| (policy == MergePolicy.Restricted && (prevPolicy == MergePolicy.None || rowList.Count == 0)))
					{
						rowList.Clear();
						prevPolicy = MergePolicy.None;
						col++;
						continue;
					}

					row1 = row;

					//If [cell] is already merged, skip it;
					bool covered = false;
					Reference r;
					while (row1 <= row2 && mcMerged.Find(row1, col, out r))
					{
						row1 = r.Row2 + 1;
						if (row1 >= row2)
						{
							covered = true;
							break;
						}
					}

					if (covered)
					{
						rowList.Clear();
						rowList2.Clear();
						prevPolicy = MergePolicy.None;
						col++;
						continue;
					}

					object value = this.GetValue(row1, col);
					string text = value is not null ? GetText(row1, col) : null;
					if (!string.IsNullOrEmpty(text))
					{
						// The text is extended up to the top of its run when the run starts above
						// the requested row.
						if (row1 > 0)
							cnt = this.ExpandTextUpward(row1, col, text, mcMerged);
						else
							cnt = row1;
					}
					else
					{
						cnt = row1 = this.FindNextTextRow(col, row, row2, out text);
						if (cnt < 0)
						{
							rowList.Clear();
							prevPolicy = MergePolicy.None;
							col++;
							continue;
						}
					}

					// At the last used row nothing lies below, so ExpandTextDown is not called.
					while (cnt <= row2)
					{
						int nRowIndex2Ahead;
						string sNextCellText;
						if (row1 >= rowLast)
						{
							nRowIndex2Ahead = rowLast;
							sNextCellText = text;
						}
						else
						{
							nRowIndex2Ahead = this.ExpandTextDown(mcMerged, col, row1, rowLast, text, out sNextCellText);
						}

						if (cnt < nRowIndex2Ahead)
						{
							int index_r = 0;
							int rowFound, rowFound2;
							if (mcMerged.Find(cnt, col, nRowIndex2Ahead, col, ref tempRange, out foundCount))
							{
								rowFound = tempRange[0].Row;
								rowFound2 = tempRange[0].Row2;

								while (rowFound <= cnt + 1)
								{
									cnt = rowFound2 + 1;
									if (++index_r < foundCount)
									{
										rowFound = tempRange[index_r].Row;
										rowFound2 = tempRange[index_r].Row2;
									}
									else
									{
										rowFound = rowFound2 = int.MaxValue;
									}
								}
							}
							else
							{
								rowFound = rowFound2 = int.MaxValue;
							}

							while (cnt < nRowIndex2Ahead)
							{
								int cnt3 = Math.Min(nRowIndex2Ahead, rowFound - 1);
								if (cnt < cnt3)
								{
									if (policy == MergePolicy.Always)
									{
										rowList2.Add(new Chunk(cnt, cnt3));
									}
									else
									{
										cnt2 = rowList.Count;
										for (int i = 0; i < cnt2; i++)
										{
											var e = rowList[i];
											if (cnt >= e.Index2)
												continue;

											if (cnt3 <= e.Index)
												break;

											int nRowIndex = Math.Max(e.Index, cnt);
											int nRowIndex2 = Math.Min(e.Index2, cnt3);

											if (nRowIndex < nRowIndex2)
												rowList2.Add(new Chunk(nRowIndex, nRowIndex2));
										}
									}
								}

								cnt = cnt3 + 1;
								while (rowFound <= cnt + 1)
								{
									cnt = rowFound2 + 1;
									if (++index_r < foundCount)
									{
										rowFound = tempRange[index_r].Row;
										rowFound2 = tempRange[index_r].Row2;
									}
									else
									{
										rowFound = rowFound2 = int.MaxValue;
									}
								}
							}
						}

						// Here an empty cell or merge always leads to FindNextTextRow, which
						// returns -1 when its start is past row2.
						if (!string.IsNullOrEmpty(sNextCellText))
						{
							cnt = row1 = nRowIndex2Ahead + 1;
							text = sNextCellText;
						}
						else
						{
							cnt = row1 = this.FindNextTextRow(col, nRowIndex2Ahead + 1, row2, out text);
							if (cnt < 0)
								break;
						}
					}

					// Unlike the row pass, prevPolicy is kept only for columns that produced
					// chunks.
					cnt2 = rowList2.Count;
					if (cnt2 > 0)
					{
						prevPolicy = policy;
						int cnt3 = 0;
						do
						{
							var e = rowList2[cnt3];
							autoMerged.Add(new Reference(e.Index, col, e.Index2, col));
						} while (++cnt3 < cnt2);

						var tmp = rowList;
						rowList = rowList2;
						rowList2 = tmp;
						tmp.Clear();
					}
					else
					{
						prevPolicy = MergePolicy.None;
						rowList.Clear();
						rowList2.Clear();
					}

					col++;
					// Hidden columns reset the chain the same way hidden rows do.
					if (displayOnly && hiddenCols.Get(col))
					{
						int colNext = layoutMgr.NextDifferenceVisible(hiddenCols, col);
						colNext = FindMergeBoundary(axisCol, colNext, col);
						if (colNext > col)
						{
							col = colNext;
							prevPolicy = MergePolicy.None;
							rowList.Clear();
							rowList2.Clear();
						}
					}
				}
			}

			if (autoMerged.Count == 0)
				return null;

			return autoMerged;
		}

		/// <summary>
		/// Checks each row from row through row2 in turn. It returns the first row with a value
		/// whose text is non-empty, or -1 with null text.
		/// </summary>
		private int FindNextTextRow(int column, int row, int row2, out string text)
		{
			if (row <= row2)
				do
				{
					object value = this.GetValue(row, column);
					if (value != null)
					{
						text = this.GetText(row, column);
						if (!string.IsNullOrEmpty(text))
							return row;
					}
				} while (++row <= row2);
			text = null;
			return -1;
		}

		/// <summary>
		/// Jumps between non-empty cells with NextNonEmptyColumnInRow and stops once column reaches
		/// column2. Returns -1 with null text when no cell with non-empty text is found.
		/// </summary>
		private int FindNextTextColumn(int row, int column, int column2, out string text)
		{
			if (column <= column2)
				do
				{
					column = this.NextNonEmptyColumnInRow(row, column, false, true);
					if (column < 0)
						break;
					object value = this.GetValue(row, column);
					if (value != null)
					{
						text = this.GetText(row, column);
						if (!string.IsNullOrEmpty(text))
							return column;
					}
				} while (column < column2);
			text = null;
			return -1;
		}

		/// <summary>
		/// Needs row &gt; 0, because the row above is read before the loop test. It stops at a
		/// merged cell, an empty cell or different text, with ordinal comparison, and returns the
		/// first row of the run.
		/// </summary>
		private int ExpandTextUpward(int row, int column, string text, MergedCellStorage mc)
		{
			do
			{
				int prev = row - 1;
				if (mc.ContainsMergedCell(prev, column, prev, column))
					break;
				object obj = this.GetValue(prev, column);
				if (obj == null)
					break;
				string prevText = this.GetText(prev, column);
				if (!string.Equals(prevText, text))
					break;
				row = prev;
			} while (row > 0);
			return row;
		}

		/// <summary>
		/// Needs column &gt; 0. It is the mirror of ExpandTextUpward within a row and returns the
		/// leftmost column holding the same text.
		/// </summary>
		private int ExpandTextLeft(int row, int column, string text, MergedCellStorage mc)
		{
			do
			{
				int prev = column - 1;
				if (mc.ContainsMergedCell(row, prev, row, prev))
					break;
				object obj = this.GetValue(row, prev);
				if (obj == null)
					break;
				string prevText = this.GetText(row, prev);
				if (!string.Equals(prevText, text))
					break;
				column = prev;
			} while (column > 0);
			return column;
		}

		/// <summary>
		/// Returns the last row of the run that starts at row, going down but not past rowLast.
		/// nextText is the text of the differing cell that ended the run. It is null when a merge
		/// or an empty cell ended the run, and it stays equal to text when rowLast was reached.
		/// </summary>
		private int ExpandTextDown(MergedCellStorage mc, int column, int row, int rowLast, string text, out string nextText)
		{
			do
			{
				int next = row + 1;
				if (mc.Find(next, column, out Reference r))
				{
					nextText = null;
					break;
				}

				object obj = this.GetValue(next, column);
				if (obj != null)
				{
					nextText = GetText(next, column);
					if (!string.Equals(nextText, text))
						break;
					row = next;
				}
				else
				{
					nextText = null;
					break;
				}
			} while (row < rowLast);
			return row;
		}

		/// <summary>
		/// Same contract as ExpandTextDown, moving right along a row up to columnLast.
		/// </summary>
		private int ExpandTextRight(MergedCellStorage mc, int row, int column, int columnLast, string text, out string nextText)
		{
			do
			{
				int next = column + 1;

				if (mc.Find(row, next, out Reference r))
				{
					nextText = null;
					break;
				}

				object obj = this.GetValue(row, next);
				if (obj != null)
				{
					nextText = GetText(row, next);
					if (!string.Equals(nextText, text))
						break;
					column = next;
				}
				else
				{
					nextText = null;
					break;
				}
			} while (column < columnLast);
			return column;
		}

		/// <summary>
		/// An inclusive start and end index of a merge piece along one row or column.
		/// </summary>
		struct Chunk
		{
			public int Index;
			public int Index2;
			public Chunk(int index, int index2)
			{
				this.Index = index;
				this.Index2 = index2;
			}
		}


		protected internal virtual void OnSplitChanged(int splitVert, int splitHorz, bool freeze)
		{
		}

		protected internal virtual void SyncScrollInfo(bool fromClient)
		{

		}

		#region IRichValueBasedArray

		/// <summary>
		/// For an active cell inside a table, looks at table data columns only when headers are
		/// shown and a visible column right of the table can be taken by a resize. column then
		/// returns the offset, inside the table, of the rightmost column holding rich values.
		/// Outside a table, the cell's own value is returned if it is an IRichValue.
		/// </summary>
		public IRichValue GetRichValue(out Table table, out int column)
		{
			int row,column0;
			_view.GetActiveCell(out row,out column0);
			if(row>=0 && row<_rowCount && column0>=0 && column0<_columnCount)
			{
				table = this._listTables?.Find(row,column0);
				if(table!=null)
				{
					var r=table._rangeRef;
					int colIndex=r.Column2+1;
					if(table.ShowHeaders && colIndex<_columnCount && !_layoutManager.GetColumnAxisVisibility().Get(colIndex) && table.CanResize(r.Column,colIndex,-1))
					{
						var values=new DynamicArray<IRichValue>(0);
						this.CollectRichValues(table.DataRow,r.Column,table.DataRow2,r.Column2,true,out column,ref values);
						var length = values._size;
						if (length > 0)
						{
							column=column-r.Column;
							return new CompositeRichValue(values._innerArray,length);
						}
					}
				}
				else
				{
					var iv=GetValue(row,column0);
					IRichValue richValue=iv is IRichValue? (IRichValue)iv:null;
					if(richValue!=null)
					{
						column=0;
						return richValue;
					}
				}
			}
			else
				table=null;
			column=0;
			return null;
		}

		/// <summary>
		/// Walks non-empty columns from col2 leftward, skipping hidden columns and hidden rows.
		/// Object cells and formula results add rich values not already present by IsSameField.
		/// Spilled arrays add their top-left item when it is a rich value. With cancelHidden, the
		/// walk stops at the first column that yields any value and reports its index through
		/// rowlast; otherwise rowlast is -1.
		/// </summary>
		void CollectRichValues(int row,int col,int row2,int col2,bool cancelHidden, out int rowlast, ref DynamicArray<IRichValue> v)
		{
			var columnAxis=this._layoutManager.GetColumnAxisVisibility();
			var rowAxis=this._layoutManager.GetRowAxisVisibility();

			ColumnDataJumper cdj = default;
			{
				var ds=_dataStorage;
				// Starting at col2+1 makes col2 itself the first column returned.
				long key=ds.PreviousNonEmptyQuickAccessKey(col2+1,out var cd,out int cdIndex);

				while(key!=-1 && cdIndex>=col)
				{
					if(!columnAxis.Get(cdIndex))
					{
						cdj.Init(cd,row,row2);

						while(cdj.MoveNextBlock())
						{
							int i;

							switch(cdj.DataType)
							{
							case ColumnData.DataType.Object:
								{
									i=cdj.RowIndex;
									var data = cdj.GetObjectArray();

									for (int k = cdj.ArrayIndex, length = cdj.ArrayIndex + cdj.Length; k < length; k++)
									{
										if (rowAxis.Get(i)==false)
										{
											if(data[k] is IRichValue rich && !this.ContainsSameRichValue(rich,ref v))
												v.Add(rich);
										}

										++i;
									}
								}
								break;
							case ColumnData.DataType.Formula:
								{
									i=cdj.RowIndex;
									var data = cdj.GetFormulaDataArray();
									for (int k = cdj.ArrayIndex, length = cdj.ArrayIndex+cdj.Length; k<length;++i, ++k)
									{
										if (rowAxis.Get(i))
											continue;

										switch (data[k]._valueType)
										{
											case FormulaData.ValueType.Object:
												{
													if (data[k].Obj is IRichValue ri && !ContainsSameRichValue(ri, ref v))
														v.Add(ri);
													break;
												}
											case FormulaData.ValueType.SpilledArray:
												{
													CellRange spillRef = data[k].ArrayReference;

													if (spillRef != null && spillRef.ArrayValues != null)
													{
														var item = spillRef.ArrayValues.GetArrayItemRef(0, 0);
														if (item._valueType == GrapeCity.CalcEngine.ValueType.Object)
														{
															if (item._obj is IRichValue rv)
																v.Add(rv);
														}
													}
													break;
												}
											default:
												break;
										}
									}
								}
								break;
							default:
								break;
							}
						}

						if (v._size > 0)
						{
							if (cancelHidden)
							{
								rowlast = cdIndex;
								return;
							}
						}
					}

					key=ds.PreviousNonEmptyQuickAccessKey(key,out cd,out cdIndex);
				}
			}

			rowlast=-1;
		}

		/// <summary>
		/// Linear scan, so building a list of n values costs O(n²) comparisons.
		/// </summary>
		private bool ContainsSameRichValue(IRichValue a, ref DynamicArray<IRichValue> v)
		{
			var arr = v._innerArray;
			for (int i = 0, size = v._size; i < size; ++i)
			{
				if (a.IsSameField(arr[i]))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Gathers rich values from every column of the range, not only the first with values, and
		/// only when the active cell lies inside the sheet.
		/// </summary>
		public IRichValue GetRichValue(int row1, int column1, int row2, int column2)
		{
			int aR, aC;
			_view.GetActiveCell(out aR, out aC);
			if (aR >= 0 && aR < _rowCount && aC >= 0 && aC < _columnCount)
			{
				var t = new DynamicArray<IRichValue>(0);
				CollectRichValues(row1, column1, row2, column2, false,out var r,ref t);
				int length = t._size;

				if (length > 0)
				{
					return new CompositeRichValue(t._innerArray, length);
				}
			}
			return null;
		}

		#endregion

		public void SetAutoRowHeight(int row, int autoHeight)
		{
			this.LayoutManager.SetAutoRowHeight(row, autoHeight);
			// row may be negative, so it is clamped to 0 before the layout is invalidated.
			_drawing?.InvalidateLayout(Math.Max(0,row),0);
		}
		#region ICalcWorksheet

		int ICalcWorksheet.LastNonEmptyRow()
		{
			return this._dataStorage.LastNonEmptyRow();
		}

		void ICalcWorksheet.Inject(int row, int column, int row2, int column2, out InjectedValue a, out InjectedValue b)
		{
			Inject(row, column, row2, column2, out a, out b);
		}

		void ICalcWorksheet.Reject(InjectedValue a, InjectedValue b)
		{
			Reject(a, b);
		}

		#endregion

		#region IProtection.cs

		/// <summary>
		/// An action is allowed when the sheet is unprotected, when none of the requested lock bits
		/// is set, or when the workbook's legacy protection mode is on.
		/// </summary>
		internal bool Allows(WorksheetLocks locks)
		{
			return ProtectionMode == ProtectionMode.None || (this.Locks & locks) == 0 || this._workbook.CompatibleFeatures.LegacyProtect;
		}

		internal bool AllowsChangeCells(int row, int column, int row2, int column2)
		{
			return ProtectionMode == ProtectionMode.None || !this.ContainsLockedCell(row, column, row2, column2);
		}

		/// <summary>
		/// Any cell of string type counts. With richTextOnly, only string entries whose stored
		/// index is negative count.
		/// </summary>
		internal bool ContainsText(int row, int column, int row2, int column2, bool richTextOnly = false)
		{
			ColumnDataJumper cdj = default(ColumnDataJumper);
			var colData = cdj.Init(this, column, column2, row, row2, true, false);
			while (colData!=null)
			{
				while(cdj.MoveNextBlock())
				{
					if (cdj.DataType == ColumnData.DataType.String)
					{
						if (richTextOnly)
						{
							var data = cdj.GetInt32Array();

							for (int k = cdj.ArrayIndex, length = cdj.ArrayIndex + cdj.Length; k < length;++k)
							{
								if (data[k] < 0)
									return true;
							}
						}
						else
							return true;
					}
				}
				colData=cdj.MoveNextNonEmptyColumn();
			}

			return false;
		}

		internal bool ContainsTable(int row, int column, int row2, int column2)
		{
			return _listTables != null && _listTables.IsAvailable(row, column, row2, column2);
		}

		internal bool ContainsCF(int row, int column, int row2, int column2)
		{
			return _formatConditions != null && _formatConditions.IsAvailable(row, column, row2, column2);
		}

		#endregion
		/// <summary>
		/// With no selection, falls back to the active cell, widened to its merged range when it
		/// lies in one.
		/// </summary>
		public Reference[] GetAppliedRange(Reference[] references = null)
		{
			if (references == null)
			{
				references = this._view.GetSelections(false);
			}
			if (references.Length == 0)
			{
				int row, col;
				_view.GetActiveCell(out row, out col);
				if (_layoutManager.FindMergedCell(row, col, out var target))
					return new[] { target };
				else
					return new[] { new Reference(row, col) };
			}
			return references;
		}

		#region IWorksheet

		bool IWorksheet.DisplayPageBreaks
		{
			get
			{
				return this.displayPageBreaks;
			}
			set
			{
				// XOR makes the UI notified only when the value changes.
				if (this.displayPageBreaks ^ value)
				{
					this.displayPageBreaks = value;
					NotifyUIManager(ActionCategory.View);
				}
			}
		}

		ICustomProperties IWorksheet.CustomProperties
		{
			get
			{
				// Created on first read, so the getter never returns null.
				if (this.customProperties == null)
				{
					return this.customProperties = new WorksheetCustomProperties();
				}
				return this.customProperties;
			}
		}
		void IWorksheet.TogglePinnedRows(params int[] rowIndices)
		{
			if (TogglePinnedItems(this._layoutManager._rowAxis, rowIndices))
				NotifyUIManager(ActionCategory.Layout | ActionCategory.View);
		}

		int[] IWorksheet.GetPinnedRows()
		{
			return this._layoutManager._rowAxis.GetPinned();
		}

		int[] IWorksheet.GetPinnedColumns()
		{
			return this._layoutManager._columnAxis.GetPinned();
		}


		/// <summary>
		/// Checks every index before changing anything, so a rejected call pins or unpins nothing.
		/// An index that is too large, any merge touching a given row or column, or a merge
		/// crossing a frozen split makes it return false. Otherwise each pinned flag is flipped;
		/// true means some flag changed.
		/// </summary>
		bool TogglePinnedItems(WorksheetAxisStorage axis, int[] indices)
		{
			bool ret = false;

			MergedCellStorage mc = this._layoutManager.MergedCells;

			bool isRow = axis == this._layoutManager._rowAxis;
			bool isMCA = this._layoutManager.IsMergedCellAvailable();
			int indexLast = isRow ? this._rowCount : this._columnCount;

			for (int i = 0; i < indices.Length; i++)
			{
				if (indices[i] >= indexLast)
					return false;
			}

			for (int i = 0; i < indices.Length; i++)
			{
				int j = indices[i];

				if (isMCA)
				{
					if (isRow)
					{
						if (mc.ContainsMergedCell(j, 0, j, this._columnCount - 1))
							return false;
					}
					else if (mc.ContainsMergedCell(0, j, this._rowCount - 1, j))
						return false;
				}
			}

			if (isMCA && View.FreezePanes)
			{
				if (isRow)
				{
					int rowSplit = View.SplitRow;
					// Rejected when a merge covering the split row starts above it, because
					// pinning would cut that merge at the freeze line.
					if (rowSplit > 0 && mc.Find(rowSplit, 0, rowSplit, ColumnCount - 1, out var r1) && r1.Row < rowSplit)
					{
						return false;
					}
				}
				else
				{
					int colSplit = View.SplitColumn;
					if (colSplit > 0 && mc.Find(0, colSplit, RowCount - 1, colSplit, out var r2) && r2.Column < colSplit)
						return false;
				}
			}

			for (int i = 0; i < indices.Length; i++)
			{
				int j = indices[i];
				bool flag = axis.GetPinned(j);
				ret |= axis.SetPinned(j, !flag);
			}
			return ret;
		}

		void IWorksheet.TogglePinnedColumns(params int[] columnIndices)
		{
			if (TogglePinnedItems(this._layoutManager._columnAxis, columnIndices))
				NotifyUIManager(ActionCategory.Layout | ActionCategory.View);
		}

		protected internal virtual IPivotTableCellType CreatePivotTableCellType(IPivotTable pivotTable)
		{
			return null;
		}

		#endregion
		#region IHeaderFooter

		public IRowHeader RowHeader
		{
			get { return this._rowHeader; }
		}
		public IColumnHeader ColumnHeader
		{
			get { return this._columnHeader; }
		}
		public IColumnFooter ColumnFooter
		{
			get { return this._columnFooter; }
		}

		protected internal virtual void WriteExtension(SubWorksheet subWorksheet, XmlWriter writer, ExportContext context)
		{
		}

		protected internal virtual void ReadExtension(SubWorksheet subWorksheet, XmlReader reader, ImportContext context)
		{
			// Skips the content of non-empty extension elements so the reader resumes after them;
			// the element is otherwise ignored here.
			if (!reader.IsEmptyElement)
				OpenXmlHelper.IgnoreReadingElement(reader);
		}
		#endregion

		#region csv

		/// <summary>
		/// Only regular worksheets can be saved to a stream; the filename overload also accepts
		/// chart sheets. Both pass an ExportContext naming this sheet to the workbook's SaveAs.
		/// </summary>
		public bool SaveAs(Stream stream, FileFormat fileFormat, string password, ExportOptions options = ExportOptions.None)
		{
			if(this.worksheetKind==_WorksheetType.Worksheet)
			{
				var ctx=new ExportContext(null,null);
				ctx.Options=options;
				ctx.ExportedWorksheet=this;
				ctx.Workbook=this._workbook;
				return _workbook.SaveAs(stream,fileFormat,password,ctx);
			}
			return false;
		}

		public bool SaveAs(string filename,FileFormat fileFormat,string password,ExportOptions options=ExportOptions.None)
		{
			if(this.worksheetKind == _WorksheetType.Worksheet || this.worksheetKind==_WorksheetType.Chart)
			{
				var ctx=new ExportContext(null,null);
				ctx.Options=options;
				ctx.Workbook=this._workbook;
				ctx.ExportedWorksheet=this;
				return _workbook.SaveAs(filename,fileFormat,password,ctx);
			}
			return false;
		}

		#endregion
		#region FilterMode

		protected internal virtual IntervalBitmap GetHiddenRowBitmapForExcelExport(ExportContext context)
		{
			var af=AutoFilter;
			// The third argument is true only when filtered saving and Exchangeable are both off,
			// and an AutoFilter in filter mode covers whole columns (range row -1), and visibility
			// storage is not unique.
			return _layoutManager.GetRowAxisVisibilityAsIntervalBitmap(0, int.MaxValue, 
				(context.Options & (ExportOptions.SaveAsFiltered|ExportOptions.Exchangeable))==0 && af != null 
				&& af.FilterMode && af._rangeRef.Row == -1 && !_layoutManager.IsUniqueVisibilityStorage());
		}

		protected internal virtual IntervalBitmap GetHiddenColumnBitmapForExcelExport(ExportContext context)
		{
			return _layoutManager.GetColumnAxisVisibilityAsIntervalBitmap(0, int.MaxValue);
		}

		#endregion
		#region Print

		protected internal virtual void OnPrintCellRange(PrintingContext context, Reference printRange, GrapeCity.Drawing.Rectangle rect)
		{

		}

		protected internal virtual bool DefaultBlackAndWhite
		{
			get { return false; }
		}
		#endregion
		#region IChart
		protected virtual internal object GetAssociatedObject(IChartObject chartObject)
		{
			return null;
		}

		protected ChartObject AddChartObject(int x, int y, int width, int height)
		{
			return Drawing.AddChartInternal(x, y, width, height, false);
		}
		#endregion
		#region Comment
		IComment IComments.this[int index]
		{
			get
			{
				// Legacy comments are indexed through the storage; with no storage, every index
				// returns null.
				CommentStorage t = this.comments;
				if (t != null)
				{
					return t.GetLegacyComment(index);
				}

				return null;
			}
		}

		int IComments.Count
		{
			get
			{
				CommentStorage cm = this.comments;
				if (cm == null)
				{
					return 0;
				}
				// Counts legacy comments only; ICommentsThreaded.Count reads Count instead.
				return cm._commentCount;
			}
		}

		public IComments Comments => this;

		/// <summary>
		/// Reading CommentStorage creates the storage if it is missing, so an empty storage returns
		/// false at the count check.
		/// </summary>
		public bool ContainsHiddenNote()
		{
			var cm = CommentStorage;
			if (cm._commentCount == 0)
				return false;

			foreach (var item in cm.EnumerateNonEmptyItems(0, 0, this._rowCount - 1, this._columnCount - 1))
			{
				var cb = item.Value;
				if (cb.IsLegacyComment() && !((Comment)cb).Visible)
					return true;
			}

			return false;
		}


		#endregion
		#region Comment
		public bool IsCommentStorageAvailable()
		{
			// Unlike CommentStorage, this reads the field and creates nothing; GetCommentStorage
			// may return null.
			return this.comments != null && this.comments.Count > 0;
		}

		public CellMatrix<CommentBase> GetCommentStorage()
		{
			return this.comments;
		}

		internal CommentStorage CommentStorage
		{
			get
			{
				// Created lazily on first access with this sheet as owner.
				CommentStorage storage = this.comments;
				if (storage == null)
				{
					return this.comments = new CommentStorage(this);
				}
				return storage;
			}
		}
		#endregion

		#region Comment Threaded
		ICommentThreaded ICommentsThreaded.this[int index]
		{
			get
			{
				CommentStorage cm = this.comments;
				if (cm != null)
				{
					return cm.GetComment(index);
				}

				return null;
			}
		}

		int ICommentsThreaded.Count
		{
			get
			{
				CommentStorage cm = this.comments;
				if (cm == null)
				{
					return 0;
				}
				return cm.Count;
			}
		}

		public ICommentsThreaded CommentsThreaded => this;
		#endregion



		#region Event

		/// <summary>
		/// The explicit interface events forward to the class's private delegate fields.
		/// </summary>
		event EventHandler<CellClickEventArgs> IWorksheet.CellClick
		{
			add { this.cellClick += value; }
			remove { this.cellClick -= value; }
		}

		event EventHandler<SelectionChangeEventArgs> IWorksheet.SelectionChange
		{
			add { this.selectionChangeHandler += value; }
			remove { this.selectionChangeHandler -= value; }
		}

		#endregion
	}
}
