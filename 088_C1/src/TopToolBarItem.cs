/*
 * Models the ribbon's top toolbar. It creates a TopToolBarElement and reports the TopToolBar type
 * code. On loading it takes its Name from the id attribute before base loading, and Save wraps the
 * base output in a topToolBar element. Changing Visible refreshes the whole ribbon state unless
 * updates are suppressed.
 */
using C1.Framework;
using C1.Win.Ribbon;
using C1.Win.Ribbon.Localization;
using System.ComponentModel;
using System.Xml;

/// <summary>
/// Represents the top toolbar in the Ribbon control.
/// </summary>
public class TopToolBarItem : RibbonElementBase
{
    internal override void CreateRibbonElement()
    {
        this.XRibbonElement = new TopToolBarElement(this);
    }

    #region Properties

    /// <summary>
    /// Gets or sets whether the top toolbar is visible.
    /// </summary>
    [C1Description("RibbonTopToolBar.Visible", "Gets or sets whether RibbonTopToolBar is visible.")]
    [C1Category("Behavior")]
    public override bool Visible
    {
        get { return base.Visible; }
        set
        {
            // Comparing with the current value means that setting the same value triggers no
            // ribbon update.
            if (Visible != value)
            {
                base.Visible = value;

                // While updates are suppressed the new visibility is still stored, but
                // Ribbon.UpdateState is not called here.
                if (!this.IsUpdateSuppressed)
                    Ribbon.UpdateState(true, true);
            }
        }
    }

    #endregion

    #region Internal

    internal bool IsElementFlagSet
    {
        // Reads the element's Clicked flag; the cast relies on XRibbonElement being the
        // TopToolBarElement that CreateRibbonElement makes.
        get { return ((TopToolBarElement)this.XRibbonElement).Clicked; }
    }

    internal override RibbonItemTypeCode GetItemTypeCode()
    {
        return RibbonItemTypeCode.TopToolBar;
    }

    internal override string GetEditorCaption(ItemListType listType)
    {
        if (listType == ItemListType.Items)
            return Strings.MiscStrings.TopToolBarItemsCE;
        return null;
    }


    [EditorBrowsable(EditorBrowsableState.Never)]
    public override void Load(XmlNode node, ISupportDeserialization rc)
    {
        // A missing id gives an empty Name, and the name is set before base.Load runs.
        Name = XmlUtil.Read(node, "id", string.Empty);
        base.Load(node, rc);

    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override void Save(XmlWriter writer)
    {
        writer.WriteStartElement("topToolBar");
        base.Save(writer);
        writer.WriteEndElement();
    }

    #endregion
}
