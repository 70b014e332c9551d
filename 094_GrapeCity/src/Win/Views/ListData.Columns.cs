using System;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Views.MVC;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// The columns part of the list model: the columns, the default column they inherit from, the
    /// sort column, and the conversion of logical lengths to display lengths (the combo box
    /// points it at its drop-down scaling).
    /// </summary>
    internal partial class ListData
    {
        private ListColumnCollection _columns;
        private DefaultListColumn _defaultColumn;
        private int _sortColumnIndex = -1;

        /// <summary>Converts a logical length to a display length; with none, lengths stay as they are.</summary>
        internal Func<int, int> CalculateDisplayLengthDelegate;

        public ListColumnCollection Columns
        {
            get
            {
                if (_columns == null)
                {
                    _columns = new ListColumnCollection();
                    _columns.Owner = this;
                    ((INotifyObject)_columns).ObjectChanged += Part_ObjectChanged;
                    _columns.CollectionChanged += Columns_CollectionChanged;
                }
                return _columns;
            }
        }

        /// <summary>The column whose header and default sub-item the columns fall back to.</summary>
        public DefaultListColumn DefaultColumn
        {
            get
            {
                if (_defaultColumn == null)
                {
                    AttachDefaultColumn(new DefaultListColumn());
                }
                return _defaultColumn;
            }
            set
            {
                if (!ReferenceEquals(_defaultColumn, value))
                {
                    if (_defaultColumn != null)
                    {
                        ((INotifyObject)_defaultColumn).ObjectChanged -= Part_ObjectChanged;
                        _defaultColumn.ListData = null;
                    }
                    AttachDefaultColumn(value ?? new DefaultListColumn());
                    OnObjectChanged(new ObjectChangedEventArgs(_defaultColumn, true));
                }
            }
        }

        /// <summary>The index of the column the list sorts by; -1 for none.</summary>
        public int SortColumnIndex
        {
            get { return _sortColumnIndex; }
            set
            {
                if (_sortColumnIndex != value)
                {
                    _sortColumnIndex = value;
                    OnObjectChanged(new ObjectChangedEventArgs("SortColumnIndex", true));
                }
            }
        }

        internal int CalculateDisplayLength(int actualLength)
        {
            return CalculateDisplayLengthDelegate == null ? actualLength : CalculateDisplayLengthDelegate(actualLength);
        }

        private void AttachDefaultColumn(DefaultListColumn defaultColumn)
        {
            _defaultColumn = defaultColumn;
            _defaultColumn.ListData = this;
            ((INotifyObject)_defaultColumn).ObjectChanged += Part_ObjectChanged;
        }

        private void Part_ObjectChanged(object sender, ObjectChangedEventArgs e)
        {
            OnObjectChanged(e);
        }
    }
}
