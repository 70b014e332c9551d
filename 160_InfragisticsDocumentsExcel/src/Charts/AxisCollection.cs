/*
 * Keeps at most one axis per slot in a fixed five-slot array keyed by axis type and group, and
 * lazily builds a flat list of the non-null axes for counting, enumeration and formula walks. Add
 * and Remove write the array and clear the list, so the next read rebuilds it. Outside workbook
 * loading and initialization they also record the change through two static ChangeInfo entries,
 * whose undo delegates call back into Remove and InternalInsert. Adding into an occupied slot
 * first removes the old axis inside a chart-modify transaction. The formula, region, shift and
 * verification overrides forward to each present axis in array order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Permissions;
using Infragistics.Documents.Excel.Serialization;
using Infragistics.Documents.Excel.Serialization.OOXML;
using Infragistics.Documents.Excel.Serialization.OOXML.Charts;

namespace Infragistics.Documents.Excel.Charts
{
    /// <summary>
    /// Represents a collection of axes for a chart.
    /// </summary>
    public class AxisCollection : ChartObject, IEnumerable<Axis>
    {
        #region Constructor
        /// <summary>
        /// Builds the shared add and remove change descriptors once for the type; every instance
        /// indexes them by AddID and RemoveID.
        /// </summary>
        static AxisCollection()
        {
            _ChangeInfos = CreateChangeInfos();
        }

        internal AxisCollection(IChartObject owner)
            : base(owner)
        {
        }
        #endregion Constructor

        #region Base Class Overrides

            #region IterateFormulasImpl
        /// <summary>
        /// Synchronizing first matters because any earlier Add or Remove cleared the list, and
        /// iterating it unsynchronized would skip every axis.
        /// </summary>
        internal override void IterateFormulasImpl(Action<Sheet, Formula> callback)
        {
            this.SynchronizeAxisList();
            for (int i = 0; i < this._axisList.Count; i++)
            {
                this._axisList[i].IterateFormulasImpl(callback);
            }
        }
            #endregion //IterateFormulasImpl

            #region IsReferencingAnythingInRegionImpl

        /// <summary>
        /// Stops at the first axis that references the region; an empty collection returns false.
        /// </summary>
        internal override bool IsReferencingAnythingInRegionImpl(Worksheet ws, WorksheetRegionAddress region)
        {
            this.SynchronizeAxisList();
            for (int i = 0; i < this._axisList.Count; i++)
            {
                Axis axis = this._axisList[i];
                if (axis.IsReferencingAnythingInRegionImpl(ws, region))
                    return true;
            }

            return false;
        }

            #endregion //IsReferencingAnythingInRegionImpl

            #region OnShiftRegionImpl

        /// <summary>
        /// Forwards the shift to each present axis in slot order, after the list is rebuilt from
        /// the array.
        /// </summary>
        internal override void OnShiftRegionImpl(Action<IChartObject, object> callback, CellShiftOperation shiftOperation, ICellShiftOperationOverride operationOverride)
        {
            this.SynchronizeAxisList();
            for (int i = 0; i < this._axisList.Count; i++)
            {
                this._axisList[i].OnShiftRegionImpl(callback, shiftOperation, operationOverride);
            }
        }

            #endregion //OnShiftRegionImpl

            #region VerifyFormulasImpl

        /// <summary>
        /// Lets each present axis check its formulas against the removed worksheet.
        /// </summary>
        internal override void VerifyFormulasImpl(Worksheet removedWorksheet)
        {
            this.SynchronizeAxisList();
            for (int i = 0; i < this._axisList.Count; i++)
            {
                this._axisList[i].VerifyFormulasImpl(removedWorksheet);
            }
        }

            #endregion //VerifyFormulasImpl

        #endregion // Base Class Overrides

        #region Fields
        /// <summary>
        /// AddID and RemoveID index _ChangeInfos; NextID is 2, one past the last slot filled by
        /// CreateChangeInfos.
        /// </summary>
        private const int AddID = 0;
        private const int RemoveID = 1;
        private const int NextID = RemoveID + 1;
        private static readonly ChangeInfo[] _ChangeInfos;
        /// <summary>
        /// Authoritative store. Slot 0 is the primary category axis, 1 the secondary category axis,
        /// 2 the primary value axis, 3 the secondary value axis, and 4 holds any other axis type.
        /// </summary>
        private Axis[] _axisArray = new Axis[5];
        /// <summary>
        /// Cache of the non-null array entries in slot order. An empty list counts as stale, so a
        /// collection with no axes rescans the array on every read.
        /// </summary>
        private List<Axis> _axisList = new List<Axis>();
        #endregion Fields

        #region Properties

        #region Public

            #region Count
        /// <summary>
        /// Gets the number of axes in the collection.
        /// </summary>
        public int Count
        {
            get
            {
                // The list is rebuilt here if stale, so the count reflects the array.
                this.SynchronizeAxisList();
                return this._axisList.Count;
            }
        }


            #endregion // Count

            #region Indexer

        /// <summary>
        /// Gets the axis instance by its type and group.
        /// </summary>
        /// <param name="type">The type of the chart axis.</param>
        /// <param name="group">The group of the chart axis.</param>
        public Axis this[AxisType type, AxisGroup group = AxisGroup.Primary]
        {
            get
            {
                // ValidateIndex throws for undefined enum values or a secondary series axis; a
                // valid but empty slot returns null rather than throwing.
                this.ValidateIndex(type, group);
                return this._axisArray[this.GetIndex(type, group)];
            }
        }
        #endregion Indexer

            #region IsReadOnly
        /// <summary>
        /// Indicates whether the collection is read only.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                Workbook wb = this.Workbook;
                // A collection with no workbook is writable; it is read-only only when its
                // workbook reports that charts are unsupported.
                return wb != null && !wb.AreChartsSupported;
            }
        }
        #endregion // IsReadOnly

        #endregion Public
        #endregion Properties

        #region Methods
        #region Public

            #region Add
        /// <summary>
        /// Adds an axis of the specified type and group.
        /// </summary>
        /// <param name="type">The type of the axis.</param>
        /// <param name="group">The group of the axis.</param>
        public Axis Add(AxisType type, AxisGroup group = AxisGroup.Primary)
        {
            // Fails before validation if the collection is read-only, so no axis is built.
            this.VerifyIsMutable();
            this.ValidateIndex(type, group);

            // The new axis is owned by this collection and replaces whatever the slot held.
            Axis axis = new Axis(this, type, group);
            this.InternalInsert(axis, type, group);

            return axis;
        }

        /// <summary>
        /// Shared by Add and by UndoRemove, so redoing or undoing goes through the same slot
        /// replacement and notifications.
        /// </summary>
        private void InternalInsert(Axis axis, AxisType type, AxisGroup group, bool notify = true)
        {
            // Uses the indexer, so the type and group are validated again here.
            Axis oldAxis = this[type, group];
            object transactionID = null;
            if (null != oldAxis)
            {
                // Replacing an axis groups the removal and the new insert in one chart-modify
                // transaction.
                transactionID = this.OnTransactionalChangeBegin(ExcelChangeAction.ChartModify);
                this.Remove(type, group);
            }

            Workbook wb = ((IWorkbookProvider)this).Workbook;
            Sheet sheet = ((ISheetProvider)this).Sheet;

            CollectionChangeContext context = new CollectionChangeContext(this, axis);
            ChangeInfo changeInfo = null;
            object eventTracker = null;

            // With no workbook, during loading, or while initializing, no change is recorded and
            // no before/after events fire.
            if (null != wb && !wb.IsLoading && !this.IsInitializing)
            {
                changeInfo = AxisCollection._ChangeInfos[AddID];
                eventTracker = changeInfo.OnBeforeChange(wb, sheet, changeInfo.Name);
            }

            // Clearing the list after the slot write forces the next read to rebuild it from the
            // array.
            this._axisArray[this.GetIndex(type, group)] = axis;
            this._axisList.Clear();

            if (null != changeInfo)
            {
                // Records the add with no old value and the new axis as the new value.
                changeInfo.OnChangeProcessed(context, null, axis);

                if (eventTracker != null)
                    changeInfo.OnAfterChange(wb, eventTracker);

                if (transactionID != null)
                    this.OnTransactionalChangeEnd(transactionID);
            }

            ((IChartObject)this).OnPropertyChanged();
        }

            #endregion // Add

            #region Clear
        /// <summary>
        /// Removes all axes from this collection.
        /// </summary>
        public void Clear()
        {
            // Fails immediately if the collection is read-only.
            this.VerifyIsMutable();

            // A transaction is begun only when more than one axis will be removed; with zero or
            // one axis, null is passed to OnTransactionalChangeEnd.
            object transactionID = this.Count > 1 ? this.OnTransactionalChangeBegin(ExcelChangeAction.ChartModify) : null;

            this._axisList.Clear();
            // Walks slots from last to first, so for example the series axis in slot 4 is removed
            // before the primary category axis in slot 0.
            for (int i = this._axisArray.Length - 1; i >= 0; i--)
            {
                var axis = this._axisArray[i];
                if (axis != null)
                    this.Remove(axis);
            }

            this.OnTransactionalChangeEnd(transactionID);
        }
            #endregion //Clear

            #region GetEnumerator
        /// <summary>
        /// Gets an enumerator that enumerates all the axes in the collection.
        /// </summary>
        /// <returns>An enumerator for all the axes.</returns>
        public IEnumerator<Axis> GetEnumerator()
        {
            // The enumerator is over the cached list; an Add or Remove during enumeration clears
            // that list, so List<T> throws InvalidOperationException on the next MoveNext.
            this.SynchronizeAxisList();
            return this._axisList.GetEnumerator();
        }
            #endregion // GetEnumerator

            #region Remove

        /// <summary>
        /// Removes axis with the specified type and group from the collection.
        /// </summary>
        /// <param name="type">The axis type.</param>
        /// <param name="group">The axis group.</param>
        /// <returns>True if the axis was removed.</returns>
        public bool Remove(AxisType type, AxisGroup group)
        {
            // Fails before validation if the collection is read-only.
            this.VerifyIsMutable();

            this.ValidateIndex(type, group);

            Axis axis = this[type, group];

            // An empty slot returns false without any notification.
            if (null == axis)
                return false;

            this.Remove(axis);

            return true;
        }

        /// <summary>
        /// Removes the axis from the collection.
        /// </summary>
        /// <param name="axis">The axis, which must belong to this collection.</param>
        internal void Remove(Axis axis)
        {
            // Finds the slot by reference identity; an axis not stored here is ignored and nothing
            // is recorded.
            int index = -1;
            for (int i = 0; i < this._axisArray.Length; i++)
            {
                var a = this._axisArray[i];
                if ((object)a == (object)axis)
                {
                    index = i;
                    break;
                }
            }

            if (index < 0)
                return;

            Workbook wb = ((IWorkbookProvider)this).Workbook;
            Sheet sheet = ((ISheetProvider)this).Sheet;

            ChangeInfo changeInfo = AxisCollection._ChangeInfos[RemoveID];
            CollectionChangeContext context = new CollectionChangeContext(this, axis);
            // The event tracker is obtained before the slot is cleared, so listeners see the state
            // before removal.
            object eventTracker = null == wb || wb.IsLoading || this.IsInitializing ? null : changeInfo.OnBeforeChange(wb, sheet, changeInfo.Name);

            // Clearing the slot and then the cache keeps Count and enumeration consistent with the
            // array.
            this._axisArray[index] = null;
            this._axisList.Clear();

            if (null != wb && !wb.IsLoading && !this.IsInitializing)
            {
                // Records the removed axis as the new value, which UndoRemove reads from the
                // context to reinsert it.
                changeInfo.OnChangeProcessed(context, null, axis);

                if (eventTracker != null)
                    changeInfo.OnAfterChange(wb, eventTracker);
            }

            ((IChartObject)this).OnPropertyChanged();
        }

            #endregion // Remove
        #endregion // Public

        #region Private
            #region ChangeInfo

        /// <summary>
        /// Wraps the getter and undo setter into a ChangeInfo bound to CollectionChangeContext;
        /// both trailing arguments are passed as null.
        /// </summary>
        private static ChangeInfo CreateChangeInfo<TValue>(
          string name,
          ExcelChangeAction changeType,
          Func<CollectionChangeContext, TValue> getter,
          Action<CollectionChangeContext, TValue> setter,
          Action<CollectionChangeContext, TValue> setterCore = null,
          bool isUndoable = true,
          bool isTransactional = true,
          WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
        {
            return new ChangeInfo<CollectionChangeContext, TValue>(
                name,
                changeType,
                getter,
                setter,
                setterCore,
                isUndoable,
                permissionsRequired,
                isTransactional,
                null,
                null);
        }


        /// <summary>
        /// Each getter reads the axis from the context, and each setter is the undo action for that
        /// change.
        /// </summary>
        private static ChangeInfo[] CreateChangeInfos()
        {
            var changeInfos = new ChangeInfo[2];

            ChangeInfo.PopulateArray(changeInfos,
                AddID,
                CreateChangeInfo<Axis>(
                    "Add",
                    ExcelChangeAction.ChartFormat,
                    d => d._axis,
                    (d, v) => AxisCollection.UndoAdd(d, v)
            ));

            ChangeInfo.PopulateArray(changeInfos,
                RemoveID,
                CreateChangeInfo<Axis>(
                    "Remove",
                    ExcelChangeAction.ChartFormat,
                    d => d._axis,
                    (d, v) => AxisCollection.UndoRemove(d, v)
            ));

            return changeInfos;
        }
        #endregion //ChangeInfo

        /// <summary>
        /// Maps type and group to a slot; for example Value with Secondary gives 3. Every other
        /// type maps to 4 regardless of group, which is why ValidateIndex rejects a secondary
        /// series axis.
        /// </summary>
        private int GetIndex(AxisType type, AxisGroup group)
        {
            switch (type)
            {
                case AxisType.Category:
                    return group == AxisGroup.Primary ? 0 : 1;
                case AxisType.Value:
                    return group == AxisGroup.Primary ? 2 : 3;
                default:
                    return 4;
            }
        }

        /// <summary>
        /// Rebuilds only when the list is empty, in slot order, skipping empty slots.
        /// </summary>
        private void SynchronizeAxisList()
        {
            if (this._axisList.Count == 0)
            {
                foreach (var axis in this._axisArray)
                {
                    if (null != axis)
                        this._axisList.Add(axis);
                }
            }
        }

            #region CollectionChangeContext

        /// <summary>
        /// Carries the collection and the affected axis into change tracking; the workbook and
        /// sheet come from the collection, and the change source is the owning chart.
        /// </summary>
        private struct CollectionChangeContext : IChangeInfoContext
        {
            internal readonly AxisCollection _collection;
            internal readonly Axis _axis;

            internal CollectionChangeContext(AxisCollection collection, Axis axis)
            {
                this._collection = collection;
                this._axis = axis;
            }

            Workbook IWorkbookProvider.Workbook
            {
                get { return this._collection.Workbook; }
            }

            Sheet ISheetProvider.Sheet
            {
                get { return this._collection.Sheet; }
            }

            object IChangeInfoContext.Source
            {
                get { return this._collection.Chart; }
            }
        }

            #endregion // CollectionChangeContext

            #region Undo Methods

        /// <summary>
        /// Undoing an add removes the axis that was added; the passed value is not used.
        /// </summary>
        private static void UndoAdd(CollectionChangeContext context, Axis oldAxis)
        {
            if (null != context._axis)
                context._collection.Remove(context._axis);
        }

        /// <summary>
        /// Undoing a remove reinserts the axis in the slot given by its own Type and AxisGroup;
        /// this goes through InternalInsert, so the reinsert records its own add change.
        /// </summary>
        private static void UndoRemove(CollectionChangeContext context, Axis oldAxis)
        {
            Axis axis = context._axis;
            context._collection.InternalInsert(axis, axis.Type, axis.AxisGroup);
        }

            #endregion // Undo Methods

        #region ValidateIndex
        /// <summary>
        /// Shared by the indexer, Add and Remove, so an invalid type and group pair fails the same
        /// way everywhere.
        /// </summary>
        private void ValidateIndex(AxisType type, AxisGroup group)
        {
            Utilities.VerifyEnumValue<AxisType>(type, "type");
            Utilities.VerifyEnumValue<AxisGroup>(group, "group");

            // A series axis has only one slot, so the secondary group is rejected with
            // ArgumentException.
            if (type == AxisType.SeriesAxis && group == AxisGroup.Secondary)
                throw new ArgumentException();
        }
        #endregion // ValidateIndex
        #endregion // Private
        #endregion Methods

        #region Internal

        /// <summary>
        /// Adds only the primary category and value axes that are missing; existing axes and their
        /// settings stay as they are.
        /// </summary>
        internal void EnsurePrimaryAxes()
        {
            if (this[AxisType.Category, AxisGroup.Primary] == null)
                this.Add(AxisType.Category, AxisGroup.Primary);

            if (this[AxisType.Value, AxisGroup.Primary] == null)
                this.Add(AxisType.Value, AxisGroup.Primary);

        }

        /// <summary>
        /// Adds the secondary value axis only if its slot is empty.
        /// </summary>
        internal void EnsureSecondaryValueAxis()
        {
            if (this[AxisType.Value, AxisGroup.Secondary] == null)
                this.Add(AxisType.Value, AxisGroup.Secondary);
        }

        /// <summary>
        /// Applies both tick mark settings to every present axis, secondary and series axes
        /// included.
        /// </summary>
        internal void SetTickmarks(TickMark major, TickMark minor)
        {
            foreach (var axis in this)
            {
                axis.MajorTickMark = major;
                axis.MinorTickMark = minor;
            }
        }
        #endregion // Internal

        #region IEnumerable Members

        /// <summary>
        /// Same cached list as the generic enumerator, rebuilt first if stale.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            this.SynchronizeAxisList();
            return this._axisList.GetEnumerator();
        }
        #endregion // IEnumerable Members
    }
}
