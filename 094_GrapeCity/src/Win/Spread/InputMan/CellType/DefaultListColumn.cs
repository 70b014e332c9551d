using System.ComponentModel;
using GrapeCity.Win.Views;
using GrapeCity.Win.Views.MVC;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// The list's default column: the header every column's header falls back to for the
    /// settings it does not set itself. Its own header has no Column, which is where that lookup
    /// stops.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public partial class DefaultListColumn : INotifyObject
    {
        private ListData _listData;
        private ListHeader _header;
        private ObjectChangedEventHandler _objectChanged;

        public DefaultListColumn()
        {
            Header = new ListHeader();
        }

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
                        _header.ListData = null;
                        _header.Attached = false;
                    }
                    _header = value ?? new ListHeader();
                    _header.ListData = _listData;
                    _header.Attached = true;
                    ((INotifyObject)_header).ObjectChanged += Part_ObjectChanged;
                    OnObjectChanged(new ObjectChangedEventArgs(_header, true));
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
