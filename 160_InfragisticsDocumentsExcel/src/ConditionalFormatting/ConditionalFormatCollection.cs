using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Infragistics.Documents.Excel.Serialization.OOXML;

namespace Infragistics.Documents.Excel.ConditionalFormatting
{
    /// <summary>
    /// A collection of conditional formats for a <see cref="Worksheet"/>.
    /// </summary>
    public class ConditionalFormatCollection : IEnumerable<ConditionBase>
    {
        private const int AddID = 0;
        private const int RemoveID = 1;
        private const int PriorityID = 2;
        private const int ShiftID = 3;
        private const int NextID = 4;
        
        private static readonly ChangeInfo[] _ChangeInfos;
        bool _isInCellInsertDelete;

        static ConditionalFormatCollection()
        {            
            _ChangeInfos = CreateChangeInfos();
        }

        #region PriorityConditionComparer private class
        /// <summary>
        /// Orders null before any condition and others by ascending Priority.
        /// </summary>
        private class PriorityConditionComparer : System.Collections.Generic.IComparer<ConditionBase>
        {
            internal static readonly IComparer<ConditionBase> Instance = new PriorityConditionComparer();

            #region Compare

            public int Compare(ConditionBase x, ConditionBase y)
            {
                if (x == null)
                {
                    if (y != null)
                    {
                        return -1;
                    }

                    return 0;
                }
                else if (y == null)
                {
                    return 1;
                }

                return x.Priority.CompareTo(y.Priority);
            }

            #endregion // Compare
        }
        #endregion // PriorityConditionComparer private class
        #region CollectionChangeContext private struct

        private struct CollectionChangeContext : IChangeInfoContext, IWorkbookProvider, ISheetProvider
        {
            #region Member Variables

            internal readonly int _index;
            internal readonly ConditionalFormatCollection _collection;
            internal readonly ConditionBase _condition;
            internal readonly WorksheetRegionAddress[] _regionAddresses;

            #endregion // Member Variables

            #region Constructor

            internal CollectionChangeContext(ConditionalFormatCollection collection, ConditionBase condition, int index)
            {
                this._collection = collection;
                this._condition = condition;
                this._index = index;

                // The region addresses are copied now, because removing the condition clears its
                // regions, and UndoRemove needs them back.
                int count = condition.Regions.Count;
                this._regionAddresses = new WorksheetRegionAddress[count];
                for (int i = 0; i < count; i++)
                    this._regionAddresses[i] = condition.Regions[i].Address;
            }
            #endregion // Constructor

            #region IChangeInfoContext Members
            /// <summary>
            /// Gets the <see cref="Workbook"/> to which this change applies.
            /// </summary>
            public Workbook Workbook
            {
                get { return this._collection.Workbook; }
            }
            /// <summary>
            /// Gets the <see cref="Sheet"/> to which this change applies.
            /// </summary>
            public Sheet Sheet
            {
                get { return this._collection._worksheet; }
            }
            /// <summary>
            /// Gets the <see cref="object"/> on which this change applies.
            /// </summary>
            public object Source
            {
                get { return this._collection._worksheet; }
            }

            #endregion // IChangeInfoContext Members
        }
        #endregion // CollectionChangeContext private struct
        #region PriorityChangeContext private struct

        private struct PriorityChangeContext : IChangeInfoContext, IWorkbookProvider , ISheetProvider
        {
            #region Member Variables

            internal readonly int _oldIndex;
            internal readonly int _newIndex;
            internal readonly ConditionBase _condition;
            internal readonly ConditionalFormatCollection _collection;

            #endregion // Member Variables

            #region Constructor

            internal PriorityChangeContext(ConditionalFormatCollection collection, ConditionBase condition, int oldIndex, int newIndex)
            {
                this._collection = collection;
                this._condition = condition;
                this._oldIndex = oldIndex;
                this._newIndex = newIndex;
            }
            #endregion // Constructor

            #region IChangeInfoContext Members
            /// <summary>
            /// Gets the <see cref="Workbook"/> to which this change applies.
            /// </summary>
            public Workbook Workbook
            {
                get { return this._collection.Workbook; }
            }
            /// <summary>
            /// Gets the <see cref="Sheet"/> to which this change applies.
            /// </summary>
            public Sheet Sheet
            {
                get { return this._collection._worksheet; }
            }
            /// <summary>
            /// Gets the <see cref="object"/> on which this change applies.
            /// </summary>
            public object Source
            {
                get { return this._collection._worksheet; }
            }

            #endregion // IChangeInfoContext Members

        }
        #endregion // PriorityChangeContext private struct
        #region ShiftChangeContext private struct

        private struct ShiftChangeContext : IChangeInfoContext, IWorkbookProvider , ISheetProvider
        {

            internal readonly ConditionalFormatCollection _collection;
            internal readonly Tuple<ConditionBase, WorksheetRegionAddress[]>[] _modified;
            internal readonly Tuple<ISupportFormulaShifts, object, string>[] _modifiedFormulas;
            internal readonly Tuple<ConditionBase, int, WorksheetRegionAddress[]>[] _deleted;
            internal readonly ConditionBase[] _added;


            internal ShiftChangeContext(
                ConditionalFormatCollection collection,
                List<Tuple<ConditionBase, WorksheetRegionAddress[]>> modifiedConditions,
                List<Tuple<ConditionBase, int, WorksheetRegionAddress[]>> deletedConditions,
                List<Tuple<ISupportFormulaShifts, object, string>> modifiedFormulas,
                List<ConditionBase> addedConditions)
            {
                this._collection = collection;
                // The lists are copied to arrays because the caller reuses and clears the
                // thread-static lists after recording.
                this._modified = modifiedConditions != null ? modifiedConditions.ToArray() : null;
                this._modifiedFormulas = modifiedFormulas != null ? modifiedFormulas.ToArray() : null;
                this._deleted = deletedConditions != null ? deletedConditions.ToArray() : null;
                this._added = addedConditions != null ? addedConditions.ToArray() : null;
            }

            /// <summary>
            /// Reverses a shift: puts back the conditions the shift removed, drops the ones it
            /// re-added, restores the saved region addresses and formula text, then records the
            /// reverse of all that as a new shift change so that this undo can itself be undone.
            /// </summary>
            public void Undo()
            {
                Worksheet worksheet = (Worksheet)this.Sheet;
                if (worksheet == null)
                {
                    return;
                }

                // These thread-static work lists are shared with OnShiftRegion, so they are
                // emptied first and are used here only to collect the reverse change.
                _ModifiedConditionsWork.Clear();
                _DeletedConditionsWork.Clear();
                _ModifiedFormulasWork.Clear();
                bool fPrevent = this.Workbook.PreventUndoUnitCreation;
                // Undo units must be allowed while the reverse shift change is recorded; the
                // caller's setting is put back after OnChange.
                this.Workbook.PreventUndoUnitCreation = false;

                //undoing added/deleted is fairly simple...
                List<ConditionBase> undeletedConditions = this._deleted != null ? new List<ConditionBase>(this._deleted.Length) : null;
                List<Tuple<ConditionBase, int, WorksheetRegionAddress[]>> deletions = this._added != null ? _DeletedConditionsWork : null;
                List<Tuple<ConditionBase, WorksheetRegionAddress[]>> modifications = this._modified != null ? _ModifiedConditionsWork : null;
                List<Tuple<ISupportFormulaShifts, object, string>> modifiedFormulas = this._modifiedFormulas != null ? _ModifiedFormulasWork : null;
                
                if (this._added != null)
                {
                    // Conditions are taken out from the last added to the first, and each is put
                    // at the front of the deletion list. This keeps the saved indices in ascending
                    // order, so the undo of this undo can put them back in list order.
                    for (int i = this._added.Length - 1; i >= 0; i--)
                    {
                        ConditionBase condition = this._added[i];
                        // A condition that is no longer in the collection has nothing to remove
                        // and is left out of the reverse change.
                        int index = this._collection.IndexOf(condition);
                        
                        if (index >= 0)
                        {
                            // The addresses are saved before Remove so that a later undo can give
                            // the condition back the regions it had.
                            WorksheetRegionAddress[] regionAddresses = new WorksheetRegionAddress[condition.Regions.Count];
                            for (int j = 0; j < regionAddresses.Length; j++)
                                regionAddresses[j] = condition.Regions[j].Address;

                            deletions.Insert(0, Tuple.Create<ConditionBase, int, WorksheetRegionAddress[]>(condition, index, regionAddresses));
                            this._collection._sortedConditions.RemoveAt(index);
                            condition.Remove();
                        }
                    }
                }

                if (this._deleted != null)
                {
                    // Deleted entries are put back in ascending order of their saved index.
                    // OnShiftRegion saves the index each condition had before any removal, so
                    // inserting them in order puts each one back at its old position.
                    for (int i = 0; i < this._deleted.Length; i++)
                    {
                        Tuple<ConditionBase, int, WorksheetRegionAddress[]> delete = this._deleted[i];

                        ConditionBase condition = delete.Item1;

                        this._collection._sortedConditions.Insert(delete.Item2, condition);
                        undeletedConditions.Add(condition);
                        condition.UndoRemove(delete.Item3);
                    }
                }

                if (this._modified != null)
                {
                    foreach (Tuple<ConditionBase, WorksheetRegionAddress[]> modified in this._modified)
                    {
                        ConditionBase condition = modified.Item1;
                        // The current addresses are captured before ReplaceAddresses so that the
                        // reverse change can move the condition back again.
                        WorksheetRegionAddress[] regionAdddresses = new WorksheetRegionAddress[condition.Regions.Count];

                        for (int i = 0; i < regionAdddresses.Length; i++)
                            regionAdddresses[i] = condition.Regions[i].Address;

                        condition.ReplaceAddresses((Worksheet)this.Sheet, modified.Item2);

                        modifications.Add(
                            Tuple.Create<ConditionBase, WorksheetRegionAddress[]>(
                            condition,
                            regionAdddresses
                            )                            
                            );
                    }
                }

                if (_modifiedFormulas != null)
                {
                    foreach (var formula in _modifiedFormulas)
                    {
                        // A null result means this formula had nothing to undo, so it is left out
                        // of the reverse change.
                        var result = formula.Item1.UndoFormulaShift(formula.Item2, formula.Item3);

                        if (result != null)
                        {
                            modifiedFormulas.Add(Tuple.Create(formula.Item1, formula.Item2, result));
                        }
                    }
                }


                ChangeInfo<ConditionalFormatCollection.ShiftChangeContext, object> info = (ChangeInfo<ConditionalFormatCollection.ShiftChangeContext, object>)_ChangeInfos[ShiftID];
                // What this undo deleted is recorded as deleted and what it restored as added, so
                // that undoing the reverse change runs the same code the other way round.
                ConditionalFormatCollection.ShiftChangeContext context = new ShiftChangeContext(this._collection, modifications, deletions, modifiedFormulas, undeletedConditions);
                info.OnChange(context, null, null);
                this.Workbook.PreventUndoUnitCreation = fPrevent;

                _ModifiedConditionsWork.Clear();
                _DeletedConditionsWork.Clear();
                _ModifiedFormulasWork.Clear();
            }
            #region IChangeInfoContext Members
            /// <summary>
            /// Gets the <see cref="Workbook"/> to which this change applies.
            /// </summary>
            public Workbook Workbook
            {
                get { return this._collection.Workbook; }
            }
            /// <summary>
            /// Gets the <see cref="Sheet"/> to which this change applies.
            /// </summary>
            public Sheet Sheet
            {
                get { return this._collection._worksheet; }
            }
            /// <summary>
            /// Gets the <see cref="object"/> on which this change applies.
            /// </summary>
            public object Source
            {
                get { return this._collection._worksheet; }
            }

            #endregion // IChangeInfoContext Members

        }
        #endregion // ShiftChangeContext private struct

        private readonly List<ConditionBase> _sortedConditions;

        [ThreadStatic]
        internal static List<Tuple<ConditionBase, WorksheetRegionAddress[]>> _ModifiedConditionsWork;

        [ThreadStatic]
        internal static List<Tuple<ISupportFormulaShifts, object, string>> _ModifiedFormulasWork;

        [ThreadStatic]
        internal static List<Tuple<ConditionBase, int, WorksheetRegionAddress[]>> _DeletedConditionsWork;

        [ThreadStatic]
        internal static List<WorksheetRegionAddress> _OriginalAddressesWork;

        private Worksheet _worksheet;

        internal ConditionalFormatCollection(Worksheet worksheet)
        {
            this._worksheet = worksheet;
            this._sortedConditions = new List<ConditionBase>();
        }

        /// <summary>
        /// Gets the number of <see cref="ConditionBase"/> objects in the collection.
        /// </summary>
        public int Count
        {
            get { return this._sortedConditions.Count; }
        }

        /// <summary>
        /// Gets the <see cref="ConditionBase"/> at the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public ConditionBase this[int index] { get { return this._sortedConditions[index]; } }

        /// <summary>
        /// Gets the <see cref="Workbook"/> of which this object is a part.
        /// </summary>
        internal Workbook Workbook { get { return this._worksheet != null ? this._worksheet.Workbook : null; } }

        /// <summary>
        /// Gets the <see cref="Worksheet"/> of which this object is a part.
        /// </summary>
        internal Worksheet Worksheet { get { return this._worksheet; } }

        /// <summary>
        /// Adds the specified condition.
        /// </summary>
        /// <param name="condition">The condition.</param>
        /// <param name="notify">if set to <c>true</c> notify that the condition has changed.</param>
        internal void Add(ConditionBase condition, bool notify = false)
        {
            // Add appends and does not notify by default, which InitializeFrom relies on when
            // filling the list without raising change events.
            this.AddCore(this._sortedConditions.Count, condition, notify);
        }

        private void AddCore(int insertAtIndex, ConditionBase condition, bool notify = true, IEnumerable<WorksheetRegionAddress> undoneAddresses = null)
        {
            ChangeInfo info = _ChangeInfos[AddID];

            // Set up the 'before state'.
            ConditionalFormatCollection.CollectionChangeContext context = new ConditionalFormatCollection.CollectionChangeContext(this, condition, insertAtIndex);

            // OnBeforeChange may return null, and then no after-change step is done.
            object data = info.OnBeforeChange(this._worksheet.Workbook, this._worksheet, info.Name);

            this._sortedConditions.Insert(insertAtIndex, condition);

            if (undoneAddresses != null)
                condition.UndoRemove(undoneAddresses);

            // Notify that the change has occurred.
            info.OnChangeProcessed(context, null, condition);

            // Complete the 'after state'.
            if (data != null)
                info.OnAfterChange(this._worksheet.Workbook, data);

            if (notify)
                condition.NotifyWorkbookOnConditonalFormatChanged();
        }

        /// <summary>
        /// Adds an operator format condition.
        /// </summary>
        /// <param name="regionAddress">The address of the region the condition applies to.</param>
        /// <param name="conditionOperator">The <see cref="FormatConditionOperator"/> applied to the cells in the region.</param>
        /// <returns>The newly added <see cref="OperatorConditionalFormat"/>.</returns>
        public OperatorConditionalFormat AddOperatorCondition(string regionAddress, FormatConditionOperator conditionOperator = FormatConditionOperator.Equal)
        {
            var regions = this.VerifyRegionAddress(regionAddress);

            OperatorConditionalFormat condition = new OperatorConditionalFormat(regions, conditionOperator);
            // A new condition goes in at index 0, so the newest added rule comes first in the
            // list.
            this.Insert(0, condition);

            return condition;
        }

        /// <summary>
        /// Adds an formula format condition.
        /// </summary>
        /// <param name="regionAddress">The address of the region the condition applies to.</param>
        /// <param name="formula">The formula used to determine if the condition is met.</param>
        /// <param name="cellReferenceMode">The <see cref="CellReferenceMode">cell reference mode</see> to use when converting the <paramref name="regionAddress"/> to <see cref="WorksheetRegion"/> objects.
        /// If not specified or <b>null</b>, the value of <see cref="Worksheet.CellReferenceMode"/> is used.</param>
        /// <returns>The newly added <see cref="FormulaConditionalFormat"/>.</returns>
        public FormulaConditionalFormat AddFormulaCondition(string regionAddress, string formula, CellReferenceMode? cellReferenceMode = null)
        {
            var regions = this.VerifyRegionAddress(regionAddress, cellReferenceMode);

            FormulaConditionalFormat condition = new FormulaConditionalFormat(regions, formula, cellReferenceMode);
            this.Insert(0, condition);

            return condition;
        }

        /// <summary>
        /// Adds an rank format condition.
        /// </summary>
        /// <param name="regionAddress">The address of the region the condition applies to.</param>
        /// <param name="topBottom">Indicates if the condition applies to the top or bottom items in the region.</param>
        /// <param name="rank">The number of top or bottom items to which the condition applies.</param>
        /// <returns>The newly added <see cref="RankConditionalFormat"/>.</returns>
        public RankConditionalFormat AddRankCondition(string regionAddress, FormatConditionTopBottom topBottom = FormatConditionTopBottom.Top, int rank = 10)
        {
            var regions = this.VerifyRegionAddress(regionAddress);

            RankConditionalFormat condition = new RankConditionalFormat(regions, topBottom, rank);
            this.Insert(0, condition);

            return condition;
        }

        /// <summary>
        /// Adds an average format condition.
        /// </summary>
        /// <param name="regionAddress">The address of the region the condition applies to.</param>
        /// <param name="aboveBelow">Indicates if the condition applies to the above or below average items in the region.</param>
        /// <returns>The newly added <see cref="AverageConditionalFormat"/>.</returns>
        public AverageConditionalFormat AddAverageCondition(string regionAddress, FormatConditionAboveBelow aboveBelow = FormatConditionAboveBelow.AboveAverage)
        {
            var regions = this.VerifyRegionAddress(regionAddress);

            AverageConditionalFormat condition = new AverageConditionalFormat(regions, aboveBelow);
            this.Insert(0, condition);

            return condition;
        }

        /// <summary>
        /// Adds a unique format condition.
        /// </summary>
        /// <param name="regionAddress">The address of the region the condition applies to.</param>
        /// <returns>The newly added <see cref="UniqueConditionalFormat"/>.</returns>
        public UniqueConditionalFormat AddUniqueCondition(string regionAddress)
        {
            var regions = this.VerifyRegionAddress(regionAddress);

            UniqueConditionalFormat condition = new UniqueConditionalFormat(regions);
            this.Insert(0, condition);

            return condition;
        }

        /// <summary>
        /// Adds a duplicate format condition.
        /// </summary>
        /// <param name="regionAddress">The address of the region the condition applies to.</param>
        /// <returns>The newly added <see cref="DuplicateConditionalFormat"/>.</returns>
        public DuplicateConditionalFormat AddDuplicateCondition(string regionAddress)
        {
            var regions = this.VerifyRegionAddress(regionAddress);

            DuplicateConditionalFormat condition = new DuplicateConditionalFormat(regions);
            this.Insert(0, condition);

            return condition;
        }

        /// <summary>
        /// Adds a date time format condition.
        /// </summary>
        /// <param name="regionAddress">The address of the region the condition applies to.</param>
        /// <param name="dateOperator">A <see cref="FormatConditionTimePeriod"/> specifying the time period to test.</param>
        /// <returns>The newly added <see cref="DateTimeConditionalFormat"/>.</returns>
        public DateTimeConditionalFormat AddDateTimeCondition(string regionAddress, FormatConditionTimePeriod dateOperator = FormatConditionTimePeriod.Today)
        {
            var regions = this.VerifyRegionAddress(regionAddress);

            DateTimeConditionalFormat condition = new DateTimeConditionalFormat(regions, dateOperator);
            this.Insert(0, condition);

            return condition;
        }

        /// <summary>
        /// Adds a text operator format condition.
        /// </summary>
        /// <param name="regionAddress">The address of the region the condition applies to.</param>
        /// <param name="text">The text to look for. This parameter is allowed to be <b>null</b> or empty.</param>
        /// <param name="textOperator">The <see cref="FormatConditionTextOperator"/> used to determine if a given piece of text matches the string specified by <paramref name="text"/>.</param>
        /// <returns>The newly added <see cref="TextOperatorConditionalFormat"/>.</returns>
        public TextOperatorConditionalFormat AddTextCondition(string regionAddress, string text = null, FormatConditionTextOperator textOperator = FormatConditionTextOperator.BeginsWith)
        {
            var regions = this.VerifyRegionAddress(regionAddress);

            TextOperatorConditionalFormat condition = new TextOperatorConditionalFormat(regions, text, textOperator);
            this.Insert(0, condition);

            return condition;
        }

        /// <summary>
        /// Adds a blanks format condition.
        /// </summary>
        /// <param name="regionAddress">The address of the region the condition applies to.</param>
        /// <returns>The newly added <see cref="BlanksConditionalFormat"/>.</returns>
        public BlanksConditionalFormat AddBlanksCondition(string regionAddress)
        {
            var regions = this.VerifyRegionAddress(regionAddress);

            BlanksConditionalFormat condition = new BlanksConditionalFormat(regions);
            this.Insert(0, condition);

            return condition;
        }

        /// <summary>
        /// Adds a no blanks format condition.
        /// </summary>
        /// <param name="regionAddress">The address of the region the condition applies to.</param>
        /// <returns>The newly added <see cref="NoBlanksConditionalFormat"/>.</returns>
        public NoBlanksConditionalFormat AddNoBlanksCondition(string regionAddress)
        {
            var regions = this.VerifyRegionAddress(regionAddress);

            NoBlanksConditionalFormat condition = new NoBlanksConditionalFormat(regions);
            this.Insert(0, condition);

            return condition;
        }

        /// <summary>
        /// Adds an error format condition.
        /// </summary>
        /// <param name="regionAddress">The address of the region the condition applies to.</param>
        /// <returns>The newly added <see cref="ErrorsConditionalFormat"/>.</returns>
        public ErrorsConditionalFormat AddErrorsCondition(string regionAddress)
        {
            var regions = this.VerifyRegionAddress(regionAddress);

            ErrorsConditionalFormat condition = new ErrorsConditionalFormat(regions);
            this.Insert(0, condition);

            return condition;
        }

        /// <summary>
        /// Adds a no errors format condition.
        /// </summary>
        /// <param name="regionAddress">The address of the region the condition applies to.</param>
        /// <returns>The newly added <see cref="NoErrorsConditionalFormat"/>.</returns>
        public NoErrorsConditionalFormat AddNoErrorsCondition(string regionAddress)
        {
            var regions = this.VerifyRegionAddress(regionAddress);

            NoErrorsConditionalFormat condition = new NoErrorsConditionalFormat(regions);
            this.Insert(0, condition);

            return condition;
        }

        /// <summary>
        /// Adds a color scale condition.
        /// </summary>
        /// <param name="regionAddress">The address of the region the condition applies to.</param>
        /// <param name="colorScaleType">A <see cref="ColorScaleType"/> indicating the type of color scale to use.</param>
        /// <returns>The newly added <see cref="ColorScaleConditionalFormat"/>.</returns>
        public ColorScaleConditionalFormat AddColorScaleCondition(string regionAddress, ColorScaleType colorScaleType)
        {
            var regions = this.VerifyRegionAddress(regionAddress);

            ColorScaleConditionalFormat condition = new ColorScaleConditionalFormat(regions, colorScaleType);
            this.Insert(0, condition);

            return condition;
        }

        /// <summary>
        /// Adds an icon set condition.
        /// </summary>
        /// <param name="regionAddress">The address of the region the condition applies to.</param>
        /// <param name="iconSet">A <see cref="FormatConditionIconSet"/> specifying the icon set to use.</param>
        /// <returns>The newly added <see cref="IconSetConditionalFormat"/>.</returns>
        public IconSetConditionalFormat AddIconSetCondition(string regionAddress, FormatConditionIconSet iconSet = FormatConditionIconSet.IconSet3TrafficLights1)
        {
            var regions = this.VerifyRegionAddress(regionAddress);

            IconSetConditionalFormat condition = new IconSetConditionalFormat(regions, iconSet);
            this.Insert(0, condition);

            return condition;
        }

        /// <summary>
        /// Adds a data bar condition.
        /// </summary>
        /// <param name="regionAddress">The address of the region the condition applies to.</param>
        /// <returns>The newly added <see cref="DataBarConditionalFormat"/>.</returns>
        public DataBarConditionalFormat AddDataBarCondition(string regionAddress)
        {
            var regions = this.VerifyRegionAddress(regionAddress);

            DataBarConditionalFormat condition = new DataBarConditionalFormat(regions);
            this.Insert(0, condition);

            return condition;
        }

        /// <summary>
        /// Removes all conditional formats.
        /// </summary>
        public void Clear()
        {
            // Only removing more than one condition is grouped as one transaction, so a single
            // undo restores them all.
            object transactionData = this._sortedConditions.Count > 1 ? this.OnTransactionalChangeBegin(ExcelChangeAction.ConditionalFormat) : null;

            // it is cheaper to remove from the end instead of from the beginning
            for (int i = this._sortedConditions.Count - 1; i >= 0; i--)
                this.RemoveAt(i);

            this.OnTransactionalChangeEnd(transactionData);
        }

        /// <summary>
        /// Returns if the <see cref="ConditionBase"/> is contained in this collection.
        /// </summary>
        /// <param name="condition">The given <see cref="ConditionBase"/> object.</param>
        /// <returns>True if contained, false otherwise.</returns>
        public bool Contains(ConditionBase condition)
        {
            return this._sortedConditions.Contains(condition);
        }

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
                name, changeType, getter, setter, setterCore, isUndoable, permissionsRequired, isTransactional);
        }

        private static ChangeInfo CreatePriorityChangeInfo<TValue>(
            string name,
            ExcelChangeAction changeType,
            Func<PriorityChangeContext, TValue> getter,
            Action<PriorityChangeContext, TValue> setter,
            Action<PriorityChangeContext, TValue> setterCore = null,
            bool isUndoable = true,
            bool isTransactional = true,
            WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
        {
            return new ChangeInfo<PriorityChangeContext, TValue>(
                name, changeType, getter, setter, setterCore, isUndoable, permissionsRequired, isTransactional);
        }

        private static ChangeInfo CreateShiftChangeInfo<TValue>(
            string name,
            ExcelChangeAction changeType,
            Func<ShiftChangeContext, TValue> getter,
            Action<ShiftChangeContext, TValue> setter,
            Action<ShiftChangeContext, TValue> setterCore = null,
            bool isUndoable = true,
            bool isTransactional = true,
            WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
        {
            return new ChangeInfo<ShiftChangeContext, TValue>(
                name, changeType, getter, setter, setterCore, isUndoable, permissionsRequired, isTransactional);
        }

        private static ChangeInfo[] CreateChangeInfos()
        {
            ChangeInfo[] infos = new ChangeInfo[4];

            ChangeInfo.PopulateArray(infos, AddID,      
                CreateChangeInfo<ConditionBase>(
                    "Add",
                    ExcelChangeAction.ConditionalFormat,                                
                    d => d._condition,
                    (d, v) => UndoAdd(d, v)
                    )
                );
            ChangeInfo.PopulateArray(infos, RemoveID,            
                CreateChangeInfo<ConditionBase>(
                    "Remove",
                    ExcelChangeAction.ConditionalFormat,                                
                    d => d._condition,
                    (d, v) => UndoRemove(d, v)
                    )
                );

            ChangeInfo.PopulateArray(infos, PriorityID,
                CreatePriorityChangeInfo<ConditionBase>(
                    "Priority",
                    ExcelChangeAction.ConditionalFormat,
                    d => d._condition,
                    (d, v) => UndoPriority(d, v)
                    )
                );

            ChangeInfo.PopulateArray(infos, ShiftID,
                CreateShiftChangeInfo<object>(
                    "Shift",
                    ExcelChangeAction.ConditionalFormat,
                    d => null,
                    (d, v) => d.Undo()
                    )
                );

            return infos;
        }

        private object OnTransactionalChangeBegin(ExcelChangeAction changeType)
        {
            Workbook workbook = this._worksheet.Workbook;

            if (workbook == null || !workbook.HasOwner)
                return null;// 'No-op'

            return workbook.OnTransactionalChangeBegin(this._worksheet, changeType, null);
        }

        private void OnTransactionalChangeEnd(object beginReturnValue)
        {
            if (beginReturnValue != null)
            {
                Workbook workbook = this._worksheet.Workbook;
                if (workbook != null)
                    workbook.OnTransactionalChangeEnd(beginReturnValue);
            }
        }

        #region IEnumerable<ConditionBase> Members
            /// <summary>
            /// Returns an enumerator that Iterates through the collection of conditional formats.
            /// </summary>
            /// <returns>An object that can be used to iterate through the collection of conditional formats.</returns>
        public IEnumerator<ConditionBase> GetEnumerator()
        {
            return this._sortedConditions.GetEnumerator();
        }
        #endregion // IEnumerable<ConditionBase> Members

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this._sortedConditions.GetEnumerator();
        }
        #endregion // IEnumerable Members

        /// <summary>
        /// Populates a list of the formats for a given cell.
        /// </summary>
        /// <param name="list">The list to populate.</param>
        /// <param name="rowIndex">The zero-based row index of the cell for which to retrieve the formats.</param>
        /// <param name="columnIndex">The zero-based column index of the cell for which to retrieve the formats.</param>
        internal void GetFormatsForCell(List<ConditionBase> list, int rowIndex, short columnIndex)
        {
            List<ConditionBase> conditions = this._sortedConditions;
            int count = conditions.Count;

            for (int i = 0; i < count; i++)
            {
                ConditionBase condition = conditions[i];
                if (condition == null)
                    continue;

                if (condition.IsCellInRegion(rowIndex, columnIndex))
                    list.Add(condition);
            }
        }

        internal bool HasFormatsWithFormatStrings(int rowIndex, short columnIndex)
        {
            int count = this.Count;
            for (int i = 0; i < count; i++)
            {
                var conditionBase = this[i] as ConditionalFormatBase;
                if (conditionBase == null)
                    continue;

                if (String.IsNullOrEmpty(conditionBase.CellFormat.FormatString))
                    continue;


                for (int j = 0; j < conditionBase.Regions.Count; j++)
                {
                    var region = conditionBase.Regions[j];
                    
                    if (region.Contains(rowIndex, columnIndex))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the index of the specified <see cref="ConditionBase"/>.
        /// </summary>
        /// <param name="condition">The <see cref="ConditionBase"/> for which to find the index.</param>
        /// <returns>The index of the specified <see cref="ConditionBase"/>. If condition is not found then -1 is returned.</returns>
        public int IndexOf(ConditionBase condition)
        {
            return this._sortedConditions.IndexOf(condition);
        }

        /// <summary>
        /// Inserts a new <see cref="ConditionBase"/> at a particular index.
        /// </summary>
        /// <param name="index">The index where the condition will be added.</param>
        /// <param name="condition">The <see cref="ConditionBase"/> to insert.</param>
        internal void Insert(int index, ConditionBase condition)
        {
            this.AddCore(index, condition);
        }

        internal void IterateFormulas(Action<Worksheet,Formula> callback)
        {
            var conditions = _sortedConditions;
            int count = conditions.Count;

            for (var i = 0; i < count; i++)
            {
                conditions[i].IterateFormulas(callback);
            }
        }

        internal void OnCellChange(WorksheetRow row, int columnIndex)
        {
            Workbook workbook = this.Workbook;
            if (workbook.IsLoading)
                return;

            List<ConditionBase> conditions = this._sortedConditions;
            int count = conditions.Count;

            int rowIndex = row.Index;
            short col = (short)columnIndex;

            for (int i = 0; i < count; i++)
            {
                ConditionBase condition = conditions[i];
                switch (condition.NotificationType)
                {
                    // Conditions of this kind never need notifying, whatever cell changes.
                    case FormatConditionNotificationType.NoneRquired:
                        continue;

                    case FormatConditionNotificationType.WhenAnyCellChanges:
                        condition.NotifyWorkbookOnConditonalFormatChanged();
                        continue;

                    case FormatConditionNotificationType.WhenCellInRegionChanges:
                        break;

                    default:
                        continue;
                }

                // Each condition's own handler runs once per change, while the workbook is told
                // about every region that holds the cell.
                bool notifyRegionChangeOnce = true;
                var regions = condition.Regions;

                for (int j = 0; j < regions.Count; j++)
                {
                    WorksheetRegion region = regions[j];

                    if (region.Contains(rowIndex, col))
                    {
                        if (notifyRegionChangeOnce)
                        {
                            notifyRegionChangeOnce = false;
                            condition.OnCellInRegionChanged();
                        }

                        workbook.OnConditonalFormatChanged(region);
                    }
                }
            }
        }

        internal void OnCurrentFormatChanged(WorkbookFormat oldFormat)
        {
            // Work is done only when going from a newer format to Excel97To2003. Conditions that
            // end up with no regions after conversion are dropped without an undo record.
            if (oldFormat == WorkbookFormat.Excel97To2003 || oldFormat == WorkbookFormat.Excel97To2003Template)
                return;

            var newFormat = this._worksheet.CurrentFormat;

            if (newFormat != WorkbookFormat.Excel97To2003 && newFormat != WorkbookFormat.Excel97To2003Template)
                return;

            for (int i = 0; i < this._sortedConditions.Count; i++)
            {
                var condition = this._sortedConditions[i];
                condition.OnConvertToExcel97To2003Format();

                if (condition.Regions.Count == 0)
                {
                    this._sortedConditions.RemoveAt(i);
                    // The index is stepped back after a removal so the condition that moved into
                    // this slot is still checked.
                    i--;
                }
            }
        }

        internal bool OnGeneralFormatCellInitialValue(List<ConditionBase> list, int rowIndex, short columnIndex, bool isNumeric)
        {
            // Per the specification, conditions in tables do not auto-expand.
            if (_worksheet.Tables.IsCellInTable(rowIndex, columnIndex))
                return false;

            this.GetFormatsForCell(list, rowIndex, columnIndex);

            // Only a cell that got no format, and is not A1, is allowed to pick up a
            // format from a nearby cell by auto-expansion.
            if (list.Count > 0 || (rowIndex == 0 && columnIndex == 0))
                return false;

            // The search looks back at most 3 rows and 3 columns. For example, for cell (5, 2) it
            // checks rows 2 to 5 and columns 0 to 2.
            int minRow = Math.Max(0, rowIndex - 3);
            int minCol = Math.Max(0, columnIndex - 3);

            bool isInFirstRow = rowIndex == minRow;
            // In the first row of the search window the search starts one cell to the left;
            // otherwise it starts one cell up.
            int row = isInFirstRow ? rowIndex : rowIndex - 1;
            short col = isInFirstRow ? (short)(columnIndex - 1) : columnIndex;

            while (col >= minCol && row >= minRow)
            {
                this.GetFormatsForCell(list, row, col);

                if (list.Count > 0)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        ConditionBase condition = list[i];
                        // A neighbour's condition is kept only if it tests this kind of value, its
                        // cell is not in a table, and it agrees to expand over the new cell. All
                        // other entries are taken out of the list.
                        if ((isNumeric ? condition.TestsNumbers : condition.TestsStrings) &&
                            !_worksheet.Tables.IsCellInTable(row, col) && condition.ExpandRegion(rowIndex, columnIndex, !isInFirstRow))
                        {
                            continue;
                        }

                        list.RemoveAt(i);
                        i--;
                    }

                    if (list.Count > 0)
                        return true;
                }

                // The search moves up one row at a time until it reaches minRow, then moves left
                // one column at a time along that row.
                isInFirstRow = row <= minRow;
                
                if (isInFirstRow)
                    col--;
                else
                    row--;
            }

            return false;
        }

        internal void OnMergedCellAdd(WorksheetMergedCellsRegion mergedRegion)
        {
            if (_worksheet.IsLoading)
                return;

            WorksheetRegionAddress mergedCellRegionAddress = mergedRegion.Address;
            WorksheetCellAddress firstCellInRegion = new WorksheetCellAddress(mergedCellRegionAddress.FirstRowIndex, mergedCellRegionAddress.FirstColumnIndex);
            WorksheetRegionAddress cellAddress = new WorksheetRegionAddress(firstCellInRegion, firstCellInRegion);

            WorksheetReferenceCollection mergedRegion_WorksheetReferenceCollection = new WorksheetReferenceCollection(mergedRegion);
            // The first cell of the merged region is kept out of the references passed on, so
            // conditions keep the anchor cell and lose only the cells it covers.
            mergedRegion_WorksheetReferenceCollection.Remove(cellAddress);

            for (int i = 0; i < _sortedConditions.Count; i++)
            {
                ConditionBase condition = _sortedConditions[i];

                condition.ProcessMergedCellAdd(firstCellInRegion, mergedRegion_WorksheetReferenceCollection);

                // A condition left with no regions after the merge is removed through RemoveAt, so
                // the removal is undoable.
                if (condition.Regions.Count == 0)
                {
                    this.RemoveAt(i);
                    i--;
                }
            }
        }

        internal void OnShiftRegion(CellShiftOperation shiftOperation, ICellShiftOperationOverride operationOverride)
        {
            // An undo of a cell shift is left alone here. The ShiftChangeContext recorded for that
            // shift restores the conditions itself.
            if (operationOverride != null && operationOverride.IsUndoOperation)
                return;

            // The work lists are thread-static, so each thread creates its own on first use and
            // reuses it after that.
            if (_ModifiedConditionsWork == null)
                _ModifiedConditionsWork = new List<Tuple<ConditionBase, WorksheetRegionAddress[]>>();
            else
                _ModifiedConditionsWork.Clear();

            if (_ModifiedFormulasWork == null)
                _ModifiedFormulasWork = new List<Tuple<ISupportFormulaShifts, object, string>>();
            else
                _ModifiedFormulasWork.Clear();

            if (_DeletedConditionsWork == null)
                _DeletedConditionsWork = new List<Tuple<ConditionBase, int, WorksheetRegionAddress[]>>();
            else
                _DeletedConditionsWork.Clear();

            if (_OriginalAddressesWork == null)
                _OriginalAddressesWork = new List<WorksheetRegionAddress>();
            else
                _OriginalAddressesWork.Clear();

            Worksheet worksheet = shiftOperation.Worksheet;

            for (int i = 0; i < this._sortedConditions.Count; i++)
            {
                ConditionBase condition = this._sortedConditions[i];
                _OriginalAddressesWork.Clear();
                
                ReadOnlyCollection<WorksheetRegion> regions = condition.Regions;

                for (int j = 0; j < regions.Count; j++)
                {
                    WorksheetRegion region = regions[j];
                    WorksheetRegionAddress adr = region.Address;

                    _OriginalAddressesWork.Add(adr);
                }

                // ShiftRegions receives the addresses the condition had before the shift, and it
                // returns whether the regions changed. Only changed conditions are recorded for
                // undo or notified.
                var notify = condition.ShiftRegions(this._isInCellInsertDelete, shiftOperation, operationOverride, _OriginalAddressesWork);

                // A condition that lost all its regions has no formulas left to shift.
                if (condition.Regions.Count > 0)
                {
                    ((ISupportFormulaShifts)condition).ShiftFormulas((s, x, f) => _ModifiedFormulasWork.Add(Tuple.Create(s, x, f)), shiftOperation, operationOverride);
                }

                if (notify)
                {
                    if (condition.Regions.Count == 0)
                    {
                        condition.Remove();
                        // The index saved is i plus the number of conditions already deleted,
                        // which is the position the condition had before this loop removed
                        // anything. For example, with conditions at 0, 1 and 2, if 0 and 1 are
                        // both deleted, the second is seen at i = 0 after the first removal, and 0
                        // + 1 = 1 is saved.
                        _DeletedConditionsWork.Add(Tuple.Create<ConditionBase, int, WorksheetRegionAddress[]>(condition, i + _DeletedConditionsWork.Count, _OriginalAddressesWork.ToArray()));
                        _sortedConditions.RemoveAt(i);
                        // The list shrank, so i is decremented so the next condition, which slid
                        // into this slot, is not skipped.
                        i--;
                    }
                    else
                    {
                        _ModifiedConditionsWork.Add(
                            Tuple.Create<ConditionBase, WorksheetRegionAddress[]>(condition, _OriginalAddressesWork.ToArray())
                            );
                    }
                }
            }

            _OriginalAddressesWork.Clear();
            
            // Nothing is recorded when the shift changed no condition and no formula.
            if (_ModifiedConditionsWork.Count > 0 || _DeletedConditionsWork.Count > 0 || _ModifiedFormulasWork.Count > 0)
            {
                bool fPrevent = this._worksheet.Workbook.PreventUndoUnitCreation;
                this._worksheet.Workbook.PreventUndoUnitCreation = false;
                ChangeInfo<ConditionalFormatCollection.ShiftChangeContext, object> info = (ChangeInfo<ConditionalFormatCollection.ShiftChangeContext, object>)_ChangeInfos[ShiftID];
                ConditionalFormatCollection.ShiftChangeContext context = new ShiftChangeContext(this, _ModifiedConditionsWork, _DeletedConditionsWork, _ModifiedFormulasWork, null);
                info.OnChange(context, null, null);

                this._worksheet.Workbook.PreventUndoUnitCreation = fPrevent;
            }

            // Conditions that were only modified are notified here. Deleted ones were already
            // taken out through condition.Remove.
            foreach (var item in _ModifiedConditionsWork)
            {
                item.Item1.NotifyWorkbookOnConditonalFormatChanged();
            }

            _ModifiedFormulasWork.Clear();
            _ModifiedConditionsWork.Clear();
            _DeletedConditionsWork.Clear();
        }

        /// <summary>
        /// Removes a <see cref="ConditionBase"/> from the collection.
        /// </summary>
        /// <param name="condition">The <see cref="ConditionBase"/> to remove.</param>
        /// <returns>True if the condition is found and removed, false otherwise.</returns>
        public bool Remove(ConditionBase condition)
        {
            int index = this._sortedConditions.IndexOf(condition);

            if (index < 0)
                return false;

            this.RemoveAt(index);

            return true;
        }

        /// <summary>
        /// Removes a <see cref="ConditionBase"/> from the collection at a particular index.
        /// </summary>
        /// <param name="index">The index of the <see cref="ConditionBase"/> to remove.</param>
        public void RemoveAt(int index)
        {
            ConditionBase condition = this._sortedConditions[index];

            ChangeInfo info = _ChangeInfos[RemoveID];

            // Set up the 'before state'.
            ConditionalFormatCollection.CollectionChangeContext context = new ConditionalFormatCollection.CollectionChangeContext(this, condition, index);

            object data = info.OnBeforeChange(this._worksheet.Workbook, this._worksheet, info.Name);

            condition.Remove();

            this._sortedConditions.RemoveAt(index);

            // Notify that the change has occurred.
            info.OnChangeProcessed(context, condition, null);

            // Complete the 'after state'.
            if (data != null)
                info.OnAfterChange(this._worksheet.Workbook, data);

            condition.NotifyWorkbookOnConditonalFormatChanged();
        }

        internal void SetPriority(int priority, ConditionBase condition)
        {
            int oldIndex = this._sortedConditions.IndexOf(condition);
            if (oldIndex < 0)
                return;

            // Priority is 1-based and clamped to the list. For example, with 4 conditions,
            // priority 0 goes to index 0 and priority 9 goes to index 3.
            int newIndex = priority - 1;
            newIndex = Math.Max(0, Math.Min(newIndex, this._sortedConditions.Count - 1));

            ChangeInfo info = _ChangeInfos[PriorityID];

            // Set up the 'before state'.
            ConditionalFormatCollection.PriorityChangeContext context = new ConditionalFormatCollection.PriorityChangeContext(this, condition, oldIndex, newIndex);

            object data = info.OnBeforeChange(this._worksheet.Workbook, this._worksheet, info.Name);

            // The condition is removed before it is inserted, so newIndex refers to the list
            // without it.
            this._sortedConditions.RemoveAt(oldIndex);
            this._sortedConditions.Insert(newIndex, condition);

            // Notify that the change has occurred.
            info.OnChangeProcessed(context, condition, null);

            // Complete the 'after state'.
            if (data != null)
                info.OnAfterChange(this._worksheet.Workbook, data);

            condition.NotifyWorkbookOnConditonalFormatChanged();
        }

        internal void SnapshotRegionBegin(bool calledFromCellInsertDelete = false)
        {
            // This flag is read by OnShiftRegion and passed on to ShiftRegions. It stays set until
            // SnapshotRegionEnd clears it.
            this._isInCellInsertDelete = calledFromCellInsertDelete;
        }
        internal void SnapshotRegionEnd()
        {
            this._isInCellInsertDelete = false;
        }

        private static void UndoAdd(CollectionChangeContext context, ConditionBase oldCondition)
        {
            int index = context._collection.IndexOf(context._condition);

            if (index >= 0)
                context._collection.RemoveAt(index);
        }

        private static void UndoRemove(CollectionChangeContext context, ConditionBase oldCondition)
        {
            ConditionBase condition = context._condition;
            // Re-inserts at the saved index and hands back the saved region addresses, since
            // Remove took the regions away.
            context._collection.AddCore(context._index, condition, true, context._regionAddresses);
        }

        private static void UndoPriority(PriorityChangeContext context, ConditionBase oldCondition)
        {
            ConditionBase condition = context._condition;
            // The stored old index is 0-based, so 1 is added to turn it back into the priority
            // that SetPriority expects.
            context._collection.SetPriority(context._oldIndex + 1, context._condition);
        }

        private WorksheetRegion[] VerifyRegionAddress(string regionAddress)
        {
            return this._worksheet.GetRegions(regionAddress, this._worksheet.CellReferenceMode);
        }

        private WorksheetRegion[] VerifyRegionAddress(string regionAddress, CellReferenceMode? cellReferenceMode)
        {
            return this._worksheet.GetRegions(regionAddress, cellReferenceMode.HasValue ? cellReferenceMode.Value : this._worksheet.CellReferenceMode);
        }

        internal void InitializeFrom(IList<ConditionBase> source)
        {
            // Clear goes through RemoveAt, so the existing conditions are removed as undoable
            // changes before the source is copied.
            this.Clear();
            if (source == null || source.Count < 1)
                return;

            for (int i = 0, count = source.Count; i < count; i++)
            {
                ConditionBase condition = source[i];
                this.Add(condition, false);
            }
        }
    }
}
