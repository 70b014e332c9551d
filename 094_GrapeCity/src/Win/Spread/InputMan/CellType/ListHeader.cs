/*
 * Holds the appearance and behaviour settings of one drop-down list column header in a
 * string-keyed dictionary, where a missing or null entry means the value is not set locally. Each
 * public getter goes through GetDependencyPropertyValue. That method returns the local entry, or
 * else asks the default column's header in ListData when both ListData and Column are set, or else
 * returns a built-in default. Every write goes through the string indexer, which raises the
 * INotifyObject ObjectChanged event, and edits inside an attached GradientEffect are forwarded as
 * the same event. The ShouldSerialize and Reset pairs test and clear single entries, and Clone
 * copies only the locally set ones.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Win.Views;
using GrapeCity.Win.Views.MVC;
using DpiHelper = GrapeCity.Framework.Spread.InputMan.CellType.Views.DpiHelper;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// Defines the header of a combobox.
    /// </summary>
    /// <remarks>
    /// Use the <see cref="ListHeaderPane"/> class to display header.
    /// Use the <see cref="ListHeader"/> to specify the header on a column by column basis.
    /// </remarks>
    [DefaultProperty("Text")]
    [TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class ListHeader : INotifyObject
    {
        #region Contructors

        /// <summary>
        /// Starts with no local values, so every property reports its inherited or built-in default
        /// until assigned; while ListData or Column is null the lookup never consults the default
        /// column.
        /// </summary>
        public ListHeader() { }

        #endregion

        #region Properties

        [SRDescription("ListHeader.ContentAlignment")]
        public ContentAlignment ContentAlignment
        {
            // Like the other dictionary-backed getters, this one resolves the value on every read,
            // so a later change to the default column's header shows through as long as this entry
            // stays null.
            get { return GetDependencyPropertyValue("ContentAlignment", ContentAlignment.MiddleLeft); }
            set { this["ContentAlignment"] = value; }
        }

        [SRDescription("ListHeader.ImageTextSpace")]
        public int ImageTextSpace
        {
            get { return GetDependencyPropertyValue("ImageTextSpace", 0); }
            set
            {
                // Negative values throw and nothing is stored, while values above 32767 are
                // clamped, e.g. 40000 is stored as 32767; a stored value is always within
                // 0..32767.
                if (value < 0)
                    throw new ArgumentOutOfRangeException("ImageTextSpace",
                        SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "ImageTextSpace", value, 0));
                if (value > 32767)
                    value = 32767;
                this["ImageTextSpace"] = value;
            }
        }

        [SRDescription("ListHeader.TextAttachAlignment")]
        public AttachAlignment TextAttachAlignment
        {
            get { return GetDependencyPropertyValue("TextAttachAlignment", AttachAlignment.Right); }
            set { this["TextAttachAlignment"] = value; }
        }

        [SRDescription("ListHeader.Ellipsis")]
        public bool Ellipsis
        {
            get { return GetDependencyPropertyValue("Ellipsis", true); }
            set { this["Ellipsis"] = value; }
        }

        /// <summary>
        /// Indicates whether this column can be resized by the user.
        /// </summary>
        [SRDescription("ListHeader.AllowResize")]
        public bool AllowResize
        {
            get { return GetDependencyPropertyValue("AllowResize", true); }
            set { this["AllowResize"] = value; }
        }

        [SRDescription("ListHeader.BackColor")]
        public Color BackColor
        {
            get { return GetDependencyPropertyValue("BackColor", SystemColors.Control); }
            set
            {
                // Color.Empty is replaced by SystemColors.Control before the alpha test, so
                // assigning Empty stores the control colour as a local value that
                // ShouldSerializeBackColor then reports.
                if (value == Color.Empty)
                    value = SystemColors.Control;
                // Only fully opaque colours are accepted: Color.FromArgb(128, Color.Red) has A =
                // 128 and throws before anything is stored.
                if ((!value.IsEmpty) && (value.A < (int)byte.MaxValue))
                {
                    throw new ArgumentException(SR.GetString("ArgumentException.ColorException", "BackColor"));
                }
                this["BackColor"] = value;
            }
        }

        [SRDescription("ListHeader.ForeColor")]
        public Color ForeColor
        {
            get { return GetDependencyPropertyValue("ForeColor", SystemColors.ControlText); }
            set
            {
                // Empty is mapped to SystemColors.ControlText; unlike BackColor there is no alpha
                // check, so translucent text colours are accepted.
                if (value == Color.Empty)
                    value = SystemColors.ControlText;
                this["ForeColor"] = value;
            }
        }

        /// <summary>
        /// Indicate whether user could click the header and change focus.
        /// </summary>
        [SRDescription("ListHeader.Clickable")]
        public bool Clickable
        {
            get { return GetDependencyPropertyValue("Clickable", false); }
            set { this["Clickable"] = value; }
        }

        [SRDescription("ListHeader.GradientEffect")]
        [DefaultValue(null)]
        public GradientEffect GradientEffect
        {
            // Unlike the other properties, the effect is read only from this header's own entry
            // and is never taken from the default column header.
            get { return this["GradientEffect"] as GradientEffect; }
            set
            {
                // Assigning the instance already held returns early, which keeps the four handlers
                // from being attached twice to one effect.
                if (this.GradientEffect == value)
                    return;
                // Handlers are detached from the outgoing effect before the entry is replaced, so
                // later edits of that effect no longer raise ObjectChanged on this header.
                GradientEffect effect = this["GradientEffect"] as GradientEffect;
                if (effect != null)
                {
                    effect.StartColorChanged -= GradientEffect_StartColorChanged;
                    effect.EndColorChanged -= GradientEffect_EndColorChanged;
                    effect.GradientDirectionChanged -= GradientEffect_GradientDirectionChanged;
                    effect.GradientStyleChanged -= GradientEffect_GradientStyleChanged;
                }
                this["GradientEffect"] = value;
                if (value != null)
                {
                    // Subscribing to the new effect makes later colour, direction and style edits
                    // on it surface as a GradientEffect change of this header.
                    value.StartColorChanged += GradientEffect_StartColorChanged;
                    value.EndColorChanged += GradientEffect_EndColorChanged;
                    value.GradientDirectionChanged += GradientEffect_GradientDirectionChanged;
                    value.GradientStyleChanged += GradientEffect_GradientStyleChanged;
                }
            }
        }

        [SRDescription("ListHeader.Image")]
        [Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.ImageObjectEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(Design.ImageObjectTypeConverter))]
        [Design.ImageListMemberInfo("ListData.ImageList")]
        public object Image
        {
            get { return GetDependencyPropertyValue("Image", (object)null); }
            set { this["Image"] = value; }
        }

        [SRDescription("ListHeader.Text")]
        public string Text
        {
            get { return GetDependencyPropertyValue("Text", "Column");  }
            set { this["Text"] = value; }
        }

        [SRDescription("ListHeader.TextEffect")]
        public TextEffect TextEffect
        {
            get { return GetDependencyPropertyValue("TextEffect", TextEffect.Flat); }
            set { this["TextEffect"] = value; }
        }

        [SRDescription("ListHeader.SortIndicatorAlignment")]
        public LeftRightAlignment SortIndicatorAlignment
        {
            get { return GetDependencyPropertyValue("SortIndicatorAlignment", LeftRightAlignment.Right); }
            set { this["SortIndicatorAlignment"] = value; }
        }

        internal Rectangle Bounds
        {
            get { return _bounds; }
            set
            {
                // Storing the bounds raises no ObjectChanged event; they are layout data read by
                // SplitArea and GetContentRect.
                if (_bounds != value)
                {
                    _bounds = value;
                }
            }
        }

        internal Rectangle SplitArea
        {
            get
            {
                Rectangle rect = Rectangle.Empty;
                // A header that cannot be resized has no split area, and Rectangle.Empty is
                // returned.
                if (this.AllowResize)
                {
                    Point location = this.Bounds.Location;
                    // The area is centred on the right edge: with Bounds (0, 0, 100, 20) and
                    // SPLIT_AREA_WIDTH 8 the result is (96, 0, 8, 20), reaching half its width
                    // past the header.
                    location.Offset(this.Bounds.Width - SPLIT_AREA_WIDTH / 2, 0);
                    int height = this.Bounds.Height;
                    rect = new Rectangle(location, new Size(SPLIT_AREA_WIDTH, height));
                }
                return rect;
            }
        }

        internal HeaderState State
        {
            get { return _state; }
            set
            {
                // A real state change raises ObjectChanged with this header itself as the
                // argument, not a property name, and asks for a redraw.
                if (_state != value)
                {
                    _state = value;
                    this.OnObjectChanged(new ObjectChangedEventArgs(this, true));
                }
            }
        }

        internal ListData ListData
        {
            get { return _listData; }
            set { _listData = value; }
        }

        internal bool NeedDrawSortIndicator
        {
            get
            {
                // True only for the column whose position in ListData.Columns equals
                // ListData.SortColumnIndex and whose SortOrder is not None; ListData is
                // dereferenced without a check, so it must be set whenever Column is.
                if ((this.Column != null) && (this.Column.SortOrder != SortOrder.None))
                {
                    int sortColumnIndex = this.ListData.SortColumnIndex;
                    int index = this.ListData.Columns.IndexOf(this.Column);
                    if (sortColumnIndex == index)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        internal Padding Margin
        {
            // DPI-scaled padding computed once per instance; there is no setter.
            get { return _margin; }
        }
        #endregion

        #region Non-public implementation

        internal bool ShouldSerializeClickable()
        {
            // A local value exists only when the entry is non-null; the Reset methods store null
            // instead of removing the key, so both read the same way.
            return ((this["Clickable"] != null));
        }

        internal void ResetClickable()
        {
            // Storing null makes the getter fall back again and raises ObjectChanged only if a
            // non-null entry was there.
            this["Clickable"] = null;
        }

        internal bool ShouldSerializeForeColor()
        {
            return (this["ForeColor"] != null);
        }

        internal void ResetForeColor()
        {
            this["ForeColor"] = null;
        }

        internal bool ShouldSerializeBackColor()
        {
            return (this["BackColor"] != null);
        }

        internal void ResetBackColor()
        {
            this["BackColor"] = null;
        }

        internal bool ShouldSerializeAllowResize()
        {
            return (this["AllowResize"] != null);
        }

        internal void ResetAllowResize()
        {
            this["AllowResize"] = null;
        }

        internal bool ShouldSerializeEllipsis()
        {
            return (this["Ellipsis"] != null);
        }

        internal void ResetEllipsis()
        {
            this["Ellipsis"] = null;
        }

        internal bool ShouldSerializeImageTextSpace()
        {
            return (this["ImageTextSpace"] != null);
        }

        internal void ResetImageTextSpace()
        {
            this["ImageTextSpace"] = null;
        }

        internal bool ShouldSerializeTextAttachAlignment()
        {
            return (this["TextAttachAlignment"] != null);
        }

        internal void ResetTextAttachAlignment()
        {
            this["TextAttachAlignment"] = null;
        }

        internal bool ShouldSerializeContentAlignment()
        {
            return (this["ContentAlignment"] != null);
        }

        internal void ResetContentAlignment()
        {
            this["ContentAlignment"] = null;
        }

        internal bool ShouldSerializeImage()
        {
            return (this["Image"] != null);
        }

        internal void ResetImage()
        {
            this["Image"] = null;
        }

        internal bool ShouldSerializeTextEffect()
        {
            return (this["TextEffect"] != null);
        }

        internal void ResetTextEffect()
        {
            this["TextEffect"] = null;
        }

        internal bool ShouldSerializeText()
        {
            return (this["Text"] != null);
        }

        internal void ResetText()
        {
            this["Text"] = null;
        }

        internal bool ShouldSerializeSortIndicatorAlignment()
        {
            return (this["SortIndicatorAlignment"] != null);
        }

        internal void ResetSortIndicatorAlignment()
        {
            this["SortIndicatorAlignment"] = null;
        }

        internal bool ShouldSerializeSelf()
        {
            // True as soon as any single property has a local value or a gradient effect is
            // attached, so the header as a whole needs persisting.
            return (this.ShouldSerializeAllowResize()
                    || this.ShouldSerializeBackColor()
                    || this.ShouldSerializeClickable()
                    || this.ShouldSerializeContentAlignment()
                    || this.ShouldSerializeEllipsis()
                    || this.ShouldSerializeForeColor()
                    || this.GradientEffect != null
                    || this.ShouldSerializeImage()
                    || this.ShouldSerializeImageTextSpace()
                    || this.ShouldSerializeSortIndicatorAlignment()
                    || this.ShouldSerializeTextAttachAlignment()
                    || this.ShouldSerializeTextEffect()
                    || this.ShouldSerializeText());
        }

        internal void ResetSelf()
        {
            // Each reset goes through the indexer, so every cleared entry raises its own
            // ObjectChanged; the gradient effect is cleared through its property so its handlers
            // are detached.
            this.ResetAllowResize();
            this.ResetBackColor();
            this.ResetClickable();
            this.ResetContentAlignment();
            this.ResetEllipsis();
            this.ResetForeColor();
            this.GradientEffect = null;
            this.ResetImage();
            this.ResetImageTextSpace();
            this.ResetSortIndicatorAlignment();
            this.ResetTextAttachAlignment();
            this.ResetTextEffect();
            this.ResetText();
        }

        private T GetDependencyPropertyValue<T>(string propertyName, T defaultValue)
        {
            // The stored object is unboxed with a direct cast, so an entry whose type differs from
            // T throws InvalidCastException.
            if (this[propertyName] != null)
            {
                return (T)this[propertyName];
            }
            else if ((ListData != null) && (Column != null))
            {
                // Repeats this same lookup on the default column's header: its own entry is used
                // if present, otherwise its lookup continues with the same defaultValue.
                return ListData.DefaultColumn.Header.GetDependencyPropertyValue(propertyName, defaultValue);
            }
            else
            {
                return defaultValue;
            }
        }

        private Rectangle GetContentRect()
        {
            // The content box sits inside the margin and border on every side; e.g. Bounds (10, 0,
            // 100, 20) with LEFTRIGHT_MARGIN 4 gives location (16, 2) and size (88, 16).
            Point contentLocation = new Point(LEFTRIGHT_MARGIN + ListHeader.BORDER_WIDTH, ListHeader.TOPBOTTOM_MARGIN + ListHeader.BORDER_WIDTH);
            contentLocation.Offset(this.Bounds.Location.X, this.Bounds.Location.Y);
            Size contentSize = new Size(this.Bounds.Width - 2 * LEFTRIGHT_MARGIN - 2 * ListHeader.BORDER_WIDTH, this.Bounds.Height - 2 * ListHeader.TOPBOTTOM_MARGIN - 2 * ListHeader.BORDER_WIDTH);
            // A header too small for any content yields a zero-size rectangle at the content
            // origin rather than a negative size.
            if (contentSize.Width <= 0 || contentSize.Height <= 0)
            {
                return new Rectangle(contentLocation, new Size(0, 0));
            }
            if ((Column != null) && (Column.SortOrder != System.Windows.Forms.SortOrder.None))
            {
                int sortColumnIndex = this.ListData.SortColumnIndex;
                int index = this.ListData.Columns.IndexOf(Column);
                if (sortColumnIndex == index)
                {
                    // For the sort column, room for the indicator is removed: with
                    // SORT_ORDER_MARK_HEIGHT 5 and DISTANCE_OF_TEXT_AND_MARK 8 the width shrinks
                    // by 2*5-1+8 = 17, e.g. from 88 to 71.
                    contentSize.Width -= 2 * ListHeader.SORT_ORDER_MARK_HEIGHT - 1 + DISTANCE_OF_TEXT_AND_MARK;
                    if (contentSize.Width <= 0)
                    {
                        return new Rectangle(contentLocation, new Size(0, 0));
                    }
                    // With the indicator on the right the origin stays put; with it on the left
                    // the origin moves right by the same amount, 17 in the example, so content
                    // starts after the mark.
                    if (SortIndicatorAlignment == LeftRightAlignment.Right)
                    {
                        return new Rectangle(contentLocation, contentSize);
                    }
                    else if (SortIndicatorAlignment == LeftRightAlignment.Left)
                    {
                        contentLocation.Offset(DISTANCE_OF_TEXT_AND_MARK + 2 * ListHeader.SORT_ORDER_MARK_HEIGHT - 1, 0);
                        return new Rectangle(contentLocation, contentSize);
                    }
                }
            }
            return new Rectangle(contentLocation, contentSize);
        }

        /// <summary>
        /// The copy gets only locally set values, so it keeps inheriting everything else; ListData,
        /// Column, Bounds and State are not copied.
        /// </summary>
        internal ListHeader Clone()
        {
            ListHeader listHeader = new ListHeader();

            // Values pass through the public setters, so validation and clamping run again on the
            // new header.
            if (this.ShouldSerializeAllowResize()) listHeader.AllowResize = AllowResize;
            if (ShouldSerializeBackColor()) listHeader.BackColor = BackColor;
            if (this.ShouldSerializeClickable()) listHeader.Clickable = Clickable;
            if (this.ShouldSerializeContentAlignment()) listHeader.ContentAlignment = ContentAlignment;
            if (ShouldSerializeEllipsis()) listHeader.Ellipsis = this.Ellipsis;
            if (ShouldSerializeForeColor()) listHeader.ForeColor = ForeColor;
            // The effect is cloned so the copy owns a separate instance with its own handlers,
            // whereas Image is assigned as the same object reference.
            if (GradientEffect != null) listHeader.GradientEffect = (this.GradientEffect == null ? null : (GradientEffect)this.GradientEffect.Clone());
            if (ShouldSerializeImage()) listHeader.Image = Image;
            if (this.ShouldSerializeImageTextSpace()) listHeader.ImageTextSpace = ImageTextSpace;
            if (this.ShouldSerializeSortIndicatorAlignment()) listHeader.SortIndicatorAlignment = this.SortIndicatorAlignment;
            if (this.ShouldSerializeText()) listHeader.Text = this.Text;
            if (this.ShouldSerializeTextAttachAlignment()) listHeader.TextAttachAlignment = this.TextAttachAlignment;
            if (this.ShouldSerializeTextEffect()) listHeader.TextEffect = this.TextEffect;

            return listHeader;
        }
        #endregion
        #region Event Handler

        private void GradientEffect_StartColorChanged(object sender, EventArgs e)
        {
            // Each of the four effect notifications is reported as a GradientEffect change that
            // needs a redraw.
            this.OnObjectChanged(new ObjectChangedEventArgs("GradientEffect", true));
        }

        private void GradientEffect_EndColorChanged(object sender, EventArgs e)
        {
            this.OnObjectChanged(new ObjectChangedEventArgs("GradientEffect", true));
        }

        private void GradientEffect_GradientStyleChanged(object sender, EventArgs e)
        {
            this.OnObjectChanged(new ObjectChangedEventArgs("GradientEffect", true));
        }

        private void GradientEffect_GradientDirectionChanged(object sender, EventArgs e)
        {
            this.OnObjectChanged(new ObjectChangedEventArgs("GradientEffect", true));
        }
        #endregion

        #region INotifyObject members

        private ObjectChangedEventHandler _objectChanged;
        event ObjectChangedEventHandler INotifyObject.ObjectChanged
        {
            // Null handlers are ignored on add and remove; the event is reachable only through the
            // INotifyObject interface because it is implemented explicitly.
            add
            {
                if (value != null)
                    _objectChanged += value;
            }

            remove
            {
                if (value != null)
                    _objectChanged -= value;
            }
        }

        private void OnObjectChanged(ObjectChangedEventArgs e)
        {
            if (_objectChanged != null)
                _objectChanged(this, e);
        }

        #endregion
        #region Dependency property
        internal object this[string propertyName]
        {
            get
            {
                object value;
                // A key never written and a key reset to null both read as null.
                if (_properties.TryGetValue(propertyName, out value))
                    return value;
                return null;
            }

            set
            {
                // This compares object references: a boxed int or bool is a new object on each
                // assignment, so setting the same number again still counts as a change and raises
                // the event, while null over null does not.
                if (value != this[propertyName])
                {
                    // The key is added on first write and overwritten afterwards; null is stored
                    // like any other value.
                    if (!_properties.ContainsKey(propertyName))
                        _properties.Add(propertyName, value);
                    else
                        _properties[propertyName] = value;
                    this.OnObjectChanged(new ObjectChangedEventArgs(propertyName, IsNeedRedraw(propertyName)));
                }
            }
        }

        private bool IsNeedRedraw(string propertyName)
        {
            // Every property change is treated as needing a redraw.
            return true;
        }

        #endregion

        #region Fields

        private Rectangle _bounds = Rectangle.Empty;
        internal const int MIN_DRAG_WIDTH = 0;
        internal const int TOPBOTTOM_MARGIN = 0;
        internal const int BORDER_WIDTH = 2;
        private const int RESERVED_LEAD_LENGTH = 1;
        /// <summary>
        /// These static sizes are scaled by DpiHelper once, when the type is initialised, and are
        /// shared by all headers.
        /// </summary>
        internal static int SPLIT_AREA_WIDTH = DpiHelper.ScaleX(8);
        internal static int DISTANCE_OF_TEXT_AND_MARK = DpiHelper.ScaleX(8);
        internal static int LEFTRIGHT_MARGIN = DpiHelper.ScaleX(4);
        private readonly Padding _margin = DpiHelper.Scale(new Padding(3, 1, 2, 1));
        internal static int SORT_ORDER_MARK_HEIGHT = DpiHelper.ScaleY(5);
        internal static int SORT_ORDER_MARK_WIDTH = DpiHelper.ScaleX(9);
        private HeaderState _state;
        /// <summary>
        /// Local values keyed by property name; an absent or null entry means the getter falls
        /// back.
        /// </summary>
        private Dictionary<string, object> _properties = new Dictionary<string, object>();
        private ListData _listData;
        /// <summary>
        /// Together with ListData, this enables the default-column fallback and the sort-column
        /// checks.
        /// </summary>
        internal ListColumn Column;
        internal bool Attached;
        #endregion
    }
}
