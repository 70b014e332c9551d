/*
 * A ribbon panel of window caption buttons: minimize, restore and close. SetFormButtons picks
 * which of the three become children from a Form's ControlBox, MinimizeBox and MaximizeBox flags.
 * Their clicks are forwarded to the ribbon control's WindowHost. UpdateStyle, called back for each
 * button's dynamic style, picks the glyph by button and the glyph color and back brush by pressed,
 * hot and active state. If the glyph set yields no colored image, the nested WindowButton2 renders
 * its own path icon instead. ApplyStyleRecursive sets the panel height and a shared DPI-scaled
 * button size and style.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
    internal class WindowButtonsPanel : C1.Win.Ribbon.XRibbonElement
    {
        /// <summary>
        /// The three buttons are created once and reused. Only their membership in Children
        /// changes.
        /// </summary>
        private ButtonElement minimizeButton;

        private ButtonElement restoreButton;

        private ButtonElement closeButton;

        internal WindowButtonsPanel(C1.Win.Ribbon.IRibbonItem a) : base(a)
        {
            this.minimizeButton = new WindowButton2(FormButtonStyle.Minimize);
            this.minimizeButton.Click += OnMinimizeClick;
            this.minimizeButton.ToolTipText = Strings.WindowButtons.MinimizeWindow;

            // Built with the Maximize form style. The accessible name reports this one as
            // "Restore".
            this.restoreButton = new WindowButton2(FormButtonStyle.Maximize);
            this.restoreButton.Click += OnRestoreClick;
            this.restoreButton.ToolTipText = Strings.WindowButtons.RestoreWindow;

            this.closeButton = new WindowButton2(FormButtonStyle.Close);
            this.closeButton.Click += OnCloseClick;
            this.closeButton.ToolTipText = Strings.WindowButtons.Close;
        }

        internal override void Dispose()
        {
            // Button images are reset before the base element is disposed.
            ClearImages();
            base.Dispose();
        }

        public override bool IsDraggable
        {
            get
            {
                return false;
            }
        }

        internal void SetFormButtons(System.Windows.Forms.Form a)
        {
            // Clearing first means repeated calls never add a button twice. With ControlBox off,
            // the panel ends up empty.
            Children.Clear();

            if ((bool)a.ControlBox)
            {
                if ((bool)a.MinimizeBox)
                {
                    Children.Add(minimizeButton);
                }
                if ((bool)a.MaximizeBox)
                {
                    Children.Add(restoreButton);
                }
                // Close is always present when the control box is on, after the optional minimize
                // and restore buttons.
                Children.Add(closeButton);
            }
        }

        internal void ClearButtons()
        {
            Children.Clear();
        }

        protected override bool UpdateStyle(DynamicStyle a, Element b)
        {
            // Stays None when the element is none of the three buttons.
            StyleGlyph hgn = StyleGlyph.None;
            if (b == closeButton)
            {
                hgn = StyleGlyph.CloseButton;
            }
            else if (b == minimizeButton)
            {
                hgn = StyleGlyph.MinimizeButton;
            }
            else if (b == restoreButton)
            {
                hgn = StyleGlyph.RestoreButton;
            }

            // The style's owner is expected to be an XStyleSet; its ribbon style supplies colors,
            // brushes and glyphs.
            XStyleSet xss = a.Owner as XStyleSet;
            RibbonThemeStyle ld = xss.RibbonStyle;

            StyleColorSet hgr = ld.ColorSet;
            Color hgf;
            // Pressed is checked before hot. The close button has its own color and brush in each
            // of these two states.
            if (b.IsPressed)
            {
                if (b == closeButton)
                {
                    hgf = hgr[StyleColor.FormPressedCloseButton];
                    a.BackBrushProvider = ld.BrushSet.GetBrushProvider(
                        StyleBrush.FormPressedCloseButton);
                }
                else
                {
                    hgf = hgr[StyleColor.FormPressedGlyph];
                    a.BackBrushProvider = ld.BrushSet.GetBrushProvider(
                        StyleBrush.FormPressedButton);
                }
            }
            else if (b.IsHot)
            {
                if (b == closeButton)
                {
                    // IsDesignerEnabled selects the Form* hot variants; otherwise the FormWindow*
                    // variants are used.
                    hgf = hgr[IsDesignerEnabled ? StyleColor.FormHotCloseButtonGlyph : StyleColor.FormWindowHotCloseButton];
                    a.BackBrushProvider = ld.BrushSet.GetBrushProvider(IsDesignerEnabled ? StyleBrush.FormHotCloseButton : StyleBrush.FormWindowHotCloseButton);
                }
                else
                {
                    hgf = hgr[IsDesignerEnabled ? StyleColor.FormHotGlyph : StyleColor.FormWindowHot];
                    a.BackBrushProvider = ld.BrushSet.GetBrushProvider(IsDesignerEnabled ? StyleBrush.FormHotButton : StyleBrush.FormWindowHot);
                }
            }
            else
            {
                // In the plain state no back brush is assigned. The glyph uses the active color
                // when the root element allows layout, otherwise the inactive text color.
                var hgl = ((RibbonControl2)(object)RibbonItem).RootElement;
                hgf = hgr[hgl.IsLayoutAllowed ? StyleColor.FormActiveGlyph : StyleColor.FormInactiveText];
            }
            a.BackImage = ld.GlyphSet.GetColored(hgn, hgf, a.RightToLeft);
            // Fallback when the glyph set gives no image. The button's own path-icon renderer is
            // updated with the same glyph and color, and its image is used if one exists.
            if (a.BackImage == null)
            {
                var hgj = b as WindowButton2;
                if (hgj != null)
                {
                    hgj.ApplyGlyph(hgn, ld, hgf);
                    var hgk = hgj.GetImage();
                    if (hgk != null)
                    {
                        a.BackImage = hgk;
                    }
                }
            }

            // Reports every style as handled, whichever element it belongs to.
            return true;
        }

        private void ClearImages()
        {
            minimizeButton.Image = null;
            restoreButton.Image = null;
            closeButton.Image = null;
        }

        internal override void ApplyStyleRecursive(XStyleSet a)
        {
            ClearImages();
            RibbonThemeStyle ld2 = a.RibbonStyle;
            // The panel is as tall as the tab area. Each button is MdiChildButtonWidth wide and
            // SmallItemHeight tall, both scaled to device units.
            Height = ((C1.Win.Ribbon.ISupportDpi)RibbonItem).LogicalToDeviceUnits(ld2.ConstSet[StyleConst.TabAreaHeight]);

            Style = a[XRibbonStyles.ChildButtonArea];

            Size hgl = ((C1.Win.Ribbon.ISupportDpi)RibbonItem).LogicalToDeviceUnits(new Size(ld2.ConstSet[StyleConst.MdiChildButtonWidth], ld2.ConstSet[StyleConst.SmallItemHeight]));
            minimizeButton.Size = hgl;
            minimizeButton.Style = a[XFormAreaStyles.WindowButton];
            restoreButton.Size = hgl;
            restoreButton.Style = a[XFormAreaStyles.WindowButton];
            closeButton.Size = hgl;
            closeButton.Style = a[XFormAreaStyles.WindowButton];
        }

        private void OnMinimizeClick(object a, EventArgs b)
        {
            // Minimize calls Hide on the window host; nothing happens when the host is null.
            IProductLicensing hgj = ((RibbonControl2)(object)RibbonItem.RibbonControl).WindowHost;
            if (hgj != null)
            {
                hgj.Hide();
            }
        }

        private void OnRestoreClick(object a, EventArgs b)
        {
            // Restore calls Focus2 on the window host when one exists.
            IProductLicensing hgj = ((RibbonControl2)(object)RibbonItem.RibbonControl).WindowHost;
            if (hgj != null)
            {
                hgj.Focus2();
            }
        }

        private void OnCloseClick(object a, EventArgs b)
        {
            // Close calls Activate on the window host when one exists.
            IProductLicensing hgj = ((RibbonControl2)(object)RibbonItem.RibbonControl).WindowHost;
            if (hgj != null)
            {
                hgj.Activate();
            }
        }

        /// <summary>
        /// A caption button that tracks its own left-button press and exposes itself to
        /// accessibility clients.
        /// </summary>
        private class WindowButton2 : ButtonElement, IAccessibleElement2
        {
            /// <summary>
            /// Read only to build the accessible name.
            /// </summary>
            private FormButtonStyle buttonStyle;

            /// <summary>
            /// Created on first request and then reused.
            /// </summary>
            private ElementAccessibleObject2 accessibleObject;

            /// <summary>
            /// True from a left press accepted while the button is enabled and hot until the left
            /// button is released or capture is lost.
            /// </summary>
            private bool isMouseDown;

            private C1PathIcon icon;

            private PathIconRenderer renderer;

            /// <summary>
            /// The glyph the current icon and renderer were built for. They are rebuilt only when a
            /// different glyph is requested.
            /// </summary>
            private StyleGlyph glyph;

            internal WindowButton2(FormButtonStyle a) : base((Style)null, (object[])null)
            {
                this.buttonStyle = a;
            }

            Element IAccessibleElement2.Element
            {
                get
                {
                    return this;
                }
            }

            System.Windows.Forms.AccessibleObject IAccessibleElement2.AccessibilityObject
            {
                get
                {
                    if (this.accessibleObject == null)
                    {
                        this.accessibleObject = new ElementAccessibleObject2(this);
                    }
                    return this.accessibleObject;
                }
            }

            System.Windows.Forms.AccessibleRole IAccessibleElement2.AccessibilityRole
            {
                get
                {
                    return AccessibleRole.PushButton;
                }

            }

            string IAccessibleElement2.Name
            {
                get
                {
                    // Maximize reports "Restore"; every other style reports its enum name.
                    if (this.buttonStyle == FormButtonStyle.Maximize)
                    {
                        return "Restore";
                    }
                    return this.buttonStyle.ToString();
                }

            }

            string IAccessibleElement2.Value
            {
                get
                {
                    return string.Empty;
                }
                set
                {
                }
            }

            System.Windows.Forms.AccessibleStates IAccessibleElement2.AccessibilityStates
            {
                get
                {
                    AccessibleStates bif = AccessibleStates.None;

                    // Unavailable is the only state reported; otherwise it is None.
                    if (!this.IsEnabled)
                    {
                        bif |= AccessibleStates.Unavailable;
                    }

                    return bif;
                }

            }

            System.Collections.ArrayList IAccessibleElement2.AccessibleChildren
            {
                get
                {
                    return null;
                }
            }

            string IAccessibleElement2.KeyboardShortcut
            {
                get
                {
                    return "Click";
                }
            }

            void IAccessibleElement2.DoDefaultAction()
            {
                this.OnClick();
            }

            void IAccessibleElement2.SetFocusToElement()
            {
            }

            public override void OnMouseMove(MouseEventArgs a)
            {
                base.OnMouseMove(a);

                // While the press lasts, hot and pressed both follow the pointer. Dragging off
                // un-highlights the button, and moving back re-presses it.
                if (this.isMouseDown)
                {
                    IsHot = this.IsPressed = RibbonHelpers.IsMouseOver(this);
                }
            }

            public override void OnMouseDown(MouseEventArgs a)
            {
                // Presses on a disabled or non-hot button are ignored entirely. A non-left press
                // reaches the base handler but does not start tracking.
                if (IsEnabled && IsHot)
                {
                    if (a.Button == MouseButtons.Left)
                    {
                        this.isMouseDown = true;
                    }
                    base.OnMouseDown(a);
                }
            }

            public override void OnMouseUp(MouseEventArgs a)
            {
                // A click needs all five: enabled, pressed, a left release, a press that began
                // here, and the pointer still over the button.
                if (IsEnabled && IsPressed && a.Button == MouseButtons.Left && this.isMouseDown && RibbonHelpers.IsMouseOver(this))
                {
                    this.OnClick();
                }

                if (a.Button == MouseButtons.Left)
                {
                    this.isMouseDown = false;
                }
            }

            public override void OnMouseLostCapture(MouseEventArgs a)
            {
                // Losing capture ends tracking, so a later release cannot click.
                this.isMouseDown = false;
            }

            public void ApplyGlyph(StyleGlyph a, RibbonThemeStyle b, Color c)
            {
                if (this.glyph != a)
                {
                    this.glyph = a;
                    this.icon = b.GlyphSet.CreateIcon(a);
                    if (this.renderer != null)
                    {
                        // The previous renderer is disposed before it is replaced.
                        this.renderer.Dispose();
                    }

                    // Created for 96 DPI; the host view's DPI is then applied on every call below.
                    this.renderer = new C1.Framework.PathIconRenderer(this.icon, 96);
                }

                // Color, DPI and direction are refreshed on every call, even when the glyph is
                // unchanged.
                this.renderer.Color = c;
                this.renderer.DeviceDpi = this.HostView.DeviceDpi;
                this.renderer.RightToLeft = this.RightToLeft;
            }

            public Image GetImage()
            {
                // Null until ApplyGlyph has created a renderer.
                if (this.renderer != null)
                {
                    return this.renderer.GetImage();
                }
                return null;
            }
        }
    }
}
