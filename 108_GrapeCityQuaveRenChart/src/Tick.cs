using System;
using System.Linq;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Rendering;
using GrapeCity.QuaveRen.Chart.Styling;

namespace GrapeCity.QuaveRen.Chart
{    /// <summary>
     /// The <see cref="Tick"/> class controls the tick lines and their display.
     /// </summary>
    [Serializable]
    [TypeConverter(typeof(TickConverter))]
    [Editor("GrapeCity.QuaveRen.Chart.Win.Editors.StyleEditor, GrapeCity.QuaveRen.Chart.Win, Version=18.0.4.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    public sealed class Tick : Item
    {
        /// <summary>
        /// Length is limited to the range 0 to 20, with both ends allowed.
        /// </summary>
        private const float MIN_TICKLEN_VALUE = 0.0f;
        private const float MAX_TICKLEN_VALUE = 20.0f;
        private Line line;
        private Line gridLine;
        private double step;
        private Single length;
        private bool visible;


        /// <summary>
        /// The cached rendering state and its version are not serialized. GetRenderState rebuilds
        /// them when they are missing.
        /// </summary>
        [NonSerialized]
        private GrapeCity.QuaveRen.Chart.Rendering.LineSettings cachedState;

        [NonSerialized]
        private int version;


        /// <summary>
        /// 	<para>Returns the clone version of the <see cref="object"/>.</para>
        /// </summary>
        /// <example>
        /// 	<code language="cs">
        /// // creates a clone of the original object.
        /// PropertyType propertyTypeClone = (PropertyType)originalPropertyType.Clone();
        /// </code>
        /// </example>
        /// <returns>
        /// 	<para>A cloned version of the object.</para>
        /// </returns>
        public override object Clone()
        {
            // The two lines are cloned separately, and the cache is reset so that the clone builds
            // its own state.
            Tick tick = (Tick)base.Clone();
            tick.Line = (Line)line.Clone();
            tick.GridLine = (Line)gridLine.Clone();
            tick.cachedState = null;
            tick.version = 0;
            return tick;
        }

        /// <summary>
        /// Public instance properties without GraphXmlNonSerializableAttribute. They are collected
        /// once per type in the static constructor.
        /// </summary>
        static readonly PropertyInfo[] AllProperties;
        static Tick()
        {
            AllProperties = typeof(Tick).GetProperties(BindingFlags.Instance | BindingFlags.Public)
                 .Where(pi => Attribute.GetCustomAttribute(pi, typeof(GraphXmlNonSerializableAttribute)) == null)
                 .ToArray();
        }

        internal override PropertyInfo[] GetSerializableProperties(GraphXmlSerializationContext context)
        {
            return AllProperties;
        }

        #region CONSTRUCTOR
        ///<summary>
        ///Represents the <see cref="Tick"/> class with specified data lines, grid lines, step, length, visible, and corresponding parameters.
        ///</summary>
        public Tick()
            : this(new Line(), new Line(), 1.0d, 5f, true)
        {

        }

        ///<summary>
        ///Represents the <see cref="Tick"/> class with two <see cref="Line"/> objects representing the data lines and grid lines.
        ///</summary>
        public Tick(double step)
            : this(new Line(), step, 3.0f)
        {
        }

        /// <summary>
        /// Represents the <see cref="Tick"/> class with specified <see cref="Line"/> class, tick step, and tick length.
        /// </summary>
        /// <param name="line"><see cref="Line"/> used for this tick.</param>
        /// <param name="step">the distance between two tick (in axis unit).</param>
        /// <param name="length">length of the tick line (in pixel).</param>
        public Tick(Line line, double step, Single length)
            : this(line, new Line(), step, length, true)
        {
        }

        /// <summary>
        /// Represents the <see cref="Tick"/> class with data line, grid line, step, length, and visible.
        /// </summary>
        /// <param name="line"><see cref="Line"/> used for tick lines.</param>
        /// <param name="gridLine"><see cref="Line"/> used for grid lines.</param>
        /// <param name="visible">True: visible.</param>
        public Tick(Line line, Line gridLine, double step, Single length, bool visible)
        {
            // The values go through the property setters, so a null line becomes a new Line, and a
            // negative step or out-of-range length throws. Visible is written to the field
            // directly.
            this.Line = line;
            this.GridLine = gridLine;
            this.Step = step;
            this.Length = length;
            this.visible = visible;
        }

        public Tick(string xml) : this(xml, null) { }
        /// <summary>
        /// Starts from the default values, then applies the XML from its root element. If no
        /// context is given, a FromXml context is created.
        /// </summary>
        public Tick(string xml, GraphXmlSerializationContext context) : this()
        {
            XmlDocument document = new XmlDocument();
            document.Load(new StringReader(xml));
            FromXml(document.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, document, true, false));
        }
        #endregion
        #region PROPERTIES
        /// <summary>
        /// 	<para>Gets or sets the line style of the tick in a chart.</para>
        /// </summary>
        [LocalizedDescription("Description_Tick_Line")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(typeof(Line), "(Default)")]
        public Line Line
        {
            get
            {
                return this.line;
            }
            set
            {
                // Null is replaced by a new default Line, so the Line property never returns null.
                Line line1 = value == null ? new Line() : value;
                if (this.line != line1)
                {
                    this.line = line1;
                    this.NotifyOnAnyPropertyChange(line1);
                }
            }
        }

        /// <summary>
        /// 	<para> Gets or sets the line style of the gird line in a chart.</para>
        /// </summary>
        [LocalizedDescription("Description_Tick_GridLine")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(typeof(Line), "(Default)")]
        public Line GridLine
        {
            get
            {
                return this.gridLine;
            }
            set
            {
                Line line1 = value == null ? new Line() : value;
                // The change is compared with the != operator, so a new line that compares equal
                // to the current one neither replaces it nor raises a notification.
                if (this.gridLine != line1)
                {
                    this.gridLine = line1;
                    this.NotifyOnAnyPropertyChange(line1);
                }
            }
        }

        /// <summary>
        /// 	<para>Gets or sets the distance between two nearest ticks in the axis utility (xml units).</para>
        /// </summary>
        [LocalizedDescription("Description_Tick_Step")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(1.0)]
        [TypeConverter(typeof(DoubleConverter))]
        public double Step
        {
            get
            {
                return this.step;
            }
            set
            {
                // Zero is allowed. Only negative values are rejected.
                if (value < 0.0)
                {
                    throw new ArgumentException(string.Format(Globalization.strings.LocalizedText332, value, "step"), "step");
                }

                if (this.step != value)
                {
                    this.step = value;
                    this.NotifyOnAnyPropertyChange(value);
                }
            }
        }
        /// <summary>
        /// 	<para>Gets or sets the length of the calibration.</para>
        /// </summary>
        [LocalizedDescription("Description_Tick_Length")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(5F)]
        public float Length
        {
            get
            {
                return this.length;
            }
            set
            {
                if (value < MIN_TICKLEN_VALUE || value > MAX_TICKLEN_VALUE)
                {
                    throw new ArgumentException(string.Format(Globalization.strings.LocalizedText331, value, "length", MIN_TICKLEN_VALUE, MAX_TICKLEN_VALUE), "length");
                }
                if (this.length != value)
                {
                    this.length = value;
                    this.NotifyOnAnyPropertyChange(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the visibility of the ticks.
        /// </summary>
        [LocalizedDescription("Description_Tick_Visible")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(true)]
        public bool Visible
        {
            get
            {
                return this.visible;
            }
            set
            {
                if (this.visible != value)
                {
                    this.visible = value;
                    this.NotifyOnAnyPropertyChange(value);
                }
            }
        }
        #endregion
        #region PUBLIC FUNCTIONS

        internal GrapeCity.QuaveRen.Chart.Rendering.LineSettings GetRenderState(int stateVersion)
        {
            // Non-short-circuit operators, so every condition is evaluated. A stateVersion of 0
            // never forces a rebuild on its own, while any other value that differs from the
            // stored version does.
            if (((IGraphItem)this).IsDirty | this.cachedState == null
                    | (stateVersion != 0 & stateVersion != this.version))
            {
                this.cachedState = new GrapeCity.QuaveRen.Chart.Rendering.LineSettings();
                // The tick values are copied into LineSettings fields: the grid line as EndLine, the
                // tick line as StartLine, the step as Offset and the length as LineWidth.
                this.cachedState.EndLine = this.GridLine;
                this.cachedState.StartLine = this.Line;
                this.cachedState.Offset = this.Step;
                this.cachedState.LineWidth = this.Length;
                this.cachedState.IsVisible = this.Visible;

                ((IGraphItem)this).IsDirty = false;
                this.version = stateVersion;
            }
            return this.cachedState;
        }

        #endregion

        #region Equals and GetHashCode implementation
        public override bool Equals(object obj)
        {
            if (obj is Tick)
            {
                Tick tick = (Tick)obj;
                // Uses the same five values as GetHashCode, so equal ticks always produce equal
                // hashes.
                return this.Line.Equals(tick.Line)
                && this.GridLine.Equals(tick.GridLine)
                && this.Step.Equals(tick.Step)
                && this.Length.Equals(tick.Length)
                && this.Visible.Equals(tick.Visible);
            }
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return this.Line.GetHashCode() ^ this.GridLine.GetHashCode() ^ this.Step.GetHashCode()
                ^ this.Length.GetHashCode() ^ this.Visible.GetHashCode();
        }
        #endregion

        #region Type converter
        [Browsable(false)]
        internal sealed class TickConverter : TxExpandableObjectConverter
        {

#pragma warning disable CA1047 // Make overrides consistent
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                if (sourceType == typeof(string))
                    return true;
                return base.CanConvertFrom(context, sourceType);
            }
#pragma warning restore CA1047 // Make overrides consistent

#pragma warning disable CA1047 // Make overrides consistent
            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                // Strings are looked up as style names through StyleManager, not parsed.
                if (value is string)
                    return StyleManager.GetValue(typeof(Tick), (string)value);

                return base.ConvertFrom(context, culture, value);
            }
#pragma warning restore CA1047 // Make overrides consistent

#pragma warning disable CA1047 // Make overrides consistent
            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
                {
                    return true;
                }

                return base.CanConvertTo(context, destinationType);
            }
#pragma warning restore CA1047 // Make overrides consistent

#pragma warning disable CA1047 // Make overrides consistent
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == null)
                    throw new ArgumentNullException("destinationType");

                if (destinationType == typeof(string) && value != null)
                    return StyleManager.GetName(value, null);

                if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor) && value != null)
                {
                    
                    // If the factory returns null, conversion falls back to the base converter.
                    InstanceDescriptor id = ConverterHelper.knb(value, typeof(Tick));
                    if (id != null)
                        return id;

                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
#pragma warning restore CA1047 // Make overrides consistent
        }
        #endregion
    }
}
