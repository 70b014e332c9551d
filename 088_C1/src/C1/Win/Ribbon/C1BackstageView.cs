using C1.Framework;
using C1.Util.Licensing;
using C1.Util.Misc;
using C1.Util.Win;
using C1.Win.Ribbon.Design;
using C1.Win.Ribbon.Localization;
using C1.Win.Ribbon.Localization.Strings;
using C1.Win.Ribbon.RibbonSerializer;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

using C1XmlNode = System.Xml.XmlNode;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Represents backstage view.
    /// </summary>
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(C1Ribbon), "C1BackstageView.png")]
    [C1Description("C1BackstageView", "Presents a drop-down menu of the full size of the application that contains functionality previously found in the File menu.")]
    [DesignTimeVisible(true)]
    [Designer("C1.Win.Ribbon.Design.C1BackstageViewDesigner")]
    [ProvideProperty("BackstageView", typeof(C1Ribbon))]
    public class C1BackstageView : RibbonDropDownBase, IExtenderProvider, IAppButtonOwner, ISupportDeserialization
    {
        private C1Ribbon _owner;
        private string _root = "backstageView";

        /// <summary>
        /// Initializes a new instance of the <see cref="C1BackstageView"/> object.
        /// </summary>
        public C1BackstageView()
        {
            ProviderInfo4.Validate(typeof(C1BackstageView), this);
        }
        internal string GetRoot()
        {
            return _root;
        }
        internal void InternalClose()
        {
            this.BackstageViewElement.Close();
        }
        internal override void CreateXRibbonElement()
        {
            // The view owns its element; BackstageViewElement casts XRibbonElement to
            // JBackstageViewButton, so this type must stay in step with that cast.
            base.XRibbonElement = new JBackstageViewButton(this);
            // BackButton is created with the element rather than in the constructor, so it is
            // rebuilt whenever the element is.
            BackButton = new BackButtonSettings(this);
        }
        internal override void InitItems()
        {
            base.InitItems();
            // The left bottom pane uses the ExtraItems list type, which is how GetItems,
            // IsValidItem and the editor captions tell it apart from the left pane.
            this.LeftBottomPaneItems = new RibbonItemCollection(this, ItemListType.ExtraItems);
        }
        internal override void ClearItems()
        {
            base.ClearItems();
            // Both collections are cleared here, so the left bottom pane must exist before the
            // base class clears items.
            this.LeftBottomPaneItems.ClearAndDisposeItemsDirect();
        }
        /// <summary>
        /// Clears all collections on the design surface.
        /// </summary>
        /// <param name="cd">IRibbonClientDesigner object for this purpose.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void ClearCollectionsOnDesignSurface(IRibbonClientDesigner cd)
        {
            // Children are cleared first so that nested collections are removed from the design
            // surface before their owners are disposed.
            foreach (RibbonItem item in this.Items)
            {
                item.ClearCollectionsOnDesignSurface(cd);
            }
            foreach (RibbonItem item in this.LeftBottomPaneItems)
            {
                item.ClearCollectionsOnDesignSurface(cd);
            }
            // LeftPaneItems is the designer-visible name for Items, so the change notification is
            // raised against that property and not against Items.
            PropertyDescriptor pd = TypeDescriptor.GetProperties(this).Find("LeftPaneItems", false);
            // Each clear is wrapped in Changing and Changed so that the designer can record it for
            // undo and serialization.
            cd.Changing(this, pd);
            this.Items.ClearAndDisposeItemsDirect();
            cd.Changed(this, pd);

            pd = TypeDescriptor.GetProperties(this).Find("LeftBottomPaneItems", false);
            cd.Changing(this, pd);
            this.LeftBottomPaneItems.ClearAndDisposeItemsDirect();
            cd.Changed(this, pd);
        }
        internal override RibbonItemTypeCode GetTypeCode()
        {
            return RibbonItemTypeCode.BackstageView;
        }
        /// <summary>
        /// Gets the collection of items.
        /// </summary>
        /// <param name="listType">List type.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override RibbonItemCollectionBase GetItems(ItemListType listType)
        {
            // Any list type other than Items or ExtraItems yields null, so callers must handle a
            // missing collection.
            switch (listType)
            {
                case ItemListType.Items:
                    return this.Items;
                case ItemListType.ExtraItems:
                    return this.LeftBottomPaneItems;
                default:
                    break;
            }
            return null;
        }
        internal override Type[] GetEditorNewItemTypes(ItemListType listType)
        {
            switch (listType)
            {
                case ItemListType.Items:
                    // Both panes accept the same item types, and this list must agree with
                    // IsValidItem.
                    return new Type[] { typeof(RibbonButton), typeof(RibbonLabel), typeof(RibbonSeparator), typeof(BackstageViewTab) };
                case ItemListType.ExtraItems:
                    return new Type[] { typeof(RibbonButton), typeof(RibbonLabel), typeof(RibbonSeparator), typeof(BackstageViewTab) };
                default:
                    break;
            }
            return null;
        }
        internal override bool IsValidItem(IRibbonItem item, ItemListType itemListType)
        {
            RibbonItemTypeCode t = item.TypeCode;
            // A backstage tab may be placed in either pane; any other item type is rejected for
            // both.
            if ((itemListType == ItemListType.Items)
                && ((t == RibbonItemTypeCode.Button)
                || (t == RibbonItemTypeCode.Label)
                || (t == RibbonItemTypeCode.Separator)
                || (t == RibbonItemTypeCode.BackstageViewTab)))
            {
                return true;
            }
            if ((itemListType == ItemListType.ExtraItems)
                && ((t == RibbonItemTypeCode.Button)
                || (t == RibbonItemTypeCode.Label)
                || (t == RibbonItemTypeCode.Separator)
                || (t == RibbonItemTypeCode.BackstageViewTab)))
            {
                return true;
            }
            return false;
        }
        internal override string GetEditorCaption(ItemListType listType)
        {
            switch (listType)
            {
                case ItemListType.Items:
                    return MiscStrings.BackstageViewLeftCE;
                case ItemListType.ExtraItems:
                    return MiscStrings.BackstageViewLeftBottomCE;
                default:
                    break;
            }
            return null;
        }
        internal override string GetCaptionText()
        {
            return this.Text;
        }
        #region Implementation of IExtenderProvider
        /// <summary>
        /// Used as an extender only on C1Ribbon, so the BackstageView property appears on ribbons
        /// in the designer.
        /// </summary>
        bool IExtenderProvider.CanExtend(object extendee)
        {
            return extendee is C1Ribbon;
        }
        #endregion
        #region Extenders
        /// <summary>
        /// Gets C1BackstageView object associated with C1Ribbon.
        /// </summary>
        /// <param name="ribbon">C1Ribbon object.</param>
        [C1Category("Items")]
        [C1Description("C1Ribbon.BackstageView", "The C1BackstageView associated with current C1Ribbon.")]
        [DefaultValue(null)]
        public C1BackstageView GetBackstageView(C1Ribbon ribbon)
        {
            // Returns null for any ribbon other than the current owner, which keeps the designer
            // from showing this view on other ribbons.
            if (this.Owner == ribbon)
            {
                return this;
            }
            return null;
        }
        /// <summary>
        /// Sets C1BackstageView object associated with C1Ribbon.
        /// </summary>
        /// <param name="ribbon">C1Ribbon object.</param>
        /// <param name="value">C1BackstageView object.</param>
        public void SetBackstageView(C1Ribbon ribbon, C1BackstageView value)
        {
            // Assigning another view, or null, to the ribbon detaches this view from every ribbon,
            // not just from the one passed in.
            if (this == value)
            {
                this.Owner = ribbon;
            }
            else
            {
                this.Owner = null;
            }
        }
        #endregion
        /// <summary>
        /// Nested items raise only ItemDeserialized through this object; the other notifications
        /// are ignored.
        /// </summary>
        void ISupportDeserialization.RaiseControlHostFromXml(ControlHostFromXmlNodeEventArgs interfaceItem)
        {
        }
        void ISupportDeserialization.RaiseItemDeserialized(ItemDeserializedEventArgs e)
        {
            OnItemDeserialized(e);
        }
        void ISupportDeserialization.RaiseGroupDeserialized(GroupDeserializedEventArgs e)
        {
        }
        void ISupportDeserialization.RaiseTabDeserialized(TabDeserializedEventArgs e)
        {
        }
        void ISupportDeserialization.RaiseTabGroupDeserialized(TabGroupDeserializedEventArgs e)
        {
        }
        #region Events
        /// <summary>
        /// Occurs when the C1BackstageView component is loaded from XML.
        /// </summary>
        [C1Category("Serialization")]
        [C1Description("C1BackstageView.Deserialized", "Occurs when the C1BackstageView component is loaded from XML.")]
        public event EventHandler<EventArgs> Deserialized;
        /// <summary>
        /// Raises the Deserialized event.
        /// </summary>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
        protected virtual void OnDeserialized(EventArgs e)
        {
            if (Deserialized != null)
            {
                Deserialized(this, e);
            }
        }
        /// <summary>
        /// Occurs when a RibbonItem is loaded from XML.
        /// </summary>
        [C1Category("Serialization")]
        [C1Description("C1Ribbon.ItemDeserialized", "Occurs when a RibbonItem is loaded from XML.")]
        public event EventHandler<ItemDeserializedEventArgs> ItemDeserialized;
        /// <summary>
        /// Raises the ItemDeserialized event.
        /// </summary>
        /// <param name="e">An <see cref="ItemDeserializedEventArgs"/> that contains the event data.</param>
        protected virtual void OnItemDeserialized(ItemDeserializedEventArgs e)
        {
            if (ItemDeserialized != null)
            {
                ItemDeserialized(this, e);
            }
        }
        /// <summary>
        /// Occurs when the drop-down portion of C1BackstageView closing.
        /// </summary>
        [C1Category("DropDown", "Drop-Down")]
        [C1Description("BackstageView.DropDownClosing", "Occurs when the drop-down portion of C1BackstageView closing.")]
        public event EventHandler<CancelEventArgs> DropDownClosing;
        /// <summary>
        /// Raises the DropDownClosing event.
        /// </summary>
        /// <param name="e">An <see cref="CancelEventArgs"/> that contains the event data.</param>
        protected virtual void OnDropDownClosing(CancelEventArgs e)
        {
            if (DropDownClosing != null)
            {
                DropDownClosing(this, e);
            }
        }
        internal void RaiseDropDownClosing(CancelEventArgs e)
        {
            this.OnDropDownClosing(e);
        }
        #endregion
        /// <summary>
        /// Loads the C1BackstageView and all the item from the specified file.
        /// </summary>
        /// <param name="fileName">The file to load from.</param>
        /// <returns>True if loading succeeded.</returns>
        public bool Load(string fileName)
        {
            XmlDocument doc = new XmlDocument();
            // A null resolver stops the document from fetching external DTDs or entities while it
            // loads.
            doc.XmlResolver = null;

            doc.Load(fileName);
            return Load(doc);
        }
        /// <summary>
        /// Loads the C1BackstageView from the specified stream.
        /// </summary>
        /// <param name="stream">The stream to load from.</param>
        /// <returns>True if loading succeeded.</returns>
        public bool Load(Stream stream)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;

            doc.Load(stream);
            return Load(doc);
        }
        /// <summary>
        /// Loads the C1BackstageView from a given XML document.
        /// </summary>
        /// <param name="doc">The XmlDocument object to load from.</param>
        /// <returns>True if loading succeeded.</returns>
        public bool Load(XmlDocument doc)
        {
            // The root element must be named backstageView; for any other document nothing is
            // changed and false is returned.
            XmlNode root = doc.SelectSingleNode(this._root);
            if (root == null)
            {
                return false;
            }
            this.Load(root, this);
            // Deserialized fires only after the whole tree, including both panes, has been read.
            this.OnDeserialized(EventArgs.Empty);
            return true;
        }
        /// <summary>
        /// Loads the C1BackstageView and all the item from the <see cref="XmlNode"/>.
        /// </summary>
        /// <param name="node">The <see cref="XmlNode"/> object to load from.</param>
        /// <param name="rc">The object that implements interface <see cref="ISupportDeserialization"/> to load from.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Load(XmlNode node, ISupportDeserialization rc)
        {
            // Name is read before base.Load, so anything in the base load that depends on the name
            // sees the stored value.
            this.Name = XmlUtil.Read(node, "id", String.Empty);

            base.Load(node);
            this.Text = XmlUtil.Read(node, "text", String.Empty);
            this.KeyTip = XmlUtil.Read(node, "keyTip", String.Empty);
            // A value below 100 is raised to 100 by the LeftWidth setter, and 150 is used when the
            // attribute is absent.
            LeftWidth = XmlUtil.Read(node, "leftWidth", 150);
            base.LoadBaseProperties(node);
            // Existing items are disposed even if the XML has no leftPane element, so a file with
            // no pane leaves the pane empty.
            this.Items.ClearAndDisposeItems();
            XmlNode paneNode = node.SelectSingleNode("leftPane");
            if (paneNode != null)
            {
                foreach (XmlNode child in paneNode.ChildNodes)
                {
                    if (child.NodeType == XmlNodeType.Element)
                    {
                        // The item is added to the collection before Load so it already has its
                        // parent while its own properties and children are read.
                        RibbonItem item = RibbonItem.Create(child, rc);
                        this.Items.Add(item);
                        item.Load(child, rc);
                        // rc may be null, in which case no per-item events are raised.
                        if (rc != null)
                        {
                            rc.RaiseItemDeserialized(new ItemDeserializedEventArgs(item));
                        }
                    }
                }
            }
            // Unlike the left pane, which is saved under leftPane, the bottom pane element name
            // leftBottomPaneItems matches the one written by Save.
            this.LeftBottomPaneItems.ClearAndDisposeItems();
            paneNode = node.SelectSingleNode("leftBottomPaneItems");
            if (paneNode != null)
            {
                foreach (XmlNode child in paneNode.ChildNodes)
                {
                    if (child.NodeType == XmlNodeType.Element)
                    {
                        RibbonItem item = RibbonItem.Create(child, rc);
                        this.LeftBottomPaneItems.Add(item);
                        item.Load(child, rc);
                        if (rc != null)
                        {
                            rc.RaiseItemDeserialized(new ItemDeserializedEventArgs(item));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Saves the C1BackstageView and all the item to the specified file.
        /// </summary>
        /// <param name="fileName">The file to save to.</param>
        public void Save(string fileName)
        {
            // The writer is disposed here, which also closes the file.
            using (XmlTextWriter w = new XmlTextWriter(fileName, System.Text.Encoding.UTF8))
            {
                w.Formatting = Formatting.Indented;
                Save(w);
            }
        }
        /// <summary>
        /// Saves the BackstageView and all the item to the specified stream.
        /// </summary>
        /// <param name="stream">The stream to save to.</param>
        public void Save(Stream stream)
        {
            // Disposing the XmlTextWriter also closes the stream passed in, so the caller cannot
            // keep using it.
            using (XmlTextWriter w = new XmlTextWriter(stream, System.Text.Encoding.UTF8))
            {
                w.Formatting = Formatting.Indented;
                Save(w);
            }
        }
        /// <summary>
        /// Saves the BackstageView and all the item to the specified <see cref="XmlTextWriter"/>.
        /// </summary>
        /// <param name="writer">The <see cref="XmlTextWriter"/> to save to.</param>
        public void Save(XmlTextWriter writer)
        {
            Save((XmlWriter)writer);
        }
        /// <summary>
        /// Saves the C1BackstageView and all the item to the specified <see cref="XmlWriter"/>.
        /// </summary>
        /// <param name="writer">The <see cref="XmlWriter"/> to save to.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Save(XmlWriter writer)
        {
            // Element and attribute names and the 150 default must stay in step with Load;
            // attributes equal to their default are omitted.
            writer.WriteStartElement(this._root);
            base.SaveBaseProperties(writer);
            XmlUtil.Write(writer, "text", this.Text, String.Empty);
            XmlUtil.Write(writer, "keyTip", this.KeyTip, String.Empty);
            XmlUtil.Write(writer, "leftWidth", LeftWidth, 150);
            base.SaveItemValues(writer);
            // Empty panes write no element, and Load then leaves the matching collection empty.
            if (this.Items.Count > 0)
            {
                writer.WriteStartElement("leftPane");
                foreach (RibbonItem item in this.Items)
                {
                    item.Save(writer);
                }
                writer.WriteEndElement();
            }
            if (this.LeftBottomPaneItems.Count > 0)
            {
                writer.WriteStartElement("leftBottomPaneItems");
                foreach (RibbonItem item in this.LeftBottomPaneItems)
                {
                    item.Save(writer);
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        #region Properties
        /// <summary>
        /// Gets or sets the C1Ribbon object that contains the <see cref="C1BackstageView"/>.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1Ribbon Owner
        {
            get
            {
                return this._owner;
            }
            set
            {
                // Skipping equal values keeps the two-way update between this view and
                // C1Ribbon.BackstageView from recursing without end.
                if (this._owner != value)
                {
                    if (this._owner != null)
                    {
                        // The previous ribbon is detached before the new one is set, so a view is
                        // never attached to two ribbons at once.
                        this._owner.BackstageView = null;
                    }
                    this._owner = value;
                    if (this._owner != null)
                    {
                        this._owner.BackstageView = this;
                    }
                }
            }
        }
        /// <summary>
        /// Gets the collection of items in the left pane of the <see cref="C1BackstageView"/>.
        /// </summary>
        [C1Category("DropDown", "Drop-Down")]
        [C1Description("BackstageView.LeftPaneItems", "The collection of items in the left pane of the backstage view.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RibbonItemCollection LeftPaneItems
        {
            get
            {
                return this.Items;
            }
        }
        /// <summary>
        /// Indicates whether the left pane items of the <see cref="C1BackstageView"/> should be serialized.
        /// </summary>
        protected bool ShouldSerializeLeftPaneItems()
        {
            return this.Items.Count > 0;
        }
        /// <summary>
        /// Gets the collection of items in the left bottom pane of the <see cref="C1BackstageView"/>.
        /// </summary>
        [C1Category("Drop-Down")]
        [C1Description("BackstageView.LeftBottomPaneItems", "The collection of items in the left bottom pane of the backstage view.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RibbonItemCollection LeftBottomPaneItems { get; private set; }
        /// <summary>
        /// Indicates whether the left bottom pane items of the <see cref="C1BackstageView"/> should be serialized.
        /// </summary>
        protected bool ShouldSerializeRightPaneItems()
        {
            return this.LeftBottomPaneItems.Count > 0;
        }
        /// <summary>
        /// Gets or sets the width of the hamburger panel located on the left side of the opened <see cref="C1BackstageView"/>.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("BackstageView.LeftWidth", "Width of the hamburger panel located on the left side of the opened C1BackstageView.")]
        [DefaultValue(150)]
        public int LeftWidth
        {
            get { return this.BackstageViewElement.LeftWidth; }
            set
            {
                // Widths below 100, including zero and negatives, are stored as 100; for example
                // 40 becomes 100 and 180 stays 180.
                if (value < 100)
                {
                    this.BackstageViewElement.LeftWidth = 100;
                    return;
                }
                this.BackstageViewElement.LeftWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets a backstage view button visible state.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("BackstageView.Visible", "Backstage view button visible state.")]
        [DefaultValue(true)]
        public override bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                // Group visibility is recalculated only when the value really changes and the
                // ribbon has visibility rules that depend on groups.
                if (this.Visible != value)
                {
                    base.Visible = value;
                    C1Ribbon ribbon = this.RibbonControl as C1Ribbon;
                    if ((ribbon != null) && ribbon.ExistsVisibleGroupPropertiesForRibbon())
                    {
                        ribbon.UpdateGroupsVisibilityForGroupProperties();
                        this.RibbonControl.Update(true, true);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the text associated with the backstage view.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("BackstageView.Text", "The text associated with the backstage view.")]
        [DefaultValue("")]
        [Localizable(true)]
        public string Text
        {
            get { return this.BackstageViewElement.Text; }
            set { this.BackstageViewElement.Text = value; }
        }
        /// <summary>
        /// Gets or sets the KeyTip providing keyboard access to the backstage view.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("BackstageView.KeyTip", "The KeyTip providing keyboard access to the backstage view.")]
        [DefaultValue("")]
        [Localizable(true)]
        public string KeyTip
        {
            get { return this.BackstageViewElement.KeyTip; }
            set
            {
                // KeyTips are kept in upper case using the current culture, and null is stored as
                // an empty string.
                this.BackstageViewElement.KeyTip = value != null ? value.ToUpper(CultureInfo.CurrentCulture) : String.Empty;
            }
        }

        /// <summary>
        /// Gets the properties of the C1BackstageView drop-down back button.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("BackstageView.BackButton", "The properties of the C1BackstageView drop-down back button.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BackButtonSettings BackButton { get; private set; }

        /// <summary>
        /// Gets the collection of items.
        /// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new RibbonItemCollection Items
        {
            get
            {
                return base.Items;
            }
        }

		/// <summary>
		/// These inherited layout properties are fixed for the backstage view, so any value set is
		/// ignored and they are hidden from the designer.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override TextImageRelation TextImageRelation
        {
            get { return TextImageRelation.Automatic; }
            set { }
        }

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override SupportedGroupSizing SupportedGroupSizing
        {
            get { return SupportedGroupSizing.Any; }
            set { }
        }

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool FlipImageRtl
        {
            get { return false; }
            set { }
        }

        #endregion Properties

        /// <summary>
        /// Occurs when the backstage view button is double-clicked.
        /// </summary>
        [C1Category("Action")]
        [C1Description("BackstageView.DoubleClick", "Occurs when the backstage view button is double-clicked.")]
        public event EventHandler DoubleClick;
        /// <summary>
        /// Raises the DoubleClick event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnDoubleClick(EventArgs e)
        {
            if (this.DoubleClick != null)
            {
                this.DoubleClick(this, e);
            }
        }
        internal void RaiseDoubleClick()
        {
            // A double-click that arrives after disposal is dropped so that no handler runs on a
            // disposed component.
            if (!this.IsDisposed)
            {
                // Mouse capture is released before the handlers run, so a handler that opens a
                // window gets normal mouse input.
                Win32.ReleaseCapture();
                this.OnDoubleClick(EventArgs.Empty);
                this.RaiseEvent(RibbonEventType.DoubleClick);
            }
        }

        bool IAppButtonOwner.HasAppButtonColor()
        {
            RibbonStyle style = this.RibbonControl?.RibbonStyle;
            // The app button counts as colored only when a ribbon style exists and its AppButton
            // brush is not transparent.
            return style != null && !ColorUtil.IsTransparent(style.BrushSet.GetBrush(StyleBrush.AppButton).GetBrushColor());
        }

        internal void ShowAboutBox()
        {
            ProviderInfo4.ShowAboutBox(this);
        }

        internal JBackstageViewButton BackstageViewElement
        {
            get
            {
                return (JBackstageViewButton)this.XRibbonElement;
            }
        }
	}
}
