using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Views.MVC;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// The model of a list (GcListBox, the combo boxes' drop-down lists): its items, columns and
    /// the settings they inherit. It is the list render's module: every change is raised as an
    /// object change whose DirtyParts is the property name ("Font", ...) or the changed part.
    /// This part holds the appearance the item templates inherit (fore colour, font, image list)
    /// and the templates themselves.
    /// </summary>
    internal partial class ListData : INotifyObject
    {
        private Color _foreColor = SystemColors.WindowText;
        private Font _font = Control.DefaultFont;
        private ImageList _imageList;
        private ItemTemplateCollection _itemTemplates;
        private ObjectChangedEventHandler _objectChanged;

        /// <summary>The text colour of items (and of templates that set none).</summary>
        public Color ForeColor
        {
            get { return _foreColor; }
            set
            {
                if (_foreColor != value)
                {
                    _foreColor = value;
                    OnObjectChanged(new ObjectChangedEventArgs("ForeColor", true));
                }
            }
        }

        /// <summary>The font of items (and of templates that set none).</summary>
        public Font Font
        {
            get { return _font; }
            set
            {
                if (!Equals(_font, value))
                {
                    _font = value;
                    OnObjectChanged(new ObjectChangedEventArgs("Font", true));
                }
            }
        }

        /// <summary>The images that items, templates and column headers name by index or key.</summary>
        public ImageList ImageList
        {
            get { return _imageList; }
            set
            {
                if (!ReferenceEquals(_imageList, value))
                {
                    _imageList = value;
                    OnObjectChanged(new ObjectChangedEventArgs("ImageList", true));
                }
            }
        }

        /// <summary>
        /// The templates items take by position (item i uses template i % count). The list owns the
        /// collection it holds; a change inside it is raised as a change of the list.
        /// </summary>
        public ItemTemplateCollection ItemTemplates
        {
            get
            {
                if (_itemTemplates == null)
                {
                    AttachItemTemplates(new ItemTemplateCollection());
                }
                return _itemTemplates;
            }
            set
            {
                if (!ReferenceEquals(_itemTemplates, value))
                {
                    if (_itemTemplates != null)
                    {
                        ((INotifyObject)_itemTemplates).ObjectChanged -= ItemTemplates_ObjectChanged;
                        _itemTemplates.Owner = null;
                    }
                    _itemTemplates = null;
                    AttachItemTemplates(value ?? new ItemTemplateCollection());
                    OnObjectChanged(new ObjectChangedEventArgs(_itemTemplates, true));
                }
            }
        }

        internal int ItemTemplateCount
        {
            get { return _itemTemplates == null ? 0 : _itemTemplates.Count; }
        }

        internal bool HasItemTemplates
        {
            get { return ItemTemplateCount > 0; }
        }

        private void AttachItemTemplates(ItemTemplateCollection templates)
        {
            _itemTemplates = templates;
            _itemTemplates.Owner = this;
            ((INotifyObject)_itemTemplates).ObjectChanged += ItemTemplates_ObjectChanged;
        }

        private void ItemTemplates_ObjectChanged(object sender, ObjectChangedEventArgs e)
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
