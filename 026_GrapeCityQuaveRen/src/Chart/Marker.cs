namespace GrapeCity.QuaveRen.Chart
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;
    using System.Drawing.Design;
    using System.Globalization;
    using System.Linq;
    using System.Xml;
    using GrapeCity.QuaveRen.Chart.Globalization;
    using GrapeCity.QuaveRen.Chart.Graphics;
    using GrapeCity.QuaveRen.Chart.Styling;

    /// <summary>
    /// The class that defines the data marker.
    /// </summary>
    [
    TypeConverter(typeof(Marker.Converter)),
    Editor(typeof(StyleEditor), typeof(UITypeEditor)),
    Serializable
    ]
    public sealed class Marker : MouseEnabledItem
    {
        private const float MIN_SIZE_VALUE = 0.0f;
        private const float MAX_SIZE_VALUE = 500.0f;
        private const float MIN_FACTOR_VALUE = 0.0f;
        private const float MAX_FACTOR_VALUE = 100.0f;
        #region Private members
        private int size;
        private MarkerStyle style;
        private Backdrop backdrop;
        private Line line;
        private LabelInfo label;
        [NonSerialized]
        private GrapeCity.QuaveRen.Chart.Core.Objects.Marker coreMarker;
        [NonSerialized]
        private int curGeneration;
        #endregion

        /// <summary>
        /// Each sub-object is cloned and reattached through its setter, so the copy never shares
        /// Backdrop, Line or Label with the original. The cached core marker and generation are
        /// cleared so the copy builds its own core object the first time it is used.
        /// </summary>
        public override object Clone()
        {
            var clone = (Marker)base.Clone();
            clone.Backdrop = (Backdrop)backdrop.Clone();
            clone.Line = (Line)line.Clone();
            clone.Label = (LabelInfo)label.Clone();
            clone.coreMarker = null;
            clone.curGeneration = 0;
            return clone;
        }

        #region Constructors
        /// <summary>
        /// Default constructor.
        /// </summary>
        public Marker() : this(10, MarkerStyle.Triangle, new Backdrop(), new Line(), new LabelInfo())
        {
        }

        /// <summary>
        /// Constructs an instance of the <see cref="Marker"/> class with the specified 
        /// <see cref="AntiAliasMode"/> values.
        /// </summary>
        /// <param name="antiAliasMode"><see cref="AntiAliasMode"/> value that defines antialiasing mode.</param>
        public Marker(AntiAliasMode antiAliasMode) : this(5, MarkerStyle.Triangle, new Backdrop(), new Line(), new LabelInfo(), antiAliasMode)
        {
        }

        /// <summary>
        /// Defaults to 1.0; only the six-argument constructor and the LabelDistanceFactor setter
        /// change it. The other constructors leave it at 1.0.
        /// </summary>
        float labelDistanceFactor = 1.0f;
        /// <summary>
        /// Initializes a new instance of the Marker class using the specified size, style,
        /// line, label, and backdrop.
        /// </summary>
        /// <param name="size">The size, in pixels.</param>
        /// <param name="style">MarkerStyle value specifying marker style.</param>
        /// <param name="backdrop">Backdrop object.</param>
        /// <param name="line">Line object.</param>
        /// <param name="label">Label property.</param>
        public Marker(int size, MarkerStyle style, Backdrop backdrop, Line line, LabelInfo label)
        {
            // Assigning through the properties runs the range and enum checks, so invalid
            // arguments throw here. Each sub-object also gets this marker attached as its parent.
            // A null backdrop, line or label fails inside its setter when AttachParent is called.
            this.Size = size;
            this.Style = style;
            this.Backdrop = backdrop;
            this.Line = line;
            this.Label = label;
        }

        /// <summary>
        /// Initializes a new instance of the Marker class using the specified size, style,
        /// line, label, and backdrop.
        /// </summary>
        /// <param name="size">The size, in pixels.</param>
        /// <param name="style">MarkerStyle value specifying marker style.</param>
        /// <param name="backdrop">Backdrop object.</param>
        /// <param name="line">Line object.</param>
        /// <param name="label">Label property.</param>
        /// <param name="labelDistanceFactor">Label distance factor.</param>
        public Marker(int size, MarkerStyle style, Backdrop backdrop, Line line, LabelInfo label, float labelDistanceFactor)
        {
            this.Size = size;
            this.Style = style;
            this.Backdrop = backdrop;
            this.Line = line;
            this.Label = label;
            this.LabelDistanceFactor = labelDistanceFactor;
        }

        /// <summary>
        /// Same as the five-argument constructor, but passes the antialias mode to the base class.
        /// The single-argument AntiAliasMode constructor uses this one with size 5 rather than the
        /// default 10.
        /// </summary>
        public Marker(int size, MarkerStyle style, Backdrop backdrop, Line line, LabelInfo label, AntiAliasMode antiAliasMode)
            : base(antiAliasMode)
        {
            this.Size = size;
            this.Style = style;
            this.Backdrop = backdrop;
            this.Line = line;
            this.Label = label;
        }

        /// <summary>
        /// Initializes a new instance of the Marker class using the specified xml.
        /// </summary>
        /// <param name="xml">Xml to initialize object from.</param>
        public Marker(string xml)
            : this(xml, null)
        {
        }

        /// <summary>
        /// Starts from the default marker and then overlays whatever FromXml reads from the first
        /// node. XmlResolver is null so external entities and DTDs are not fetched while loading.
        /// When no context is given, a FromXml context is built over this document.
        /// </summary>
        public Marker(string xml, GraphXmlSerializationContext context)
            : this()
        {
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.Load(new System.IO.StringReader(xml));
            FromXml(document.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, document, true, false));
        }

        #endregion

        #region Properties

        /// <summary>
        /// The size of the marker in pixels.
        /// </summary>
        [
        SRDescription("Marker_Size"),
        DefaultValue(10),
        RefreshProperties(RefreshProperties.All)
        ]
        public int Size
        {
            get { return this.size; }
            set
            {
                // The limits are floats, so the int is compared as a float. Both ends are
                // inclusive: 0 and 500 are accepted, and -1 or 501 throw.
                if (value < MIN_SIZE_VALUE || value > MAX_SIZE_VALUE)
                {
                    throw new ArgumentException(SR.GetString("Exception_Argument_InvalidRange", value, "Size", MIN_SIZE_VALUE, MAX_SIZE_VALUE), "Size");
                }
                // IsDirty is raised only on a real change, so setting the same value does not
                // force the core marker to be rebuilt.
                if (this.size != value)
                {
                    this.size = value;
                    ((IGraphItem)this).IsDirty = true;
                }
            }
        }

        /// <summary>
        /// The MarkerStyle value specifying marker style.
        /// </summary>
        [
        SRDescription("Marker_Style"),
        DefaultValue(typeof(MarkerStyle), "Triangle"),
        RefreshProperties(RefreshProperties.All)
        ]
        public MarkerStyle Style
        {
            get { return this.style; }
            set
            {
                // Rejects integers cast to MarkerStyle that are not named members, for example
                // (MarkerStyle)999. This matters because ToCoreObject casts the style straight to
                // the core MarkerType.
                if (!Enum.IsDefined(typeof(MarkerStyle), value))
                {
                    throw new InvalidEnumArgumentException("MarkerStyle", (int)value, typeof(MarkerStyle));
                }
                if (this.style != value)
                {
                    this.style = value;
                    ((IGraphItem)this).IsDirty = true;
                }
            }
        }

        /// <summary>
        /// The Backdrop object defining marker representation.
        /// </summary>
        [
        SRDescription("Marker_Backdrop"),
        DefaultValue(typeof(Backdrop), "(Default)"),
        RefreshProperties(RefreshProperties.All)
        ]
        public Backdrop Backdrop
        {
            get { return this.backdrop; }
            set
            {
                // These setters do not compare with the old value and do not set IsDirty
                // themselves. Attaching the parent is what links the sub-object to this marker.
                this.backdrop = value;
                ((IGraphItem)value).AttachParent(this);
            }
        }

        /// <summary>
        /// The line object defining visual properties for a line.
        /// </summary>
        [
        SRDescription("Marker_Line"),
        DefaultValue(typeof(Line), "(Default)"),
        RefreshProperties(RefreshProperties.All)
        ]
        public Line Line
        {
            get { return this.line; }
            set
            {
                this.line = value;
                ((IGraphItem)value).AttachParent(this);
            }
        }

        /// <summary>
        /// The LabelInfo object defining label properties.
        /// </summary>
        [
        SRDescription("Marker_Label"),
        DefaultValue(typeof(LabelInfo), "(Default)"),
        RefreshProperties(RefreshProperties.All)
        ]
        public LabelInfo Label
        {
            get { return this.label; }
            set
            {
                this.label = value;
                ((IGraphItem)value).AttachParent(this);
            }
        }

        /// <summary>
        /// Label distance factor. Distance from node center where label should be drawn.
        /// Factor value relates to marker size.
        /// </summary>
        [
        SRDescription("Marker_LabelDistanceFactor"),
        DefaultValue(1.0f),
        RefreshProperties(RefreshProperties.All)
        ]
        public float LabelDistanceFactor
        {
            get { return this.labelDistanceFactor; }
            set
            {
                // Inclusive range from 0 to 100. It throws ArgumentOutOfRangeException, while Size
                // throws ArgumentException.
                if (value < MIN_FACTOR_VALUE || value > MAX_FACTOR_VALUE)
                {
                    throw new ArgumentOutOfRangeException(SR.GetString("Exception_Argument_InvalidRange", value, "LabelDistanceFactor", MIN_FACTOR_VALUE, MAX_FACTOR_VALUE), "LabelDistanceFactor");
                }
                if (labelDistanceFactor != value)
                {
                    labelDistanceFactor = value;
                    ((IGraphItem)this).IsDirty = true;
                }
            }
        }

        #endregion

        /// <summary>
        /// Returns a cached core marker and rebuilds it only when needed. A rebuild happens when
        /// this item is dirty, when nothing is cached yet, or when a nonzero generation differs
        /// from the one used for the last build. Generation 0 never forces a rebuild on its own.
        /// Antialias settings are applied on every call, even when the cache is reused.
        /// </summary>
        internal override GrapeCity.QuaveRen.Chart.Core.Objects.CoreObject ToCoreObject(int generation)
        {
            if (((IGraphItem)this).IsDirty || coreMarker == null
                || (generation != 0 && generation != curGeneration))
            {
                coreMarker = new GrapeCity.QuaveRen.Chart.Core.Objects.Marker();

                coreMarker.Size = size;
                // Direct numeric cast, so the MarkerStyle values must line up one-to-one with the
                // core MarkerType values.
                coreMarker.Type = (GrapeCity.QuaveRen.Chart.Core.Objects.Marker.MarkerType)style;
                coreMarker.Backdrop = (GrapeCity.QuaveRen.Chart.Core.Objects.Backdrop)backdrop.GetCoreObject(generation);
                // The Line object itself is handed over without conversion, unlike Backdrop and
                // Label.
                coreMarker.Line = line;
                coreMarker.Label = (GrapeCity.QuaveRen.Chart.Core.Objects.Label)label.ToCoreObject(generation);
                coreMarker.LabelDistanceFactor = LabelDistanceFactor;
                coreMarker.Visible = true;

                // A mouse handler is attached only when mouse handling is needed, so a core marker
                // built earlier keeps whatever state it had until the next rebuild.
                if (((IMouseEnabled)this).NeedMouseHandling())
                {
                    coreMarker.ControlMouseHandler = this;
                }

                ((IGraphItem)this).IsDirty = false;
                // Remembers the generation so that a later call with the same nonzero generation
                // reuses this core marker.
                curGeneration = generation;
            }
            ApplyAASettingsToCoreObject(coreMarker);
            return coreMarker;               
        }
   
        /// <summary>
        /// Compares antialias settings, size, factor, style and every sub-object by value. For
        /// non-Marker objects it falls back to base.Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is Marker)
            {
                Marker other = (Marker)obj;
                return
                    AASettingsEqual(other) &&
                    this.Size.Equals(other.Size) &&
                    this.LabelDistanceFactor.Equals(other.LabelDistanceFactor) &&
                    this.Style.Equals(other.Style) &&
                    this.Backdrop.Equals(other.Backdrop) && this.Line.Equals(other.Line) && this.Label.Equals(other.Label);
            }
            return base.Equals(obj);
        }

        /// <summary>
        /// Antialias settings are left out of the hash, which stays consistent with Equals because
        /// equal markers still produce equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            return
                this.Size.GetHashCode() ^ this.Style.GetHashCode() ^
                this.Backdrop.GetHashCode() ^ this.Line.GetHashCode() ^
                this.Label.GetHashCode() ^ this.LabelDistanceFactor.GetHashCode();
        }

        /// <summary>
        /// Internal converter class for visualization in PropertyGrid, CodeDOM support and
        /// specialized serialization of the underlying object to InitializeComponent.
        /// </summary>
        [Browsable(false)]
        internal sealed class Converter : TxExpandableObjectConverter
        {
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                if (sourceType == typeof(string))
                {
                    return true;
                }
                return base.CanConvertFrom(context, sourceType);
            }

            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                if (value is string)
                {
                    // A string is treated as a style name and resolved through StyleManager, not
                    // parsed as property values.
                    return StyleManager.GetValue(typeof(Marker), (string)value);
                }
                return base.ConvertFrom(context, culture, value);
            }

            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                if (destinationType == typeof(InstanceDescriptor))
                {
                    return true;
                }
                return base.CanConvertTo(context, destinationType);
            }

            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == null)
                {
                    throw new ArgumentNullException("destinationType");
                }
                if (destinationType == typeof(string) && value != null)
                {
                    return StyleManager.GetName(value, null);
                }
                if (destinationType == typeof(InstanceDescriptor) && value != null)
                {
                    // Used for designer code generation. If no suitable constructor is found, it
                    // falls through to the base converter.
                    InstanceDescriptor id = Util.GetBestConstructor(value, typeof(Marker));
                    if (id != null)
                    {
                        return id;
                    }
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }
}
