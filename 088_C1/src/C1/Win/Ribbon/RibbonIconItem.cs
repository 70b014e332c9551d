/*
 * Manages the images of ribbon items that show an icon, keeping them in an IconSet keyed by size
 * on the item's shared state. The constructor, the SmallImage and LargeImage properties and the
 * default-icon setup each add or replace one icon per size. ReadXmlEx and WriteXmlEx move the
 * image flags, the text-image layout and the icon set to and from XML. IIsDark picks the
 * background brush for the place where the item is hosted and reports whether the item's icon sits
 * on a dark surface.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Base class for ribbon items that display an icon.
	/// </summary>
	public abstract class RibbonIconItem : RibbonItem, IIsDark
	{
		protected RibbonIconItem(Image smallImage, Image largeImage)
		{
			C1BitmapIcon icon;
			// The large icon goes in before the small one, and a null image adds nothing, so
			// passing two nulls leaves the icon set as it was.
			if (largeImage != null)
			{
				icon = new C1BitmapIcon() { Source = largeImage, Size = RibbonConst.Ribbon_LargeImageSize };
				IconSet.Add(icon);
			}

			if (smallImage != null)
			{
				icon = new C1BitmapIcon() { Source = smallImage, Size = RibbonConst.Ribbon_SmallImageSize };
				IconSet.Add(icon);
			}
		}

		internal void ReadXmlEx(XmlNode node)
		{
			FlipImageRtl = XmlUtil.Read(node, "flipImageRtl", false);
			AllowImageScaling = XmlUtil.Read(node, "allowImageScaling", true);
			// An empty attribute means Automatic. Any other value must be an exact enum name,
			// because Enum.Parse throws on a name it does not know.
			var textImageRelation = XmlUtil.Read(node, "textImageRelation", string.Empty);
			if (textImageRelation.Length > 0)
			{
				TextImageRelation = (TextImageRelation)Enum.Parse(typeof(TextImageRelation), textImageRelation);
			}
			else
			{
				TextImageRelation = TextImageRelation.Automatic;
			}

			// Clearing first makes the XML the only source of icons, so icons built by the
			// constructor or by InitializeNew are not kept.
			IconSet.Clear();

			var icon = new C1BitmapIcon
			{
				ImageIndex = XmlUtil.Read(node, "smallImageIndex", -1),
				ImageKey = XmlUtil.Read(node, "smallImageKey", string.Empty),
				Source = XmlUtil.ReadImage(node, "image"),
				Size = new Size(16, 16)
			};
			// An index or a key means the icon is drawn from the ribbon's small image list. For
			// example, index 3 with no key still links the list, while -1 with an empty key leaves
			// the icon to rely on its embedded image alone.
			bool b = icon.ImageIndex != -1 || !string.IsNullOrEmpty(icon.ImageKey);
			if (b)
			{
				icon.ImageList = Ribbon.SmallImageList;
			}

			// The icon is dropped only when it has no index, no key and no image.
			if (b || icon.Source != null)
			{
				IconSet.Add(icon);
			}

			C1BitmapIcon largeImageIcon = new C1BitmapIcon
			{
				ImageIndex = XmlUtil.Read(node, "largeImageIndex", -1),
				ImageKey = XmlUtil.Read(node, "largeImageKey", string.Empty),
				Source = XmlUtil.ReadImage(node, "largeImage"),
				Size = new Size(32, 32)
			};
			b = largeImageIcon.ImageIndex != -1 || !string.IsNullOrEmpty(largeImageIcon.ImageKey);
			if (b)
			{
				largeImageIcon.ImageList = Ribbon.LargeImageList;
			}

			if (b || largeImageIcon.Source != null)
			{
				IconSet.Add(largeImageIcon);
			}

			// The iconSet element is read after the two legacy icons, so the icons it lists are
			// added on top of them.
			XmlNode iconSetNode = node.SelectSingleNode("iconSet");
			if (iconSetNode != null)
			{
				IconSet.ReadXml(iconSetNode);
			}
		}

		internal void WriteXmlEx(XmlWriter writer)
		{
			XmlUtil.Write(writer, "flipImageRtl", FlipImageRtl, false);
			XmlUtil.Write(writer, "allowImageScaling", AllowImageScaling, true);
			// Automatic is left out because ReadXmlEx falls back to Automatic when the attribute
			// is missing, so the round trip keeps the value.
			if (TextImageRelation != TextImageRelation.Automatic)
			{
				writer.WriteAttributeString("textImageRelation", TextImageRelation.ToString());
			}
			IconSet.WriteXml(writer, "");
		}

		/// <summary>
		/// Gets or sets a value indicating if the image should be flipped horizontally in RightToLeft mode.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonItem.FlipImageRtl", "Indicates if the image should be flipped horizontally in RightToLeft mode.")]
		[DefaultValue(false)]
		public virtual bool FlipImageRtl
		{
			get { return SharedItem.FlipImageRtl; }
			set
			{
				// An unchanged value returns early, which avoids an extra update of the ribbon
				// control.
				if (FlipImageRtl == value) return;
				SharedItem.FlipImageRtl = value;
				if (RibbonControl != null) RibbonControl.Update(true, false);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating if the image can be scaled in high-resolution applications.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonItem.AllowImageScaling", "Indicates if the image can be scaled in high-resolution applications.")]
		[DefaultValue(true)]
		public virtual bool AllowImageScaling
		{
			get { return SharedItem.AllowImageScaling; }
			set
			{
				if (AllowImageScaling == value) return;
				SharedItem.AllowImageScaling = value;
				if (RibbonControl != null) RibbonControl.Update(true, false);
			}
		}

		/// <summary>
		/// Specifies the position of text and image relative to each other.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonItem.TextImageRelation", "Specifies the position of text and image relative to each other.")]
		[DefaultValue(TextImageRelation.Automatic)]
		public virtual TextImageRelation TextImageRelation
		{
			get => SharedItem.TextImageRelation;
			set
			{
				// The value is dropped silently when either check on the element fails.
				if (!XRibbonElement.SupportsImageProperty()) return;
				if (!XRibbonElement.GetShouldSerialize()) return;

				SharedItem.TextImageRelation = value;
			}
		}

		/// <summary>
		/// Gets the icon set.
		/// </summary>
		/// <value>The icon set.</value>
		[C1Category("Appearance")]
		[C1Description("RibbonItem.IconSet", "Gets the icon set.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Editor("C1.Win.Ribbon.Design.IconSetEditor", typeof(UITypeEditor))]
		public IconSet IconSet
		{
			get { return SharedItem.IconSet; }
		}

		/// <summary>
		/// Gets or sets the image that will be used by item when it is displayed in large indicator.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual Image LargeImage
		{
			// Returns the embedded image of the icon stored at the large size, or null when that
			// size is missing or holds no C1BitmapIcon.
			get { return InternalGetIconset(RibbonConst.Ribbon_LargeImageSize); }
			set
			{
				// Unlike SmallImage, this setter also requires GetShouldSerialize to pass.
				if (!XRibbonElement.SupportsImageProperty()) return;
				if (!XRibbonElement.GetShouldSerialize()) return;

				InternalSetIconSet(value , RibbonConst.Ribbon_LargeImageSize);
			}
		}

		/// <summary>
		/// Gets or sets the image that will be used by item when it is displayed in small size.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual Image SmallImage
		{
			get { return InternalGetIconset(RibbonConst.Ribbon_SmallImageSize); }
			set
			{
				if (!XRibbonElement.SupportsImageProperty()) return;
				InternalSetIconSet(value, RibbonConst.Ribbon_SmallImageSize);
			}
		}

		/// <summary>
		/// Any icon already stored at this size is removed first, so each size holds at most one
		/// icon. A null image therefore just clears that size.
		/// </summary>
		private void InternalSetIconSet(Image image, Size imageSize)
		{
			if (IconSet.Contains(imageSize))
			{
				IconSet.Remove(imageSize);
			}

			if (image != null)
			{
				C1BitmapIcon icon = new C1BitmapIcon { Source = image, Size = imageSize };
				IconSet.Add(icon);
			}
		}

		private Image InternalGetIconset(Size imageSize)
		{
			if (IconSet.Contains(imageSize))
			{
				// An icon of another type, such as one bound to an image list by a different icon
				// class, reads as null here.
				if (IconSet[imageSize] is C1BitmapIcon icon) return icon.Source;
			}

			return null;
		}

		bool IIsDark.IsDark()
		{
			// In a backstage view, only items placed in the left pane or the left bottom pane
			// count as dark. The hosting checks below are skipped.
			if (ItemOwner is C1BackstageView backstage)
			{
				return backstage.LeftPaneItems.Contains(this) || backstage.LeftBottomPaneItems.Contains(this);
			}

			RibbonStyle style = RibbonControl?.RibbonStyle;
			if (style == null) return false;

			IBrushProvider p = null;
			// The first matching hosting context picks the brush. An item in a group popup uses
			// the popup background even if other flags are also set.
			if (XRibbonElement.IsInGroupPopup)
			{
				p = style.BrushSet.GetBrush(StyleBrush.GroupPopupBackground);
			}
			else if (XRibbonElement.IsHostedByTabPage || XRibbonElement.IsInTabHeaderSelector ||
				(XRibbonElement.IsHostedInMiniToolbar && !XRibbonElement.IsInTabGroupPane))
			{
				p = style.BrushSet.GetBrush(StyleBrush.TabBackground2);
			}
			else if (XRibbonElement.IsHostedInStatusBar)
			{
				p = style.BrushSet.GetBrush(StyleBrush.StatusBar);
			}
			else if (XRibbonElement.IsHostedInConfigToolbar)
			{
				p = style.BrushSet.GetBrush(StyleBrush.ConfigToolBarBackground);
			}
			else if (XRibbonElement.IsHostedInQAT) //quickaccesstoolbar
			{
				p = style.BrushSet.GetBrush(StyleBrush.ConfigToolBarBackground);
			}
			else if(XRibbonElement.IsHostedInMenu||XRibbonElement.IsInMiniToolbar||XRibbonElement.IsInBackStageView||
				XRibbonElement.IsInRecentDocList || XRibbonElement.IsInApplicationMenuPane)
			{
				// This branch reads from the color set rather than the brush set.
				p = style.ColorSet.GetBrush(StyleColor.DropDownBackground);
			}

			// With no matching context, the theme-wide dark flag decides. Otherwise the item
			// counts as dark when GetBrightness reports false for the brush color.
			if (p == null) return style.IsDarkTheme;
			return !CommonUtil.GetBrightness(p.GetBrushColor());
		}

		/// <summary>
		/// Initializes a newly created instance of a <see cref="RibbonIconItem"/>.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void InitializeNew(RibbonItemCollection collection)
		{
			InitializeNewIconSet(collection);
		}

		/// <summary>
		/// A null collection leaves the icon set untouched.
		/// </summary>
		internal void InitializeNewIconSet(RibbonItemCollection ownerCollection)
		{
			if (ownerCollection == null) return;
			var icon = new C1BitmapIcon();

			//This is a child item of the RibbonApplicationMenu.
			if (ownerCollection.Owner is RibbonApplicationMenu && ownerCollection.ListType == RibbonItemCollection.RibbonListType.PaneItems ||
				ownerCollection.Owner?.Owner is RibbonApplicationMenu && !(ownerCollection.Owner is RibbonListItem))
			{
				icon.Key = "DefaultLargeImage";
				icon.ImageList = "DefaultLargeImage";
				icon.Size = RibbonConst.Ribbon_LargeImageSize;
				// Any icon already stored at that size is replaced, so calling this more than once
				// still leaves a single default icon.
				if (IconSet.Contains(icon.Size)) IconSet.Remove(icon.Size);
				IconSet.Add(icon);
				return;
			}

			//This is a child item of the ribbon.
			icon.Key = "DefaultImage";
			icon.ImageList = "DefaultImage";
			icon.Size = RibbonConst.Ribbon_SmallImageSize;
			if (IconSet.Contains(icon.Size)) IconSet.Remove(icon.Size);
			IconSet.Add(icon);
		}
	}
}
