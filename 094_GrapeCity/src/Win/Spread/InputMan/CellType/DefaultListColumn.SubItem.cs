using System.ComponentModel;
using GrapeCity.Win.Views.MVC;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>The default column's sub-item settings: the last step of every sub-item's lookup (it has no OwnerColumn).</summary>
    public partial class DefaultListColumn
    {
        private DefaultSubItem _defaultSubItem;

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
    }
}
