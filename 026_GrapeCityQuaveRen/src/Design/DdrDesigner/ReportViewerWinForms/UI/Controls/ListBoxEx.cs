/*
 * An owner-drawn list box that gets its height and font from the ListBoxInfo registered for it.
 * Items that are ListItemEx measure and draw themselves through their own OnMeasureItem and
 * OnDrawItem. Any other item is drawn here as one line of text, resolved through DisplayMember.
 * Mouse moves keep _lastHoverItemIndex on the item under the pointer and invalidate only the old
 * and new items' rectangles. Both drawing paths then show that item as hot, either through the
 * HotLight state flag or through the selected background. When a theme manager is given, the
 * control registers with it and exposes its background and text colors through GetElements.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Theming;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
    /// <summary>
    /// This class is an extension of a standard list box control. It adds in custom drawing of item, and
    /// the recognition of the <see cref="ListItemEx"/> class that a stores item as a title with the subtitle. It
    /// is able to draw a title and a smaller subtitle of each item.
    /// </summary>
    [ToolboxItem(false)]
    public class ListBoxEx: ListBox, IColorableControl
    {
        #region Fields (5)

        /// <summary>
        /// The constructor reads Height and Font from this at once, so the info registered for
        /// ListBoxEx must be a ListBoxInfo.
        /// </summary>
        private readonly ListBoxInfo _controlInfo;
        /// <summary>
        /// Stays null unless the control font is larger than 3 points or a caller sets it.
        /// </summary>
        private Font _subtitleFont;
        private readonly int _defaultItemHeight;
        /// <summary>
        /// Padding in pixels added above and below the font height when SetItemSize computes
        /// ItemHeight.
        /// </summary>
        private const int VSpacePixels = 2;
        /// <summary>
        /// The value -1 means no item is hovered.
        /// </summary>
        private int _lastHoverItemIndex = -1;

        #endregion Fields 

        public ListBoxEx(IServiceProvider serviceProvider, IThemeManager themeManager = null)
        {
            ControlRendering = new ControlRendering(serviceProvider, themeManager);
            _controlInfo = ControlRendering.ControlInfo(typeof(ListBoxEx)) as ListBoxInfo;
            Height = _controlInfo.Height;
            Font = _controlInfo.Font;
            // For example, a 9-point font gives a 6-point subtitle font in the same family and
            // style; at 3 points or less no subtitle font is created.
            if (Font != null && Font.Size > 3)
            {
                SubtitleFont = new Font(Font.FontFamily, Font.Size - 3, Font.Style);
            }
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            // Records the item height before the DrawMode change below recomputes it through
            // SetItemSize.
            _defaultItemHeight = ItemHeight;
            DrawMode = DrawMode.OwnerDrawFixed;
            if (themeManager != null)
            {
                themeManager.AddControl(this);
                // Unregisters on disposal so the theme manager drops its entry for this control.
                Disposed += (sender, args) => themeManager.RemoveControl(this);
            }
        }

        #region Properties (2)

        public ControlInfo ControlInfo => _controlInfo;

        /// <summary>
        /// The drawing mode of the control.
        /// </summary>
        public override DrawMode DrawMode
        {
            get { return base.DrawMode; }
            set
            {
                // Only a real change recomputes the item height, so repeated AddItem calls with
                // the same mode do not remeasure.
                if (value != base.DrawMode)
                {
                    base.DrawMode = value;
                    SetItemSize();
                }
            }
        }

        public StringTrimming? StringTrimming { get; set; }

        private void SetItemSize()
        {
            // A Graphics for the desktop window (handle zero) lets the height be measured without
            // this control's handle. For example, a font height of 13.6 pixels gives 2 * 2 + 13.6
            // = 17.6, which is truncated to 17.
            using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
            {
                g.PageUnit = GraphicsUnit.Pixel;
                ItemHeight = (int)(VSpacePixels * 2 + Font.GetHeight(g));
            }
        }

        internal ControlRendering ControlRendering { get; }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);
            
            // The index can fall outside the items, for example -1 when an empty list is painted;
            // such calls are traced and nothing is drawn.
            if (e.Index < 0
                || e.Index >= Items.Count)
            {
                Trace.TraceError("Invalid item index");
                return;
            }
            
            var listItem = Items[e.Index] as ListItemEx;
            if (listItem != null)
            {
                // The hovered item gets HotLight added to its state so that ListItemEx can draw
                // its hover look. A copy of the event args is needed because the state cannot be
                // changed on the original.
                if (e.Index == _lastHoverItemIndex)
                {
                    var eventArgs = new DrawItemEventArgs(e.Graphics,
                        e.Font,
                        e.Bounds,
                        e.Index,
                        e.State | DrawItemState.HotLight,
                        e.ForeColor,
                        e.BackColor);
                    listItem.OnDrawItem(this, eventArgs);
                }
                else
                {
                    listItem.OnDrawItem(this, e);
                }
            }
            else
            {
                // One pixel is taken off the width so the outline drawn by DrawItemRectangle at
                // the full width stays inside the item bounds.
                var rect = new Rectangle(
                    e.Bounds.X,
                    e.Bounds.Y,
                    e.Bounds.Width- 1,
                    e.Bounds.Height);
                DrawItemRectangle(e.State, e.Index, e.Graphics, rect);

                var displayedItem = Items[e.Index];

                // The text is resolved in this order: the item's own custom descriptor properties,
                // then the type descriptor properties, then reflection. If none finds
                // DisplayMember, the item itself is shown.
                if (!string.IsNullOrEmpty(DisplayMember))
                {
                    var customTypeDescriptor = displayedItem as ICustomTypeDescriptor;
                    var propertyDescriptor = 
                        (customTypeDescriptor != null ? customTypeDescriptor.GetProperties() : TypeDescriptor.GetProperties(displayedItem.GetType()))
                        .Find(DisplayMember, false);
                    if (propertyDescriptor != null)
                    {
                        displayedItem = propertyDescriptor.GetValue(displayedItem);
                    }
                    else
                    {
                        var property = displayedItem.GetType().GetProperty(DisplayMember);
                        displayedItem = property == null ? displayedItem : property.GetValue(displayedItem, null);
                    }
                }

                using (StringFormat sf =new StringFormat
                {
                    LineAlignment = StringAlignment.Center,
                    FormatFlags = StringFormatFlags.NoWrap,
                    Trimming = StringTrimming ?? System.Drawing.StringTrimming.None
                })
                using (var textBrush = new SolidBrush(this.ForeColor))
                {
                    // A null item or a null member value is shown as "(null)".
                    string val = displayedItem == null ? "(null)" : displayedItem.ToString();
                    ControlRendering.DrawString(e.Graphics, val, Font, textBrush, rect, sf);

                }
            }
        }

        protected void DrawItemRectangle(DrawItemState state, int itemIndex, Graphics graphics, Rectangle bounds)
        {
            // Focus wins over selection and hover. The outline is drawn one pixel shorter so its
            // bottom edge stays within the item.
            if ((state & DrawItemState.Focus) != 0)
            {
                graphics.FillRectangle(this.ControlRendering.Brushes.Focused, bounds);
                graphics.DrawRectangle(this.ControlRendering.Pens.SelectedText, bounds.X, bounds.Y, bounds.Width, bounds.Height - 1);
            }
            else if ((state & DrawItemState.Selected) != 0
                || itemIndex == this.LastHoverItemIndex)
            {
                graphics.FillRectangle(this.ControlRendering.Brushes.Selected, bounds);
                graphics.DrawRectangle(this.ControlRendering.Pens.SelectedText, bounds.X, bounds.Y, bounds.Width, bounds.Height - 1);
            }
            else
            {
                using (var backgroundBrush = new SolidBrush(this.BackColor))
                {
                    graphics.FillRectangle(backgroundBrush, bounds);
                }
            }
        }

        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            try
            {
            // Before the handle exists no measuring is done, and the event keeps the item height
            // it was given.
            if (!IsHandleCreated)
            {
                return;
            }
                
            // A null event or an index outside the items is ignored.
            if (!(e != null) || e.Index < 0 || e.Index >= Items.Count)
            {
                // Item index is out of range.
                return;
            }
                
            // ListItemEx items set their own height; all other items get the base behaviour.
            if (this.Items[e.Index] is ListItemEx listItem)
            {
                listItem.OnMeasureItem(this, e);
            }
            else
            {
                base.OnMeasureItem(e);
            }
            }
            catch (Exception)
            {
            }
}

        /// <summary>
        /// The subtitle font of the items in the <see cref="ListBoxEx"/>.
        /// </summary>
        public Font SubtitleFont
        {
            get { return _subtitleFont; }
            set { _subtitleFont = value; }
        }

        #endregion Properties 

        #region Methods (4)

        // Public Methods (4)
        /// <summary>
        /// Adds the specified <see cref="ListItemEx"/> to the <see cref="ListBoxEx.Items"/> collection, and
        /// changes its <see cref="ListBoxEx.DrawMode"/> to the <see cref="DrawMode.OwnerDrawVariable"/>.
        /// </summary>
        /// <param name="item">The <see cref="ListItemEx"/> to add.</param>
        public void AddItem(ListItemEx item)
        {
            // Variable mode makes the list raise OnMeasureItem for each item, so each ListItemEx
            // can choose its own height.
            this.DrawMode = DrawMode.OwnerDrawVariable;
            this.Items.Add(item);
        }

        /// <summary>
        /// Removes an element of a array of an item with the specified value from
        /// the list box.
        /// </summary>
        /// <param name="value">The value of the item to be removed.</param>
        public void RemoveByItemValue(object value)
        {
            // The match uses value equality, so boxed value types with equal values are
            // matched. Only the first match is removed.
            var item = Items.OfType<ListItemEx>().FirstOrDefault(lie => object.Equals(lie.Value, value));
            if (item != null)
            {
                Items.Remove(item);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // Hover is tracked only in the owner-draw modes, since only OnDrawItem paints the
            // hover look.
            if (this.DrawMode == DrawMode.OwnerDrawVariable
                || this.DrawMode == DrawMode.OwnerDrawFixed)
            {
                this.PerformOptimalInvalidation(new Point(e.X, e.Y));
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            // Leaving the control clears the hover and repaints only the item that had it.
            if (this._lastHoverItemIndex >= 0)
            {
                var invalidateRect = this.GetItemRectangle(_lastHoverItemIndex);
                this._lastHoverItemIndex = -1;
                this.Invalidate(invalidateRect);
            }
        }

        /// <summary>
        /// Scans the item rectangles in order for the one holding the point. For example, moving
        /// from item 2 to item 3 invalidates 2 and then 3. Staying on the same item invalidates
        /// nothing. Hitting no item clears the hover.
        /// </summary>
        public void PerformOptimalInvalidation(Point mouseLocation)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                var itemRect = this.GetItemRectangle(i);
                if (itemRect.Contains(mouseLocation))
                {
                    if (i != _lastHoverItemIndex)
                    {
                        if (_lastHoverItemIndex >= 0)
                        {
                            var invalidateRect = this.GetItemRectangle(_lastHoverItemIndex);
                            _lastHoverItemIndex = -1;
                            this.Invalidate(invalidateRect);
                        }
                        
                        _lastHoverItemIndex = i;
                        this.Invalidate(itemRect);
                    }
                    return;
                }
            }

            // The pointer is over no item, for example the empty space below the last one.
            if (this._lastHoverItemIndex >= 0)
            {
                var invalidateRect = this.GetItemRectangle(_lastHoverItemIndex);
                _lastHoverItemIndex = -1;
                this.Invalidate(invalidateRect);    
            }
        }

        public int LastHoverItemIndex
        {
            get { return _lastHoverItemIndex; }
        }

        public System.Collections.Generic.IEnumerable<ColorableElement> GetElements()
        {
            //// If we don't set that border type we'll have old style border
            BorderStyle = BorderStyle.None;
            
            return new[]
            {
                new ColorableElement
                {
                    // Both elements are tagged as ComboBox, so background and text take the colors
                    // given for that control type.
                    ControlType = ControlType.ComboBox,
                    ElementType = ElementType.Background,
                    ApplyColor = (color) => this.BackColor = color
                },
                new ColorableElement
                {
                    ControlType = ControlType.ComboBox,
                    ElementType = ElementType.Text,
                    ApplyColor = (color) => this.ForeColor = color
                }
            };
        }

        public System.Collections.Generic.IEnumerable<IColorableControl> GetChildControls()
        {
            // The list box reports no child controls for coloring.
            return Enumerable.Empty<IColorableControl>();
        }

        public Action<IColorableControl> ReApplyColors { get; set; }

        #endregion Methods 
    }
}
