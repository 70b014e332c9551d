/*
 * Holds the settings of a chart legend and builds the element that draws it: backdrop, border,
 * header and footer titles, label font, grid layout, alignment, margins, legend items and the
 * chart area it docks to. Most setters ignore an unchanged value and otherwise call
 * NotifyOnAnyPropertyChange. Header, Footer and LabelsFont reject null, while Backdrop and Border
 * replace null with a new default object. DrawCore stacks the header, a marker group built from
 * the legend items and the footer vertically, and caches the result until the legend is dirty or a
 * different nonzero id is requested. The IDockable members expose the dock area and derive a dock
 * side from Alignment, and the Xml property round-trips the settings as an XML string.
 */
namespace GrapeCity.QuaveRen.Chart
{
  using System;
  using System.ComponentModel;
  using System.ComponentModel.Design.Serialization;
  using System.Xml;
  using GrapeCity.QuaveRen.Chart.Core.Objects;
  using GrapeCity.QuaveRen.Chart.Graphics;
  using GrapeCity.QuaveRen.Chart.Styling;
  using Rendering;

    /// <summary>
    /// Handles the display of a legend.
    /// </summary>
    [Serializable]
  [TypeConverter(typeof(LegendConverter))]
  [DesignerSerializer("GrapeCity.QuaveRen.Chart.Win.Serialization.NodeSerializer, GrapeCity.QuaveRen.Chart.Win, Version=15.0.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
  public sealed class Legend : DrawCustomizableComponent, IDockable
  {
    /// <summary>
    /// The margin bounds are inclusive and are compared as floats. MarginX and MarginY accept 0
    /// through 999.
    /// </summary>
    const float MIN_MARGIN_VALUE = 0;
    const float MAX_MARGIN_VALUE = 999;
    private BackdropItem backdrop;
    private Border border;
    private bool visible;
    private Title header;
    private Title footer;
    private FontInfo labelFont;
    /// <summary>
    /// The dock area is not kept by binary serialization.
    /// </summary>
    [NonSerialized]
    private ChartArea dockArea;
    private GridLayout gridLayout;
    private bool dockInsideArea;
    private Alignment alignment;
    private int marginX;
    private int marginY;
    private LegendItemsCollection legendItems;
    [NonSerialized]
    private ICustomBorderDrawer customBorderDrawer;
    /// <summary>
    /// This is set to true by each DockArea assignment, including null or the same area, and
    /// nothing in this class clears it.
    /// </summary>
    internal bool dockAreaSetExplicitly;

    /// <summary>
    /// These fields are not serialized, so DrawCore rebuilds the element after deserialization
    /// because cachedObject is null.
    /// </summary>
    [NonSerialized]
    private ChartElement cachedObject;
    [NonSerialized]
    private int cachedID;

    /// <summary>
    /// Clones a legend.
    /// </summary>
    /// <returns>Clone of a legend.</returns>
    public override object Clone()
    {
      // The sub-objects are cloned and assigned through the setters. The items collection has no
      // setter, so its copy is stored directly and must be attached to the clone by hand. The
      // cache and the custom border drawer are cleared, so the clone draws its own element with no
      // drawer.
      Legend res = (Legend)base.Clone();
      res.Backdrop = (BackdropItem)this.backdrop.Clone();
      res.Border = (Border)this.border.Clone();
      res.Header = (Title)this.header.Clone();
      res.Footer = (Title)this.footer.Clone();
      res.LabelsFont = (FontInfo)this.labelFont.Clone();
      res.GridLayout = (GridLayout)this.gridLayout.Clone();
      res.legendItems = (LegendItemsCollection)this.legendItems.Clone();
      ((IGraphItem)res.legendItems).AttachParent(res);
      res.cachedObject = null;
      res.cachedID = 0;
      res.customBorderDrawer = null;
      res.Visible = Visible;
      return res;
    }

    /// <summary>
    /// Gets or sets the XML description of the <see cref="Legend"/> object.
    /// </summary>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [GraphXmlNonSerializable]
    public string Xml
    {
      get
      {
        XmlDocument doc = new XmlDocument();
        // The root element name is the type's namespace and type name joined by a StringTable
        // string, and serialization uses a new ToXml context. The node is made the document root,
        // and the document's markup is returned.
        XmlNode node = this.ToXml(GetType().Namespace + StringTable.GetString(35420) + GetType().Name, new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.ToXml, doc, true, false), new string[] { StringTable.GetString(35426), StringTable.GetString(35433), StringTable.GetString(35442), StringTable.GetString(35451) });
        doc.AppendChild(node);
        return doc.InnerXml;
      }
      set
      {
        XmlDocument doc = new XmlDocument();
        // Malformed XML throws here, before any property is changed.
        doc.Load(new System.IO.StringReader(value));
        // Setting Xml reads only the root element and changes only the properties present in
        // it; it does not reset anything first.
        FromXml(doc.DocumentElement, new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false));
      }
    }

    /// <include file='doc\Legend.uex' path='docs/doc[@for="Legend.Legend()"]/*' />
    public Legend()
    {
      // Everything is assigned through the setters so each value is stored and announced in the
      // normal way. The header and footer titles start hidden. The items collection is attached
      // directly because it has no setter.
      this.Backdrop = new BackdropItem();
      this.Border = new Border();
      this.Visible = true;
      this.Header = new Title() { Visible = false };
      this.Footer = new Title() { Visible = false };
      this.LabelsFont = new FontInfo();
      this.GridLayout = new GridLayout();
      this.Alignment = Alignment.TopLeft;
      this.legendItems = new LegendItemsCollection();
      ((IGraphItem)this.legendItems).AttachParent(this);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Legend"/> class using the specified xml.
    /// </summary>
    /// <param name="xml">XML description of the new instance of the <see cref="Legend"/> class.</param>
    public Legend(string xml) : this(xml,null)
    {
      
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Legend"/> class using the specified xml.
    /// </summary>
    /// <param name="xml">XML description of the new instance of the <see cref="Legend"/> class.</param>
    /// <param name="context">Serialization context.</param>
    public Legend(string xml, GraphXmlSerializationContext context) : this()
    {
      // The legend is first set to its defaults by this(). FromXml then overwrites only what the
      // root element supplies, and a FromXml context is created when none is given.
      var doc = new XmlDocument();
      doc.Load(new System.IO.StringReader(xml));
      this.FromXml(doc.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false));
    }

    /// <include file='doc\Legend.uex' path='docs/doc[@for="Legend.Backdrop"]/*' />
    [LocalizedDescription("Description_Legend_Backdrop")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(typeof(BackdropItem), "(Default)")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public BackdropItem Backdrop
    {
      get { return this.backdrop; }
      set
      {
        // Null becomes a new default BackdropItem. The check compares references, so assigning the
        // same instance sends no notification, while an equal but different instance does.
        var v = value ?? new BackdropItem();
        if ((object)this.backdrop != (object)v)
        {
          this.backdrop = v;
          NotifyOnAnyPropertyChange(v);
        }
      }
    }

    /// <include file='doc\Legend.uex' path='docs/doc[@for="Legend.Border"]/*' />
    [LocalizedDescription("Description_Legend_Border")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(typeof(Border), "(Default)")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Border Border
    {
      get { return this.border; }
      set
      {
        // This works like Backdrop: null becomes a new default Border, and only a different
        // instance triggers a notification.
        var v = value ?? new Border();
        if ((object)this.border != (object)v)
        {
          this.border = v;
          NotifyOnAnyPropertyChange(v);
        }
      }
    }

    /// <include file='doc\Legend.uex' path='docs/doc[@for="Legend.Visible"]/*' />
    [LocalizedDescription("Description_Legend_Visible")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool Visible
    {
      get { return visible; }
      set
      {
        if (visible != value)
        {
          visible = value;
          NotifyOnAnyPropertyChange(value);
        }
      }
    }

    /// <include file='doc\Legend.uex' path='docs/doc[@for="Legend.Header"]/*' />
    [LocalizedDescription("Description_Legend_Header")]
    [RefreshProperties(RefreshProperties.All)]
    public Title Header
    {
      get { return this.header; }
      set
      {
        // Null is rejected. There is no check for an unchanged value, so assigning the same title
        // notifies again.
        if (value == null)
          throw new ArgumentNullException(StringTable.GetString(35454));
        this.header = value;
        NotifyOnAnyPropertyChange(value);
      }
    }

    /// <include file='doc\Legend.uex' path='docs/doc[@for="Legend.Footer"]/*' />
    [LocalizedDescription("Description_Legend_Footer")]
    [RefreshProperties(RefreshProperties.All)]
    public Title Footer
    {
      get { return this.footer; }
      set
      {
        if (value == null)
          throw new ArgumentNullException(StringTable.GetString(35719));
        this.footer = value;
        NotifyOnAnyPropertyChange(value);
      }
    }

    /// <include file='doc\Legend.uex' path='docs/doc[@for="Legend.LabelFont"]/*' />
    [LocalizedDescription("Description_Legend_LabelsFont")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(typeof(FontInfo), "(Default)")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public FontInfo LabelsFont
    {
      get { return this.labelFont; }
      set
      {
        // Null is rejected, and each non-null assignment notifies, even when the font instance is
        // unchanged.
        if (value == null)
          throw new ArgumentNullException(StringTable.GetString(35720));
        this.labelFont = value;
        NotifyOnAnyPropertyChange(value);
      }
    }

    /// <include file='doc\Legend.uex' path='docs/doc[@for="Legend.LegendItems"]/*' />
    [LocalizedDescription("Description_Legend_LegendItems")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public LegendItemsCollection LegendItems
    {
      // The collection is read-only from outside. It is replaced only in Clone.
      get { return this.legendItems; }
    }

    /// <include file='doc\Legend.uex' path='docs/doc[@for="Legend.Alignment"]/*' />
    [LocalizedCategory("Category_Layout")]
    [LocalizedDescription("Description_Legend_Alignment")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(Alignment.TopLeft)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Alignment Alignment
    {
      get { return this.alignment; }
      set
      {
        // An undefined numeric value throws InvalidEnumArgumentException before anything changes.
        // A defined value notifies only when it differs from the current one.
        if (!Enum.IsDefined(typeof(Alignment), value))
          throw new InvalidEnumArgumentException(StringTable.GetString(35733), (int)value, typeof(Alignment));
        if (this.alignment != value)
        {
          this.alignment = value;
          NotifyOnAnyPropertyChange(value);
        }
      }
    }

    /// <include file='doc\Legend.uex' path='docs/doc[@for="Legend.MarginX"]/*' />
    [LocalizedCategory("Category_Layout")]
    [LocalizedDescription("Description_Legend_MarginX")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(0)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int MarginX
    {
      get { return this.marginX; }
      set
      {
        // For example, -1 and 1000 throw an ArgumentException with a localized message naming the
        // bounds. Values 0 and 999 pass, and notify only when they differ from the current value.
        if ((float)value < MIN_MARGIN_VALUE || (float)value > MAX_MARGIN_VALUE)
          throw new ArgumentException(string.Format(Globalization.strings.LocalizedText331, value, StringTable.GetString(35747), MIN_MARGIN_VALUE, MAX_MARGIN_VALUE), StringTable.GetString(35747));

        if (this.marginX != value)
        {
          this.marginX = value;
          NotifyOnAnyPropertyChange(value);
        }
      }
    }

    /// <include file='doc\Legend.uex' path='docs/doc[@for="Legend.MarginY"]/*' />
    [LocalizedCategory("Category_Layout")]
    [LocalizedDescription("Description_Legend_MarginY")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(0)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int MarginY
    {
      get { return this.marginY; }
      set
      {
        // This uses the same inclusive 0 to 999 range and the same message as MarginX, with the
        // MarginY name.
        if ((float)value < MIN_MARGIN_VALUE || (float)value > MAX_MARGIN_VALUE)
          throw new ArgumentException(string.Format(Globalization.strings.LocalizedText331, value, StringTable.GetString(35755), MIN_MARGIN_VALUE, MAX_MARGIN_VALUE), StringTable.GetString(35755));

        if (this.marginY != value)
        {
          this.marginY = value;
          NotifyOnAnyPropertyChange(value);
        }
      }
    }

    /// <include file='doc\Legend.uex' path='docs/doc[@for="Legend.CustomBorderDrawer"]/*' />
    [Browsable(false)]
    [DefaultValue((string)null)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ICustomBorderDrawer CustomBorderDrawer
    {
      get { return this.customBorderDrawer; }
      set
      {
        // Each assignment notifies, even the same drawer, and the notification goes out before the
        // field is updated.
        NotifyOnAnyPropertyChange(value);
        this.customBorderDrawer = value;
      }
    }

    /// <include file='doc\Legend.uex' path='docs/doc[@for="Legend.DockArea"]/*' />
    [LocalizedCategory("Category_Layout")]
    [LocalizedDescription("Description_Legend_DockArea")]
    [RefreshProperties(RefreshProperties.All)]
    public ChartArea DockArea
    {
      get { return this.dockArea; }
      set
      {
        // The flag is set before the comparison, so any assignment counts as explicit, even when
        // the area is unchanged.
        dockAreaSetExplicitly = true;
        if ((object)this.dockArea != (object)value)
        {
          this.dockArea = value;
          NotifyOnAnyPropertyChange(value);
        }
      }
    }

    /// <include file='doc\Legend.uex' path='docs/doc[@for="Legend.DockInsideArea"]/*' />
    [LocalizedCategory("Category_Layout")]
    [LocalizedDescription("Description_Legend_DockInsideArea")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool DockInsideArea
    {
      get { return this.dockInsideArea; }
      set
      {
        if (this.dockInsideArea != value)
        {
          // The notification goes out before the new value is stored, and only when the value
          // changes.
          NotifyOnAnyPropertyChange(value);
          this.dockInsideArea = value;
        }
      }
    }

    /// <include file='doc\Legend.uex' path='docs/doc[@for="Legend.GridLayout"]/*' />
    [LocalizedDescription("Description_Legend_GridLayout")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(typeof(GridLayout), "1; 1")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public GridLayout GridLayout
    {
      get { return this.gridLayout; }
      set
      {
        // A null value is stored as is; only a different reference triggers a notification.
        var old = this.gridLayout;
        if ((object)old != (object)value)
        {
          this.gridLayout = value;
          NotifyOnAnyPropertyChange(value);
        }
      }
    }

    internal override ElementBase DrawCore(int id)
    {
      // The element is rebuilt when the legend is dirty, has never been drawn, or is asked for a
      // nonzero id different from the cached one. Id 0 always reuses an existing element unless
      // the legend is dirty.
      if (((IGraphItem)this).IsDirty || this.cachedObject == null || (id != 0 && id != this.cachedID))
      {
        // A custom border drawer, when one is set, is wrapped in an adapter and used as the
        // element's host. Otherwise the host is null.
        this.cachedObject = new ChartElement()
        {
          Background = (BackdropElement)this.backdrop.__nbc07fdc0d074166add6118ab(id),
          Layout = this.border.GetSnapshot(id),
          IsVisible = this.visible,
          Host = CustomBorderDrawer != null ? new CustomBorderDrawerAdapter(CustomBorderDrawer) : null,
        };
        // The marker group takes its text style from the label font, its entries from the legend
        // items for this id, and its row and column counts from gridLayout.
        var markers = new LegendMarkerGroup()
        {
          Style = this.LabelsFont.GetSnapshot(id),
          Entries = this.LegendItems.BuildLegendData(id),
          RowCount = this.gridLayout.Columns,
          ColumnCount = this.gridLayout.Rows
        };
        // The order of the AddAligned calls fixes the vertical order: header, then markers, then
        // footer, each centered.
        this.cachedObject.DataSource = new LegendLayout2(LegendLayout2.Orientation.Vertical);
        if (this.Header != null)
          this.cachedObject.DataSource.AddAligned((ChartElement)this.Header.__nbc07fdc0d074166add6118ab(id), LegendLayout2.Alignment.Center);
        this.cachedObject.DataSource.AddAligned(markers, LegendLayout2.Alignment.Center);
        if (this.Footer != null)
          this.cachedObject.DataSource.AddAligned((ChartElement)this.Footer.__nbc07fdc0d074166add6118ab(id), LegendLayout2.Alignment.Center);
        ((IGraphItem)this).IsDirty = false;
        // The id is stored even when it is 0, so a later nonzero id causes a rebuild.
        this.cachedID = id;
      }
      // The anti-alias mode is applied on every call, including calls that return the cached
      // element.
      ApplyAntiAliasMode(this.cachedObject);
      return this.cachedObject;
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    DockType IDockable.Docking
    {
      get
      {
        // Top docks to the top, and Bottom to the bottom. Right, TopRight and BottomRight dock to
        // the right. Any other value, such as the default TopLeft, docks to the left.
        switch (this.Alignment)
        {
          case Alignment.Top: return DockType.Top;
          case Alignment.Right:
          case Alignment.TopRight:
          case Alignment.BottomRight: return DockType.Right;
          case Alignment.Bottom: return DockType.Bottom;
          default: return DockType.Left;
        }
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    ChartArea IDockable.DockArea
    {
      // This returns the area set through DockArea, or null if none has been set.
      get { return this.dockArea; }
    }
  }
}
