/*
 * Keeps the ordered list of trendlines for a chart owner and turns each insert and removal into a
 * recorded change. Public Add and Insert create the trendline themselves and go through
 * InternalInsert, while Remove and Clear both end in RemoveAt. While the workbook is loading or
 * the collection is initializing, the list changes without recording. Each recorded change carries
 * a CollectionChangeContext with the collection, the trendline and its index, and the table's
 * setters reverse it: applying Add removes the trendline, and applying Remove puts it back at its
 * old index. Region, formula and shift operations are forwarded to every trendline.
 */
using System;
using Infragistics.Documents.Excel.Serialization;

namespace Infragistics.Documents.Excel.Charts
{
    /// <summary>
    /// Represents the trendline applied to series in various charts.
    /// </summary>
    public class TrendlineCollection : ChartObject, System.Collections.Generic.IEnumerable<Trendline>, System.Collections.IEnumerable
    {
        #region Private Members

        /// <summary>
        /// AddID and RemoveID index _ChangeInfos, and NextID sets its size at two.
        /// </summary>
        private const int AddID = 0;
        private const int RemoveID = AddID + 1;
        private const int NextID = RemoveID + 1;
        private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();

        /// <summary>
        /// Order here is the order used by the indexer, the enumerators and the forwarded
        /// operations.
        /// </summary>
        private System.Collections.Generic.List<Trendline> _trendlines = new System.Collections.Generic.List<Trendline>();

        #endregion Private Members

        #region Constructor

        internal TrendlineCollection( IChartObject owner )
            : base(owner)
        {
        }

        #endregion Constructor

        #region Base class overrides

        /// <summary>
        /// Returns true at the first trendline that references the region. An empty collection
        /// returns false.
        /// </summary>
        internal override bool IsReferencingAnythingInRegionImpl( Worksheet ws, WorksheetRegionAddress region )
        {
            for ( int i = 0; i < this._trendlines.Count; i++ )
            {
                Trendline t = this._trendlines[i];

                if ( t.IsReferencingAnythingInRegionImpl( ws, region ) )
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// These forwards visit the trendlines in list order through this collection's own
        /// enumerator.
        /// </summary>
        internal override void IterateFormulasImpl( Action<Sheet, Formula> callback )
        {
            foreach ( Trendline t in this )
            {
                t.IterateFormulasImpl( callback );
            }
        }

        internal override void OnShiftRegionImpl( Action<IChartObject,object> callback, 
            CellShiftOperation shiftOperation, ICellShiftOperationOverride operationOverride )
        {
            foreach ( Trendline t in this )
            {
                t.OnShiftRegionImpl( callback, shiftOperation, operationOverride );
            }
        }

        internal override void VerifyFormulasImpl( Worksheet removedWorksheet )
        {
            foreach ( Trendline t in this )
            {
                t.VerifyFormulasImpl( removedWorksheet );
            }
        }

        #endregion // Base class overrides

        #region Public Methods and Properties
        #region Trendline Collection Methods and Properties

        /// <summary>
        /// Gets an item in the collection at the specified index.
        /// </summary>
        /// <value>
        /// An item in the collection at the specified index.
        /// </value>
        public Trendline this[ int index ]
        {
            get
            {
                return this._trendlines[ index ];
            }
        }

        /// <summary>
        /// Gets the number of items in the collection.
        /// </summary>
        public int Count
        {
            get
            {
                return this._trendlines.Count;
            }
        }

        /// <summary>
        /// Returns true if these attributes cannot be modified.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                Workbook wb = this.Workbook;

                // A collection not attached to a workbook reports false. It is read-only only when
                // its workbook does not support charts.
                return null != wb && !wb.AreChartsSupported;
            }
        }

        /// <summary>
        /// Adds a trendline to this collection.
        /// </summary>
        /// <returns></returns>
        public Trendline Add()
        {
            // Appends by inserting at Count, so it gets the same mutability check and change
            // recording as Insert.
            return this.Insert( this._trendlines.Count );
        }

        /// <summary>
        /// Adds a trendline that was built elsewhere, with no VerifyIsMutable, no change recording
        /// and no property-changed notice. A trendline with no owner is attached here, and one that
        /// already has an owner must pass VerifyOwner against this collection.
        /// </summary>
        internal void Add( Trendline trendline )
        {
            if ( null == trendline.Owner )
            {
                trendline.Initialize( this );
            }
            else
            {
                VerifyOwner( trendline.Owner, this );
            }

            this._trendlines.Add( trendline );
        }
        /// <summary>
        /// Clears all trendlines in the collection.
        /// </summary>
        public void Clear()
        {
            this.VerifyIsMutable();

            // A transaction is opened only when there is more than one trendline, grouping the
            // removals. With zero or one, recordingValue is null and is still passed to
            // OnTransactionalChangeEnd.
            object recordingValue = this._trendlines.Count > 1 ? this.OnTransactionalChangeBegin( ExcelChangeAction.ChartModify ) : null;

            // Loop backwards through the list because we are modifying it
            // so we don't want to index outside of its bounds.
            for ( int i = this._trendlines.Count - 1; i >= 0; i-- )
            {
                // Each RemoveAt records its own Remove change and raises its own property-changed
                // notice. For example, with three trendlines the loop removes indexes 2, 1 and 0.
                this.RemoveAt( i );
            }

            this.OnTransactionalChangeEnd( recordingValue );
        }

        /// <summary>
        /// Determines whether the collection contains the specified item.
        /// </summary>
        /// <param name="item">The item to find in the collection.</param>
        /// <returns></returns>
        public bool Contains( Trendline item )
        {
            return this._trendlines.Contains( item );
        }

        /// <summary>
        /// Returns an enumerator over all of the items of this collection.
        /// </summary>
        /// <returns></returns>
        public System.Collections.Generic.IEnumerator<Trendline> GetEnumerator()
        {
            return this._trendlines.GetEnumerator();
        }

        /// <summary>
        /// Gets the index of the specified item.
        /// </summary>
        /// <param name="item">An item in this collection.</param>
        /// <returns></returns>
        public int IndexOf( Trendline item )
        {
            return this._trendlines.IndexOf( item );
        }

        /// <summary>
        /// Inserts a new trendline into the collection.
        /// </summary>
        /// <param name="index">Position at which to insert the new trendline.</param>
        /// <returns></returns>
        public Trendline Insert( int index )
        {
            // The mutability check runs before the trendline is created. List.Insert accepts
            // indexes from 0 to Count and throws ArgumentOutOfRangeException for others.
            this.VerifyIsMutable();

            // The new trendline is constructed with this collection passed in.
            Trendline dataLabel = new Trendline( this );

            this.InternalInsert( index, dataLabel );

            return dataLabel;
        }

        private void InternalInsert( int insertAtIndex, Trendline trendline )
        {
            // The list changes first. Recording and notification follow only for a collection
            // whose workbook is present and not loading, and which is not initializing.
            this._trendlines.Insert( insertAtIndex, trendline );

            Workbook wb = this.Workbook;

            if ( null != wb && !wb.IsLoading && !this.IsInitializing )
            {
                ChangeInfo change = _ChangeInfos[ TrendlineCollection.AddID ];

                // The context stores the insert index alongside the trendline and the collection.
                CollectionChangeContext context = new CollectionChangeContext( this, trendline, insertAtIndex ); 

                // OnBeforeChange may return null. In that case OnAfterChange is skipped, but the
                // change is still processed with a null old value and the new trendline.
                var state = change.OnBeforeChange( wb, this.Sheet, change.Name );

                change.OnChangeProcessed( context, null, trendline );

                if ( null != state )
                {
                    change.OnAfterChange( wb, state );
                }

                ((IChartObject)this).OnPropertyChanged();
            }
        }

        /// <summary>
        /// Removes the specified item from the collection.
        /// </summary>
        /// <param name="item">The item to remove.</param>
        /// <returns></returns>
        public bool Remove( Trendline item )
        {
            // The lookup uses List.IndexOf equality. An item not in the list returns false with no
            // change recorded.
            int indexOf = this.IndexOf( item );

            if ( indexOf >= 0 )
            {
                this.RemoveAt( indexOf );

                return true; 
            }

            return false;
        }

        /// <summary>
        /// Removes the item at the specified index.
        /// </summary>
        /// <param name="index">The index of item to remove.</param>
        public void RemoveAt( int index )
        {
            this.VerifyIsMutable();

            // The indexer throws for a bad index before anything is recorded or removed.
            Trendline trendline = this._trendlines[ index ];

            Workbook wb = this.Workbook;
            Sheet sheet = this.Sheet;

            ChangeInfo change = _ChangeInfos[ RemoveID ];

            CollectionChangeContext context = new CollectionChangeContext( this, trendline, index ); 

            // OnBeforeChange is called while the trendline is still in the list. The same test of
            // attached, not loading and not initializing guards both recording steps.
            var state = null != wb && !wb.IsLoading && !this.IsInitializing ? change.OnBeforeChange( wb, sheet, change.Name ) : null;

            this._trendlines.RemoveAt( index );

            // Unlike InternalInsert, the property-changed notice after this block is raised even
            // when recording is skipped.
            if ( null != wb && !wb.IsLoading && !this.IsInitializing )
            {
                change.OnChangeProcessed( context, null, trendline );

                if ( null != state )
                {
                    change.OnAfterChange( wb, state );
                }
            }

            ((IChartObject)this).OnPropertyChanged();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this._trendlines.GetEnumerator();
        }

        #endregion //Trendline Methods
        #endregion //Public Methods

        #region Utility
        #region ChangeInfo implementation

        private static ChangeInfo CreateChangeInfo<TValue>( string name, ExcelChangeAction changeType, Func<CollectionChangeContext, TValue> getter, 
            Action<CollectionChangeContext, TValue> setter, Action<CollectionChangeContext, TValue> setterCore = null, bool isUndoable = true, 
            bool isTransactional = true, WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells )
        {
            // These entries default to transactional, unlike the property tables in Legend and
            // ErrorBars.
            return new ChangeInfo<CollectionChangeContext, TValue>( name, changeType, getter, setter, setterCore, isUndoable,
                permissionsRequired, isTransactional );
        }

        private static ChangeInfo[] CreateChangeInfos()
        {
            ChangeInfo[] infos = new ChangeInfo[NextID];

            // The getter returns the context's trendline, and the setter removes it again through
            // UndoAdd.
            ChangeInfo.PopulateArray( infos, AddID, CreateChangeInfo( "Add", ExcelChangeAction.ChartModify,
                // Getter
                delegate( CollectionChangeContext d )
                {
                    return d._trendline;
                },
                // Setter
                delegate( CollectionChangeContext d, Trendline v )
                {
                    TrendlineCollection.UndoAdd( d, v );
                },
                // Setter core
                null ) );

            // The setter reinserts the removed trendline through UndoRemove at the index stored in
            // the context.
            ChangeInfo.PopulateArray( infos, RemoveID, CreateChangeInfo( "Remove", ExcelChangeAction.ChartModify,
                // Getter
                delegate( CollectionChangeContext d )
                {
                    return d._trendline;
                },
                // Setter
                delegate( CollectionChangeContext d, Trendline v )
                {
                    TrendlineCollection.UndoRemove( d, v );
                },
                // Setter core
                null ) );
            
            return infos;
        }

        /// <summary>
        /// Captures the collection, trendline and index at the time of the change. Workbook and
        /// Sheet are read from the collection when asked, and Source is the collection's chart.
        /// </summary>
        private struct CollectionChangeContext : IChangeInfoContext
        {
            internal readonly int _index;
            internal readonly TrendlineCollection _collection;
            internal readonly Trendline _trendline;

            internal CollectionChangeContext( TrendlineCollection collection, Trendline trendline, int index )
            {
                this._collection = collection;
                this._trendline = trendline;
                this._index = index;
            }

            Workbook IWorkbookProvider.Workbook
            {
                get
                {
                    return this._collection.Workbook;
                }
            }

            Sheet ISheetProvider.Sheet
            {
                get
                {
                    return this._collection.Sheet;
                }
            }

            object IChangeInfoContext.Source
            {
                get
                {
                    return this._collection.Chart;
                }
            }
        }

        /// <summary>
        /// Finds the trendline by its current position rather than the stored index, since later
        /// inserts or removals may have shifted it, and does nothing if it is no longer listed. The
        /// removal goes through RemoveAt, so it is checked for mutability and recorded as a Remove
        /// change.
        /// </summary>
        private static void UndoAdd(CollectionChangeContext context, Trendline oldTrendline)
        {
            int i = context._collection.IndexOf(context._trendline);
            if (i >= 0)
                context._collection.RemoveAt(i);
        }
        /// <summary>
        /// Reinserts at the index recorded when the trendline was removed. This goes through
        /// InternalInsert, which records an Add change when attached and not loading.
        /// </summary>
        private static void UndoRemove(CollectionChangeContext context, Trendline oldTrendline)
        {
            Trendline t = context._trendline;
            context._collection.InternalInsert( context._index, t );
        }
        #endregion // ChangeInfo implementation
        #endregion // Utility
    }
}
