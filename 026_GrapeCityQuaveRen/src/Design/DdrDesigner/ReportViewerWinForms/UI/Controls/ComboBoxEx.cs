/*
 * Extends the WinForms combo box with owner-drawn items and, when Flat is set, a custom frame and
 * drop-down button that it paints straight onto the window after the native paint. Focus, mouse,
 * bounds and paint events call Draw in flat mode; Draw covers the native edges with background
 * strips, then calls DrawComboBox for the border and button. Items are measured and painted by
 * this class unless a MeasureItem or DrawItem handler is subscribed, in which case that handler
 * replaces the built-in code. The font, metrics and colors come from the ControlRendering built
 * per instance and the ComboBoxInfo it returns. With a theme manager, the control registers itself
 * and exposes its background and text as colorable elements.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using System.Collections.Generic;
using System.Security.Permissions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
    /// <summary>
    /// Extended Combobox control
    /// </summary>
    [ToolboxItem(false)]
    public class ComboBoxEx : ComboBox, IColorableControl, ILayoutControl, ILayoutIndentable
    {
        #region Fields
        /// <summary>
        /// Created per control from the constructor's service provider and theme manager; it
        /// supplies the brushes, pens and colors used by all drawing methods.
        /// </summary>
        private readonly ControlRendering _controlRendering;
        /// <summary>
        /// The constructor reads Font from this at once, so the info returned for ComboBoxEx must
        /// be a ComboBoxInfo.
        /// </summary>
        private readonly ComboBoxInfo _controlInfo;

        /// <summary>
        /// Set by mouse enter and leave; Draw passes it on so the border is highlighted while the
        /// pointer is over the control.
        /// </summary>
        private bool _isMouseOver;
        /// <summary>
        /// Stays null if loading the resource fails, and DrawComboBox then draws no button.
        /// </summary>
        private readonly Image _buttonBitmap;

        private bool _autoDropDownWidth;
        private bool _flat;
        private bool _useFirstImage;
        private ImageList _imageList;
        /// <summary>
        /// Hover-over-button state at the last Draw; OnMouseMove compares against it, so a repaint
        /// happens only when the pointer crosses the button edge.
        /// </summary>
        private bool _lastIsMouseOverButton;
        private int _indentions;
        /// <summary>
        /// Set in Dispose so that later Draw calls return without touching the handle.
        /// </summary>
        private bool _isDisposed; 
        #endregion
        #region Constructors
        /// <summary>
        /// Create extended Combobox control
        /// </summary>
        public ComboBoxEx(IServiceProvider serviceProvider, IThemeManager themeManager = null)
        {
            // Repaints the whole control on resize, so the custom frame is redrawn at the new
            // size.
            SetStyle(ControlStyles.ResizeRedraw, true);
            // Variable owner drawing makes WinForms call OnMeasureItem and OnDrawItem for each
            // item, which is where the custom item measuring and painting happen.
            DrawMode = DrawMode.OwnerDrawVariable;
            _autoDropDownWidth = true;
            _controlRendering = new ControlRendering(serviceProvider, themeManager);
            _controlInfo = _controlRendering.ControlInfo(typeof(ComboBoxEx)) as ComboBoxInfo;
            Font = _controlInfo.Font;

            // Goes through the setter, which also invalidates, so flat mode is on from the start.
            Flat = true;
            try
            {
                // Copies the resource into a new Bitmap, which this control disposes later, then
                // makes the bitmap's default transparent color transparent.
                _buttonBitmap = new Bitmap(Design.Resources.CommonResources.ComboDown);
                ((Bitmap)_buttonBitmap).MakeTransparent();
            }
            catch (NullReferenceException)
            {
                // Only a NullReferenceException is caught; the control still works, just without a
                // drop-down button image.
                Trace.TraceError("Unable to locate the ComboBox dropdown image.");
            }

            if (themeManager != null)
            {
                // The theme manager keeps this control until the Disposed handler below removes
                // it.
                themeManager.AddControl(this);
                Disposed += (sender, args) => { themeManager.RemoveControl(this); };
            }
        }
        #endregion
        #region internal
        /// <summary>
        /// Reads the base ComboBox's private static event key by reflection and looks it up in the
        /// Events list; the result is the combined delegate of every MeasureItem subscriber, or
        /// null when there are none.
        /// </summary>
        private MeasureItemEventHandler GetMeasureItemHandler()
        {
            var eventIndex = typeof(ComboBox).GetField("EVENT_MEASUREITEM",
                BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.GetField);
            var measureItemHandler = (MeasureItemEventHandler)(Events[eventIndex.GetValue(null)]);

            return measureItemHandler;
        }

        /// <summary>
        /// Same lookup as GetMeasureItemHandler, but for the DrawItem event key.
        /// </summary>
        private DrawItemEventHandler GetDrawItemHandler()
        {
            var eventIndex = typeof(ComboBox).GetField("EVENT_DRAWITEM",
                BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.GetField);
            var drawItemHandler = (DrawItemEventHandler)(Events[eventIndex.GetValue(null)]);
            return drawItemHandler;
        }

        #endregion
        #region Properties
        /// <summary>
        /// Control info
        /// </summary>
        public ControlInfo ControlInfo { get { return _controlInfo; } }

        /// <summary>
        /// Control indentions info
        /// </summary>
        public int Indentions
        {
            get { return _indentions; }
            set { _indentions = value; }
        }

        /// <summary>
        /// Flat style
        /// </summary>
        public virtual bool Flat
        {
            get { return _flat; }
            set
            {
                _flat = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Use the first image indectly
        /// </summary>
        public virtual bool UseFirstImage
        {
            get { return _useFirstImage; }
            set
            {
                _useFirstImage = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Automatically count DropDownWidth
        /// </summary>
        public virtual bool AutoDropDownWidth
        {
            get { return _autoDropDownWidth; }
            set
            {
                _autoDropDownWidth = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Control imagelist
        /// </summary>
        public virtual ImageList ImageList
        {
            get { return _imageList; }
            set
            {
                _imageList = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Mouse is over button
        /// </summary>
        public bool IsMouseOverButton
        {
            get
            {
                // Uses the same bounds (width and height minus one) and button width as Draw and
                // DrawComboBox, so the hit test matches the painted button.
                var buttonRect = GetButtonRect(new Rectangle(0, 0, Width - 1, Height - 1), Flat, SystemInformation.HorizontalScrollBarArrowWidth - 1);
                // Cursor.Position is in screen coordinates, so it is converted to client
                // coordinates before the test.
                return buttonRect.Contains(PointToClient(Cursor.Position));
            }
        }
        #endregion
        #region Event Handlers
        /// <summary>
        /// Raises OnDropDown event.
        /// </summary>
        protected override void OnDropDown(EventArgs e)
        {
            base.OnDropDown(e);
            //Calculate automatically DropDown width 
            if (AutoDropDownWidth)
            {
                // A Graphics for the control's own window gives text measurements in the same
                // units that are used for painting.
                using (var g = Graphics.FromHwnd(Handle))
                {
                    int dropdownWidth = 0;
                    for (int index = 0; index < Items.Count; index++)
                    {
                        // OnMeasureItem is called directly for each item, so a subscribed
                        // MeasureItem handler decides the widths here as well.
                        var itemHeightArgs = new MeasureItemEventArgs(g, index, ItemHeight);
                        OnMeasureItem(itemHeightArgs);
                        dropdownWidth = Math.Max(itemHeightArgs.ItemWidth, dropdownWidth);
                    }
                    // The list is never narrower than the control: widest item 150 with control
                    // width 120 gives 150, and an empty list gives 120.
                    DropDownWidth = Math.Max(dropdownWidth, Width);
                }
            }
        }

        /// <summary>
        /// Raises OnMeasureItem event.
        /// </summary>
        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            // When subscribers exist, invoking the combined delegate raises the event to all of
            // them in place of base.OnMeasureItem, so the built-in width below is not applied.
            var measureItemEventHandler = GetMeasureItemHandler();

            if (measureItemEventHandler == null)
            {
                base.OnMeasureItem(e);

                // Index -1 is the edit portion, and its width is left as the base call set it.
                if (e.Index != -1)
                {
                    var g = e.Graphics;
                    // An index past the end of Items is measured as an empty string instead of
                    // throwing.
                    var item = e.Index < Items.Count ? Items[e.Index].ToString() : string.Empty;
                    // Text width plus the scroll-bar thumb width plus 10: text measuring 100.6
                    // with a 17-pixel thumb gives 100 + 17 + 10 = 127.
                    e.ItemWidth = (int)g.MeasureString(item, Font).Width + SystemInformation.HorizontalScrollBarThumbWidth + 10;
                }
            }
            else
            {
                measureItemEventHandler(this, e);
            }
        }

        /// <summary>
        /// Raises OnDrawItem event.
        /// </summary>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // As with measuring, a subscribed DrawItem handler replaces the built-in item painting
            // entirely; base.OnDrawItem is not called on either path.
            var drawItemEventHandler = GetDrawItemHandler();

            if (drawItemEventHandler == null)
            {
                var g = e.Graphics;
                var itemBounds = e.Bounds;
                if ((e.State & DrawItemState.Selected) > 0)
                {
                    // DrawComboBoxItem outlines selected items with DrawRectangle at the full
                    // width, which reaches one pixel past the right edge; shrinking the width by
                    // one keeps that outline inside the item.
                    itemBounds.Width--;
                }
                var state = e.State;
                // With UseFirstImage, every item shows image 0; otherwise the edit portion passes
                // -1, which DrawComboBoxItem treats as "no image".
                var index = UseFirstImage ? 0 : e.Index;
                // The edit portion (index -1) shows the control's Text; real items use
                // GetItemText, so DisplayMember formatting is respected.
                var text = Text;
                if (e.Index != -1)
                {
                    text = GetItemText(Items[e.Index]);
                }
                DrawComboBoxItem(g, itemBounds, state, text,
                    ImageList, index,
                    Font, BackColor,
                    ForeColor, 0,
                    RightToLeft);
            }
            else
            {
                drawItemEventHandler(this, e);
            }
        }

        /// <summary>
        /// Raises the OnGotFocus event.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            // The flat frame is painted outside the normal paint cycle, so focus changes redraw it
            // here to update the border highlight.
            base.OnGotFocus(e);
            if (Flat)
            {
                Draw();
            }
        }

        /// <summary>
        /// Raises the LostOnFocus event.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            if (Flat)
            {
                Draw();
            }
        }

        /// <summary>
        /// Raises the OnMouseEnter event.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            // The flag is set before Draw so the repaint already uses the highlighted border.
            _isMouseOver = true;
            if (Flat)
            {
                Draw();
            }
        }

        /// <summary>
        /// Raises the OnMouseLeave event.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            _isMouseOver = false;
            if (Flat)
            {
                Draw();
            }
        }

        /// <summary>
        /// Raises the OnMouseMove event.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Repaints only when the pointer has moved onto or off the button since the last Draw,
            // not on every move.
            if (_lastIsMouseOverButton != IsMouseOverButton && Flat)
            {
                Draw();
            }
        }

        /// <summary>
        /// Captures wndproc for re-drawing.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref Message m)
        {
            // For this message, the default window procedure paints the native control first,
            // skipping base.WndProc, and then the flat frame is painted on top; every other
            // message takes the normal path.
            if (m.Msg == (int)0x0F)
            {
                DefWndProc(ref m);
                if (Flat)
                {
                    Draw();
                }
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// The ImageList is disposed together with the control, so any list assigned to ImageList
        /// becomes owned by this control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_buttonBitmap != null)
                {
                    _buttonBitmap.Dispose();
                }

                if (_imageList != null)
                {
                    _imageList.Dispose();
                }
                // Marked before base.Dispose, so any Draw triggered while the base class tears
                // down returns early.
                _isDisposed = true;
            }

            base.Dispose(disposing);
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            base.SetBoundsCore(x, y, width, height, specified);
            if (Flat)
            {
                // need to redraw control
                Draw();
            }
        }
        #endregion
        #region Drawing
        /// <summary>
        /// Draws the combobox
        /// </summary>
        private void DrawComboBox(Graphics g,
                                  Rectangle rect,
                                  string text,
                                  Font font,
                                  Color foreColor,
                                  Color backColor,
                                  bool isEnabled,
                                  bool isMouseOver,
                                  bool isMouseOverButton,
                                  bool isDroppedDown,
                                  bool isFocused,
                                  bool fillContent,
                                  ComboBoxStyle comboBoxStyle,
                                  Image buttonBitmap,
                                  bool flat)
        {
            //paint background
            if (fillContent)
            {
                // Draw passes fillContent as false, so on that path only the border and button are
                // painted and the native content stays visible.
                using (var brush = new SolidBrush(backColor))
                {
                    g.FillRectangle(brush, rect);
                }
            }

            //draw border
            DrawBorder(g, rect, isMouseOver || isFocused, flat);

            //draw button
            if (buttonBitmap != null && comboBoxStyle != ComboBoxStyle.Simple)
            {
                // The Simple style has no drop-down, so no button is drawn for it, and none is
                // drawn when the bitmap failed to load.
                var buttonRect = GetButtonRect(rect, flat, SystemInformation.HorizontalScrollBarArrowWidth - 1);
                _controlRendering.DrawButton(g, buttonRect, buttonBitmap, isDroppedDown, isFocused || isMouseOver, isMouseOverButton, isEnabled, flat, _controlRendering.Colors);
            }

            //draw text:
            if (text != null)
            {
                // Draw passes null text, so this block runs only for callers that supply text; the
                // text is kept on one line and centered vertically in the whole rectangle.
                using (var stringFormat = new StringFormat())
                { 
                    using (var brush = new SolidBrush(foreColor))
                    {
                        stringFormat.FormatFlags = StringFormatFlags.NoWrap;
                        stringFormat.LineAlignment = StringAlignment.Center;
                        g.DrawString(text, font, brush, rect, stringFormat);
                    }
                }
            }
        }

        /// <summary>
        /// Draws combobox base on parameters
        /// </summary>
        private void Draw()
        {
            // Graphics.FromHwnd needs a live window handle, so nothing is drawn before the handle
            // exists or after disposal.
            if (_isDisposed || !IsHandleCreated)
                return;
            using (var g = Graphics.FromHwnd(Handle))
            {
                // One pixel smaller than the client size, because DrawRectangle draws an outline
                // of Width by Height that would otherwise be clipped on the right and bottom.
                var fullRect = new Rectangle(0, 0, Width - 1, Height - 1);
                if (_flat)
                {
                    var color = BackColor;
                    // A disabled control uses the theme's control background, matching the items
                    // that DrawComboBoxItem paints when disabled.
                    if (!Enabled)
                        color = _controlRendering.Colors.ControlBackground;
                    var borderLeft = SystemInformation.Border3DSize.Width;
                    var borderHeight = SystemInformation.Border3DSize.Height;
                    var clipRectangle = fullRect;
                    // Except in Simple style, the button column is left out of the strips so the
                    // button is not painted over.
                    if (DropDownStyle != ComboBoxStyle.Simple)
                    {
                        clipRectangle.Width -= SystemInformation.HorizontalScrollBarArrowWidth;
                    }

                    // Strips as thick as the system 3D border cover the native sunken edge on the
                    // top, bottom, left and right, so only the flat border drawn next remains
                    // visible.
                    using (var brush = new SolidBrush(color))
                    {
                        g.FillRectangle(brush, 0, 0, clipRectangle.Width, borderHeight);
                        g.FillRectangle(brush, 0, clipRectangle.Bottom - borderHeight, clipRectangle.Width, borderHeight);
                        g.FillRectangle(brush, 0, 0, borderLeft, clipRectangle.Height - borderHeight);
                        g.FillRectangle(brush, clipRectangle.Right - borderHeight, 0, clipRectangle.Width, clipRectangle.Height - borderHeight);
                    }
                }
                DrawComboBox(g,
                                 fullRect,
                                 null,
                                 Font,
                                 ForeColor,
                                 BackColor,
                                 Enabled,
                                 _isMouseOver,
                                 IsMouseOverButton,
                                 DroppedDown,
                                 Focused,
                                 false,
                                 DropDownStyle,
                                 _buttonBitmap,
                                 _flat);
                // Recorded after painting so that OnMouseMove can tell when the hover state over
                // the button changes.
                _lastIsMouseOverButton = IsMouseOverButton;
            }
        }

        private void DrawComboBoxItem(Graphics graphics,
                                             Rectangle bounds,
                                             DrawItemState state,
                                             string text,
                                             ImageList imageList,
                                             int imageIndex,
                                             Font font,
                                             Color backColor,
                                             Color foreColor,
                                             int textStartPos,
                                             RightToLeft rightToLeft)
        {
            // Focus takes precedence over Selected; both get a filled background and a
            // SelectedText outline whose height is reduced by one to stay inside the item.
            if ((state & DrawItemState.Focus) != 0)
            {
                graphics.FillRectangle(_controlRendering.Brushes.Focused, bounds);
                graphics.DrawRectangle(_controlRendering.Pens.SelectedText, bounds.X, bounds.Y, bounds.Width, bounds.Height - 1);
            }
            else if ((state & DrawItemState.Selected) != 0)
            {
                graphics.FillRectangle(_controlRendering.Brushes.Selected, bounds);
                graphics.DrawRectangle(_controlRendering.Pens.SelectedText, bounds.X, bounds.Y, bounds.Width, bounds.Height - 1);
            }
            else
            {
                // Unselected items use the given back color, or the theme's control background
                // when the control is disabled.
                using (var brush = new SolidBrush(Enabled ? backColor : _controlRendering.Colors.ControlBackground))
                {
                    graphics.FillRectangle(brush, bounds);
                }
            }

            // Imagelist start image posisition
            var imageStartPos = 0;
            //Image
            if (imageList != null && imageIndex >= 0 && imageIndex < imageList.Images.Count)
            {
                // One pixel in from the left and centered vertically: item height 20 with 16-pixel
                // images gives Y + 2.
                var imageRect = new Rectangle(bounds.X + 1, bounds.Y + (bounds.Height - imageList.ImageSize.Height) / 2, imageList.ImageSize.Width, imageList.ImageSize.Height);
                imageList.Draw(graphics, imageRect.X, imageRect.Y, imageRect.Width, imageRect.Height, imageIndex);

                // The text starts two pixels after the image, so 16-pixel images shift it by 18.
                imageStartPos = imageList.ImageSize.Width + 2;
            }

            using (var stringFormat = new StringFormat())
            {
                // Text
                stringFormat.Alignment = StringAlignment.Near;
                stringFormat.LineAlignment = StringAlignment.Center;
                stringFormat.FormatFlags = StringFormatFlags.NoWrap;
                // Text too long for the item is cut with an ellipsis instead of wrapping, because
                // NoWrap keeps it on one line.
                stringFormat.Trimming = StringTrimming.EllipsisCharacter;

                // RightToLeft
                if (rightToLeft == RightToLeft.Yes)
                {
                    stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                }

                // The text rectangle moves right past the image and shrinks by the same amount, so
                // its right edge stays where it was.
                bounds.X += imageStartPos + textStartPos;
                bounds.Width -= (imageStartPos + textStartPos);

                using (var brush = new SolidBrush(foreColor))
                {
                    if (text != null)
                    {
                        graphics.DrawString(text, font, brush, bounds, stringFormat);
                    }
                }
            }
        }

        /// <summary>
        /// Flat mode draws a one-pixel outline in ControlDark, or in SelectedText when highlighted;
        /// otherwise a sunken 3D border is drawn.
        /// </summary>
        private void DrawBorder(Graphics graphics, Rectangle bounds, bool isFocused, bool flat)
        {
            if (flat)
            {
                var borderColor = _controlRendering.Colors.ControlDark;
                if (isFocused)
                {
                    borderColor = _controlRendering.Colors.SelectedText;
                }

                using (var pen = new Pen(borderColor))
                {
                    graphics.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
                }
            }
            else
            {
                // The caller's rectangle is one pixel smaller than the client area; the 3D border
                // fills its rectangle exactly, so the extra pixel is added back here.
                bounds.Width++;
                bounds.Height++;
                ControlPaint.DrawBorder3D(graphics, bounds, Border3DStyle.Sunken);
            }
        }

        /// <summary>
        /// The button sits against the right edge, inside the border. Flat mode assumes a one-pixel
        /// border: bounds 0,0,119,21 with width 16 give X = 119 - 16 - 1 = 102, Y = 1 and height 21
        /// - 2 = 19.
        /// </summary>
        private static Rectangle GetButtonRect(Rectangle bounds, bool flat, int buttonWidth)
        {
            var borderLeft = SystemInformation.Border3DSize.Width;
            var borderHeight = SystemInformation.Border3DSize.Height;
            if (flat)
            {
                borderLeft = borderHeight = 1;
            }

            return new Rectangle(
                bounds.Right - buttonWidth - borderLeft,
                bounds.Top + borderHeight,
                buttonWidth,
                bounds.Height - borderHeight * 2);
        }
        #endregion

        #region IColorableControl
        /// <summary>
        /// Returns a background element and a text element, typed as enabled or disabled combo box
        /// according to the current state.
        /// </summary>
        public IEnumerable<ColorableElement> GetElements()
        {
            var elements = new List<ColorableElement>()
            {
                new ColorableElement()
                {
                    ControlType = Enabled ? ControlType.ComboBox : ControlType.ComboBoxDisabled,
                    ElementType = ElementType.Background,
                    ApplyColor = color => BackColor = color
                },
                new ColorableElement()
                {
                    ControlType =  Enabled ? ControlType.ComboBox : ControlType.ComboBoxDisabled,
                    ElementType = ElementType.Text,
                    ApplyColor = color => ForeColor = color
                }
            };

            foreach (var element in elements)
            {
                // Each call to this method adds one EnabledChanged handler per element; the
                // handler switches the element type and, if ReApplyColor is set, asks for the
                // color to be applied again.
                EnabledChanged += (sender, args) =>
                {
                    element.ControlType = ((ComboBox) sender).Enabled ? ControlType.ComboBox : ControlType.ComboBoxDisabled;
                    element.ReApplyColor?.Invoke(element);
                };
            }
            return elements;
        }

        /// <summary>
        /// The combo box is a leaf for theming and has no colorable children.
        /// </summary>
        public IEnumerable<IColorableControl> GetChildControls()
        {
            return Enumerable.Empty<IColorableControl>();
        }
        #endregion
        public Action<IColorableControl> ReApplyColors { get; set; }
    }
}
