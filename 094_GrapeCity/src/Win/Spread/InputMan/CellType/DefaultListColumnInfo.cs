using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows.Forms;
using DataDisplayType = GrapeCity.Win.Editors.DataDisplayType;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// The cell type's serializable mirror of the list's default column (DefaultListColumn): the
    /// header, sub-item settings, width, auto width, visibility, data display type and sort order
    /// the columns take while they set none, handed over by InitializeEditingControl.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(DefaultListColumnInfoConverter))]
    public class DefaultListColumnInfo : ISerializable
    {
        private ListHeaderInfo _header = new ListHeaderInfo();
        private DefaultSubItemInfo _defaultSubItem = new DefaultSubItemInfo();
        private int _width = ListColumn.DEFAULT_WIDTH;
        private bool _autoWidth;
        private bool _visible = true;
        private DataDisplayType _dataDisplayType = DataDisplayType.Text;
        private SortOrder _sortOrder = SortOrder.None;

        public DefaultListColumnInfo()
        {
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ListHeaderInfo Header
        {
            get { return _header; }
            set { _header = value ?? new ListHeaderInfo(); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DefaultSubItemInfo DefaultSubItem
        {
            get { return _defaultSubItem; }
            set { _defaultSubItem = value ?? new DefaultSubItemInfo(); }
        }

        public int Width
        {
            get { return _width; }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("Width",
                        SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "Width", value, 0));
                }
                _width = value;
            }
        }

        [DefaultValue(false)]
        public bool AutoWidth
        {
            get { return _autoWidth; }
            set { _autoWidth = value; }
        }

        [DefaultValue(true)]
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        [DefaultValue(DataDisplayType.Text)]
        public DataDisplayType DataDisplayType
        {
            get { return _dataDisplayType; }
            set { _dataDisplayType = value; }
        }

        [DefaultValue(SortOrder.None)]
        public SortOrder SortOrder
        {
            get { return _sortOrder; }
            set { _sortOrder = value; }
        }

        internal object Clone()
        {
            DefaultListColumnInfo clone = (DefaultListColumnInfo)MemberwiseClone();
            clone._header = _header.Clone();
            clone._defaultSubItem = _defaultSubItem.Clone();
            return clone;
        }

        internal void InitializeEditingControl(DefaultListColumn column)
        {
            _header.InitializeEditingControl(column.Header);
            _defaultSubItem.InitializeEditingControl(column.DefaultSubItem);
            column.Width = _width;
            column.AutoWidth = _autoWidth;
            column.Visible = _visible;
            column.DataDisplayType = _dataDisplayType;
            column.SortOrder = _sortOrder;
        }

        protected DefaultListColumnInfo(SerializationInfo info, StreamingContext context)
        {
            int saveVersion = info.GetInt32("DefaultListColumnInfo_saveVersion");
            _header = (ListHeaderInfo)info.GetValue("_header", typeof(ListHeaderInfo));
            _defaultSubItem = (DefaultSubItemInfo)info.GetValue("_defaultSubItem", typeof(DefaultSubItemInfo));
            _width = info.GetInt32("_width");
            _autoWidth = info.GetBoolean("_autoWidth");
            _visible = info.GetBoolean("_visible");
            _dataDisplayType = (DataDisplayType)info.GetValue("_dataDisplayType", typeof(DataDisplayType));
            _sortOrder = (SortOrder)info.GetValue("_sortOrder", typeof(SortOrder));
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("DefaultListColumnInfo_saveVersion", 1);
            info.AddValue("_header", _header);
            info.AddValue("_defaultSubItem", _defaultSubItem);
            info.AddValue("_width", _width);
            info.AddValue("_autoWidth", _autoWidth);
            info.AddValue("_visible", _visible);
            info.AddValue("_dataDisplayType", _dataDisplayType);
            info.AddValue("_sortOrder", _sortOrder);
        }
    }
}
