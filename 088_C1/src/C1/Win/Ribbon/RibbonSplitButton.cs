using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using C1.Win.Accessibility;
using C1.Win.Accessibility.Items;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Represents a <see cref="RibbonSplitButton"/> component of the Ribbon control.
    /// </summary>
    [DefaultEvent("Click")]
    internal class RibbonSplitButton : RibbonDropDownBase, dc, ISupportUiaContainer, IUiaSplitButton, IInvokeProvider, IExpandCollapseProvider
    {
        #region Initialization
		/// <summary>
		/// Initializes a new instance of the RibbonSplitButton class.
		/// </summary>
		/// <remarks>
		///KeyTip, Symbol and Smart Tag are not supported by RibbonSplitButton.
		/// </remarks>
		public RibbonSplitButton()
		{
		}
		/// <summary>
		/// Initializes a new instance of the RibbonSplitButton class defined by the specified text.
		/// </summary>
		/// <param name="text">The text to associate with this RibbonSplitButton.</param>
		/// <remarks>
		/// KeyTip, Symbol and Smart Tag are not supported by RibbonSplitButton.
		/// </remarks>
		public RibbonSplitButton(string text) :
			this(text, null, null)
		{
		}
		/// <summary>
		/// Initializes a new instance of the RibbonSplitButton class defined by the specified text and image to display.
		/// </summary>
		/// <param name="text">The text to associate with this RibbonSplitButton.</param>
		/// <param name="smallImage">An Image to associate with this RibbonSplitButton.</param>
		/// <remarks>
		/// KeyTip, Symbol and Smart Tag are not supported by RibbonSplitButton.
		/// </remarks>
		public RibbonSplitButton(string text, System.Drawing.Image smallImage) :
			this(text, smallImage, null)
		{
		}
        /// <summary>
        /// Initializes a new instance of the RibbonSplitButton class defined by the specified text, small and large images to display.
        /// </summary>
        /// <param name="text">The text to associate with this Ribbon button.</param>
        /// <param name="smallImage">An Image to associate with this RibbonSplitButton.</param>
		/// <param name="largeImage">An Image to associate with the large (32 &times; 32 pixel) state of this RibbonSplitButton.</param>
        /// <remarks>
		/// KeyTip, Symbol and Smart Tag are not supported by RibbonSplitButton.
		/// </remarks>
		public RibbonSplitButton(string text, System.Drawing.Image smallImage, System.Drawing.Image largeImage) :
			base(smallImage, largeImage)
		{
			// Text is stored on the shared item, which ak must already have created before the
			// base constructor returns.
			this.Text = text;
		}
		// Creates a XRibbonSplitButton instance.
		internal override void ah()
		{
			this.XRibbonElement = new C1.Win.Ribbon.XRibbonSplitButton(this);
		}
		// Creates a shared RibbonSplitButton instance.
		internal override void ak()
		{
			this.SharedItem = new ej(
				this.XRibbonSplitButton);
		}
        #endregion

        #region Overrides
        /// <summary>
        /// Sets default Text for the new instance when it is added to the collection. 
        /// This method is not intended to be used directly from your code.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void InitializeNew(RibbonItemCollection collection)
        {
            // Base initialization runs first, then the localized default text replaces any text it
            // set.
            this.e(collection);

            this.Text = Strings.MiscStrings.SplitButton;
        }
        /// <summary>
        /// Releases the unmanaged resources used by the component and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources. </param>
        protected override void Dispose(bool disposing)
        {
            // Skipping already disposed items keeps the shortcut from being removed twice.
            if (!IsDisposed)
            {
                // The shortcut is removed only when this is the last synchronized element, so
                // copies such as a QAT entry keep the key working.
                if (SharedItem.SyncElements.Count == 1 &&
                    ShortcutKeys != System.Windows.Forms.Keys.None && RibbonControl != null)
                    RibbonControl.RemoveShortcut(SharedItem);
            }
            base.Dispose(disposing);
        }
        internal override RibbonItemTypeCode ai()
		{
			return RibbonItemTypeCode.SplitButton;
		}
        internal override bool x(IRibbonControl ribbonControl)
        {
            // The shortcut is registered only after the base attach succeeds, so a rejected
            // control never receives it.
            if (!base.x(ribbonControl)) return false;
            if (ShortcutKeys != System.Windows.Forms.Keys.None)
                ribbonControl.AddShortcut(SharedItem, ShortcutKeys);
            return true;
        }
        internal override string GetEditorCaption(ItemListType listType)
        {
            if (listType == ItemListType.Items)
                return Strings.MiscStrings.SplitButtonItemsCE;
            // Only the Items list has a caption; null tells the editor there is no other list.
            return null;
        }
        internal override string aj()
        {
            return this.Text;
        }
        /// <summary>
        /// Loads the RibbonSplitButton from the deserialized node.
        /// This method is not intended to be used directly from your code.
        /// </summary>
        /// <param name="node">The node of the serialized data.</param>
        /// <param name="rc">RibbonConfigurator object.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Load(System.Xml.XmlNode node, ISupportDeserialization rc)
        {
            base.Load(node, rc);
            LoadPressedIconSet(node);
        }
        internal override void i(System.Xml.XmlNode node)
        {
            // Every property is reset, even when its attribute is missing, so loading over an
            // existing button leaves no stale values.
            this.Text = C1.Framework.XmlUtil.Read(node, "text", string.Empty);
            this.KeyTip = C1.Framework.XmlUtil.Read(node, "keyTip", string.Empty);
            string text = C1.Framework.XmlUtil.Read(node, "shortcutKey", string.Empty);
            // An empty or missing shortcutKey means no shortcut; otherwise the string is parsed
            // back from the form written by k.
            if (text.Length == 0)
            {
                this.ShortcutKeys = System.Windows.Forms.Keys.None;
            }
            else
            {
                // This goes through the ShortcutKeys setter, which throws
                // InvalidEnumArgumentException for an invalid shortcut and registers it with an
                // attached control.
                this.ShortcutKeys = dr.g(text);
            }

            text = C1.Framework.XmlUtil.Read(node, "dropDownAlign",
                string.Empty);
            // Enum.Parse throws on an unknown name, so a misspelled dropDownAlign value makes the
            // load fail.
            if (text.Length > 0)
                this.DropDownAlign = (DropDownAlignment)Enum.Parse(typeof(DropDownAlignment), text);
            else
                this.DropDownAlign = DropDownAlignment.Default;
            this.LargeItemDropDownWidth = C1.Framework.XmlUtil.Read(node, "largeItemDropDownWidth",
                0);
            this.MaxDropDownItems = C1.Framework.XmlUtil.Read(node, "maxDropDownItems",
                0);
            this.GripHandleVisible = C1.Framework.XmlUtil.Read(node, "gripHandleVisible",
                false);

            this.ButtonEnabled = C1.Framework.XmlUtil.Read(node, "buttonEnabled",
                true);
            this.ToggleOnClick = C1.Framework.XmlUtil.Read(node, "toggleOnClick", false);
            // Pressed is set last through its setter, so PressedChanged fires when the loaded
            // value differs from the current one.
            this.Pressed = C1.Framework.XmlUtil.Read(node, "pressed", false);
        }
        /// <summary>
        /// Serializes the RibbonSplitButton to the specified Writer.
        /// This method is not intended to be used directly from your code.
        /// </summary>
        /// <param name="writer">The XmlWriter where RibbonSplitButton is serialized</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Save(System.Xml.XmlWriter writer)
        {
            // Base.Save writes the attributes through k, and the pressed icons follow as child
            // content before the element closes.
            writer.WriteStartElement("splitButton");
            base.Save(writer);

            this.PressedIconSet.WriteXml(writer, "Pressed");

            writer.WriteEndElement();
        }
        internal override void k(System.Xml.XmlWriter writer)
        {
            C1.Framework.XmlUtil.Write(writer, "text", this.Text, string.Empty);
            C1.Framework.XmlUtil.Write(writer, "keyTip", this.KeyTip, string.Empty);
            // None is saved as the empty string, which matches the empty-means-None rule in i.
            string text = string.Empty;
            if (this.ShortcutKeys != System.Windows.Forms.Keys.None)
            {
                text = dr.f(this.ShortcutKeys);
            }
            C1.Framework.XmlUtil.Write(writer, "shortcutKey", text, string.Empty);
            // Only a non-default alignment is written; a missing attribute reads back as Default.
            if (this.DropDownAlign != DropDownAlignment.Default)
                writer.WriteAttributeString("dropDownAlign", this.DropDownAlign.ToString());
            C1.Framework.XmlUtil.Write(writer, "largeItemDropDownWidth",
                this.LargeItemDropDownWidth, 0);
            C1.Framework.XmlUtil.Write(writer, "maxDropDownItems",
                this.MaxDropDownItems, 0);
            C1.Framework.XmlUtil.Write(writer, "gripHandleVisible",
                this.GripHandleVisible, false);
            C1.Framework.XmlUtil.Write(writer, "buttonEnabled",
                this.ButtonEnabled, true);
            C1.Framework.XmlUtil.Write(writer, "toggleOnClick",
                this.ToggleOnClick, false);
            C1.Framework.XmlUtil.Write(writer, "pressed",
                this.Pressed, false);
        }
        /// <summary>
        /// Old attributes are read first, and iconSetPressed, when present, then replaces or
        /// extends the result, so data in both the old and new form loads.
        /// </summary>
        internal void LoadPressedIconSet(System.Xml.XmlNode node)
        {
            // 对于 RibbonSplitBtutton 的 Pressed 状态下的图片设置，先用老的属性读取
            // 再尝试用新的属性覆盖，这样可以兼容上个版本的序列化数据

            // try to read from old avaliable attributes: smallPressedImage*, largePressedImage*
            this.PressedIconSet.Clear();
            var smallIcon = new C1.Framework.C1BitmapIcon
            {
                ImageIndex = C1.Framework.XmlUtil.Read(node, "smallPressedImageIndex", -1),
                ImageKey = C1.Framework.XmlUtil.Read(node, "smallPressedImageKey", string.Empty),
                Source = C1.Framework.XmlUtil.ReadImage(node, "pressedImage"),
                Size = new System.Drawing.Size(16, 16)
            };
            // An index other than -1 or a non-empty key means the icon refers to the small image
            // list; an icon with no reference and no Source is not added.
            var save = (smallIcon.ImageIndex != -1 || !string.IsNullOrEmpty(smallIcon.ImageKey));
            if (save)
                smallIcon.ImageList = Ribbon.SmallImageList;
            if (save || smallIcon.Source != null)
                PressedIconSet.Add(smallIcon);
            // large
            var largeIcon = new C1.Framework.C1BitmapIcon
            {
                ImageIndex = C1.Framework.XmlUtil.Read(node, "largePressedImageIndex", -1),
                ImageKey = C1.Framework.XmlUtil.Read(node, "largePressedImageKey", string.Empty),
                Source = C1.Framework.XmlUtil.ReadImage(node, "largePressedImage"),
                Size = new System.Drawing.Size(32, 32)
            };
            // Same rule as the small icon, but matched against the large image list at 32 by 32.
            save = (largeIcon.ImageIndex != -1 || !string.IsNullOrEmpty(largeIcon.ImageKey));
            if (save)
                largeIcon.ImageList = Ribbon.LargeImageList;
            if (save || largeIcon.Source != null)
                PressedIconSet.Add(largeIcon);

            // read from new attributes: pressedIconSet
            var iconSetNode = node.SelectSingleNode("iconSetPressed");
            // Without this node only the icons from the old attributes remain.
            if (iconSetNode != null)
                PressedIconSet.ReadXml(iconSetNode);
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets a value indicating if the item is shown in the drop down menu of the ribbon More Button when it is simplified (default value is <c>true</c>).
        /// </summary>
        [C1.Win.Ribbon.Localization.C1Description("RibbonItem.ShowInMore", "Gets or sets a value indicating if this RibbonItem can be shown in drop down part of the More button when ribbon is simplified.")]
        [DefaultValue(true)]
        [C1Category("Behavior")]
        public bool ShowInMore
        {
            get { return this.fc_.d; }
            set { this.fc_.d = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating if the item can be added to QAT by user regardless of the <see cref="RibbonQat.UserItemInterface"/> value.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public override bool CanBeAddedToQat
        {
            get { return base.CanBeAddedToQat; }
            set { base.CanBeAddedToQat = value; }
        }
        /// <summary>
        /// Gets or sets the text associated with the split button.
        /// </summary>
        [C1.Win.Ribbon.Localization.C1Description("RibbonSplitButton.Text", "Gets or sets the text associated with the split button.")]
        [C1Category("Appearance")]
        [Localizable(true)]
        public string Text
        {
            get { return this.fc_.Text; }
            set { this.fc_.Text = value; }
        }

        /// <summary>
        /// Returns a value indicating if the Text property should be serialized.
        /// This method is not intended to be used directly from your code.
        /// </summary>
        /// <returns>Value indicating if the Text property should be serialized.</returns>
        protected virtual bool ShouldSerializeText()
        {
            return !string.IsNullOrEmpty(this.Text);
        }

        /// <summary>
        /// Resets Text to its default value.
        /// This method is not intended to be used directly from your code.
        /// </summary>
        protected virtual void ResetText()
        {
            this.Text = string.Empty;
        }
        /// <summary>
        /// Gets or sets the KeyTip providing keyboard access to a RibbonSplitButton.
        /// </summary>
        [C1.Win.Ribbon.Localization.C1Description("RibbonSplitButton.KeyTip", "Gets or sets the KeyTip providing keyboard access to a RibbonSplitButton.")]
        [C1Category("Behavior")]
        [DefaultValue("")]
        [Localizable(true)]
        public string KeyTip
        {
            get { return ((dz)this.fc_).e; }
            set { ((dz)this.fc_).e = value; }
        }
        /// <summary>
        /// Gets or sets shortcut keys associated with the split button.
        /// </summary>
        [C1.Win.Ribbon.Localization.C1Description("RibbonSplitButton.ShortcutKeys", "The shortcut keys associated with the split button.")]
        [C1Category("Behavior")]
        [DefaultValue(System.Windows.Forms.Keys.None)]
        [Localizable(true)]
        public System.Windows.Forms.Keys ShortcutKeys
        {
            get { return this.fc_.e; }
            set
            {
                // Equal values return early, so the same shortcut is never registered twice.
                if (ShortcutKeys != value)
                {
                    string keys = dr.f(value);
                    if (value != System.Windows.Forms.Keys.None)
                    {
                        // Keys that are not a valid menu shortcut, such as a plain letter with no
                        // modifier, are rejected with the formatted key text.
                        if (!System.Windows.Forms.ToolStripManager.IsValidShortcut(value))
                        {
                            throw new InvalidEnumArgumentException(
                                string.Format(Strings.MiscStrings.KeysNotShortcut,
                                keys));
                        }
                    }
                    this.fc_.e = value;
                    // The shortcut is registered only once the button is attached; before that, x
                    // registers it when the button is added.
                    if (ItemOwner != null && ItemOwner.RibbonControl != null)
                        ItemOwner.RibbonControl.AddShortcut(SharedItem, value);
                }
            }
        }
        /// <summary>
        /// Gets or sets the Alignment of the drop-down portion relative to 
        /// this RibbonDropDownItem component.
        /// </summary>
        [C1.Win.Ribbon.Localization.C1Description("RibbonDropDownBase.DropDownAlign", "Alignment of the drop-down portion relative to this component.")]
        [C1Category("Appearance")]
        [DefaultValue(DropDownAlignment.Default)]
        [Localizable(true)]
        public DropDownAlignment DropDownAlign
        {
            get { return ((dz)this.fc_).c; }
            set { ((dz)this.fc_).c = value; }
        }
        /// <summary>
        /// Gets or sets the width of a drop-down menu with large items.
        /// </summary>
        /// <remarks>
        /// The <see cref="LargeItemDropDownWidth"/> value specifies the width of a drop-down menu with large items if the value is greater than 100. 
        /// Large items (buttons and menus) show the <see cref="RibbonButton.Description"/> text. 
        /// </remarks>
        [C1.Win.Ribbon.Localization.C1Description("RibbonSplitButton.LargeItemDropDownWidth", "Specifies the width of a drop-down menu with large items if the value is greater than 100. Large items (buttons and menus) show the Description text.")]
        [C1Category("Behavior")]
        [DefaultValue(0)]
        public int LargeItemDropDownWidth
        {
            get { return this.fc_.g; }
            set { this.fc_.g = value; }
        }
        /// <summary>
        /// Gets or sets the size of the drop down items.
        /// </summary>
        [C1.Win.Ribbon.Localization.C1Description("RibbonSplitButton.PreferredItemSize", "Specifies the size of the drop down items.")]
        [C1Category("Behavior")]
        [DefaultValue(ItemSize.Auto)]
        public ItemSize PreferredItemSize
        {
            get { return this.fc_.f; }
            set { this.fc_.f = value; }
        }
        /// <summary>
        /// Gets or sets the maximum number of items to display in the drop-down list.
        /// </summary>
        [C1.Win.Ribbon.Localization.C1Description("RibbonSplitButton.MaxDropDownItems", "Gets or sets the maximum number of items to display in the drop-down list.")]
        [C1Category("Behavior")]
        [DefaultValue(0)]
        public virtual int MaxDropDownItems
        {
            get { return this.fc_.h; }
            set { this.fc_.h = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether the drop-down can be resized. 
        /// </summary>
        [C1.Win.Ribbon.Localization.C1Description("RibbonSplitButton.GripHandleVisible", "Gets or sets a value indicating whether the drop-down can be resized.")]
        [C1Category("Appearance")]
        [DefaultValue(false)]
        public virtual bool GripHandleVisible
        {
            get { return this.fc_.i; }
            set { this.fc_.i = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether the button portion of the split button is enabled. 
        /// </summary>
        /// <remarks>
        /// It doesn't affect the state of the drop-down.
        /// </remarks>
        [C1.Win.Ribbon.Localization.C1Description("RibbonSplitButton.ButtonEnabled", "Indicates whether the button portion of the split button is enabled or disabled. It doesn't affect the state of the drop-down.")]
        [C1Category("Behavior")]
        [DefaultValue(true)]
        public bool ButtonEnabled
        {
            get { return this.fc_.l; }
            set { this.fc_.l = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether this button toggles its pressed state and stays pressed all the time.
        /// </summary>
        [C1.Win.Ribbon.Localization.C1Description("RibbonSplitButton.ToggleOnClick", "Indicates whether the split button should remain in pressed state after clicking on it.")]
        [C1Category("Behavior")]
        [DefaultValue(false)]
        public bool ToggleOnClick
        {
            get { return this.fc_.m; }
            set { this.fc_.m = value; }
        }
        /// <summary>
        /// Gets the images for different states(<b>Pressed</b>, <b>Disabled</b>) to display on the button.
        /// </summary>
        [C1.Win.Ribbon.Localization.C1Description("RibbonSplitButton.PressedIconSet", "Gets the icon set for the Pressed state.")]
        [C1Category("Appearance")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Editor("C1.Win.Ribbon.Design.IconSetEditor", typeof(System.Drawing.Design.UITypeEditor))]
        public C1.Framework.IconSet PressedIconSet
        {
            get { return this.fc_.o; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the split button is pressed (toggled). 
        /// </summary>
        [C1.Win.Ribbon.Localization.C1Description("RibbonSplitButton.Pressed", "Indicates whether the split button is pressed (toggled).")]
        [C1Category("Appearance")]
        [DefaultValue(false)]
        public bool Pressed
        {
            get { return this.fc_.n; }
            set 
            {
                // PressedChanged fires only on a real change, so setting the same value raises
                // nothing.
                if (this.fc_.n != value)
                {
                    this.fc_.n = value;
                    c();
                }
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Occurs when the button is clicked.
        /// </summary>
        [C1.Win.Ribbon.Localization.C1Description("RibbonSplitButton.Click", "Occurs when the button is clicked.")]
        [C1Category("Action")]
        public event EventHandler Click
        {
            add { this.fc_.a += value; }
            remove
            {
                // A null check guards removal during teardown; add has no such check.
                if (this.fc_ != null)
                    this.fc_.a -= value;
            }
        }
        /// <summary>
        /// Raises the Click event.
        /// </summary>
        /// <param name="e">A EventArgs that contains the event data.</param>
        protected virtual void OnClick(EventArgs e)
        {
            EventHandler eh = this.fc_.b();
            if (eh != null)
            {
                eh.Invoke(this, e);
            }
        }
        internal void b()
        {
            if (!IsDisposed)
            {
                // Mouse capture is released before handlers run, so a dialog opened in Click
                // receives input.
                C1.Util.Win.Win32.ReleaseCapture();
                // Nothing is raised after dispose; subscribers run before the ribbon-level Click
                // notification.
                OnClick(EventArgs.Empty);
                g(RibbonEventType.Click);
            }
        }
        /// <summary>
        /// Occurs whenever the Pressed property is changed.
        /// </summary>
        [C1.Win.Ribbon.Localization.C1Description("RibbonToggleButton.PressedChanged", "Occurs whenever the Pressed property is changed.")]
        [C1Category("Behavior")]
        public event EventHandler PressedChanged
        {
            add { this.fc_.b += value; }
            remove
            {
                if (this.fc_ != null)
                    this.fc_.b -= value;
            }
        }
        /// <summary>
        /// Raises the PressedChanged event.
        /// </summary>
        /// <param name="e">A EventArgs that contains the event data.</param>
        protected virtual void OnPressedChanged(EventArgs e)
        {
            EventHandler eh = this.fc_.c();
            if (eh != null)
            {
                eh.Invoke(this, e);
            }
        }
        internal void c()
        {
            if (!IsDisposed)
            {
                // Subscribers run before the ribbon-level PressedChanged notification, which is
                // skipped after dispose.
                OnPressedChanged(EventArgs.Empty);
                g(RibbonEventType.PressedChanged);
            }
        }
        #endregion

        #region Internal Helpers

        /// <summary>
        /// Gets an underlying XRibbonSplitButton object.
        /// </summary>
        /// <remarks>
        /// Used by the Ribbon framework to create rectangular regions for each of the Ribbon elements.
        /// </remarks>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public XRibbonSplitButton XRibbonSplitButton
        {
            get { return (XRibbonSplitButton)XRibbonElement; }
        }
        internal ej fc_
        {
            get { return (ej)SharedItem; }
        }
        #endregion

        #region IUiaContainer interface
        IEnumerable<UiaItem> ISupportUiaContainer.InnerItems
        {
            get
            {
                // UI Automation sees two children: the main button first, then the drop-down
                // arrow.
                var innerItems = new List<UiaItem>();
                var container = (UiaItemContainer)(object)((RibbonItem)this).ev_;
                var mainButton = XRibbonSplitButton.ja_;
                innerItems.Add(new UiaButton(container, mainButton, mainButton, null, null));
                var arrowButton = ((XRibbonDropDownBase)XRibbonSplitButton).fy_;
                innerItems.Add(new UiaButton(container, arrowButton, arrowButton, null, null));
                return innerItems;
            }
        }
        #endregion

        #region IUiaItem interface
        ExpandCollapseState IExpandCollapseProvider.ExpandCollapseState
        {
            get
            {
                // A closed drop-down reports Collapsed; an open one whose item count is not
                // MaxDropDownItems reports PartiallyExpanded. For example, 5 items with
                // MaxDropDownItems 0 gives PartiallyExpanded.
                return !DroppedDown ? ExpandCollapseState.Collapsed :
                    em_.fz_.l(ItemListType.Items).Count != MaxDropDownItems ? ExpandCollapseState.PartiallyExpanded :
                    ExpandCollapseState.Expanded;
            }
        }
        void IInvokeProvider.Invoke() { b(); }
        /// <summary>
        /// Expand and Collapse both call the same member on em_.
        /// </summary>
        void IExpandCollapseProvider.Expand() { em_.cp(); }
        void IExpandCollapseProvider.Collapse() { em_.cp(); }
        #endregion
    }
}
