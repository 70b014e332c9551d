using C1.Win.Ribbon;
using C1.Win.Ribbon.Localization;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

/// <summary>
/// Represents an item in a <see cref="RibbonGallery2"/> control.
/// </summary>
[DefaultEvent("Click")]
internal partial class GalleryItemModel : ImageRibbonItem
{
	#region Constructors

	/// <summary>
	/// Initializes a new instance of the <see cref="GalleryItemModel"/> class.
	/// </summary>
	public GalleryItemModel() : this(string.Empty, null)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="GalleryItemModel"/> class with a specified text.
	/// </summary>
	/// <param name="text">The text associated with the item.</param>
	public GalleryItemModel(string text) : this(text, null)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="GalleryItemModel"/> class with a specified text and large image.
	/// </summary>
	/// <param name="text">The text associated with the item.</param>
	/// <param name="largeImage">The large image displayed on the item.</param>
	public GalleryItemModel(string text, Image largeImage) : base(null, largeImage)
	{
		this.Text = text;
	}

	#endregion

	#region ** RibbonElement overrides

	internal override void InitializeItem()
	{
		// The element must exist before InitializeEvents runs, because the shared settings are
		// built from RibbonGalleryItemElement.
		XRibbonElement = new XRibbonGalleryItem(this);
	}

	internal override void InitializeEvents()
	{
		// Text, GroupName, the relation and both events all live in this settings object, not in
		// fields of this item.
		this.SharedItem = new GalleryItemSettings(RibbonGalleryItemElement);
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public override void InitializeNew(RibbonItemCollection2 collection)
	{
		this.Text = Strings.MiscStrings.GalleryItem;
	}

	internal override C1.Win.Ribbon.RibbonItemTypeCode GetTypeCode()
	{
		return C1.Win.Ribbon.RibbonItemTypeCode.GalleryItem;
	}

	internal override string GetTextLabel()
	{
		return this.Text;
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public override void Load(XmlNode node, C1.Win.Ribbon.ISupportDeserialization rc)
	{
		((RibbonItem2)this).ReadXmlAttributes(node);
		// A missing text or groupName attribute loads as an empty string, which is also the value
		// Save omits.
		Text = C1.Framework.XmlUtil.Read(node, "text", string.Empty);
		GroupName = C1.Framework.XmlUtil.Read(node, "groupName", string.Empty);
		string textImageRelationAttribute = C1.Framework.XmlUtil.Read(node, "galleryItemTextImageRelation", string.Empty);
		if (textImageRelationAttribute.Length > 0)
		{
			// Enum.Parse matches member names case-sensitively and throws on an unknown name, so a
			// bad attribute value aborts the load.
			GalleryItemTextImageRelation = (GalleryItemTextImageRelation)Enum.Parse(typeof(GalleryItemTextImageRelation), textImageRelationAttribute);
		}
		else
		{
			// A missing or empty attribute means ImageAboveText, which matches the property's
			// DefaultValue.
			GalleryItemTextImageRelation = GalleryItemTextImageRelation.ImageAboveText;
		}
		// A false verticalLayout overrides any relation read above and forces ImageBeforeText.
		// When the attribute is missing it defaults to true and leaves the earlier value in place.
		bool verticalLayout = C1.Framework.XmlUtil.Read(node, "verticalLayout", true);
		if (!verticalLayout)
		{
			GalleryItemTextImageRelation = GalleryItemTextImageRelation.ImageBeforeText;
		}
		ReadXmlAttributes(node);
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public override void Save(System.Xml.XmlWriter writer)
	{
		writer.WriteStartElement("galleryItem");
		((RibbonItem2)this).WriteXmlAttributes(writer);
		C1.Framework.XmlUtil.Write(writer, "text", Text, string.Empty);
		C1.Framework.XmlUtil.Write(writer, "groupName", GroupName, string.Empty);
		// The relation is written only when it differs from the enum's zero value. On reload, a
		// missing attribute becomes ImageAboveText.
		if (GalleryItemTextImageRelation != default(GalleryItemTextImageRelation))
		{
			writer.WriteAttributeString("galleryItemTextImageRelation", GalleryItemTextImageRelation.ToString());
		}
		base.WriteXmlAttributes(writer);
		writer.WriteEndElement();
	}

	#endregion

	#region ** properties

	/// <summary>
	/// Gets or sets the text and image relation.
	/// </summary>
	[
	C1Category("Appearance"),
	C1Description("RibbonGalleryItem.ImageTextRelation", "Specifies the position of text and image relative to each other."),
	DefaultValue(GalleryItemTextImageRelation.ImageAboveText)
	]
	public GalleryItemTextImageRelation GalleryItemTextImageRelation
	{
		get { return this.SharedGalleryItem.TextImageRelation; }
		set
		{
			this.SharedGalleryItem.TextImageRelation = value;
		}
	}

	/// <summary>
	/// For internal use only. Used for getting value that indicates if GalleryItem is selected.
	/// </summary>
	[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public bool Selected
	{
		get
		{
			// ItemOwner is cast to RibbonGallery2. A null owner means the item is not in a
			// gallery, so it is never selected.
			RibbonGallery2 gallery = (RibbonGallery2)this.ItemOwner;
			if (gallery != null)
			{
				int index = gallery.Items.IndexOfRef(this);
				// The index >= 0 check keeps an item that is not in Items from reading as
				// selected. Otherwise its -1 index would equal a SelectedIndex of -1, which means
				// nothing is selected.
				if (index >= 0 && gallery.SelectedIndex == index)
				{
					return true;
				}
			}
			return false;
		}
		set
		{
			RibbonGallery2 gallery = (RibbonGallery2)this.ItemOwner;
			if (gallery != null)
			{
				if (value)
				{
					gallery.SelectedIndex = gallery.Items.IndexOfRef(this);
				}
				else if(Selected)
				{
					gallery.SelectedIndex = -1;                        
				}
			}
		}
	}

	/// <summary>
	/// Gets or sets the text associated with the gallery Item.
	/// </summary>
	[
	C1Category("Appearance"),
	C1Description("RibbonGalleryItem.Text", "Gets or sets the text associated with the gallery Item."),
	DefaultValue(""),
	Localizable(true)
	]
	public string Text
	{
		get
		{
			return SharedGalleryItem.Text;
		}
		set
		{
			SharedGalleryItem.Text = value;
		}
	}

	/// <summary>
	/// The group name associated with the gallery Item.
	/// </summary>
	[
	C1Category("Behavior"),
	C1Description("RibbonGalleryItem.GroupName", "The group name associated with the gallery Item."),
	DefaultValue(""),
	Localizable(true)
	]
	public string GroupName
	{
		get
		{
			// The group name is stored in the shared settings' Description2 slot.
			return SharedGalleryItem.Description2;
		}
		set
		{
			SharedGalleryItem.Description2 = value;
		}
	}

	#endregion

	#region ** Events

	/// <summary>
	/// Occurs when the item is clicked.
	/// </summary>
	[C1Category("Action"), C1Description("RibbonGalleryItem.Click", "Occurs when the item is clicked.")]
	public event EventHandler Click
	{
		add
		{
			// Click handlers are stored on the shared settings' MouseEntered list. OnClick reads
			// them back through GetMouseEnterHandler, so both places must use the same list.
			SharedGalleryItem.MouseEntered += value;
		}
		remove
		{
			// Removal tolerates missing shared settings, so unsubscribing does not throw when no
			// settings object is present.
			if (this.SharedGalleryItem != null)
			{
				this.SharedGalleryItem.MouseEntered -= value;
			}
		}
	}

	/// <summary>
	/// Raises the System.Windows.Forms.Control.Click event.
	/// </summary>
	/// <param name="e">A <see cref="System.EventArgs"/> that contains the event data.</param>
	protected virtual void OnClick(EventArgs e)
	{
		var eh = this.SharedGalleryItem.GetMouseEnterHandler();

		// When nobody has subscribed, the handler is null and nothing is raised.
		eh?.Invoke(this, e);
	}

	internal void DoClick()
	{
		if (!IsDisposed)
		{
			// The Win32 mouse capture is released before the selection changes and handlers run,
			// so later mouse input is no longer routed to the captured window.
			C1.Util.Win.Win32.ReleaseCapture();
			RibbonGallery2 gallery = (RibbonGallery2)ItemOwner;
			if (gallery != null)
			{
				gallery.SelectedIndex = gallery.Items.IndexOfRef(this);
			}
		}
		// IsDisposed is checked again because setting SelectedIndex runs gallery code that may
		// have disposed this item.
		if (!IsDisposed)
		{
			OnClick(EventArgs.Empty);
			NotifyRibbonEvent(RibbonEventType.Click);
		}
	}


	/// <summary>
	/// Occurs when the context menu should be displayed.
	/// </summary>
	[C1Category("Behavior"), C1Description("RibbonGalleryItem.ShowContextMenu", "Occurs when the context menu should be displayed.")]
	public event MouseEventHandler ShowContextMenu
	{
		add
		{
			// ShowContextMenu handlers use the MouseLeft list, which OnShowContextMenu reads
			// through GetMouseLeaveHandler.
			SharedGalleryItem.MouseLeft += value;
		}
		remove
		{
			if (this.SharedGalleryItem != null)
			{
				this.SharedGalleryItem.MouseLeft -= value;                    
			}
		}
	}

	/// <summary>
	/// Raises the <see cref="ShowContextMenu" /> event.
	/// </summary>
	/// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
	protected internal virtual void OnShowContextMenu(MouseEventArgs e)
	{
		var eh = this.SharedGalleryItem.GetMouseLeaveHandler();

		eh?.Invoke(this, e);
	}

	internal void DoShowContextMenu(MouseEventArgs a)
	{
		if (!IsDisposed)
		{
			OnShowContextMenu(a);
		}
	}
	#endregion

	#region ** Unsupported Style properties
	/// <summary>
	/// For internal use only, required for XML serialization.
	/// This property is not supported for this element type.
	/// </summary>
	[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
	public override C1.Win.Ribbon.TextImageRelation TextImageRelation
	{
		// This value is fixed and the setter discards input. The property exists only so XML
		// serialization finds it.
		get { return C1.Win.Ribbon.TextImageRelation.Automatic; }
		set { }
	}
	/// <summary>
	/// For internal use only, required for XML serialization.
	/// This property is not supported for this element type.
	/// </summary>
	[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
	public override SupportedGroupSizing SupportedGroupSizing
	{
		get { return C1.Win.Ribbon.SupportedGroupSizing.Any; }
		set { }
	}
	/// <summary>
	/// For internal use only, required for XML serialization.
	/// This property is not supported for this element type.
	/// </summary>
	[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
	public override bool ShowInSimplified
	{
		get { return false; }
		set { }
	}
	#endregion

	#region ** internal properties
	internal XRibbonGalleryItem RibbonGalleryItemElement
	{
		get
		{
			return (XRibbonGalleryItem)this.XRibbonElement;
		}
	}

	private GalleryItemSettings SharedGalleryItem
	{
		get
		{
			return (GalleryItemSettings)this.SharedItem;
		}
	}
	#endregion
}
