using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.Win.Views;
using GrapeCity.Win.Views.MVC;
using DataDisplayType = GrapeCity.Win.Editors.DataDisplayType;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// The column's data and width part: its default sub-item, visibility and width (set, or
    /// fitted to its content with AutoWidth), the data field it shows in a bound list and how it
    /// shows it, and the sort a click on its header starts.
    /// </summary>
    public partial class ListColumn
    {
        /// <summary>The width of a column whose width is neither set nor fitted.</summary>
        internal static readonly int DEFAULT_WIDTH = GrapeCity.Framework.Spread.InputMan.CellType.Views.DpiHelper.ScaleX(100);

        private DefaultSubItem _defaultSubItem;
        private bool? _visible;
        private int? _width;
        private int _autoFitWidth;
        private bool? _autoWidth;
        private string _dataPropertyName = string.Empty;
        private DataDisplayType? _dataDisplayType;

        /// <summary>Whether the column comes from the bound data source.</summary>
        internal bool IsBinding;

        /// <summary>The index of the data source field the column shows; -1 for none.</summary>
        internal int BindColumnIndex = -1;

        /// <summary>The collection the bound list last put the column in.</summary>
        internal ListColumnCollection ColumnCollection;

        /// <summary>Compares the column's sub-item values when the list sorts by it; null for the default comparison.</summary>
        internal IComparer SortComparer;

        /// <summary>The settings the column's sub-items fall back to (and then the list's default column's).</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [SRDescription("ListColumn.DefaultSubItem")]
        public DefaultSubItem DefaultSubItem
        {
            get
            {
                if (_defaultSubItem == null)
                {
                    _defaultSubItem = new DefaultSubItem();
                    _defaultSubItem.OwnerColumn = this;
                    _defaultSubItem.Attached = true;
                    ((INotifyObject)_defaultSubItem).ObjectChanged += Part_ObjectChanged;
                }
                return _defaultSubItem;
            }
        }

        /// <summary>The list's default column, whose settings a column takes while it sets none itself.</summary>
        private DefaultListColumn DefaultColumn
        {
            get { return ListData == null ? null : ListData.DefaultColumn; }
        }

        [SRDescription("ListColumn.Visible")]
        public bool Visible
        {
            get { return _visible ?? (DefaultColumn == null || DefaultColumn.Visible); }
            set
            {
                if (_visible != value)
                {
                    _visible = value;
                    OnLayoutChanged("Visible");
                }
            }
        }

        /// <summary>The width: the set one, else the fitted one while AutoWidth is on, else the default column's.</summary>
        [SRDescription("ListColumn.Width")]
        public int Width
        {
            get
            {
                if (_width.HasValue)
                {
                    return _width.Value;
                }
                if (AutoWidth && _autoFitWidth > 0)
                {
                    return _autoFitWidth;
                }
                return DefaultColumn == null ? DEFAULT_WIDTH : DefaultColumn.Width;
            }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("Width",
                        SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "Width", value, 0));
                }
                InternalWidth = value;
            }
        }

        /// <summary>The set width (null while none is set); the cell type restores widths through it.</summary>
        internal int? InternalWidth
        {
            get { return _width; }
            set
            {
                if (_width != value)
                {
                    _width = value;
                    OnLayoutChanged("Width");
                }
            }
        }

        /// <summary>The width that fits the column's header and sub-item texts; the list measures it while AutoWidth is on.</summary>
        internal int AutoFitWidth
        {
            get { return _autoFitWidth; }
            set
            {
                _autoFitWidth = value;
            }
        }

        /// <summary>Whether the column takes the width that fits its content; turning it on drops a set width.</summary>
        [SRDescription("ListColumn.AutoWidth")]
        public bool AutoWidth
        {
            get { return _autoWidth ?? (DefaultColumn != null && DefaultColumn.AutoWidth); }
            set
            {
                if (_autoWidth != value)
                {
                    _autoWidth = value;
                    if (value)
                    {
                        _width = null;
                    }
                    OnLayoutChanged("AutoWidth");
                }
            }
        }

        /// <summary>The auto width set on the column itself; null while it takes the default column's.</summary>
        internal bool? InternalAutoWidth
        {
            get { return _autoWidth; }
        }

        [DefaultValue("")]
        [SRDescription("ListColumn.DataPropertyName")]
        public string DataPropertyName
        {
            get { return _dataPropertyName; }
            set
            {
                value = value ?? string.Empty;
                if (_dataPropertyName != value)
                {
                    _dataPropertyName = value;
                    if (ListData != null)
                    {
                        ListData.OnDataPropertyNameChanged(this);
                    }
                }
            }
        }

        /// <summary>Whether the column's values show as text or as images.</summary>
        [SRDescription("ListColumn.DataDisplayType")]
        public DataDisplayType DataDisplayType
        {
            get { return _dataDisplayType ?? (DefaultColumn == null ? DataDisplayType.Text : DefaultColumn.DataDisplayType); }
            set
            {
                if (_dataDisplayType != value)
                {
                    _dataDisplayType = value;
                    OnObjectChanged(new ObjectChangedEventArgs("DataDisplayType", true));
                }
            }
        }

        /// <summary>
        /// A click on the header: the list sorts by this column, ascending first, then reversing
        /// at each further click.
        /// </summary>
        internal void MouseDownSort()
        {
            Sort(SortOrder == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending, SortComparer);
        }

        /// <summary>Sorts the list by this column in the order (None: back in the order the items were added), with the comparer or the default comparison.</summary>
        internal void Sort(SortOrder sortOrder, IComparer comparer)
        {
            SortOrder = sortOrder;
            SortComparer = comparer;
            if (ListData == null)
            {
                return;
            }
            int index = ListData.Columns.IndexOf(this);
            ListData.SortColumnIndex = index;
            ListData.Items.Sort(index, sortOrder, comparer);
        }

        private void OnLayoutChanged(string propertyName)
        {
            if (ListData != null)
            {
                ListData.PerformLayout();
            }
            OnObjectChanged(new ObjectChangedEventArgs(propertyName, true));
        }
    }
}
