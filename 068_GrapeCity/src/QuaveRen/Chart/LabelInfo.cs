/*
 * Describes how the text label on a series item looks and turns that description into a drawable
 * element. Each sub-object (border line, backdrop and font) is attached to the label as its parent
 * when assigned. Each assignment of Format or Alignment marks the label dirty, and a new Format is
 * validated against the control's data source. DrawCore builds an AlignedTextElement from the
 * current settings and reuses it until the label is dirty or a different nonzero id is requested.
 * The nested converter maps strings to and from named styles through StyleManager, and supports
 * InstanceDescriptor output for designer code generation.
 */
namespace GrapeCity.QuaveRen.Chart
{
  using System;
  using System.ComponentModel;
  using System.Xml;
  using GrapeCity.QuaveRen.Chart.Core.Objects;
  using GrapeCity.QuaveRen.Chart.Graphics;
  using GrapeCity.QuaveRen.Chart.Styling;
  using Rendering;

    /// <summary>
    /// Contains format and appearance information for the text that appears on the series item.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(LabelInfo.LabelInfoConverter))]
    [Editor("GrapeCity.QuaveRen.Chart.Win.Editors.StyleEditor, GrapeCity.QuaveRen.Chart.Win, Version=15.0.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    public sealed class LabelInfo : DrawCustomizableItem
  {
    private Line border;
    private Backdrop backdrop;
    private FontInfo font;
    private string format;
    private Alignment alignment;
    /// <summary>
    /// When not null, DrawCore uses this as the label text instead of format. Equals and
    /// GetHashCode ignore it.
    /// </summary>
    private string internalFormat;

    /// <summary>
    /// This matches the text of the DefaultValue attribute on Format. The parameterless
    /// constructors take their format from StringTable instead.
    /// </summary>
    internal const string DEFAULT_FORMAT = "{Value}";

    /// <summary>
    /// The cache fields are not serialized. A deserialized label therefore has a null cachedObject,
    /// and DrawCore rebuilds the element on the first draw.
    /// </summary>
    [NonSerialized]
    private AlignedTextElement cachedObject;
    [NonSerialized]
    private int cachedID;

    /// <summary>
    /// Clones the LabelInfo object.
    /// </summary>
    /// <overloads>
    /// Clones the LabelInfo object.
    /// </overloads>
    /// <returns>A clone of this LabelInfo object.</returns>
    public override object Clone()
    {
      // The sub-objects are cloned and assigned through the setters, so the copies are attached to
      // the new label as their parent. Clearing the cache makes the clone build its own element
      // instead of returning the original's.
      LabelInfo res = (LabelInfo)base.Clone();
      res.Border = (Line)this.border.Clone();
      res.Backdrop = (Backdrop)this.backdrop.Clone();
      res.Font = (FontInfo)this.font.Clone();
      res.cachedObject = null;
      res.cachedID = 0;
      return res;
    }

    /// <include file='doc\LabelInfo.uex' path='docs/doc[@for="LabelInfo.LabelInfo()"]/*' />
    public LabelInfo() : this(new Line(), new Backdrop(), new FontInfo(),
      StringTable.GetString(35388), Alignment.Bottom)
    {
    }

    /// <include file='doc\LabelInfo.uex' path='docs/doc[@for="LabelInfo.LabelInfo(AntiAliasMode)"]/*' />
    public LabelInfo(AntiAliasMode antiAliasMode)
      : this(new Line(), new Backdrop(), new FontInfo(), StringTable.GetString(35396), Alignment.Bottom, antiAliasMode)
    {
    }

    /// <include file='doc\LabelInfo.uex' path='docs/doc[@for="LabelInfo.LabelInfo(Line,Backdrop,FontInfo,String,Alignment)"]/*' />
    public LabelInfo(Line border,
      Backdrop backdrop,
      FontInfo font,
      string format,
      Alignment alignment)
    {
      // Each value is assigned through its property, so each sub-object gets this label as parent
      // and the format goes through validation before the label is used.
      this.Border = border;
      this.Backdrop = backdrop;
      this.Font = font;
      this.Format = format;
      this.Alignment = alignment;
    }

    /// <include file='doc\LabelInfo.uex' path='docs/doc[@for="LabelInfo.LabelInfo(Line,Backdrop,FontInfo,String,Alignment,AntiAliasMode)"]/*' />
    public LabelInfo(Line border,
      Backdrop backdrop,
      FontInfo font,
      string format,
      Alignment alignment,
      AntiAliasMode antiAliasMode) : base(antiAliasMode)
    {
      // This is the same sequence as the five-argument constructor; the only difference is that
      // the anti-alias mode goes to the base constructor first.
      this.Border = border;
      this.Backdrop = backdrop;
      this.Font = font;
      this.Format = format;
      this.Alignment = alignment;
    }

    public LabelInfo(string xml)
      : this(xml, null)
    {
    }
    public LabelInfo(string xml, GraphXmlSerializationContext context)
      : this()
    {
      // Only the root element of the parsed document is read, so the label element must be the
      // document's root; malformed XML throws from Load before any property changes.
      var doc = new XmlDocument();
      doc.Load(new System.IO.StringReader(xml));
      // When no context is passed, a new FromXml context is built over the same parsed document.
      this.FromXml(doc.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false));
    }

    /// <include file='doc\LabelInfo.uex' path='docs/doc[@for="LabelInfo.Border"]/*' />
    [LocalizedDescription("Description_Label_Border")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(typeof(Line), "(Default)")]
    public Line Border
    {
      get { return this.border; }
      set
      {
        // The new object is attached as a child. The object it replaces is not detached here.
        this.border = value;
        ((IGraphItem)value).AttachParent(this);
      }
    }

    /// <include file='doc\LabelInfo.uex' path='docs/doc[@for="LabelInfo.Backdrop"]/*' />
    [LocalizedDescription("Description_Label_Backdrop")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(typeof(Backdrop), "(Default)")]
    public Backdrop Backdrop
    {
      get { return this.backdrop; }
      set
      {
        this.backdrop = value;
        ((IGraphItem)value).AttachParent(this);
      }
    }

    /// <include file='doc\LabelInfo.uex' path='docs/doc[@for="LabelInfo.Font"]/*' />
    [LocalizedDescription("Description_Label_Font")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(typeof(FontInfo), "(Default)")]
    public FontInfo Font
    {
      get { return this.font; }
      set
      {
        this.font = value;
        ((IGraphItem)value).AttachParent(this);
      }
    }

    /// <include file='doc\LabelInfo.uex' path='docs/doc[@for="LabelInfo.Format"]/*' />
    [LocalizedDescription("Description_Label_Format")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue("{Value}")]
    public string Format
    {
      get { return this.format; }
      set
      {
        // The previous value is kept so that a rejected format can be restored. On an
        // ArgumentException the label keeps its old format, the exception is rethrown, and the
        // label is not marked dirty.
        string old = this.format;
        this.format = value;
        try
        {
          this.CheckPropertiesValidity();
        }
        catch (ArgumentException e)
        {
          this.format = old;
          throw e;
        }
        ((IGraphItem)this).IsDirty = true;
      }
    }

    /// <summary>
    /// Setting this does not mark the label dirty. A cached element keeps its old text until
    /// something else triggers a rebuild in DrawCore.
    /// </summary>
    internal string InternalFormat
    {
      get { return this.internalFormat; }
      set { this.internalFormat = value; }
    }

    /// <include file='doc\LabelInfo.uex' path='docs/doc[@for="LabelInfo.Alignment"]/*' />
    [LocalizedDescription("Description_Label_Alignment")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(Alignment.Bottom)]
    public Alignment Alignment
    {
      get { return this.alignment; }
      set
      {
        // No enum range check is made here. Each assignment marks the label dirty, even when the
        // value is unchanged.
        this.alignment = value;
        ((IGraphItem)this).IsDirty = true;
      }
    }

    /// <summary>
    /// The format is checked against the control's current data source by Series.LabelFormatter. An
    /// ArgumentException thrown here is what the Format setter catches to roll back.
    /// </summary>
    protected override void CheckPropertiesValidityImpl(ISharpGraph control) {
      var ds = control.DataSource;
      Series.LabelFormatter.ValidateFormatString(this.Format, ds);
    }

    /// <summary>
    /// Lets property grids and designers turn a style name into a LabelInfo and back. It also
    /// allows a LabelInfo to be emitted as an InstanceDescriptor.
    /// </summary>
    [Browsable(false)]
    internal class LabelInfoConverter : TxExpandableObjectConverter
    {
      public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
      {
        return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
      }
      public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
      {
        // A string is treated as a style name and resolved through StyleManager. Any other value
        // goes to the base converter.
        return value is string ? StyleManager.GetValue(typeof(LabelInfo), (string)value) :
          base.ConvertFrom(context, culture, value);
      }
      public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
      {
        return destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor) ||
          base.CanConvertTo(context, destinationType);
      }
      public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
      {
        // A null destination type throws. A non-null value converts to a string as its style name.
        // For InstanceDescriptor, the helper result is used when it is not null; all other cases
        // go to the base converter.
        if (destinationType == null)
          throw new ArgumentNullException(StringTable.GetString(35404));
        if (destinationType == typeof(string) && value != null)
          return StyleManager.GetName(value, null);
        if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor) && value != null)
        {
          var res = ConverterHelper.knb(value, typeof(LabelInfo));
          if (res != null)
            return res;
        }
        return base.ConvertTo(context, culture, value, destinationType);
      }
    }

    internal override ElementBase DrawCore(int id)
    {
      // The element is rebuilt when the label is dirty, has never been drawn, or is asked for a
      // nonzero id different from the cached one. Example: after drawing with id 3, a call with id
      // 0 or 3 reuses the element, while id 5 rebuilds it.
      if (((IGraphItem)this).IsDirty || this.cachedObject == null || (id != 0 && id != this.cachedID))
      {
        this.cachedObject = new AlignedTextElement()
        {
          Line = this.border,
          Placement = (BackdropElement)this.backdrop.__nbc07fdc0d074166add6118ab(id),
          Style = this.font.GetSnapshot(id),
          Text = this.InternalFormat ?? this.format,
          Alignment = (Core.Objects.Alignment)this.alignment
        };
        ((IGraphItem)this).IsDirty = false;
        // The id is stored even when it is 0. A later call with id 7 then differs from it and
        // causes a rebuild.
        cachedID = id;
      }

      // The anti-alias mode is applied on every call, including calls that return the cached
      // element.
      ApplyAntiAliasMode(this.cachedObject);
      return this.cachedObject;
    }

    /// <summary>
    /// Gets a value indicating whether the current object is equal to the object passed as a parameter.
    /// </summary>
    /// <param name="obj">Object to be compared with the current one.</param>
    /// <returns>True if the objects are equal, otherwise false.</returns>
    public override bool Equals(object obj)
    {
      // Two labels are equal when border, backdrop, font, format and alignment are all equal. For
      // any other object type, the base comparison decides.
      var ol = obj as LabelInfo;
      if (ol != null)
        return this.Border.Equals(ol.Border) &&
          this.Backdrop.Equals(ol.Backdrop) &&
          this.Font.Equals(ol.Font) &&
          this.Format.Equals(ol.Format) &&
          this.Alignment.Equals(ol.Alignment);

      return base.Equals(obj);
    }

    /// <summary>
    /// Serves as a hash function.
    /// </summary>
    /// <returns>Hashcode of the object.</returns>
    public override int GetHashCode()
    {
      // The hash XORs the same five properties that Equals compares, so equal labels give equal
      // hashes.
      return Border.GetHashCode() ^ Backdrop.GetHashCode() ^ Font.GetHashCode() ^
        Format.GetHashCode() ^ Alignment.GetHashCode();
    }
  }
}
