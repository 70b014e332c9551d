/*
 * Holds the settings of the header row above the drop-down list columns in plain fields:
 * visibility, height, font, back colour and gradient effect. Most setters raise the INotifyObject
 * ObjectChanged event only when the stored value changes, and edits inside an attached
 * GradientEffect are forwarded the same way. Height is recomputed on every read: from the font
 * when AutoHeight is on, otherwise from an explicit value or a DPI-scaled default. When no font is
 * assigned it comes from the owning ListData. Static helpers compare a pane with a freshly built
 * one or restore it to that state.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Win.Views;
using GrapeCity.Win.Views.MVC;
using DpiHelper = GrapeCity.Framework.Spread.InputMan.CellType.Views.DpiHelper;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// Defines a header on the drop down list.
    /// </summary>
    /// <remarks>
    /// Use the <see cref="ListHeader"/> class to specify list header.
    /// Use <see cref="ListHeaderPane"/> to turn on the display of the list header in the drop down list.
    /// </remarks>
    [TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    [DesignTimeVisible(false)]
    public class ListHeaderPane : INotifyObject
    {
        public ListHeaderPane()
        {
        }

        /// <summary>
        /// Only panes built this way inherit their font from listData and can use GetDisplayHeight,
        /// which needs ListData.
        /// </summary>
        internal ListHeaderPane(ListData listData)
        {
            _listData = listData;
        }

        [SRDescription("ListHeaderPane.Height")]
        public int Height
        {
            get { return this.CalculateHeaderHeight(); }
            set
            {
                // Negative heights throw and heights above 32767 are clamped; the stored value
                // counts only while AutoHeight is false, so setting it with AutoHeight on raises
                // ObjectChanged without changing what Height returns.
                if (value < 0)
                    throw new ArgumentOutOfRangeException("Height",
                        SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "Height", value, 0));
                if (value > 32767)
                    value = 32767;
                if (this._height != value)
                {
                    this._height = value;
                    this.OnObjectChanged(new ObjectChangedEventArgs("Height", true));
                }
            }
        }

        private int CalculateHeaderHeight()
        {
            // AutoHeight overrides any stored height: the font's pixel height plus 7 is used, e.g.
            // a 15-pixel font gives 22.
            if (this._autoHeight)
            {
                MeasuredFontHeightCache heightCache = new MeasuredFontHeightCache(this.Font);
                return heightCache.FontHeightInPixel + 1 + 2 + 4;
            }
            else if (this._height != -1)
                return this._height;
            else return LISTHEADERHEIGHT;
        }

        /// <remarks>
        /// This method is implemented for support form designer to serialize property value.
        /// </remarks>
        protected internal virtual bool ShouldSerializeHeight()
        {
            // Compares the computed height, so with AutoHeight on the answer depends on the font
            // rather than on whether a height was assigned.
            return !(this.Height == LISTHEADERHEIGHT);
        }

        public virtual void ResetHeight()
        {
            // Stores LISTHEADERHEIGHT as an explicit height instead of restoring the -1 marker;
            // the reported height is the same while AutoHeight is off.
            this.Height = LISTHEADERHEIGHT;
        }

        [SRCategory("Category.Appearance")]
        [SRDescription("ListHeaderPane.Visible")]
        [DefaultValue(true)]
        public bool Visible
        {
            get { return this._visible; }
            set
            {
                if (this._visible != value)
                {
                    this._visible = value;
                    this.OnObjectChanged(new ObjectChangedEventArgs("Visible", true));
                }
            }
        }

        [SRCategory("Category.Behavior")]
        [SRDescription("ListHeaderPane.AutoHeight")]
        [DefaultValue(true)]
        public bool AutoHeight
        {
            get { return this._autoHeight; }
            set
            {
                if (this._autoHeight != value)
                {
                    this._autoHeight = value;
                    this.OnObjectChanged(new ObjectChangedEventArgs("AutoHeight", true));
                }
            }
        }

        [SRDescription("ListHeaderPane.Font")]
        public Font Font
        {
            get
            {
                // Resolution order: the pane's own font, then the owning ListData's font, then
                // Control.DefaultFont.
                if (this._font != null) return this._font;
                else if (this._listData != null) return this._listData.Font;
                else return Control.DefaultFont;
            }
            set
            {
                // The redraw test uses the effective font before the field changes: assigning the
                // Font instance already inherited from ListData stores it locally but raises no
                // event, since what is drawn stays the same.
                bool needRedraw = !(this.Font == value);
                if (this._font != value)
                {
                    this._font = value;
                    if (needRedraw)
                        this.OnObjectChanged(new ObjectChangedEventArgs("Font", true));
                }
            }

        }

        [SRDescription("ListHeaderPane.BackColor")]
        [DefaultValue(typeof(Color), "Control")]
        public virtual Color BackColor
        {
            get { return this._backColor; }
            set
            {
                // Empty maps to SystemColors.Control; any other colour must be fully opaque, e.g.
                // alpha 200 throws before anything is stored.
                if (value == Color.Empty)
                    value = SystemColors.Control;
                else if (value.A < (int)byte.MaxValue)
                    throw new ArgumentException(SR.GetString("ArgumentException.ColorException", "BackColor"));
                if (this._backColor != value)
                {
                    this._backColor = value;
                    this.OnObjectChanged(new ObjectChangedEventArgs("BackColor", true));
                }
            }
        }

        [SRDescription("ListHeaderPane.GradientEffect")]
        [DefaultValue(null)]
        public GradientEffect GradientEffect
        {
            get { return this._gradientEffect; }
            set
            {
                // Reassigning the held instance is ignored; otherwise the handlers move from the
                // old effect to the new one and one change event is raised, including when the new
                // value is null.
                if (this.GradientEffect != value)
                {
                    if (this.GradientEffect != null)
                    {
                        this.GradientEffect.StartColorChanged -= GradientEffect_StartColorChanged;
                        this.GradientEffect.EndColorChanged -= GradientEffect_EndColorChanged;
                        this.GradientEffect.GradientDirectionChanged -= GradientEffect_GradientDirectionChanged;
                        this.GradientEffect.GradientStyleChanged -= GradientEffect_GradientStyleChanged;
                    }
                    this._gradientEffect = value;
                    if (value != null)
                    {
                        this.GradientEffect.StartColorChanged += GradientEffect_StartColorChanged;
                        this.GradientEffect.EndColorChanged += GradientEffect_EndColorChanged;
                        this.GradientEffect.GradientDirectionChanged += GradientEffect_GradientDirectionChanged;
                        this.GradientEffect.GradientStyleChanged += GradientEffect_GradientStyleChanged;
                    }
                    this.OnObjectChanged(new ObjectChangedEventArgs("GradientEffect", true));
                }
            }
        }

        internal ListData ListData
        {
            get { return this._listData; }
        }

        internal Rectangle Bounds
        {
            get { return this._bounds; }
            set { this._bounds = value; }
        }

        internal bool IsResizing
        {
            get { return _isResizing; }
            set
            {
                if (IsResizing != value)
                {
                    _isResizing = value;
                }
            }
        }

        internal ListColumn CapturedColumn
        {
            get { return _capturedColumn; }
            set { _capturedColumn = value; }
        }

        internal int ColumnsWidth
        {
            get { return _columnsWidth; }
            set { _columnsWidth = value; }
        }

        private Rectangle _bounds = Rectangle.Empty;
        private Color _backColor = SystemColors.Control;
        /// <summary>
        /// -1 marks that no explicit height was assigned, in which case CalculateHeaderHeight falls
        /// back to LISTHEADERHEIGHT.
        /// </summary>
        private int _height = -1;
        private bool _visible = true;
        private bool _autoHeight = true;

        internal static bool IsDefault(ListHeaderPane listHeaderPane)
        {
            ListHeaderPane defaultListHeaderPane = new ListHeaderPane();
            // Compares raw fields, not effective values: font and gradient effect are compared by
            // reference, so any assigned effect makes the pane non-default, and ListData is not
            // considered.
            return (defaultListHeaderPane._autoHeight == listHeaderPane._autoHeight)
                && (defaultListHeaderPane._font == listHeaderPane._font)
                && (defaultListHeaderPane._height == listHeaderPane._height)
                && (defaultListHeaderPane._visible == listHeaderPane._visible)
                && (defaultListHeaderPane._backColor == listHeaderPane._backColor)
                && (defaultListHeaderPane._gradientEffect == listHeaderPane._gradientEffect);
        }

        internal static void ResetListHeaderPane(ListHeaderPane listHeaderPane)
        {
            ListHeaderPane resetListHeaderPane = new ListHeaderPane();
            // Fields are written directly, bypassing the setters, so no ObjectChanged is raised
            // for them; only the gradient effect goes through its property, which detaches
            // handlers and notifies if one was attached.
            listHeaderPane._autoHeight = resetListHeaderPane._autoHeight;
            listHeaderPane._backColor = resetListHeaderPane._backColor;
            listHeaderPane._font = resetListHeaderPane._font;
            listHeaderPane.GradientEffect = null;
            listHeaderPane._height = resetListHeaderPane._height;
            listHeaderPane._visible = resetListHeaderPane._visible;
        }

        private bool IsNeedRedraw(string propertyName)
        {
            return true;
        }
        internal bool ShouldSerializeFont()
        {
            // Only an explicitly assigned font is persisted; an inherited one is not.
            return _font != null;
        }
        internal void ResetFont()
        {
            // Clearing through the setter makes the font inherit again and raises ObjectChanged
            // when an assigned font was present.
            this.Font = null;
        }
        private void GradientEffect_StartColorChanged(object sender, EventArgs e)
        {
            // Edits inside the attached effect are reported as a GradientEffect change needing a
            // redraw.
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
        #region INotifyObject members

        private ObjectChangedEventHandler _objectChanged;
        event ObjectChangedEventHandler INotifyObject.ObjectChanged
        {
            add
            {
                // Null handlers are ignored; the event is reachable only through the INotifyObject
                // interface.
                if (value != null)
                    this._objectChanged += value;
            }

            remove
            {
                if (value != null)
                    this._objectChanged -= value;
            }
        }

        private void OnObjectChanged(ObjectChangedEventArgs e)
        {
            if (this._objectChanged != null)
                _objectChanged(this, e);
        }

        #endregion
        /// <summary>
        /// Default header height, scaled by DpiHelper once when the type is initialised.
        /// </summary>
        internal static int LISTHEADERHEIGHT = DpiHelper.ScaleY(20);
        internal int GetDisplayHeight()
        {
            // Passes the computed height through ListData.CalculateDisplayLength, so ListData must
            // be set.
            return ListData.CalculateDisplayLength(CalculateHeaderHeight());
        }
        // fields
        private const int TOP_MARGIN = 1;
        private const int BOTTOM_MARGIN = 2;
        private const int BORDER_WIDTH = 2;
        private ListData _listData;
        private bool _isResizing;
        private ListColumn _capturedColumn;
        private int _columnsWidth; // save columns' width if user resizes without drag column header mouse up
        private GradientEffect _gradientEffect;
        private Font _font = null;
    }
}
