/*
 * Keeps the ordered list of hyperlinks that belong to one worksheet, and routes each add, remove
 * and cell shift through shared ChangeInfo descriptors so the workbook can record undo units.
 * Outside shifts, Insert and RemoveAtHelper are the paths that change membership: Add, Clear,
 * Remove and RemoveAt call them, and so do the undo callbacks UndoAdd and UndoRemove. PerformShift
 * moves or drops hyperlinks when cells shift and records the change in a ShiftChangeContext. That
 * context's Undo reverses the change and records its own inverse. Each hyperlink's source region
 * snapshot is the shared state: it is taken before a removal or shift and restored by an undo
 * insert or by OnAfterShiftOperationEnded.
 */
namespace Infragistics.Documents.Excel
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;

    /// <summary>
    /// A collection of <see cref="WorksheetHyperlink"/> objects within a <see cref="Worksheet"/>.
    /// </summary>
    /// <seealso cref="WorksheetHyperlink"/>
    public sealed class WorksheetHyperlinkCollection : ICollection<WorksheetHyperlink>
    {
        #region Member Variables

        /// <summary>
        /// Indexes into _ChangeInfos; CreateChangeInfos fills one slot each for Add, Remove and
        /// Shift.
        /// </summary>
        private const int AddID = 0;
        private const int RemoveID = 1;
        private const int ShiftID = 2;
        private const int NextID = 3;

        /// <summary>
        /// One array is shared by every collection and built once by the static constructor;
        /// per-change data travels in the context structs, not in these descriptors.
        /// </summary>
        private static readonly ChangeInfo[] _ChangeInfos;

        /// <summary>
        /// List order is the public index order used by Insert, RemoveAt and the indexer, and the
        /// index stored for undo refers to this order.
        /// </summary>
        private readonly List<WorksheetHyperlink> _hyperlinks;
        private readonly Worksheet _worksheet;

 		#endregion // Member Variables

        #region Static constructor

        /// <summary>
        /// Initializes the <see cref="WorksheetHyperlinkCollection"/> class.
        /// </summary>
        static WorksheetHyperlinkCollection()
        {
            // Runs before any instance exists, so the descriptors are ready before the first
            // Insert or RemoveAtHelper reads them.
            _ChangeInfos = CreateChangeInfos();
        } // static constructor

        #endregion // Static constructor

        #region Constructor

        /// <summary>
        /// Every change path reads _worksheet.Workbook, so the collection stays tied to this one
        /// worksheet for its life.
        /// </summary>
        internal WorksheetHyperlinkCollection(Worksheet worksheet)
        {
            this._hyperlinks = new List<WorksheetHyperlink>();
            this._worksheet = worksheet;
        } // ctor

        #endregion // Constructor

        #region Interface Implementations

        #region ICollection<WorksheetHyperlink> Members

        /// <summary>
        /// Copies in list order; argument errors for a bad array or offset come from
        /// List&lt;T&gt;.CopyTo.
        /// </summary>
        void ICollection<WorksheetHyperlink>.CopyTo(WorksheetHyperlink[] array, int arrayIndex)
        {
            this._hyperlinks.CopyTo(array, arrayIndex);
        } // CopyTo

        /// <summary>
        /// Always false, because Add, Insert and Remove are supported.
        /// </summary>
        bool ICollection<WorksheetHyperlink>.IsReadOnly
        {
            get { return false; }
        } // IsReadOnly

        #endregion // ICollection<WorksheetHyperlink> Members

        #region IEnumerable Members

        /// <summary>
        /// Non-generic enumeration forwards to the generic enumerator, so both walk the same list.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        } // GetEnumerator

        #endregion // IEnumerable Members

        #endregion // Interface Implementations

        #region Methods

        #region Public Methods



        /// <summary>
        /// Adds the specified hyperlink to the end of the hyperlink collection.
        /// </summary>
        /// <param name="hyperlink">The hyperlink to add</param>
        public void Add(WorksheetHyperlink hyperlink)
        {
            // Appending is an insert at index Count, which Insert accepts, so an added hyperlink
            // gets the same validation and undo recording as an inserted one.
            this.Insert(Count, hyperlink);
        } // Add

        /// <summary>
        /// Removes all hyperlinks from the collection.
        /// </summary>
        public void Clear()
        {
            // A transaction is opened only when there is something to remove, so clearing an empty
            // collection records nothing; a null value makes OnTransactionalChangeEnd do nothing.
            object beginReturnValue = this._hyperlinks.Count > 0
                ? this.OnTransactionalChangeBegin(ExcelChangeAction.ClearHyperlinks)
                : null;

            // Removing from the back leaves earlier indexes unchanged, so each recorded index is
            // the hyperlink's original position: with three items, the removals record 2, 1, then
            // 0.
            for (int i = this._hyperlinks.Count - 1; i >= 0; i--)
                RemoveAtHelper(i, true);

            this.OnTransactionalChangeEnd(beginReturnValue);
        } // Clear

        /// <summary>
        /// Returns a value indicating whether the collection contains the specified hyperlink.
        /// </summary>
        /// <param name="hyperlink">The hyperlink to test</param>
        /// <returns>True if the hyperlink is contained in the collection; otherwise false</returns>
        public bool Contains(WorksheetHyperlink hyperlink)
        {
            // Uses List<T>.Contains, so matching follows the hyperlink type's equality.
            return this._hyperlinks.Contains(hyperlink);
        } // Contains

		/// <summary>
		/// Returns the hyperlinks in the collection in an enumerator.
		/// </summary>
        public IEnumerator<WorksheetHyperlink> GetEnumerator()
        {
            // The List<T> enumerator implements IEnumerator<WorksheetHyperlink>, so the cast
            // always succeeds; changing the list during enumeration makes that enumerator throw.
            return this._hyperlinks.GetEnumerator() as IEnumerator<WorksheetHyperlink>;
        } // GetEnumerator

		/// <summary>
		/// Inserts the specified hyperlink at the specified index within the collection.
		/// </summary>
		/// <param name="index">The index at which the hyperlink should be inserted</param>
		/// <param name="hyperlink">The hyperlink to insert</param>
        public void Insert(int index, WorksheetHyperlink hyperlink)
        {
            // A public insert is never an undo, so the hyperlink keeps its current source region
            // instead of taking its snapshot.
            this.Insert(index, hyperlink, false);
        } // Insert

        /// <summary>
        /// Checks run in order: index range, null, already owned, then a source cell or region on
        /// another worksheet. Only after all checks pass is the change recorded and the list
        /// changed.
        /// </summary>
        internal void Insert(int index, WorksheetHyperlink hyperlink, bool isUndo)
        {
            // Index may equal Count (append) but not exceed it: with two items, 0, 1 and 2 are
            // valid.
            if (index < 0 || this.Count < index)
			{
                throw Utilities.CreateArgumentOutOfRangeException("index", index, 
                    Utilities.GetString("LE_ArgumentOutOfRangeException_CollectionIndex"));
			}

			if (hyperlink == null)
				throw new ArgumentNullException("hyperlink");

			// Insert sets Worksheet and removal clears it, so adding a hyperlink that is still in
			// a collection throws.
			if (hyperlink.Worksheet != null)
                throw new ArgumentException(
                    Utilities.GetString("LE_ArgumentException_HyperlinkAlreadyOwned"), "hyperlink");

            WorksheetCell sourceCell = hyperlink.SourceCell;

            // A source cell on a different worksheet is rejected with the same message as an owned
            // hyperlink.
            if (sourceCell != null && sourceCell.Worksheet != this._worksheet)
                throw new ArgumentException(
                    Utilities.GetString("LE_ArgumentException_HyperlinkAlreadyOwned"), "hyperlink");

            WorksheetRegion sourceRegion = hyperlink.SourceRegion;

            // Same rule for a source region: it must lie on this collection's worksheet.
            if (sourceRegion != null && sourceRegion.Worksheet != this._worksheet)
                throw new ArgumentException(
                    Utilities.GetString("LE_ArgumentException_HyperlinkAlreadyOwned"), "hyperlink");

            // set the source region to the snapshot (where the hyperlink wants to be)
            // before adding it to the collection to ensure that the address can be 
            // exaclty as when the hyperlink was removed or reset so it could be restored
            // properly
            if (isUndo)
                hyperlink.RestoreSourceRegionAddress(this._worksheet, hyperlink.SourceRegionAddressSnapshot);

            // OnBeforeChange runs before the list is touched so the change can be recorded around
            // the mutation.
            ChangeInfo changeInfo = _ChangeInfos[AddID];
            object beginReturnValue = changeInfo.OnBeforeChange(this._worksheet.Workbook, this._worksheet, changeInfo.Name);

            // The context captures the insert position, but UndoAdd locates the hyperlink by
            // search, since later changes can move it.
            CollectionChangeContext ctx = new CollectionChangeContext(this, hyperlink, index);

            // The list is updated before SetWorksheet, so the hyperlink is already a member when
            // it is attached; an undo insert passes false as the last argument, a normal insert
            // true.
            this._hyperlinks.Insert(index, hyperlink);

            hyperlink.SetWorksheet(this._worksheet, true, !isUndo);

            // Old value null and new value the hyperlink; the Add descriptor's setter, UndoAdd,
            // reverses this.
            changeInfo.OnChangeProcessed<CollectionChangeContext, WorksheetHyperlink>(ctx, null, hyperlink);

            // OnAfterChange runs only when OnBeforeChange returned a value to pair it with.
            if (beginReturnValue != null)
                changeInfo.OnAfterChange(this._worksheet.Workbook, beginReturnValue);
        } // Insert

        /// <summary>
        /// Removes the specified hyperlink from the collection.
        /// </summary>
        /// <param name="hyperlink">The hyperlink to remove</param>
        /// <returns>True if the hyperlink is found and removed; false if the hyperlink is not found</returns>
        public bool Remove(WorksheetHyperlink hyperlink)
        {
            // Only the first equal entry is removed; when none matches, nothing is recorded and
            // false is returned.
            int match = this._hyperlinks.IndexOf(hyperlink);
            if (match < 0)
                return false;

            this.RemoveAtHelper(match);

            return true;
        } // Remove

		/// <summary>
		/// Removes the hyperlink at the specified index within the collection.
		/// </summary>
		/// <param name="index">The index of the hyperlink to remove</param>
        public void RemoveAt(int index)
        {
			// Stricter than Insert: index equal to Count is out of range here because no item
			// exists there.
			if (index < 0 || this.Count <= index)
			{
                throw Utilities.CreateArgumentOutOfRangeException("index", index,
                    Utilities.GetString("LE_ArgumentOutOfRangeException_CollectionIndex"));
            }

            this.RemoveAtHelper(index);
        } // RemoveAt

        #endregion // Public Methods

        #region Internal Methods

        /// <summary>
        /// Snapshots every hyperlink's source region. Unless the shift is itself an undo, it moves
        /// each snapshot through the shift: deleted hyperlinks are detached, moved ones get the new
        /// address, and one Shift change is recorded. During an undo shift, only the snapshots are
        /// taken.
        /// </summary>
        internal void PerformShift(CellShiftOperation shiftOperation, ICellShiftOperationOverride operationOverride)
        {
            // Deleted entries hold the hyperlink, its reinsertion index and its pre-shift address;
            // modified entries hold the hyperlink and its pre-shift address.
            List<Tuple<WorksheetHyperlink, int, WorksheetRegionAddress>> deleted = null;
            List<Tuple<WorksheetHyperlink, WorksheetRegionAddress>> modified = null;

            for (int i = 0; i < this._hyperlinks.Count; i++)
            {
                WorksheetHyperlink hyperlink = this._hyperlinks[i];

                // snapshot the source region so it can be restored if we undo this shift
                hyperlink.SnapshotSourceRegionAddress();

                // Addresses are recomputed only for a shift that is not an undo.
                if (operationOverride == null || false == operationOverride.IsUndoOperation)
                {
                    // The shift is applied to a local copy of the snapshot, so the snapshot still
                    // holds the pre-shift address that gets recorded below.
                    WorksheetRegionAddress original = hyperlink.SourceRegionAddressSnapshot;
                    ShiftAddressResult adjustResult = shiftOperation.ShiftRegionAddress(ref original, false);

                    // Hyperlinks the shift does not touch are neither changed nor recorded.
                    if (adjustResult.DidShift)
                    {
                        if (adjustResult.IsDeleted)
                        {
                            if (deleted == null)
                                deleted = new List<Tuple<WorksheetHyperlink, int, WorksheetRegionAddress>>();

                            // save the hyperlink at the index it was deleted at - we subtract out the
                            // previously deleted items since we'll be adding deleted items before shifting 
                            // on a subsequent iteration
                            deleted.Add(Tuple.Create(hyperlink, i + deleted.Count, hyperlink.SourceRegionAddressSnapshot));

                            // The saved index adds earlier deletions back: in A,B,C,D with B and C
                            // deleted, B saves 1, then C slides to 1 and saves 2. Reinserting B at
                            // 1 and C at 2 into A,D restores A,B,C,D. The i-- re-examines the slot
                            // the next hyperlink slid into.
                            this._hyperlinks.RemoveAt(i);
                            hyperlink.SetWorksheet(null, true, true);
                            i--;
                        }
                        else
                        {
                            // Modified entries keep the pre-shift snapshot so Undo can put the
                            // hyperlink back where it was.
                            if (modified == null)
                                modified = new List<Tuple<WorksheetHyperlink, WorksheetRegionAddress>>();

                            modified.Add(Tuple.Create(hyperlink, hyperlink.SourceRegionAddressSnapshot));

                            hyperlink.SetNewSourceRegionAddress(original);
                        }
                    }
                }
            }

            // if we are dealing with an undo there is no need to create an undo for it
            if (operationOverride != null && operationOverride.IsUndoOperation)
                return;

            // The flag is saved, cleared so this Shift unit can be recorded, then put back as it
            // was.
            bool preventUndoUnitCreation = this._worksheet.Workbook.PreventUndoUnitCreation;

            // turn off the flag to prevent undo units since we just got the okay to shift
            this._worksheet.Workbook.PreventUndoUnitCreation = false;

            // The cast holds because the ShiftID slot is built by CreateShiftChangeInfo<object>.
            var shiftChangeInfo = (ChangeInfo<ShiftChangeContext, object>)_ChangeInfos[ShiftID];
            var shiftContext = new ShiftChangeContext(this, deleted, modified, null);
            // A Shift change is recorded even when nothing was deleted or modified; its arrays are
            // then null and its Undo moves nothing.
            shiftChangeInfo.OnChange(shiftContext, null, null);

            this._worksheet.Workbook.PreventUndoUnitCreation = preventUndoUnitCreation;
        } // PerformShift

        /// <summary>
        /// No range check is made here. RemoveAt checks the index, and Remove and Clear take it
        /// from the list. removeHyperlinkStyle is passed on to SetWorksheet.
        /// </summary>
        internal void RemoveAtHelper(int index, bool removeHyperlinkStyle = true)
        {
            WorksheetHyperlink hyperlink = this._hyperlinks[index];

            ChangeInfo changeInfo = _ChangeInfos[RemoveID];

            // The context keeps the index before removal so UndoRemove can reinsert at the same
            // position.
            CollectionChangeContext ctx = new CollectionChangeContext(this, hyperlink, index);
            object beginReturnValue = changeInfo.OnBeforeChange(this._worksheet.Workbook, this._worksheet, changeInfo.Name);
            
            // The snapshot is taken after the list removal but before SetWorksheet(null) detaches
            // the hyperlink; an undo insert restores from it.
            this._hyperlinks.RemoveAt(index);

			// snapshot the source region so it can be restored if we undo 
			hyperlink.SnapshotSourceRegionAddress();

			hyperlink.SetWorksheet(null, removeHyperlinkStyle, true);

            // Old value the hyperlink, new value null; the Remove descriptor's setter, UndoRemove,
            // reverses this.
            changeInfo.OnChangeProcessed<CollectionChangeContext, WorksheetHyperlink>(ctx, hyperlink, null);

            if (beginReturnValue != null)
                changeInfo.OnAfterChange(this._worksheet.Workbook, beginReturnValue);
        } // RemoveAtHelper

        /// <summary>
        /// After a shift ends, writes each remaining hyperlink's snapshot back as its actual source
        /// region, so the property and the snapshot agree.
        /// </summary>
        internal void OnAfterShiftOperationEnded()
        {
            foreach (WorksheetHyperlink hyperlink in this)
            {
                // assign the actual source region so that subsequent uses of the property
                // will synch with the snapshot
                hyperlink.RestoreSourceRegionAddress(this._worksheet, hyperlink.SourceRegionAddressSnapshot);
            }
        } // OnAfterShiftOperationEnded

        #endregion  //Internal Methods

        #region Private Methods

        /// <summary>
        /// Binds the change descriptor to CollectionChangeContext and passes the defaults through;
        /// the two trailing constructor arguments are always null.
        /// </summary>
        private static ChangeInfo CreateChangeInfo<TValue>(string name, ExcelChangeAction changeType,
                Func<CollectionChangeContext, TValue> getter,
                Action<CollectionChangeContext, TValue> setter,
                Action<CollectionChangeContext, TValue> setterCore = null,
                bool isUndoable = true,
                bool isTransactional = true,
                WorksheetPermissions permissionsRequired =
                    WorksheetPermissions.EditObjects | WorksheetPermissions.EditScenarios)
        {
            return new ChangeInfo<CollectionChangeContext, TValue>(
                name, changeType, getter, setter, setterCore, isUndoable, permissionsRequired,
                isTransactional, null, null);
        } // CreateChangeInfo

        /// <summary>
        /// Same as CreateChangeInfo, but bound to ShiftChangeContext for shift changes.
        /// </summary>
        private static ChangeInfo CreateShiftChangeInfo<TValue>(string name, ExcelChangeAction changeType,
                Func<ShiftChangeContext, TValue> getter,
                Action<ShiftChangeContext, TValue> setter,
                Action<ShiftChangeContext, TValue> setterCore = null,
                bool isUndoable = true,
                bool isTransactional = true,
                WorksheetPermissions permissionsRequired =
                    WorksheetPermissions.EditObjects | WorksheetPermissions.EditScenarios)
        {
            return new ChangeInfo<ShiftChangeContext, TValue>(
                name, changeType, getter, setter, setterCore, isUndoable, permissionsRequired,
                isTransactional, null, null);
        } // CreateShiftChangeInfo

        /// <summary>
        /// Each slot pairs a getter that reads the value from the context with a setter that undo
        /// invokes.
        /// </summary>
        private static ChangeInfo[] CreateChangeInfos()
        {
            ChangeInfo[] changeInfos = new ChangeInfo[3];
            const bool undoable = true, transactional = true;
            const WorksheetPermissions permissionsRequired =
                    WorksheetPermissions.EditObjects | WorksheetPermissions.EditScenarios;

            // Undoing an Add calls UndoAdd, which removes the hyperlink again.
            ChangeInfo.PopulateArray(changeInfos, AddID, CreateChangeInfo<WorksheetHyperlink>("Add", ExcelChangeAction.AddHyperlink,
                d => d._hyperlink, (d, v) => { UndoAdd(d, v); }, null,
                undoable, transactional, permissionsRequired));

            // Undoing a Remove calls UndoRemove, which reinserts the hyperlink at its recorded
            // index.
            ChangeInfo.PopulateArray(changeInfos, RemoveID, CreateChangeInfo<WorksheetHyperlink>("Remove", ExcelChangeAction.RemoveHyperlink,
                d => d._hyperlink, (d, v) => { UndoRemove(d, v); }, null,
                undoable, transactional, permissionsRequired));

			// The value is always null; undoing calls Undo on the recorded context, which reverses
			// the shift and records the inverse.
			ChangeInfo.PopulateArray(changeInfos, ShiftID, CreateShiftChangeInfo<object>("Shift", ExcelChangeAction.RemoveHyperlink,
                d => null, (d, v) => { d.Undo(); }, null,
                undoable, transactional, permissionsRequired));

            return changeInfos;
        } // CreateChangeInfos

        /// <summary>
        /// Returns null when there is no workbook or it has no owner; OnTransactionalChangeEnd
        /// treats null as no open transaction.
        /// </summary>
        private object OnTransactionalChangeBegin(ExcelChangeAction changeType)
        {
            Workbook workbook = this._worksheet.Workbook as Workbook;
            if (workbook == null || false == workbook.HasOwner)
                return null;

            return workbook.OnTransactionalChangeBegin(this._worksheet, changeType, null);
        } // OnTransactionalChangeBegin

        /// <summary>
        /// Ends only a transaction that OnTransactionalChangeBegin actually opened.
        /// </summary>
        private void OnTransactionalChangeEnd(object beginReturnValue)
        {
            if (beginReturnValue != null)
            {
                Workbook workbook = this._worksheet.Workbook as Workbook;

                if (workbook != null)
                    workbook.OnTransactionalChangeEnd(beginReturnValue);
            }
        } // OnTransactionalChangeEnd

        /// <summary>
        /// Finds the hyperlink by search rather than the stored index, then removes it through
        /// RemoveAt, so this removal is recorded like a user removal. In builds without assertions,
        /// a missing hyperlink is skipped.
        /// </summary>
        private static void UndoAdd(CollectionChangeContext context, WorksheetHyperlink oldHyperlink)
        {
            int index = context._collection._hyperlinks.IndexOf(context._hyperlink);
            Debug.Assert(index >= 0);
            if (index >= 0)
                context._collection.RemoveAt(index);
        } // UndoAdd

        /// <summary>
        /// Reinserts at the recorded index with isUndo set, which first restores the region from
        /// the snapshot taken at removal; an index beyond Count at that point makes Insert throw.
        /// </summary>
        private static void UndoRemove(CollectionChangeContext context, WorksheetHyperlink oldHyperlink)
        {
            context._collection.Insert(context._index, context._hyperlink, true);
        } // UndoRemove

		#endregion // Private Methods

		#endregion // Methods

		#region Properties

		#region Public Properties

		#region Count

		/// <summary>
		/// Returns the number of hyperlinks in the collection.
		/// </summary>
        public int Count
        {
            // Count is also the largest index Insert accepts.
            get { return this._hyperlinks.Count; }
        } // Count

		#endregion // Count

		#region Indexer
        /// <summary>
        /// Returns the hyperlink at the specified index.
        /// </summary>
        public WorksheetHyperlink this[int index]
        {
            get
            {
                // Read-only indexer; its range check matches RemoveAt.
                if (index < 0 || this.Count <= index)
                {
                    throw Utilities.CreateArgumentOutOfRangeException("index", index,
                        Utilities.GetString("LE_ArgumentOutOfRangeException_CollectionIndex"));
                }
                
				return this._hyperlinks[index];
            }
        } // this[]

		#endregion // Indexer

		#endregion // Public Properties

		#endregion // Properties

        #region External structures

        #region CollectionChangeContext

        /// <summary>
        /// Captures the collection, hyperlink and position at the moment of an add or remove;
        /// Workbook, Sheet and Source all come from the owning worksheet.
        /// </summary>
        private struct CollectionChangeContext : IChangeInfoContext
        {
            internal readonly int _index;
            internal readonly WorksheetHyperlinkCollection _collection;
            internal readonly WorksheetHyperlink _hyperlink;

            internal CollectionChangeContext(WorksheetHyperlinkCollection collection, WorksheetHyperlink hyperlink, int index)
            {
                this._collection = collection;
                this._hyperlink = hyperlink;
                this._index = index;
            } // ctor

            #region IChangeInfoContext Members

            public Workbook Workbook { get { return this._collection._worksheet.Workbook; } } // Workbook

            public Sheet Sheet { get { return this._collection._worksheet; } } // Sheet

            public object Source { get { return this._collection._worksheet; } } // Source

            #endregion // IChangeInfoContext Members
        } // CollectionChangeContext

        #endregion // CollectionChangeContext 

        #region ShiftChangeContext

        /// <summary>
        /// Describes one shift: hyperlinks to reinsert (_deleted), to restore (_modified) and to
        /// remove again (_added). _added is filled only by Undo, when a previous undo is reversed.
        /// </summary>
        private struct ShiftChangeContext : IChangeInfoContext
        {
            internal readonly WorksheetHyperlinkCollection _collection;
            internal readonly Tuple<WorksheetHyperlink, int, WorksheetRegionAddress>[] _deleted;
            internal readonly Tuple<WorksheetHyperlink, WorksheetRegionAddress>[] _modified;
            internal readonly WorksheetHyperlink[] _added;

            internal ShiftChangeContext(WorksheetHyperlinkCollection collection,
                List<Tuple<WorksheetHyperlink, int, WorksheetRegionAddress>> deleted,
                List<Tuple<WorksheetHyperlink, WorksheetRegionAddress>> modified,
                List<WorksheetHyperlink> added)
            {
                this._collection = collection;
                // The lists are copied into arrays, so the caller's lists cannot change the
                // recorded shift; a null list stays null.
                this._deleted = deleted != null ? deleted.ToArray() : null;
                this._modified = modified != null ? modified.ToArray() : null;
                this._added = added != null ? added.ToArray() : null;
            } // ctor

            #region IChangeInfoContext Members

            public Workbook Workbook { get { return this._collection._worksheet.Workbook; } } // Workbook

            public Sheet Sheet { get { return this._collection._worksheet; } } // Sheet

            public object Source { get { return this._collection._worksheet; } } // Source

            #endregion // IChangeInfoContext Members

            #region Methods

            /// <summary>
            /// Reverses a shift in order: it removes added hyperlinks, reinserts deleted ones at
            /// their saved indexes and restores modified addresses. It collects the inverse
            /// (removed become deleted, reinserted become added, modified keep their current
            /// address) and records it as a new Shift change, so the reversal can itself be
            /// reversed.
            /// </summary>
            internal void Undo()
			{
                // Nothing is done unless the owning sheet is a Worksheet.
                Worksheet worksheet = this.Sheet as Worksheet;
                if (worksheet == null)
                    return;

                // As in PerformShift, undo recording is allowed for this call and the previous
                // flag is put back afterward.
                bool preventUndoUnitCreation = this.Workbook.PreventUndoUnitCreation;

                // turn off the flag to prevent undo units since we just got the okay to shift
                this.Workbook.PreventUndoUnitCreation = false;

                List<WorksheetHyperlink> added = null;
                List<Tuple<WorksheetHyperlink, int, WorksheetRegionAddress>> deleted = null;
                List<Tuple<WorksheetHyperlink, WorksheetRegionAddress>> modified = null;

                if (this._added != null)
                {
                    foreach (var hyperlink in this._added)
                    {
                        // The current position is what a later reinsertion needs; a hyperlink no
                        // longer in the list is skipped.
                        int index = this._collection._hyperlinks.IndexOf(hyperlink);

                        if (index >= 0)
                        {
                            this._collection._hyperlinks.RemoveAt(index);
                            hyperlink.SnapshotSourceRegionAddress();
                            hyperlink.SetWorksheet(null, true, true);

                            (deleted ?? (deleted = new List<Tuple<WorksheetHyperlink, int, WorksheetRegionAddress>>()))
                                .Add(Tuple.Create(hyperlink, index, hyperlink.SourceRegionAddressSnapshot));
                        }
                    }
                }

                // Tuples are reinserted in saved order, since each saved index assumes the earlier
                // tuples are already back in place.
                if (this._deleted != null)
                {
                    foreach (Tuple<WorksheetHyperlink, int, WorksheetRegionAddress> tuple in this._deleted)
                    {
                        WorksheetHyperlink hyperlink = tuple.Item1;

                        // re-add the hyperlink at its original index
                        this._collection._hyperlinks.Insert(tuple.Item2, hyperlink);

                        // restore the source region
                        hyperlink.RestoreSourceRegionAddress((Worksheet)this.Sheet, tuple.Item3);

                        // Reattaches with false as the last argument, whereas a public insert
                        // passes true.
                        hyperlink.SetWorksheet(this._collection._worksheet, true, false);

                        (added ?? (added = new List<WorksheetHyperlink>())).Add(hyperlink);
                    }
                }

                if (this._modified != null)
                {
                    foreach (Tuple<WorksheetHyperlink, WorksheetRegionAddress> tuple in this._modified)
                    {
                        WorksheetHyperlink hyperlink = tuple.Item1;
                        // The current address is captured before the restore so the inverse entry
                        // can move the hyperlink back to it.
                        WorksheetRegionAddress region = hyperlink.SourceRegionAddressSnapshot;

                        hyperlink.RestoreSourceRegionAddress((Worksheet)this.Sheet, tuple.Item2);

                        (modified ?? (modified = new List<Tuple<WorksheetHyperlink, WorksheetRegionAddress>>()))
                            .Add(Tuple.Create(hyperlink, region));
                    }
                }

                // Records the inverse shift with the same descriptor PerformShift uses.
                var shiftChangeInfo = (ChangeInfo<ShiftChangeContext, object>)_ChangeInfos[ShiftID];
                var shiftContext = new ShiftChangeContext(this._collection, deleted, modified, added);
                shiftChangeInfo.OnChange(shiftContext, null, null);

                // Restores the caller's setting even if recording was blocked before this undo.
                this.Workbook.PreventUndoUnitCreation = preventUndoUnitCreation;
            } // Undo

			#endregion // Methods
		} // ShiftChangeContext

		#endregion // ShiftChangeContext

		#endregion // External structures
	}
}
