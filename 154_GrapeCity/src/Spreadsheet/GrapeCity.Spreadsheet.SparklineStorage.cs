/*
 * Keeps every sparkline on one worksheet in a row/column matrix inherited from CellMatrix,
 * alongside a flat list of the groups those sparklines belong to, and keeps the two consistent.
 * Groups enter through AddSparklineGroup or UpdateSparklineGroup, which give them an ID and bind
 * each member's data-range formula to the sheet before placing it in its cell. Import adds groups
 * with formula binding held back, and LoadAfterImport later parses the stored formula text. Row
 * and column inserts or removals, copies, moves and swaps adjust each affected data-range
 * expression and each sparkline's own Row/Column along with the matrix. Clear methods remove cells
 * and shrink or drop groups as their members disappear.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
	/// <summary>
	/// Hidden from editor IntelliSense; the inherited matrix holds sparklines by cell, while group
	/// membership lives in _sparklineGroups and in each group's own _sparklines list.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class SparklineStorage : CellMatrix<Sparkline>
	{
		/// <summary>
		/// The owning worksheet; it supplies the workbook, calc engine and names table used when
		/// binding formulas.
		/// </summary>
		private Worksheet _a;
		/// <summary>
		/// Read through _innerArray and _size directly, so every loop is bounded by _size rather
		/// than the backing array's length.
		/// </summary>
		internal DynamicArray<SparklineGroup> _sparklineGroups;
			
		public SparklineStorage(Worksheet worksheet)
		{
			_a = worksheet;
			_sparklineGroups = new DynamicArray<SparklineGroup>(0);
		}
		
		public Worksheet Worksheet
		{ 
			get {return _a;}
		}
		
		public int SparklineGroupCount
		{
			get
			{
				return _sparklineGroups._size;
			}
		}
		
		/// <summary>
		/// Rewrites each stored formula string from its parsed expression: group date ranges
		/// relative to (0,0), sparkline data ranges relative to the sparkline's own cell, so
		/// relative references come out right.
		/// </summary>
		internal void ConvertExpressionsToFormulas()
		{
			var a = _sparklineGroups._innerArray;
			for(int i = 0, c = _sparklineGroups._size; i < c; i++)
			{
				var sparklineGroup = a[i];
				var drs = sparklineGroup.DateRange;
				if(drs != null)
				{
					drs._refersTo = drs.GetRefersTo(0, 0);
				}
				
				var ss = sparklineGroup._sparklines._innerArray;
				for(int j = 0, cj = sparklineGroup._sparklines._size; j < cj; j++)
				{
					var sparkline = ss[j];
					// Unlike the group date range, a sparkline's DataRange is used without a null
					// check here.
					drs = sparkline.DataRange;
					drs._refersTo = drs.GetRefersTo(sparkline.Row, sparkline.Column);
				}
			}
		}
			
		/// <summary>
		/// An index at or past the group count returns null instead of throwing.
		/// </summary>
		public SparklineGroup GetSparklineGroup(int index)
		{
			if(index >= _sparklineGroups._size)
			{
				return null;
			}

			return _sparklineGroups._innerArray[index];
		}
		
		public bool IsAvailable()
		{
			return _sparklineGroups._size != 0;
		}
		
		/// <summary>
		/// Shorthand for deleting the cell's sparkline and dropping its group if it was the last
		/// member.
		/// </summary>
		public void Clear(int row, int column)
		{
			Clear(row, column, true, true);
		}
		
		/// <summary>
		/// Looks the cell up by quick-access key; a missing row or key -1 means the cell holds no
		/// sparkline and nothing happens.
		/// </summary>
		public void Clear(int row, int column, bool deleting, bool deleteGroup = true)
		{
			var rc = _cells[row];
			if(rc != null)
			{
				var key = rc.GetQuickAccessKey(column);
				if(key != -1)
				{
					var first = rc.GetValueFromQuickAccessKey(key);
					var sparklineGroup = first.Group;
					
					// The UI is notified before any membership changes, while the group still
					// contains this sparkline.
					sparklineGroup.NotifyUI(true);
					
					// When this is the group's only member and both flags are set, the whole group
					// is deleted through its interface and nothing else in this method runs.
					if(deleting & deleteGroup && sparklineGroup._sparklines._size == 1)
					{
						((ISparklineGroup)sparklineGroup).Delete();
						return;
					}

					if(deleting)
					{
						first.DataRange.DeleteInternal(false);
						// With deleting, the data range is released and the cell emptied; a row
						// left with no data is nulled so the matrix does not keep empty rows.
						rc.SetNullWithQuickAccessKey(key);
						if(rc.DataLength == 0)
						{
							_cells[row] = null;
						}
					}
					
					// Without deleting, the cell keeps its entry; a single-member group is then
					// removed from the sheet's list, otherwise the sparkline leaves its group and
					// the group's plot is marked dirty.
					if(deleteGroup && sparklineGroup._sparklines._size == 1)
					{
						sparklineGroup.DateRange?.DeleteInternal(false);
						_a.Sparklines._sparklineGroups.Remove(sparklineGroup);
					}
					else
					{
						sparklineGroup._sparklines.Remove(first);
						sparklineGroup.DirtyPlotBy();
					}
				}
			}
		}
		
		/// <summary>
		/// Range clear; -1 for row or column means the whole column or row respectively (start 0,
		/// count int.MaxValue).
		/// </summary>
		public void Clear(int row, int column, int rowCount, int columnCount, bool deleting, bool deleteGroup = true)
		{
			if(_cells.DataLength == 0)
			{
				return;
			}
			
			if(row == -1)
			{
				row = 0;
				rowCount = int.MaxValue;
			}
			
			if(column == -1)
			{
				column = 0;
				columnCount = int.MaxValue;
			}
			
			// r2nd and c2nd are exclusive ends; cfirst is one before the first column because the
			// search returns the next non-empty entry after the given position.
			int r2nd = row + rowCount;
			int cfirst = column - 1;
			int c2nd = column + columnCount;
			
			var cells = _cells;
			
			// Walks only occupied rows, writing each found row index back into row; key -1 ends
			// the walk.
			var key = cells.NextNonEmptyQuickAccessKey(row - 1, out var rc, out row);
			while(key != -1 && row < r2nd)
			{
				var keyForSparkline = rc.NextNonEmptyQuickAccessKey(cfirst, out var first, out column);
				while(keyForSparkline != -1 && column < c2nd)
				{
					var sparklineGroup = first.Group;
					// With deleteGroup, a group with a single member is dropped from the list
					// whole; otherwise only this sparkline leaves the group and the plot is marked
					// dirty.
					if(deleteGroup && sparklineGroup._sparklines._size == 1)
					{
						sparklineGroup.NotifyUI(true);
						_sparklineGroups.Remove(sparklineGroup);
					}
					else
					{
						sparklineGroup.NotifyUI(true);
						sparklineGroup._sparklines.Remove(first);
						sparklineGroup.DirtyPlotBy();
					}
					// deleting releases the data range and nulls the slot by key; otherwise the
					// cell is set to null by column.
					if(deleting)
					{
						first.DataRange.DeleteInternal(false);
						rc.SetNullWithQuickAccessKey(keyForSparkline);
					}
					else
					{
						rc.SetValue(column, null, false);
					}
					
					// Resumes from the column just handled, so each sparkline is visited once.
					keyForSparkline = rc.NextNonEmptyQuickAccessKey(column, out first, out column);
				}
				
				// An emptied row is removed and the search resumes from the row index instead of
				// the removed slot's key; a non-empty row continues from its key.
				if(rc.DataLength == 0)
				{
					cells.SetNullWithQuickAccessKey(key);
					key = cells.NextNonEmptyQuickAccessKey(row, out rc, out row);
				}
				else
				{
					key = cells.NextNonEmptyQuickAccessKey(key, out rc, out row);
				}
			}
		}
		
		/// <summary>
		/// Walks backwards so RemoveAt shifting later entries down never skips an unvisited group.
		/// </summary>
		internal void CleanEmptySparklineGroups()
		{
			var size = _sparklineGroups._size;
			if(size > 0)
			{
				var groups = _sparklineGroups._innerArray;
				while(--size >= 0)
				{
					if(groups[size]._sparklines._size == 0)
					{
						_sparklineGroups.RemoveAt(size);
					}
				}
			}
		}
		
		/// <summary>
		/// Sparklines inside the removed rows are cleared first; the base shift then moves the rest
		/// up in the matrix, and their expressions and Row fields are updated to match.
		/// </summary>
		public void RemoveRows(int row, int rowCount)
		{
			Clear(row, 0, rowCount, int.MaxValue);
			base.RemoveRows(row, rowCount);
			var adjustData = new AdjustExpressionData();
			WorksheetDataStorage.InitializeRemoveRows(ref adjustData, _a, row, rowCount);
			adjustData.CellSource = _a;
						
			// After the shift, sparklines below the gap sit at keys starting at row, but their Row
			// still holds the old value: removing 2 rows at row 5, one keyed at 7 still has Row 9,
			// used as the expression context and then set to 7.
			foreach(var item in EnumerateNonEmptyItems(row, 0, int.MaxValue - 1, int.MaxValue - 1))
			{
				var s = item.Value;
				var r = s.Row;
				adjustData.ContextRow = r;
				adjustData.ContextColumn = s.Column;
				s.AdjustExpression(ref adjustData);
				s.Row = r - rowCount;
			}
		}
		
		/// <summary>
		/// Column counterpart of RemoveRows: clear the removed columns, shift the matrix, then fix
		/// expressions and Column fields.
		/// </summary>
		public void RemoveColumns(int column, int columnCount)
		{
			Clear(0, column, int.MaxValue, columnCount);
			base.RemoveColumns(column, columnCount);
			var adjustData = new AdjustExpressionData();
			WorksheetDataStorage.InitializeRemoveColumns(ref adjustData, _a, column, columnCount);
			adjustData.CellSource = _a;
			
			foreach(var item in EnumerateNonEmptyItems(0, column, int.MaxValue - 1, int.MaxValue - 1))
			{
				var s = item.Value;
				var c = s.Column;
				adjustData.ContextRow = s.Row;
				adjustData.ContextColumn = c;
				s.AdjustExpression(ref adjustData);
				s.Column = c - columnCount;
			}
		}
		
		/// <summary>
		/// Expressions are adjusted and Row fields raised while sparklines are still at their old
		/// keys; only then does the base insert shift the matrix. Inserting 3 rows at row 4 turns
		/// Row 6 into 9.
		/// </summary>
		public void InsertRows(int row, int rowCount)
		{
			var adjustData = new AdjustExpressionData();
			WorksheetDataStorage.InitializeInsertRows(ref adjustData, _a, row, rowCount);
			adjustData.CellSource = _a;
			
			foreach(var item in EnumerateNonEmptyItems(row, 0, int.MaxValue - 1, int.MaxValue - 1))
			{
				var s = item.Value;
				var r = s.Row;
				adjustData.ContextRow = r;
				adjustData.ContextColumn = s.Column;
				s.AdjustExpression(ref adjustData);
				s.Row = r + rowCount;
			}
			
			base.InsertRows(row, rowCount);
		}
		
		/// <summary>
		/// Column counterpart of InsertRows, with the same order: adjust and shift Column first,
		/// then the base insert.
		/// </summary>
		public void InsertColumns(int column, int columnCount)
		{
			var adjustData = new AdjustExpressionData();
			WorksheetDataStorage.InitializeInsertColumns(ref adjustData, _a, column, columnCount);
			adjustData.CellSource = _a;
			
			foreach(var item in EnumerateNonEmptyItems(0, column, int.MaxValue - 1, int.MaxValue - 1))
			{
				var s = item.Value;
				var c = s.Column;
				adjustData.ContextRow = s.Row;
				adjustData.ContextColumn = c;
				s.AdjustExpression(ref adjustData);
				s.Column = c + columnCount;
			}
			
			base.InsertColumns(column, columnCount);
		}
		
		public void AddSparklineGroup(SparklineGroup sparklineGroup)
		{
			AddSparklineGroup(sparklineGroup, false);
		}
		
		/// <summary>
		/// A group is added to the list and given a fresh ID only if it belongs to another
		/// worksheet or is not yet listed, so re-adding a listed group does not duplicate it;
		/// either way its formulas and cells are refreshed.
		/// </summary>
		internal void AddSparklineGroup(SparklineGroup sparklineGroup, bool suspendLoadingFormulas)
		{
			var worksheet = _a;
			if (sparklineGroup._worksheet != worksheet || _sparklineGroups.IndexOf(sparklineGroup) < 0)
			{
				sparklineGroup.GroupId = GenerateSparklineGroupId();
				_sparklineGroups.Add(sparklineGroup);
			}

			UpdateSparklineGroupPrivate(worksheet, sparklineGroup, suspendLoadingFormulas);
		}
		
		/// <summary>
		/// Same registration rule as AddSparklineGroup, but formula binding is never suspended and
		/// the worksheet passed in becomes the group's worksheet.
		/// </summary>
		public void UpdateSparklineGroup(Worksheet worksheet, SparklineGroup sparklineGroup)
		{
			if (sparklineGroup._worksheet != _a || _sparklineGroups.IndexOf(sparklineGroup) < 0)
			{
				sparklineGroup.GroupId = GenerateSparklineGroupId();
				_sparklineGroups.Add(sparklineGroup);
			}
			
			UpdateSparklineGroupPrivate(worksheet, sparklineGroup, false);
		}
		
		/// <summary>
		/// suspendLoadingFormulas skips all formula binding and only attaches the group and its
		/// sparklines to the worksheet and matrix.
		/// </summary>
		internal void UpdateSparklineGroupPrivate(Worksheet worksheet, SparklineGroup sparklineGroup, bool suspendLoadingFormulas)
		{
			var dataRangeForGroup = sparklineGroup.DateRange;
			if (!suspendLoadingFormulas && dataRangeForGroup != null && dataRangeForGroup._refersTo != null)
			{
				// A date range not yet tied to a workbook is registered as a named external
				// variable at (0,0); if registration fails the group loses its date range rather
				// than keeping an unbound one.
				if (worksheet != null && dataRangeForGroup._workbook == null)
				{
					if (worksheet._workbook._names.AddExternalVariable(worksheet, 0, 0, dataRangeForGroup.Name, dataRangeForGroup, dataRangeForGroup._refersTo, worksheet._workbookSet._calcEngine.IsA1Reference, null))
					{
						dataRangeForGroup.AttachToCalcEngine();
					}
					else
					{
						sparklineGroup.DateRange = null;
					}
				}
				else
				{
					// An already bound date range just has its formula text re-applied relative to
					// (0,0).
					dataRangeForGroup.SetRefersTo(0, 0, dataRangeForGroup._refersTo);
				}
			}
			
			if (worksheet != null)
			{
				sparklineGroup._worksheet = worksheet;
			}
			
			var sparklineCount = sparklineGroup._sparklines._size;
			if (sparklineCount != 0)
			{
				var ss = sparklineGroup._sparklines._innerArray;
				for (int i = 0; i < sparklineCount; i++)
				{
					var sparkline = ss[i];

					if (worksheet != null)
					{
						var dataRange = sparkline.DataRange;
						// Each data range is bound relative to its sparkline's own cell:
						// registered as a name if unbound, otherwise re-set in A1 or R1C1 form to
						// match the calc engine's current reference style.
						if (!suspendLoadingFormulas && dataRange._refersTo != null)
						{
							if (dataRange._workbook == null)
							{
								worksheet._workbook._names.AddExternalVariable(worksheet, sparkline.Row, sparkline.Column, dataRange.Name, dataRange, dataRange._refersTo, worksheet._workbookSet._calcEngine.IsA1Reference, null);
							}
							else if (worksheet._workbookSet._calcEngine.IsA1Reference)
							{
								dataRange.SetRefersTo(sparkline.Row, sparkline.Column, dataRange._refersTo);
							}
							else
							{
								dataRange.SetRefersToR1C1(dataRange._refersTo, sparkline.Row, sparkline.Column, true);
							}
						}

						// Only sparklines without a worksheet are placed into the matrix, so ones
						// already on a sheet are not rewritten here.
						if (sparkline.Worksheet == null)
						{
							sparkline.Worksheet = worksheet;
							this[sparkline.Row, sparkline.Column] = sparkline;
						}
					}
				}

				// The plot is marked dirty once after all members are processed, and not at all
				// for an empty group.
				sparklineGroup.DirtyPlotBy();
			}
		}
		
		/// <summary>
		/// Reads consecutive child elements; each sparklineGroup element becomes a group added with
		/// formula binding suspended, and any other element is skipped.
		/// </summary>
		internal void Import(System.Xml.XmlReader reader, IO.OpenXml.ImportContext context)
		{
			while (reader.Read() && reader.NodeType == System.Xml.XmlNodeType.Element)
			{
				var a = reader.LocalName;
				if(a == "sparklineGroup")
				{
					var g = new SparklineGroup(_a);
					g.Import(reader, context);
					_a.Sparklines.AddSparklineGroup(g, true);
				}
				else
				{
					IO.OpenXml.OpenXmlHelper.IgnoreReadingElement(reader);
				}
			}
		}
		
		/// <summary>
		/// Writes the ext wrapper and the x14:sparklineGroups element with its namespace
		/// declarations; the gc namespace is declared only under the Exchangeable export option.
		/// </summary>
		internal void Export(System.Xml.XmlWriter writer, IO.OpenXml.ExportContext context)
		{
			writer.WriteStartElement("ext");
			writer.WriteAttributeString("uri", "{05C60535-1F16-4fd2-B633-F4F36F0B64E0}");
			writer.WriteAttributeString("xmlns", "x14", null, "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
			writer.WriteStartElement("x14", "sparklineGroups", null);
			writer.WriteAttributeString("xmlns", "xm", null, "http://schemas.microsoft.com/office/excel/2006/main");

			if (context.Options.HasFlag(IO.OpenXml.ExportOptions.Exchangeable))
			{
				writer.WriteAttributeString("xmlns", "gc", null, "http://schemas.vendor.example/office/spreadsheet/2018/main");
			}

			// context.Sparklines is an extra storage whose groups are written after this one's;
			// when it is this storage it is set to null so no group is written twice.
			var source = context.Sparklines;
			if(source == this)
			{
				source = null;
			}
			
			var a = _sparklineGroups._innerArray;
			for(int i = 0, size = _sparklineGroups._size; i < size; i++)
			{
				a[i].Export(writer, context, source);
			}

			if(source != null)
			{
				a = source._sparklineGroups._innerArray;
				for(int i = 0, size = source._sparklineGroups._size; i < size; i++)
				{
					a[i].Export(writer, context, null);
				}
			}
			
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
		
		/// <summary>
		/// Returns false at the first member whose cell fails the base IsAvailable(row, column)
		/// check; an empty group returns true.
		/// </summary>
		internal bool IsOverlap(SparklineGroup sparklineGroup)
		{
			var count = sparklineGroup._sparklines._size;
			var ss = sparklineGroup._sparklines._innerArray;
			for(int i = 0; i < count; i++)
			{
				var s = ss[i];
				if(!IsAvailable(s.Row, s.Column))
				{
					return false;
				}
			}
			
			return true;
		}
		
		/// <summary>
		/// Parses the formula text left behind by a suspended load; an empty string becomes a
		/// reference-error expression rather than a parse.
		/// </summary>
		internal void LoadAfterImport()
		{
			var ws = _a;
			var workbook = ws._workbook;
			var gg = _sparklineGroups._innerArray;
			for(int i = 0, c = _sparklineGroups._size; i < c; i++)
			{
				var g = gg[i];
				var ccSize = g._sparklines._size;
				var ss = g._sparklines._innerArray;
					
				for(int j = 0; j < ccSize;  j++)					
				{
					var s = ss[j];
					
					var refsTo = s.DataRange._refersTo;
					Expression exp = string.IsNullOrEmpty(refsTo) ? ErrorExpression.Get(CalcError.Reference) : ws.ParseFormula(s.DataRange._refersTo, s.Row, s.Column);
						
					// A sparkline whose formula fails to parse is removed; j and ccSize are
					// stepped back so the entry that shifts into slot j is still visited.
					if (exp == null)
					{
						g._sparklines.RemoveAt(j);
						ccSize--;
						j--;
					}
					else
					{
						s.DataRange.SetRecentParsedExpression(exp, workbook, ws, null);
					}
				}

				var drs = g.DateRange;
				if(drs != null)
				{
					// A date range that fails to parse is dropped and the date axis turned off,
					// leaving the group's sparklines in place.
					var exp = ws.ParseFormula(drs._refersTo, 0, 0);
					if(exp == null)
					{
						g.DateRange = null;
						g.IsDateAxis = false;
					}
					else
					{
						drs.SetRecentParsedExpression(exp, workbook, ws, null);
					}
				}
			}
		}
		
		/// <summary>
		/// With notifyUI, the UI is notified before and after, covering both the old and the new
		/// position.
		/// </summary>
		internal void MoveSparklineLocation(Sparkline sparkline, int row, int column, bool notifyUI)
		{
			if(notifyUI)
			{
				sparkline.NotifyUI();
			}

			var rowOld = sparkline.Row;
			var columnOld = sparkline.Column;
			
			var expressionRange = sparkline.DataRange;
			if(expressionRange != null)
			{
				var exp = expressionRange._expression;
				// Only expressions with relative references are moved; the data range is rebuilt
				// only when Move returns a different expression.
				if(exp != null && exp.ContainsRelativeReference())
				{
					var ws = sparkline.Worksheet;
					var adjustData = new AdjustExpressionData();
					WorksheetDataStorage.InitializeMove(ref adjustData, ws, rowOld, columnOld, ws, row, column, 1, 1, true, null, false);
					adjustData.CellSource = ws;
					adjustData.ContextRow = rowOld;
					adjustData.ContextColumn = columnOld;

					var newExp = exp.Move(ref adjustData);
					if(exp != newExp)
					{
						sparkline.DataRange = SparklineDataSource.Create(ws, row, column, newExp, sparkline.Group, sparkline, 0);
					}
				}
			}

			// The old cell is nulled before the new one is written, so moving a sparkline onto its
			// own cell leaves it in place.
			this[rowOld, columnOld] = null;
			sparkline.Row = row;
			sparkline.Column = column;
			this[row, column] = sparkline;
			
			if(notifyUI)
			{
				sparkline.NotifyUI();
			}
		}

		/// <summary>
		/// row2nd and col2nd are inclusive range ends; rowTemp and colTemp are the offsets. From
		/// rows 2..4 to row 10, row2nd is 4 and rowTemp 8, so a sparkline at row 3 is cached at row
		/// 11.
		/// </summary>
		internal void Swap(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, bool values)
		{
			//move unit
			var row2nd = fromRow + rowCount - 1;
			var col2nd = fromColumn + columnCount - 1;
			var rowTemp = toRow - fromRow;
			var colTemp = toColumn - fromColumn;

			var adjustData = new AdjustExpressionData();
			WorksheetDataStorage.InitializeMove(ref adjustData, _a, fromRow, fromColumn, _a, toRow, toColumn, rowCount, columnCount, values, null, false);
						
			// Clones are built and cached before Move runs, so the moved range cannot overwrite
			// sources that have not been cloned yet.
			var moveCache = new CellMatrix<Sparkline>();
			foreach(var item in EnumerateNonEmptyItems(fromRow, fromColumn, row2nd, col2nd))
			{
				var ccrr = item.Key;
				var newSparkline = item.Value.CloneMove(item.Value.Group, rowTemp, colTemp, ref adjustData);
				item.Value.Group.AddSparkline(newSparkline, false);
				moveCache[ccrr.Row + rowTemp, ccrr.Column + colTemp] = newSparkline;
			}
			
			//move it to the target range
			Move(toRow, toColumn, this, fromRow, fromColumn, rowCount, columnCount, values, null, false);
			
			//process cache
			if (moveCache.IsAvailable())
			{
				foreach (var item in moveCache.EnumerateNonEmptyItems(toRow, toColumn, toRow + rowCount - 1, toColumn + columnCount - 1))
				{
					var sparkline = item.Value;
					sparkline.Group.AddSparkline(sparkline);
				}
			}
		}

		internal void Copy(int fromRow, int fromColumn, SparklineStorage target, int toRow, int toColumn, int rowCount, int columnCount, bool values)
		{
			CopyMove(fromRow, fromColumn, target, toRow, toColumn, rowCount, columnCount, false, false, values, null, false, Worksheet.CopyType.General);
		}
		
		internal void Move(int fromRow, int fromColumn, SparklineStorage target, int toRow, int toColumn, int rowCount, int columnCount, bool values, Table processingTable, bool adjustBothSourceAndDestRange)
		{
			CopyMove(fromRow, fromColumn, target, toRow, toColumn, rowCount, columnCount, true, false, values, processingTable, adjustBothSourceAndDestRange, Worksheet.CopyType.General);
		}
		
		/// <summary>
		/// Shared engine for copy and move, within one sheet (this == target) or between sheets;
		/// adjustData carries either move or copy rules for rewriting expressions.
		/// </summary>
		internal void CopyMove(int fromRow, int fromColumn, SparklineStorage target, int toRow, int toColumn, int rowCount, int columnCount, bool moving, bool transpose, bool values, Table processingTable, bool adjustBothSourceAndDestRange, Worksheet.CopyType copyType, bool extendSparklineGroup = false, Dictionary<SparklineGroup, SparklineGroup> copiedSparklineGroups = null)
		{
			var row2nd = fromRow + rowCount - 1;
			var col2nd = fromColumn + columnCount - 1;
			var rowTemp = toRow - fromRow;
			var colTemp = toColumn - fromColumn;
			
			var adjustData = new AdjustExpressionData();

			if (moving)
			{
				WorksheetDataStorage.InitializeMove(ref adjustData, _a, fromRow, fromColumn, target._a, toRow, toColumn, rowCount, columnCount, values, processingTable, adjustBothSourceAndDestRange);
			}
			else
			{
				WorksheetDataStorage.InitializeCopy(ref adjustData, _a, fromRow, fromColumn, target._a, toRow, toColumn, rowCount, columnCount, values);
			}

			if (this == target) //move unit or empty range
			{
				// Moving keeps sparklines in their original groups, so any passed group map is
				// ignored; copies clone each source group once and reuse the clone through the
				// map.
				copiedSparklineGroups = moving ? null : copiedSparklineGroups;
				if (!moving && copiedSparklineGroups == null)
				{
					copiedSparklineGroups = new Dictionary<SparklineGroup, SparklineGroup>();
				}

				var moveCache = new CellMatrix<Sparkline>();
				// During a move, the group of the sparkline at the active cell gets a UI
				// notification.
				_a.View.GetActiveCell(out var rowActive, out var colActive);
				foreach (var item in EnumerateNonEmptyItems(fromRow, fromColumn, row2nd, col2nd))
				{
					Sparkline newItem;
					SparklineGroup newItemGroup;
					if (moving)
					{
						var oldItem = item.Value;
						var oldItemGroup = oldItem.Group;
						if (moving && oldItem.Row == rowActive && oldItem.Column == colActive)
						{
							oldItemGroup.NotifyUI(true);
						}

						newItemGroup = oldItemGroup;
						newItem = oldItem.CloneMove(oldItemGroup, rowTemp, colTemp, ref adjustData);
					}
					else
					{
						var oldItemGroup = item.Value.Group;
						// extendSparklineGroup makes copies join the source group instead of a
						// cloned one.
						if (extendSparklineGroup)
						{
							newItemGroup = oldItemGroup;
						}
						else if (!copiedSparklineGroups.TryGetValue(oldItemGroup, out newItemGroup))
						{
							newItemGroup = oldItemGroup.Clone(this);
							copiedSparklineGroups.Add(oldItemGroup, newItemGroup);
							AddSparklineGroup(newItemGroup);
						}

						// Transpose passes the offsets swapped, so the clone's row offset is
						// colTemp and its column offset rowTemp.
						newItem = transpose 
							? item.Value.CloneCopy(newItemGroup, colTemp, rowTemp, null, ref adjustData, copyType != Worksheet.CopyType.General)
							: item.Value.CloneCopy(newItemGroup, rowTemp, colTemp, null, ref adjustData, copyType != Worksheet.CopyType.General);
					}

					newItem.Group = newItemGroup;
					moveCache[newItem.Row, newItem.Column] = newItem;
				}

				//clear the range
				if (transpose)
				{
					Clear(toRow, toColumn, columnCount, rowCount, true, false);
				}
				else
				{
					Clear(toRow, toColumn, rowCount, columnCount, true, false);
				}

				if (moving)
				{
					Clear(fromRow, fromColumn, rowCount, columnCount, true, false);
				}

				//move it to the target range
				if (moveCache.IsAvailable())
				{
					// The cache is read back over the target rectangle, whose extent is also
					// swapped when transposing.
					int rowUpperBoundTarget, colUpperBoundTarget;
					if (transpose)
					{
						rowUpperBoundTarget = toRow + columnCount - 1;
						colUpperBoundTarget = toColumn + rowCount - 1;
					}
					else
					{
						rowUpperBoundTarget = row2nd + rowTemp;
						colUpperBoundTarget = col2nd + colTemp;
					}

					foreach (var item in moveCache.EnumerateNonEmptyItems(toRow, toColumn, rowUpperBoundTarget, colUpperBoundTarget))
					{
						var sparkline = item.Value;
						sparkline.Group.AddSparkline(sparkline);
					}

					// Groups left empty by the clears are removed, scanning backwards so RemoveAt
					// does not skip entries.
					var groups = _sparklineGroups._innerArray;
					for (int i = _sparklineGroups._size - 1; i >= 0; i--)
					{
						var group = groups[i];
						if (group.Count == 0)
						{
							_sparklineGroups.RemoveAt(i);
						}
					}
				}
			}
			else if (target != this)
			{
				//update destination contents
				var addInheritance = false;
				// Target cells are cleared without deleting their data ranges and without dropping
				// groups.
				var useParentSparkline = copyType == Worksheet.CopyType.Undoing;
				target.Clear(toRow, toColumn, rowCount, columnCount, false, false);
				if (copiedSparklineGroups == null)
				{
					copiedSparklineGroups = new Dictionary<SparklineGroup, SparklineGroup>();
				}

				foreach(var item in EnumerateNonEmptyItems(fromRow, fromColumn, row2nd, col2nd))
				{
					var oldItemGroup = item.Value.Group;
					SparklineGroup newItemGroup;
					if (!copiedSparklineGroups.TryGetValue(oldItemGroup, out newItemGroup))
					{
						var sparklineGroupExisted = true;

						int parentRow = 0, parentColumn = 0;
						// When undoing, a group member with a null DataRange marks a cell; if the
						// target already has a sparkline there, its group is reused instead of
						// cloning.
						if (useParentSparkline)
						{
							for (int i = 0, c = oldItemGroup.Count; i < c; i++)
							{
								var sparklineItem = oldItemGroup._sparklines._innerArray[i];
								if(sparklineItem.DataRange == null)
								{
									sparklineGroupExisted = false;
									parentRow = sparklineItem.Row;
									parentColumn = sparklineItem.Column;
									break;
								}
							}
						}

						if (sparklineGroupExisted)
						{
							// A legacy clipboard paste from a clipboard workbook first tries to
							// reuse a target group matched by TryFindSparklineGroup; otherwise,
							// and in every other case, the source group is cloned once into the
							// target.
							if (copyType != Worksheet.CopyType.LegacyClipboardPaste || !_a._workbook._fileVersion.IsClipboardWorkbook() || !TryFindSparklineGroup(oldItemGroup.GroupId, target, out newItemGroup))
							{
								newItemGroup = oldItemGroup.Clone(target);
								copiedSparklineGroups.Add(oldItemGroup, newItemGroup);
								target.AddSparklineGroup(newItemGroup);
								// When copying a sheet into a workbook with the cut-clipboard code
								// name, the clone keeps the source group's ID.
								if (copyType == Worksheet.CopyType.CopySheet && target._a._workbook._fileVersion.CodeName == Workbook.CODENAME_CLIPBOARD_CUT)
								{
									newItemGroup.GroupId = oldItemGroup.GroupId;
								}
							}
						}
						else
						{
							var ownerSparkline = target[parentRow, parentColumn];
							if(ownerSparkline != null)
							{
								newItemGroup = ownerSparkline.Group;
							}
							else
							{
								newItemGroup = oldItemGroup.Clone(target);
								copiedSparklineGroups.Add(oldItemGroup, newItemGroup);
								target.AddSparklineGroup(newItemGroup);
							}
						}
					}

					Sparkline newItem;

					if (moving)
					{
						newItem = item.Value.CloneMove(newItemGroup, rowTemp, colTemp, ref adjustData);
					}
					else
					{
						newItem = transpose 
							? item.Value.CloneCopy(newItemGroup, colTemp, rowTemp, target._a, ref adjustData, copyType != Worksheet.CopyType.General) 
							: item.Value.CloneCopy(newItemGroup, rowTemp, colTemp, target._a, ref adjustData, copyType != Worksheet.CopyType.General);
					}

					newItemGroup.AddSparkline(newItem);
					// Any copied data range with formula text makes the target run LoadAfterImport
					// at the end to parse it.
					if (!addInheritance && newItem.DataRange._refersTo != null)
					{
						addInheritance = true;
					}
				}

				// For these copy types, members of a source group that lie outside the copied
				// range are also cloned, with their data range set to null, so each new group
				// keeps the source group's member count: a 5-member group with 2 in range gets 3
				// more such clones.
				if (copyType == Worksheet.CopyType.ClipboardPasteUpdateParentSheet || copyType == Worksheet.CopyType.CopySheet)
				{
					// copy sparklines beyond copy range to fit new group
					foreach (var pair in copiedSparklineGroups)
					{
						var oldGroup = pair.Key;
						var newGroup = pair.Value;
						if (oldGroup.Count != newGroup.Count)
						{
							var items = oldGroup._sparklines._innerArray;
							for (int i = 0, size = oldGroup._sparklines._size; i < size; i++)
							{
								var sparkline = items[i];
								var r = sparkline.Row;
								var c = sparkline.Column;
								if (r < fromRow || r > row2nd || c < fromColumn || c > col2nd)
								{
									var newSparkline = sparkline.CloneCopy(newGroup, rowTemp, colTemp, target._a, ref adjustData, true);
									newGroup.AddSparkline(newSparkline);
									newSparkline.DataRange = null;
								}
							}
						}
					}
				}

				//cleanup empty groups

				target.CleanEmptySparklineGroups();

				// After the target is filled, a move clears the source without deleting data
				// ranges but drops groups left with one member.
				if (moving)
				{
					Clear(fromRow, fromColumn, rowCount, columnCount, false, true);
				}

				if (addInheritance)
				{
					target.LoadAfterImport();
				}
			}
		}

		/// <summary>
		/// Returns the first group in storage whose GetHashCode equals the given value; the out
		/// parameter holds the last group checked even when false is returned.
		/// </summary>
		private bool TryFindSparklineGroup(int hashcode, SparklineStorage storage, out SparklineGroup sparklineGroup)
		{
			sparklineGroup = null;
			var gg = storage._sparklineGroups._innerArray;
			for (int i = 0; i < storage._sparklineGroups._size; i++)
			{
				if ((sparklineGroup = gg[i]).GetHashCode() == hashcode)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// CellSource is pointed at this worksheet for the walk and restored afterwards, so the
		/// caller's adjustData comes back unchanged in that field.
		/// </summary>
		internal void OnReferenceSourcePositionChanged(ref AdjustExpressionData adjustData)
		{
			var calc = _a._workbookSet._calcEngine;
			var cellSource = adjustData.CellSource;
			adjustData.CellSource = _a;
			
			foreach(var item in EnumerateNonEmptyItems(0, 0, int.MaxValue, int.MaxValue))
			{
				var sparkline = item.Value;
				var expressionRange = sparkline.DataRange;

				// Only data ranges not attached to the calc engine are adjusted here, and an
				// expression is stored back only when it actually changed.
				if (!expressionRange.IsAttachedToCalcEngine())
				{
					var exp = expressionRange._expression;
					var newExp = calc.AdjustExpression(exp, ref adjustData);
					if (exp != newExp)
					{
						expressionRange.SetExpression(calc, newExp);
					}
				}
			}

			adjustData.CellSource = cellSource;
		}
		
		/// <summary>
		/// Starts one past the last group's ID, wrapping int.MaxValue to 0, and on every collision
		/// steps on and rescans all groups; an empty list gives 0. With IDs 4, 5, 2, 3 the start 4
		/// collides, 5 collides, and 6 is returned.
		/// </summary>
		internal int GenerateSparklineGroupId()
		{
			var sparklineGroupCount = _sparklineGroups._size;
			if(sparklineGroupCount == 0)
			{
				return 0;
			}

			var groups = _sparklineGroups._innerArray;
			
			int id;
			id = groups[sparklineGroupCount - 1].GroupId;
			id = id == int.MaxValue ? 0 : id + 1;
			bool found;
			do
			{
				found = false;
				for(int i = 0; i < sparklineGroupCount; i++)
				{
					if(groups[i].GroupId == id)
					{
						id = id == int.MaxValue ? 0 : id + 1;
						found = true;
						break;
					}
				}
			}
			while(found);

			return id;
		}
	}
}
