using System;
using System.Windows.Forms;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

using System.Windows.Automation;
using System.Windows.Automation.Provider;
using C1.Win.Ribbon;
using C1.Win.Ribbon.Localization;
using C1.Win.Accessibility;
using C1.Win.Accessibility.Items;
using C1.Framework;
using TextImageRelation = C1.Win.Ribbon.TextImageRelation;
using DropDownAlignment = C1.Win.Ribbon.DropDownAlignment;
using HorizontalAlignment = System.Windows.Forms.HorizontalAlignment;

// The combo box item of the ribbon's second item model (RibbonItem2): its element is RibbonComboBoxItem and the settings
// shared by its copies (ribbon, QAT) are kept in RibbonComboBox2.

    /// <summary>
    /// Represents the Windows combo box.
    /// </summary>
    [DefaultEvent("SelectedIndexChanged")]
    internal class ComboBoxCore : DropDownBase, ISupportUiaContainer, 
        IUiaComboBox, System.Windows.Automation.Provider.IExpandCollapseProvider, 
        System.Windows.Automation.Provider.ISelectionProvider, System.Windows.Automation.Provider.IValueProvider
    {
        internal RibbonItemCollection2 _extraItems;

        public ComboBoxCore()
        {
        }

        internal override void InitializeItem()
        {
            XRibbonElement = new RibbonComboBoxItem(this);
        }

        internal override void InitializeEvents()
        {
            // The shared item is built from ComboElement, so it needs the element created earlier
            // by InitializeItem.
            SharedItem = new RibbonComboBox2(ComboElement);
        }

        internal override void InitializeDefaults()
        {
            base.InitializeDefaults();

            // Menu items are kept in their own collection, separate from the selectable list
            // created by the base.
            _extraItems = new RibbonItemCollection2(this, ItemListType.ExtraItems);
        }

        internal override void ReleaseResources()
        {
            base.ReleaseResources();

            // Disposes the menu items after the base collections. This relies on
            // InitializeDefaults having created _extraItems.
            _extraItems.ClearAndDisposeItemsDirect();
        }

        #region Designer serialization

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void ClearCollectionsOnDesignSurface(IRibbonClientDesigner cd)
        {
            // Nested collections of the children are cleared first, while the children still
            // exist.
            foreach (RibbonItem2 item in itemList)
            {
                item.ClearCollectionsOnDesignSurface(cd);
            }

            foreach (RibbonItem2 item in _extraItems)
            {
                item.ClearCollectionsOnDesignSurface(cd);
            }

            PropertyDescriptor pd;

            // Each collection is cleared between Changing and Changed for its own property, so the
            // designer can record the change for undo and refresh.
            pd = TypeDescriptor.GetProperties(this).Find("Items", false);
            cd.Changing(this, pd);
            itemList.ClearAndDisposeItemsDirect();
            cd.Changed(this, pd);

            pd = TypeDescriptor.GetProperties(this).Find("MenuItems", false);
            cd.Changing(this, pd);
            _extraItems.ClearAndDisposeItemsDirect();
            cd.Changed(this, pd);
        }

        #endregion

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void InitializeNew(RibbonItemCollection2 collection)
        {
            // Newly created boxes get a default label from localized resources.
            Label = Strings.MiscStrings.ComboBox;
        }

        #region Serializing/Deserializing

        internal override RibbonItemTypeCode GetTypeCode()
        {
            return RibbonItemTypeCode.ComboBox;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override RibbonItemCollectionBase GetItems(ItemListType listType)
        {
            // Any list type other than Items or ExtraItems has no collection here and returns
            // null.
            switch (listType)
            {
                case ItemListType.Items:
                    return itemList;
                case ItemListType.ExtraItems:
                    return _extraItems;
                default:
                    return null;
            }
        }

        /// <summary>
        /// These are the types the collection editor offers to create. The selectable list allows
        /// only buttons and labels.
        /// </summary>
        internal override Type[] GetEditorNewItemTypes(ItemListType listType)
        {
            switch (listType)
            {
                case ItemListType.Items:
                    return new Type[] { typeof(ButtonControl), typeof(ColorGroupLabel) };
                case ItemListType.ExtraItems:
                    return new Type[] { typeof(ButtonControl), typeof(RibbonColorPicker2), 
                        typeof(ColorPickerItem2), typeof(RibbonGallery2), 
                        typeof(ColorGroupLabel), typeof(RibbonMenuItem), typeof(Separator2), 
                        typeof(SplitButton2), typeof(RibbonToggleButton2) };
            }
            return null;
        }

        /// <summary>
        /// The selectable list takes only buttons and labels. The menu list also accepts
        /// ControlHost and ToggleGroup, which the editor does not offer to create.
        /// </summary>
        internal override bool IsValidItem(IRibbonItem value, ItemListType listType)
        {
            RibbonItemTypeCode tc = value.TypeCode;

            switch (listType)
            {
                case ItemListType.Items:
                    if (tc == RibbonItemTypeCode.Button ||
                        tc == RibbonItemTypeCode.Label)
                        return true;
                    break;
                case ItemListType.ExtraItems:
                    if (tc == RibbonItemTypeCode.Button ||
                        tc == RibbonItemTypeCode.ColorPicker ||
                        tc == RibbonItemTypeCode.ColorPickerItem ||
                        tc == RibbonItemTypeCode.ControlHost ||
                        tc == RibbonItemTypeCode.Gallery ||
                        tc == RibbonItemTypeCode.Label ||
                        tc == RibbonItemTypeCode.Menu ||
                        tc == RibbonItemTypeCode.Separator ||
                        tc == RibbonItemTypeCode.SplitButton ||
                        tc == RibbonItemTypeCode.ToggleButton ||
                        tc == RibbonItemTypeCode.ToggleGroup)
                        return true;
                    break;
            }

            // Unknown list types and rejected type codes both end here.
            return false;
        }

        internal override string GetEditorCaption(ItemListType listType)
        {
            switch (listType)
            {
                case ItemListType.Items:
                    return Strings.MiscStrings.ComboBoxItemsCE;
                case ItemListType.ExtraItems:
                    return Strings.MiscStrings.ComboBoxMenuCE;
            }
            return null;
        }

        internal override string GetTextLabel()
        {
            return Label;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Load(XmlNode node, ISupportDeserialization rc)
        {
            Load(node, rc, true);
        }

        /// <summary>
        /// The items list is reloaded only when loadItems is true; otherwise the existing items are
        /// kept. Menu items are always cleared and reloaded.
        /// </summary>
        internal void Load(XmlNode node, ISupportDeserialization s, bool loadItems)
        {
            // Attributes missing from the node fall back to the same defaults that Save omits.
            // This keeps a save followed by a load round-tripping unchanged.
            ((RibbonItem2)this).ReadXmlAttributes(node);

            Label = XmlUtil.Read(node, "label", string.Empty);
            LabelWidth = XmlUtil.Read(node, "labelWidth", -1);
            KeyTip = XmlUtil.Read(node, "keyTip", string.Empty);
            GapBeforeTextArea = XmlUtil.Read(node, "gapBeforeTextArea", 0);
            TextAreaWidth = XmlUtil.Read(node, "textAreaWidth", 80);
            MaxLength = XmlUtil.Read(node, "maxLength", 250);
            CueBanner = XmlUtil.Read(node, "cueBanner", string.Empty);
            Text = XmlUtil.Read(node, "text", string.Empty);
            ReadOnly = XmlUtil.Read(node, "readOnly", false);

            string alignStr = XmlUtil.Read(node, "textAlign", string.Empty);
            // An empty or missing attribute means Left. Enum.Parse throws on a name that is not a
            // member of the enum.
            if (alignStr.Length > 0)
                TextAlign = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), alignStr);
            else
                TextAlign = HorizontalAlignment.Left;

            alignStr = XmlUtil.Read(node, "dropDownStyle", string.Empty);
            if (alignStr.Length > 0)
                DropDownStyle = (RibbonComboBoxStyle)Enum.Parse(typeof(RibbonComboBoxStyle), alignStr);
            else
                DropDownStyle = RibbonComboBoxStyle.DropDown;

            alignStr = XmlUtil.Read(node, "dropDownAlign", string.Empty);
            if (alignStr.Length > 0)
                DropDownAlign = (DropDownAlignment)Enum.Parse(typeof(DropDownAlignment), alignStr);
            else
                DropDownAlign = DropDownAlignment.Default;

            alignStr = XmlUtil.Read(node, "autoCompleteMode", string.Empty);
            if (alignStr.Length > 0)
                AutoCompleteMode = (ComboBoxAutoCompleteMode)Enum.Parse(typeof(ComboBoxAutoCompleteMode), alignStr);
            else
                AutoCompleteMode = ComboBoxAutoCompleteMode.Append;
            MaxDropDownItems = XmlUtil.Read(node, "maxDropDownItems", 8);
            GripHandleVisible = XmlUtil.Read(node, "gripHandleVisible", false);

            ReadXmlAttributes(node);

            XmlNode itemsNode;
            if (loadItems)
            {
                // items
                itemList.ClearAndDisposeItems();
                itemsNode = node.SelectSingleNode("items");
                if (itemsNode != null)
                {
                    foreach (XmlNode childNode in itemsNode.ChildNodes)
                    {
                        // Non-element children such as comments and whitespace are skipped.
                        if (childNode.NodeType == XmlNodeType.Element)
                        {
                            RibbonItem2 item = RibbonItem2.Create(childNode, s);
                            // Each item is added to the collection before its own Load runs, so it
                            // already has its owner while its settings and children are read.
                            itemList.Add(item);
                            item.Load(childNode, s);
                            // Listeners are notified only after the item is fully loaded.
                            s.RaiseItemDeserialized(new ItemDeserializedEventArgs(item));
                        }
                    }
                }
            }

            // menu items
            _extraItems.ClearAndDisposeItems();
            itemsNode = node.SelectSingleNode("menuItems");
            if (itemsNode != null)
            {
                foreach (XmlNode childNode in itemsNode.ChildNodes)
                {
                    if (childNode.NodeType == XmlNodeType.Element)
                    {
                        RibbonItem2 item = RibbonItem2.Create(childNode, s);
                        _extraItems.Add(item);
                        item.Load(childNode, s);
                        s.RaiseItemDeserialized(new ItemDeserializedEventArgs(item));
                    }
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Save(XmlWriter writer)
        {
            // The enclosing element is written here. The internal overload writes only attributes
            // and children, so a caller can wrap them in another element.
            writer.WriteStartElement("comboBox");

            Save(writer, true);

            writer.WriteEndElement();
        }

        internal void Save(XmlWriter writer, bool saveItems)
        {
            // All attributes are written before any child element, because XmlWriter cannot add
            // attributes once element content has started.
            ((RibbonItem2)this).WriteXmlAttributes(writer);

            XmlUtil.Write(writer, "label", Label, string.Empty);
            XmlUtil.Write(writer, "labelWidth", LabelWidth, -1);
            XmlUtil.Write(writer, "keyTip", KeyTip, string.Empty);
            XmlUtil.Write(writer, "gapBeforeTextArea", GapBeforeTextArea, 0);
            XmlUtil.Write(writer, "textAreaWidth", TextAreaWidth, 80);
            XmlUtil.Write(writer, "maxLength", MaxLength, 250);
            XmlUtil.Write(writer, "cueBanner", CueBanner, string.Empty);
            XmlUtil.Write(writer, "text", Text, string.Empty);
            XmlUtil.Write(writer, "readOnly", ReadOnly, false);

            // Enum values equal to their defaults are omitted. The names written here must match
            // what Enum.Parse reads back in Load.
            if (TextAlign != HorizontalAlignment.Left)
                writer.WriteAttributeString("textAlign", TextAlign.ToString());

            if (DropDownStyle != RibbonComboBoxStyle.DropDown)
                writer.WriteAttributeString("dropDownStyle", DropDownStyle.ToString());

            if (DropDownAlign != DropDownAlignment.Default)
                writer.WriteAttributeString("dropDownAlign", DropDownAlign.ToString());

            if (AutoCompleteMode != ComboBoxAutoCompleteMode.Append)
                writer.WriteAttributeString("autoCompleteMode", AutoCompleteMode.ToString());

            XmlUtil.Write(writer, "maxDropDownItems", MaxDropDownItems, 8);
            XmlUtil.Write(writer, "gripHandleVisible", GripHandleVisible, false);

            WriteXmlAttributes(writer);

            // items
            if (saveItems && itemList.Count > 0)
            {
                writer.WriteStartElement("items");

                foreach (RibbonItem2 item in itemList)
                {
                    item.Save(writer);
                }

                writer.WriteEndElement();
            }

            // Menu items are written whenever present, independent of saveItems, mirroring Load.
            if (_extraItems.Count > 0)
            {
                writer.WriteStartElement("menuItems");

                foreach (RibbonItem2 item in _extraItems)
                {
                    item.Save(writer);
                }

                writer.WriteEndElement();
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets whether this component can be added to Quick Access Toolbar.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public override bool CanBeAddedToQat
        {
            get
            {
                return base.CanBeAddedToQat;
            }
            set
            {
                base.CanBeAddedToQat = value;
            }
        }

        /// <summary>
        /// <para>Gets an object representing the collection of the items contained in this <see cref="RibbonComboBox"/>.</para>
        /// </summary>
        [C1Description("RibbonComboBox.Items", "Gets an object representing the collection of the items contained in this RibbonComboBox.")]
        [C1Category("Behavior")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RibbonItemCollection2 Items
        {
            // Redeclared only to attach designer attributes; it returns the base collection.
            get { return base.Items; }
        }

        /// <summary>
        /// Determines whether items collection should be persisted.
        /// </summary>
        /// <returns>True if items collection should be persisted.</returns>
        protected override bool ShouldSerializeItems()
        {
            // Only a non-empty collection is persisted by the designer.
            return base.Items.Count > 0;
        }

        /// <summary>
        /// <para>Gets the collection of menu items at the bottom of the drop-down portion of this <see cref="RibbonComboBox"/>.</para>
        /// </summary>
        [C1Description("RibbonComboBox.MenuItems", "Gets the collection of menu items at the bottom of the drop-down portion of this RibbonComboBox.")]
        [C1Category("Behavior")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RibbonItemCollection2 MenuItems
        {
            get { return _extraItems; }
        }

        /// <summary>
        /// Determines whether items collection should be persisted.
        /// </summary>
        /// <returns>True if items collection should be persisted.</returns>
        protected bool ShouldSerializeMenuItems()
        {
            // Only a non-empty menu collection is persisted by the designer.
            return _extraItems.Count > 0;
        }

        /// <summary>
        /// Gets or sets the label used to identify this RibbonComboBox.
        /// </summary>
        [C1Description("RibbonComboBox.Label", "Gets or sets the label used to identify this RibbonComboBox.")]
        [C1Category("Appearance")]
        [DefaultValue("")]
        [Localizable(true)]
        public string Label
        {
            get { return SelectionNotifier.Label; }
            set { SelectionNotifier.Label = value; }
        }

        /// <summary>
        /// Gets or sets the KeyTip providing keyboard access to a <see cref="RibbonComboBox"/>.
        /// </summary>
        [C1Description("RibbonComboBox.KeyTip", "Gets or sets the KeyTip providing keyboard access to a RibbonComboBox.")]
        [C1Category("Behavior")]
        [DefaultValue("")]
        [Localizable(true)]
        public string KeyTip
        {
            get { return SelectionNotifier.UpperCaseText; }
            set { SelectionNotifier.UpperCaseText = value; }
        }

        /// <summary>
        /// Gets or sets the text in the <see cref="RibbonComboBox"/>.
        /// </summary>
        [C1Description("RibbonComboBox.Text", "Gets or sets the text in the RibbonComboBox.")]
        [C1Category("Appearance")]
        [Localizable(true)]
        public string Text
        {
            get { return SelectionNotifier.Text; }
            set
            {
                // Null is stored as an empty string, so Text never returns null. This also makes
                // null and "" compare as equal in the change check below.
                if (value == null)
                    value = string.Empty;
                // The element is updated and TextChanged raised only when the value actually
                // differs. Setting the same text again raises no event.
                if (SelectionNotifier.Text != value)
                {
                    ComboElement.SetDisplayedText(value);
                    RaiseTextChanged();
                }
            }
        }

        ///<exclude/>
        protected virtual bool ShouldSerializeText()
        {
            // Null or empty text is not persisted by the designer.
            return !string.IsNullOrEmpty(Text);
        }

        ///<exclude/>
        protected virtual void ResetText()
        {
            Text = string.Empty;
        }

        /// <summary>
        /// Gets or sets how text is aligned in the <see cref="RibbonComboBox"/>.
        /// </summary>
        [C1Description("RibbonComboBox.TextAlign", "Gets or sets how text is aligned in the RibbonComboBox.")]
        [C1Category("Appearance")]
        [DefaultValue(HorizontalAlignment.Left)]
        [Localizable(true)]
        public HorizontalAlignment TextAlign
        {
            get { return SelectionNotifier.TextAlignment; }
            set { SelectionNotifier.TextAlignment = value; }
        }

        /// <summary>
        /// Specifies the style of the <see cref="RibbonComboBox"/>.
        /// </summary>
        [C1Description("RibbonComboBox.DropDownStyle", "Specifies the style of the RibbonComboBox.")]
        [C1Category("Appearance")]
        [DefaultValue(RibbonComboBoxStyle.DropDown)]
        public RibbonComboBoxStyle DropDownStyle
        {
            get { return SelectionNotifier.ComboStyle; }
            set { SelectionNotifier.ComboStyle = value; }
        }

        /// <summary>
        /// Gets or sets the alignment of the drop-down portion (its right or left sides) relative to this component.
        /// </summary>
        [C1Description("RibbonDropDownBase.DropDownAlign", "Alignment of the drop-down portion relative to this component.")]
        [C1Category("Appearance")]
        [DefaultValue(DropDownAlignment.Default)]
        [Localizable(true)]
        public DropDownAlignment DropDownAlign
        {
            get { return SelectionNotifier.Alignment; }
            set { SelectionNotifier.Alignment = value; }
        }

        /// <summary>
        /// Gets or sets an option that controls how automatic completion works for the <see cref="RibbonComboBox"/>.
        /// </summary>
        [C1Description("RibbonComboBox.AutoCompleteMode", "An option that controls how automatic completion works for the RibbonComboBox.")]
        [C1Category("Behavior")]
        [DefaultValue(ComboBoxAutoCompleteMode.Append)]
        public ComboBoxAutoCompleteMode AutoCompleteMode
        {
            get { return SelectionNotifier.AutoCompletion; }
            set { SelectionNotifier.AutoCompletion = value; }
        }

        /// <summary>
        /// Gets or sets the index specifying the currently selected item.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectedIndex
        {
            get { return SelectionNotifier.PreviousIndex; }
            set
            {
                // Any index outside 0..Count-1 is rejected, except -1, which clears the selection.
                // With 3 items, 3 throws, -1 clears and 2 selects the last item.
                if (value < 0 || value >= itemList.Count)
                {
                    if (value == -1)
                    {
                        ComboElement.SelectButton(null, true);
                        return;
                    }
                    else
                        throw new IndexOutOfRangeException(Strings.MiscStrings.IndexOutOfRange);
                }

                // Only ButtonControl entries can be selected. Setting the index of a label leaves
                // the selection as it was and raises no error.
                ButtonControl rb = Items[value] as ButtonControl;
                if (rb != null)
                {
                    ComboElement.SelectButton((XRibbonButton)rb.XRibbonElement, true);
                }
            }
        }

        /// <summary>
        /// Gets or sets the currently selected item in the <see cref="RibbonComboBox"/>.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ButtonControl SelectedItem
        {
            get
            {
                // A null element button maps to a null item. A non-button item also yields null
                // through the as-cast.
                XRibbonButton button = ComboElement.SelectedButton;
                return button == null ? null : button.RibbonItem as ButtonControl;
            }
            set
            {
                // Null clears the selection, the same as SelectedIndex = -1.
                if (value == null)
                {
                    ComboElement.SelectButton(null, true);
                    return;
                }
                
                // An item that is not in this box's Items collection is ignored without error, so
                // a button from another box cannot become the selection.
                if (itemList.IndexOf(value) >= 0)
                {
                    ComboElement.SelectButton((XRibbonButton)value.XRibbonElement, true);
                }
            }
        }

        /// <summary>
        /// Gets or sets the index of the item the user is hovering over.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int HighlightedIndex
        {
            // Read from the element directly, not from the shared item.
            get { return ComboElement.DroppedIndex; }
        }

        /// <summary>
        /// Gets the item the user is hovering over.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ButtonControl HighlightedItem
        {
            get
            {
                XRibbonButton button = ComboElement.DroppedButton;
                return button == null ? null : button.RibbonItem as ButtonControl;
            }
        }

        /// <summary>
        /// Gets the native <see cref="System.Windows.Forms.TextBox"/> control 
        /// that makes up the text field portion of the <see cref="RibbonComboBox"/> control.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public TextBox TextBox
        {
            get { return ComboElement.TextBox; }
        }

        /// <summary>
        /// Gets or sets the width of the text label.
        /// </summary>
        [C1Description("RibbonComboBox.LabelWidth", "The width of the text label. Set to -1 to let the label calculate width automatically.")]
        [C1Category("Appearance")]
        [DefaultValue(-1)]
        [Localizable(true)]
        public int LabelWidth
        {
            // The shared item keeps the label width under SelectedIndex: its setter sizes each copy's label (FixedWidth).
            get { return SelectionNotifier.SelectedIndex; }
            set { SelectionNotifier.SelectedIndex = value; }
        }

        /// <summary>
        /// Gets or sets the gap between the label and text area 
        /// when this <see cref="RibbonComboBox"/> appears on a <see cref="RibbonGroup"/>.
        /// </summary>
        [C1Description("RibbonComboBox.GapBeforeTextArea", "Gets or sets the gap between the label and text area when this RibbonComboBox appears on a RibbonGroup.")]
        [C1Category("Appearance")]
        [DefaultValue(0)]
        [Localizable(true)]
        public int GapBeforeTextArea
        {
            get { return SelectionNotifier.GapBeforeTextArea; }
            set { SelectionNotifier.GapBeforeTextArea = value; }
        }

        /// <summary>
        /// Gets or sets the width of the combobox's text area.
        /// </summary>
        [C1Description("RibbonComboBox.TextAreaWidth", "Gets or sets the width of the combobox's text area.")]
        [C1Category("Appearance")]
        [DefaultValue(80)]
        [Localizable(true)]
        public int TextAreaWidth
        {
            get { return SelectionNotifier.TextAreaWidth; }
            set { SelectionNotifier.TextAreaWidth = value; }
        }

        /// <summary>
        /// Gets or sets the help text to display in the text portion of the control.
        /// </summary>
        [C1Description("RibbonComboBox.CueBanner", "Textual cue, or tip, to prompt the user for information.")]
        [C1Category("Appearance")]
        [DefaultValue("")]
        [Localizable(true)]
        public string CueBanner
        {
            get { return SelectionNotifier.EditHint; }
            set { SelectionNotifier.EditHint = value; }
        }

        /// <summary>
        /// Gets or sets the maximum length of the string in the <see cref="Text"/> property.
        /// </summary>
        [C1Description("RibbonComboBox.MaxLength", "Gets or sets the maximum length of the string in the Text property.")]
        [C1Category("Behavior")]
        [DefaultValue(250)]
        [Localizable(true)]
        public int MaxLength
        {
            get { return SelectionNotifier.MaxLength; }
            set { SelectionNotifier.MaxLength = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the text area can be edited.
        /// </summary>
        [C1Description("RibbonComboBox.ReadOnly", "Indicates whether the contents of the component can be changed.")]
        [C1Category("Behavior")]
        [DefaultValue(false)]
        public bool ReadOnly
        {
            get { return SelectionNotifier.ReadOnly; }
            set { SelectionNotifier.ReadOnly = value; }
        }

        /// <summary>
        /// Gets the shortcut menu associated with the text area.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public ContextMenuStrip ContextMenuStrip
        {
            get { return SelectionNotifier.ContextMenu; }
            set { SelectionNotifier.ContextMenu = value; }
        }

        /// <summary>
        /// Gets or sets the maximum number of items to display in the drop-down list.
        /// </summary>
        [C1Description("RibbonComboBox.MaxDropDownItems", "Gets or sets the maximum number of items to display in the drop-down list.")]
        [C1Category("Behavior")]
        [DefaultValue(8)]
        public int MaxDropDownItems
        {
            get { return SelectionNotifier.Spacing; }
            set { SelectionNotifier.Spacing = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the drop-down list can be resized.
        /// </summary>
        [C1Description("RibbonComboBox.GripHandleVisible", "Gets or sets a value indicating whether the drop-down list can be resized.")]
        [C1Category("Appearance")]
        [DefaultValue(false)]
        public bool GripHandleVisible
        {
            get { return SelectionNotifier.IsFlagged; }
            set { SelectionNotifier.IsFlagged = value; }
        }

        #endregion


        #region Override hidden properties (not available for designer persistence)

        ///<exclude/>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Image LargeImage
        {
            // No large image is used. Assignments are ignored and the getter always returns null.
            get { return null; }
            set { }
        }

        ///<exclude/>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override TextImageRelation TextImageRelation
        {
            // The relation is fixed at Automatic, and assignments are ignored.
            get { return TextImageRelation.Automatic; }
            set { }
        }

        #endregion

        #region Events

        /// <summary>
        /// Occurs when the value of the <see cref="SelectedIndex"/> property changes.
        /// </summary>
        [C1Description("RibbonComboBox.SelectedIndexChanged", "Occurs when the value of the SelectedIndex property changes.")]
        [C1Category("Behavior")]
        public event EventHandler SelectedIndexChanged
        {
            add
            {
                SelectionNotifier.SelectedIndexChanged += value;
            }
            remove
            {
                // Removal checks sharedItem for null so that handlers can be detached during
                // teardown without an exception. Adding has no such check and assumes the shared
                // item exists.
                if (SelectionNotifier != null)
                    SelectionNotifier.SelectedIndexChanged -= value;
            }
        }

        /// <summary>
        /// Raises the <see cref="SelectedIndexChanged" /> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnSelectedIndexChanged(EventArgs e)
        {
            // Handlers are stored on the shared item, not on this object. The invoker is fetched
            // from it and called with this box as sender.
            EventHandler eh = SelectionNotifier.GetSelectedIndexChangedHandler();
            if (eh != null)
                eh(this, e);
        }
        internal void RaiseSelectedIndexChanged()
        {
            // Notifications that arrive after disposal are dropped, so no handler runs on a
            // disposed box.
            if (!IsDisposed)
            {
                // The shared item's index is refreshed from the element before handlers run, so
                // SelectedIndex read inside a handler is already current.
                XRibbonButton selected = ComboElement.SelectedButton;
                SelectionNotifier.PreviousIndex = selected == null ? -1 : ComboElement.ItemElements.IndexOf(selected);

                OnSelectedIndexChanged(EventArgs.Empty);
                NotifyRibbonEvent(RibbonEventType.SelectedIndexChanged);
            }
        }

        /// <summary>
        /// Occurs when the value of the <see cref="HighlightedIndex"/> property changes.
        /// </summary>
        [C1Description("RibbonComboBox.HighlightedIndexChanged", "Occurs when the value of the HighlightedIndex property changes.")]
        [C1Category("Behavior")]
        public event EventHandler HighlightedIndexChanged
        {
            add
            {
                SelectionNotifier.HighlightedIndexChanged += value;
            }
            remove
            {
                if (SelectionNotifier != null)
                    SelectionNotifier.HighlightedIndexChanged -= value;
            }
        }

        /// <summary>
        /// Raises the <see cref="HighlightedIndexChanged" /> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnHighlightedIndexChanged(EventArgs e)
        {
            EventHandler eh = SelectionNotifier.GetHighlightedIndexChangedHandler();
            if (eh != null)
                eh(this, e);
        }
        internal void RaiseDroppedIndexChanged()
        {
            if (!IsDisposed)
            {
                OnHighlightedIndexChanged(EventArgs.Empty);
                NotifyRibbonEvent(RibbonEventType.HighlightedIndexChanged);
            }
        }

        /// <summary>
        /// Occurs when the combo box receives focus.
        /// </summary>
        [C1Description("RibbonComboBox.GotFocus", "Occurs when the combo box receives focus.")]
        [C1Category("Focus")]
        public event EventHandler GotFocus
        {
            add
            {
                SelectionNotifier.GotFocus += value;
            }
            remove
            {
                if (SelectionNotifier != null)
                    SelectionNotifier.GotFocus -= value;
            }
        }

        /// <summary>
        /// Raises the <see cref="GotFocus" /> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnGotFocus(EventArgs e)
        {
            EventHandler eh = SelectionNotifier.GetGotFocusHandler();
            if (eh != null)
                eh(this, e);
        }
        internal void RaiseGotFocus()
        {
            if (!IsDisposed)
            {
                OnGotFocus(EventArgs.Empty);
                NotifyRibbonEvent(RibbonEventType.GotFocus);
            }
        }

        /// <summary>
        /// Occurs when the combo box loses focus.
        /// </summary>
        [C1Description("RibbonComboBox.LostFocus", "Occurs when the combo box loses focus.")]
        [C1Category("Focus")]
        public event EventHandler LostFocus
        {
            add
            {
                SelectionNotifier.LostFocus2 += value;
            }
            remove
            {
                if (SelectionNotifier != null)
                    SelectionNotifier.LostFocus2 -= value;
            }
        }

        /// <summary>
        /// Raises the <see cref="LostFocus" /> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnLostFocus(EventArgs e)
        {
            EventHandler eh = SelectionNotifier.GetLostFocusHandler();
            if (eh != null)
                eh(this, e);
        }
        internal void RaiseLostFocus()
        {
            if (!IsDisposed)
            {
                OnLostFocus(EventArgs.Empty);
                NotifyRibbonEvent(RibbonEventType.LostFocus);
            }
        }

        /// <summary>
        /// Occurs when a key is first pressed.
        /// </summary>
        [C1Description("RibbonComboBox.KeyDown", "Occurs when a key is first pressed.")]
        [C1Category("Key")]
        public event KeyEventHandler KeyDown
        {
            add
            {
                SelectionNotifier.KeyDown += value; 
            }
            remove
            {
                if (SelectionNotifier != null)
                    SelectionNotifier.KeyDown -= value;
            }
        }

        /// <summary>
        /// Raises the <see cref="KeyDown" /> event.
        /// </summary>
        /// <param name="e">An <see cref="KeyEventArgs"/> that contains the event data.</param>
        protected virtual void OnKeyDown(KeyEventArgs e)
        {
            KeyEventHandler eh = SelectionNotifier.GetKeyDownHandler();
            if (eh != null)
                eh(this, e);
        }
        /// <summary>
        /// Key events are forwarded to handlers only. Unlike the other events, no ribbon event is
        /// raised for them.
        /// </summary>
        internal void RaiseKeyDown(KeyEventArgs e)
        {
            if (!IsDisposed)
            {
                OnKeyDown(e);
            }
        }

        /// <summary>
        /// Occurs when the user presses and releases a key.
        /// </summary>
        [C1Description("RibbonComboBox.KeyPress", "Occurs when the user presses and releases a key.")]
        [C1Category("Key")]
        public event KeyPressEventHandler KeyPress
        {
            add
            {
                SelectionNotifier.KeyPress += value;
            }
            remove
            {
                if (SelectionNotifier != null)
                    SelectionNotifier.KeyPress -= value;
            }
        }

        /// <summary>
        /// Raises the <see cref="KeyPress" /> event.
        /// </summary>
        /// <param name="e">An <see cref="KeyPressEventArgs"/> that contains the event data.</param>
        protected virtual void OnKeyPress(KeyPressEventArgs e)
        {
            KeyPressEventHandler eh = SelectionNotifier.GetKeyPressHandler();
            if (eh != null)
                eh(this, e);
        }
        internal void RaiseKeyPress(KeyPressEventArgs e)
        {
            if (!IsDisposed)
            {
                OnKeyPress(e);
            }
        }

        /// <summary>
        /// Occurs when a key is released.
        /// </summary>
        [C1Description("RibbonComboBox.KeyUp", "Occurs when a key is released.")]
        [C1Category("Key")]
        public event KeyEventHandler KeyUp
        {
            add
            {
                SelectionNotifier.KeyUp += value;
            }
            remove
            {
                if (SelectionNotifier != null)
                    SelectionNotifier.KeyUp -= value;
            }
        }

        /// <summary>
        /// Raises the <see cref="KeyUp" /> event.
        /// </summary>
        /// <param name="e">An <see cref="KeyEventArgs"/> that contains the event data.</param>
        protected virtual void OnKeyUp(KeyEventArgs e)
        {
            KeyEventHandler eh = SelectionNotifier.GetKeyUpHandler();
            if (eh != null)
                eh(this, e);
        }
        internal void RaiseKeyUp(KeyEventArgs e)
        {
            if (!IsDisposed)
            {
                OnKeyUp(e);
            }
        }

        /// <summary>
        /// Occurs when the <see cref="Text"/> property is changed.
        /// </summary>
        [C1Description("RibbonComboBox.TextChanged", "Event raised when the text is changed.")]
        [C1Category("PropertyChanged", "Property Changed")]
        public event EventHandler TextChanged
        {
            add
            {
                SelectionNotifier.TextChanged += value;
            }
            remove
            {
                if (SelectionNotifier != null)
                    SelectionNotifier.TextChanged -= value;
            }
        }

        /// <summary>
        /// Raises the <see cref="TextChanged" /> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnTextChanged(EventArgs e)
        {
            EventHandler eh = SelectionNotifier.GetTextChangedHandler();
            if (eh != null)
                eh(this, e);
        }
        /// <summary>
        /// Called both by the Text setter and by element-side edits. It syncs the text, then
        /// notifies handlers and the ribbon, in that order.
        /// </summary>
        internal void RaiseTextChanged()
        {
            if (!IsDisposed)
            {
                // The shared item's copy of the text is refreshed from the element before handlers
                // run, so handlers reading Text see the new value.
                SelectionNotifier.Text = ComboElement.Text;

                OnTextChanged(EventArgs.Empty);
                NotifyRibbonEvent(RibbonEventType.TextChanged);
            }
        }

        /// <summary>
        /// Occurs when the user commits changes to the combo box.
        /// </summary>
        [C1Description("RibbonComboBox.ChangeCommitted", "Occurs when the user commits changes to the combo box.")]
        [C1Category("Behavior")]
        public event EventHandler ChangeCommitted
        {
            add
            {
                SelectionNotifier.ChangeCommitted += value;
            }
            remove
            {
                if (SelectionNotifier != null)
                    SelectionNotifier.ChangeCommitted -= value;
            }
        }

        /// <summary>
        /// Raises the <see cref="ChangeCommitted" /> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnChangeCommitted(EventArgs e)
        {
            EventHandler eh = SelectionNotifier.GetChangeCommittedHandler();
            if (eh != null)
                eh(this, e);
        }
        /// <summary>
        /// Notifies subscribers first, then raises the ribbon-wide event.
        /// </summary>
        internal void RaiseChangeCommitted()
        {
            if (!IsDisposed)
            {
                OnChangeCommitted(EventArgs.Empty);
                NotifyRibbonEvent(RibbonEventType.ChangeCommitted);
            }
        }

        /// <summary>
        /// Occurs when the user cancels changes to the combo box.
        /// </summary>
        [C1Description("RibbonComboBox.ChangeCanceled", "Occurs when the user cancels changes to the combo box.")]
        [C1Category("Behavior")]
        public event EventHandler ChangeCanceled
        {
            add
            {
                SelectionNotifier.ChangeCanceled += value;
            }
            remove
            {
                if (SelectionNotifier != null)
                    SelectionNotifier.ChangeCanceled -= value;
            }
        }

        /// <summary>
        /// Raises the <see cref="ChangeCanceled" /> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnChangeCanceled(EventArgs e)
        {
            EventHandler eh = SelectionNotifier.GetChangeCanceledHandler();
            if (eh != null)
                eh(this, e);
        }
        internal void RaiseTextRestored()
        {
            if (!IsDisposed)
            {
                OnChangeCanceled(EventArgs.Empty);
                NotifyRibbonEvent(RibbonEventType.ChangeCanceled);
            }
        }

        #endregion

        #region Internals

        internal RibbonComboBoxItem ComboElement
        {
            // The cast assumes the element was created by InitializeItem as a RibbonComboBoxItem.
            get { return (RibbonComboBoxItem)XRibbonElement; }
        }

        /// <summary>
        /// The settings shared by every copy of the box; the copies pass selection changes on through it.
        /// </summary>
        internal RibbonComboBox2 SelectionNotifier
        {
            get
            {
                // The cast assumes InitializeEvents supplied a RibbonComboBox2.
                return (RibbonComboBox2)SharedItem;
            }
        }

        #endregion

        #region Uia support

        IEnumerable<UiaItem> ISupportUiaContainer.InnerItems
        {
            get
            {
                List<UiaItem> ret = new List<UiaItem>();
                // The only inner element exposed to UI Automation is the drop-down button. List
                // items are not reported through this property.
                UiaButton button = new UiaButton((C1.Win.Accessibility.UiaItemContainer)AccessibilityItem, ComboElement.CheckButton,
                    ComboElement.CheckButton, null, null);
                ret.Add(button);

                return ret;
            }
        }

        System.Windows.Automation.ExpandCollapseState System.Windows.Automation.Provider.IExpandCollapseProvider.ExpandCollapseState
        {
            get
            {
                // A closed drop-down always reports Collapsed, whatever the item count.
                if (!DroppedDown) return System.Windows.Automation.ExpandCollapseState.Collapsed;
                // The drop-down counts as partly expanded when the number of items in the exposed
                // list differs from MaxDropDownItems. It counts as fully expanded only when the
                // two are equal. For example, 5 items with MaxDropDownItems at 8 reports
                // PartiallyExpanded.
                if (ComboElement.DropDownPane.GetItems(ItemListType.Items).Count != MaxDropDownItems) 
                    return System.Windows.Automation.ExpandCollapseState.PartiallyExpanded;
                return System.Windows.Automation.ExpandCollapseState.Expanded;
            }
        }

        string System.Windows.Automation.Provider.IValueProvider.Value
        {
            get
            {
                // Reports the same value as Text, which is never null.
                return Text;
            }
        }

        bool System.Windows.Automation.Provider.IValueProvider.IsReadOnly
        {
            get
            {
                // Mirrors ReadOnly, so automation clients see the same edit restriction as the
                // user.
                return ReadOnly;
            }
        }

        /// <summary>
        /// Goes through the Text setter, so null becomes empty and TextChanged is raised only on a
        /// real change.
        /// </summary>
        void System.Windows.Automation.Provider.IValueProvider.SetValue(string value)
        {
            Text = value;
        }

        void System.Windows.Automation.Provider.IExpandCollapseProvider.Expand()
        {
            // Expand and Collapse both toggle the drop-down, so each one changes the current
            // state.
            DropDownElement.ToggleDropDown();
        }

        void System.Windows.Automation.Provider.IExpandCollapseProvider.Collapse()
        {
            DropDownElement.ToggleDropDown();
        }

        bool System.Windows.Automation.Provider.ISelectionProvider.CanSelectMultiple
        {
            get
            {
                // Only one item can be selected at a time.
                return false;
            }
        }

        bool System.Windows.Automation.Provider.ISelectionProvider.IsSelectionRequired
        {
            get
            {
                // The selection can be empty; SelectedIndex -1 clears it.
                return false;
            }
        }

        System.Windows.Automation.Provider.IRawElementProviderSimple[] System.Windows.Automation.Provider.ISelectionProvider.GetSelection()
        {
            System.Windows.Automation.Provider.IRawElementProviderSimple[] ret = 
                new UiaItem[] { ((RibbonItem2)SelectedItem)?.AccessibilityItem };
            return ret;
        }
        #endregion
    }
