/*
 * A container groups toggle and radio buttons into one mutually exclusive set. While a button sits
 * inside it, RibbonToggleButton reads CanDepress from the group's AllowAllButtonsUp and
 * ToggleGroupName from the group's Name, and ignores its own setters for both. Group settings and
 * PressedButtonChanged subscribers live in a ToggleGroupSharedItem. The RibbonToggleButton Pressed
 * setter calls OnPressedButtonChanged after the changed buttons' PressedChanged events and before
 * each button's own PressedButtonChanged.
 */
namespace C1.Win.Ribbon
{
    using C1.Framework;
    using C1.Win.Ribbon.Localization;
    using System;
    using System.ComponentModel;
    using System.Xml;

    internal class RibbonToggleGroup : RibbonItemContainer
    {
        public RibbonToggleGroup()
        {
        }

        internal override void Create()
        {
            // Create must run before CreateSharedItem, which reads the element through
            // XToggleGroup.
            this.XRibbonElement = new XRibbonToggleGroup(this);
        }

        internal override void CreateSharedItem()
        {
            this.SharedItem = new ToggleGroupSharedItem(XToggleGroup);
        }

        internal override RibbonItemTypeCode iCodeType()
        {
            return RibbonItemTypeCode.ToggleGroup;
        }

        internal override Type[] GetEditorNewItemTypes(ItemListType listType)
        {
            if (listType == ItemListType.Items)
            {
                // The collection editor offers only RibbonToggleButton as a new item type. Other
                // lists offer nothing.
                return new Type[] { typeof(RibbonToggleButton) };
            }
            return null;
        }

        internal override bool IsValidItem(IRibbonItem item, ItemListType listType)
        {
            // Items accepts toggle and radio buttons only; every other list rejects all items.
            if ((listType == ItemListType.Items) && ((item.TypeCode == RibbonItemTypeCode.ToggleButton) || (item.TypeCode == RibbonItemTypeCode.RadioButton)))
            {
                return true;
            }
            return false;
        }

        internal override string GetEditorCaption(ItemListType listType)
        {
            if (listType == ItemListType.Items)
            {
                return C1.Win.Ribbon.Localization.Strings.MiscStrings.ToggleGroupItemsCE;
            }
            return null;
        }

        internal override void LoadContainerProperties(XmlNode node)
        {
            // A missing attribute yields true, matching the DefaultValue.
            this.AllowAllButtonsUp = XmlUtil.Read(node, "allowAllButtonsUp", true);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Save(XmlWriter writer)
        {
            writer.WriteStartElement("toggleGroup");
            // The base writes the container content inside the toggleGroup element.
            base.Save(writer);
            writer.WriteEndElement();
        }

        internal override void SaveContainerProperties(XmlWriter writer)
        {
            XmlUtil.Write(writer, "allowAllButtonsUp", this.AllowAllButtonsUp, true);
        }

        [C1Description("RibbonToggleGroup.AllowAllButtonsUp", "Gets or sets whether the second click will depress the button in this toggle group."), C1Category("Behavior"), DefaultValue(true)]
        public bool AllowAllButtonsUp
        {
            get
            {
                return this.SharedToggleGroup.AllowAllButtonsUp;
            }
            set
            {
                this.SharedToggleGroup.AllowAllButtonsUp = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public RibbonToggleButton PressedButton
        {
            get
            {
                // Items that are not toggle buttons are skipped. Returns the first pressed button,
                // or null.
                foreach (IRibbonItem item in this.Items)
                {
                    RibbonToggleButton button = item as RibbonToggleButton;
                    if ((button != null) && button.Pressed)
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
                    // Pressing the given button relies on its Pressed setter to release the other
                    // buttons of its group.
                    value.Pressed = true;
                }
                else
                {
                    // Null releases the currently pressed button, if there is one.
                    RibbonToggleButton pressedButton = this.PressedButton;
                    if (pressedButton != null)
                    {
                        pressedButton.Pressed = false;
                    }
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), C1Category("Behavior"), C1Description("RibbonToggleGroup.Items", "Gets the collection of child items of this RibbonToggleGroup.")]
        public RibbonItemCollection Items
        {
            get
            {
                return this.Items_Container;
            }
        }

        protected bool ShouldSerializeItems()
        {
            // Items are serialized only when the group has at least one.
            return (this.Items_Container.Count > 0);
        }

        [C1Description("RibbonToggleGroup.PressedButtonChanged", "Occurs when the Pressed property is changed for some button."), C1Category("Behavior")]
        public event EventHandler PressedButtonChanged
        {
            add
            {
                // Subscribers live on the shared item. Add assumes it exists, while remove checks
                // for null.
                this.SharedToggleGroup.PressedButtonChanged += value;
            }
            remove
            {
                if (this.SharedToggleGroup != null)
                {
                    this.SharedToggleGroup.PressedButtonChanged -= value;
                }
            }
        }

        protected virtual void OnPressedButtonChanged(EventArgs e)
        {
            EventHandler expression = this.SharedToggleGroup.GetPressedButtonChangedHandler();
            if (expression != null)
            {
                expression(this, e);
            }
        }

        internal void OnPressedButtonChanged()
        {
            // Disposed groups raise nothing. Otherwise the event fires first, then the
            // accessibility client is notified.
            if (!this.IsDisposed)
            {
                this.OnPressedButtonChanged(EventArgs.Empty);
                base.PerformAccessibilityClientEvent(RibbonEventType.PressedButtonChanged);
            }
        }

        internal XRibbonToggleGroup XToggleGroup
        {
            get
            {
                return (XRibbonToggleGroup)this.XRibbonElement;
            }
        }

        internal ToggleGroupSharedItem SharedToggleGroup
        {
            get
            {
                return (ToggleGroupSharedItem)this.SharedItem;
            }
        }
    }
}
