/*
 * An owner-drawn Windows Forms list box that takes its theme colors and drawing helpers from a
 * ControlRendering, gives each item its own height, and highlights the row under the mouse.
 * ListItemEx entries draw and measure themselves through their internal hooks, and any other item
 * is painted here from its DisplayMember value or its ToString text. The hover index is shared
 * state: the mouse handlers update it and repaint only the rows that change, and both drawing
 * paths read it to paint a hot row. A resize measures every item again and sends changed heights
 * to the native control, because ListItemEx layout depends on the list's width.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.Viewer.Win.Theming;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
    #region ListBoxInfo
    /// <summary>
    /// Sizing data for ListBoxEx, which the constructor fetches from ControlRendering by the
    /// ListBoxEx type.
    /// </summary>
    internal sealed class ListBoxInfo : ControlInfo
    {
        private const float _listBoxHeight = 0.666667f;

        public ListBoxInfo(IServiceProvider serviceProvider, IControlRendering controlRendering)
            : base(serviceProvider, controlRendering)
        {
        }

        /// <summary>
        /// The fixed height is given in inches and turned into device pixels by the rendering's
        /// vertical conversion, so the default control height follows the screen DPI.
        /// </summary>
        public override int Height => ControlRendering.InchesToPixelsY(_listBoxHeight);
    }
    #endregion

    /// <summary>
    /// Represents a custom ListBox element.
    /// </summary>
    [ToolboxItem(false)]
    public class ListBoxEx : ListBox, IColorableControl
    {
        private readonly ListBoxInfo _controlInfo;
        private Font _subtitleFont;
        private readonly int _defaultItemHeight;
        #region ListBoxEx constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ListBoxEx"/> class.
        /// </summary>
        /// <param name="serviceProvider">The serviceProvider instance</param>
        /// <param name="themeManager">Object to get a theme colors</param>
        public ListBoxEx(IServiceProvider serviceProvider, IThemeManager themeManager = null)
        {
            ControlRendering = new ControlRendering(serviceProvider, themeManager);
            // The rendering must map ListBoxEx to a ListBoxInfo, because the next line
            // dereferences the result of this cast.
            _controlInfo = ControlRendering.ControlInfo(typeof(ListBoxEx)) as ListBoxInfo;
            Height = _controlInfo.Height;
            Font = _controlInfo.Font;

            // The subtitle font is three points smaller than the main font, so 9 pt gives 6 pt.
            // With a font of 3 pt or less, SubtitleFont stays null.
            if (Font != null && Font.Size > 3)
            {
                SubtitleFont = new Font(Font.FontFamily, Font.Size - 3, Font.Style);
            }
            // UserPaint with double buffering and ResizeRedraw lets the control repaint in full on
            // resize without flicker.
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, true);

            _defaultItemHeight = ItemHeight;
            // The default mode is different from OwnerDrawVariable, so the override below runs
            // SetItemSize and then enables the per-item measure and draw callbacks.
            DrawMode = DrawMode.OwnerDrawVariable;
            // Registration is undone on Disposed, so the theme manager never keeps a reference to
            // a disposed list.
            if (themeManager != null)
            {
                themeManager.AddControl(this);
                Disposed += (_, __) =>
                {
                    themeManager.RemoveControl(this);
                };
            }
        }
        #endregion

        /// <summary>
        /// Gets a ControlInfo object for the current list box control.
        /// </summary>
        public ControlInfo ControlInfo => _controlInfo;

        /// <inheritdoc/>
        public override DrawMode DrawMode
        {
            get { return base.DrawMode; }
            set
            {
                // ItemHeight is recomputed only on a real change of mode, so setting the same mode
                // again, as AddItem does, costs nothing.
                if (value != base.DrawMode)
                {
                    base.DrawMode = value;
                    SetItemSize();
                }
            }
        }

        /// <summary>
        /// Gets or sets the string trimming.
        /// </summary>
        public StringTrimming? StringTrimming
        {
            get;
            set;
        }

        #region SetItemSize
        /// <summary>
        /// Gives the base item height from the screen DC: the font's pixel height plus 4,
        /// truncated. A height of 15.5 gives 19.
        /// </summary>
        private void SetItemSize()
        {
            using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
            {
                graphics.PageUnit = GraphicsUnit.Pixel;

                ItemHeight = (int)(4 + Font.GetHeight(graphics));
            }
        }
        #endregion

        internal ControlRendering ControlRendering { get; }

        #region OnDrawItem
        /// <inheritdoc/>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);

            // Redraw requests can arrive with index -1 (an empty list) or with a stale index after
            // removals.
            if (e.Index < 0 || e.Index >= Items.Count)
                return;

            if (Items[e.Index] is ListItemEx listItem)
            {
                // ListItemEx has no notion of hover, so the hover row is passed to it with the
                // HotLight flag added to the draw state.
                if (e.Index == _lastHoverItemIndex)
                {
                    var args = new DrawItemEventArgs(e.Graphics, e.Font, e.Bounds, e.Index, e.State | DrawItemState.HotLight, e.ForeColor, e.BackColor);
                    listItem.OnDrawItem(this, args);
                    return;
                }

                listItem.OnDrawItem(this, e);
                return;
            }

            // The width is one pixel narrower so that the outline drawn by DrawItemRectangle keeps
            // its right edge inside the item bounds.
            var rectangle = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width - 1, e.Bounds.Height);
            DrawItemRectangle(e.State, e.Index, e.Graphics, rectangle);

            object item = Items[e.Index];
            if (!string.IsNullOrEmpty(DisplayMember))
            {
                // A type's own ICustomTypeDescriptor properties are used before the static type
                // properties. Plain reflection is the last resort, and without a match the item
                // itself is shown.
                PropertyDescriptor property = ((item as ICustomTypeDescriptor)?.GetProperties() ??
                    TypeDescriptor.GetProperties(item.GetType())).Find(DisplayMember, false);

                if (property != null)
                {
                    item = property.GetValue(item);
                }
                else
                {
                    PropertyInfo propertyInfo = item.GetType().GetProperty(DisplayMember);
                    item = propertyInfo != null ? propertyInfo.GetValue(item, null) : item;
                }
            }

            // Text is vertically centered on a single line, and the trimming is None unless
            // StringTrimming is set.
            using (var stringFormat = new StringFormat
                   {
                       LineAlignment = StringAlignment.Center,
                       FormatFlags = StringFormatFlags.NoWrap,
                       Trimming = StringTrimming ?? System.Drawing.StringTrimming.None
                   })
            using (var foreBrush = new SolidBrush(ForeColor))
            {
                // A null item or a null DisplayMember value shows as "(null)" and does not throw.
                string displayValue = item == null ? "(null)" : item.ToString();
                ControlRendering.DrawString(e.Graphics, displayValue, Font, foreBrush, rectangle, stringFormat);
            }
        }

        /// <summary>
        /// Draws the items rectangle.
        /// </summary>
        /// <param name="state">State of the item.</param>
        /// <param name="itemIndex">Index of the item.</param>
        /// <param name="graphics">The graphics.</param>
        /// <param name="bounds">The bounds.</param>
        protected void DrawItemRectangle(DrawItemState state, int itemIndex, Graphics graphics, Rectangle bounds)
        {
            // Focus takes precedence over selection and hover. The outline is one pixel shorter so
            // that its bottom edge stays inside the bounds.
            if ((state & DrawItemState.Focus) != 0)
            {
                graphics.FillRectangle(ControlRendering.Brushes.Focused, bounds);
                graphics.DrawRectangle(ControlRendering.Pens.SelectedText, bounds.X, bounds.Y, bounds.Width, bounds.Height - 1);
            }
            else if ((state & DrawItemState.Selected) != 0 || itemIndex == LastHoverItemIndex)
            {
                // Selected and hovered rows share the same fill and outline.
                graphics.FillRectangle(ControlRendering.Brushes.Selected, bounds);
                graphics.DrawRectangle(ControlRendering.Pens.SelectedText, bounds.X, bounds.Y, bounds.Width, bounds.Height - 1);
            }
            else
            {
                using (var backBrush = new SolidBrush(BackColor))
                {
                    graphics.FillRectangle(backBrush, bounds);
                }
            }
        }

        /// <inheritdoc/>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Item heights can depend on the list width (ListItemEx wraps its text to it), so
            // every item is measured again.
            ForceMeasureItems();
        }

        /// <summary>
        /// Forces the measure items.
        /// </summary>
        protected void ForceMeasureItems()
        {
            const uint LB_SETITEMHEIGHT = 0x01A0;
            const uint LB_GETITEMHEIGHT = 0x01A1;

            // Returning here with no items keeps the loop below from creating a window handle for
            // nothing.
            if (Items.Count == 0)
            {
                return;
            }

            for (int i = 0; i < Items.Count; i++)
            {
                // Each item gets its own Graphics, and it is disposed as soon as its measurement
                // ends.
                var e = new MeasureItemEventArgs(CreateGraphics(), i);
                OnMeasureItem(e);
                e.Graphics.Dispose();

                // The height the native list box holds for item i is compared with the new one,
                // and LB_SETITEMHEIGHT is sent only when they differ.
                int actualHeight = (int)SendMessage(Handle, LB_GETITEMHEIGHT, new IntPtr(i), new IntPtr(0));
                if (actualHeight != e.ItemHeight)
                {
                    SendMessage(Handle, LB_SETITEMHEIGHT, new IntPtr(i), new IntPtr(e.ItemHeight));
                }
            }
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        protected static extern IntPtr SendMessage(
            IntPtr hWnd,
            uint Msg,
            IntPtr wParam,
            IntPtr lParam
        );

        /// <inheritdoc/>
        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            try
            {
                // The guards cover calls that arrive before the handle exists or with an index
                // that is out of range.
                if (!IsHandleCreated || e == null || e.Index < 0 || e.Index >= Items.Count)
                {
                    return;
                }

                // Any exception thrown while measuring is discarded, which leaves e.ItemHeight at
                // the value it had before the call.
                if (Items[e.Index] is ListItemEx listItem)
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
        #endregion

        #region SubtitleFont
        /// <summary>
        /// Gets or sets the subtitle font.
        /// </summary>
        public Font SubtitleFont
        {
            get { return _subtitleFont; }
            set { _subtitleFont = value; }
        }
        #endregion

        #region AddItem
        /// <summary>
        /// Adds custom ListItemEx to the ListBoxEx instance
        /// </summary>
        /// <param name="item">The ListItemEx instance to add.</param>
        public void AddItem(ListItemEx item)
        {
            // ListItemEx needs variable owner-draw mode to be measured and drawn. The DrawMode
            // setter does nothing if that mode is already set.
            DrawMode = DrawMode.OwnerDrawVariable;
            Items.Add(item);
        }
        #endregion

        /// <summary>
        /// Removes the ListItem by its value.
        /// </summary>
        /// <param name="value">The value.</param>
        public void RemoveByItemValue(object value)
        {
            // The values are compared with == on object, which is reference identity, so a boxed
            // value that is equal but separate does not match. Only the first match is removed.
            var item = Items.OfType<ListItemEx>().FirstOrDefault(lie => lie.Value == value);
            if (item != null)
            {
                Items.Remove(item);
            }
        }

        private const int VSpacePixels = 2;

        #region Mouse highlight
        /// <inheritdoc/>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // Hover tracking is needed only when this control draws the items itself.
            if (DrawMode == DrawMode.OwnerDrawFixed || DrawMode == DrawMode.OwnerDrawVariable)
            {
                PerformOptimalInvalidation(new Point(e.X, e.Y));
            }
        }

        /// <inheritdoc/>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            if (_lastHoverItemIndex < 0)
            {
                return;
            }

            Rectangle rect = GetItemRectangle(_lastHoverItemIndex);
            // The index is cleared before Invalidate so that the repaint draws the row without the
            // hover style.
            _lastHoverItemIndex = -1;
            Invalidate(rect);
        }

        /// <summary>
        /// Performs the optimal invalidation.
        /// </summary>
        /// <param name="mouseLocation">The mouse movement.</param>
        public void PerformOptimalInvalidation(Point mouseLocation)
        {
            // The method finds the item whose rectangle holds the point. It repaints at most two
            // rows: the old hover row and the new one. Moving from row 2 to row 3 invalidates only
            // those two rows.
            for (var i = 0; i < Items.Count; i++)
            {
                Rectangle rect = GetItemRectangle(i);

                if (!rect.Contains(mouseLocation))
                {
                    continue;
                }

                // The pointer is still over the same row, so nothing needs to be repainted.
                if (i == _lastHoverItemIndex)
                {
                    return;
                }

                if (_lastHoverItemIndex >= 0)
                {
                    Rectangle lastRect = GetItemRectangle(_lastHoverItemIndex);
                    _lastHoverItemIndex = -1;
                    Invalidate(lastRect);
                }

                _lastHoverItemIndex = i;
                Invalidate(rect);
                return;
            }

            // No row is under the pointer, so the old hover row is cleared and repainted.
            if (_lastHoverItemIndex >= 0)
            {
                Rectangle lastRect = GetItemRectangle(_lastHoverItemIndex);
                _lastHoverItemIndex = -1;
                Invalidate(lastRect);
            }
        }

        public int LastHoverItemIndex => _lastHoverItemIndex;

        /// <inheritdoc/>
        public IEnumerable<ColorableElement> GetElements()
        {
            // Applying a theme also removes the border, as a side effect.
            BorderStyle = BorderStyle.None;
            // The theme's panel back and fore colors map to BackColor and ForeColor, which both
            // drawing paths read.
            return new[]
            {
                new ColorableElement
                {
                    ControlType = ControlType.Panel,
                    ElementType = ElementType.BackColor,
                    ApplyColor = color => { BackColor = color; }
                },
                new ColorableElement
                {
                    ControlType = ControlType.Panel,
                    ElementType = ElementType.Foreground,
                    ApplyColor = color => { ForeColor = color; }
                }
            };
        }

        /// <inheritdoc/>
        public IEnumerable<IColorableControl> GetChildControls()
        {
            // This list has no child controls to theme.
            return Enumerable.Empty<IColorableControl>();
        }

        /// <inheritdoc/>
        public Action<IColorableControl> ReApplyColors { get; set; }
        #endregion

        /// <summary>
        /// -1 means that no row is under the mouse.
        /// </summary>
        private int _lastHoverItemIndex = -1;
    }
}
