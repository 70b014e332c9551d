/*
 * Models one entry of a list cell type: sub item values plus appearance, height, indent, check
 * state, visibility and selection state. Most appearance values are stored as nullable boxed
 * overrides. When no override is set, the getters fall back to the item template picked for this
 * item's index, then to the owning ListData, then to system defaults. Every state change goes
 * through OnObjectChanged. That method first reports the property name and a redraw flag to
 * ListData.ProcessListItemChanged, then raises the ObjectChanged event. Visibility combines the
 * item's own Visible flag with a per-item auto-filter flag, and the effective result,
 * ActualVisible, also decides whether a change needs a redraw.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Spread.InputMan.CellType.Design;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using System.Drawing.Design;
using GrapeCity.Win.Views.MVC;
using GrapeCity.Win.Views;
namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// Represents an item in a <see cref="ListType"/>.
    /// </summary>
    [DefaultPropertyAttribute("Text")]
    public class ListItem : INotifyObject
    {
        #region fields
        /// <summary>
        /// Appearance overrides are kept as boxed objects so that null can mean "not set, inherit
        /// from the template or ListData". The ShouldSerialize and Reset methods rely on that null.
        /// </summary>
        object _backColor;
        internal object _foreColor;
        internal object _font;
        GradientEffect _gradientEffect;
        object _height;
        object _indent;
        object _image;

        /// <summary>
        /// Holds the automatically calculated height, used while AutoItemHeight is true and the
        /// list is not bound. It is forced to 0 whenever the item becomes hidden by Visible or by
        /// the filter.
        /// </summary>
        int _autoHeight = DEFAULT_ITEM_HEIGHT;
        bool _visible = true;

        bool _selected;
        bool _focused;
        /// <summary>
        /// Only Location and Y are kept here. Bounds recomputes the width and height on every read.
        /// </summary>
        Rectangle _bounds;
        bool _enabled = true;

        object _tag;
        string _toolTipText = "";
        object _autoItemHeight;

        SubItemCollection _subItems;
        ListItemCollection _itemCollection;
        CheckState _checkState = CheckState.Unchecked;
        ComponentState _checkBoxState;
        internal ListData ListData;
        /// <summary>
        /// Position of the item in its list; -1 means not placed. It selects the rotating item
        /// template and the per-row entries of the binding height and Y coordinate tables.
        /// </summary>
        internal int Index;
        int _originalIndex = -1;
        internal int BindingRowIndex = -1;
        #endregion

        /// <summary>
        /// Set by the auto filter. It only affects ActualVisible while ListData.AutoFilter is
        /// active.
        /// </summary>
        bool _visibleByFilter = true;

        #region constructor
        public ListItem(SubItem subItem)
        {
            this.SubItems.Add(subItem);
        }
        public ListItem(SubItem[] subItems)
        {
            this.SubItems.AddRange(subItems);
        }
        /// <summary>
        /// Each argument becomes one sub item through SubItemCollection.AddRange, in argument
        /// order.
        /// </summary>
        public ListItem(params object[] subItems)
        {
            this.SubItems.AddRange(subItems);
        }
        public ListItem(SubItem[] subItems, object image)
        {
            this.SubItems.AddRange(subItems);
            this.Image = image;
        }
        public ListItem(object[] subItems, object image)
        {
            this.SubItems.AddRange(subItems);
            this.Image = image;
        }
        public ListItem(SubItem[] subItems, int indent, object image)
        {
            this.SubItems.AddRange(subItems);
            this.Indent = indent;
            this.Image = image;
        }
        public ListItem(object[] subItems, int indent, object image)
        {
            this.SubItems.AddRange(subItems);
            this.Indent = indent;
            this.Image = image;
        }
        /// <summary>
        /// Every value goes through its property setter. A negative height therefore throws,
        /// Color.Empty for backColor is stored as Transparent, and Color.Empty for foreColor leaves
        /// the color inherited. The stored height is only used by CalculateItemHeight once
        /// AutoItemHeight evaluates to false.
        /// </summary>
        public ListItem(SubItem[] subItems, int indent, object image, Color backColor, Color foreColor, int height, Font font, GradientEffect gradientEffect, string toolTipText, object tag, bool visible)
        {
            this.SubItems.AddRange(subItems);
            this.Indent = indent;
            this.Image = image;
            this.BackColor = backColor;
            this.ForeColor = foreColor;
            this.Height = height;
            this.Font = font;
            this.GradientEffect = gradientEffect;
            this.ToolTipText = toolTipText;
            this.Tag = tag;
            this.Visible = visible;
        }
        public ListItem(object[] subItems, int indent, object image, Color backColor, Color foreColor, int height, Font font, GradientEffect gradientEffect, string toolTipText, object tag, bool visible)
        {
            this.SubItems.AddRange(subItems);
            this.Indent = indent;
            this.Image = image;
            this.BackColor = backColor;
            this.ForeColor = foreColor;
            this.Height = height;
            this.Font = font;
            this.GradientEffect = gradientEffect;
            this.ToolTipText = toolTipText;
            this.Tag = tag;
            this.Visible = visible;
        }
        /// <summary>
        /// The Text setter creates the first sub item, because the collection starts empty.
        /// </summary>
        public ListItem(string text)
        {
            this.Text = text;
        }
        public ListItem()
        {
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the background color of an item in a <see cref="ListType"/>.
        /// </summary>
        /// <value>
        /// A <see cref="Color"/> that represents the background color.
        /// </value>
        [SRDescription("ListItem.BackColor")]
        public virtual Color BackColor
        {
            get
            {
                // An explicit override wins. Because the setter turns Empty into Transparent, a
                // stored value is never Empty in practice, and clearing the override needs
                // ResetBackColor.
                if (_backColor != null && (Color)_backColor != Color.Empty)
                    return (Color)_backColor;

                ItemTemplate itemTemplate = this.ItemTemplate;
                if (itemTemplate != null)
                    return itemTemplate.BackColor;

                // Unlike ForeColor and Font, there is no ListData fallback; without an override or
                // a template the item is transparent.
                return Color.Transparent;
            }
            set
            {
                // Setting Color.Empty stores Transparent rather than clearing the override, so the
                // template's back color stops applying.
                if (value.IsEmpty)
                    value = Color.Transparent;

                if (_backColor == null || (_backColor != null && (Color)_backColor != value))
                {
                    _backColor = value;
                    OnObjectChanged(new ObjectChangedEventArgs("BackColor", IsNeedRedraw("BackColor")));
                }
            }
        }

        /// <summary>
        /// Gets or sets the foreground color of an item in a <see cref="ListType"/>.
        /// </summary>
        /// <value>
        /// A <see cref="Color"/> that represents the foreground color.
        /// </value>
        [SRDescription("ListItem.ForeColor")]
        public virtual Color ForeColor
        {
            get
            {
                if (_foreColor != null && (Color)_foreColor != Color.Empty)
                    return (Color)_foreColor;

                ItemTemplate itemTemplate = this.ItemTemplate;
                if (itemTemplate != null)
                    return itemTemplate.ForeColor;

                if (ListData != null)
                    return ListData.ForeColor;

                return SystemColors.WindowText;
            }
            set
            {
                // Here Color.Empty removes the override, so the getter falls back again to the
                // template, then ListData, then WindowText. An event is raised only if an override
                // was actually removed.
                if (value.IsEmpty)
                {
                    if (_foreColor != null)
                    {
                        _foreColor = null;
                        OnObjectChanged(new ObjectChangedEventArgs("ForeColor", IsNeedRedraw("ForeColor")));
                    }
                    return;
                }

                if (_foreColor == null || (_foreColor != null && (Color)_foreColor != value))
                {
                    _foreColor = value;
                    OnObjectChanged(new ObjectChangedEventArgs("ForeColor", IsNeedRedraw("ForeColor")));
                }
            }
        }

        /// <summary>
        /// Gets or sets the font of an item in a <see cref="ListType"/>.
        /// </summary>
        /// <value>
        /// A <see cref="Font"/> that represents the font.
        /// </value>
        [SRDescription("ListItem.Font")]
        public virtual Font Font
        {
            get
            {
                if (_font != null)
                    return (Font)_font;

                ItemTemplate itemTemplate = this.ItemTemplate;
                if (itemTemplate != null)
                    return itemTemplate.Font;

                if (ListData != null)
                    return ListData.Font;

                return Control.DefaultFont;
            }
            set
            {
                // The comparison is by reference, so assigning an equal but separate Font instance
                // still counts as a change. Assigning null clears the override so the getter falls
                // through to the template chain.
                if (_font == null || (_font != null && !Object.ReferenceEquals((Font)_font, value)))
                {
                    _font = value;
                    OnObjectChanged(new ObjectChangedEventArgs("Font", IsNeedRedraw("Font")));
                }
            }
        }

        /// <summary>
        /// Gets or sets the height of an item in a <see cref="ListType"/>.
        /// </summary>
        /// <value>
        /// A value that indicates the height of an item.
        /// </value>
        [SRDescription("ListItem.Height")]
        public int Height
        {
            get
            {
                return CalculateItemHeight();
            }
            set
            {
                // Negative heights are rejected. Values above Int16.MaxValue are clamped rather
                // than rejected, so 40000 is stored as 32767.
                if (value < 0)
                    throw new System.ArgumentOutOfRangeException("Height", SR.GetString(@"ArgumentOutOfRangeException.InvalidLowBoundArgument", "Height", value.ToString(), 0));
                if (value > Int16.MaxValue)
                {
                    value = Int16.MaxValue;
                }
                if (_height == null || (_height != null && (int)_height != value))
                {
                    _height = value;
                    OnObjectChanged(new ObjectChangedEventArgs("Height", IsNeedRedraw("Height")));
                }
            }
        }
        /// <summary>
        /// 计算item的高度
        /// </summary>
        private int CalculateItemHeight()
        {
            // Resolution order: the auto height comes first, then an explicit override, then the
            // template, then the default. The first three cases are shown below.
            int index = this.Index;
            bool autoItemHeight = this.AutoItemHeight;

            //自动计算高度且item处于listdata中
            if (autoItemHeight)
            {
                if (ListData != null && ListData.IsBinding && index != -1)
                {
                    return ListData.BindingData.ItemHeightCollection[index];
                }
                return this.AutoHeight;
            }

            if (_height != null)
            {
                return (int)_height;
            }

            ItemTemplate it = this.ItemTemplate;
            // At this point autoItemHeight is false, so the template's height is only taken from a
            // template whose own AutoItemHeight is also false. Otherwise the default height is
            // used.
            if (it != null && autoItemHeight == it.AutoItemHeight)
            {
                return it.Height;
            }
            return DEFAULT_ITEM_HEIGHT;
        }

        /// <summary>
        /// 内部使用,用于item自动计算高度.
        /// </summary>
        internal static int DEFAULT_ITEM_HEIGHT = ItemTemplate.DEFAULT_HEIGHT;
        /// <summary>
        /// 绘制时item之间的间隔
        /// </summary>
        internal static int ITEM_MARGIN = 1;
        /// <summary>
        /// Gets or sets a value indicating whether the item is visible in a <see cref="ListType"/>.
        /// </summary>
        /// <value>
        /// trueWhether the item is visible; otherwise, false.
        /// </value>
        [SRDescription("ListItem.Visible")]
        public bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                // ActualVisible is captured before the change so the event fires only when
                // effective visibility flips. If the auto filter is active and has already hidden
                // the item, setting Visible to false leaves ActualVisible false, and no event is
                // raised.
                if (_visible != value)
                {
                    bool actualVisibleOld = this.ActualVisible;
                    _visible = value;
                    if (value == false)
                    {
                        _autoHeight = 0;
                    }
                    if (this.ListData != null)
                    {
                        // Any change to Visible makes ListData close its auto filter, even when
                        // the effective visibility does not change.
                        this.ListData.NotifyCloseAutoFilter();
                    }
                    //如果通过_visible设置的值通过计算ActualVisible和以前是不一样的.
                    if (actualVisibleOld != this.ActualVisible)
                    {
                        this.OnObjectChanged(new ObjectChangedEventArgs("Visible", IsNeedRedraw("Visible")));
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the item image.
        /// </summary>
        /// <value>
        /// An <see cref="Image"/> that is the image of an item.
        /// </value>
        [EditorAttribute("GrapeCity.Win.Spread.InputMan.CellType.Design.ImageObjectEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(UITypeEditor))]
        [ImageListMemberInfo(@"ListData.ImageList")]
        [TypeConverter(typeof(GrapeCity.Win.Spread.InputMan.CellType.Design.ImageObjectTypeConverter))]
        [SRDescription("ListItem.Image")]
        public virtual object Image
        {
            get
            {
                if (_image != null)
                    return _image;
                ItemTemplate itemTemplate = this.ItemTemplate;
                if (itemTemplate != null)
                    return itemTemplate.Image;
                else
                    return null;
            }
            set
            {
                // The comparison is by reference on the object, so an Image object or an image
                // list index boxed anew counts as a change.
                if (_image == null || (_image != null && _image != value))
                {
                    _image = value;
                    OnObjectChanged(new ObjectChangedEventArgs("Image", IsNeedRedraw("Image")));
                }
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether a <see cref="ListItem"/> is checked.
        /// </summary>
        /// <value>
        /// trueTrue if the item is checked; otherwise, false.
        /// </value>
        [DefaultValue(false)]
        [SRDescription("ListItem.Checked")]
        public bool Checked
        {
            get
            {
                // Indeterminate counts as checked, so setting Checked to true on an indeterminate
                // item returns early and keeps it indeterminate.
                return CheckState != CheckState.Unchecked;
            }
            set
            {
                if (Checked == value)
                    return;

                CheckState newCheckState = value ? CheckState.Checked : CheckState.Unchecked;

                // ListData receives an ItemCheckEventArgs carrying the current and proposed
                // states. The state finally stored is whatever e.NewValue holds afterwards, so a
                // handler can veto or change the new state.
                if (this.ListData != null)
                {
                    int index = this.ListData.Items.IndexOf(this);
                    ItemCheckEventArgs e = new ItemCheckEventArgs(index, newCheckState, this.CheckState);
                    this.ListData.OnItemCheck(this, e);
                    newCheckState = e.NewValue;
                }

                // The field is written directly instead of through CheckState, so the change is
                // reported under the name "Checked".
                _checkState = newCheckState;
                OnObjectChanged(new ObjectChangedEventArgs("Checked", IsNeedRedraw("Checked")));
            }
        }
        /// <summary>
        /// Indicates the indent count of an item in a <see cref="ListType"/>.
        /// </summary>
        /// <value>
        /// A value that indicates the indent count of an item.
        /// </value>
        [SRDescription("ListItem.Indent")]
        public int Indent
        {
            get
            {
                if (_indent != null)
                    return (int)_indent;

                ItemTemplate itemTemplate = this.ItemTemplate;
                if (itemTemplate != null)
                    return itemTemplate.Indent;

                return 0;
            }
            set
            {
                if (_indent == null || (_indent != null && (int)_indent != value))
                {

                    if (value < 0 || value > Int32.MaxValue)
                        throw new System.ArgumentOutOfRangeException("Indent", SR.GetString(@"ArgumentOutOfRangeException.InvalidLowBoundArgument", "Indent", value.ToString(), 0));

                    // A detached item stores the indent silently, with no change notification.
                    if (ListData == null)
                    {
                        _indent = value;
                        return;
                    }

                    // ListData is told before the field changes, so during the call Indent still
                    // returns the old value while the new one is passed as an argument.
                    this.ListData.ProcessListItemIndentChanging(this, value);
                    _indent = value;
                    OnObjectChanged(new ObjectChangedEventArgs("Indent", IsNeedRedraw("Indent")));
                }
            }
        }
        /// <summary>
        /// Gets or sets the text associated with the first <see cref="SubItem"/> in a <see cref="ListItem"/>.
        /// </summary>
        /// <value>
        /// A <see cref="string"/> object that represents the text of an item in a <see cref="ListType"/>.
        /// </value>
        [DefaultValue("")]
        [EditorAttribute("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [SRDescription("ListItem.Text")]
        public string Text
        {
            get
            {
                // Text is the string form of the first sub item's value. It is empty when there
                // are no sub items or the value is null.
                if (SubItems.Count > 0)
                {
                    if (SubItems[0].Value != null)
                        return SubItems[0].Value.ToString();
                    else
                        return "";
                }
                else
                    return "";
            }
            set
            {
                // The early return needs an existing sub item. On a fresh item, setting "" still
                // creates the first sub item even though Text already returned "".
                if (this.Text == value && SubItems.Count > 0)
                {
                    return;
                }
                if (ListData != null)
                {
                    // Editing the text makes ListData close its auto filter before the value
                    // changes.
                    this.ListData.NotifyCloseAutoFilter();
                }

                if (SubItems.Count == 0)
                    SubItems.Add(new SubItem());

                SubItems[0].Value = value;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether the <see cref="ListItem"/> is enabled.
        /// </summary>
        /// <value>
        /// trueif the item is enabled; otherwise, false.
        /// </value>
        [DefaultValue(true)]
        [SRDescription("ListItem.Enabled")]
        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    OnObjectChanged(new ObjectChangedEventArgs("Enabled", IsNeedRedraw("Enabled")));
                }
            }
        }
        /// <summary>
        /// Gets or sets a value that specifies whether the height of a <see cref="ListItem"/> in a <see cref="ListType"/> is calculated automatically.
        /// </summary>
        /// <value>
        /// trueif the height is calculated automatically; otherwise, false.
        /// </value>
        [SRDescription("ListItem.AutoItemHeight")]
        public bool AutoItemHeight
        {
            get
            {
                // With no override, auto height follows the template. With no template it defaults
                // to true, which is why an untemplated item ignores an explicit Height until
                // AutoItemHeight is set to false.
                if (_autoItemHeight != null)
                    return (bool)_autoItemHeight;
                ItemTemplate it = this.ItemTemplate;
                return it == null || it.AutoItemHeight;
            }
            set
            {
                if (_autoItemHeight == null || (_autoItemHeight != null && (bool)_autoItemHeight != value))
                {
                    _autoItemHeight = value;
                    OnObjectChanged(new ObjectChangedEventArgs("AutoItemHeight", IsNeedRedraw("AutoItemHeight")));
                }
            }
        }
        /// <summary>
        /// Gets the sub item collection in the <see cref="ListItem"/>.
        /// </summary>
        /// <value>
        /// A <see cref="SubItemCollection"/> that represents sub items of the item.
        /// </value>
        [MergablePropertyAttribute(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [SRDescription("ListItem.SubItems")]
        public SubItemCollection SubItems
        {
            get
            {
                // The collection is created on first access and the change handler is attached
                // once, at creation. Every constructor that adds sub items goes through here.
                if (_subItems == null)
                {
                    _subItems = new SubItemCollection(this);
                    _subItems.CollectionChanged += new ListCollectionChangeEventHandler(OnSubItems_CollectionChanged);
                }
                return _subItems;
            }
        }
        /// <summary>
        /// Any structural change to the sub items makes ListData close its auto filter.
        /// </summary>
        void OnSubItems_CollectionChanged(object sender, ListCollectionChangeEventArgs e)
        {
            if (this.ListData != null)
            {
                this.ListData.NotifyCloseAutoFilter();
            }
        }
        [DefaultValue(null)]
        [TypeConverter(typeof(StringConverter))]
        [SRDescription("ListItem.Tag")]
        public object Tag
        {
            get { return _tag; }
            set
            {
                // Tag is stored without raising ObjectChanged; IsNeedRedraw also treats Tag names
                // as not affecting display.
                if (_tag != value)
                {
                    _tag = value;
                }
            }
        }
        /// <summary>
        /// Gets or sets a ToolTip for an item.
        /// </summary>
        /// <value>
        /// A <see cref="string"/> object that specifies the ToolTip for a item when the mouse stays on this item.
        /// </value>
        [DefaultValue("")]
        [SRDescription("ListItem.ToolTipText")]
        public string ToolTipText
        {
            get
            {
                return _toolTipText;
            }
            set
            {
                // Tool tip changes raise no ObjectChanged event.
                if (_toolTipText != value)
                {
                    _toolTipText = value;
                }
            }
        }
        #endregion

        #region ShouldSerializeXXXX
        /// <summary>
        /// Each ShouldSerialize method reports whether an explicit override is stored. Each Reset
        /// method clears the override and raises a change only when the effective, inherited value
        /// differs from the one before the reset.
        /// </summary>
        protected bool ShouldSerializeAutoItemHeight()
        {
            return _autoItemHeight != null;
        }
        /// <summary>
        /// AutoItemHeight is compared before and after clearing. If the template already had the
        /// same setting, nothing is raised.
        /// </summary>
        public void ResetAutoItemHeight()
        {
            bool oldValue = this.AutoItemHeight;
            _autoItemHeight = null;
            bool newValue = this.AutoItemHeight;
            if (oldValue != newValue)
            {
                this.OnObjectChanged(new ObjectChangedEventArgs("AutoItemHeight", IsNeedRedraw("AutoItemHeight")));
            }
        }
        protected bool ShouldSerializeBackColor()
        {
            return _backColor != null;
        }
        public void ResetBackColor()
        {
            Color oldValue = this.BackColor;
            _backColor = null;
            Color newValue = this.BackColor;
            if (oldValue != newValue)
            {
                OnObjectChanged(new ObjectChangedEventArgs("BackColor", IsNeedRedraw("BackColor")));
            }
        }
        protected bool ShouldSerializeForeColor()
        {
            return _foreColor != null;
        }
        public void ResetForeColor()
        {
            Color oldValue = this.ForeColor;
            _foreColor = null;
            Color newValue = this.ForeColor;
            if (oldValue != newValue)
            {
                OnObjectChanged(new ObjectChangedEventArgs("ForeColor", IsNeedRedraw("ForeColor")));
            }
        }
        protected bool ShouldSerializeFont()
        {
            return _font != null;
        }
        /// <summary>
        /// Fonts are compared by reference here as in the setter, so an inherited font that is a
        /// different instance from the old override raises the event.
        /// </summary>
        public void ResetFont()
        {
            Font oldValue = this.Font;
            _font = null;
            Font newValue = this.Font;
            if (!Object.ReferenceEquals(oldValue, newValue))
            {
                OnObjectChanged(new ObjectChangedEventArgs("Font", IsNeedRedraw("Font")));
            }
        }
        protected bool ShouldSerializeHeight()
        {
            return _height != null;
        }
        public void ResetHeight()
        {
            // Both readings go through CalculateItemHeight. While auto height is on, clearing the
            // override leaves the height unchanged and raises nothing.
            int oldValue = this.Height;
            _height = null;
            int newValue = this.Height;
            if (oldValue != newValue)
            {
                this.OnObjectChanged(new ObjectChangedEventArgs("Height", IsNeedRedraw("Height")));
            }
        }
        protected bool ShouldSerializeIndent()
        {
            return _indent != null;
        }
        public void ResetIndent()
        {
            int oldValue = this.Indent;
            _indent = null;
            int newValue = this.Indent;
            if (oldValue != newValue)
            {
                this.OnObjectChanged(new ObjectChangedEventArgs("Indent", IsNeedRedraw("Indent")));
            }
        }
        protected bool ShouldSerializeVisible()
        {
            // Only the non-default false is serialized, because items start visible.
            return !_visible;
        }
        public void ResetVisible()
        {
            // Only the effective visibility is compared, so resetting an item that the active
            // filter hides raises no event.
            bool actualVisibleOld = this.ActualVisible;
            _visible = true;
            bool actualVisibleNew = this.ActualVisible;
            if (actualVisibleOld != actualVisibleNew)
            {
                this.OnObjectChanged(new ObjectChangedEventArgs("Visible", IsNeedRedraw("Visible")));
            }
        }
        protected bool ShouldSerializeGradientEffect()
        {
            return this._gradientEffect != null;
        }
        public void ResetGradientEffect()
        {
            GradientEffect oldValue = this.GradientEffect;
            // The field is set to null directly, without going through the GradientEffect setter.
            _gradientEffect = null;
            GradientEffect newValue = this.GradientEffect;
            // The getter returns the raw field, so newValue is always null here and the event
            // fires exactly when an effect was present.
            if (!object.Equals(oldValue, newValue))
            {
                this.OnObjectChanged(new ObjectChangedEventArgs("GradientEffect", IsNeedRedraw("GradientEffect")));
            }
        }
        protected bool ShouldSerializeImage()
        {
            return _image != null;
        }
        public void ResetImage()
        {
            object oldValue = this.Image;
            _image = null;
            object newValue = this.Image;
            if (oldValue != newValue)
            {
                this.OnObjectChanged(new ObjectChangedEventArgs("Image", IsNeedRedraw("Image")));
            }
        }
        #endregion

        #region Internal Properties

        /// <summary>
        /// The four style colors come from ListData's disabled and selected item styles. Detached
        /// items use the matching system colors.
        /// </summary>
        internal Color DisableBackColor
        {
            get
            {
                if (ListData != null)
                    return ListData.DisabledItemStyle.BackColor;
                return System.Drawing.SystemColors.Control;
            }
        }

        internal Color DisableForeColor
        {
            get
            {
                if (ListData != null)
                    return ListData.DisabledItemStyle.ForeColor;
                return System.Drawing.SystemColors.GrayText;
            }
        }

        internal Color SelectedBackColor
        {
            get
            {
                if (ListData != null)
                    return ListData.SelectedItemStyle.BackColor;
                return System.Drawing.SystemColors.Highlight;
            }
        }

        internal Color SelectedForeColor
        {
            get
            {
                if (ListData != null)
                    return ListData.SelectedItemStyle.ForeColor;
                return System.Drawing.SystemColors.HighlightText;
            }
        }

        /// <summary>
        /// The stored auto height is written by the caller that computes it. Visible and the filter
        /// paths zero it when the item is hidden.
        /// </summary>
        internal virtual int AutoHeight
        {
            get
            {
                return _autoHeight;
            }
            set
            {
                if (_autoHeight != value)
                {
                    _autoHeight = value;
                }
            }
        }

        internal bool ShowCheckBox
        {
            get
            {
                return ListData != null && ListData.ShowCheckBox;
            }
        }

        internal bool ThreeDCheckBoxes
        {
            get
            {
                return ListData != null && ListData.ThreeDCheckBoxes;
            }
        }

        internal bool CheckOnClick
        {
            get
            {
                return ListData != null && ListData.CheckOnClick;
            }
        }

        internal bool ShowImage
        {
            get
            {
                return ListData != null && ListData.ShowItemImage;
            }
        }

        /// <summary>
        /// Selected and Focused are driven by the list and raise change events with the same redraw
        /// rules as public properties.
        /// </summary>
        internal bool Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                if (this.Selected != value)
                {
                    _selected = value;
                    OnObjectChanged(new ObjectChangedEventArgs("Selected", IsNeedRedraw("Selected")));
                }
            }
        }

        internal bool Focused
        {
            get
            {
                return _focused;
            }
            set
            {
                if (this.Focused != value)
                {
                    _focused = value;
                    OnObjectChanged(new ObjectChangedEventArgs("Focused", IsNeedRedraw("Focused")));
                }
            }
        }

        /// <summary>
        /// Width always equals the header pane's total column width.
        /// </summary>
        internal Rectangle Bounds
        {
            get
            {
                int width = 0;
                if (ListData == null)
                    return Rectangle.Empty;

                width  = ListData.ListHeaderPane.ColumnsWidth;
                // For a bound list, the Y coordinate and height come from the binding tables at
                // Index, while X still comes from the stored location. An item with Index -1 falls
                // back to its stored Y and GetDisplayHeight.
                if (ListData.IsBinding)
                {
                    int x = _bounds.Location.X;
                    int index = this.Index;
                    int rowIndex;
                    if (index == -1)
                        rowIndex = _bounds.Location.Y;
                    else
                        rowIndex = ListData.BindingData.ItemYCoordinates[index];
                    int height;
                    if (index == -1)
                        height = GetDisplayHeight();
                    else
                        height = ListData.CalculateDisplayLength(ListData.BindingData.ItemHeightCollection[index]);
                    return new Rectangle(x, rowIndex, width, height);
                }
                else
                {
                    // Unbound items update the stored size on every read, then return the stored
                    // rectangle.
                    _bounds.Size = new Size(width, GetDisplayHeight());
                    return _bounds;
                }
            }
        }

        internal Point Location
        {
            get
            {
                return _bounds.Location;
            }
            // Location and Top only move the stored rectangle and raise no change. In a bound
            // list, Bounds ignores the stored Y when Index is set.
            set
            {
                _bounds.Location = value;
            }
        }

        internal int Top
        {
            get
            {
                return _bounds.Top;
            }
            set
            {
                _bounds.Y = value;
            }
        }

        internal int Left
        {
            get
            {
                return _bounds.Left;
            }
        }

        internal ListItemCollection ItemCollection
        {
            get
            {
                return _itemCollection;
            }
            // Setting the collection also sets ListData to the collection's owner, or null, so the
            // two stay consistent.
            set
            {
                _itemCollection = value;
                if (value != null)
                    ListData = value.Owner;
                else
                    ListData = null;
            }
        }
        internal ItemTemplate ItemTemplate
        {
            get
            {
                ListData ld = ListData;
                if (ld != null)
                {
                    // With more than one template, the templates rotate by position. With 3
                    // templates, Index 7 uses templates[7 % 3], which is templates[1].
                    int count = ld.ItemTemplateCount;

                    if (count == 0)
                    {
                        return null;
                    }

                    ItemTemplateCollection templates = ld.ItemTemplates;
                    // A single template applies to every item, including one with Index -1. With
                    // several templates, an unplaced item gets none.
                    if (count == 1)
                    {
                        return templates[0];
                    }
                    if (count > 1)
                    {
                        if (this.Index < 0)
                            return null;
                        int index = this.Index % count;
                        return templates[index];
                    }
                }
                return null;
            }
        }
        internal CheckState CheckState
        {
            get
            {
                return _checkState;
            }
            // Unlike the Checked setter, this path does not consult ListData.OnItemCheck, and it
            // reports the change as "CheckState".
            set
            {
                if (this.CheckState != value)
                {
                    _checkState = value;
                    OnObjectChanged(new ObjectChangedEventArgs("CheckState", IsNeedRedraw("CheckState")));
                }
            }
        }

        internal ComponentState CheckBoxState
        {
            get
            {
                return _checkBoxState;
            }
            set
            {
                if (CheckBoxState != value)
                {
                    _checkBoxState = value;
                    OnObjectChanged(new ObjectChangedEventArgs("CheckBoxState", IsNeedRedraw("CheckBoxState")));
                }
            }
        }

        internal int OriginalIndex
        {
            get
            {
                return _originalIndex;
            }
            set
            {
                _originalIndex = value;
            }
        }
        #endregion
        /// <summary>
        /// Gets or sets a LinearGradientBrush in an item.
        /// </summary>
        /// <value>
        /// A <b>LinearGradientBrush</b> that represents a gradual change of color in an item.
        /// </value>
        [DefaultValue(null)]
        [SRDescription("ListItem.GradientEffect")]
        public GradientEffect GradientEffect
        {
            get { return this._gradientEffect; }
            set
            {
                // Replacement is by reference. The old effect's four change events are unhooked
                // and the new effect's are hooked, so later edits inside the effect are reported
                // as GradientEffect changes of this item.
                if (!ReferenceEquals(this._gradientEffect, value))
                {
                    if (this._gradientEffect != null)
                    {
                        this.GradientEffect.StartColorChanged -= this.GradientEffect_Changed; ;
                        this.GradientEffect.EndColorChanged -= this.GradientEffect_Changed; ;
                        this.GradientEffect.GradientDirectionChanged -= this.GradientEffect_Changed; ;
                        this.GradientEffect.GradientStyleChanged -= this.GradientEffect_Changed; ;
                    }

                    this._gradientEffect = value;
                    if (value != null)
                    {
                        this.GradientEffect.StartColorChanged += this.GradientEffect_Changed;
                        this.GradientEffect.EndColorChanged += this.GradientEffect_Changed;
                        this.GradientEffect.GradientDirectionChanged += this.GradientEffect_Changed;
                        this.GradientEffect.GradientStyleChanged += this.GradientEffect_Changed;
                    }
                    this.OnObjectChanged(new ObjectChangedEventArgs("GradientEffect", IsNeedRedraw("GradientEffect")));
                }
            }
        }

        /// <summary>
        /// Returns false for an empty name, for any name starting with "Tag", and for any
        /// non-Visible property while the item is not actually visible. Names starting with
        /// "Visible" always need a redraw, because showing or hiding changes the layout.
        /// </summary>
        internal bool IsNeedRedraw(string propertyName)
        {
            #region 不影响显示的属性直接过滤掉。
            if (propertyName == null || propertyName.Length == 0)
            {
                return false;
            }
            if (propertyName.StartsWith("Tag"))
            {
                return false;
            }
            #endregion
            bool result = true;
            if (!propertyName.StartsWith("Visible"))
            {
                if (this.ActualVisible == false)
                {
                    return false;
                }
            }
            return result;
        }

        /// <summary>
        /// Turns a value into display text. Null, a ToString that throws, and a null ToString
        /// result all give an empty string.
        /// </summary>
        internal static string ConvertObjectToString(object obj)
        {
            string txt = null;
            if (obj != null)
            {
                try
                {
                    txt = obj.ToString();
                }
                catch
                {
                }
            }
            if (txt != null)
            {
                return txt;
            }
            return string.Empty;
        }

        /// <summary>
        /// The copy gets a cloned gradient effect, one new sub item per source sub item, and the
        /// same collection and ListData. Appearance overrides, check state and Index keep their
        /// defaults.
        /// </summary>
        internal ListItem Clone()
        {
            ListItem node = new ListItem();
            if (this.GradientEffect != null)
            {
                node.GradientEffect = (GradientEffect)this.GradientEffect.Clone();
            }
            node.CloneSubItems(this);
            node._itemCollection = this._itemCollection;
            node.ListData = this.ListData;
            return node;
        }

        /// <summary>
        /// The parameter is the source item. Each new sub item only gets the source's owner column
        /// and is owned by this item.
        /// </summary>
        private void CloneSubItems(ListItem itemTemplate)
        {
            SubItemCollection subItems = itemTemplate.SubItems;
            int count = subItems.Count;
            SubItem[] itemArray = new SubItem[count];
            for (int i = 0; i < count; ++i)
            {
                SubItem subItem1 = subItems[i];
                SubItem subItem2 = new SubItem();
                subItem2.OwnerColumn = subItem1.OwnerColumn;
                subItem2.OwnerListItem = this;
                itemArray[i] = subItem2;
            }
            this.SubItems.AddRange(itemArray);
        }

        private void GradientEffect_Changed(object sender, System.EventArgs e)
        {
            // Passes true for the redraw flag directly, but OnObjectChanged still clears it while
            // the item is hidden.
            this.OnObjectChanged(new ObjectChangedEventArgs("GradientEffect", true));
        }

        /// <summary>
        /// Set some cache info to null to make garbage can collect it.
        /// Otherwise, maybe memory leak.
        /// </summary>
        internal void ClearCachedInfo()
        {
            // Selected and Focused are cleared while ListData is still attached, so their changes
            // are still reported to it. ListData is then detached, and the ItemCollection setter
            // sets it to null again.
            this.Index = -1;
            this.Selected = false;
            this.Focused = false;
            this.ListData = null;
            this.OriginalIndex = -1;
            this.ItemCollection = null;
        }

        event ObjectChangedEventHandler INotifyObject.ObjectChanged
        {
            add
            {
                // Null handlers are ignored on both add and remove.
                if (value != null)
                {
                    _objectChanged += value;
                }
            }
            remove
            {
                if (value != null)
                {
                    _objectChanged -= value;
                }
            }
        }

        private ObjectChangedEventHandler _objectChanged;

        private void OnObjectChanged(ObjectChangedEventArgs e)
        {
            // For an attached item, a change to any property except Visible loses its redraw
            // request while the item is not actually visible. The event arguments are then passed
            // to ListData before subscribers run, and subscribers see the adjusted IsNeedRedraw.
            if (this.ListData != null)
            {
                if (e.DirtyParts != null && e.DirtyParts is string)
                {
                    if (((string)e.DirtyParts) != "Visible" && !this.ActualVisible)
                    {
                        e.IsNeedRedraw = false;
                    }
                }
                this.ListData.ProcessListItemChanged(this, e.DirtyParts as string, e.IsNeedRedraw);
            }

            if (_objectChanged != null)
            {
                _objectChanged(this, e);
            }
        }

        internal bool CanFilter
        {
            get
            {
                // Depends only on the item's own Visible flag, not on the current filter result.
                return this.Visible;
            }
        }

        internal bool ActualVisible
        {
            get
            {
                if (this.ListData == null)
                {
                    return this.Visible;
                }
                // The filter flag only counts while the auto filter is active. A filtered-out item
                // becomes visible again as soon as the filter is turned off, without
                // VisibleByFilter being reset.
                if (this.ListData.AutoFilter.IsActive)
                {
                    return this.Visible && this.VisibleByFilter;
                }
                return this.Visible;
            }
        }

        internal bool VisibleByFilter
        {
            get
            {
                return _visibleByFilter;
            }
            // Unlike Visible, this setter does not close the auto filter, because the filter
            // itself drives it. It always requests a redraw when the effective visibility changes.
            set
            {
                if (_visibleByFilter != value)
                {
                    bool actualVisibleOld = this.ActualVisible;
                    _visibleByFilter = value;
                    if (value == false)
                    {
                        _autoHeight = 0;
                    }
                    if (actualVisibleOld != this.ActualVisible)
                    {
                        this.OnObjectChanged(new ObjectChangedEventArgs("Visible", true));
                    }
                }
            }
        }

        /// <summary>
        /// 根据筛选器状态返回最终可见性
        /// </summary>
        internal bool GetActualVisibleByAutoFilterState(bool isAutoFilterActive)
        {
            // Same rule as ActualVisible, but with the filter state supplied by the caller. This
            // lets visibility be evaluated for a filter state that differs from the current one.
            if (this.ListData == null)
            {
                return this.Visible;
            }
            if (isAutoFilterActive) // the filter is active, only visible and visibleByFilter will be visible
            {
                return this.Visible && this.VisibleByFilter;
            }
            return this.Visible;
        }

        /// <summary>
        /// 设置筛选器相关属性的同时可以指定不同的筛选器状态做判断依据
        /// </summary>
        internal void Set_VisibleByFilter_Property(bool value, bool isFilterActiveOld, bool isFilterActiveNew)
        {
            // Used while the filter is being switched. The old visibility is judged under the old
            // filter state and the new one under the new state. When the filter turns on and hides
            // a visible item, that gives true then false, and an event is raised. Nothing happens
            // at all if the flag value itself is unchanged, even when the filter state changes.
            if (_visibleByFilter != value)
            {
                bool actualVisibleOld = this.GetActualVisibleByAutoFilterState(isFilterActiveOld);
                _visibleByFilter = value;
                if (value == false)
                {
                    _autoHeight = 0;
                }

                bool actualVisibleNew = this.GetActualVisibleByAutoFilterState(isFilterActiveNew);
                if (actualVisibleOld != actualVisibleNew)
                {
                    ObjectChangedEventArgs val = new ObjectChangedEventArgs("Visible", IsNeedRedraw("Visible"));
                    this.OnObjectChanged(val);
                }
            }
        }
        internal int GetDisplayHeight()
        {
            // Requires an attached item, because ListData is dereferenced without a check. The raw
            // height from CalculateItemHeight is converted by ListData into the length used for
            // display.
            return ListData.CalculateDisplayLength(CalculateItemHeight());
        }
    }
}
