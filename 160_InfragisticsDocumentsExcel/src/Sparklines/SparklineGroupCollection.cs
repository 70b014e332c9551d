/*
 * Keeps a worksheet's ordered list of sparkline groups and sends public adds and removes through
 * ChangeInfo records so the workbook can undo and redo them. Add parses the location and data
 * text, builds one group and its sparklines through callbacks that Utilities.SplitRegions invokes,
 * then inserts the group with AddCore and gives it a Guid when the collection is generating them.
 * OnShiftRegion applies a cell shift operation: it rewrites or drops sparklines and date ranges,
 * removes groups it empties, and files one Shift change whose ShiftChangeContext restores the
 * earlier state and records its own inverse. Three thread-static lists are scratch space shared by
 * that pass and by Undo.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Infragistics.Documents.Excel.Sparklines
{
    /// <summary>
    /// A collection of <see cref="SparklineGroup"/> objects.
    /// </summary>
    public class SparklineGroupCollection : IEnumerable<SparklineGroup>
    {
        #region Fields

        /// <summary>
        /// Indexes into _ChangeInfos, one slot per kind of change this collection records.
        /// </summary>
        private const int AddID = 0;
        private const int RemoveID = AddID + 1;
        private const int ShiftID = RemoveID + 1;
        /// <summary>
        /// NextID equals the number of change kinds (3) and sizes the array built in
        /// CreateChangeInfos.
        /// </summary>
        private const int NextID = ShiftID + 1;

        /// <summary>
        /// Each thread gets its own copy of this field, and the copy starts out null on that
        /// thread. OnShiftRegion therefore creates the list lazily before first use and clears it
        /// on every later call.
        /// </summary>
        [ThreadStatic]
        internal static List<GroupModifyInfo> _ModifiedSparklineGroupsWork;
        [ThreadStatic]
        internal static List<Tuple<SparklineGroup, int>> _DeletedSparklineGroupsWork;
        [ThreadStatic]
        internal static List<Sparkline> _OriginalSparklinesWork;

        /// <summary>
        /// Built once in the static constructor. The Add, Remove and Shift changes of every
        /// collection instance share these descriptors and read their per-change data from the
        /// context objects.
        /// </summary>
        private static readonly ChangeInfo[] _ChangeInfos;

        private List<SparklineGroup> _sparklineGroups;
        private Worksheet _owner;
        /// <summary>
        /// When true, every group in the collection is kept holding a Guid. The setter and
        /// OnLoadComplete maintain the rule that either all groups have Guids or none do.
        /// </summary>
        private bool _generateGuidsForGroups;

        #endregion // Fields

        #region Constructor

        static SparklineGroupCollection()
        {
            _ChangeInfos = CreateChangeInfos();
        }

        internal SparklineGroupCollection(Worksheet owner)
        {
            _owner = owner;
            _sparklineGroups = new List<SparklineGroup>();
        }

        #endregion

        #region Properties

        public int Count { get { return _sparklineGroups.Count; } }

        public bool GenerateGuidsForGroups
        {
            get { return _generateGuidsForGroups; }
            set
            {
                // Setting the current value again does nothing, so assigning true twice never
                // replaces existing Guids.
                if (value != _generateGuidsForGroups)
                {
                    int count = _sparklineGroups.Count;
                    if (!value && count > 0)
                    {
                        // Only the first group is checked. Under the all-or-none rule, a Guid on
                        // the first group means every group has one, and generation cannot be
                        // switched off while Guids exist.
                        if (_sparklineGroups[0].Guid.HasValue)
                            throw new ArgumentException(Utilities.GetString("LE_AllMustHavGuidsIfAnyHasThem"));
                    }

                    _generateGuidsForGroups = value;

                    // Switching generation on fills in a new Guid for each group that lacks one.
                    // Groups that already hold a Guid keep it.
                    if (_generateGuidsForGroups)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            SparklineGroup group = _sparklineGroups[i];
                            if (false == group.Guid.HasValue)
                                group.Guid = Guid.NewGuid();
                        }
                    }
                }
            }
        }

        public SparklineGroup this[int index] { get { return _sparklineGroups[index]; } }

        internal Workbook Workbook { get { return _owner.Workbook; } }

        internal Worksheet Worksheet { get { return _owner; } }
        #endregion

        #region Methods

        #region Add
        public SparklineGroup Add(SparklineType type, string locationRange, string dataRange,
            System.Action<SparklineGroup> groupInitializer = null, 
            CellReferenceMode? cellReferenceMode = default(CellReferenceMode?))
        {
            // All inputs are checked before the worksheet is touched, so a bad argument throws
            // without creating a group or recording a change.
            Utilities.VerifyEnumValue(type, "type");
            Infragistics.Documents.Core.Utilities.VerifyNotNull(locationRange, "locationRange");
            Infragistics.Documents.Core.Utilities.VerifyNotNull(dataRange, "dataRange");
            if (cellReferenceMode.HasValue)
                Utilities.VerifyEnumValue(cellReferenceMode.Value, "cellReferenceMode");

            Worksheet ws = this.Worksheet;

            // If no mode is passed, the workbook's own reference mode is used to parse both range
            // strings.
            CellReferenceMode refMode = cellReferenceMode ?? ws.Workbook.CellReferenceMode;

            WorksheetRegion location = ws.GetRegion(locationRange, refMode);
            // The location must parse to a valid region on this collection's worksheet. A
            // reference to another sheet is rejected separately below.
            if (null == location || false == location.Address.IsValid)
            {
                throw new ArgumentException(Utilities.GetString("LE_InvalidRegion"), "locationRange");
            }

            if (location.Worksheet != _owner)
            {
                throw new ArgumentException(Utilities.GetString("LE_LocationWorksheetMismatch"), "locationRange");
            }

            // A location one column wide is passed to SplitRegions as single-direction. This flag
            // affects how the data range is divided among the location cells.
            bool hasSingleDirection = location.Width == 1;

            SparklineGroup newGroup = null;
            // The callbacks share the captured newGroup. The first creates it and runs the
            // caller's initializer, so it must run before either of the others, which append
            // sparklines to it.
            Utilities.SplitRegions(
                ws, dataRange, hasSingleDirection, false, location, refMode,
                (count) =>
                    {
                        newGroup = new SparklineGroup(_owner, type);
                        if (groupInitializer != null)
                            groupInitializer(newGroup);
                    },
                () =>
                    {
                        Sparkline sparkline = new Sparkline();
                        // In this callback a single sparkline covers the whole location, and its
                        // data reference is the caller's unsplit dataRange text.
                        newGroup.Sparklines.AddCore(0, sparkline, location, null, dataRange, false);
                    },
                (rgnWS, lineLocationAddress, dataAddress, rgnName) =>
                    {
                        Sparkline sparkline = new Sparkline();
                        WorksheetRegion l = _owner.GetCachedRegion(lineLocationAddress);
                        WorksheetRegion d = rgnWS != null ? rgnWS.GetCachedRegion(dataAddress) : null;

                        // The data reference text is built in one of three ways. If the data
                        // address resolves to a region, the region's A1 text is used,
                        // sheet-qualified only when it is on another sheet. Otherwise, if the data
                        // worksheet is known, its name reference is prefixed to the A1 address.
                        // Otherwise the supplied region name is prefixed to the A1 address.
                        string sRef = d != null ? d.ToString(CellReferenceMode.A1, rgnWS != this.Worksheet) :
                            rgnWS != null ? string.Format("{0}{1}", Utilities.CreateReferenceString(null, rgnWS.Name),
                            dataAddress.ToString(false, false, WorkbookFormat.Excel2007, CellReferenceMode.A1, null)) :
                            rgnName + dataAddress.ToString(false, false, WorkbookFormat.Excel2007, CellReferenceMode.A1, null);

                        // Appending at Sparklines.Count keeps the sparklines in the order the
                        // callback receives them.
                        newGroup.Sparklines.AddCore(newGroup.Sparklines.Count, sparkline, l, d, sRef, false);
                    }
                );

            // The group is inserted at the end as an undoable Add change. Its date region is set
            // up there, before the group is placed in the list.
            AddCore(this.Count, newGroup, newGroup.DateRange);
            // The Guid and OnInitialized steps come after AddCore, so they run on a group that is
            // already in the collection.
            this.InitializeGroup(newGroup);

            return newGroup;
        }
        #endregion // Add

        #region Clear
        public void Clear()
        {
            // A transaction is opened only when more than one group will be removed, so the
            // several Remove changes are grouped together. A null state (zero or one group, or a
            // workbook without an owner) means no transaction is closed afterwards.
            object state = _sparklineGroups.Count > 1
                ? this.OnTransactionalChangeBegin(ExcelChangeAction.SparklineRemove)
                : null;

            // Removing from the last index down keeps the remaining indexes valid. Each RemoveAt
            // records its own change.
            for (int i = _sparklineGroups.Count - 1; i >= 0; i--)
                RemoveAt(i);

            this.OnTransactionalChangeEnd(state);
        }
        #endregion // Clear

        #region Contains
        public bool Contains(SparklineGroup group)
        {
            return _sparklineGroups.Contains(group);
        }
        #endregion // Contains

        #region GetEnumerator
        public IEnumerator<SparklineGroup> GetEnumerator()
        {
            return _sparklineGroups.GetEnumerator();
        }
        #endregion // GetEnumerator

        #region IndexOf
        public int IndexOf(SparklineGroup group)
        {
            return _sparklineGroups.IndexOf(group);
        }
        #endregion // IndexOf

        #region Remove
        public bool Remove(SparklineGroup group)
        {
            // Groups are matched the same way List.IndexOf matches them. A group that is not
            // present returns false and records no change.
            int index = _sparklineGroups.IndexOf(group);
            if (index < 0)
                return false;

            RemoveAt(index);
            return true;
        }
        #endregion // Remove

        #region RemoveAt
        public void RemoveAt(int index)
        {
            // An index out of range throws here, before any change is begun.
            SparklineGroup group = _sparklineGroups[index];

            ChangeInfo changeInfo = _ChangeInfos[RemoveID];
            CollectionChangeContext context = new CollectionChangeContext(this, group, index);
            // A non-null state means the workbook opened a change that OnAfterChange must close.
            // With a null state only the removal and OnChangeProcessed take place.
            object state = changeInfo.OnBeforeChange(this.Workbook, this.Worksheet, changeInfo.Name);

            _sparklineGroups.RemoveAt(index);
            // The removed group is passed as the old value. Undo uses the context's group and
            // index to reinsert it at the same position.
            changeInfo.OnChangeProcessed(context, group, null);

            if (state != null)
                changeInfo.OnAfterChange(this.Workbook, state);

            // The workbook is notified only after the list and the change record are both updated.
            group.NotifyWorkbookOnSparklineChanged();
        }
        #endregion // RemoveAt

        #region IEnumerable.GetEnumerator
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _sparklineGroups.GetEnumerator();
        }
        #endregion // IEnumerable.GetEnumerator

        #endregion // Methods

        #region Non-Public Methods
        #region AddInternal
        /// <summary>
        /// Appends directly, with no change record, no date-region setup, no Guid and no
        /// OnInitialized call. OnLoadComplete later performs the initialization for groups added
        /// this way.
        /// </summary>
        internal SparklineGroup AddInternal(SparklineType type)
        {
            SparklineGroup group = new SparklineGroup(_owner, type);
            _sparklineGroups.Add(group);
            return group;
        }
        #endregion // AddInternal

        #region OnLoadComplete
        internal void OnLoadComplete()
        {
            int count = this.Count;
            int guidCount = 0;
            for (int i = 0; i < count; i++)
            {
                SparklineGroup group = _sparklineGroups[i];
                // Each group is initialized, and groups that already hold a Guid are counted.
                group.OnInitialized();

                if (group.Guid.HasValue)
                    guidCount++;
            }

            // If any group arrived with a Guid, generation is turned on and the groups without one
            // are given new Guids. This restores the all-or-none rule. With three groups of which
            // one has a Guid, two new Guids are created.
            _generateGuidsForGroups = guidCount > 0;
            if (_generateGuidsForGroups && guidCount != count)
            {
                for (int i = 0; i < count; i++)
                {
                    SparklineGroup group = _sparklineGroups[i];
                    if (false == group.Guid.HasValue)
                        group.Guid = Guid.NewGuid();
                }
            }
        }
        #endregion // OnLoadComplete

        #region OnShiftRegion
        internal void OnShiftRegion(CellShiftOperation shiftOperation, ICellShiftOperationOverride operationOverride)
        {
            // The scratch lists are reused. Clearing them first drops anything left from an
            // earlier call on this thread.
            if (null == _ModifiedSparklineGroupsWork)
                _ModifiedSparklineGroupsWork = new List<GroupModifyInfo>();
            else
                _ModifiedSparklineGroupsWork.Clear();

            if (null == _DeletedSparklineGroupsWork)
                _DeletedSparklineGroupsWork = new List<Tuple<SparklineGroup, int>>();
            else
                _DeletedSparklineGroupsWork.Clear();

            if (null == _OriginalSparklinesWork)
                _OriginalSparklinesWork = new List<Sparkline>();
            else
                _OriginalSparklinesWork.Clear();

            Worksheet sheet = shiftOperation.Worksheet;

            for (int i = 0; i < _sparklineGroups.Count; i++)
            {
                SparklineGroup group = _sparklineGroups[i];
                bool didShift = false;
                // This list collects a snapshot of the group's sparklines as they were before the
                // shift. It is used to restore them on undo.
                _OriginalSparklinesWork.Clear();

                #region Sparklines
                SparklineCollection sparklines = group.Sparklines;
                HashSet<int> deletedIndexes = new HashSet<int>();
                for (int j = 0; j < sparklines.Count; j++)
                {
                    Sparkline sparkline = sparklines[j];
                    _OriginalSparklinesWork.Add(sparkline);

                    bool isDeleted = false;
                    // Only sparklines whose location is on the shifted sheet are moved. If the
                    // cell moves, the sparkline is replaced by a copy at the new address. If the
                    // cell is deleted, the sparkline is marked for removal and its data range is
                    // not processed.
                    if (sparkline.LocationWorksheet == sheet)
                    {
                        int row = sparkline.LocationAddress.RowIndex;
                        short col = sparkline.LocationAddress.ColumnIndex;
                        var result = shiftOperation.ShiftCellAddress(ref row, ref col);
                        if (result.DidShift)
                        {
                            didShift = true;
                            if (result.IsDeleted)
                                isDeleted = true;
                            else
                            {
                                sparkline = sparkline.WithLocationAddress(row, col);
                                sparklines[j] = sparkline;
                            }
                        }
                    }
                    // A data range that is shifted away keeps its sparkline but becomes
                    // InvalidReference. A data range that only moves gets the new address on a
                    // replacement sparkline.
                    if (!isDeleted && sparkline.DataRegionWorksheet == sheet)
                    {
                        var dataAddress = sparkline.DataRegionAddress.Clone();
                        var result = shiftOperation.ShiftRegionAddress(ref dataAddress);
                        if (result.DidShift)
                        {
                            if (result.IsDeleted)
                                dataAddress = WorksheetRegionAddress.InvalidReference;
                            didShift = true;
                            sparkline = sparkline.WithDataRegionAddress(dataAddress);
                            sparklines[j] = sparkline;
                        }
                    }

                    if (isDeleted)
                        deletedIndexes.Add(j);
                }

                if (deletedIndexes.Count > 0)
                {
                    // Marked sparklines are removed from the highest index down, so earlier
                    // removals do not change the indexes still to be removed.
                    for (int j = sparklines.Count - 1; j >= 0; j--)
                    {
                        if (deletedIndexes.Contains(j))
                            sparklines.RemoveAt(j);
                    }
                }
                #endregion // Sparklines

                #region DateRange

                // A group is removed only when this shift emptied it. A group that already had no
                // sparklines is kept.
                if (group.Sparklines.Count == 0)
                {
                    if (_OriginalSparklinesWork.Count > 0)
                    {
                        // The recorded index is the group's position before any removals in this
                        // pass. i already reflects earlier removals, so adding the number of
                        // groups deleted so far gives the original index. For groups A, B, C with
                        // A and B emptied, A is recorded at 0, and B is then seen at i = 0 and
                        // recorded at 0 + 1 = 1.
                        _DeletedSparklineGroupsWork.Add(Tuple.Create(group, i + _DeletedSparklineGroupsWork.Count));
                        // The formula is stored without its leading '='. For example,
                        // "=Sheet1!A1:A5" becomes "Sheet1!A1:A5", and a lone "=" is left
                        // unchanged.
                        string deletedFormula = group.DateRangeFormula != null ? group.DateRangeFormula.ToString(CellReferenceMode.A1) : null;
                        if (deletedFormula != null && deletedFormula.Length > 1 && deletedFormula[0] == '=')
                            deletedFormula = deletedFormula.Substring(1);
                        _ModifiedSparklineGroupsWork.Add(new GroupModifyInfo(group, deletedFormula, group.DateRangeAddress, _OriginalSparklinesWork.ToArray()));
                        // i is decremented because the following group has moved into this slot.
                        _sparklineGroups.RemoveAt(i);
                        i--;
                        continue;
                    }
                }

                WorksheetRegionAddress originalDateRangeAddress = group.DateRangeAddress;
                WorksheetRegionAddress newDateRangeAddress = originalDateRangeAddress;

                // The date range is shifted only when it is a valid address on the shifted sheet.
                // A date range whose cells are deleted becomes InvalidReference.
                if (group.DateRangeWorksheet == sheet)
                {
                    if (group.DateRangeAddress.IsValid)
                    {
                        var address = originalDateRangeAddress.Clone();
                        var result = shiftOperation.ShiftRegionAddress(ref address);
                        if (result.DidShift)
                        {
                            if (result.IsDeleted)
                                address = WorksheetRegionAddress.InvalidReference;
                            didShift = true;

                            newDateRangeAddress = address;
                        }
                    }
                }

                if (didShift)
                {
                    string s = group.DateRangeFormula != null ? group.DateRangeFormula.ToString(CellReferenceMode.A1) : null;
                    if (s != null && s.Length > 1 && s[0] == '=')
                        s = s.Substring(1);

                    // The snapshot is taken before the date range is updated, so it records the
                    // pre-shift formula text, address and sparklines.
                    _ModifiedSparklineGroupsWork.Add(new GroupModifyInfo(group, s, group.DateRangeAddress, _OriginalSparklinesWork.ToArray()));

                    // When the date address changed, the formula is shifted with MaintainReference
                    // and the date region is rebuilt. An invalid new address leaves the group with
                    // a null date region.
                    if (group.DateRangeWorksheet == sheet && newDateRangeAddress != group.DateRangeAddress)
                    {
                        if (group.DateRangeFormula != null)
                            group.DateRangeFormula.OnCellsShifted(sheet, shiftOperation, ReferenceShiftType.MaintainReference);

                        group.InitializeDateRegion(newDateRangeAddress.IsValid ? sheet.GetCachedRegion(newDateRangeAddress) : null);
                    }
                }
                #endregion // DateRange
            }

            _OriginalSparklinesWork.Clear();
            if (_ModifiedSparklineGroupsWork.Count > 0 || _DeletedSparklineGroupsWork.Count > 0)
            {
                // Undo-unit creation is switched on only for recording this Shift change. The
                // previous setting is restored immediately after.
                bool prevent = _owner.Workbook.PreventUndoUnitCreation;
                _owner.Workbook.PreventUndoUnitCreation = false;
                ChangeInfo<ShiftChangeContext, object> changeInfo = (ChangeInfo<ShiftChangeContext, object>)_ChangeInfos[ShiftID];
                // The context copies the work lists into arrays. This is why the lists can be
                // cleared below without affecting the recorded change.
                ShiftChangeContext context = new ShiftChangeContext(this, _ModifiedSparklineGroupsWork, _DeletedSparklineGroupsWork, null);
                changeInfo.OnChange(context, null, null);
                _owner.Workbook.PreventUndoUnitCreation = prevent;
            }
            _ModifiedSparklineGroupsWork.Clear();
            _DeletedSparklineGroupsWork.Clear();
        }
        #endregion // OnShiftRegion

        #region OnSparklineAdded
        internal void OnSparklineAdded(Sparkline sparkline)
        {
            var workbook = this.Workbook;
            // While the workbook is loading, no duplicates are checked, so groups read from a file
            // keep every sparkline.
            if (workbook != null && workbook.IsLoading)
                return;

            for (int i = 0; i < this.Count; i++)
            {
                SparklineGroup group = _sparklineGroups[i];
                bool sparklineReplaced = false;

                for (int j = 0; j < group.Sparklines.Count; j++)
                {
                    Sparkline test = group.Sparklines[j];

                    // Any other sparkline whose location has the same top-left cell as the added
                    // one is removed from its group, so only the newest sparkline stays in that
                    // cell. The added sparkline itself is compared by reference and skipped.
                    if (test != sparkline &&
                        test.Location.FirstRow == sparkline.Location.FirstRow && 
                        test.Location.FirstColumn == sparkline.Location.FirstColumn)
                    {
                        group.Sparklines.RemoveAt(j);
                        // j is decremented because the next sparkline has moved into the removed
                        // slot.
                        j--;
                        sparklineReplaced = true;
                    }
                }

                // A group emptied by this replacement is removed through RemoveAt, which makes
                // that removal undoable. A group that was already empty is left in place.
                if (sparklineReplaced && group.Sparklines.Count == 0)
                {
                    this.RemoveAt(i);
                    i--;
                }
            }
        }
        #endregion // OnSparklineAdded

        #region InitializeFrom
        internal void InitializeFrom(IList<SparklineGroup> source)
        {
            // Groups are appended as given, with no change records, Guids or initialization.
            foreach (var group in source)
                _sparklineGroups.Add(group);
        }
        #endregion // InitializeFrom

        #region AddCore
        private void AddCore(int insertAtIndex, SparklineGroup group, WorksheetRegion dateRange, bool notify = true)
        {
            ChangeInfo changeInfo = _ChangeInfos[AddID];
            CollectionChangeContext context = new CollectionChangeContext(this, group, insertAtIndex);
            // The Add change follows the same pattern as RemoveAt. The null old value and the new
            // group are reported to OnChangeProcessed after the group is inserted.
            object state = changeInfo.OnBeforeChange(this.Workbook, this.Worksheet, changeInfo.Name);

            // The date region is set up before insertion, so the group is complete once it is
            // visible in the list.
            group.InitializeDateRegion(dateRange);
            _sparklineGroups.Insert(insertAtIndex, group);
            changeInfo.OnChangeProcessed(context, null, group);

            if (state != null)
                changeInfo.OnAfterChange(this.Workbook, state);

            if (notify)
                group.NotifyWorkbookOnSparklineChanged();
        }
        #endregion // AddCore
        #endregion // Non-Public Methods

        #region Private Methods
        #region CreateChangeInfo
        private static ChangeInfo CreateChangeInfo<TValue>(string name, ExcelChangeAction changeType,
            Func<CollectionChangeContext, TValue> getter, Action<CollectionChangeContext, TValue> setter,
            Action<CollectionChangeContext, TValue> setterCore = null,
            bool isUndoable = true, bool isTransactional = true, WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
        {
            // CollectionChangeContext is used as the context type, which gives the getter and
            // setter access to the collection, the group and the index.
            return new ChangeInfo<CollectionChangeContext, TValue>(
                name, changeType, getter, setter, setterCore, isUndoable, permissionsRequired, isTransactional);
        }
        #endregion // CreateChangeInfo

        #region CreateShiftChangeInfo
        private static ChangeInfo CreateShiftChangeInfo<TValue>(string name, ExcelChangeAction changeType,
            Func<ShiftChangeContext, TValue> getter, Action<ShiftChangeContext, TValue> setter,
            Action<ShiftChangeContext, TValue> setterCore = null,
            bool isUndoable = true, bool isTransactional = true, WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
        {
            return new ChangeInfo<ShiftChangeContext, TValue>(
                name, changeType, getter, setter, setterCore, isUndoable, permissionsRequired, isTransactional);
        }
        #endregion // CreateShiftChangeInfo

        #region CreateChangeInfos
        /// <summary>
        /// Each ChangeInfo is registered in its slot by PopulateArray. For Add and Remove, the
        /// getter returns the context's group and the setter is the matching undo routine. Shift
        /// has no value and undoes by calling the context's Undo.
        /// </summary>
        private static ChangeInfo[] CreateChangeInfos()
        {
            ChangeInfo[] infos = new ChangeInfo[NextID];
            #region Add
            ChangeInfo.PopulateArray(infos, AddID,
                CreateChangeInfo("Add", ExcelChangeAction.SparklineAdd, 
                    (d) => d._group, 
                    UndoAdd));
            #endregion // Add

            #region Remove
            ChangeInfo.PopulateArray(infos, RemoveID,
                CreateChangeInfo("Remove", ExcelChangeAction.SparklineRemove, 
                    (d) => d._group, 
                    UndoRemove));
            #endregion // Remove

            #region Shift
            ChangeInfo.PopulateArray(infos, ShiftID,
                CreateShiftChangeInfo<object>("Shift", ExcelChangeAction.SparklineRemove,
                    (d) => null,
                    (context, v) => context.Undo()));
            #endregion // Shift

            return infos;
        }
        #endregion // CreateChangeInfos

        #region InitializeGroup
        private void InitializeGroup(SparklineGroup group)
        {
            // A group receives a Guid only while generation is on. OnInitialized runs in every
            // case.
            if (this.GenerateGuidsForGroups)
            {
                if (false == group.Guid.HasValue)
                    group.Guid = Guid.NewGuid();
            }

            group.OnInitialized();
        }
        #endregion // InitializeGroup

        #region OnTransactionalChangeBegin
        private object OnTransactionalChangeBegin(ExcelChangeAction changeType)
        {
            Workbook wb = this.Worksheet.Workbook;
            // A null workbook, or a workbook without an owner, opens no transaction.
            // OnTransactionalChangeEnd treats the resulting null as nothing to close.
            if (null == wb || false == wb.HasOwner)
                return null;

            return wb.OnTransactionalChangeBegin(this.Worksheet, changeType, null);
        }
        #endregion // OnTransactionalChangeBegin

        #region OnTransactionalChangeEnd
        private void OnTransactionalChangeEnd(object beginReturnValue)
        {
            if (null != beginReturnValue)
            {
                Workbook wb = this.Worksheet.Workbook;
                if (null != wb)
                    wb.OnTransactionalChangeEnd(beginReturnValue);
            }
        }
        #endregion // OnTransactionalChangeEnd

        #region UndoAdd
        private static void UndoAdd(CollectionChangeContext context, SparklineGroup oldGroup)
        {
            // The group is found by its current position rather than the stored index. It is
            // removed through RemoveAt, which records a Remove change, so the undo can be redone.
            // A group that is no longer present is ignored.
            int index = context._collection.IndexOf(context._group);
            if (index >= 0)
                context._collection.RemoveAt(index);
        }
        #endregion // UndoAdd

        #region UndoRemove
        private static void UndoRemove(CollectionChangeContext context, SparklineGroup oldGroup)
        {
            SparklineGroup group = context._group;
            // The group is reinserted at its recorded index with its existing date region. Because
            // it goes through AddCore, an Add change is recorded, which lets the undo be redone.
            context._collection.AddCore(context._index, group, group.DateRange, true);
        }
        #endregion // UndoRemove
        #endregion // Private Methods

        #region Nested Types
        #region CollectionChangeContext
        /// <summary>
        /// Holds the data for a single Add or Remove: the collection, the affected group and the
        /// index at which it was inserted or from which it was removed.
        /// </summary>
        private struct CollectionChangeContext : IChangeInfoContext, IWorkbookProvider, ISheetProvider
        {
            internal readonly int _index;
            internal readonly SparklineGroup _group;
            internal readonly SparklineGroupCollection _collection;


            internal CollectionChangeContext(SparklineGroupCollection collection, SparklineGroup group, int index)
            {
                _collection = collection;
                _group = group;
                _index = index;
            }

            #region IWorkbookProvider Members

            public Workbook Workbook { get { return _collection.Workbook; } }

            #endregion

            #region ISheetProvider Members

            public Sheet Sheet { get { return _collection.Worksheet; } }

            #endregion

            #region IChangeInfoContext Members

            public object Source { get { return _collection._owner; } }

            #endregion
        }
        #endregion // CollectionChangeContext


        #region GroupModifyInfo
        /// <summary>
        /// A snapshot of a group's date-range formula text (without its leading '='), date-range
        /// address and sparkline array. Applying it returns the group to that state.
        /// </summary>
        internal struct GroupModifyInfo
        {
            internal readonly SparklineGroup _group;
            internal readonly string _dateRangeFormula;
            internal readonly WorksheetRegionAddress _dateRangeAddress;
            internal readonly Sparkline[] _sparklines;

            internal GroupModifyInfo(SparklineGroup group, string dateRangeFormula, WorksheetRegionAddress dateRange, Sparkline[] sparklines)
            {
                _group = group;
                _dateRangeFormula = dateRangeFormula;
                _dateRangeAddress = dateRange;
                _sparklines = sparklines;
            }
        }
        #endregion // GroupModifyInfo

        #region ShiftChangeContext
        /// <summary>
        /// Holds everything a Shift change needs to reverse itself: groups to restore from
        /// snapshots, deleted groups with their original indexes, and groups to take out again.
        /// Empty or null inputs are stored as null arrays.
        /// </summary>
        private struct ShiftChangeContext : IChangeInfoContext, IWorkbookProvider, ISheetProvider
        {
            internal readonly SparklineGroupCollection _collection;
            internal readonly GroupModifyInfo[] _modified;
            internal readonly Tuple<SparklineGroup, int>[] _deleted;
            internal readonly SparklineGroup[] _added;

            internal ShiftChangeContext(SparklineGroupCollection collection, List<GroupModifyInfo> modifiedGroups,
                List<Tuple<SparklineGroup, int>> deletedGroups, List<SparklineGroup> addedGroups)
            {
                _collection = collection;
                _modified = modifiedGroups != null && modifiedGroups.Count > 0 ? modifiedGroups.ToArray() : null;
                _deleted = deletedGroups != null && deletedGroups.Count > 0 ? deletedGroups.ToArray() : null;
                _added = addedGroups != null && addedGroups.Count > 0 ? addedGroups.ToArray() : null;
            }

            public void Undo()
            {
                Worksheet sheet = (Worksheet)((ISheetProvider)this).Sheet;
                if (null == sheet)
                    return;

                // Clear each of the work lists, to be rescpecive of singple threaded evaluation
                _ModifiedSparklineGroupsWork.Clear();
                _DeletedSparklineGroupsWork.Clear();


                bool prevent = this.Workbook.PreventUndoUnitCreation;
                this.Workbook.PreventUndoUnitCreation = false;
                // The inverse change is built as the undo runs. Groups reinserted here become its
                // added list, groups taken out here become its deleted list with their indexes,
                // and the current state of each modified group becomes its snapshot.
                List<SparklineGroup> deleted = _deleted != null ? new List<SparklineGroup>(_deleted.Length) : null;
                List<Tuple<SparklineGroup, int>> added = _added != null ? _DeletedSparklineGroupsWork : null;
                List<GroupModifyInfo> modifiedList = _modified != null ? _ModifiedSparklineGroupsWork : null;

                #region Remove Added
                if (_added != null)
                {
                    // When we redo, we need to insert the groups in the correct spot to preserve their 
                    // order, so we need to track where they were removed from. Later, when redone, we
                    // must insert in index order, so insert at index 0, which effectively reverses this 
                    // order when redone.
                    for (int i = _added.Length - 1; i >= 0; i--)
                    {
                        var addRec = _added[i];
                        int index = _collection.IndexOf(addRec);
                        if (index >= 0)
                        {
                            // We will add the group to the deleted list, to be redone.
                            _DeletedSparklineGroupsWork.Insert(0, Tuple.Create(addRec, index));
                            _collection._sparklineGroups.RemoveAt(index);
                        }
                    }
                }
                #endregion //Remove Added

                #region Add Deleted
                if (_deleted != null)
                {
                    foreach (var delRec in _deleted)
                    {
                        // Deleted groups are reinserted in the order they were recorded. Their
                        // indexes ascend, so each one lands at its original position once the
                        // earlier ones are back.
                        _collection._sparklineGroups.Insert(delRec.Item2, delRec.Item1);
                        deleted.Add(delRec.Item1);
                    }
                }
                #endregion // Add Deleted

                #region Modified
                if (_modified != null)
                {
                    foreach (var groupRec in _modified)
                    {
                        var group = groupRec._group;

                        // ReplaceAll puts the snapshot sparklines back and returns the current
                        // ones. The returned sparklines go into the inverse record.
                        Sparkline[] originalSparklines = group.Sparklines.ReplaceAll(groupRec._sparklines);

                        WorksheetRegionAddress originalDateRangeAddress = group.DateRangeAddress;

                        string originalDateRangeFormula = group.DateRangeFormula != null
                            ? group.DateRangeFormula.ToString(CellReferenceMode.A1)
                            : null;

                        if (null != originalDateRangeFormula && 1 < originalDateRangeFormula.Length && '=' == originalDateRangeFormula[0])
                            originalDateRangeFormula = originalDateRangeFormula.Substring(1);

                        string dateRangeFormula = groupRec._dateRangeFormula;
                        WorksheetRegionAddress dateRangeAddress = groupRec._dateRangeAddress;

                        // The date range is reset only when the address differs from the snapshot.
                        if (originalDateRangeAddress != dateRangeAddress)
                            group.ResetDateRange(dateRangeFormula, dateRangeAddress);

                        modifiedList.Add(new GroupModifyInfo(group, originalDateRangeFormula, originalDateRangeAddress, originalSparklines));
                    }
                }
                #endregion // Modified

                ChangeInfo<ShiftChangeContext, object> changeInfo = (ChangeInfo<ShiftChangeContext, object>)_ChangeInfos[ShiftID];
                // The removed-added list is passed as the inverse's deleted list, and the
                // reinserted-deleted list as its added list. Recording it as a new Shift change
                // lets redo reapply the shift by running this same Undo on the inverse.
                ShiftChangeContext context = new ShiftChangeContext(_collection, modifiedList, added, deleted);
                changeInfo.OnChange(context, null, null);
                this.Workbook.PreventUndoUnitCreation = prevent;

                // The work lists are cleared because the new context has already copied them into
                // arrays.
                _ModifiedSparklineGroupsWork.Clear();
                _DeletedSparklineGroupsWork.Clear();
            }

            #region IWorkbookProvider Members

            public Workbook Workbook { get { return _collection.Workbook; } }

            #endregion

            #region ISheetProvider Members

            public Sheet Sheet { get { return _collection.Worksheet; } }

            #endregion

            #region IChangeInfoContext Members

            /// <summary>
            /// The change's source is the owning worksheet, the same source CollectionChangeContext
            /// reports.
            /// </summary>
            public object Source { get { return _collection._owner; } }

            #endregion
        }


        #endregion // ShiftChangeContext
        #endregion // Nested Types
    }
}
