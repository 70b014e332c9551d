/*
 * Models a ribbon group of toggle buttons. It builds a CollapsibleGroupElement as its visual
 * element and a SharedPressButton bound to that element, and keeps its setting and its event
 * handlers on that shared object instead of in fields. CreateRibbonElement must run before
 * CreateSharedItem, since the shared item is built from XRibbonElementT. The pressed button is not
 * stored anywhere but is found by scanning Items. Save wraps the base output in a toggleGroup
 * element, and allowAllButtonsUp is read and written with a default of true.
 */
using C1.Framework;
using C1.Win.Ribbon;
using C1.Win.Ribbon.Localization;
using System;
using System.Xml;
using System.ComponentModel;

internal class ToggleGroupItem : RibbonElementBase
{
    public ToggleGroupItem()
        : base()
    {
    }

    internal override void CreateRibbonElement()
    {
        this.XRibbonElement = new CollapsibleGroupElement(this);
    }

    internal override void CreateSharedItem()
    {
        // Needs CreateRibbonElement to have run first, because the shared item is built from the
        // element it wraps.
        this.SharedItem = new SharedPressButton(this.XRibbonElementT);
    }

    internal override RibbonItemTypeCode GetItemTypeCode()
    {
        return RibbonItemTypeCode.ToggleGroup;
    }

    internal override Type[] GetEditorNewItemTypes(ItemListType listType)
    {
        // The design-time editor for Items can create only RibbonToggleButton2; any other list
        // type gets null.
        if (listType == ItemListType.Items)
            return new Type[] { typeof(RibbonToggleButton2) };
        else
            return null;
    }

    internal override bool IsValidItem(IRibbonItem ic, ItemListType listType)
    {
        if (listType == ItemListType.Items)
        {
            // Toggle and radio buttons are both accepted, even though the editor offers only
            // toggle buttons; every other type code or list type is rejected.
            if (ic.TypeCode == RibbonItemTypeCode.ToggleButton || ic.TypeCode == RibbonItemTypeCode.RadioButton)
                return true;
        }
        return false;
    }

    internal override string GetEditorCaption(ItemListType listType)
    {
        if (listType == ItemListType.Items)
            return Strings.MiscStrings.ToggleGroupItemsCE;

        return null;
    }

    internal override void LoadXmlAttributes(XmlNode node)
    {
        // A missing attribute falls back to true, matching DefaultValue(true) and the default
        // passed when saving.
        AllowAllButtonsUp = XmlUtil.Read(node, "allowAllButtonsUp", true);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override void Save(System.Xml.XmlWriter writer)
    {
        writer.WriteStartElement("toggleGroup");
        base.Save(writer);
        writer.WriteEndElement();
    }

    internal override void SaveXmlAttributes(XmlWriter writer)
    {
        XmlUtil.Write(writer, "allowAllButtonsUp", AllowAllButtonsUp, true);
    }

    #region Properties

    [C1Category("Behavior")]
    [C1Description("RibbonToggleGroup.AllowAllButtonsUp", "Gets or sets whether the second click will depress the button in this toggle group.")]
    [DefaultValue(true)]
    public bool AllowAllButtonsUp
    {
        // There is no field behind this setting; it is kept in the shared press button's MouseLeft
        // member, so the shared item must already exist.
        get { return this.SharedItemT.MouseLeft; }
        set { this.SharedItemT.MouseLeft = value; }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public RibbonToggleButton2 PressedButton
    {
        get
        {
            // Returns the first pressed RibbonToggleButton2 in Items order and skips other item
            // types; null means none is pressed. For example, with items [radio, unpressed toggle,
            // pressed toggle], the third is returned.
            foreach (RibbonItem2 item in this.Items)
            {
                if (item is RibbonToggleButton2 && ((RibbonToggleButton2)item).Pressed == true)
                    return (RibbonToggleButton2)item;
            }
            return null;
        }
        set
        {
            // Assigning a button only sets its Pressed to true. Assigning null unpresses the
            // button the getter currently finds, and does nothing if none is pressed.
            if (value != null)
                value.Pressed = true;
            else
            {
                RibbonToggleButton2 currentRTB = this.PressedButton;
                if (currentRTB != null)
                    currentRTB.Pressed = false;
            }
        }
    }

    [C1Category("Behavior")]
    [C1Description("RibbonToggleGroup.Items", "Gets the collection of child items of this RibbonToggleGroup.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public RibbonItemCollection2 Items
    {
        get
        {
            return this.itemList;
        }
    }

    protected bool ShouldSerializeItems()
    {
        // The designer writes Items only when the collection holds at least one item.
        return Items.Count > 0;
    }

    #endregion

    #region Events

    [C1Category("Behavior")]
    [C1Description("RibbonToggleGroup.PressedButtonChanged", "Occurs when the Pressed property is changed for some button.")]
    public event System.EventHandler PressedButtonChanged
    {
        // Handlers are stored on the shared press button's MouseEntered event; remove is skipped
        // when there is no shared item.
        add { this.SharedItemT.MouseEntered += value; }
        remove { if (this.SharedItemT != null) { this.SharedItemT.MouseEntered -= value; } }
    }

    protected virtual void OnPressedButtonChanged(EventArgs e)
    {
        // Fetches the handlers added through PressedButtonChanged from the shared item and calls
        // them with this group as sender.
        EventHandler eh = this.SharedItemT.GetMouseEnterHandler();

        if (eh != null)
        {
            eh(this, e);
        }
    }

    internal void RaisePressedButtonChanged()
    {
        // Nothing is raised after disposal; otherwise subscribers run first, and then the ribbon
        // is notified.
        if (!IsDisposed)
        {
            OnPressedButtonChanged(EventArgs.Empty);
            NotifyRibbonEvent(RibbonEventType.PressedButtonChanged);
        }
    }

    #endregion

    #region Helpers

    private CollapsibleGroupElement XRibbonElementT
    {
        get { return (CollapsibleGroupElement)this.XRibbonElement; }
    }

    private SharedPressButton SharedItemT
    {
        get { return (SharedPressButton)this.SharedItem; }
    }

    #endregion

}
