/*
 * Holds a worksheet's columns and inserts or removes them by shifting cells. Insert and Remove
 * check their arguments, CreateInsertRemoveOperation saves the columns and blocks that will be
 * deleted or pushed off the end, and PerformCellShift passes a CellShiftOperation to
 * Worksheet.ShiftCells along with an InsertRemoveOperationWrapper, whose PerformShift changes the
 * collection itself. The wrapper wraps the shift in ChangeInfo calls and in sort, filter and
 * conditional-format snapshots. Undo goes through UndoAddRemoveHelper, which keeps one pending
 * operation across two calls. Also converts between column indexes and widths in 256ths and copies
 * hidden state from a HiddenColumnCollection.
 */
namespace Infragistics.Documents.Excel
{
	using System;
	using System.Diagnostics;
	using System.Collections.Generic;
	using Infragistics.Documents.Excel.CalcEngine;

	/// <summary>
	/// Represents a collection of worksheet columns in a <see cref="Worksheet"/>.
	/// </summary>
	public class WorksheetColumnCollection : RowColumnCollectionBase<WorksheetColumn>
	{
		#region Constructor

		/// <summary>
		/// Passes the column limit of the worksheet's current format to the base; MaxCount reads
		/// the limit again on each use, so it follows later format changes.
		/// </summary>
		internal WorksheetColumnCollection(Worksheet parentWorksheet)
			: base(parentWorksheet, Workbook.GetMaxColumnCount(parentWorksheet.CurrentFormat))
		{
		}



		#endregion Constructor

		#region Static methods/variables
		#region Nested types

		/// <summary>
		/// Context passed to ChangeInfo callbacks; it holds only a reference to a
		/// CollectionChangeContextData, so every copy of the struct sees tables recorded later
		/// through InitializeSuspendedTables.
		/// </summary>
		private struct CollectionChangeContext : IChangeInfoContext, IWorkbookProvider, ISheetProvider
		{

			internal CollectionChangeContext(CollectionChangeContextData data)
			{
				_data = data;
			}

			public Workbook Workbook
			{
				get
				{
					return _data._collection.Worksheet.Workbook;
				}
			}

			public Sheet Sheet
			{
				get
				{
					return _data._collection.Worksheet;
				}
			}

			public object Source
			{
				get
				{
					return _data._collection.Worksheet;
				}
			}
			internal readonly CollectionChangeContextData _data;
		}

		/// <summary>
		/// State for one operation: the target collection, the first index and the count, and the
		/// columns and column blocks saved before the shift. _isRedo is set when the operation is
		/// built from an undo context that was not itself redo, so the flag alternates between undo
		/// and redo.
		/// </summary>
		internal class CollectionChangeContextData
		{
			#region Constructor

			internal CollectionChangeContextData(
				WorksheetColumnCollection collection,
				bool isRedo,
				int index,
				int count,
				WorksheetColumn[] deletedColumns,
				WorksheetColumnBlock[] deletedColumnBlocks)
			{
				_collection = collection;
				_isRedo = isRedo;
				_index = index;
				_count = count;
				_deletedColumns = deletedColumns;
				_deletedColumnBlocks = deletedColumnBlocks;
				_suspendedTables = null;
			}

			#endregion Constructor

			#region Properties (Public)

			#region SuspendedTables

			/// <summary>
			/// Tables reported as modified by the shift; stays null until PerformCellShift records
			/// at least one.
			/// </summary>
			public WorksheetTable[] SuspendedTables
			{
				get { return _suspendedTables; }
			} 

			#endregion // SuspendedTables

			#endregion Properties

			#region Methods (Internal)

			internal void InitializeSuspendedTables(WorksheetTable[] suspendedTables)
			{
				_suspendedTables = suspendedTables;
			}

			#endregion Methods

			#region Member Variables

			internal readonly bool _isRedo;
			internal readonly int _index;
			internal readonly int _count;
			internal readonly WorksheetColumnCollection _collection;
			internal readonly WorksheetColumn[] _deletedColumns;
			internal readonly WorksheetColumnBlock[] _deletedColumnBlocks;
			private WorksheetTable[] _suspendedTables;

			#endregion Member Variables
		}

		/// <summary>
		/// Hooks into Worksheet.ShiftCells so that this class changes the column collection itself,
		/// and wraps the change in the ChangeInfo before and after calls.
		/// </summary>
		private class InsertRemoveOperationWrapper : ICellShiftOperationOverride
		{
#pragma warning disable 436
			internal InsertRemoveOperationWrapper(
        ChangeInfo changeInfo,
				WorksheetColumnCollection.CollectionChangeContext context,
				int index,
				bool isInsert,
				bool isUndo,
				WorksheetColumn[] deletedColumns,
				WorksheetColumnBlock[] deletedColumnBlocks)
			{
        this.ChangeInfo = changeInfo;
				this.Context = context;
				this._beginReturnValue = null;
				this._deletedColumnBlocks = deletedColumnBlocks;
				this._index = index;
				this.IsInsert = isInsert;
				this.IsUndo = isUndo;
				this._deletedColumns = deletedColumns;
			}
#pragma warning restore 436
			internal readonly ChangeInfo ChangeInfo;

      internal readonly WorksheetColumnCollection.CollectionChangeContext Context;
			internal readonly WorksheetColumnBlock[] _deletedColumnBlocks;
			/// <summary>
			/// Token returned by OnBeforeChange; EndTransaction calls OnAfterChange only when it is
			/// non-null.
			/// </summary>
			private object _beginReturnValue;
			private readonly int _index;
			internal readonly WorksheetColumn[] _deletedColumns;
			internal readonly bool IsInsert;
			internal readonly bool IsUndo;

			/// <summary>
			/// Must be paired with EndTransaction, which ends the shift operation and the three
			/// snapshots started here.
			/// </summary>
			internal void BeginTransaction()
			{
				Worksheet sheet = (Worksheet)this.Context.Sheet;
				this._beginReturnValue = this.ChangeInfo.OnBeforeChange(this.Context.Workbook, sheet);

				this.Worksheet.OnOperationWithShiftBegin(false);

				// Initialize SortSettings and FilterSettings' snapshot mode.
				sheet.SortSettings.SnapshotRegionBegin(true);
				sheet.FilterSettings.SnapshotRegionBegin();
				sheet.ConditionalFormats.SnapshotRegionBegin(false);

				// Reports the change with -1 as the old value and the index as the new value;
				// EndTransaction reports the same pair.
				this.ChangeInfo.OnChangeProcessed(Context, -1, _index);
			}

			internal void EndFilterSortSnapshot()
			{
				Worksheet sheet = (Worksheet)this.Context.Sheet;
				sheet.SortSettings.SnapshotRegionEnd();
				sheet.FilterSettings.SnapshotRegionEnd();
				sheet.ConditionalFormats.SnapshotRegionEnd();
			}

			/// <summary>
			/// Reverses the steps of BeginTransaction: report the change, end the shift operation,
			/// end the snapshots, then call OnAfterChange with the saved token.
			/// </summary>
			internal void EndTransaction()
			{
				this.ChangeInfo.OnChangeProcessed(Context, -1, _index);
				this.Worksheet.OnOperationWithShiftEnd();

				// Update SortSettings and FilterSettings' snapshot mode.
				this.EndFilterSortSnapshot();

				if (_beginReturnValue != null)
				{
					this.ChangeInfo.OnAfterChange(Context.Workbook, _beginReturnValue);
				}
			}

			public int Count { get { return Context._data._count; } }
			public int Index { get { return _index; } }
			bool ICellShiftOperationOverride.ShiftsColumns { get { return true; } }
			bool ICellShiftOperationOverride.ShiftsRows { get { return false; } }
			bool ICellShiftOperationOverride.IsRemoveOperation { get { return !this.IsInsert; } }
			bool ICellShiftOperationOverride.IsUndoOperation { get { return this.IsUndo; } }

			bool ICellShiftOperationOverride.PerformsShift { get { return true; } }
			public Worksheet Worksheet { get { return (Worksheet)this.Context.Sheet; } }
			/// <summary>
			/// On the undo path UndoAddRemoveHelper has already called BeginTransaction before the
			/// shift, so it is not called a second time here.
			/// </summary>
			void ICellShiftOperationOverride.OnBeforeShift(CellShiftOperation shiftOperation)
			{
				// If we are not going to be performing an undo operation, we will do the snapshot here.
				if (!this.IsUndo)
					this.BeginTransaction();
			}

			/// <summary>
			/// Inserts or removes Count items at Index and notifies the worksheet. On the undo path
			/// it then puts back the columns and blocks saved by the operation being undone.
			/// </summary>
			bool ICellShiftOperationOverride.PerformShift(CellShiftOperation shiftOperation)
			{
				Workbook workbook = this.Context.Workbook;
				bool oldPrevent = workbook.PreventUndoUnitCreation;
				// Lifts any suppression of undo units while the collection changes; the caller's
				// setting is restored before returning.
				workbook.PreventUndoUnitCreation = false;

				WorksheetColumnCollection collection = Context._data._collection;

				if (this.IsInsert)
				{
					collection.InsertItems(this.Index, this.Count);
					// Index and Count are cast to short; Insert and Remove already keep index +
					// count within MaxCount.
					this.Worksheet.OnColumnsInserted((short)this.Index, (short)this.Count);
				}
				else
				{
					collection.RemoveItems(this.Index, this.Count);
					this.Worksheet.OnColumnsRemoved((short)this.Index, (short)this.Count);
				}

				// _deletedColumns is non-null only for an operation built from an undo context, so
				// a plain Insert or Remove never reinserts.
				if (_deletedColumns != null)
					Context._data._collection.ReinsertColumns(this._deletedColumns, this._deletedColumnBlocks);

				workbook.PreventUndoUnitCreation = oldPrevent;

				// We want to return false since we've done everything ourself.
				return false;
			}
		}
		#endregion //Nested types

		#region Variables

		/// <summary>
		/// Indexes into _ChangeInfos.
		/// </summary>
		private const int AddID = 0;
		private const int RemoveID = 1;
		private const int NextID = 2;

		/// <summary>
		/// Built once by the static constructor and shared by all collections.
		/// </summary>
		private static readonly ChangeInfo[] _ChangeInfos;

		/// <summary>
		/// Set by the first UndoAddRemoveHelper call and cleared by the next one; a non-null value
		/// means an undo or redo is half done.
		/// </summary>
		private WorksheetColumnCollection.InsertRemoveOperationWrapper _pendingUndoOperation;

		#endregion //Variables

		#region Constructor

		static WorksheetColumnCollection()
		{
			_ChangeInfos = CreateChangeInfos();
		}



		#endregion //Constructor

		#region Private/Internal Methods

		#region CreateChangeInfo

		/// <summary>
		/// Wraps the generic ChangeInfo constructor so callers can use named optional flags; by
		/// default a change is undoable and transactional.
		/// </summary>
		private static ChangeInfo CreateChangeInfo<TValue>(
			string name,
			ExcelChangeAction changeType,
			Func<CollectionChangeContext, TValue> getter,
			Action<CollectionChangeContext, TValue> setter,
			Action<CollectionChangeContext, TValue> setterCore,
			WorksheetPermissions permissionsRequired,
			bool isUndoable = true,
			bool isTransactional = true)
		{
			return new ChangeInfo<CollectionChangeContext, TValue>(
				name,
				changeType,
				getter,
				setter,
				setterCore,
				isUndoable,
				permissionsRequired,
				isTransactional);
		}

		#endregion //CreateChangeInfo

		#region CreateChangeInfos

		/// <summary>
		/// Builds one entry for AddID and one for RemoveID. Each getter reports the operation's
		/// first index, each setter reverses the operation, and setterCore is null for both.
		/// </summary>
		private static ChangeInfo[] CreateChangeInfos()
		{
			ChangeInfo[] changeInfos = new ChangeInfo[2];

			ChangeInfo.PopulateArray(
				changeInfos,
				AddID,
				CreateChangeInfo<int>("Add",
				ExcelChangeAction.InsertWorksheetColumns,
				delegate(CollectionChangeContext d)
				{
					return d._data._index;
				},
				delegate(CollectionChangeContext d, int v)
				{
					WorksheetColumnCollection.UndoAdd(d, v);
				},
				null,
				WorksheetPermissions.InsertRows));

			ChangeInfo.PopulateArray(
				changeInfos,
				RemoveID,
				CreateChangeInfo<int>("Remove",
				ExcelChangeAction.DeleteWorksheetColumns,
				delegate(CollectionChangeContext d)
				{
					return d._data._index;
				},
				delegate(CollectionChangeContext d, int v)
				{
					WorksheetColumnCollection.UndoRemove(d, v);
				},
				null,
				WorksheetPermissions.DeleteColumns));

			return changeInfos;
		}

		#endregion //CreateChangeInfos

		#region CreateInsertRemoveOperation

		/// <summary>
		/// Saves the columns and blocks that the operation will delete or push off the end, then
		/// builds the wrapper. For an undo, the wrapper also carries the snapshot from undoContext
		/// so PerformShift can restore it.
		/// </summary>
		private WorksheetColumnCollection.InsertRemoveOperationWrapper CreateInsertRemoveOperation(int index, int count, bool isInsert, CollectionChangeContext? undoContext = default(CollectionChangeContext?))
		{
			int max = this.MaxCount;

			// Get the range of shifted columns.
			int shiftedColumnStart = isInsert ? max - count : index;
			// Insert pushes the last count columns off the end, while remove deletes
			// index..index+count-1. E.g. with MaxCount 16384, inserting 3 saves 16381-16383, and
			// removing 3 at 10 saves 10-12.
			List<WorksheetColumn> deletedColumns = new List<WorksheetColumn>(this.GetTreeItemsInRange(shiftedColumnStart, shiftedColumnStart + count - 1, true));
			WorksheetColumnBlock[] deletedColumnBlocks = this.Worksheet.CloneColumnBlocks((short)shiftedColumnStart, (short)count);

			CollectionChangeContextData contextData = new CollectionChangeContextData(this, undoContext.HasValue && !undoContext.Value._data._isRedo, index, count, deletedColumns.ToArray(), deletedColumnBlocks);
			CollectionChangeContext context = new CollectionChangeContext(contextData);

			ChangeInfo changeInfo = _ChangeInfos[isInsert ? WorksheetColumnCollection.AddID : WorksheetColumnCollection.RemoveID];
			return new WorksheetColumnCollection.InsertRemoveOperationWrapper(changeInfo, context, index, isInsert, undoContext.HasValue, undoContext.HasValue ? undoContext.Value._data._deletedColumns : null, undoContext.HasValue ? undoContext.Value._data._deletedColumnBlocks : null);
		}

		#endregion //CreateInsertRemoveOperation

		#region GetDistanceToLeftOfColumnsIn256ths

		/// <summary>
		/// Adds up, block by block, the widths of the columns before leftColumnIndex and before
		/// rightColumnIndex. Hidden blocks add zero unless treatAllAsVisible is set, and a negative
		/// block width means the worksheet default. E.g. one block 0-9 of width 2048 with indexes 3
		/// and 12 gives 3*2048=6144 and 10*2048=20480.
		/// </summary>
		internal void GetDistanceToLeftOfColumnsIn256ths( int leftColumnIndex, int rightColumnIndex,
			out int distanceToLeftColumnIn256ths, out int distanceToRightColumnIn256ths, bool treatAllAsVisible = false )
		{
			distanceToLeftColumnIn256ths = 0;
			distanceToRightColumnIn256ths = 0;
			int defColWidth = this.Worksheet.DefaultColumnWidth;

			foreach ( WorksheetColumnBlock block in this.Worksheet.ColumnBlocks )
			{
				int width = 0;
				if ( treatAllAsVisible || ! block.Hidden )
				{
					width = block.Width < 0
						? defColWidth 
						: block.Width;
				}

				// Counts the columns of this block that lie before the index; Math.Max keeps the
				// count at zero for a block that starts at or past the index.
				int leftColumnsSpanned = Math.Max( 0, Math.Min( block.LastColumnIndex, leftColumnIndex - 1 ) - block.FirstColumnIndex + 1 );
				int rightColumnsSpanned = Math.Max( 0, Math.Min( block.LastColumnIndex, rightColumnIndex - 1 ) - block.FirstColumnIndex + 1 );

				// Once a block starts past both indexes the loop stops, which relies on the blocks
				// coming in ascending column order.
				if ( 0 == leftColumnsSpanned && 0 == rightColumnsSpanned )
					break;

				distanceToLeftColumnIn256ths += leftColumnsSpanned * width;
				distanceToRightColumnIn256ths += rightColumnsSpanned * width;
			}
		}

		#endregion // GetDistanceToLeftOfColumnsIn256ths 

		#region GetIndexesOfColumnsIn256ths

		/// <summary>
		/// Reverses GetDistanceToLeftOfColumnsIn256ths. It uses up whole blocks while the remaining
		/// distance covers them, then whole columns inside the block that holds the point. Each ref
		/// distance is left holding the offset inside the found column. E.g. a block 0-9 of width
		/// 2048 and a distance of 5000 give index 2 with 904 left over.
		/// </summary>
		internal void GetIndexesOfColumnsIn256ths( ref int distanceToLeftColumnIn256ths, ref int distanceToRightColumnIn256ths,
			out int leftColumnIndex, out int rightColumnIndex, bool treatAllAsVisible = false )
		{
			leftColumnIndex = 0;
			rightColumnIndex = 0;
			bool useLeftColumnIndex = false;

			int defColWidth = this.Worksheet.DefaultColumnWidth;

			foreach ( WorksheetColumnBlock block in this.Worksheet.ColumnBlocks )
			{
				int width = 0;
				if ( treatAllAsVisible || ! block.Hidden )
				{
					width = block.Width < 0
						? defColWidth 
						: block.Width;
				}

				int columnCount = block.LastColumnIndex - block.FirstColumnIndex + 1;
				int distance = width * columnCount;

				// The left point is found at most once; after that, later blocks only move the
				// right point forward.
				if ( ! useLeftColumnIndex )
				{
					// A hidden block has width 0 and so distance 0, so a non-negative remaining
					// distance never lands in it and the division below never gets a zero width.
					if ( distanceToLeftColumnIn256ths < distance )
					{
						int columnsFound = distanceToLeftColumnIn256ths / width;
						leftColumnIndex += columnsFound;
						distanceToLeftColumnIn256ths -= columnsFound * width;
						useLeftColumnIndex = true;
					}
					else
					{
						distanceToLeftColumnIn256ths -= distance;
						leftColumnIndex += columnCount;
					}
				}

				if ( distanceToRightColumnIn256ths < distance )
				{
					int columnsFound = distanceToRightColumnIn256ths / width;
					rightColumnIndex += columnsFound;
					distanceToRightColumnIn256ths -= columnsFound * width;
					// The right point lies inside this block, so no clamping is needed.
					return;
				}

				distanceToRightColumnIn256ths -= distance;
				rightColumnIndex += columnCount;
			}

			// Reached only when the right distance runs past every block; the right index is
			// clamped to the last column, but the left index is not.
			if ( rightColumnIndex >= this.MaxCount )
				rightColumnIndex = this.MaxCount - 1;
		}

		#endregion // GetIndexesOfColumnsIn256ths 		

		// Allows a client up the stack to copy the HiddenColumns collection
		// to this collection.
		//
		#region InitializeFrom

		internal void InitializeFrom(HiddenColumnCollection hiddenColumns)
		{
			// Makes the hidden columns match hiddenColumns exactly. It starts from every column
			// the blocks mark hidden, hides each listed column and drops it from the set, then
			// unhides the rest. A column that is already hidden and still listed is never unhidden
			// in between.
			HashSet<WorksheetColumn> columnsToUnhide = new HashSet<WorksheetColumn>();
			foreach (WorksheetColumnBlock block in this.Worksheet.ColumnBlocks)
			{
				if (block.Hidden)
				{
					for (int i = block.FirstColumnIndex; i <= block.LastColumnIndex; i++)
						columnsToUnhide.Add(this[i]);
				}
			}

			foreach (WorksheetColumn column in hiddenColumns)
			{
				columnsToUnhide.Remove(column);
				column.Hidden = true;
			}

			foreach (WorksheetColumn column in columnsToUnhide)
				column.Hidden = false;
		}

		#endregion // InitializeFrom

		#region InitializeIndex

		/// <summary>
		/// Keeps the column's stored index in step with its position in the base collection.
		/// </summary>
		internal override void InitializeItemIndex(WorksheetColumn column, int index, bool applyingChangesToTree)
		{
			column.InitializeIndex(index, applyingChangesToTree);
		}

		#endregion //InitializeIndex

		#region ReinsertColumns

		/// <summary>
		/// Restores columns saved before an earlier shift. Each one is re-attached with the current
		/// ChangeVersion and set back at the index it still stores, then the saved blocks are
		/// reapplied.
		/// </summary>
		private void ReinsertColumns(WorksheetColumn[] oldColumns, WorksheetColumnBlock[] oldColumnBlocks)
		{
			byte newVersion = this.ChangeVersion;

			foreach (WorksheetColumn row in oldColumns)
			{
				row.OnReAddedToCollection(this.Worksheet, newVersion);
				WorksheetColumn successorColumn = this.SetItemAtIndex(row, row.Index);
			}

			this.Worksheet.ReapplyColumnBlocks(oldColumnBlocks);
		}

		#endregion //ReinsertColumns

		#region ResumeCellValueSynchronizations

		/// <summary>
		/// Reverses SuspendCellValueSynchronizations for the same tables; it does nothing when the
		/// shift changed no table.
		/// </summary>
		private void ResumeCellValueSynchronizations(CollectionChangeContextData contextData)
		{
			// The suspend/resume is needed since OnRemovedFromCollection is called
			// for all the table columns. That method depends upon the fact that the 
			// synchronizations are suspended.
			//
			if (null != contextData.SuspendedTables)
			{
				foreach (WorksheetTable table in contextData.SuspendedTables)
				{
					foreach (var column in table.Columns)
						column.ResumeCellValueSynchronizations();
				}
			}
		}

		#endregion //ResumeCellValueSynchronizations

		#region SuspendCellValueSynchronizations

		private void SuspendCellValueSynchronizations(CollectionChangeContextData contextData)
		{
			// The suspend/resume is needed since OnRemovedFromCollection is called
			// for all the table columns. That method depends upon the fact that the 
			// synchronizations are suspended.
			//
			if (null != contextData.SuspendedTables)
			{
				foreach (WorksheetTable table in contextData.SuspendedTables)
				{
					foreach (var column in table.Columns)
						column.SuspendCellValueSynchronizations();
				}
			}
		}

		#endregion //SuspendCellValueSynchronizations

		#region Undo/Redo column add/remove

		/// <summary>
		/// Reverses an insert by removing the same columns, after applying any pending change
		/// history to the tree.
		/// </summary>
		private static void UndoAdd(CollectionChangeContext context, int oldIndex)
		{
			context._data._collection.ApplyChangeHistoryToTree();
			context._data._collection.UndoAddRemoveHelper(context, false);
		}

		/// <summary>
		/// Runs across two calls that share the pending operation. The first call builds the
		/// reverse operation and begins it; an undo shifts cells right away, while a redo only
		/// suspends table syncs. The second call shifts cells for a redo, then ends the
		/// transaction, resumes syncs, reconnects all formulas and clears the pending operation.
		/// isUndoRemove true inserts columns back; false removes them.
		/// </summary>
		private void UndoAddRemoveHelper(CollectionChangeContext context, bool isUndoRemove)
		{
			ChangeInfo changeInfo = _ChangeInfos[isUndoRemove ? WorksheetColumnCollection.AddID : WorksheetColumnCollection.RemoveID];

			// only create a new operation if no undo operation is currently pending
			if (_pendingUndoOperation == null)
			{
				_pendingUndoOperation = CreateInsertRemoveOperation(context._data._index, context._data._count, isUndoRemove, context);
				_pendingUndoOperation.BeginTransaction();

				if (!context._data._isRedo)
				{
					this.PerformCellShift(context._data._index, context._data._count, isUndoRemove, _pendingUndoOperation, context);
				}
				else
				{
					context._data._collection.SuspendCellValueSynchronizations(context._data);
				}
			}
			else
			{
				if (context._data._isRedo)
				{
					this.PerformCellShift(context._data._index, context._data._count, isUndoRemove, _pendingUndoOperation, context);
				}

				_pendingUndoOperation.EndTransaction();
				context._data._collection.ResumeCellValueSynchronizations(context._data);
				context.Workbook.IterateFormulas((ws, f) => { f.ReconnectReferences(context.Workbook); }, true);

				this.Worksheet.RemoveDisconnectedVisitedHyperlinks();

				this.Worksheet.ProcessShiftOperationFinalCleanup();
				_pendingUndoOperation = null;
			}
		}

		/// <summary>
		/// Reverses a remove by inserting the columns back, after applying any pending change
		/// history to the tree.
		/// </summary>
		private static void UndoRemove(CollectionChangeContext context, int oldIndex)
		{
			context._data._collection.ApplyChangeHistoryToTree();
			context._data._collection.UndoAddRemoveHelper(context, true);
		}

		#endregion //Undo/Redo column add/remove

		#region VerifyWorkbook

		private void VerifyWorkbook()
		{
			// A worksheet with no Workbook is treated as deleted, so every insert or remove is
			// refused.
			if (this.Worksheet.Workbook == null)
				throw new InvalidOperationException("The worrksheet has been deleted");
		}

		#endregion //VerifyWorkbook

		#endregion //Private/Internal Methods

		#region Properties (internal)

		#region MaxCount

		/// <summary>
		/// Depends on the worksheet's current format, so the limit changes when the format does.
		/// </summary>
		internal protected override int MaxCount
		{
			get
			{
				return Workbook.GetMaxColumnCount(this.Worksheet.CurrentFormat);
			}
		}

		#endregion //MaxCount

		#endregion //Properties (internal)

		#region Indexer (this[int])

		/// <summary>
		/// Returns the specified column.
		/// </summary>
		/// <param name="index">The index of the column to returned.</param>
		/// <returns>The <see cref="WorksheetColumn"/> at the specified index.</returns>
		public WorksheetColumn this[int index]
		{
			get { return InternalIndexer(index); }
		} 

		#endregion //Indexer (this[int])

		#region Insert

		/// <summary>
		/// Inserts column(s) at the specified <paramref name="index"/>.
		/// </summary>
		/// <param name="index">The index at which the new column(s) are to be added.</param>
		/// <param name="count">The count of new columns to insert. Must be greater than zero.</param>
		public void Insert(int index, int count = 1)
		{
			VerifyWorkbook();

			// Check index.
			int maxCount = this.MaxCount;

			if (index < 0)
				throw new IndexOutOfRangeException("index");

			if (count < 1)
				throw new ArgumentOutOfRangeException("count");

			// E.g. with MaxCount 16384, index 16383 with count 1 passes, but index 16383 with
			// count 2 throws.
			if (index + count > maxCount)
				throw new InvalidOperationException("Max columns exceeded");

			WorksheetColumnCollection.InsertRemoveOperationWrapper operationWrapper = this.CreateInsertRemoveOperation(index, count, true);
			// Inside ShiftCells, the wrapper does the collection change and the transaction.
			this.PerformCellShift(index, count, true, operationWrapper);
		}

		/// <summary>
		/// Shifts columns across all rows, from the first affected column to the last one that
		/// stays on the sheet, by +count for insert or -count for remove. E.g. with MaxCount 16384,
		/// inserting 2 at 5 shifts columns 5-16381 right by 2, and removing 2 at 5 shifts columns
		/// 7-16383 left by 2.
		/// </summary>
		private WorksheetColumnCollection.InsertRemoveOperationWrapper PerformCellShift(int index, int count, bool isInsert, WorksheetColumnCollection.InsertRemoveOperationWrapper operationWrapper, CollectionChangeContext? undoContext = null)
		{
			ChangeInfo changeInfo = _ChangeInfos[isInsert ? WorksheetColumnCollection.AddID : WorksheetColumnCollection.RemoveID];

			short firstShiftedColumnIndex = isInsert ? (short)index : (short)((int)index + count);
			short lastShiftedColumnIndex = isInsert ? (short)(this.MaxCount - (1 + count)) : (short)(this.MaxCount - 1);
			int count1 = isInsert ? count : -count;
			CellShiftOperation operation = new CellShiftOperation(this.Worksheet, CellShiftType.Columns, null, 0, Workbook.GetMaxRowCount(this.Worksheet.CurrentFormat) - 1, firstShiftedColumnIndex, lastShiftedColumnIndex, count1, false);
			WorksheetCellShiftResult result = this.Worksheet.ShiftCells(operation, CellShiftInitializeFormatType.FromStationaryCellsAdjacentToInsertRegion, operationWrapper, false, CellFormatValueChangedOptions.PreventCellToMergedRegionSyncronization);
			this.ProcessCellShiftResult(result.Result);

			// Tables touched by the shift are kept on the context so that undo can suspend and
			// resume their cell value syncs.
			if (result.TablesModified != null && result.TablesModified.Count > 0)
				operationWrapper.Context._data.InitializeSuspendedTables(result.TablesModified.ToArray());

			foreach (WorksheetColumn row in operationWrapper.Context._data._deletedColumns)
			{
				// This is needed to release cell values appropriately.
				row.OnRemovedFromCollection();
			}

			// Without undoContext this is a plain Insert or Remove, so the transaction ends here;
			// the undo helper ends its own.
			if (!undoContext.HasValue)
			{
				operationWrapper.EndTransaction();

				// Fix cell references. Undo and redo handle their own fixing.
				operationWrapper.Context.Workbook.IterateFormulas((ws, f) => { f.ReconnectReferences(operationWrapper.Context.Workbook); }, true);
			}

			this.Worksheet.RemoveDisconnectedVisitedHyperlinks();

			this.Worksheet.ProcessShiftOperationFinalCleanup();

			return operationWrapper;
		}

		#endregion //Insert

		#region Remove

		/// <summary>
		/// Removes column(s) at the specified <paramref name="index"/>.
		/// </summary>
		/// <param name="index">The index from which the column(s) are to be removed.</param>
		/// <param name="count">The count of columns to remove. Must be greater than zero.</param>
		public void Remove(int index, int count = 1)
		{
			VerifyWorkbook();

			// Check index.
			int maxCount = this.MaxCount;

			if (index < 0)
				throw new IndexOutOfRangeException("index");

			// A count below 1 throws IndexOutOfRangeException here.
			if (count < 1)
				throw new IndexOutOfRangeException("count");

			if (index + count > maxCount)
				throw new InvalidOperationException("Max columns exceeded");

			WorksheetColumnCollection.InsertRemoveOperationWrapper operationWrapper = this.CreateInsertRemoveOperation(index, count, false);
			this.PerformCellShift(index, count, false, operationWrapper);
		}

		#endregion //Remove

		#region GetItemIndex

		internal override int GetItemIndex(WorksheetColumn column)
		{
			return column.Index;
		}

		#endregion //GetItemIndex

		#region GetItemsInRange

		internal override IEnumerable<WorksheetColumn> GetItemsInRange(int startIndex, int endIndex, bool enumerateForwards)
		{
			// Reads the inclusive range from the worksheet's column storage; both ends are cast to
			// short.
			return this.Worksheet.GetColumnsInRange((short)startIndex, (short)endIndex, enumerateForwards);
		}

		#endregion //GetItemsInRange

		#region CreateValue

		internal override WorksheetColumn CreateValue(int index)
		{
			WorksheetColumn column = new WorksheetColumn(this.Worksheet, (short)index);

			return column;
		}

		#endregion //CreateValue

		#region GetEnumeratorHelper

		internal override IEnumerator<WorksheetColumn> GetEnumeratorHelper()
		{
			// Enumerates the whole range 0..MaxCount-1 through GetItemsInRange.
			return this.GetItemsInRange(0, this.MaxCount - 1, true).GetEnumerator();
		}

		#endregion //GetEnumeratorHelper

		#region IsItemStillValid

		internal override bool IsItemStillValid(WorksheetColumn column)
		{
			// A column that a shift has removed reports WasRemoved, so it no longer counts as
			// valid.
			return column.WasRemoved == false;
		}

		#endregion //IsItemStillValid

		#region OnCurrentFormatChanged

		internal override void OnCurrentFormatChanged()
		{
			// The base is updated first, then each column is told about the new format.
			base.OnCurrentFormatChanged();

			foreach (WorksheetColumn column in this)
			{
				column.OnCurrentFormatChanged();
			}
		}

		#endregion //OnCurrentFormatChanged

		#region ThrowIndexOutOfRangeException

		internal override void ThrowIndexOutOfRangeException(int index)
		{
			// Reported as an InvalidOperationException that carries the workbook's column limit.
			throw new InvalidOperationException(Utilities.GetString("LE_InvalidOperationException_MaxColumns", new object[]
				{
					this.Worksheet.Workbook.MaxColumnCountInternal
				}));
		}

		#endregion //ThrowIndexOutOfRangeException

		#region VerifyFormatLimits

		internal override void VerifyFormatLimits(FormatLimitErrors limitErrors, WorkbookFormat testFormat)
		{
			// The column blocks hold the data to check, and each one reports into limitErrors
			// against testFormat.
			Debug.Assert(this.Count <= this.MaxCount);

			// verify the formatting data in the object's block store
			foreach (WorksheetColumnBlock columnBlock in this.Worksheet.ColumnBlocks)
				columnBlock.VerifyFormatLimits(limitErrors, testFormat);
		}

		#endregion //VerifyFormatLimits
		#endregion //Static methods/variables
	}
}
