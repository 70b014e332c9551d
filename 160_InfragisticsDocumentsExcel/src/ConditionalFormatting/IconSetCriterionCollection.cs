/*
 * Keeps the ordered array of IconCriterion objects for one IconSetConditionalFormat, sized from
 * the icons of the chosen icon set. InitializeCriteria builds or refreshes that array and then
 * tells the owner's workbook that the format changed. Criteria report their own property changes
 * back through OnCriterionPropertyChanged, which forwards them to the owner unless a rebuild or a
 * worksheet load is under way. Enumeration works on a read-only snapshot, and formula iteration
 * and formula shifts are passed on to each criterion in index order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Infragistics.Documents.Excel.Serialization;
using Infragistics.Documents.Excel.Serialization.OpenXml.Binary;
using Infragistics.Documents.Excel.FormulaUtilities.CalcEngine;
using Infragistics.Documents.Excel.Filtering.SetMembers;

namespace Infragistics.Documents.Excel.ConditionalFormatting
{
    /// <summary>
    /// This class is used to manage IconCriterion objects that are used by IconSet condition based Conditional Formats.
    /// </summary>
    public class IconSetCriterionCollection : IEnumerable<IconCriterion>, ISupportFormulaShifts
    {
        #region Constants

        private const int MAX_ITEMS = 5;

        #endregion // Constants

        #region Member variables

        private IconSetConditionalFormat _owner;
        private IconCriterion[] _items;
        /// <summary>
        /// True only while InitializeCriteria is rebuilding the criteria, so that property changes
        /// made by the rebuild are not forwarded to the owner as user edits.
        /// </summary>
        private bool _isInitializing;

        #endregion // Member variables

        #region constructors 
        /// <summary>
        /// A null owner throws ArgumentNullException. The owner must be stored before
        /// InitializeCriteria runs, because that method ends by calling the owner's workbook
        /// notification.
        /// </summary>
        internal IconSetCriterionCollection( IconSetConditionalFormat owner, FormatConditionIconSet iconSet )
        {
            if ( owner == null )
                throw new ArgumentNullException( "owner" );

            _owner = owner;
            this.InitializeCriteria( iconSet );
        }
        #endregion // constructors 

        #region Indexer
        public IconCriterion this[ int index ]
        {
            // There is no range check here beyond the array's own, so an index outside 0..Count-1
            // throws IndexOutOfRangeException.
            get { return _items[ index ]; }
        }
        #endregion // Indexer

        #region Properties

        #region Internal Properties

        #region Owner

        internal IconSetConditionalFormat Owner
        {
            get { return _owner; }
        }
        #endregion // Owner

        #region HasCustomIcon
        /// <summary>
        /// Walks the snapshot enumerator and stops at the first criterion flagged as custom; an
        /// empty collection gives false.
        /// </summary>
        internal bool HasCustomIcon
        {
            get
            {
                foreach ( IconCriterion criterion in this )
                {
                    if ( criterion.IsCustom )
                        return true;
                }

                return false;
            }
        }
        #endregion // HasCustomIcon

        #region HasCrossSheetReference
        internal bool HasCrossSheetReference
        {
            get
            {
                Worksheet sheet = this.Owner.Worksheet;
                foreach ( IconCriterion item in _items )
                {
                    // Null slots are skipped, so an array handed in through SetItems may contain
                    // gaps.
                    if ( item == null )
                        continue;

                    if ( ConditionBase.HasCrossSheetReferenceHelper( item.Formula, sheet ) )
                        return true;
                }

                return false;
            }
        }
        #endregion // HasCrossSheetReference

        #endregion // Internal Properties

        #region Public Properties

        #region Count

        /// <summary>
        /// Returns the count of IconCriterion objects held by this collection.
        /// </summary>
        public int Count
        {
            get
            {
                if ( _items == null )
                    return 0;
                else
                    return _items.Length;
            }
        }
        #endregion // Count

        #endregion // Public Properties

        #endregion // Properties

        #region Methods

        #region Internal Methods

        #region Clone
        /// <summary>
        /// The new collection first builds default criteria for iconSet. If this collection has
        /// items, they are replaced by clones bound to the new collection, so the clone's count
        /// follows the source and not iconSet.
        /// </summary>
        internal IconSetCriterionCollection Clone( IconSetConditionalFormat targetOwner, FormatConditionIconSet iconSet )
        {
            IconSetCriterionCollection newCollection = new IconSetCriterionCollection( targetOwner, iconSet );

            if ( _items != null )
            {
                newCollection._items = new IconCriterion[ _items.Length ];
                for ( int i = 0; i < _items.Length; i++ )
                    newCollection._items[ i ] = _items[ i ].Clone( newCollection );
            }

            return newCollection;
        }
        #endregion // Clone

        #region ClearCachedValues
        internal void ClearCachedValues()
        {
            if ( _items != null )
            {
                foreach ( IconCriterion condition in _items )
                    condition.ClearCache();
            }
        } 
        #endregion // ClearCachedValues

        #region InitializeCriteria
        /// <summary>
        /// When the icon count matches the current count, existing criteria keep their thresholds
        /// and only get a new icon and index. When the count differs, the array is rebuilt and
        /// every threshold is reset to an evenly spaced percentage.
        /// </summary>
        internal void InitializeCriteria( FormatConditionIconSet iconSet )
        {
            _isInitializing = true;

            FormatConditionIcon[] icons = IconSetConditionalFormat.GetIcons( iconSet, false );
            int newCount = icons.Length;
            int count = _items == null ? 0 : _items.Length;

            if ( newCount == count )
            {
                for ( int i = 0; i < count; i++ )
                {
                    var criterion = _items[ i ];
                    if ( criterion == null )
                    {
                        criterion = new IconCriterion(this, i, iconSet, icons[i]);
                        // 100 / count is integer division done before the cast, so 3 icons give a
                        // step of 33 and thresholds 0, 33, 66, while 4 icons give 0, 25, 50, 75.
                        criterion.InternalConditionValue.SetValue( Math.Round( i * (double)( 100 / count ) ), FormatConditionValueType.Percentage );
                        _items[ i ] = criterion;
                    }
                    else
                        criterion.Initialize( iconSet, icons[ i ], i );
                }
            }
            else
            {
                _items = new IconCriterion[ newCount ];

                for ( int i = 0; i < newCount; i++ )
                {
                    var criterion = new IconCriterion( this, i, iconSet, icons[i] );
                    // Same spacing as the reuse branch: 5 icons give 0, 20, 40, 60, 80 percent.
                    criterion.InternalConditionValue.InitializeValue( Math.Round( i * (double)( 100 / newCount ) ), FormatConditionValueType.Percentage );
                    _items[ i ] = criterion;
                }
            }

            // The flag is cleared before the owner is notified, so the notification is not
            // mistaken for part of the rebuild.
            _isInitializing = false;

            _owner.NotifyWorkbookOnConditonalFormatChanged();
        }
        #endregion // InitializeCriteria

        #region IterateFormulas
        /// <summary>
        /// Count is 0 when no array exists, so this does nothing in that case.
        /// </summary>
        internal void IterateFormulas(Action<Worksheet, Formula> callback)
        {
            for ( int i = 0, count = this.Count; i < count; ++i )
                _items[ i ].IterateFormulas( callback );
        }
        #endregion // IterateFormulas

        #region OnUndoIconSet
        /// <summary>
        /// An empty array leaves the current criteria untouched. Otherwise each entry is cloned
        /// with this collection as its owner. No change notification is raised.
        /// </summary>
        internal void OnUndoIconSet( IconCriterion[] criteria )
        {
            int count = criteria.Length;

            if ( count == 0 )
                return;

            _items = new IconCriterion[ count ];

            for ( int i = 0; i < count; i++ )
                _items[ i ] = criteria[ i ].Clone( this );
        }
        #endregion // OnUndoIconSet

        #region ReverseOrderOfIcons
        /// <summary>
        /// Only the icons move; each criterion stays in its slot with its own threshold. For
        /// example, icons A, B, C on slots 0, 1, 2 become C, B, A.
        /// </summary>
        internal void ReverseOrderOfIcons()
        {
            if ( _items == null )
                return;

            int count = _items.Length;
            if ( count == 0 )
                return;

            List<FormatConditionIcon> icons = new List<FormatConditionIcon>( count );
            for ( int i = 0; i < count; i++ )
                icons.Add( _items[ i ].Icon );

            icons.Reverse();

            for ( int i = 0; i < count; i++ )
                _items[ i ].InitializeIcon( icons[ i ] );

            _owner.NotifyWorkbookOnConditonalFormatChanged();
        }
        #endregion // ReverseOrderOfIcons

        #region SetItems
        /// <summary>
        /// Stores the given array reference as-is, without copying it and without notifying the
        /// owner.
        /// </summary>
        internal void SetItems( IconCriterion[] items )
        {
            _items = items;
        }
        #endregion // SetItems

        #region OnCriterionPropertyChanged
        /// <summary>
        /// Changes are dropped while rebuilding, when there is no owner or worksheet, or while the
        /// worksheet is loading.
        /// </summary>
        internal void OnCriterionPropertyChanged( IconCriterion sender, string propertyName )
        {
            if ( _isInitializing || _owner == null || _owner.Worksheet == null || _owner.Worksheet.IsLoading )
                return;

            _owner.OnCriterionPropertyChanged( sender, propertyName );
        }
        #endregion // OnCriterionPropertyChanged

        #endregion // Internal Methods

        #region Public Methods

        #region GetEnumerator
        /// <summary>
        /// Copies the current items into a list and wraps it read-only, so replacing _items during
        /// a foreach does not affect the loop in progress. Despite its name, medianIndex holds the
        /// item count.
        /// </summary>
        IEnumerator<IconCriterion> IEnumerable<IconCriterion>.GetEnumerator()
        {
            int medianIndex = this.Count;

            List<IconCriterion> coll =
                new List<IconCriterion>( medianIndex );

            for ( int i = 0; i < medianIndex; i++ )
                coll.Add( this[ i ] );

            return new ReadOnlyCollection<IconCriterion>( coll ).GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ( (IEnumerable<IconCriterion>)this ).GetEnumerator();
        }
        #endregion // GetEnumerator

        #region ISupportFormulaShifts Members

        /// <summary>
        /// Each criterion shifts its own formulas with the same callback and operation.
        /// </summary>
        void ISupportFormulaShifts.ShiftFormulas( Action<ISupportFormulaShifts, object, string> callback, CellShiftOperation shiftOperation, ICellShiftOperationOverride operationOverride )
        {
            for ( int i = 0, count = this.Count; i < count; ++i )
                _items[ i ].ShiftFormulasImpl( callback, shiftOperation, operationOverride );
        }

        /// <summary>
        /// Always returns null.
        /// </summary>
        string ISupportFormulaShifts.UndoFormulaShift( object context, string originalFormula )
        {
            return null;
        }

        #endregion // ISupportFormulaShifts Members

        #endregion // Public Methods

        #endregion // Methods
    }
}
