/*
 * A ribbon toggle button keeps its Pressed, CanDepress and ToggleGroupName values in a
 * ToggleButtonSharedItem, so every element synced to that shared item reports the same state.
 * Setting Pressed to true asks getSharedButtons for the button's peers and clears any other
 * pressed peer. Peers are the toggle buttons of the enclosing RibbonToggleGroup, or the same-named
 * buttons in the owner's item list. When a client designer is present, each cleared peer goes
 * through its change service. Once the state is settled, PressedChanged fires on each changed
 * button, then the group's PressedButtonChanged, then PressedButtonChanged on every peer. Load and
 * Save carry this state through XML, and IToggleProvider maps UI Automation toggling onto Pressed.
 */
namespace C1.Win.Ribbon
{
    using C1.Framework;
    using C1.Win.Accessibility.Items;
    using C1.Win.Ribbon.Localization;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Windows.Automation;
    using System.Windows.Automation.Provider;
    using System.Xml;

    internal class RibbonToggleButton : RibbonButton, IUiaToggleButton, IToggleProvider
    {
        public RibbonToggleButton()
        {
        }

        /// <summary>
        /// Creates the button with empty text and the given small image.
        /// </summary>
        public RibbonToggleButton(Image smallImage) : base(string.Empty, smallImage, null)
        {
        }

        internal override void Create()
        {
            this.XRibbonElement = new XRibbonToggleButton(this);
        }

        internal override void CreateSharedItem()
        {
            // XToggleButton casts XRibbonElement, so Create must already have set the element
            // before the shared item is built around it.
            this.SharedItem = new ToggleButtonSharedItem(XToggleButton);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void InitializeNew(RibbonItemCollection collection)
        {
            // Gives a newly added button the localized default caption.
            this.Text = C1.Win.Ribbon.Localization.Strings.MiscStrings.ToggleButton;
        }

        internal override RibbonItemTypeCode iCodeType()
        {
            return RibbonItemTypeCode.ToggleButton;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Load(XmlNode node, ISupportDeserialization rc)
        {
            // Common properties load first, then toggle state, then button properties and icon
            // sets.
            base.Load_CommonProperties(node);
            this.Pressed = XmlUtil.Read(node, "pressed", false);
            // A missing or empty canDepress attribute means the default; any other text goes to
            // bool.Parse, which accepts only "True" or "False" ignoring case and throws
            // FormatException otherwise.
            string attribute = XmlUtil.Read(node, "canDepress", string.Empty);
            if (attribute.Length > 0)
            {
                this.CanDepress = bool.Parse(attribute);
            }
            else
            {
                // ResetCanDepress sets true through the CanDepress setter, which does nothing
                // while the button is hosted in a toggle group.
                this.ResetCanDepress();
            }
            // ToggleGroupName is read after CanDepress because its setter may overwrite CanDepress
            // to match the peers of the new group.
            this.ToggleGroupName = XmlUtil.Read(node, "toggleGroupName", string.Empty);
            base.LoadButtonProperties(node);
            base.LoadIconSet_InternalHook(node);
            this.LoadPressedIconSet(node);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Save(XmlWriter writer)
        {
            writer.WriteStartElement("toggleButton");
            base.Save_CommonProperties(writer);
            XmlUtil.Write(writer, "pressed", this.Pressed, false);
            // CanDepress is written only when it is false outside a toggle group, so an absent
            // attribute on Load maps back to the default true.
            if (this.ShouldSerializeCanDepress())
            {
                writer.WriteAttributeString("canDepress", this.CanDepress.ToString());
            }
            if (this.ShouldSerializeToggleGroupName())
            {
                writer.WriteAttributeString("toggleGroupName", this.ToggleGroupName);
            }
            base.SaveButtonProperties(writer);
            base.SaveIconSet_InternalHook(writer);
            // Pressed-state icons are written after the normal icon set, matching the order
            // LoadPressedIconSet runs in Load.
            this.PressedIconSet.WriteXml(writer, "Pressed");
            writer.WriteEndElement();
        }

        internal void LoadPressedIconSet(XmlNode node)
        {
            // Rebuilds the pressed icons from scratch, from flat attributes first and then the
            // iconSetPressed child node.
            this.PressedIconSet.Clear();
            C1BitmapIcon item = new C1BitmapIcon {
                ImageIndex = XmlUtil.Read(node, "smallPressedImageIndex", -1),
                ImageKey = XmlUtil.Read(node, "smallPressedImageKey", string.Empty),
                Source = XmlUtil.ReadImage(node, "pressedImage"),
                Size = new Size(0x10, 0x10)
            };
            // An index or key means the icon comes from an image list. Example: only
            // smallPressedImageKey present gives a 16x16 icon bound to Ribbon.SmallImageList, so
            // Ribbon must be set here.
            bool flag = (item.ImageIndex != -1) || !string.IsNullOrEmpty(item.ImageKey);
            if (flag)
            {
                item.ImageList = this.Ribbon.SmallImageList;
            }
            // An icon is added only if it has an image-list reference or an inline image; with
            // neither, nothing is added for that size.
            if (flag || (item.Source != null))
            {
                this.PressedIconSet.Add(item);
            }
            // Same rule for the 32x32 pressed icon, which binds to Ribbon.LargeImageList.
            C1BitmapIcon icon2 = new C1BitmapIcon {
                ImageIndex = XmlUtil.Read(node, "largePressedImageIndex", -1),
                ImageKey = XmlUtil.Read(node, "largePressedImageKey", string.Empty),
                Source = XmlUtil.ReadImage(node, "largePressedImage"),
                Size = new Size(0x20, 0x20)
            };
            bool flag2 = (icon2.ImageIndex != -1) || !string.IsNullOrEmpty(icon2.ImageKey);
            if (flag2)
            {
                icon2.ImageList = this.Ribbon.LargeImageList;
            }
            if (flag2 || (icon2.Source != null))
            {
                this.PressedIconSet.Add(icon2);
            }
            XmlNode iconSetNode = node.SelectSingleNode("iconSetPressed");
            if (iconSetNode != null)
            {
                // An iconSetPressed child node is read last, on top of any icons added from
                // attributes.
                this.PressedIconSet.ReadXml(iconSetNode);
            }
        }

        [C1Description("RibbonToggleButton.PressedIconSet", "Gets the icon set for the Pressed state."), C1Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), RefreshProperties(RefreshProperties.Repaint), Editor("C1.Win.Ribbon.Design.IconSetEditor", typeof(UITypeEditor))]
        public IconSet PressedIconSet
        {
            get
            {
                // The icon set belongs to the shared item, so all synced elements draw the same
                // pressed icons.
                return ((ToggleButtonSharedItem)this.SharedItem).PressedIconSet;
            }
        }

        [C1Category("Appearance"), C1Description("RibbonToggleButton.Pressed", "Indicates whether the button is pressed."), DefaultValue(false)]
        public bool Pressed
        {
            get
            {
                return ((ToggleButtonSharedItem)this.SharedItem).Pressed;
            }
            set
            {
                // Assigning the current value does nothing, so no events fire.
                if (((ToggleButtonSharedItem)this.SharedItem).Pressed != value)
                {
                    ((ToggleButtonSharedItem)this.SharedItem).Pressed = value;
                    // Peers are collected after this button's new state is stored. list2 gathers
                    // every button whose state changed, starting with this one.
                    ArrayList sharedButtons = this.getSharedButtons();
                    ArrayList list2 = new ArrayList();
                    list2.Add(this);
                    // Only pressing clears others; releasing leaves peers alone. With one peer
                    // there is no one else to clear.
                    if (value && (sharedButtons.Count > 1))
                    {
                        IRibbonClientDesigner clientDesigner = null;
                        if (this.RibbonControl != null)
                        {
                            clientDesigner = this.RibbonControl.ClientDesigner;
                        }
                        if (clientDesigner == null)
                        {
                            // Peers are cleared by writing their shared item directly, not their
                            // Pressed setter, so the setter does not recurse. The shared-item
                            // check skips elements synced to this same button.
                            foreach (RibbonToggleButton button in sharedButtons)
                            {
                                if ((button.SharedItem != this.SharedItem) && button.Pressed)
                                {
                                    ((ToggleButtonSharedItem)button.SharedItem).Pressed = false;
                                    list2.Add(button);
                                }
                            }
                        }
                        else
                        {
                            foreach (RibbonToggleButton button2 in sharedButtons)
                            {
                                // In design mode a peer is cleared only if the designer allows the
                                // change, and the change service is told the value went from true
                                // to false.
                                if ((button2.SharedItem != this.SharedItem) && (button2.Pressed && clientDesigner.Changing(button2, Pressed_Descriptor)))
                                {
                                    ((ToggleButtonSharedItem)button2.SharedItem).Pressed = false;
                                    clientDesigner.ChangeService.OnComponentChanged(button2, Pressed_Descriptor, true, false);
                                    list2.Add(button2);
                                }
                            }
                        }
                    }
                    // Example: A, B and C share group name "g" and B is pressed. Setting A.Pressed
                    // true clears B, PressedChanged fires on A then B, and PressedButtonChanged
                    // fires on A, B and C.
                    foreach (RibbonToggleButton button3 in list2)
                    {
                        button3.OnPressedChanged();
                    }
                    // The enclosing toggle group is told before the individual peers.
                    RibbonToggleGroup currentToggleGroup = this.getCurrentToggleGroup();
                    if (currentToggleGroup != null)
                    {
                        currentToggleGroup.OnPressedButtonChanged();
                    }
                    foreach (RibbonToggleButton button4 in sharedButtons)
                    {
                        button4.OnPressedButtonChanged();
                    }
                }
            }
        }

        [C1Category("Behavior"), C1Description("RibbonToggleButton.CanDepress", "Indicates whether the second click depresses the button.")]
        public virtual bool CanDepress
        {
            get
            {
                // Inside a toggle group the group's AllowAllButtonsUp takes over from the button's
                // own value.
                RibbonToggleGroup currentToggleGroup = this.getCurrentToggleGroup();
                if (currentToggleGroup != null)
                {
                    return currentToggleGroup.AllowAllButtonsUp;
                }
                return ((ToggleButtonSharedItem)this.SharedItem).CanDepress;
            }
            set
            {
                // Assignments are ignored while hosted in a toggle group, and when the value is
                // unchanged.
                if (!this.HostedInToggleGroup && (((ToggleButtonSharedItem)this.SharedItem).CanDepress != value))
                {
                    ((ToggleButtonSharedItem)this.SharedItem).CanDepress = value;
                    // The new value is copied to every peer with a different shared item, so all
                    // buttons of a named group share one CanDepress.
                    ArrayList sharedButtons = this.getSharedButtons();
                    if (sharedButtons.Count > 1)
                    {
                        IRibbonClientDesigner clientDesigner = null;
                        if (this.RibbonControl != null)
                        {
                            clientDesigner = this.RibbonControl.ClientDesigner;
                        }
                        if (clientDesigner == null)
                        {
                            foreach (RibbonToggleButton button in sharedButtons)
                            {
                                if (button.SharedItem != this.SharedItem)
                                {
                                    ((ToggleButtonSharedItem)button.SharedItem).CanDepress = value;
                                }
                            }
                        }
                        else
                        {
                            foreach (RibbonToggleButton button2 in sharedButtons)
                            {
                                // In design mode only peers that actually differ and that the
                                // designer allows are changed, and each is reported as going from
                                // !value to value.
                                if ((((ToggleButtonSharedItem)button2.SharedItem).CanDepress != value) && clientDesigner.Changing(button2, CanDepress_Descriptor))
                                {
                                    ((ToggleButtonSharedItem)button2.SharedItem).CanDepress = value;
                                    clientDesigner.ChangeService.OnComponentChanged(button2, CanDepress_Descriptor, !value, value);
                                }
                            }
                        }
                    }
                }
            }
        }

        protected bool ShouldSerializeCanDepress()
        {
            // True only outside a toggle group and when CanDepress is false, because the reset
            // value is true.
            return (!this.HostedInToggleGroup && !((ToggleButtonSharedItem)this.SharedItem).CanDepress);
        }

        protected void ResetCanDepress()
        {
            this.CanDepress = true;
        }

        [RefreshProperties(RefreshProperties.Repaint), C1Category("Behavior"), C1Description("RibbonToggleButton.ToggleGroupName", "Allows to create a group of mutually exclusive toggle buttons.")]
        public string ToggleGroupName
        {
            get
            {
                // Inside a toggle group the group's Name is reported instead of the stored name.
                RibbonToggleGroup currentToggleGroup = this.getCurrentToggleGroup();
                if (currentToggleGroup != null)
                {
                    return currentToggleGroup.Name;
                }
                return ((ToggleButtonSharedItem)this.SharedItem).ToggleGroupName;
            }
            set
            {
                // Null is stored as empty, which means "no group".
                if (value == null)
                {
                    value = string.Empty;
                }
                if (!this.HostedInToggleGroup && (((ToggleButtonSharedItem)this.SharedItem).ToggleGroupName != value))
                {
                    ((ToggleButtonSharedItem)this.SharedItem).ToggleGroupName = value;
                    // Peers are looked up with the new name, so this is the group being joined.
                    ArrayList sharedButtons = this.getSharedButtons();
                    if (sharedButtons.Count > 1)
                    {
                        // If any peer's CanDepress differs from this button's, this button takes
                        // the peer's value. Example: this is true and a peer is false, so
                        // canDepress flips to false and this button adopts it. Only this button's
                        // shared item is written, so the peers are not touched.
                        bool canDepress = ((ToggleButtonSharedItem)this.SharedItem).CanDepress;
                        bool flag2 = false;
                        foreach (RibbonToggleButton button in sharedButtons)
                        {
                            if (((ToggleButtonSharedItem)button.SharedItem).CanDepress != canDepress)
                            {
                                canDepress = !canDepress;
                                flag2 = true;
                                break;
                            }
                        }
                        if (flag2)
                        {
                            IRibbonClientDesigner clientDesigner = null;
                            if (this.RibbonControl != null)
                            {
                                clientDesigner = this.RibbonControl.ClientDesigner;
                            }
                            if (clientDesigner == null)
                            {
                                ((ToggleButtonSharedItem)this.SharedItem).CanDepress = canDepress;
                            }
                            else if (clientDesigner.Changing(this, CanDepress_Descriptor))
                            {
                                ((ToggleButtonSharedItem)this.SharedItem).CanDepress = canDepress;
                                // The designer is told CanDepress went from !canDepress to
                                // canDepress.
                                clientDesigner.ChangeService.OnComponentChanged(this, CanDepress_Descriptor, !canDepress, canDepress);
                            }
                        }
                    }
                }
            }
        }

        protected virtual bool ShouldSerializeToggleGroupName()
        {
            // Written only outside a toggle group and when a name is set.
            return (!this.HostedInToggleGroup && (((ToggleButtonSharedItem)this.SharedItem).ToggleGroupName.Length > 0));
        }

        protected virtual void ResetToggleGroupName()
        {
            this.ToggleGroupName = string.Empty;
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RibbonToggleButton PressedButton
        {
            get
            {
                // Returns the first pressed peer, or null when none is pressed. When there are no
                // peers, the list holds only this button.
                foreach (RibbonToggleButton button in this.getSharedButtons())
                {
                    if (button.Pressed)
                    {
                        return button;
                    }
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    // Pressing the given button clears its own peers through the Pressed setter.
                    value.Pressed = true;
                }
                else
                {
                    // Null releases whichever peer is currently pressed.
                    RibbonToggleButton pressedButton = this.PressedButton;
                    if (pressedButton != null)
                    {
                        pressedButton.Pressed = false;
                    }
                }
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override int RepeatPressDelay
        {
            get
            {
                // Fixed at 0; assignments are discarded.
                return 0;
            }
            set
            {
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override int RepeatPressInterval
        {
            get
            {
                // Fixed at 150; assignments are discarded.
                return 150;
            }
            set
            {
            }
        }

        [C1Category("Behavior"), C1Description("RibbonToggleButton.PressedChanged", "Occurs whenever the Pressed property is changed.")]
        public event EventHandler PressedChanged
        {
            add
            {
                ((ToggleButtonSharedItem)this.SharedItem).PressedChanged += value;
            }
            remove
            {
                if (this.SharedItem != null)
                {
                    ((ToggleButtonSharedItem)this.SharedItem).PressedChanged -= value;
                }
            }
        }

        protected virtual void OnPressedChanged(EventArgs e)
        {
            // The handler comes from the shared item, but the sender passed is this element.
            EventHandler expression = ((ToggleButtonSharedItem)this.SharedItem).GetPressedChangedHandler();
            if (expression != null)
            {
                expression(this, e);
            }
        }

        internal void OnPressedChanged()
        {
            // Disposed buttons raise nothing. Otherwise the event fires first, then the
            // accessibility client is notified.
            if (!this.IsDisposed)
            {
                this.OnPressedChanged(EventArgs.Empty);
                base.PerformAccessibilityClientEvent(RibbonEventType.PressedChanged);
            }
        }

        [C1Description("RibbonToggleButton.PressedButtonChanged", "Occurs when the Pressed property is changed for some button that belongs to the same toggle group."), C1Category("Behavior")]
        public event EventHandler PressedButtonChanged
        {
            add
            {
                ((ToggleButtonSharedItem)this.SharedItem).PressedButtonChanged += value;
            }
            remove
            {
                if (this.SharedItem != null)
                {
                    ((ToggleButtonSharedItem)this.SharedItem).PressedButtonChanged -= value;
                }
            }
        }

        protected virtual void OnPressedButtonChanged(EventArgs e)
        {
            // Reads the handlers that subscribers attached through the shared item.
            EventHandler expression = ((ToggleButtonSharedItem)this.SharedItem).GetPressedButtonChangedHandler();
            if (expression != null)
            {
                expression(this, e);
            }
        }

        internal void OnPressedButtonChanged()
        {
            // Called by the Pressed setter on every peer, including buttons whose own state did
            // not change.
            if (!this.IsDisposed)
            {
                this.OnPressedButtonChanged(EventArgs.Empty);
                base.PerformAccessibilityClientEvent(RibbonEventType.PressedButtonChanged);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public event EventHandler DoubleClick
        {
            add
            {
            }
            remove
            {
            }
        }

        internal XRibbonToggleButton XToggleButton
        {
            get
            {
                return (XRibbonToggleButton)this.XRibbonElement;
            }
        }

        internal ToggleButtonSharedItem SharedToggleButton
        {
            get
            {
                return (ToggleButtonSharedItem)this.SharedItem;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public bool HostedInToggleGroup
        {
            get
            {
                bool flag = false;
                // True if any synced element that has a parent is owned by a RibbonToggleGroup.
                foreach (XRibbonElement element in this.SharedItem.SyncElements)
                {
                    if (((element.Parent != null) && (element.RibbonItem.Owner is RibbonToggleGroup)))
                    {
                        flag = true;
                        break;
                    }
                }
                return flag;
            }
        }

        internal RibbonToggleGroup getCurrentToggleGroup()
        {
            RibbonToggleGroup group = null;
            // Only the first element with a parent and a non-QAT owner decides the result. If that
            // owner is not a toggle group the result is null, even when a later element's owner is
            // one.
            foreach (XRibbonElement element in this.SharedItem.SyncElements)
            {
                IRibbonItem owner = element.RibbonItem.Owner;
                if (((element.Parent != null) && (owner != null)) && !(owner is RibbonQat))
                {
                    group = owner as RibbonToggleGroup;
                    break;
                }
            }
            return group;
        }

        internal ArrayList getSharedButtons()
        {
            // Picks a reference item: first an element with a parent whose owner is not the QAT,
            // and failing that any element with an owner, the QAT included.
            IRibbonItem ribbonItem = null;
            bool flag = false;
            foreach (XRibbonElement element in this.SharedItem.SyncElements)
            {
                ribbonItem = element.RibbonItem;
                if (((element.Parent != null) && (ribbonItem.Owner != null)) && !(ribbonItem.Owner is RibbonQat))
                {
                    flag = true;
                    break;
                }
            }
            if (!flag)
            {
                foreach (XRibbonElement element2 in this.SharedItem.SyncElements)
                {
                    ribbonItem = element2.RibbonItem;
                    if (ribbonItem.Owner != null)
                    {
                        flag = true;
                        break;
                    }
                }
            }
            ArrayList list2 = new ArrayList();
            if (flag)
            {
                IRibbonItem owner = ribbonItem.Owner;
                RibbonItemCollectionBase items = owner.GetItems(ItemListType.Items);
                RibbonToggleButton item = (RibbonToggleButton)ribbonItem;
                // Finds which of the owner's lists holds the reference item, trying Items, then
                // ExtraItems, then RightPaneItems. It ends null if none contains it.
                if ((items == null) || !items.Contains(item))
                {
                    items = owner.GetItems(ItemListType.ExtraItems);
                    if ((items == null) || !items.Contains(item))
                    {
                        items = owner.GetItems(ItemListType.RightPaneItems);
                        if ((items != null) && !items.Contains(item))
                        {
                            items = null;
                        }
                    }
                }
                if (items != null)
                {
                    if (owner is RibbonToggleGroup)
                    {
                        // In a toggle group every toggle button in the list is a peer, whatever
                        // its name.
                        ArrayList list3 = items.GetInnerList();
                        for (int i = 0; i < list3.Count; i++)
                        {
                            item = list3[i] as RibbonToggleButton;
                            if ((item != null) && !isDuplicateButton(list2, item))
                            {
                                list2.Add(item);
                            }
                        }
                    }
                    else
                    {
                        // A toolbar widens the search to its owner's Items, so buttons in sibling
                        // toolbars can group together.
                        if ((owner is RibbonToolBar) && (owner.Owner != null))
                        {
                            items = owner.Owner.GetItems(ItemListType.Items);
                        }
                        string toggleGroupName = item.SharedToggleButton.ToggleGroupName;
                        // Outside a toggle group, grouping needs a non-empty name. A
                        // RibbonRadioButton groups even with an empty name, matching other
                        // empty-named buttons.
                        if ((toggleGroupName.Length > 0) || (this is RibbonRadioButton))
                        {
                            foreach (RibbonItem item2 in items)
                            {
                                item = item2 as RibbonToggleButton;
                                if (item != null)
                                {
                                    if ((item.ToggleGroupName == toggleGroupName) && !isDuplicateButton(list2, item))
                                    {
                                        list2.Add(item);
                                    }
                                }
                                else if (item2 is RibbonToolBar)
                                {
                                    // Toolbars nested in the list are searched one level deep for
                                    // same-named buttons.
                                    foreach (RibbonItem item3 in item2.GetItems(ItemListType.Items))
                                    {
                                        item = item3 as RibbonToggleButton;
                                        if (((item != null) && (item.ToggleGroupName == toggleGroupName)) && !isDuplicateButton(list2, item))
                                        {
                                            list2.Add(item);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // The result is never empty; with no peers found it holds just this button.
            if (list2.Count == 0)
            {
                list2.Add(this);
            }
            return list2;
        }

        private static bool isDuplicateButton(ArrayList buttons, RibbonToggleButton candidate)
        {
            bool flag = false;
            foreach (RibbonToggleButton button in buttons)
            {
                // Elements synced to the same shared item count as one button.
                if (button.SharedItem == candidate.SharedItem)
                {
                    flag = true;
                    break;
                }
            }
            return flag;
        }

        ToggleState IToggleProvider.ToggleState
        {
            get
            {
                // On when pressed, otherwise Off. No indeterminate state is reported.
                if (this.Pressed)
                {
                    return ToggleState.On;
                }
                return ToggleState.Off;
            }
        }

        void IToggleProvider.Toggle()
        {
            // Runs the full Pressed setter, so peers are cleared and events fire as for a click.
            this.Pressed = !this.Pressed;
        }

        string IUiaToggleButton.AcceleratorKey
        {
            get
            {
                // The key tip is exposed as the automation accelerator key.
                return base.KeyTip;
            }
        }

        static RibbonToggleButton()
        {
            // Caches the descriptors passed to the designer's change service. Find is
            // case-sensitive and returns null if the property is absent.
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(typeof(RibbonToggleButton));
            CanDepress_Descriptor = properties.Find("CanDepress", false);
            Pressed_Descriptor = properties.Find("Pressed", false);
        }

        private static PropertyDescriptor CanDepress_Descriptor;
        private static PropertyDescriptor Pressed_Descriptor;
    }
}
