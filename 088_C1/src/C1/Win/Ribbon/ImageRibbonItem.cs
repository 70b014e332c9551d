/*
 * Base for ribbon items that show images, keeping them as bitmap icons in a size-keyed icon set
 * that lives on the shared item, next to the flip, scaling and text-image relation settings. The
 * constructor and the SmallImage/LargeImage properties add, replace or drop the icon of one size
 * through InternalSetImage and InternalGetImage. ReadXmlAttributes rebuilds the icon set from an
 * XML node, and WriteXmlAttributes writes the settings and icon set back. InitializeNew gives a
 * fresh item a placeholder icon whose size depends on whether it sits under the application menu.
 * IsAvailable reports, for backstage items, membership in the left panes, and otherwise whether
 * the surface behind the item is dark.
 */
using C1.Framework;
using C1.Win.Ribbon.Localization;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Represents an element in the <see cref="C1.Win.Ribbon.C1Ribbon"/> control.
    /// </summary>
    public abstract class ImageRibbonItem : RibbonItem2, IAvailability
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImageRibbonItem"/> class.
        /// </summary>
        /// <param name="smallImage">Small image.</param>
        /// <param name="largeImage">Large image.</param>
        protected ImageRibbonItem(System.Drawing.Image smallImage, System.Drawing.Image largeImage)
        {
            C1BitmapIcon bi;
            // The large icon is added before the small one, and a null image adds nothing, so
            // passing two nulls leaves IconSet untouched.
            if (largeImage != null)
            {
                bi = new C1BitmapIcon
                {
                    Source = largeImage,
                    Size = RibbonConst.Ribbon_LargeImageSize
                };
                IconSet.Add(bi);
            }
            if (smallImage != null)
            {
                bi = new C1BitmapIcon
                {
                    Source = smallImage,
                    Size = RibbonConst.Ribbon_SmallImageSize
                };
                IconSet.Add(bi);
            }
        }

        /// <summary>
        /// Clears every icon present before, including those the constructor added, then rebuilds
        /// from the node, so reading again does not pile up icons from an earlier read.
        /// </summary>
        internal void ReadXmlAttributes(XmlNode nd)
        {
            // Missing attributes fall back to the same values as the DefaultValue attributes on
            // these properties.
            FlipImageRtl = XmlUtil.Read(nd, "flipImageRtl", false);
            AllowImageScaling = XmlUtil.Read(nd, "allowImageScaling", true);
            // no default value needed here since the default is Automatic.
            string str = XmlUtil.Read(nd, "textImageRelation", string.Empty);
            if (str.Length > 0)
            {
                // Enum.Parse is case-sensitive and throws ArgumentException on a name that is not
                // a member; even a parsed value only sticks if the property setter's image checks
                // pass.
                TextImageRelation = (TextImageRelation)Enum.Parse(typeof(TextImageRelation), str);
            }
            else
            {
                TextImageRelation = TextImageRelation.Automatic;
            }

            // remove the default icon set
            IconSet.Clear();

            // setup small-related properties
            var smallIcon = new C1BitmapIcon
            {
                ImageIndex = XmlUtil.Read(nd, "smallImageIndex", -1),
                ImageKey = XmlUtil.Read(nd, "smallImageKey", string.Empty),
                Source = XmlUtil.ReadImage(nd, "image"),
                Size = new Size(16, 16)
            };
            // An index or key means the icon refers to an image list: smallImageIndex="3" with no
            // key gives true, while index -1 with an empty key gives false.
            var sareSmallImagesAssigned = (smallIcon.ImageIndex != -1 || !string.IsNullOrEmpty(smallIcon.ImageKey));
            if (sareSmallImagesAssigned)
            {
                // The list is bound only when an index or key was given, so a purely inline image
                // keeps no list.
                smallIcon.ImageList = Ribbon.SmallImageList;
            }

            // An icon with neither a list reference nor an inline image is dropped rather than
            // occupying the small slot.
            if (sareSmallImagesAssigned || (smallIcon.Source != null))
            {
                IconSet.Add(smallIcon);
            }

            // setup large-related properties
            var largeIcon = new C1BitmapIcon
            {
                ImageIndex = XmlUtil.Read(nd, "largeImageIndex", -1),
                ImageKey = XmlUtil.Read(nd, "largeImageKey", string.Empty),
                Source = XmlUtil.ReadImage(nd, "largeImage"),
                Size = new Size(32, 32)
            };
            // Same test as for the small icon, against the large attributes.
            var areLargeImagesAssigned = (largeIcon.ImageIndex != -1 || !string.IsNullOrEmpty(largeIcon.ImageKey));
            if (areLargeImagesAssigned)
            {
                // Large references resolve against the ribbon's large image list, not the small
                // one.
                largeIcon.ImageList = Ribbon.LargeImageList;
            }

            if (areLargeImagesAssigned || (largeIcon.Source != null))
            {
                IconSet.Add(largeIcon);
            }

            // iconset property
            var xIconSet = nd.SelectSingleNode("iconSet");
            // The nested iconSet element is read last, after the icons built from attributes.
            if (xIconSet != null)
            {
                IconSet.ReadXml(xIconSet);
            }
        }

        /// <summary>
        /// TextImageRelation is omitted when Automatic, which the reader restores when the
        /// attribute is absent. Icons are written only through IconSet.WriteXml, not as the index,
        /// key or image attributes the reader also accepts.
        /// </summary>
        internal void WriteXmlAttributes(XmlWriter xw)
        {
            XmlUtil.Write(xw, "flipImageRtl", FlipImageRtl, false);
            XmlUtil.Write(xw, "allowImageScaling", AllowImageScaling, true);
            // note: Automatic is the default value of TextImageRelation property.
            if (TextImageRelation != TextImageRelation.Automatic)
            {
                xw.WriteAttributeString("textImageRelation", TextImageRelation.ToString());
            }

            // Kept after the attribute writes: if it emits child content, XmlWriter no longer
            // accepts attributes for this element.
            IconSet.WriteXml(xw, string.Empty);
        }

        #region Element

        /// <summary>
        /// Gets or sets a value indicating whether the element image should be flipped horizontally in RightToLeft mode.
        /// </summary>
        [C1Description("RibbonItem.FlipImageRtl", "Indicates if the image should be flipped horizontally in RightToLeft mode.")]
        [C1Category("Appearance")]
        [DefaultValue(false)]
        public virtual bool FlipImageRtl
        {
            // The value is stored on the shared item, not on this instance.
            get { return SharedItem.ShowCaption; }
            set
            {
                // Unchanged assignments return early and skip the relayout; Update runs only when
                // the item is attached to a control.
                if (this.FlipImageRtl != value)
                {
                    SharedItem.ShowCaption = value;
                    if (RibbonControl != null)
                    {
                        RibbonControl.Update(true, false);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the element image should be scaled in high-resolution applications.
        /// </summary>
        [C1Description("RibbonItem.AllowImageScaling", "Indicates if the image can be scaled in high-resolution applications.")]
        [C1Category("Appearance")]
        [DefaultValue(true)]
        public virtual bool AllowImageScaling
        {
            // Also stored on the shared item; the setter follows the same compare-then-update
            // pattern as FlipImageRtl.
            get { return SharedItem.ShowImage; }
            set
            {
                if (this.AllowImageScaling != value)
                {
                    SharedItem.ShowImage = value;
                    if (RibbonControl != null)
                    {
                        RibbonControl.Update(true, false);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that specifies the position of text and image relative to each other.
        /// </summary>
        [C1Description("RibbonItem.TextImageRelation", "Specifies the position of text and image relative to each other.")]
        [C1Category("Appearance")]
        [DefaultValue(TextImageRelation.Automatic)]
        public virtual TextImageRelation TextImageRelation
        {
            get { return SharedItem.ImageRelation; }
            // Unlike the two flags above, this setter triggers no control update.
            set
            {
                // Assignments are silently ignored when the item does not support images or its
                // element shows none.
                if (this.XRibbonElement.SupportsImageProperty() && this.XRibbonElement.ShowsImage())
                {
                    SharedItem.ImageRelation = value;
                }
            }
        }

        /// <summary>
        /// Gets the icon set.
        /// </summary>
        [C1Description("RibbonItem.IconSet", "Gets the icon set.")]
        [C1Category("Appearance")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [System.ComponentModel.Editor("C1.Win.Ribbon.Design.IconSetEditor", typeof(System.Drawing.Design.UITypeEditor))]
        public C1.Framework.IconSet IconSet
        {
            // SmallImage, LargeImage, the constructor and the XML methods all work on this one
            // collection, so changes made here show up through those properties.
            get { return SharedItem.Icons; }
        }

        /// <summary>
        /// Specifies the large image.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual System.Drawing.Image LargeImage
        {
            // Yields only the Source of a C1BitmapIcon at exactly the large size; an icon bound to
            // a list by index or key returns whatever Source it holds, null if none was read.
            get { return InternalGetImage(RibbonConst.Ribbon_LargeImageSize); }
            set
            {
                // LargeImage needs both checks, while SmallImage needs only SupportsImageProperty;
                // a failed check drops the assignment without notice.
                if (this.XRibbonElement.SupportsImageProperty() && this.XRibbonElement.ShowsImage())
                {
                    InternalSetImage(value, RibbonConst.Ribbon_LargeImageSize);
                }
            }
        }

        /// <summary>
        /// Specifies the small image.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual System.Drawing.Image SmallImage
        {
            get { return InternalGetImage(RibbonConst.Ribbon_SmallImageSize); }
            set
            {
                if (this.XRibbonElement.SupportsImageProperty())
                {
                    InternalSetImage(value, RibbonConst.Ribbon_SmallImageSize);
                }
            }
        }

        bool IAvailability.IsAvailable()
        {
            // Inside a backstage view host, availability is just membership in either left pane,
            // and no theme is consulted.
            var tiDecorator = ItemOwner as BackstageViewHost;
            if (tiDecorator != null)
            {
                return tiDecorator.LeftPaneItems.Contains(this) || tiDecorator.LeftBottomPaneItems.Contains(this);
            }

            // With no control or style attached, the item is never available.
            RibbonThemeStyle ribbonStyle = RibbonControl?.RibbonStyle;
            if (ribbonStyle == null)
            {
                return false;
            }

            // Each kind of item takes the brush of the surface it is drawn on. Checks run in
            // order, so an item matching several flags uses the first brush that applies.
            // The surfaces are read from the element's placement: group popup, tab page (group or
            // toolbar in a group), status bar, configuration toolbar, QAT, then menus and the
            // application menu and backstage panes.
            IBrushProvider baseBrush = null;
            if (XRibbonElement.IsInGroupState)
            {
                baseBrush = ribbonStyle.BrushSet.GetBrushProvider(StyleBrush.GroupPopupBackground);
            }
            else if (XRibbonElement.IsInPanel || XRibbonElement.IsInTopLevelOwner)
            {
                baseBrush = ribbonStyle.BrushSet.GetBrushProvider(StyleBrush.TabBackground2);
            }
            else if (XRibbonElement.IsFirstInStatusBar)
            {
                baseBrush = ribbonStyle.BrushSet.GetBrushProvider(StyleBrush.StatusBar);
            }
            else if (XRibbonElement.IsInPanelWrapper)
            {
                baseBrush = ribbonStyle.BrushSet.GetBrushProvider(StyleBrush.ConfigToolBarBackground);
            }
            else if (XRibbonElement.IsHostedInQAT)
            {
                baseBrush = ribbonStyle.BrushSet.GetBrushProvider(StyleBrush.ConfigToolBarBackground);
            }
            else if (XRibbonElement.IsInExtraOwner || XRibbonElement.IsInMenuOwner || XRibbonElement.IsInContainerList || XRibbonElement.IsInGroupOwner || XRibbonElement.IsInItemList || XRibbonElement.IsInExtraItems)
            {
                // This case reads from the color set rather than the brush set used by the
                // branches above.
                baseBrush = ribbonStyle.ColorSet.GetBrushProvider(StyleColor.DropDownBackground);
            }

            // When no placement matched, the theme's dark flag decides instead.
            if (baseBrush == null)
            {
                return ribbonStyle.IsDarkTheme;
            }
            // Available means drawn on a dark surface: a light brush color gives false, a dark one
            // true.
            return !DisplayHelpers.IsLightColor(baseBrush.GetBrushColor());
        }
        #endregion

        #region IconSet

        /// <summary>
        /// Replaces rather than adds: any icon of this size is removed first, so setting SmallImage
        /// to null removes the small icon and adds none.
        /// </summary>
        private void InternalSetImage(Image value, Size size)
        {
            if (IconSet.Contains(size))
            {
                IconSet.Remove(size);
            }
            if (value != null)
            {
                var bi = new C1BitmapIcon
                {
                    Source = value,
                    Size = size
                };
                IconSet.Add(bi);
            }
        }

        /// <summary>
        /// An icon of this size that is not a C1BitmapIcon also yields null.
        /// </summary>
        private Image InternalGetImage(Size size)
        {
            if (IconSet.Contains(size))
            {
                C1BitmapIcon bi = IconSet[size] as C1BitmapIcon;
                if (bi != null)
                {
                    return bi.Source;
                }
            }
            return null;
        }
        #endregion

        #region Initialization

        ///<summary>
        ///Assigns the default icon to a newly created item of the specified collection.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void InitializeNew(RibbonItemCollection2 collection)
        {
            AddDefaultIcon(collection);
        }
        /// <summary>
        /// A null collection leaves the icon set untouched.
        /// </summary>
        internal void AddDefaultIcon(RibbonItemCollection2 collection)
        {
            if (collection == null)
                return;

            C1BitmapIcon icon = new C1BitmapIcon();
            IRibbonItem i = collection.Owner;
            if (i != null)
            {
                // && binds tighter than ||, so the large icon is used when the owner is an
                // ApplicationMenuHandle with ListType 0, or when the owner is not a GroupOwner and
                // its own owner is an ApplicationMenuHandle.
                if (i is ApplicationMenuHandle && (collection.ListType == 0) ||
                    !(i is GroupOwner) && i.Owner is ApplicationMenuHandle)
                {
                    // Any icon already at this size is removed before adding, so repeated calls
                    // keep one placeholder per size.
                    icon.Key = "DefaultLargeImage";
                    icon.ImageList = "DefaultLargeImage";
                    icon.Size = RibbonConst.Ribbon_LargeImageSize;
                    if (IconSet.Contains(icon.Size))
                    {
                        IconSet.Remove(icon.Size);
                    }
                    IconSet.Add(icon);
                    return;
                }
            }
            // Every other case, including a collection with no owner, gets the small placeholder.
            icon.Key = "DefaultImage";
            icon.ImageList = "DefaultImage";
            icon.Size = RibbonConst.Ribbon_SmallImageSize;
            if (IconSet.Contains(icon.Size))
            {
                IconSet.Remove(icon.Size);
            }
            IconSet.Add(icon);
        }

        #endregion
    }
}
