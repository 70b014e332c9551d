/*
 * Shows one gallery item inside a zoom popup as a vertical button with an icon above a caption;
 * each part stays hidden until it has content. A click on the inner button or on the element is
 * forwarded to the current item of the ZoomGalleryItemPopup that hosts it. ApplyStyleRecursive
 * assigns the named styles and recolors the icon with the gallery palette. UpdateStyle then fills
 * the "ItemOuter" background and the "CenteredText" color from the ribbon theme.
 */
namespace C1.Win.Ribbon
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal class XRibbonGalleryZoomItem : XRibbonElement
    {
        private IconElementWithStates iconElement;

        private C1.Framework.TextElement textElement;

        private C1.Framework.ButtonElement itemButton;

        internal XRibbonGalleryZoomItem(IRibbonItem item)
        : base(item)
        {
        }

        /// <summary>
        /// Builds the element tree before copying the caption, because the Text setter writes to
        /// textElement and toggles its visibility. RibbonItem is expected to be a GalleryItemModel
        /// here.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            textElement = new global::C1.Framework.TextElement();
            iconElement = new IconElementWithStates(RibbonItem);
            // Both parts start hidden. The Text setter reveals the caption and UpdateIconElement
            // reveals the icon once a non-default image is present.
            textElement.Visible = false;
            iconElement.Visible = false;
            itemButton = new ZoomItemButton();
            itemButton.Children.Add(iconElement);
            itemButton.Children.Add(textElement);
            base.Children.Add(itemButton);
            itemButton.Orientation = System.Windows.Forms.Orientation.Vertical;
            GalleryItemModel galleryItem = RibbonItem as GalleryItemModel;
            Text = galleryItem.Text;
        }

        internal override bool IsPopupOpen()
        {
            return true;
        }

        public override bool SupportsImageProperty()
        {
            return true;
        }

        internal string Text
        {
            get => textElement.Text;
            // Visibility follows the length, so assigning an empty string hides the caption
            // element.
            set
            {
                textElement.Text = value;
                textElement.Visible = value.Length > 0;
            }
        }

        protected bool HasImage => !iconElement.IsDefaultImage;

        internal System.Drawing.Size ImageSize
        {
            get
            {
                // With only the default image, the size is reported as Size.Empty instead of the
                // placeholder icon's size.
                if (!HasImage)
                {
                    return System.Drawing.Size.Empty;
                }
                return iconElement.GetMaxSize(global::C1.Win.Ribbon.IconVisualState.Normal);
            }
        }

        public override System.Drawing.Rectangle GetTextRect(global::C1.Framework.XView xView)
        {
            return xView.GetBounds(textElement);
        }

        /// <summary>
        /// Forwards the click to the popup's current item, so the zoomed copy acts like the gallery
        /// item it displays.
        /// </summary>
        internal override void OnClickInternal()
        {
            (HostControl.Parent as ZoomGalleryItemPopup).CurrentItem.OnClickInternal();
        }

        protected override bool UpdateStyle(global::C1.Framework.DynamicStyle ds, global::C1.Framework.Element te)
        {
            RibbonThemeStyle theme = ((XStyleSet)ds.Owner).RibbonStyle;
            StyleColorSet colors = theme.ColorSet;
            switch (ds.Name)
            {
                case "ItemOuter":
                    ds.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.GalleryItem);
                    return true;
                case "CenteredText":
                    ds.ForeColor = colors[StyleColor.GalleryItemText];
                    return true;
            }
            return false;
        }

        protected virtual void UpdateIconElement()
        {
            // Scales the icon's largest Normal-state size from logical to device units for the
            // item's DPI. For example, 16×16 at 150% scaling becomes 24×24.
            System.Drawing.Size size = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(iconElement.GetMaxSize(IconVisualState.Normal));
            iconElement.UpdateSize(size);
            iconElement.Visible = HasImage;
        }

        /// <summary>
        /// ForeColor is reset to transparent first and replaced only by a recolor with nonzero
        /// alpha. A null theme or a transparent recolor therefore leaves no color from an earlier
        /// theme applied.
        /// </summary>
        internal void ApplyIconStyle(RibbonThemeStyle theme, StyleImagePalette palette = StyleImagePalette.RibbonItem)
        {
            System.Drawing.Color recolor = System.Drawing.Color.Transparent;
            iconElement.Style.ForeColor = recolor;
            if (theme != null)
            {
                recolor = theme.GetImageRecolor(palette);
            }
            if (recolor.A != 0)
            {
                iconElement.Style.ForeColor = recolor;
            }
            iconElement.ShowAsMonochrome = C1.Framework.ShowAsMonochrome.Auto;
            C1.Framework.IconSet iconSet = GetIconSet();
            // Image scaling is enabled only while the element takes part in hit testing.
            iconElement.AllowImageScaling = IsHitTestEnabled;
            if (iconSet != null)
            {
                iconElement.SetIconSet(IconVisualState.Normal, iconSet);
            }
            // Runs last so the size and visibility reflect the icon set assigned just above.
            UpdateIconElement();
        }

        internal override void ApplyStyleRecursive(XStyleSet styles)
        {
            RibbonThemeStyle theme = styles.RibbonStyle;
            // Gallery items use the GalleryItem image palette instead of the RibbonItem default of
            // ApplyIconStyle.
            ApplyIconStyle(theme, StyleImagePalette.GalleryItem);
            Style = styles[XGalleryStyles.ItemOuter];
            textElement.Style = styles[XCommonStyles.CenteredText];
        }

        internal override void OnShowContextMenu(System.Windows.Forms.MouseEventArgs e)
        {
            ShowItemContextMenu(e);
        }

        private void ShowItemContextMenu(System.Windows.Forms.MouseEventArgs e)
        {
            (RibbonItem as GalleryItemModel)?.DoShowContextMenu(e);
        }

        /// <summary>
        /// Inner button that routes its click to the zoom item. The cast of Parent holds because
        /// Initialize adds this button directly to the zoom item's children.
        /// </summary>
        private class ZoomItemButton : C1.Framework.ButtonElement
        {
            protected override void OnClick()
            {
                ((XRibbonGalleryZoomItem)Parent).OnClickInternal();
            }
        }
    }
}
