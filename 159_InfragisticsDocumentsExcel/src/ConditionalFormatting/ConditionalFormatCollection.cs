/*
 * Keeps a worksheet's conditional formats in one priority-ordered list, where index 0 is priority
 * 1 and a 1-based priority maps to index priority minus 1. Public Add methods parse a region
 * address, build a condition and pass it to AddCore. AddCore, RemoveAt, SetPriority and
 * OnShiftRegion raise their changes through entries of the static _ChangeInfos table, each paired
 * with a context struct that snapshots what its undo needs. Cell edits, merges, format downgrades
 * and row or column shifts reach the collection through internal hooks that adjust, notify or drop
 * conditions. Shift bookkeeping uses thread-static scratch lists that are cleared before and after
 * each use.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Infragistics.Documents.Excel.ConditionalFormatting
{
    /// <summary>
    /// A collection of ConditionalFormat instances belonging to a <see cref="Worksheet"/>.
    /// </summary>
    public class ConditionalFormatCollection : System.Collections.Generic.IEnumerable<ConditionBase>
    {
        #region Private Members

        /// <summary>
        /// Slot indexes into _ChangeInfos. NextID is one past the last slot and sizes the array, so
        /// a new kind of change needs a new ID below it and NextID moved up.
        /// </summary>
        private const int AddID = 0;
        private const int RemoveID = 1;
        private const int PriorityID = 2;
        private const int ShiftID = 3;
        private const int NextID = 4;
        /// <summary>
        /// Built once by the static constructor and shared by every collection. Entries are fetched
        /// by the ID constants. The ShiftID entry is cast to ChangeInfo&lt;ShiftChangeContext,
        /// object&gt; where it is raised, which matches the type CreateShiftChangeInfo makes.
        /// </summary>
        private static readonly ChangeInfo[] _ChangeInfos;
        /// <summary>
        /// Set by SnapshotRegionBegin and cleared by SnapshotRegionEnd. OnShiftRegion passes it to
        /// each condition's ShiftRegions, so a shift made between those calls is flagged as part of
        /// a cell insert or delete.
        /// </summary>
        private bool _isInCellInsertDelete;
        /// <summary>
        /// List order is priority order: index 0 is priority 1. Public Add methods insert at 0, and
        /// the internal Add appends at the end.
        /// </summary>
        private readonly List<ConditionBase> _sortedConditions;
        private Worksheet _worksheet;

        /// <summary>
        /// Thread-static scratch lists shared on one thread by OnShiftRegion and
        /// ShiftChangeContext.Undo. They have no initializer, so each thread starts with null and
        /// OnShiftRegion creates them on first use. Both users clear them before and after.
        /// ShiftChangeContext copies them with ToArray, so its snapshot outlives the next clear.
        /// </summary>
        [ThreadStatic]
        internal static List<System.Tuple<ConditionBase, WorksheetRegionAddress[]>> _ModifiedConditionsWork;
        [ThreadStatic]
        internal static List<System.Tuple<ISupportFormulaShifts, object, string>> _ModifiedFormulasWork;
        [ThreadStatic]
        internal static List<System.Tuple<ConditionBase, int, WorksheetRegionAddress[]>> _DeletedConditionsWork;
        [ThreadStatic]
        internal static List<WorksheetRegionAddress> _OriginalAddressesWork;

        #endregion // Private Members

        #region Collection Change Infos

        /// <summary>
        /// Context for Add and Remove changes. It holds the collection, the condition, its index at
        /// change time and a copy of its region addresses. UndoRemove hands the copy back to
        /// AddCore to rebuild the regions.
        /// </summary>
        private struct CollectionChangeContext : IChangeInfoContext, IWorkbookProvider, ISheetProvider
        {
            internal readonly ConditionalFormatCollection _collection;
            internal readonly ConditionBase _condition;
            internal readonly int _index;
            internal readonly WorksheetRegionAddress[] _regionAddresses;

            internal CollectionChangeContext( ConditionalFormatCollection collection, ConditionBase condition, int index )
            {
                _collection = collection;
                _condition = condition;
                _index = index;

                // Addresses are copied when the context is built, so they reflect the condition's
                // regions before the change it describes is applied.
                int count = condition.Regions.Count;
                _regionAddresses = new WorksheetRegionAddress[count];
                for( int i = 0; i < count; ++i )
                    _regionAddresses[i] = condition.Regions[i].Address;
            }

            #region IWorkbookProvider Members

            public Workbook Workbook
            {
                get { return _collection.Workbook; }
            }

            #endregion // IWorkbookProvider Members

            #region ISheetProvider Members

            public Sheet Sheet
            {
                get { return _collection._worksheet; }
            }

            #endregion // ISheetProvider Members

            #region IChangeInfoContext Members

            public object Source
            {
                get { return _collection._worksheet; }
            }

            #endregion // IChangeInfoContext Members
        }

        /// <summary>
        /// Context for a priority move. Both indexes are zero-based, and UndoPriority turns
        /// _oldIndex back into a 1-based priority.
        /// </summary>
        private struct PriorityChangeContext : IChangeInfoContext, IWorkbookProvider, ISheetProvider
        {
            internal readonly ConditionalFormatCollection _collection;
            internal readonly ConditionBase _condition;
            internal readonly int _oldIndex;
            internal readonly int _newIndex;

            internal PriorityChangeContext( ConditionalFormatCollection collection, ConditionBase condition, int oldIndex, int newIndex )
            {
                _collection = collection;
                _condition = condition;
                _oldIndex = oldIndex;
                _newIndex = newIndex;
            }

            #region IWorkbookProvider Members

            public Workbook Workbook
            {
                get { return _collection.Workbook; }
            }

            #endregion // IWorkbookProvider Members

            #region ISheetProvider Members

            public Sheet Sheet
            {
                get { return _collection._worksheet; }
            }

            #endregion // ISheetProvider Members

            #region IChangeInfoContext Members

            public object Source
            {
                get { return _collection._worksheet; }
            }

            #endregion // IChangeInfoContext Members
        }

        /// <summary>
        /// Context for a shift. It holds modified conditions with their addresses before the
        /// change, formula edits as (source, key, formula) triples, removed conditions with their
        /// index and addresses, and conditions to take out again on undo. Undo skips any part whose
        /// array is null.
        /// </summary>
        private struct ShiftChangeContext : IChangeInfoContext, IWorkbookProvider, ISheetProvider
        {
            internal readonly ConditionalFormatCollection _collection;
            internal readonly System.Tuple<ConditionBase, WorksheetRegionAddress[]>[] _modified;
            internal readonly System.Tuple<ISupportFormulaShifts, object, string>[] _modifiedFormulas;
            internal readonly System.Tuple<ConditionBase, int, WorksheetRegionAddress[]>[] _deleted;
            internal readonly ConditionBase[] _added;

            internal ShiftChangeContext(ConditionalFormatCollection collection, 
                List<System.Tuple<ConditionBase, WorksheetRegionAddress[]>> modifiedConditions,
                List<System.Tuple<ConditionBase, int, WorksheetRegionAddress[]>> deletedConditions,
                List<System.Tuple<ISupportFormulaShifts, object, string>> modifiedFormulas,
                List<ConditionBase> addedConditions)
            {
                _collection = collection;
                // ToArray takes a snapshot because the lists passed in are normally the
                // thread-static work lists, which are cleared once the shift or undo finishes.
                _modified = modifiedConditions != null ? modifiedConditions.ToArray() : null;
                _modifiedFormulas = modifiedFormulas != null ? modifiedFormulas.ToArray() : null;
                _deleted = deletedConditions != null ? deletedConditions.ToArray() : null;
                _added = addedConditions != null ? addedConditions.ToArray() : null;
            }

            #region Methods

            /// <summary>
            /// Reverts a shift and raises a new Shift change whose context is the inverse of this
            /// one, so undoing that change replays the original. The roles swap. Conditions this
            /// context deleted are restored and listed as added. Conditions listed here as added
            /// are removed and listed as deleted. Each modified condition gets its old addresses
            /// back while its current ones are saved. Each formula is restored and its shifted text
            /// kept.
            /// </summary>
            public void Undo()
            {
                Worksheet sh = (Worksheet)this.Sheet;
                if (sh == null)
                    return;

                // The work lists are reused as the inverse context's input. Clearing them does not
                // touch this context, which holds its own arrays.
                ConditionalFormatCollection._ModifiedConditionsWork.Clear();
                ConditionalFormatCollection._DeletedConditionsWork.Clear();
                ConditionalFormatCollection._ModifiedFormulasWork.Clear();

                // PreventUndoUnitCreation is lifted while the inverse change is raised, and the
                // caller's value is put back afterwards.
                bool wasUUCPrevented = Workbook.PreventUndoUnitCreation;
                Workbook.PreventUndoUnitCreation = false;

                // Each inverse list is created only when the matching part of this context exists,
                // so a part that is null here stays null in the inverse context.
                List<ConditionBase> restoredConditions = _deleted != null
                                                       ? new List<ConditionBase>( _deleted.Length )
                                                       : null;
                List<System.Tuple<ConditionBase, int, WorksheetRegionAddress[]>> deletedConditions = _added != null
                                                                               ? ConditionalFormatCollection._DeletedConditionsWork
                                                                               : null;
                List<System.Tuple<ConditionBase, WorksheetRegionAddress[]>> modifiedConditions = _modified != null
                                                                                               ? ConditionalFormatCollection._ModifiedConditionsWork
                                                                                               : null;
                List<System.Tuple<ISupportFormulaShifts, object, string>> modifiedFormulas = _modifiedFormulas != null
                                                                               ? ConditionalFormatCollection._ModifiedFormulasWork
                                                                               : null;
                
                if( _added != null )
                {
                    // Walks backwards so that removing a later condition does not shift the index
                    // of one still to be removed. Example: with A, B, C, D and added = [B, D], D
                    // is removed at index 3 first, then B at index 1.
                    for( int i = _added.Length - 1; i >= 0; --i )
                    {
                        ConditionBase condition = _added[i];
                        int index = _collection.IndexOf( condition );
                        if( index >= 0 )
                        {
                            WorksheetRegionAddress[] orgAddresses = new WorksheetRegionAddress[condition.Regions.Count];
                            for( int j = 0; j < orgAddresses.Length; ++j )
                                orgAddresses[j] = condition.Regions[j].Address;

                            // Inserting at 0 while walking backwards leaves the deleted list in
                            // the same order as _added. For the example above this gives [(B, 1),
                            // (D, 3)], the ascending order the forward reinsert loop of a later
                            // Undo walks.
                            deletedConditions.Insert( 0, System.Tuple.Create( condition, index, orgAddresses ) );

                            // The condition is taken out of the list directly and then detached
                            // with Remove, without going through RemoveAt, so no separate Remove
                            // change is raised.
                            _collection._sortedConditions.RemoveAt( index );
                            condition.Remove();
                        }
                    }
                }

                // Reinserts front to back. Each recorded index is the condition's slot in the list
                // before the shift, so ascending inserts rebuild the old order. Example: B at 1
                // and D at 3 into A, C gives A, B, C, then A, B, C, D.
                if( _deleted != null )
                {
                    for( int i = 0; i < _deleted.Length; ++i )
                    {
                        var dc = _deleted[i];

                        ConditionBase condition = dc.Item1;
                        _collection._sortedConditions.Insert( dc.Item2, condition );
                        restoredConditions.Add( condition );

                        // UndoRemove receives the saved addresses and rebuilds the condition's
                        // regions after it is back in the list.
                        condition.UndoRemove( dc.Item3 );
                    }
                }

                // For each modified condition, the current addresses are captured before
                // ReplaceAddresses puts the saved ones back. The captured set goes to the inverse
                // context so a redo can reapply it.
                if( _modified != null )
                {
                    foreach( var mc in _modified )
                    {
                        var condition = mc.Item1;
                        var orgAddresses = new WorksheetRegionAddress[condition.Regions.Count];
                        for( int i = 0; i < orgAddresses.Length; ++i )
                            orgAddresses[i] = condition.Regions[i].Address;

                        condition.ReplaceAddresses( sh, mc.Item2 );

                        modifiedConditions.Add( System.Tuple.Create( condition, orgAddresses ) );
                    }
                }

                if( _modifiedFormulas != null )
                {
                    foreach( var mf in _modifiedFormulas )
                    {
                        // UndoFormulaShift receives the key and saved formula. A non-null result
                        // is kept for the inverse context, and a null result leaves that formula
                        // out of it.
                        string initFormula = mf.Item1.UndoFormulaShift( mf.Item2, mf.Item3 );
                        if( initFormula != null )
                            modifiedFormulas.Add( System.Tuple.Create( mf.Item1, mf.Item2, initFormula ) );
                    }
                }

                // restoredConditions is passed as the added list, which makes the next Undo take
                // those conditions out again.
                var changeInfo = (ChangeInfo<ShiftChangeContext, object>)_ChangeInfos[ConditionalFormatCollection.ShiftID];
                var context = new ConditionalFormatCollection.ShiftChangeContext( _collection, modifiedConditions, deletedConditions, modifiedFormulas, restoredConditions );
                changeInfo.OnChange( context, null, null );

                Workbook.PreventUndoUnitCreation = wasUUCPrevented;

                // Cleared again so no condition references stay in the thread-static lists after
                // the undo.
                ConditionalFormatCollection._ModifiedConditionsWork.Clear();
                ConditionalFormatCollection._DeletedConditionsWork.Clear();
                ConditionalFormatCollection._ModifiedFormulasWork.Clear();
            }

            #endregion // Methods

            #region Interface Implementations

            #region IWorkbookProvider Members

            public Workbook Workbook
            {
                get { return _collection.Workbook; }
            }

            #endregion // IWorkbookProvider Members

            #region ISheetProvider Members

            public Sheet Sheet
            {
                get { return _collection._worksheet; }
            }

            #endregion // ISheetProvider Members

            #region IChangeInfoContext Members

            public object Source
            {
                get { return _collection._worksheet; }
            }

            #endregion // IChangeInfoContext Members

            #endregion // Interface Implementations
        }

        #endregion // Collection Change Infos

        #region Constructor

        /// <summary>
        /// Builds the shared change-info table once, before any member of the type is used.
        /// </summary>
        static ConditionalFormatCollection()
        {
            _ChangeInfos = ConditionalFormatCollection.CreateChangeInfos();
        }

        /// <summary>
        /// The collection starts empty. Conditions arrive through the Add methods, Insert,
        /// InitializeFrom or an undo.
        /// </summary>
        internal ConditionalFormatCollection(Worksheet worksheet)
        {
            this._worksheet = worksheet;
            _sortedConditions = new List<ConditionBase>();
        }

        #endregion // Constructor

        #region ConditionalFormatCollection

        #region Public

        #region Properties

        /// <summary>
        /// Returns the number of conditions in the collection.
        /// </summary>
        public int Count { get { return _sortedConditions.Count; } }

        /// <summary>
        /// Returns the condition at the specified index.
        /// </summary>
        public ConditionBase this[int index] { get { return _sortedConditions[index]; } }

        #endregion // Properties

        #region Methods

        /// <summary>
        /// Creates a new instance of <see cref="OperatorConditionalFormat"/> and adds it to the collection.
        /// </summary>
        /// <param name="regionAddress">Shorthand reference address for the region(s) of worksheet to be formatted.</param>
        /// <param name="conditionOperator">Initial operator for the conditional format.</param>
        /// <returns></returns>
        public OperatorConditionalFormat AddOperatorCondition(string regionAddress, FormatConditionOperator conditionOperator = FormatConditionOperator.Equal)
        {
            // The region text is parsed with the worksheet's current CellReferenceMode. Inserting
            // at index 0 gives the new condition priority 1 and moves every existing condition
            // back one place. Example: with A at priority 1 and B at 2, adding C gives C, A, B.
            OperatorConditionalFormat condition = new OperatorConditionalFormat( VerifyRegionAddress( regionAddress ), conditionOperator );
            // Insert uses AddCore's default notify value, so the workbook is told about the new
            // condition once it is in the list.
            this.Insert( 0, condition );
            return condition;
        }

        /// <summary>
        /// Creates a new instance of <see cref="FormulaConditionalFormat"/> and adds it to the collection.
        /// </summary>
        /// <param name="regionAddress">Shorthand reference address for the region(s) of worksheet to be formatted.</param>
        /// <param name="formula">Initial formula string or regional reference address for the conditional format.</param>
        /// <param name="cellReferenceMode">Determines if <paramref name="formula"/> is to be interpreted as a formula string or a regional shorthanded address</param>
        /// <returns></returns>
        public FormulaConditionalFormat AddFormulaCondition(string regionAddress, string formula, CellReferenceMode? cellReferenceMode = null)
        {
            // cellReferenceMode is used both for parsing the region text and by the condition for
            // the formula. When it is null, the region text falls back to the worksheet's mode.
            FormulaConditionalFormat condition = new FormulaConditionalFormat( VerifyRegionAddress( regionAddress, cellReferenceMode ), formula, cellReferenceMode );
            this.Insert( 0, condition );
            return condition;
        }

        /// <summary>
        /// Creates a new instance of <see cref="RankConditionalFormat"/> and adds it to the collection.
        /// </summary>
        /// <param name="regionAddress">Shorthand reference address for the region(s) of worksheet to be formatted.</param>
        /// <param name="topBottom">Initial %-of-values for the conditional format.</param>
        /// <param name="rank">Initial number of values for the conditional format.</param>
        /// <returns></returns>
        public RankConditionalFormat AddRankCondition(string regionAddress, FormatConditionTopBottom topBottom = FormatConditionTopBottom.Top, int rank = 10 )
        {
            // With the defaults, the condition starts as top with rank 10.
            RankConditionalFormat condition = new RankConditionalFormat( VerifyRegionAddress( regionAddress ), topBottom, rank );
            this.Insert( 0, condition );
            return condition;
        }

        /// <summary>
        /// Creates a new instance of <see cref="AverageConditionalFormat"/> and adds it to the collection.
        /// </summary>
        /// <param name="regionAddress">Shorthand reference address for the region(s) of worksheet to be formatted.</param>
        /// <param name="aboveBelow">Initial above/below value for the conditional format.</param> 
        /// <returns></returns>
        public AverageConditionalFormat AddAverageCondition(string regionAddress, FormatConditionAboveBelow aboveBelow = FormatConditionAboveBelow.AboveAverage )
        {
            AverageConditionalFormat condition = new AverageConditionalFormat( VerifyRegionAddress( regionAddress ), aboveBelow );
            this.Insert( 0, condition );
            return condition;
        }

        /// <summary>
        /// Creates a new instance of <see cref="UniqueConditionalFormat"/> and adds it to the collection.
        /// </summary>
        /// <param name="regionAddress">Shorthand reference address for the region(s) of worksheet to be formatted.</param>
        /// <returns></returns>
        public UniqueConditionalFormat AddUniqueCondition(string regionAddress)
        {
            UniqueConditionalFormat condition = new UniqueConditionalFormat( VerifyRegionAddress( regionAddress ) );
            this.Insert( 0, condition );
            return condition;
        }

        /// <summary>
        /// Creates a new instance of <see cref="DuplicateConditionalFormat"/> and adds it to the collection.
        /// </summary>
        /// <param name="regionAddress">Shorthand reference address for the region(s) of worksheet to be formatted.</param>
        /// <returns></returns>
        public DuplicateConditionalFormat AddDuplicateCondition(string regionAddress)
        {
            DuplicateConditionalFormat condition = new DuplicateConditionalFormat( VerifyRegionAddress( regionAddress ) );
            this.Insert( 0, condition );
            return condition;
        }

        /// <summary>
        /// Creates a new instance of <see cref="DateTimeConditionalFormat"/> and adds it to the collection.
        /// </summary>
        /// <param name="regionAddress">Shorthand reference address for the region(s) of worksheet to be formatted.</param>
        /// <param name="dateOperator">Initial %-of-values for the conditional format.</param>
        /// <returns></returns>
        public DateTimeConditionalFormat AddDateTimeCondition(string regionAddress, FormatConditionTimePeriod dateOperator = FormatConditionTimePeriod.Today )
        {
            DateTimeConditionalFormat condition = new DateTimeConditionalFormat( VerifyRegionAddress( regionAddress ), dateOperator );
            this.Insert( 0, condition );
            return condition;
        }

        /// <summary>
        /// Creates a new instance of <see cref="TextOperatorConditionalFormat"/> and adds it to the collection.
        /// </summary>
        /// <param name="regionAddress">Shorthand reference address for the region(s) of worksheet to be formatted.</param>
        /// <param name="text">Initial text for the conditional format.</param>
        /// <param name="textOperator">Initial text operator for the conditional format.</param>
        /// <returns></returns>
        public TextOperatorConditionalFormat AddTextCondition(string regionAddress, string text = null, FormatConditionTextOperator textOperator = FormatConditionTextOperator.BeginsWith )
        {
            TextOperatorConditionalFormat condition = new TextOperatorConditionalFormat( VerifyRegionAddress( regionAddress ), text, textOperator );
            this.Insert( 0, condition );
            return condition;
        }

        /// <summary>
        /// Creates a new instance of <see cref="BlanksConditionalFormat"/> and adds it to the collection.
        /// </summary>
        /// <param name="regionAddress">Shorthand reference address for the region(s) of worksheet to be formatted.</param>
        /// <returns></returns>
        public BlanksConditionalFormat AddBlanksCondition(string regionAddress)
        {
            BlanksConditionalFormat condition = new BlanksConditionalFormat( VerifyRegionAddress( regionAddress ) );
            this.Insert( 0, condition );
            return condition;
        }

        /// <summary>
        /// Creates a new instance of <see cref="NoBlanksConditionalFormat"/> and adds it to the collection.
        /// </summary>
        /// <param name="regionAddress">Shorthand reference address for the region(s) of worksheet to be formatted.</param>
        /// <returns></returns>
        public NoBlanksConditionalFormat AddNoBlanksCondition(string regionAddress)
        {
            NoBlanksConditionalFormat condition = new NoBlanksConditionalFormat( VerifyRegionAddress( regionAddress ) );
            this.Insert( 0, condition );
            return condition;
        }

        /// <summary>
        /// Creates a new instance of <see cref="ErrorsConditionalFormat"/> and adds it to the collection.
        /// </summary>
        /// <param name="regionAddress">Shorthand reference address for the region(s) of worksheet to be formatted.</param>
        /// <returns></returns>
        public ErrorsConditionalFormat AddErrorsCondition(string regionAddress)
        {
            ErrorsConditionalFormat condition = new ErrorsConditionalFormat( VerifyRegionAddress( regionAddress ) );
            this.Insert( 0, condition );
            return condition;
        }

        /// <summary>
        /// Creates a new instance of <see cref="NoErrorsConditionalFormat"/> and adds it to the collection.
        /// </summary>
        /// <param name="regionAddress">Shorthand reference address for the region(s) of worksheet to be formatted.</param>
        /// <returns></returns>
        public NoErrorsConditionalFormat AddNoErrorsCondition(string regionAddress)
        {
            NoErrorsConditionalFormat condition = new NoErrorsConditionalFormat( VerifyRegionAddress( regionAddress ) );
            this.Insert( 0, condition );
            return condition;
        }

        /// <summary>
        /// Creates a new instance of <see cref="ColorScaleConditionalFormat"/> and adds it to the collection.
        /// </summary>
        /// <param name="regionAddress">Shorthand reference address for the region(s) of worksheet to be formatted.</param>
        /// <param name="colorScaleType">Initial color scale type for the conditional format.</param>
        /// <returns></returns>
        public ColorScaleConditionalFormat AddColorScaleCondition(string regionAddress, ColorScaleType colorScaleType )
        {
            // colorScaleType has no default, so every caller chooses the scale type.
            ColorScaleConditionalFormat condition = new ColorScaleConditionalFormat( VerifyRegionAddress( regionAddress ), colorScaleType );
            this.Insert( 0, condition );
            return condition;
        }

        /// <summary>
        /// Creates a new instance of <see cref="IconSetConditionalFormat"/> and adds it to the collection.
        /// </summary>
        /// <param name="regionAddress">Shorthand reference address for the region(s) of worksheet to be formatted.</param>
        /// <param name="iconSet">Initial icon set for the conditional format.</param>
        /// <returns></returns>
        public IconSetConditionalFormat AddIconSetCondition(string regionAddress, FormatConditionIconSet iconSet = FormatConditionIconSet.IconSet3TrafficLights1)
        {
            IconSetConditionalFormat condition = new IconSetConditionalFormat( VerifyRegionAddress( regionAddress ), iconSet );
            this.Insert( 0, condition );
            return condition;
        }

        /// <summary>
        /// Creates a new instance of <see cref="DataBarConditionalFormat"/> and adds it to the collection.
        /// </summary>
        /// <param name="regionAddress">Shorthand reference address for the region(s) of worksheet to be formatted.</param>
        /// <returns></returns>
        public DataBarConditionalFormat AddDataBarCondition(string regionAddress)
        {
            DataBarConditionalFormat condition = new DataBarConditionalFormat( VerifyRegionAddress( regionAddress ) );
            this.Insert( 0, condition );
            return condition;
        }

        /// <summary>
        /// Removes all of the conditional formatting for the <see cref="Worksheet"/>.
        /// </summary>
        public void Clear()
        {
            // A transaction is opened only when more than one condition will be removed, grouping
            // the removals. With none or one, the null result makes OnTransactionalChangeEnd
            // return at once, and a single removal stands as its own change.
            var beginReturnValue = _sortedConditions.Count > 1 ? this.OnTransactionalChangeBegin( ExcelChangeAction.ConditionalFormat ) : null;
            // Removes from the end so each index passed to RemoveAt stays valid while the list
            // shrinks.
            for( int i = _sortedConditions.Count - 1; i >= 0; --i )
                this.RemoveAt( i );
            this.OnTransactionalChangeEnd( beginReturnValue );
        }

        /// <summary>
        /// Determines whether the collection contains the specified condition.
        /// </summary>
        /// <param name="condition">The <see cref="ConditionBase"/> instance to find.</param>
        /// <returns></returns>
        public bool Contains(ConditionBase condition)
        {
            return _sortedConditions.Contains( condition );
        }

        /// <summary>
        /// Returns a generic enumerator for the collection.
        /// </summary>
        /// <returns></returns>
        public IEnumerator<ConditionBase> GetEnumerator()
        {
            return _sortedConditions.GetEnumerator();
        }

        /// <summary>
        /// Returns the zero-based index of the item in the collection, or -1 if the item is not in the collection.
        /// </summary>
        /// <param name="condition">The <see cref="ConditionBase"/> instance to find.</param>
        /// <returns></returns>
        public int IndexOf(ConditionBase condition)
        {
            return _sortedConditions.IndexOf( condition );
        }

        /// <summary>
        /// Removes the specified condition.
        /// </summary>
        /// <param name="condition">The <see cref="ConditionBase"/> instance to remove.</param>
        /// <returns></returns>
        public bool Remove(ConditionBase condition)
        {
            // Returns false without raising any change when the condition is not in the
            // collection. Otherwise RemoveAt does the work.
            int index = _sortedConditions.IndexOf( condition );
            if( index < 0 )
                return false;

            this.RemoveAt( index );
            return true;
        }

        /// <summary>
        /// Removes the condition at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the <see cref="ConditionBase"/> instance in the collection.</param>
        public void RemoveAt(int index)
        {
            // An out-of-range index throws from the list indexer before any change is raised.
            ConditionBase condition = _sortedConditions[index];

            var changeInfo = ConditionalFormatCollection._ChangeInfos[ConditionalFormatCollection.RemoveID];
            // The context is built before removal, so it holds the index and region addresses
            // UndoRemove needs to put the condition back in the same slot.
            var context = new ConditionalFormatCollection.CollectionChangeContext( this, condition, index );
            // OnBeforeChange may return null, in which case OnAfterChange is skipped.
            var beginReturnValue = changeInfo.OnBeforeChange( _worksheet.Workbook, _worksheet, changeInfo.Name );
            {
                // The condition is detached first, then taken out of the list. OnChangeProcessed
                // receives it as the old value, with null as the new one.
                condition.Remove();
                _sortedConditions.RemoveAt( index );
                changeInfo.OnChangeProcessed( context, condition, null );
            }
            if( beginReturnValue != null )
                changeInfo.OnAfterChange( _worksheet.Workbook, beginReturnValue );

            // Whether the condition should notify depends on its type, but the condition must already be outside of the collection, so
            // go through this indirect private indicator
            condition.NotifyWorkbookOnConditonalFormatChanged();
        }

        #endregion // Methods

        #region Interface Implementations

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _sortedConditions.GetEnumerator();
        }

        #endregion // IEnumerable Members

        #endregion // Interface Implementations

        #endregion // Public

        #region Internal

        #region Properties

        /// <summary>
        /// Null when the collection has no worksheet.
        /// </summary>
        internal Workbook Workbook
        {
            get { return _worksheet == null ? null : _worksheet.Workbook; }
        }

        internal Worksheet Worksheet { get { return _worksheet; } }

        #endregion // Properties

        #region Methods

        /// <summary>
        /// Appends at index Count, the lowest priority, and by default skips notification, unlike
        /// Insert. InitializeFrom relies on this to keep the source order.
        /// </summary>
        internal void Add( ConditionBase condition, bool notify = false )
        {
            // Although the PC UI only allows one to add to the end of the list, Excel will automatically insert new
            // conditions at the beginning of the collection.
            this.AddCore( _sortedConditions.Count, condition, notify );
        }

        /// <summary>
        /// Shared by Insert, Add and UndoRemove. When undoneAddresses is given, the condition is
        /// placed in the list before UndoRemove rebuilds its regions. The change is reported with
        /// null as old value and the condition as new.
        /// </summary>
        private void AddCore( int insertAtIndex, ConditionBase condition, bool notify = true, IEnumerable<WorksheetRegionAddress> undoneAddresses = null )
        {
            var changeInfo = ConditionalFormatCollection._ChangeInfos[ConditionalFormatCollection.AddID];
            var context = new ConditionalFormatCollection.CollectionChangeContext( this, condition, insertAtIndex );
            var beginReturnValue = changeInfo.OnBeforeChange( _worksheet.Workbook, _worksheet, changeInfo.Name );
            {
                // The index may equal Count to append; a larger one makes List.Insert throw before
                // the change is processed.
                _sortedConditions.Insert( insertAtIndex, condition );

                if( undoneAddresses != null )
                    condition.UndoRemove( undoneAddresses );
                
                changeInfo.OnChangeProcessed( context, null, condition );
            }
            if( beginReturnValue != null )
                changeInfo.OnAfterChange( _worksheet.Workbook, beginReturnValue );

            // Notification comes last, after the change has been processed and any after-change
            // step has run.
            if( notify )
                condition.NotifyWorkbookOnConditonalFormatChanged();
        }

        /// <summary>
        /// Appends, without clearing, every condition whose regions include the cell, in priority
        /// order. Callers must pass an empty list if they want only this cell's matches. Null
        /// entries are skipped.
        /// </summary>
        internal void GetFormatsForCell( List<ConditionBase> list, int rowIndex, short columnIndex )
        {
            var conditions = _sortedConditions;

            int count = conditions.Count;
            for( int i = 0; i < count; ++i )
            {
                ConditionBase format = conditions[i];
                if( format != null && format.IsCellInRegion( rowIndex, columnIndex ) )
                    list.Add( format );
            }
        }

        /// <summary>
        /// Returns true at the first ConditionalFormatBase that has a non-empty format string and a
        /// region holding the cell. Conditions of other types are ignored.
        /// </summary>
        internal bool HasFormatsWithFormatStrings( int rowIndex, short columnIndex )
        {
            int count = this.Count;
            for( int i = 0; i < count; ++i )
            {
                ConditionalFormatBase format = this[i] as ConditionalFormatBase;
                if( format == null || string.IsNullOrEmpty( format.CellFormat.FormatString ) )
                    continue;

                for( int j = 0; j < format.Regions.Count; ++j )
                {
                    if( format.Regions[j].Contains( rowIndex, columnIndex ) )
                        return true;
                }
            }

            return false;
        }

        internal void Insert(int index, ConditionBase condition)
        {
            AddCore( index, condition );
        }

        /// <summary>
        /// Hands the callback to each condition in priority order.
        /// </summary>
        internal void IterateFormulas(Action<Worksheet, Formula> callback)
        {
            int count = this.Count;
            for( int i = 0; i < count; ++i )
                _sortedConditions[i].IterateFormulas( callback );
        }

        /// <summary>
        /// Does nothing while the workbook loads. Otherwise each condition is handled by its
        /// NotificationType. WhenAnyCellChanges notifies on every edit, WhenCellInRegionChanges
        /// acts only when the edited cell lies in one of its regions, and any other type does
        /// nothing.
        /// </summary>
        internal void OnCellChange( WorksheetRow row, int columnIndex )
        {
            Workbook wb = this.Workbook;
            if( wb.IsLoading )
                return;

            int count = _sortedConditions.Count;
            int rowIndex = row.Index;
            // Regions test against a short column index, so the column is narrowed once for the
            // whole loop.
            short columnIndex16 = (short)columnIndex;
            for( int i = 0; i < count; ++i )
            {
                ConditionBase condition = _sortedConditions[i];
                switch( condition.NotificationType )
                {
                    case FormatConditionNotificationType.NoneRquired:
                        break;
                    case FormatConditionNotificationType.WhenAnyCellChanges:
                        {
                            condition.NotifyWorkbookOnConditonalFormatChanged();
                            break;
                        }
                    case FormatConditionNotificationType.WhenCellInRegionChanges:
                        {
                            // OnCellInRegionChanged runs at most once per condition even when
                            // several of its regions hold the cell, while the workbook gets one
                            // call per matching region. Example: two overlapping regions that both
                            // hold the cell give one OnCellInRegionChanged call and two
                            // OnConditonalFormatChanged calls.
                            bool notifyInvalidateVisual = true;
                            for( int j = 0; j < condition.Regions.Count; ++j )
                            {
                                var region = condition.Regions[j];
                                if( region.Contains( rowIndex, columnIndex16 ) )
                                {
                                    if( notifyInvalidateVisual )
                                    {
                                        notifyInvalidateVisual = false;
                                        condition.OnCellInRegionChanged();
                                    }
                                    
                                    wb.OnConditonalFormatChanged( region );
                                }
                            }
                            break;
                        }
                    
                }
            }
        }

        /// <summary>
        /// Acts only on a move from a newer format to Excel 97-2003 or its template. If the old
        /// format was already one of those, or the new one is not, nothing happens.
        /// </summary>
        internal void OnCurrentFormatChanged(WorkbookFormat oldFormat)
        {
            if( oldFormat == WorkbookFormat.Excel97To2003 || oldFormat == WorkbookFormat.Excel97To2003Template )
                return;

            WorkbookFormat newFormat = this._worksheet.CurrentFormat;
            if( newFormat != WorkbookFormat.Excel97To2003 && newFormat != WorkbookFormat.Excel97To2003Template )
                return;

            for( int i = 0; i < _sortedConditions.Count; i++ )
            {
                ConditionBase condition = _sortedConditions[i];
                // Each condition adapts itself to the older format. One left with no regions is
                // removed straight from the list, without Remove, change info or notification.
                condition.OnConvertToExcel97To2003Format();

                if( condition.Regions.Count == 0 )
                {
                    _sortedConditions.RemoveAt( i );
                    // Steps back so the condition that moved into slot i is still visited.
                    i--;
                }
            }
        }

        /// <summary>
        /// Called when a cell gets its first value. If the cell is outside any table and no
        /// condition covers it yet, this searches up to three cells back for a condition that tests
        /// this kind of value and can grow its region to take the cell in. Returns true with the
        /// grown conditions left in list. Otherwise returns false.
        /// </summary>
        internal bool OnGeneralFormatCellInitialValue(List<ConditionBase> list, int rowIndex, short columnIndex, bool isNumeric)
        {
            // scan for existing formats of the correct type - if none, do nothing

            if( _worksheet.Tables.IsCellInTable( rowIndex, columnIndex ) )
                return false;

            // Matches for the cell itself go into list. Any match ends the search, and so does the
            // cell at (0, 0), which has no cell above or to its left.
            this.GetFormatsForCell(list, rowIndex, columnIndex);

            // if the cell is already in a range, then don't bother extending anything
            if( list.Count > 0 || (rowIndex == 0 && columnIndex == 0) )
                return false; // nothing to extend

            // The search window is clamped at row and column 0. Example: cell (5, 5) gives minRow
            // 2 and minColumn 2, and cell (1, 7) gives minRow 0 and minColumn 4.
            int minRow = System.Math.Max( 0, rowIndex - 3 );
            int minColumn = System.Math.Max( 0, columnIndex - 3 );

            // If the cell is already on the window's top row, the scan starts one column to the
            // left on the same row. Otherwise it starts one row up in the same column.
            bool inRow = rowIndex == minRow;
            int workRow = inRow ? rowIndex : rowIndex - 1;
            short workColumn = inRow ? (short)( columnIndex - 1 ) : columnIndex;
            // The walk goes up the column to minRow, then left along that row to minColumn.
            // Example for (5, 5): (4,5), (3,5), (2,5), (2,4), (2,3), (2,2), then column 1 ends the
            // loop.
            while( workColumn >= minColumn && workRow >= minRow )
            {
                // GetFormatsForCell appends, but list is empty on every pass. It was empty after
                // the first lookup, and each pass either returns or filters list back to empty.
                this.GetFormatsForCell( list, workRow, workColumn );
                if( list.Count > 0 )
                {
                    // remove any of the formats that can't be extended
                    for( int i = 0; i < list.Count; i++ )
                    {
                        ConditionBase condition = list[i];

                        // A condition is kept only if it tests the kind of value the new cell
                        // holds, the neighbour is outside any table, and ExpandRegion accepts the
                        // cell. The last argument is true while the neighbour lies in the cell's
                        // own column.
                        bool extend = isNumeric
                            ? condition.TestsNumbers
                            : condition.TestsStrings;

                        if( extend )
                            extend = !_worksheet.Tables.IsCellInTable(workRow, workColumn);

                        if( extend )
                            extend = condition.ExpandRegion( rowIndex, columnIndex, !inRow );

                        // Rejected conditions are removed in place, with the index stepped back so
                        // the next one is not skipped.
                        if( !extend )
                        {
                            list.RemoveAt( i );
                            i--;
                        }
                    }

                    if( list.Count > 0 )
                        return true; // found one!
                }

                // move on to the next cell to check
                inRow = workRow <= minRow;

                // After a check, the walk switches from moving up to moving left once workRow has
                // reached minRow.
                if (inRow)
                    workColumn--;
                else
                    workRow--;
            }

            // No neighbour in the window had a condition that could take the cell.
            return false; // nothing to extend
        }

        /// <summary>
        /// Does nothing while the worksheet loads. For a new merged region, each condition reworks
        /// its regions using the top-left cell and the rest of the merged area. A condition left
        /// with no regions is removed through RemoveAt, so that removal is recorded and notified.
        /// </summary>
        internal void OnMergedCellAdd(WorksheetMergedCellsRegion mergedRegion)
        {
            if( _worksheet.IsLoading )
                return;

            var reAddr = mergedRegion.Address;
            var ca = new WorksheetCellAddress( reAddr.FirstRowIndex, reAddr.FirstColumnIndex );
            var raTopLeft = new WorksheetRegionAddress( ca, ca );
            var rac = new WorksheetReferenceCollection( mergedRegion );
            // rac starts as the whole merged area and then has its top-left cell taken out.
            rac.Remove( raTopLeft );

            for( int i = 0; i < _sortedConditions.Count; i++ )
            {
                var condition = _sortedConditions[i];
                condition.ProcessMergedCellAdd( ca, rac );

                // The index is stepped back after RemoveAt so the condition that moved into slot i
                // is processed next.
                if( condition.Regions.Count == 0 )
                {
                    this.RemoveAt( i );
                    i--;
                }
            }
        }

        /// <summary>
        /// Shifts every condition's regions and formulas for a cell shift, records what changed,
        /// and raises one Shift change whose context lets the whole shift be undone. Nothing
        /// happens when the shift is itself an undo; restoring conditions on undo is done by
        /// ShiftChangeContext.Undo from its snapshots.
        /// </summary>
        internal void OnShiftRegion(CellShiftOperation shiftOperation, ICellShiftOperationOverride operationOverride)
        {
            bool calledFromUndo = operationOverride != null && operationOverride.IsUndoOperation;
            if( calledFromUndo )
                return;

            // The thread-static lists are created on this thread's first use and otherwise
            // cleared, so leftovers from an earlier call cannot leak into this one.
            if( _ModifiedConditionsWork == null )
                _ModifiedConditionsWork = new List<System.Tuple<ConditionBase, WorksheetRegionAddress[]>>();
            else
                _ModifiedConditionsWork.Clear();

            if( _ModifiedFormulasWork == null )
                _ModifiedFormulasWork = new List<System.Tuple<ISupportFormulaShifts, object, string>>();
            else
                _ModifiedFormulasWork.Clear();

            if( _DeletedConditionsWork == null )
                _DeletedConditionsWork = new List<System.Tuple<ConditionBase, int, WorksheetRegionAddress[]>>();
            else
                _DeletedConditionsWork.Clear();

            if( _OriginalAddressesWork == null )
                _OriginalAddressesWork = new List<WorksheetRegionAddress>();
            else
                _OriginalAddressesWork.Clear();

            Worksheet sh = shiftOperation.Worksheet;

            for( int i = 0; i < _sortedConditions.Count; ++i )
            {
                ConditionBase condition = _sortedConditions[i];

                // The addresses before the shift are collected for each condition. ShiftRegions
                // receives this list, and a copy is stored if the condition is recorded.
                _OriginalAddressesWork.Clear();
                ReadOnlyCollection<WorksheetRegion> regions = condition.Regions;
                for( int j = 0; j < regions.Count; ++j )
                {
                    WorksheetRegionAddress addr = regions[j].Address;
                    _OriginalAddressesWork.Add( addr );
                }

                // When ShiftRegions returns true, the condition is recorded below as modified or,
                // with no regions left, as deleted. Formulas are shifted only for conditions that
                // still have a region. Each formula change arrives through the delegate as a
                // source, key and formula triple for undo.
                bool isModified = condition.ShiftRegions( _isInCellInsertDelete, shiftOperation, operationOverride, _OriginalAddressesWork );
                if( condition.Regions.Count > 0 )
                {
                    ((ISupportFormulaShifts)condition).ShiftFormulas( delegate ( ISupportFormulaShifts s, object x, string f ) { _ModifiedFormulasWork.Add( System.Tuple.Create( s, x, f ) ); }, shiftOperation, operationOverride );
                }

                if( isModified )
                {
                    if( condition.Regions.Count == 0 )
                    {
                        condition.Remove();
                        // The stored index is the condition's slot before any deletion in this
                        // pass. i counts only survivors, so adding the number already deleted
                        // gives the original slot. Example: in A, B, C, D, deleting B records 1; D
                        // then sits at i = 2 and is recorded as 2 + 1 = 3.
                        _DeletedConditionsWork.Add( System.Tuple.Create( condition, i + _DeletedConditionsWork.Count, _OriginalAddressesWork.ToArray() ) );
                        _sortedConditions.RemoveAt( i );
                        // Steps back so the condition that moved into slot i is processed next.
                        --i;
                    }
                    else
                        _ModifiedConditionsWork.Add( System.Tuple.Create( condition, _OriginalAddressesWork.ToArray() ) );
                }
            }

            _OriginalAddressesWork.Clear();

            // A Shift change is raised only when something was recorded. The added list is null
            // here because a forward shift adds no conditions.
            if( _ModifiedConditionsWork.Count > 0 || _DeletedConditionsWork.Count > 0 || _ModifiedFormulasWork.Count > 0 )
            {
                // Undo-unit creation is allowed for the duration of OnChange, and the previous
                // setting is restored afterwards.
                var oldPreventUUC = _worksheet.Workbook.PreventUndoUnitCreation;
                _worksheet.Workbook.PreventUndoUnitCreation = false;

                var changeInfo = (ChangeInfo<ShiftChangeContext, object>)ConditionalFormatCollection._ChangeInfos[ConditionalFormatCollection.ShiftID];
                var context = new ConditionalFormatCollection.ShiftChangeContext( this, _ModifiedConditionsWork, _DeletedConditionsWork, _ModifiedFormulasWork, null );
                changeInfo.OnChange( context, null, null );

                _worksheet.Workbook.PreventUndoUnitCreation = oldPreventUUC;
            }

            // Only conditions still in the collection are notified. Deleted ones were detached
            // with Remove above and get no notification here.
            foreach( var changedCondition in _ModifiedConditionsWork )
                changedCondition.Item1.NotifyWorkbookOnConditonalFormatChanged();

            // Cleared so the thread-static lists hold no references once the shift is done; the
            // context keeps its own copies.
            _ModifiedFormulasWork.Clear();
            _ModifiedConditionsWork.Clear();
            _DeletedConditionsWork.Clear();
        }

        /// <summary>
        /// Moves a condition to a 1-based priority and ignores a condition not in the collection.
        /// The target is clamped into the list. Example: with three conditions, priority 5 gives
        /// index 4, clamped to 2, and priority 0 gives -1, clamped to 0.
        /// </summary>
        internal void SetPriority(int priority, ConditionBase condition)
        {
            int oldIndex = _sortedConditions.IndexOf( condition );
            if( oldIndex < 0 )
                return;
            int newIndex = priority - 1;
            newIndex = System.Math.Max( 0, System.Math.Min( newIndex, _sortedConditions.Count - 1 ) );

            var changeInfo = _ChangeInfos[ConditionalFormatCollection.PriorityID];
            var context = new ConditionalFormatCollection.PriorityChangeContext( this, condition, oldIndex, newIndex );
            var beginReturnValue = changeInfo.OnBeforeChange( _worksheet.Workbook, _worksheet, changeInfo.Name );
            { 
                // Don't use .Move because it doesn't follow Excel's convention
                _sortedConditions.RemoveAt( oldIndex );
                // Removal comes first, so newIndex counts positions in the list without the
                // condition. Example: moving A from 0 to 2 in A, B, C first gives B, C, then B, C,
                // A.
                _sortedConditions.Insert( newIndex, condition );
                changeInfo.OnChangeProcessed( context, condition, null );
            }
            if( beginReturnValue != null )
                changeInfo.OnAfterChange( _worksheet.Workbook, beginReturnValue );

            // Notifies even when the old and new index are the same.
            condition.NotifyWorkbookOnConditonalFormatChanged();
        }

        #region SnapshotRegionBegin, SnapshotRegionEnd

        /// <summary>
        /// Only the flag is set, marking a span during which OnShiftRegion passes true to
        /// ShiftRegions. Calls do not nest: SnapshotRegionEnd clears the flag however many begins
        /// came before.
        /// </summary>
        internal void SnapshotRegionBegin( bool calledFromCellInsertDelete = false )
        {
            _isInCellInsertDelete = calledFromCellInsertDelete;
        }

        internal void SnapshotRegionEnd()
        {
            _isInCellInsertDelete = false;
        }

        #endregion

        #endregion // Methods

        #endregion // Internal

        #region Private

        #region Type PriorityConditionComparer

        /// <summary>
        /// Orders conditions by ascending Priority, with null before any condition and two nulls
        /// equal. Example: priorities 2 and 5 compare as negative, and null against a condition
        /// gives -1.
        /// </summary>
        private class PriorityConditionComparer : IComparer<ConditionBase>
        {
            #region Member Variables

            internal static readonly IComparer<ConditionBase> Instance = new ConditionalFormatCollection.PriorityConditionComparer();

            #endregion Member Variables

            #region IComparer<ConditionBase> Members

            public int Compare(ConditionBase x, ConditionBase y)
            {
                if (x == null)
                    return y == null ? 0 : -1;
                if (y == null)
                    return 1;
                return x.Priority.CompareTo(y.Priority);
            }

            #endregion IComparer<ConditionBase> Members
        }

        #endregion // Type PriorityConditionComparer

        #region OnTransactionalChange Begin/End

        /// <summary>
        /// Returns null, meaning no transaction, when the worksheet's workbook is missing or has no
        /// owner. Otherwise returns the workbook's token for OnTransactionalChangeEnd.
        /// </summary>
        private object OnTransactionalChangeBegin( ExcelChangeAction changeType )
        {
            Workbook workbook = _worksheet.Workbook;
            if( workbook == null || !workbook.HasOwner )
                return null;

            return workbook.OnTransactionalChangeBegin( _worksheet, changeType, null );
        }

        /// <summary>
        /// A null token means no transaction was begun, so there is nothing to close.
        /// </summary>
        private void OnTransactionalChangeEnd( object beginReturnValue )
        {
            if( beginReturnValue == null )
                return;

            Workbook workbook = _worksheet.Workbook;
            if( workbook != null )
                workbook.OnTransactionalChangeEnd( beginReturnValue );
        }

        #endregion // OnTransactionalChange Begin/End

        #region UndoAdd, UndoRemove, UndoPriority

        /// <summary>
        /// Undo of an add. It looks the condition up by identity, so its current position is used
        /// rather than the saved index. It removes the condition through RemoveAt, so the removal
        /// is raised as a Remove change. Does nothing if the condition is no longer present.
        /// </summary>
        static private void UndoAdd(CollectionChangeContext context, ConditionBase oldCondition)
        {
            int index = context._collection.IndexOf( context._condition );
            if( index >= 0 )
                context._collection.RemoveAt( index );
        }

        /// <summary>
        /// Undo of a remove. It reinserts at the saved index with notification and passes the saved
        /// addresses so the condition's regions are rebuilt once it is back in the list.
        /// </summary>
        static private void UndoRemove(CollectionChangeContext context, ConditionBase oldCondition)
        {
            ConditionBase condition = context._condition;
            context._collection.AddCore( context._index, condition, true, context._regionAddresses );
        }

        /// <summary>
        /// Undo of a priority move. _oldIndex is zero-based and SetPriority subtracts one, hence
        /// the added one: old index 2 becomes priority 3 and lands back at index 2. Because it
        /// calls SetPriority, the move back is raised as a Priority change too.
        /// </summary>
        static private void UndoPriority(PriorityChangeContext context, ConditionBase oldCondition)
        {
            context._collection.SetPriority( context._oldIndex + 1, context._condition );
        }

        #endregion // UndoAdd, UndoRemove, UndoPriority

        #region VerifyRegionAddress

        /// <summary>
        /// Both overloads return the worksheet's regions for the address text. This one always uses
        /// the worksheet's CellReferenceMode.
        /// </summary>
        private WorksheetRegion[] VerifyRegionAddress(string regionAddress)
        {
            return _worksheet.GetRegions( regionAddress, _worksheet.CellReferenceMode );
        }

        /// <summary>
        /// A null mode falls back to the worksheet's CellReferenceMode.
        /// </summary>
        private WorksheetRegion[] VerifyRegionAddress(string regionAddress, CellReferenceMode? cellReferenceMode)
        {
            return _worksheet.GetRegions( regionAddress, cellReferenceMode.HasValue ? cellReferenceMode.Value : _worksheet.CellReferenceMode );
        }

        #endregion // VerifyRegionAddress

        #endregion // Private

        #region Static Methods

        #region CreateChangeInfo

        /// <summary>
        /// The three factories differ only in context type, so each ChangeInfo's getter and setter
        /// receive the matching struct. By default each change is undoable, transactional and needs
        /// the FormatCells permission.
        /// </summary>
        static private ChangeInfo CreateChangeInfo<TValue>(string name, ExcelChangeAction changeType, Func<CollectionChangeContext, TValue> getter, Action<CollectionChangeContext, TValue> setter, Action<CollectionChangeContext, TValue> setterCore = null, bool isUndoable = true, bool isTransactional = true, WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
        {
            return new ChangeInfo<CollectionChangeContext, TValue>(name, changeType, getter, setter, setterCore, isUndoable, permissionsRequired, isTransactional, null, null);
        }

        static private ChangeInfo CreatePriorityChangeInfo<TValue>(string name, ExcelChangeAction changeType, Func<PriorityChangeContext, TValue> getter, Action<PriorityChangeContext, TValue> setter, Action<PriorityChangeContext, TValue> setterCore = null, bool isUndoable = true, bool isTransactional = true, WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
        {
            return new ChangeInfo<PriorityChangeContext, TValue>(name, changeType, getter, setter, setterCore, isUndoable, permissionsRequired, isTransactional, null, null);
        }

        static private ChangeInfo CreateShiftChangeInfo<TValue>(string name, ExcelChangeAction changeType, Func<ShiftChangeContext, TValue> getter, Action<ShiftChangeContext, TValue> setter, Action<ShiftChangeContext, TValue> setterCore = null, bool isUndoable = true, bool isTransactional = true, WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
        {
            return new ChangeInfo<ShiftChangeContext, TValue>(name, changeType, getter, setter, setterCore, isUndoable, permissionsRequired, isTransactional, null, null);
        }

        #endregion // CreateChangeInfo

        #region CreateChangeInfos

        /// <summary>
        /// Fills one slot per ID. In each entry the getter supplies the old value and the setter
        /// runs the undo. For Shift the getter returns null and the setter runs the context's own
        /// Undo.
        /// </summary>
        private static ChangeInfo[] CreateChangeInfos()
        {
            // NextID is the slot count, so IDs 0 to 3 fill the array exactly.
            ChangeInfo[] changeInfos = new ChangeInfo[NextID];

            // NOTE: This name needs to match a preference in WorkbookPreferences
            ChangeInfo.PopulateArray( changeInfos, ConditionalFormatCollection.AddID,
                ConditionalFormatCollection.CreateChangeInfo<ConditionBase>( "Add", ExcelChangeAction.ConditionalFormat,
                    getter: (context) => context._condition,
                    setter: (context, oldValue) => ConditionalFormatCollection.UndoAdd( context, oldValue ) ) );

            ChangeInfo.PopulateArray( changeInfos, ConditionalFormatCollection.RemoveID,
                ConditionalFormatCollection.CreateChangeInfo<ConditionBase>( "Remove", ExcelChangeAction.ConditionalFormat,
                    getter: (context) => context._condition,
                    setter: (context, oldValue) => ConditionalFormatCollection.UndoRemove( context, oldValue ) ) );

            ChangeInfo.PopulateArray( changeInfos, ConditionalFormatCollection.PriorityID,
                ConditionalFormatCollection.CreatePriorityChangeInfo<ConditionBase>( "Priority", ExcelChangeAction.ConditionalFormat,
                    getter: (context) => context._condition,
                    setter: (context, oldValue) => ConditionalFormatCollection.UndoPriority( context, oldValue ) ) );

            ChangeInfo.PopulateArray( changeInfos, ConditionalFormatCollection.ShiftID,
                ConditionalFormatCollection.CreateShiftChangeInfo<object>( "Shift", ExcelChangeAction.ConditionalFormat,
                    getter: (context) => null,
                    setter: (context, oldValue) => context.Undo() ) );

            return changeInfos;
        }

        #endregion // CreateChangeInfos

        #endregion // Static Methods

        #endregion

        /// <summary>
        /// Internal method for copying conditionals from another collection - only valid when initializing the collection.
        /// </summary>
        /// <param name="source">The source conditionals</param>
        internal void InitializeFrom(IList<ConditionBase> source)
        {
            // Existing conditions are removed first, each through RemoveAt, before anything is
            // copied.
            this.Clear();

            if (source == null || source.Count < 1)
                return;

            for (int i = 0, count = source.Count; i < count; i++)
            {
                ConditionBase item = source[i];

                // Add appends without notifying, so conditions keep the source order and its
                // priorities. The same condition instances are added, not copies.
                this.Add(item);

                foreach (WorksheetRegion region in item.Regions)
                {
                }
            }
        }
    }
}
