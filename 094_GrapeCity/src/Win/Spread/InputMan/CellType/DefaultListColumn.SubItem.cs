using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.Win.Views.MVC;
using DataDisplayType = GrapeCity.Win.Editors.DataDisplayType;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// The default column's column settings: the sub-item settings every sub-item ends its lookup
    /// with (the default sub-item has no OwnerColumn), and the width, auto width, visibility and
    /// data display type every column takes while it sets none itself.
    /// </summary>
    public partial class DefaultListColumn
    {
        private DefaultSubItem _defaultSubItem;
        private int _width = ListColumn.DEFAULT_WIDTH;
        private bool _autoWidth;
        private bool _visible = true;
        private DataDisplayType _dataDisplayType = DataDisplayType.Text;
        private SortOrder _sortOrder = SortOrder.None;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [SRDescription("ListColumn.DefaultSubItem")]
        public DefaultSubItem DefaultSubItem
        {
            get
            {
                if (_defaultSubItem == null)
                {
                    _defaultSubItem = new DefaultSubItem();
                    _defaultSubItem.Attached = true;
                    ((INotifyObject)_defaultSubItem).ObjectChanged += Part_ObjectChanged;
                }
                return _defaultSubItem;
            }
        }

        [SRDescription("ListColumn.Width")]
        public int Width
        {
            get { return _width; }
            set { SetLayoutValue(ref _width, value, "Width"); }
        }

        [DefaultValue(false)]
        [SRDescription("ListColumn.AutoWidth")]
        public bool AutoWidth
        {
            get { return _autoWidth; }
            set { SetLayoutValue(ref _autoWidth, value, "AutoWidth"); }
        }

        [DefaultValue(true)]
        [SRDescription("ListColumn.Visible")]
        public bool Visible
        {
            get { return _visible; }
            set { SetLayoutValue(ref _visible, value, "Visible"); }
        }

        [DefaultValue(DataDisplayType.Text)]
        [SRDescription("ListColumn.DataDisplayType")]
        public DataDisplayType DataDisplayType
        {
            get { return _dataDisplayType; }
            set { SetLayoutValue(ref _dataDisplayType, value, "DataDisplayType"); }
        }

        [DefaultValue(SortOrder.None)]
        public SortOrder SortOrder
        {
            get { return _sortOrder; }
            set { _sortOrder = value; }
        }

        /// <summary>Whether nothing of the default column differs from a new one (then the designer does not save it).</summary>
        internal bool IsDefault()
        {
            return _width == ListColumn.DEFAULT_WIDTH && !_autoWidth && _visible &&
                _dataDisplayType == DataDisplayType.Text && _sortOrder == SortOrder.None &&
                !_header.ShouldSerializeSelf() && (_defaultSubItem == null || !_defaultSubItem.ShouldSerializeSelf());
        }

        private void SetLayoutValue<T>(ref T field, T value, string name)
        {
            if (!System.Collections.Generic.EqualityComparer<T>.Default.Equals(field, value))
            {
                field = value;
                if (ListData != null)
                {
                    ListData.PerformLayout();
                }
                OnObjectChanged(new GrapeCity.Win.Views.MVC.ObjectChangedEventArgs(name, true));
            }
        }
    }
}
