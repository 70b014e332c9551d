/*
 * A radio-style ribbon toggle item: it builds a RibbonRadioButton2 element and wraps it in a
 * SharedToggleButton. It reports the RadioButton type code and writes itself as a "radioButton"
 * XML element.
 */
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon;
using C1.Win.Ribbon.Localization;

#pragma warning disable 1591

internal class RadioButton2 : RibbonToggleButton2
{
    #region ctors

    public RadioButton2()
        : this(null)
    {
    }

    public RadioButton2(Image smallImage)
        : base(smallImage)
    {
        // The CanDepress override below discards assigned values, so this assignment changes
        // nothing and the property still reads false.
        this.CanDepress = false;
    }

    #endregion

    #region internal
    internal override void InitializeItem()
    {
        this.XRibbonElement = new RibbonRadioButton2(this);
    }

    internal override void InitializeEvents()
    {
        // XRadioButton casts XRibbonElement, so InitializeItem must run before this.
        this.SharedItem = new SharedToggleButton(this.XRadioButton);
    }
    #endregion

    #region overrides
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override void InitializeNew(RibbonItemCollection2 collection)
    {
        this.Text = Strings.MiscStrings.RadioButton;
    }

    internal override RibbonItemTypeCode GetTypeCode()
    {
        return RibbonItemTypeCode.RadioButton;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override void Save(XmlWriter writer)
    {
        // Base item attributes come first, then pressed state and group name, then button and
        // image attributes, then the pressed icon set.
        writer.WriteStartElement("radioButton");

        ((RibbonItem2)this).WriteXmlAttributes(writer);
        XmlUtil.Write(writer, "pressed", this.Pressed, false);
        // The group name is written only when ShouldSerializeToggleGroupName returns true.
        if (ShouldSerializeToggleGroupName())
        {
            writer.WriteAttributeString("toggleGroupName", ToggleGroupName);
        }
        ((ButtonControl)this).WriteXmlAttributes(writer);
        ((ImageRibbonItem)this).WriteXmlAttributes(writer);
        this.PressedIconSet.WriteXml(writer, "Pressed");

        writer.WriteEndElement();
    }
    #endregion

    #region public

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override bool CanDepress
    {
        // Always false, whatever was assigned.
        get { return false; }
        set { }
    }
    #endregion

    #region private

    private RibbonRadioButton2 XRadioButton
    {
        get { return (RibbonRadioButton2)XRibbonElement; }
    }

    #endregion

}
