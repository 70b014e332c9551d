/*
 * Renders one ribbon gallery item as an inner button holding an icon and a text child, and keeps
 * the item's hot, pressed and toggled state in step with that button. The nested
 * GalleryItemContent handles mouse input and copies its pressed and hot changes up to the outer
 * item. The outer item copies hot changes down, except while IsHotSyncing is set.
 * ApplyStyleRecursive assigns the outer, inner and text styles and recolors the icon, and
 * UpdateStyle picks theme brushes and text colors for each state. Clicks pass from the item to its
 * model and then to the owning gallery, and an OwnerDraw gallery takes over painting through its
 * draw-item event.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal class XRibbonGalleryItem : XRibbonElement 
    {
        /// <summary>
        /// Set by the inner button while it copies its hot state up, so that OnStateChanged here
        /// does not copy the same change back down to it.
        /// </summary>
        internal bool IsHotSyncing;
        /// <summary>
        /// Changes only through SetToggled, and only affects the backgrounds chosen in UpdateStyle;
        /// it is not passed to owner drawing.
        /// </summary>
        private bool _isToggled;
        private GalleryItemContent _buttonElement;
        private string _name;

        internal XRibbonGalleryItem(IRibbonItem ribbonItem)
            : base(ribbonItem)
        {
        }

        protected override void Initialize()
        {
            base.Initialize();

            // Text and icon both start hidden: the Text setter shows the text once it is
            // non-empty, and UpdateIconElement shows the icon once a non-default image is set.
            TextElement = new TextElement();
            TextElement.Visible = false;

            IconElement = new IconElementWithStates(RibbonItem);
            IconElement.Visible = false;

            // The inner button adds the icon before the text, so image-before-text is the starting
            // order until ApplyTextImageRelation reorders them.
            _buttonElement = new(IconElement, TextElement);

            // The inner button is this item's only child in this file; the item's own style is the
            // outer frame and the button's style is the inner area.
            Children.Add(ItemButton);
            ItemButton.Orientation = Orientation.Vertical;
        }

        internal override bool IsPopupOpen()
        {
            return true;
        }

        public override bool SupportsImageProperty()
        {
            return true;
        }

        #region Private Property

        protected GalleryItemModel GalleryItem
        {
            get
            {
                return RibbonItem as GalleryItemModel;
            }
        }

        /// <summary>
        /// Null when there is no model, no owner, or an owner of another type. UpdateIconElement
        /// and Render use it directly, so they rely on the item belonging to a RibbonGallery2.
        /// </summary>
        protected RibbonGallery2 Gallery
        {
            get
            {
                return GalleryItem?.ItemOwner as RibbonGallery2;
            }
        }

        /// <summary>
        /// Decides icon visibility in UpdateIconElement and whether the zoom popup may appear.
        /// </summary>
        protected bool HasImage
        {
            get
            {
                return !IconElement.IsDefaultImage;
            }
        }

        protected IconElementWithStates IconElement
        {
            get;
            private set;
        }

        protected TextElement TextElement
        {
            get;
            private set;
        }
        #endregion

        #region Internal Property

        internal ButtonElement ItemButton
        {
            get { return _buttonElement; }
        }

        /// <summary>
        /// Write-only; the inner button turns the relation into an orientation and a child order.
        /// </summary>
        internal GalleryItemTextImageRelation TextImageRelation2
        {
            set
            {
                _buttonElement.ApplyTextImageRelation(value);
            }
        }

        /// <summary>
        /// Stored only in _name; nothing else in this class reads it.
        /// </summary>
        internal string ItemKey
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        internal string Text
        {
            get
            {
                return TextElement.Text;
            }
            set
            {
                TextElement.Text = value;
                // An empty string hides the text element. Length is read directly, so a null value
                // throws here.
                TextElement.Visible = value.Length > 0;
            }
        }

        internal override Image GetImage2()
        {
            // The null check covers calls made before Initialize has created the icon.
            return IconElement?.CreateImage();
        }

        #endregion

        protected virtual void UpdateIconElement()
        {
            // Fits the Normal-state icon to the gallery's ItemSize in logical units, then converts
            // that size to device units through the item's DPI support before resizing the icon.
            Size smallerSize = IconElement.GetSmallerSize(IconVisualState.Normal, Gallery.ItemSize);
            Size scaled = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(smallerSize);
            IconElement.UpdateSize(scaled);
            IconElement.Visible = HasImage;
        }

        public override Rectangle GetTextRect(XView xView)
        {
            return xView.GetBounds(TextElement);
        }

        #region Click
        /// <summary>
        /// Order: this item's Clicked event, then the model's DoClick, then the owning gallery's
        /// click handling, which is skipped when there is no gallery.
        /// </summary>
        internal override void OnClickInternal()
        {
            RaiseClicked();
            OnItemClick();
            Gallery?.XRibbonGallery.OnClickInternal();
        }

        private void OnItemClick()
        {
            GalleryItem?.DoClick();
        }
        #endregion

        internal void SetToggled(bool b)
        {
            // Repaints only on a real change, so repeated calls with the same value cost nothing.
            if (_isToggled != b)
            {
                _isToggled = b;
                Invalidate();
            }
        }

        /// <summary>
        /// Returns true for the three style names this item owns and false for any other name. For
        /// a disabled item, both background cases leave the brush untouched.
        /// </summary>
        protected override bool UpdateStyle(DynamicStyle ds, Element te)
        {
            XStyleSet styles = (XStyleSet)ds.Owner;
            RibbonThemeStyle schemeInformation = styles.RibbonStyle;
            StyleColorSet colors = schemeInformation.ColorSet;
            var brushes = schemeInformation.BrushSet;
            switch (ds.Name)
            {
                case "ItemOuter":
                    {
                        if (IsEnabled)
                        {
                            // When an item is toggled, pressed wins first, and the early return
                            // has the same result as falling through. A hot toggled item also gets
                            // a one-logical-pixel border in the hot-toggled border color. This is
                            // the only path that sets a border.
                            if (_isToggled)
                            {
                                if (IsPressed)
                                {
                                    ds.BackBrushProvider = brushes.GetBrushProvider(StyleBrush.GalleryItemPressed);
                                    return true;
                                }
                                if (IsHot)
                                {
                                    ds.Border = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(1);
                                    ds.BorderBrush = colors.GetBrush(StyleColor.HotToggledBorder);
                                    ds.BackBrushProvider = brushes.GetBrushProvider(StyleBrush.GalleryItemHot);
                                }
                                else
                                {
                                    ds.BackBrushProvider = brushes.GetBrushProvider(StyleBrush.GalleryItemToggled);
                                }
                            }
                            else
                            {
                                if (IsPressed)
                                {
                                    ds.BackBrushProvider = brushes.GetBrushProvider(StyleBrush.GalleryItemPressed);
                                }
                                else if (IsHot)
                                {
                                    ds.BackBrushProvider = brushes.GetBrushProvider(StyleBrush.GalleryItemHot);
                                }
                                else
                                {
                                    ds.BackBrushProvider = brushes.GetBrushProvider(StyleBrush.GalleryItem);
                                }
                            }
                        }
                        return true;
                    }
                case "ItemInner":
                    {
                        // Unlike the outer frame, pressed and hot take precedence over toggled
                        // here, so a hovered toggled item shows the hot brush inside a toggled
                        // frame.
                        if (IsEnabled)
                        {
                            if (IsPressed)
                            {
                                ds.BackBrushProvider = brushes.GetBrushProvider(StyleBrush.GalleryItemPressed);
                            }
                            else if (IsHot)
                            {
                                ds.BackBrushProvider = brushes.GetBrushProvider(StyleBrush.GalleryItemHot);
                            }
                            else if (_isToggled)
                            {
                                ds.BackBrushProvider = brushes.GetBrushProvider(StyleBrush.GalleryItemToggled);
                            }
                            else
                            {
                                ds.BackBrushProvider = brushes.GetBrushProvider(StyleBrush.GalleryItem);
                            }
                        }

                        // Text color precedence is disabled, then pressed, then hot, then normal,
                        // matching the CenteredText case.
                        if (!IsEnabled)
                        {
                            ds.ForeColor = colors[StyleColor.DropDownDisabledText];
                        }
                        else if (IsPressed)
                        {
                            ds.ForeColor = colors[StyleColor.GalleryItemPressedText];
                        }
                        else if (IsHot)
                        {
                            ds.ForeColor = colors[StyleColor.GalleryItemHotText];
                        }
                        else
                        {
                            ds.ForeColor = colors[StyleColor.GalleryItemText];
                        }
                        return true;
                    }
                case "CenteredText":
                    {
                        if (!IsEnabled)
                        {
                            ds.ForeColor = colors[StyleColor.DropDownDisabledText];
                        }
                        else if (IsPressed)
                        {
                            ds.ForeColor = colors[StyleColor.GalleryItemPressedText];
                        }
                        else if (IsHot)
                        {
                            ds.ForeColor = colors[StyleColor.GalleryItemHotText];
                        }
                        else
                        {
                            ds.ForeColor = colors[StyleColor.GalleryItemText];
                        }
                        return true;
                    }
                default:
                    return false;
            }        
        }

        internal void ApplyIconStyle(RibbonThemeStyle rs, StyleImagePalette palette = StyleImagePalette.RibbonItem)
        {
            // The icon color is reset to transparent first, and a theme recolor replaces it only
            // when its alpha is non-zero. With a null theme, or a transparent recolor, the icon
            // stays uncolored.
            Color color = Color.Transparent;
            IconElement.Style.ForeColor = color;
            if (rs != null)
            {
                color = rs.GetImageRecolor(palette);
            }
            if (color.A != 0)
            {
                IconElement.Style.ForeColor = color;
            }
            IconElement.ShowAsMonochrome = ShowAsMonochrome.Auto;

            // The Normal-state icon set is replaced only when one exists; otherwise the current
            // set is kept.
            IconSet icons = GetIconSet();
            if (icons != null)
            {
                IconElement.SetIconSet(IconVisualState.Normal, icons);
            }

            // Image scaling follows the hit-test flag. The final UpdateIconElement refreshes size
            // and visibility for the new icon set.
            IconElement.AllowImageScaling = IsHitTestEnabled;
            UpdateIconElement();
        }

        internal override void ApplyStyleRecursive(XStyleSet styles)
        {
            RibbonThemeStyle rs = styles.RibbonStyle;
            // Gallery items use the GalleryItem recolor palette rather than the default RibbonItem
            // one. UpdateIconElement runs again after the styles are assigned, because the new
            // styles can affect sizing.
            ApplyIconStyle(rs, StyleImagePalette.GalleryItem);
            Style = styles[XGalleryStyles.ItemOuter];
            ItemButton.Style = styles[XGalleryStyles.ItemInner];
            TextElement.Style = styles[XCommonStyles.CenteredText];
            UpdateIconElement();
        }

        protected override void OnStateChanged(ElementFlags oldFlags)
        {
            base.OnStateChanged(oldFlags);
            if (!IsHotSyncing)
            {
                // The XOR is true only when the Hot flag actually flipped. For example, old flags
                // containing Hot with IsHot now false gives true XOR false, so the inner button's
                // hot state is cleared.
                if (IsHot ^ ((oldFlags & ElementFlags.Hot) == ElementFlags.Hot))
                {
                    ItemButton.IsHot = IsHot;
                }
            }
        }

        internal override void RaiseHotStateChanged()
        {
            base.RaiseHotStateChanged();
            // After the base notification, tells the gallery which model is now its hot target.
            if (Gallery != null)
                Gallery.XRibbonGallery.UpdateHotTarget(GalleryItem);
        }

        internal override void OnShowContextMenu(MouseEventArgs e)
        {
            OnShowContextMenuInternal(e);
        }

        #region OwnerDraw

        public override void Render(Graphics g, Rectangle r)
        {
            // Owner drawing maps hot to HotLight and pressed to Selected. The font and color come
            // from the text element, and the gallery's DrawItem event replaces the base rendering
            // entirely.
            if (Gallery.OwnerDraw)
            {
                DrawItemState state = DrawItemState.None;
                if (IsHot)
                {
                    state |= DrawItemState.HotLight;
                }
                if (IsPressed)
                {
                    state |= DrawItemState.Selected;
                }
                Font itemFont = GetFont(TextElement);
                Color itemFore = GetForeColor(TextElement, false);
                DrawItemEventArgs e = new DrawItemEventArgs(g, r, itemFont, itemFore, RibbonItem as GalleryItemModel, state);
                Gallery.RaiseDrawItem(e);
            }
            else
            {
                base.Render(g, r);
            }
        }

        #endregion

        private void OnShowContextMenuInternal(MouseEventArgs e)
        {
            GalleryItem?.OnShowContextMenu(e);
        }

        /// <summary>
        /// Inner button that receives mouse input. Every handler casts Parent to
        /// XRibbonGalleryItem, so it must only be placed inside one.
        /// </summary>
        internal class GalleryItemContent : C1.Framework.ButtonElement
        {
            private IconElementWithStates _iconElement;

            private TextElement _textElement;

            public GalleryItemContent(IconElementWithStates icon, TextElement text)
            {
                _iconElement = icon;
                _textElement = text;
                Children.Add(icon);
                Children.Add(text);
            }

            protected override void OnClick()
            {
                // Hot is cleared before the click is forwarded, and restored only if the pointer
                // is still over the button afterward.
                IsHot = false;
                ((XRibbonGalleryItem)Parent).OnClickInternal();
                if (RibbonHelpers.IsMouseOver(this))
                    IsHot = true;
            }

            protected override void OnStateChanged(ElementFlags oldFlags)
            {
                base.OnStateChanged(oldFlags);

                XRibbonGalleryItem p = (XRibbonGalleryItem)Parent;

                // Pressed is copied to the parent only when it flipped, and hot likewise. This
                // keeps the outer frame and inner area styled from the same state.
                if (IsPressed ^ ((oldFlags & ElementFlags.Pressed) == ElementFlags.Pressed))
                {
                    p.IsPressed = IsPressed;
                }

                if (IsHot ^ ((oldFlags & ElementFlags.Hot) == ElementFlags.Hot))
                {
                    // The flag stops the parent's OnStateChanged from pushing this hot value back
                    // down while it is being set.
                    p.IsHotSyncing = true;
                    p.IsHot = IsHot;
                    // Only one item looks hot at a time: a visible item that becomes hot clears
                    // hot on the inner buttons of every sibling gallery item under the same
                    // parent.
                    if (IsHot && p.Visible)
                    {
                        foreach (Element item in p.Parent.Children)
                        {
                            if (item is XRibbonGalleryItem && item != p)
                            {
                                ((XRibbonGalleryItem)item).ItemButton.IsHot = false;
                            }
                        }
                    }
                    p.UpdateHotState();
                    p.IsHotSyncing = false;
                }
            }

            public override void OnMouseDown(MouseEventArgs e)
            {
                XRibbonGalleryItem p = (XRibbonGalleryItem)Parent;
                // An enabled button that is not yet hot first asks the host view to recheck hover,
                // which can make it hot before the next check. Press handling then runs only for
                // enabled, hot buttons.
                if (IsEnabled && !IsHot)
                    HostView.CheckHover();
                if (IsEnabled && IsHot)
                {
                    if (e.Button == MouseButtons.Left)
                    {
                        p.GetForegroundWindow();
                    }
                    base.OnMouseDown(e);
                }
                // The right button is passed to the parent's BeginMouseDown even when the button
                // is disabled or not hot.
                if (e.Button == MouseButtons.Right)
                {
                    p.BeginMouseDown(e);
                }
            }

            public override void OnMouseMove(MouseEventArgs e)
            {
                base.OnMouseMove(e);
                // During a left-button drag, hot and pressed both follow whether the pointer is
                // over the button, so dragging off drops the pressed look and dragging back
                // restores it.
                if (e.Button == MouseButtons.Left && IsEnabled)
                    IsHot = IsPressed = RibbonHelpers.IsMouseOver(this);
                TryShowZoomGalleryItemForm();
            }

            private void TryShowZoomGalleryItemForm()
            {
                XRibbonGalleryItem item = (XRibbonGalleryItem)Parent;
                var gallery = item.Gallery;
                // Zooming needs a dropped-down gallery that allows zooming, an item with a
                // non-default image, and a hot button. The popup is closed before it is moved to
                // this item, and it is shown only if it reports that zooming is needed.
                if (gallery != null && gallery.DroppedDown && gallery.AllowZooming && item.HasImage)
                {
                    XRibbonGallery ribbonGallery = gallery.XRibbonGallery;
                    if (IsHot)
                    {
                        ZoomGalleryItemPopup zoomForm = ribbonGallery.ZoomForm;
                        zoomForm.Close();
                        Point location = zoomForm.SetCurrentItem(item);
                        if (zoomForm.IsNeedZooming)
                        {
                            zoomForm.Show(location);
                        }
                    }
                }
            }

            public override void OnMouseUp(MouseEventArgs e)
            {
                // Only an enabled button that is already hot passes the release to base handling.
                // A disabled button instead makes its nearest enabled ancestor hot, and an enabled
                // button that is not hot only becomes hot.
                if (!IsEnabled)
                {
                    Element top = RibbonHelpers.GetEnabledParent(this);
                    if (top != null)
                    {
                        top.IsHot = true;
                    }
                }
                else if (!IsHot)
                {
                    IsHot = true;
                }
                else
                {
                    base.OnMouseUp(e);
                }
                // A right-button release is always handed to the parent item after the hot
                // handling above.
                if (e.Button == MouseButtons.Right)
                {
                    ((XRibbonElement)Parent).HandleMouseUp(e);
                }
            }


            public void ApplyTextImageRelation(GalleryItemTextImageRelation textImageRelation)
            {
                // ImageAboveText stacks the icon and text vertically with the text last. All other
                // relations lay them out horizontally, and the text is moved to the end only for
                // ImageBeforeText.
                if (textImageRelation == GalleryItemTextImageRelation.ImageAboveText)
                {
                    Orientation = Orientation.Vertical;
                    if (Children[0] == _textElement)
                    {
                        Children.Remove(_textElement);
                        Children.Add(_textElement);
                    }
                }
                else
                {
                    Orientation = Orientation.Horizontal;
                }

                // Example: ImageAfterText with the icon first moves the icon to the end, giving
                // text then icon. ImageBeforeText with the text first moves the text to the end.
                // Any other horizontal relation keeps the current order.
                if (Children.Count > 1)
                {
                    if (textImageRelation == GalleryItemTextImageRelation.ImageAfterText && Children[0] == _iconElement)
                    {
                        Children.Remove(_iconElement);
                        Children.Add(_iconElement);
                    }
                    if (textImageRelation == GalleryItemTextImageRelation.ImageBeforeText && Children[0] == _textElement)
                    {
                        Children.Remove(_textElement);
                        Children.Add(_textElement);
                    }
                }
            }
        }
    }
}
