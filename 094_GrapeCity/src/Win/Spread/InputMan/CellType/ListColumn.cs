using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.Win.Views;
using GrapeCity.Win.Views.MVC;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// One column of a list: its header (which inherits unset settings from the header of the
    /// list's DefaultColumn) and its sort order. A change of the header is raised as a change of
    /// the column with the header as DirtyParts.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public partial class ListColumn : INotifyObject
    {
        private ListData _listData;
        private ListHeader _header;
        private SortOrder _sortOrder = SortOrder.None;
        private ObjectChangedEventHandler _objectChanged;

        public ListColumn()
        {
            Header = new ListHeader();
        }

        /// <summary>The list the column belongs to; its header follows it.</summary>
        internal ListData ListData
        {
            get { return _listData; }
            set
            {
                _listData = value;
                _header.ListData = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ListHeader Header
        {
            get { return _header; }
            set
            {
                if (!ReferenceEquals(_header, value))
                {
                    if (_header != null)
                    {
                        ((INotifyObject)_header).ObjectChanged -= Part_ObjectChanged;
                        _header.Column = null;
                        _header.ListData = null;
                        _header.Attached = false;
                    }
                    _header = value ?? new ListHeader();
                    _header.Column = this;
                    _header.ListData = _listData;
                    _header.Attached = true;
                    ((INotifyObject)_header).ObjectChanged += Part_ObjectChanged;
                    OnObjectChanged(new ObjectChangedEventArgs(_header, true));
                }
            }
        }

        /// <summary>
        /// The order the column sorts in; the header draws the sort mark only while this column is
        /// the list's SortColumnIndex and the order is not None.
        /// </summary>
        [DefaultValue(SortOrder.None)]
        public SortOrder SortOrder
        {
            get { return _sortOrder; }
            set
            {
                if (_sortOrder != value)
                {
                    _sortOrder = value;
                    OnObjectChanged(new ObjectChangedEventArgs("SortOrder", true));
                }
            }
        }

        private void Part_ObjectChanged(object sender, ObjectChangedEventArgs e)
        {
            OnObjectChanged(new ObjectChangedEventArgs(sender, e.IsNeedRedraw));
        }

        event ObjectChangedEventHandler INotifyObject.ObjectChanged
        {
            add { _objectChanged += value; }
            remove { _objectChanged -= value; }
        }

        private void OnObjectChanged(ObjectChangedEventArgs e)
        {
            _objectChanged?.Invoke(this, e);
        }
    }
}
