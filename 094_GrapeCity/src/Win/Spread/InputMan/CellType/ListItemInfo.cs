using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// The cell type's serializable mirror of a list item (ListItem): its sub-items and the
    /// settings set on it, handed to the editing control's item by InitializeEditingControl. An
    /// unset colour, font, height, indent or auto height stays unset in the editing control, which
    /// then takes the list's.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [DefaultProperty("Text")]
    public class ListItemInfo : ISerializable, IDeserializationCallback
    {
        private SubItemCollectionInfo _subItems;

        /// <summary>The sub-items read back, put into a new collection once the whole object graph is read (OnDeserialization).</summary>
        [NonSerialized]
        private SubItemInfo[] _loadedSubItems;
        private Color? _backColor;
        private Color? _foreColor;
        private Font _font;
        private int? _height;
        private int? _indent;
        private bool? _autoItemHeight;
        private object _image;
        private GradientEffect _gradientEffect;
        private bool _visible = true;
        private bool _enabled = true;
        private bool _checked;
        private object _tag;
        private string _toolTipText = string.Empty;

        /// <summary>The item's position when it was added: sorting with SortOrder.None restores it.</summary>
        internal int OriginalIndex = -1;

        /// <summary>The collection the item is in; a locked one refuses sub-item changes.</summary>
        internal ListItemCollectionInfo ItemCollection;

        public ListItemInfo()
        {
        }

        public ListItemInfo(params object[] subItems)
        {
            SubItems.AddRange(subItems);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [MergableProperty(false)]
        public SubItemCollectionInfo SubItems
        {
            get
            {
                if (_subItems == null)
                {
                    _subItems = new SubItemCollectionInfo(this);
                }
                return _subItems;
            }
        }

        /// <summary>The first sub-item's value as text (setting it adds a sub-item when there is none); saved with the sub-items.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Text
        {
            get
            {
                object value = SubItems.Count > 0 ? SubItems[0].Value : null;
                return value == null ? string.Empty : value.ToString();
            }
            set
            {
                if (SubItems.Count == 0)
                {
                    SubItems.Add(new SubItemInfo());
                }
                SubItems[0].Value = value;
            }
        }

        public Color BackColor
        {
            get { return _backColor ?? Color.Empty; }
            set { _backColor = value.IsEmpty ? Color.Transparent : value; }
        }

        public Color ForeColor
        {
            get { return _foreColor ?? Color.Empty; }
            set { _foreColor = value; }
        }

        [DefaultValue(null)]
        public Font Font
        {
            get { return _font; }
            set { _font = value; }
        }

        public int Height
        {
            get { return _height ?? ListItem.DEFAULT_ITEM_HEIGHT; }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("Height",
                        SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "Height", value, 0));
                }
                _height = Math.Min(value, short.MaxValue);
            }
        }

        public int Indent
        {
            get { return _indent ?? 0; }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("Indent",
                        SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "Indent", value.ToString(), 0));
                }
                _indent = value;
            }
        }

        public bool AutoItemHeight
        {
            get { return _autoItemHeight ?? true; }
            set { _autoItemHeight = value; }
        }

        [DefaultValue(null)]
        public object Image
        {
            get { return _image; }
            set { _image = value; }
        }

        [DefaultValue(null)]
        public GradientEffect GradientEffect
        {
            get { return _gradientEffect; }
            set { _gradientEffect = value; }
        }

        [DefaultValue(true)]
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        [DefaultValue(true)]
        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        [DefaultValue(false)]
        public bool Checked
        {
            get { return _checked; }
            set { _checked = value; }
        }

        [DefaultValue(null)]
        [TypeConverter(typeof(StringConverter))]
        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        [DefaultValue("")]
        public string ToolTipText
        {
            get { return _toolTipText; }
            set { _toolTipText = value ?? string.Empty; }
        }

        // Only the settings set on the item are saved; the others stay unset (the editing list's apply).
        internal bool ShouldSerializeBackColor() { return _backColor.HasValue; }
        internal bool ShouldSerializeForeColor() { return _foreColor.HasValue; }
        internal bool ShouldSerializeHeight() { return _height.HasValue; }
        internal bool ShouldSerializeIndent() { return _indent.HasValue; }
        internal bool ShouldSerializeAutoItemHeight() { return _autoItemHeight.HasValue; }

        internal ListItemInfo Clone()
        {
            ListItemInfo clone = (ListItemInfo)MemberwiseClone();
            clone.ItemCollection = null;
            clone._subItems = _subItems == null ? null : _subItems.Clone(clone);
            if (_gradientEffect != null)
            {
                clone._gradientEffect = (GradientEffect)_gradientEffect.Clone();
            }
            return clone;
        }

        /// <summary>
        /// Sets the editing control's item to these settings; with needToClear the item's
        /// sub-items are made anew from these (values included), else the existing ones take the
        /// sub-items' layout settings only.
        /// </summary>
        internal void InitializeEditingControl(ListItem item, bool needToClear)
        {
            if (needToClear)
            {
                SubItem[] subItems = new SubItem[SubItems.Count];
                for (int i = 0; i < subItems.Length; i++)
                {
                    subItems[i] = new SubItem();
                    SubItems[i].InitializeEditingControl(subItems[i], true);
                }
                item.SubItems.Clear();
                item.SubItems.AddRange(subItems);
            }
            else
            {
                for (int i = 0; i < SubItems.Count && i < item.SubItems.Count; i++)
                {
                    SubItems[i].InitializeEditingControl(item.SubItems[i], false);
                }
            }
            if (_backColor.HasValue) item.BackColor = _backColor.Value; else item.ResetBackColor();
            if (_foreColor.HasValue) item.ForeColor = _foreColor.Value; else item.ResetForeColor();
            if (_font != null) item.Font = _font; else item.ResetFont();
            if (_height.HasValue) item.Height = _height.Value; else item.ResetHeight();
            if (_indent.HasValue) item.Indent = _indent.Value; else item.ResetIndent();
            if (_autoItemHeight.HasValue) item.AutoItemHeight = _autoItemHeight.Value; else item.ResetAutoItemHeight();
            item.Image = _image;
            item.GradientEffect = _gradientEffect == null ? null : (GradientEffect)_gradientEffect.Clone();
            item.Visible = _visible;
            item.Enabled = _enabled;
            item.Checked = _checked;
            item.Tag = _tag;
            item.ToolTipText = _toolTipText;
        }

        protected ListItemInfo(SerializationInfo info, StreamingContext context)
        {
            int saveVersion = info.GetInt32("ListItemInfo_saveVersion");
            _loadedSubItems = (SubItemInfo[])info.GetValue("_subItems", typeof(SubItemInfo[]));
            _backColor = (Color?)info.GetValue("_backColor", typeof(Color?));
            _foreColor = (Color?)info.GetValue("_foreColor", typeof(Color?));
            _font = (Font)info.GetValue("_font", typeof(Font));
            _height = (int?)info.GetValue("_height", typeof(int?));
            _indent = (int?)info.GetValue("_indent", typeof(int?));
            _autoItemHeight = (bool?)info.GetValue("_autoItemHeight", typeof(bool?));
            _image = info.GetValue("_image", typeof(object));
            _gradientEffect = (GradientEffect)info.GetValue("_gradientEffect", typeof(GradientEffect));
            _visible = info.GetBoolean("_visible");
            _enabled = info.GetBoolean("_enabled");
            _checked = info.GetBoolean("_checked");
            _tag = info.GetValue("_tag", typeof(object));
            _toolTipText = info.GetString("_toolTipText");
            OriginalIndex = info.GetInt32("OriginalIndex");
        }

        /// <summary>
        /// The sub-items are saved as an array (their collection saves no owner): they go into a
        /// new collection of this item, so they know their item (and its lock) again.
        /// </summary>
        void IDeserializationCallback.OnDeserialization(object sender)
        {
            if (_loadedSubItems != null)
            {
                _subItems = new SubItemCollectionInfo(this);
                foreach (SubItemInfo subItem in _loadedSubItems)
                {
                    _subItems.AddForDataBinding(subItem);
                }
                _loadedSubItems = null;
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ListItemInfo_saveVersion", 1);
            info.AddValue("_subItems", SubItems.ToArray());
            info.AddValue("_backColor", _backColor, typeof(Color?));
            info.AddValue("_foreColor", _foreColor, typeof(Color?));
            info.AddValue("_font", _font);
            info.AddValue("_height", _height, typeof(int?));
            info.AddValue("_indent", _indent, typeof(int?));
            info.AddValue("_autoItemHeight", _autoItemHeight, typeof(bool?));
            info.AddValue("_image", _image);
            info.AddValue("_gradientEffect", _gradientEffect);
            info.AddValue("_visible", _visible);
            info.AddValue("_enabled", _enabled);
            info.AddValue("_checked", _checked);
            info.AddValue("_tag", _tag);
            info.AddValue("_toolTipText", _toolTipText);
            info.AddValue("OriginalIndex", OriginalIndex);
        }
    }
}
