/*
 * Describes a chart plane by its backdrop, a visibility flag and a width kept between 0 and 100.
 * Any change to width or visibility marks the item dirty. GetOrCreateShape keeps one cached
 * PlaneShape and rebuilds it from these settings when the item is dirty, when no shape exists yet,
 * or when a different nonzero mode is asked for. Clearing the dirty flag after a rebuild lets
 * later calls reuse the shape. The public properties without GraphXmlNonSerializableAttribute are
 * gathered once and drive XML serialization. The nested converter maps strings through
 * StyleManager and produces InstanceDescriptors for designer code.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using GrapeCity.QuaveRen.Chart.Globalization;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Rendering;
using GrapeCity.QuaveRen.Chart.Styling;
using System.Globalization;

namespace GrapeCity.QuaveRen.Chart
{
  [Serializable]
  [Editor("GrapeCity.QuaveRen.Chart.Win.Editors.StyleEditor, GrapeCity.QuaveRen.Chart.Win, Version=18.0.4.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
  [TypeConverter(typeof (PlaneItemConverter))]
  public sealed class PlaneItem : MouseEnabledItem
  {
    private const float MIN_WIDTH_VALUE = 0.0f;
    private const float MAX_WIDTH_VALUE = 100f;
    private Backdrop backdrop;
    private bool visible;
    private float width;
    /// <summary>
    /// Both cache fields are NonSerialized, so a deserialized item starts with no shape and mode 0,
    /// and builds a new shape on first use.
    /// </summary>
    [NonSerialized]
    private PlaneShape shape;
    [NonSerialized]
    private int shapeMode;
    private static readonly PropertyInfo[] AllProperties;

    /// <summary>
    /// The same precomputed list is returned whatever the context.
    /// </summary>
    internal override PropertyInfo[] __n7251274eafa01bbf49e54d46(GraphXmlSerializationContext context)
    {
      return PlaneItem.AllProperties;
    }

    public override object Clone()
    {
      // Assigning through the Backdrop setter makes the clone the parent of its own backdrop copy.
      // Resetting shape and mode forces the clone's first GetOrCreateShape call to build a fresh
      // shape.
      PlaneItem planeItem = (PlaneItem) base.Clone();
      planeItem.Backdrop = (Backdrop) this.backdrop.Clone();
      planeItem.shape = (PlaneShape) null;
      planeItem.shapeMode = 0;
      return (object) planeItem;
    }

    public PlaneItem()
      : this(new Backdrop(), true, 0.0f)
    {
    }

    public PlaneItem(AntiAliasMode antiAliasMode)
      : this(new Backdrop(), true, 0.0f, antiAliasMode)
    {
    }

    public PlaneItem(Backdrop backdrop)
      : this(backdrop, true, 0.0f)
    {
    }

    public PlaneItem(Backdrop backdrop, AntiAliasMode antiAliasMode)
      : this(backdrop, true, 0.0f, antiAliasMode)
    {
    }

    public PlaneItem(Backdrop backdrop, float width)
      : this(backdrop, true, width)
    {
    }

    public PlaneItem(Backdrop backdrop, float width, AntiAliasMode antiAliasMode)
      : this(backdrop, true, width, antiAliasMode)
    {
    }

    /// <summary>
    /// Goes through the setters, so Width is range-checked, the backdrop gets this item as parent,
    /// and the item starts dirty.
    /// </summary>
    public PlaneItem(Backdrop backdrop, bool visible, float width)
    {
      this.Backdrop = backdrop;
      this.Visible = visible;
      this.Width = width;
    }

    public PlaneItem(Backdrop backdrop, bool visible, float width, AntiAliasMode antiAliasMode)
      : base(antiAliasMode)
    {
      this.Backdrop = backdrop;
      this.Visible = visible;
      this.Width = width;
    }

    /// <summary>
    /// Assigns the fields directly, so none of the setter checks, parent attachment or dirty
    /// marking happen here.
    /// </summary>
    public PlaneItem(AntiAliasMode antiAliasMode, Backdrop backdrop, bool visible, float width, object contextMenu)
      : base(antiAliasMode)
    {
      this.backdrop = backdrop;
      this.visible = visible;
      this.width = width;
      this.ContextMenu = contextMenu;
    }

    public PlaneItem(string xml)
      : this(xml, (GraphXmlSerializationContext) null)
    {
    }

    public PlaneItem(string xml, GraphXmlSerializationContext context)
      : this()
    {
      XmlDocument document = new XmlDocument();
      document.XmlResolver = null;
      document.Load((TextReader) new StringReader(xml));
      // Defaults are applied first by this(). When no context is passed, a new FromXml-direction
      // context is built over the parsed document.
      this.FromXml(document.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, document, true, false));
    }

    [DefaultValue(0.0f)]
    [RefreshProperties(RefreshProperties.All)]
    [LocalizedDescription("Description_Wall_Width")]
    public float Width
    {
      get
      {
        return this.width;
      }
      set
      {
        // The range is inclusive: 0 and 100 are accepted, and 100.5 throws ArgumentException.
        if ((double) value < 0.0 || (double) value > 100.0)
          throw new ArgumentException(string.Format(strings.LocalizedString331, (object) value, (object) "Width", (object) 0.0f, (object) 100f), "Width");
        // Re-assigning the current width returns early, leaving the cached shape valid.
        if ((double) this.width == (double) value)
          return;
        this.width = value;
        ((IGraphItem) this).IsDirty = true;
      }
    }

    [LocalizedDescription("Description_Wall_Backdrop")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(typeof (Backdrop), "(Default)")]
    public Backdrop Backdrop
    {
      get
      {
        return this.backdrop;
      }
      set
      {
        this.backdrop = value;
        ((IGraphItem) value).AttachParent((IGraphItem) this);
      }
    }

    [DefaultValue(true)]
    [RefreshProperties(RefreshProperties.All)]
    [LocalizedDescription("Description_Wall_Visible")]
    public bool Visible
    {
      get
      {
        return this.visible;
      }
      set
      {
        // Marks the item dirty on every assignment, even of the same value, so the next
        // GetOrCreateShape rebuilds.
        this.visible = value;
        ((IGraphItem) this).IsDirty = true;
      }
    }

    internal PlaneShape GetOrCreateShape(AxisBase2 xAxis, AxisBase2 yAxis, int mode)
    {
      // Mode 0 never forces a rebuild on its own. If the cache was built for mode 1, a call with
      // mode 0 reuses it, while mode 2 rebuilds.
      if (((IGraphItem) this).IsDirty || this.shape == null || (mode != 0 && mode != this.shapeMode))
      {
        this.shape = new PlaneShape(xAxis, yAxis);
        this.shape.cio = this.Visible;
        // The mode-specific element comes from the Backdrop, because this item's own override of
        // that method throws.
        this.shape.fjn = (BackdropElement) this.Backdrop.__nbc07fdc0d074166add6118ab(mode);
        this.shape.fjs = this.Width;
        // The shape is linked back to this item only when mouse handling is needed.
        if (((IMouseEnabled) this).NeedMouseHandling())
          ((HandlerHost) this.shape).fcp = this;
        ((IGraphItem) this).IsDirty = false;
        this.shapeMode = mode;
        this.xd(this.shape);
      }
      this.xc(this.shape);
      return this.shape;
    }

    public override bool Equals(object obj)
    {
      if (obj is PlaneItem)
      {
        PlaneItem planeItem = (PlaneItem) obj;
        // Items are equal when anti-alias settings, backdrop, visibility and width match and they
        // share the same context menu reference.
        if (this.AASettingsEqual((MouseEnabledItem) planeItem) && this.Backdrop.Equals((object) planeItem.Backdrop) && (this.Visible.Equals(planeItem.Visible) && this.Width.Equals(planeItem.Width)))
          return this.ContextMenu == planeItem.ContextMenu;
        return false;
      }
      return base.Equals(obj);
    }

    public override int GetHashCode()
    {
      // Combines only backdrop, visibility and width, which equal items always share.
      return this.Backdrop.GetHashCode() ^ this.Visible.GetHashCode() ^ this.Width.GetHashCode();
    }

    internal override ElementBase __nbc07fdc0d074166add6118ab(int mode)
    {
      // Callers must ask the Backdrop for the element, as GetOrCreateShape does.
      throw new InvalidOperationException("GraphWall doesn't keep its aa settings");
    }

    internal override ElementBase GetPlaneLayout(int mode)
    {
      throw new InvalidOperationException("aa settings must not be applied to GraphWall");
    }

    static PlaneItem()
    {
      // Runs once per type, keeping only public instance properties without
      // GraphXmlNonSerializableAttribute.
      PlaneItem.AllProperties = typeof (PlaneItem).GetProperties(BindingFlags.Instance | BindingFlags.Public).Where<PropertyInfo>(pi => pi.GetCustomAttribute<GraphXmlNonSerializableAttribute>() == null).ToArray<PropertyInfo>();
    }

    [Browsable(false)]
    internal class PlaneItemConverter : TxExpandableObjectConverter
    {
      public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
      {
        // Shows Visible, then Width, then Backdrop in the property grid.
        return base.GetProperties(context, value, attributes).Sort(new string[3]
        {
          "Visible",
          "Width",
          "Backdrop"
        });
      }

      public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
      {
        if (sourceType == typeof (string))
          return true;
        return base.CanConvertFrom(context, sourceType);
      }

      public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
      {
        // A string is treated as a style name and looked up in StyleManager.
        if (value is string)
          return StyleManager.GetValue(typeof (PlaneItem), (string) value);
        return base.ConvertFrom(context, culture, value);
      }

      public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
      {
        if (destinationType == typeof (InstanceDescriptor))
          return true;
        return base.CanConvertTo(context, destinationType);
      }

      public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
      {
        if (destinationType == (Type) null)
          throw new ArgumentNullException("destinationType");
        // Strings come from StyleManager.GetName. Designer code uses the descriptor from
        // InstanceDescriptorFactory.afy, falling to the base converter when that returns null.
        if (destinationType == typeof (string) && value != null)
          return (object) StyleManager.GetName(value, (string) null);
        if (destinationType == typeof (InstanceDescriptor) && value != null)
        {
          InstanceDescriptor instanceDescriptor = InstanceDescriptorFactory.afy(value, typeof (PlaneItem));
          if (instanceDescriptor != null)
            return (object) instanceDescriptor;
        }
        return base.ConvertTo(context, culture, value, destinationType);
      }
    }
  }
}
