using System.ComponentModel;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon;
using C1.Win.Ribbon.Localization;

/// <summary>
/// Defines the underlying separator item for ribbon item collections.
/// </summary>
internal class Separator2 : RibbonItem2
{
    #region ctors
    /// <summary>
    /// Initializes a new instance of the <see cref="Separator2"/> class. 
    /// </summary>
    public Separator2()
        : base()
    {
    }
    #endregion

    #region internal
    internal override void InitializeItem()
    {
        this.XRibbonElement = new RibbonSeparator2(this);
    }

    internal override void InitializeEvents()
    {
        this.SharedItem = new RibbonCheckBox2(this.XRibbonSeparator);
    }
    #endregion

    #region overrides
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override string GetCollectionEditorDisplayText()
    {
        return Strings.MiscStrings.Separator;
    }

    internal override RibbonItemTypeCode GetTypeCode()
    {
        return RibbonItemTypeCode.Separator;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override void Load(XmlNode node, ISupportDeserialization rc)
    {
        this.ReadXmlAttributes(node);
        // HiddenMode is missing from the XML when it was false, so the default here must match the
        // one used in Save.
        this.HiddenMode = XmlUtil.Read(node, "hiddenMode", false);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override void Save(XmlWriter writer)
    {
        // Element name "separator" must match what the collection loader expects for this item
        // type.
        writer.WriteStartElement("separator");
        this.WriteXmlAttributes(writer);
        XmlUtil.Write(writer, "hiddenMode", this.HiddenMode, false);
        writer.WriteEndElement();
    }
    #endregion

    #region public
    /// <summary>
    /// Gets or sets whether this item or its parent group can be added to the Quick Access Toolbar.
    /// </summary>
    /// <remarks>
    /// This property only affects the ability to add this item or its parent group
    /// to the QuickAccessToolBar
    /// </remarks>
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
    /// Gets or sets whether the RibbonSeparator works but doesn't appear in a RibbonGroup.
    /// </summary>
    [C1Category("Appearance")]
    [C1Description("RibbonSeparator.HiddenMode", "Gets or sets whether the RibbonSeparator works but doesn't appear in a RibbonGroup.")]
    [DefaultValue(false)]
    public bool HiddenMode
    {
        // HiddenMode is stored in the shared item's MouseEntered flag; both accessors must keep
        // using that same member.
        get { return this.SharedSeparator.MouseEntered; }
        set { this.SharedSeparator.MouseEntered = value; }
    }

    /// <summary>
    /// Gets or sets whether separator can be shown in simplified mode.
    /// </summary>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override bool ShowInSimplified
    {
        get
        {
            // Separators are never shown in simplified mode; the setter is a no-op so saved or
            // designer values cannot change that.
            return false;
        }
        set
        {
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the ribbon item can be sized.
    /// </summary>
    /// <value>This property <b>always</b> returns <see cref="C1.Win.Ribbon.SupportedGroupSizing.Any"/> value.</value>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override SupportedGroupSizing SupportedGroupSizing
    {
        get
        {
            // Always Any, whatever is assigned, so group resizing never constrains a separator.
            return SupportedGroupSizing.Any;
        }
        set { }
    }
    #endregion

    #region private

    private RibbonSeparator2 XRibbonSeparator
    {
        get { return (RibbonSeparator2)this.XRibbonElement; }
    }

    private RibbonCheckBox2 SharedSeparator
    {
        // Valid only after InitializeEvents has set SharedItem to a RibbonCheckBox2; otherwise the
        // cast fails.
        get { return (RibbonCheckBox2)this.SharedItem; }
    }

    #endregion

}
