using System;
using System.ComponentModel;
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Xml;
using C1.Framework;
using C1.Util.Licensing;
using C1.Util.Win;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Represents an item that has text, and optionally an image, which you can use in a <see cref="RibbonGallery"/>.
	/// </summary>
	[DefaultEvent("Click")]
	internal class RibbonGalleryItem : RibbonIconItem
	{
		#region ** constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonGalleryItem"/> class.
		/// </summary>
		public RibbonGalleryItem() : this(string.Empty, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonGalleryItem"/> class.
		/// </summary>
		/// <param name="text">The text of the item.</param>
		public RibbonGalleryItem(string text) : this(text, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonGalleryItem"/> class.
		/// </summary>
		/// <param name="text">The text of the item.</param>
		/// <param name="largeImage">The large-size image of the item.</param>
		public RibbonGalleryItem(string text, Image largeImage) : base(null, largeImage)
		{
			Text = text;
		}

		#endregion

		#region ** overrides

		internal override void CreateXRibbonElement()
		{
			XRibbonElement = new XRibbonGalleryItem(this);
		}

		internal override void CreateSharedItem()
		{
			// This relies on CreateXRibbonElement having run first; otherwise the cast yields null
			// and the imp gets no element.
			SharedItem = new RibbonGalleryItemImp(XRibbonGalleryItem);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonGalleryItem"/> properties to their default values.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void InitializeNew(RibbonItemCollection collection)
		{
			// A new designer item gets the localized default caption instead of an empty string.
			Text = Strings.MiscStrings.GalleryItem;
		}

		internal override RibbonItemTypeCode GetSerializationTypeCode()
		{
			return RibbonItemTypeCode.GalleryItem;
		}

		internal override string GetText()
		{
			return Text;
		}

		/// <summary>
		/// Loads the <see cref="RibbonGalleryItem"/> settings from the specified <see cref="XmlNode"/>.
		/// </summary>
		/// <param name="node">The <see cref="XmlNode"/> that contains RibbonGalleryItem information.</param>
		/// <param name="rc">The <see cref="ISupportDeserialization"/> which defines the context of deserialization.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Load(XmlNode node, ISupportDeserialization rc)
		{
			base.Load(node);
			Text = XmlUtil.Read(node, "text", string.Empty);
			GroupName = XmlUtil.Read(node, "groupName", string.Empty);
			// An empty or missing value falls back to ImageAboveText. Any other value must be an
			// exact enum name, because Enum.Parse throws on unknown text.
			string s = XmlUtil.Read(node, "galleryItemTextImageRelation", string.Empty);
			if (s.Length > 0)
			{
				GalleryItemTextImageRelation = (GalleryItemTextImageRelation)Enum.Parse(typeof(GalleryItemTextImageRelation), s);
			}
			else
			{
				GalleryItemTextImageRelation = GalleryItemTextImageRelation.ImageAboveText;
			}
			// Save never writes verticalLayout, so it reads as true unless older XML sets it. When
			// false, it overrides any relation parsed above, so this check must stay after the
			// parse.
			if (XmlUtil.Read(node, "verticalLayout", true) == false)
			{
				GalleryItemTextImageRelation = GalleryItemTextImageRelation.ImageBeforeText;
			}
			LoadExtendedProperties(node);
		}

		/// <summary>
		/// Saves the <see cref="RibbonGalleryItem"/> to the specified <see cref="XmlWriter"/>.
		/// </summary>
		/// <param name="writer">The writer to which to save the gallery item.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Save(XmlWriter writer)
		{
			writer.WriteStartElement("galleryItem");
			// This runs after WriteStartElement so the base settings land inside the galleryItem
			// element.
			base.Save(writer);
			XmlUtil.Write(writer, "text", Text, string.Empty);
			XmlUtil.Write(writer, "groupName", GroupName, string.Empty);
			// Omitted when it equals ImageAboveText, which is the value Load assumes when the
			// attribute is absent.
			if (GalleryItemTextImageRelation != GalleryItemTextImageRelation.ImageAboveText)
			{
				// This is written as an attribute, and XmlWriter accepts attributes only before
				// child content, so it stays ahead of SaveExtendedProperties.
				writer.WriteAttributeString("galleryItemTextImageRelation", GalleryItemTextImageRelation.ToString());
			}
			SaveExtendedProperties(writer);
			writer.WriteEndElement();
		}

		#endregion

		#region ** public properties

		/// <summary>
		/// Gets or sets the relation between text and image.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonGalleryItem.ImageTextRelation", "Specifies the position of text and image relative to each other.")]
		[DefaultValue(GalleryItemTextImageRelation.ImageAboveText)]
		public GalleryItemTextImageRelation GalleryItemTextImageRelation
		{
			get
			{
				return Imp.GalleryItemTextImageRelation;
			}
			set
			{
				Imp.GalleryItemTextImageRelation = value;
			}
		}

		/// <summary>
		///Gets or sets whether the item is selected.
		/// </summary>
		/// <value>
		/// True if the item is selected; otherwise, false.
		/// </value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Selected
		{
			get
			{
				RibbonGallery gallery = ItemOwner as RibbonGallery;
				if (gallery != null)
				{
					// IndexOfRef matches by reference, so equal-looking items are told apart.
					int index = gallery.Items.IndexOfRef(this);
					// The index check matters when the item is not in Items: IndexOfRef gives -1,
					// and an unselected gallery's SelectedIndex of -1 would otherwise match.
					if (index >= 0 && gallery.SelectedIndex == index)
					{
						return true;
					}
				}
				return false;
			}
			set
			{
				RibbonGallery gallery = ItemOwner as RibbonGallery;
				if (gallery != null)
				{
					// Setting true on an item missing from Items passes IndexOfRef's -1, which
					// clears the selection.
					if (value)
					{
						gallery.SelectedIndex = gallery.Items.IndexOfRef(this);
					}
					else if (Selected)
					{
						gallery.SelectedIndex = -1;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the text associated with this <see cref="RibbonGalleryItem"/>.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonGalleryItem.Text", "Gets or sets the text associated with the gallery Item.")]
		[DefaultValue("")]
        [Localizable(true)]
		public string Text
		{
			get
			{
				return Imp.Text;
			}
			set
			{
				Imp.Text = value;
			}
		}

		/// <summary>
		/// Get or sets a group name for the <see cref="RibbonGalleryItem"/>.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonGalleryItem.GroupName", "The group name associated with the gallery Item.")]
		[DefaultValue("")]
		[Localizable(true)]
		public string GroupName
		{
			get
			{
				return Imp.GroupName;
			}
			set
			{
				Imp.GroupName = value;
			}
		}
		#endregion

		#region ** events
		/// <summary>
		/// Occurs when the <see cref="RibbonGalleryItem"/> is clicked.
		/// </summary>
		[C1Category("Action")]
		[C1Description("RibbonGalleryItem.Click", "Occurs when the item is clicked.")]
		public event EventHandler Click
		{
			add
			{
				Imp.PressEvent += value;
			}
			remove
			{
				// Imp can be null once the shared item is gone, so unsubscribing then is a no-op.
				if (Imp != null)
				{
					Imp.PressEvent -= value;
				}
			}
		}
		/// <summary>
		/// Raises the <see cref="Click"/> event.
		/// </summary>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		/// <seealso cref="Click"/>
		protected virtual void OnClick(EventArgs e)
		{
			// OnPress may return null when no handler is attached; the null-conditional call then
			// raises nothing.
			Imp.OnPress()?.Invoke(this, e);
		}

		internal void DoPress() 
		{
			// IsDisposed is checked again below because setting SelectedIndex can run handlers
			// that dispose this item.
			if (!IsDisposed)
			{
				Win32.ReleaseCapture();
				RibbonGallery gallery = ItemOwner as RibbonGallery;
				if (gallery != null)
				{
					// Selection changes before Click is raised, so Click handlers see this item as
					// selected.
					gallery.SelectedIndex = gallery.Items.IndexOfRef(this);
				}
			}
			if (!IsDisposed)
			{
				OnClick(EventArgs.Empty);
				SendPicEvent(RibbonEventType.Click);
			}
		}

		/// <summary>
		/// Occurs when the context menu should be displayed.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonGalleryItem.ShowContextMenu", "Occurs when the context menu should be displayed.")]
		public event MouseEventHandler ShowContextMenu
		{
			add
			{
				Imp.ShowContextMenuEvent += value;
			}
			remove
			{
				if (Imp != null)
				{
					Imp.ShowContextMenuEvent -= value;
				}
			}
		}
		/// <summary>
		/// Raises the <see cref="ShowContextMenu"/> event.
		/// </summary>
		/// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
		/// <seealso cref="ShowContextMenu"/>
		protected virtual void OnShowContextMenu(MouseEventArgs e)
		{
			Imp.OnShowContextMenu()?.Invoke(this, e);
		}

		internal void DoShowContextMenu(MouseEventArgs a)
		{
			if (!IsDisposed)
			{
				OnShowContextMenu(a);
			}
		}

		#endregion

		#region non browsable properties

		/// <summary>
		/// Obsolete. Gets or sets the relation between text and image.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public override TextImageRelation TextImageRelation
		{
			get
			{
				// Layout comes from GalleryItemTextImageRelation, so this always reports Automatic
				// and the setter discards its value.
				return TextImageRelation.Automatic;
			}
			set
			{
			}
		}

		/// <summary>
        /// Obsolete. Gets or sets a value indicating which groups the item works in.
		/// </summary>
		/// <value>
        /// You may specify an item as working only within large groups.
		/// </value>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override SupportedGroupSizing SupportedGroupSizing
		{
			get
			{
				return SupportedGroupSizing.Any;
			}
			set
			{
			}
		}

		/// <summary>
		/// Obsolete. Gets or sets whether the item is to be shown in simplified view mode.
		/// </summary>
		/// <value>
		/// It does not matter what the value of this property is. The item always shows only in expanded view.
		/// </value>
		[Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool ShowInSimplified
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		#endregion

		#region ** imp

		internal XRibbonGalleryItem XRibbonGalleryItem
		{
			get
			{
				return (XRibbonGalleryItem)XRibbonElement;
			}
		}

		private RibbonGalleryItemImp Imp
		{
			get { return (RibbonGalleryItemImp)SharedItem; }
		}

		#endregion
	}
}
