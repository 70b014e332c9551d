using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows.Forms;
using DataDisplayType = GrapeCity.Win.Editors.DataDisplayType;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// The cell type's serializable mirror of a list column (ListColumn): header, default
    /// sub-item, visibility, width, the bound data field and the sort order, handed to the editing
    /// control's column by InitializeEditingControl. A change of the sort order or comparer is
    /// reported through the owning collection's FieldPropertyChanged (the cell type sorts again).
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ListColumnInfo : ISerializable, IDeserializationCallback
    {
        private ListHeaderInfo _header = new ListHeaderInfo();
        private DefaultSubItemInfo _defaultSubItem;
        private SortOrder _sortOrder = SortOrder.None;
        private IComparer _sortComparer;
        private bool _visible = true;
        private int? _width;
        private bool? _autoWidth;
        private string _dataPropertyName = string.Empty;
        private DataDisplayType _dataDisplayType = DataDisplayType.Text;

        /// <summary>The width the editing control's column fitted to its content (kept after editing).</summary>
        internal int AutoFitWidth;

        /// <summary>Whether the width came back from an edit (the user resized or fitted the column).</summary>
        internal bool _isCustomWidth;

        internal bool IsBinding;

        internal int BindColumnIndex = -1;

        internal ListColumnCollectionInfo ColumnCollection;

        public ListColumnInfo()
        {
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(ListHeaderInfoConvert))]
        public ListHeaderInfo Header
        {
            get { return _header; }
            set { _header = value ?? new ListHeaderInfo(); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DefaultSubItemInfo DefaultSubItem
        {
            get
            {
                if (_defaultSubItem == null)
                {
                    DefaultSubItem = new DefaultSubItemInfo();
                }
                return _defaultSubItem;
            }
            set
            {
                _defaultSubItem = value ?? new DefaultSubItemInfo();
                _defaultSubItem.OwnerColumn = this;
                _defaultSubItem.Attached = true;
            }
        }

        [DefaultValue(SortOrder.None)]
        public SortOrder SortOrder
        {
            get { return _sortOrder; }
            set
            {
                if (_sortOrder != value)
                {
                    _sortOrder = value;
                    OnFieldPropertyChanged("SortOrder");
                }
            }
        }

        [Browsable(false)]
        [DefaultValue(null)]
        public IComparer SortComparer
        {
            get { return _sortComparer; }
            set
            {
                if (_sortComparer != value)
                {
                    _sortComparer = value;
                    OnFieldPropertyChanged("SortComparer");
                }
            }
        }

        [DefaultValue(true)]
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        public int Width
        {
            get { return _width ?? (AutoWidth && AutoFitWidth > 0 ? AutoFitWidth : ListColumn.DEFAULT_WIDTH); }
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

        /// <summary>Only a set width is saved (a fitted or default one is not).</summary>
        internal bool ShouldSerializeWidth()
        {
            return _width.HasValue;
        }

        /// <summary>The set width; null while none is set.</summary>
        internal int? InternalWidth
        {
            get { return _width; }
            set { _width = value; }
        }

        [DefaultValue(false)]
        public bool AutoWidth
        {
            get { return _autoWidth ?? false; }
            set
            {
                _autoWidth = value;
                if (value)
                {
                    _width = null;
                }
            }
        }

        [DefaultValue("")]
        public string DataPropertyName
        {
            get { return _dataPropertyName; }
            set { _dataPropertyName = value ?? string.Empty; }
        }

        [DefaultValue(DataDisplayType.Text)]
        public DataDisplayType DataDisplayType
        {
            get { return _dataDisplayType; }
            set { _dataDisplayType = value; }
        }

        /// <summary>Clears the sort order without reporting it (the cell type could not sort by the column).</summary>
        internal void InternalResetSortOrder()
        {
            _sortOrder = SortOrder.None;
        }

        private void OnFieldPropertyChanged(string propertyName)
        {
            if (ColumnCollection != null)
            {
                ColumnCollection.OnFieldPropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        internal ListColumnInfo Clone()
        {
            ListColumnInfo clone = (ListColumnInfo)MemberwiseClone();
            clone._header = _header.Clone();
            clone.ColumnCollection = null;
            if (_defaultSubItem != null)
            {
                clone.DefaultSubItem = _defaultSubItem.Clone();
            }
            return clone;
        }

        /// <summary>Sets the editing control's column to these settings.</summary>
        internal void InitializeEditingControl(ListColumn column)
        {
            _header.InitializeEditingControl(column.Header);
            if (_defaultSubItem != null)
            {
                _defaultSubItem.InitializeEditingControl(column.DefaultSubItem);
            }
            column.Visible = _visible;
            column.AutoWidth = AutoWidth;
            column.InternalWidth = _width;
            column.AutoFitWidth = AutoFitWidth;
            column.DataPropertyName = _dataPropertyName;
            column.DataDisplayType = _dataDisplayType;
            column.IsBinding = IsBinding;
            column.BindColumnIndex = BindColumnIndex;
            column.SortComparer = _sortComparer;
            column.SortOrder = _sortOrder;
        }

        protected ListColumnInfo(SerializationInfo info, StreamingContext context)
        {
            int saveVersion = info.GetInt32("ListColumnInfo_saveVersion");
            _header = (ListHeaderInfo)info.GetValue("_header", typeof(ListHeaderInfo));
            _defaultSubItem = (DefaultSubItemInfo)info.GetValue("_defaultSubItem", typeof(DefaultSubItemInfo));
            _sortOrder = (SortOrder)info.GetValue("_sortOrder", typeof(SortOrder));
            _visible = info.GetBoolean("_visible");
            _width = (int?)info.GetValue("_width", typeof(int?));
            _autoWidth = (bool?)info.GetValue("_autoWidth", typeof(bool?));
            AutoFitWidth = info.GetInt32("AutoFitWidth");
            _isCustomWidth = info.GetBoolean("_isCustomWidth");
            _dataPropertyName = info.GetString("_dataPropertyName");
            _dataDisplayType = (DataDisplayType)info.GetValue("_dataDisplayType", typeof(DataDisplayType));
            IsBinding = info.GetBoolean("IsBinding");
            BindColumnIndex = info.GetInt32("BindColumnIndex");
        }

        /// <summary>The default sub-item does not save its column: it is given back here.</summary>
        void IDeserializationCallback.OnDeserialization(object sender)
        {
            if (_defaultSubItem != null)
            {
                DefaultSubItem = _defaultSubItem;
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ListColumnInfo_saveVersion", 1);
            info.AddValue("_header", _header);
            info.AddValue("_defaultSubItem", DefaultSubItem);
            info.AddValue("_sortOrder", _sortOrder);
            info.AddValue("_visible", _visible);
            info.AddValue("_width", _width, typeof(int?));
            info.AddValue("_autoWidth", _autoWidth, typeof(bool?));
            info.AddValue("AutoFitWidth", AutoFitWidth);
            info.AddValue("_isCustomWidth", _isCustomWidth);
            info.AddValue("_dataPropertyName", _dataPropertyName);
            info.AddValue("_dataDisplayType", _dataDisplayType);
            info.AddValue("IsBinding", IsBinding);
            info.AddValue("BindColumnIndex", BindColumnIndex);
        }
    }
}
