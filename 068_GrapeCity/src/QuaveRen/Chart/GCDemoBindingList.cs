namespace GrapeCity.QuaveRen.Chart {
  using System;
  using GrapeCity.QuaveRen.Chart.Rendering;

  /// <summary>
  /// Represent range validator for numeric values. Inherited from <see cref="ICustomPropertyValueValidator"/> interface.
  /// </summary>
  /// <example>
  /// <para>
  ///  There are two ways of creating a validator: using code, or using a design-time instantiation.
  ///  The latter is defined in the associated type converter class.
  ///</para>
  ///   <para>
  /// The first way is to use a constructor of the validator.
  /// </para>
  /// <code>
  /// Value = new NumericRangeValidator( 0.0, 2, false );
  /// </code>
  /// </example>
  [Serializable]
  [System.ComponentModel.TypeConverter(typeof(NumericRangeValidatorConverter))]
  public sealed class NumericRangeValidator :ICustomPropertyValueValidator 
        {
      #region Fields

      private readonly double _min;
      private readonly double _max;
      private double _delta;

      #endregion

      #region Constructors

      /// <summary>
      /// Initializes the values for <see cref="Min"/>, <see cref="Max"/>, and <see cref="Delta"/> lower boundaries. Upper boundary will be set to <see cref="double.MaxValue"/>.
      /// </summary>
      /// <param name="min">Lower boundary</param>
      /// <param name="isInclusive">true if inclusive boundaries allowed otherwise false.</param>
      public NumericRangeValidator( double min, bool isInclusive ) {
          _min = min;
          _max = double.MaxValue;

          SetInclusive( isInclusive );
      }

      /// <summary>
      /// Initializes the values for <see cref="Min"/>, <see cref="Max"/>, and <see cref="Delta"/> lower and upper boundaries.
      /// </summary>
      /// <param name="min">Lower boundary.</param>
      /// <param name="max">Upper boundary.</param>
      /// <param name="isInclusive">true if inclusive boundaries allowed, otherwise false.</param>
      public NumericRangeValidator( double min,  double max, bool isInclusive ) {
          _min = min;
          _max = max;

          SetInclusive( isInclusive );
      }

      #endregion

      #region Properties

      /// <summary>
      /// Gets lower boundary value.
      /// </summary>
      public double Min {
          get {
              return _min;
          }
      }

      /// <summary>
      /// Gets upper boundary value.
      /// </summary>
      public double Max {
          get {
              return _max;
          }
      }

      /// <summary>
      /// Gets delta value.
      /// </summary>
      public double Delta {
          get {
              return _delta;
          }
      }
      #endregion

      #region Methods

      /// <summary>
      /// Set inclusion of boundary values, depends on <paramref name="isInclusive"/> parameter.
      /// True if inclusive boundary values allowed, <see cref="Delta"/> Is set to 0.
      /// False if inclusive boundary values are not allowed, <see cref="Delta"/> Is set to<see cref="double.Epsilon"/>.
      /// </summary>
      /// <param name="isInclusive">Inclusion/exclusion flag.</param>
      private void SetInclusive( bool isInclusive ) {
          // Delta is the only record of inclusiveness; the converter rebuilds the flag as Delta ==
          // 0, so any other delta value would be persisted as exclusive.
          if (isInclusive) {
              _delta = 0;
          }
          else {
              _delta = double.Epsilon;
          }
      }

      /// <summary>
      /// Validates the value agains the boundary values.
      /// </summary>
      /// <param name="value">Value to validate.</param>
      /// <exception cref="ArgumentException">Value is less than lower boundary or more than upper boundary if exclusive boundary values are not allowed. Less or equal than lower boundary or more or equal upper boundary if inclusive values are allowed.</exception>
      public void Validate( object value ) {
          // Any IConvertible input is accepted; strings are parsed with the invariant culture, so
          // "1,5" does not read as 1.5, and an unconvertible value throws FormatException or
          // InvalidCastException rather than ArgumentException.
          double val = Convert.ToDouble( value, System.Globalization.CultureInfo.InvariantCulture );
          // With exclusive bounds Delta is nonzero and the boundary value itself is rejected; for
          // min 2.0 the value 2.0 fails.
          if (val < _min || (_delta != 0 && val == _min)) {
              // The extra phrase is appended only when Delta is zero, that is, only for inclusive
              // bounds, so the message differs between inclusive and exclusive validators.
              throw new ArgumentException( StringTable.GetString( 34792 ) + ( _delta == 0 ? StringTable.GetString( 34562 ) : string.Empty ) + StringTable.GetString( 34568 ) + _min.ToString() );
          }
          // The same applies at the top: an exclusive upper bound such as 10.0 rejects 10.0.
          if (val > _max || (_delta != 0 && val == _max)) {
              throw new ArgumentException( StringTable.GetString( 34578 ) + ( _delta == 0 ? StringTable.GetString( 34562 ) : string.Empty ) + StringTable.GetString( 34568 ) + _max.ToString() );
          }
      }

      /// <summary>
      /// Returns first valid value.
      /// </summary>
      /// <returns>Some valid value of the corresponding type.</returns>
      public object GetAnyValidValue(){
          // Zero is tried first because it satisfies most ranges; for example min 0.0 inclusive
          // returns 0 at once.
          try{
              Validate(0);
              return 0;
          }
          catch(ArgumentException){
                        }
            // For inclusive bounds a finite boundary is itself valid, so Min is returned without
            // further checks, then Max, and 0 if both are unbounded.
            if (_delta == 0) {
              if (_min != double.MinValue) {
                 return _min;
              }
              if (_max != double.MaxValue) {
                 return _max;
              }
              return 0;
           }
            
           // For exclusive bounds the boundary itself is rejected, so one
           // unit inward is tried; for min 0.0 and max 10.0 this yields 1.0.
           if (_min != double.MinValue) {
               double valMin = _min + 1;
              try{
                  Validate(valMin);
                  return valMin;
              }
              catch(ArgumentException){
                            }
           }

           // Reached when Min + 1 fails, for example when the range is narrower than one unit
           // above Min; Max - 1 is tried the same way.
           if (_max != double.MaxValue) {
                double valMax = _max - 1;
              try{
                  Validate(valMax);
                  return valMax;
              }
              catch(ArgumentException){
                            }

           }
            // The midpoint is returned without validation; with min 0.2 and max 0.8 exclusive it
            // gives 0.5, and with both bounds at their extreme defaults the sum is zero and the
            // result is 0.
            return (_min + _max)/2;
      }
      #endregion

      #region Converter

      internal sealed class NumericRangeValidatorConverter : System.ComponentModel.TypeConverter
       {
          public override bool CanConvertTo( System.ComponentModel.ITypeDescriptorContext context, Type destinationType ) {
              if (destinationType == typeof( System.ComponentModel.Design.Serialization.InstanceDescriptor )) {
                  return true;
              }
              return base.CanConvertTo( context, destinationType );
          }

          public override object ConvertTo( System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType ) {
              System.ComponentModel.Design.Serialization.InstanceDescriptor instanceDescriptor;

              bool isInstanceDescriptorRequested = destinationType == typeof( System.ComponentModel.Design.Serialization.InstanceDescriptor );
              if (value != null && isInstanceDescriptorRequested) {
                  RangeValueReader nrv = new RangeValueReader( value );
                  // use specific constructor if only minimum bound defined
                  if (nrv.MaxValue == double.MaxValue) {
                      // The bool argument is recovered from Delta, matching SetInclusive: zero
                      // means inclusive.
                      instanceDescriptor = new System.ComponentModel.Design.Serialization.InstanceDescriptor(
                          typeof( NumericRangeValidator ).GetConstructor( new Type[] {typeof(double), typeof(bool) } ),
                          new object[] { nrv.MinValue, nrv.DeltaValue == 0 } );
                  }
                  else {
                      instanceDescriptor = new System.ComponentModel.Design.Serialization.InstanceDescriptor(
                          typeof( NumericRangeValidator ).GetConstructor( new Type[] { typeof( double ), typeof( double ), typeof(bool) } ),
                          new object[] { nrv.MinValue, nrv.MaxValue, nrv.DeltaValue == 0 } );
                  }
                  return instanceDescriptor;
              }

              return base.ConvertTo( context, culture, value, destinationType );
          }

          /// <summary>
          /// Values are read through typed property expressions on the source object rather than by
          /// a direct cast.
          /// </summary>
          internal class RangeValueReader : ExpressionPropertyAccessor
           {
              private readonly object source;

              public RangeValueReader( object source ) {
                  this.source = source;
              }

              public double MinValue {
                  get {
                      NumericRangeValidator validator = null;
                      // The lambda refers to the local only to name the property; the local is
                      // never dereferenced here, and the value comes from source.
                      return GetPropertyValue<NumericRangeValidator, double>( source, v => validator.Min );
                  }
              }

              public double MaxValue {
                  get {
                      NumericRangeValidator validator = null;
                      return GetPropertyValue<NumericRangeValidator, double>( source, v => validator.Max );
                  }
              }

              public double DeltaValue {
                  get {
                      NumericRangeValidator validator = null;
                      return GetPropertyValue<NumericRangeValidator, double>( source, v => validator.Delta );
                  }
              }
          }
      }
      #endregion
  }
}

namespace GrapeCity.QuaveRen.Chart {
  using System;
  using System.Xml;
  using System.ComponentModel;
  using System.ComponentModel.Design.Serialization;
  using System.Reflection;
  using System.Text;
  using System.IO;
  using System.Globalization;
  using GrapeCity.QuaveRen.Chart.Rendering;

  /// <summary>
  /// Data point represents an item in the Series item collection which encapsulates a single entity of data.
  /// </summary>
  [Serializable]
  [System.ComponentModel.TypeConverter( typeof( DataPointConverter ) )]
  public sealed class DataPoint : Item, StandardProperties 
        {
      #region Fields

      private object xValue;
      private DoubleArray yValues;
      private bool isEmpty;
      private NullableBoolean displayInLegend;
      CustomProperties properties = new CustomProperties();
      private string legendText = string.Empty;
      #endregion

      #region Constructors

      /// <summary>
      /// Provides parameterless constructor.
      /// </summary>
      public DataPoint()
          : base() {
          ((IGraphItem)properties).AttachParent( this );
          // Every point starts with a single Y value of 0 so YValues is never null after the
          // parameterless constructor.
          this.YValues = new DoubleArray( new double[ 1 ] );
      }

      /// <summary>
      /// A constructor to create a data point with the specified xValue, yValues and isEmpty bool values.
      /// </summary>
      /// <param name="xValue">Point X value.</param>
      /// <param name="yValues">Point Y values.</param>
      /// <param name="isEmpty">Gap point (no shape) or data point with a shape.</param>
      public DataPoint( object xValue, DoubleArray yValues, bool isEmpty )
          : this() {
          this.xValue = xValue;
          this.YValues = yValues;
          this.isEmpty = isEmpty;
      }
      /// <summary>
      /// A constructor to create a data point with the specified xValue, yValues, isEmpty, displayInLegend and legendText values.
      /// </summary>
      /// <param name="xValue">Point X value.</param>
      /// <param name="yValues">Point Y values.</param>
      /// <param name="isEmpty">Gap point (no shape) or data point with a shape.</param>
      /// <param name="displayInLegend">Option to turn legend item for this point on or off.</param>
      /// <param name="legendText">Legend text for this point.</param>
      public DataPoint( object xValue, DoubleArray yValues, bool isEmpty, bool displayInLegend, string legendText )
          : this() {
          this.xValue = xValue;
          // These overloads assign the field directly, bypassing the setter, so no change
          // notification is raised and a null yValues replaces the default single-value array.
          this.yValues = yValues;
          this.isEmpty = isEmpty;
          // Assigning a bool relies on an implicit conversion to NullableBoolean; the point then
          // has an explicit legend setting instead of the default Auto.
          this.displayInLegend = displayInLegend;
          this.legendText = legendText;
      }

      /// <summary>
      /// A constructor to create a data point with the specified xValue, yValues, isEmpty and properties values.
      /// </summary>
      /// <param name="xValue">Point X value.</param>
      /// <param name="yValues">Point Y values.</param>
      /// <param name="isEmpty">Gap point (no shape) or data point with a shape.</param>
      /// <param name="properties">External property storage to use with the series element.</param>
      public DataPoint( object xValue, DoubleArray yValues, bool isEmpty, CustomProperties properties ) 
              : this() {
          this.xValue = xValue;
          this.YValues = yValues;
          this.isEmpty = isEmpty;
          this.Properties = properties;
      }

      /// <summary>
      /// A constructor to create a data point with the specified xValue, yValues, isEmpty, properties, displayInLegend and legendText values.
      /// </summary>
      /// <param name="xValue">Point X value.</param>
      /// <param name="yValues">Point Y values.</param>
      /// <param name="isEmpty">Gap point (no shape) or data point with a shape.</param>
      /// <param name="properties">External property storage to use with the series element.</param>
      /// <param name="displayInLegend">Option to turn legend item for this point on or off.</param>
      /// <param name="legendText">Legend text for this point.</param>
      public DataPoint( object xValue, DoubleArray yValues, bool isEmpty, CustomProperties properties, bool displayInLegend, string legendText )
          : this() {
          this.xValue = xValue;
          this.yValues = yValues;
          this.isEmpty = isEmpty;
          this.Properties = properties;
          this.displayInLegend = displayInLegend;
          this.legendText = legendText;
      }

      /// <summary>
      /// A constructor to create a data point from its XML representation.
      /// </summary>
      /// <param name="xml">XML representation of the point.</param>
      public DataPoint( string xml )
          : this( xml, null ) {
      }

      /// <summary>
      /// A constructor to create a data point from its XML representation using the specified serialization context.
      /// </summary>
      /// <param name="xml">XML representation of the point.</param>
      /// <param name="context">A context used for serialization.</param>
      public DataPoint( string xml, GraphXmlSerializationContext context )
          : this() {
          XmlDocument doc = new XmlDocument();
          doc.Load( new StringReader( xml ) );
          // Without a supplied context a reading context over this document is created; only the
          // root element of the parsed XML is read as the point.
          ReadFromXml( doc.DocumentElement, context ?? new GraphXmlSerializationContext( GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false ) );
      }

      #endregion

      #region Properties

      /// <summary>
      /// Gets or sets an external property storage to use with the series element.
      /// </summary>
      [LocalizedDescription( "Description_DataPoint_Properties" )]
      [RefreshProperties( RefreshProperties.All )]
      public CustomProperties Properties {
          get {
              return properties;
          }
          set {
              if ( properties != value ) {
                  properties = value;
                  this.NotifyOnAnyPropertyChange( value );
              }
          }
      }

      /// <summary>
      /// Gets or sets a value indicating whether a point should be treated as empty.
      /// </summary>
      [LocalizedDescription( "Description_DataPoint_IsEmpty" )]
      [RefreshProperties( RefreshProperties.All )]
      [System.ComponentModel.DefaultValue( false )]
      public bool IsEmpty {
          get {
              return isEmpty;
          }
          set {
              if ( isEmpty != value ) {
                  isEmpty = value;
                  this.NotifyOnAnyPropertyChange( value );
              }
          }
      }

      /// <summary>
      /// Gets or sets Y value.
      /// </summary>
      [LocalizedDescription( "Description_DataPoint_YValues" )]
      [GraphXmlNonSerializable]
      public DoubleArray YValues {
          get {
              return yValues;
          }
          set {
              if ( yValues != value ) {
                  yValues = value;
                  this.NotifyOnAnyPropertyChange( value );
              }
          }
      }

      /// <summary>
      /// Gets or sets X value.
      /// </summary>
      [LocalizedDescription( "Description_DataPoint_XValue" )]
      [RefreshProperties( RefreshProperties.All )]
      [System.ComponentModel.TypeConverter(typeof(XValueConverter))]
      [GraphXmlNonSerializable]
      public object XValue {
          get {
              return xValue;
          }
          set {
              if ( xValue != value ) {
                  xValue = value;
                  this.NotifyOnAnyPropertyChange( value );
              }
          }
      }

      /// <summary>
      /// Gets or sets if legend item should be added for this point. Legend should be enabled for series, value should be DefaultValue for data point.
      /// </summary>
      [LocalizedDescription( "Description_DataPoint_DisplayInLegend" )]
      [RefreshProperties( RefreshProperties.All )]
      [System.ComponentModel.DefaultValue( typeof( NullableBoolean ), "Auto" )]
      public NullableBoolean DisplayInLegend {
          get {
              return displayInLegend;
          }
          set {
              if ( displayInLegend != value ) {
                  displayInLegend = value;
                  this.NotifyOnAnyPropertyChange( value );
              }
          }
      }

      /// <summary>
      /// Gets or sets point legend item text.
      /// </summary>
      [LocalizedDescription( "Description_DataPoint_LegendText" )]
      [RefreshProperties( RefreshProperties.All )]
      [System.ComponentModel.DefaultValue( "" )]
      public string LegendText {
          get {
              return legendText;
          }
          set {
              if ( legendText != value ) {
                  legendText = value;
                  // A non-empty legend text forces the point into the legend; clearing the text
                  // does not switch DisplayInLegend back.
                  if ( legendText != null && legendText.Length > 0 ) {
                      DisplayInLegend = true;
                  }
                  this.NotifyOnAnyPropertyChange( value );
              }
          }
      }

      #endregion

      #region Provides convenient access to InternalProperties

      /// <summary>
      /// Gets or sets a backdrop (frame background) rendering attributes.
      /// </summary>
      [GraphXmlNonSerializable]
      [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), Browsable(false)]
      public GrapeCity.QuaveRen.Chart.Graphics.Backdrop Backdrop {
          get {
              // These accessors store their values in Properties under keys from Series, so
              // replacing Properties replaces all of them together.
              return (GrapeCity.QuaveRen.Chart.Graphics.Backdrop)Properties[ Series.GetPropertyKey( CustomPropertyType.Backdrop ) ];
          }
          set {
              Properties[ Series.GetPropertyKey( CustomPropertyType.Backdrop ) ] = value;
          }
      }

      /// <summary>
      /// Gets or sets a border line rendering attributes.
      /// </summary>
      [GraphXmlNonSerializable]
      [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), Browsable(false)]
      public GrapeCity.QuaveRen.Chart.Graphics.Line BorderLine {
          get {
              return (GrapeCity.QuaveRen.Chart.Graphics.Line)Properties[ Series.GetPropertyKey( CustomPropertyType.BorderLine ) ];
          }
          set {
              Properties[ Series.GetPropertyKey( CustomPropertyType.BorderLine ) ] = value;
          }
      }

      /// <summary>
      /// Gets or sets a line rendering attributes.
      /// </summary>
      [GraphXmlNonSerializable]
      [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), Browsable(false)]
      public GrapeCity.QuaveRen.Chart.Graphics.Line Line {
          get {
              return (GrapeCity.QuaveRen.Chart.Graphics.Line)Properties[ Series.GetPropertyKey( CustomPropertyType.Line ) ];
          }
          set {
              Properties[ Series.GetPropertyKey( CustomPropertyType.Line ) ] = value;
          }
      }

      /// <summary>
      /// Gets or sets a <see cref="Marker"/> object.
      /// </summary>
      [GraphXmlNonSerializable]
      [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), Browsable(false)]
      public Marker Marker {
          get {
              return (Marker)Properties[ Series.GetPropertyKey( CustomPropertyType.Marker ) ];
          }
          set {
              Properties[ Series.GetPropertyKey( CustomPropertyType.Marker ) ] = value;
          }
      }

      /// <summary>
      /// Gets or sets a tool tip label attributes.
      /// </summary>
      [GraphXmlNonSerializable]
      [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), Browsable(false)]
      public LabelInfo Tooltip {
          get {
              return (LabelInfo)Properties[ Series.GetPropertyKey( CustomPropertyType.Tooltip ) ];
          }
          set {
              Properties[ Series.GetPropertyKey( CustomPropertyType.Tooltip ) ] = value;
          }
      }

      #endregion

      #region IGraphXmlSerializable Members

      /// <summary>
      /// Restores this object from its XML representation.
      /// </summary>
      /// <param name="node">XmlNode to serialize from.</param>
      /// <param name="context">A context used for serialization.</param>
      internal override void FromXml(System.Xml.XmlNode node, GraphXmlSerializationContext context) {
          ReadFromXml( node, context );
      }

      private void ReadFromXml(System.Xml.XmlNode node, GraphXmlSerializationContext context) {
          // Base item data is restored before X and Y so the point-specific values are set last.
          base.FromXml( node, context );

          XmlElement nodeElement = node[ StringTable.GetString( 34606 ) ];
          XmlNode nodeValue = nodeElement;
          if ( nodeValue != null ) {
              string value = nodeValue.InnerText;
              double x;
              // X is stored as a double whenever the text parses with the invariant culture,
              // otherwise as the raw string; for example "3.5" becomes 3.5 while "Mon" stays text.
              if ( double.TryParse( value, NumberStyles.Float, CultureInfo.InvariantCulture, out x ) ) {
                  XValue = x;
              }
              else {
                  XValue = value;
              }
          }
          XmlNode nodesValue = node[ StringTable.GetString( 34615 ) ];
          if ( nodesValue != null ) {
              string value = nodesValue.InnerText;
              // Y values are parsed with the invariant culture, matching ToXml below, which writes
              // them the same way.
              YValues = new DoubleArray(value, CultureInfo.InvariantCulture);
          }
      }

      /// <summary>
      /// Converts this object to its XML representation.
      /// </summary>
      /// <param name="nodeName">Node name.</param>
      /// <param name="context">A context used for serialization.</param>
      internal override XmlNode ToXml(string nodeName, GraphXmlSerializationContext context) {
          XmlNode node = base.ToXml(nodeName, context);

          XmlNode xNode, valueNode;
          xNode = context.Doc.CreateElement(StringTable.GetString(34623));
          // X is formatted with the invariant culture so the number reads back through the
          // invariant parse in ReadFromXml; null is written as empty text.
          valueNode = context.Doc.CreateTextNode(XValue == null ? "" : string.Format(CultureInfo.InvariantCulture, StringTable.GetString(34624), XValue));
          xNode.AppendChild(valueNode);
          node.AppendChild(xNode);
          xNode = context.Doc.CreateElement(StringTable.GetString(34628));
          // A null YValues is written as empty text, which reads back as an empty array rather
          // than null.
          valueNode = context.Doc.CreateTextNode(YValues == null ? "" : YValues.ToString(CultureInfo.InvariantCulture));
          xNode.AppendChild(valueNode);
          node.AppendChild(xNode);
          return node;
      }

      #endregion

      #region XValue Converter: converts X value from string to number when possible

      internal sealed class XValueConverter : TypeConverter
       {
          public override bool CanConvertFrom( ITypeDescriptorContext context, Type sourceType ) {
              if (sourceType == typeof( string )) {
                  return true;
              }
              return base.CanConvertFrom( context, sourceType );
          }

          public override object ConvertFrom( ITypeDescriptorContext context, CultureInfo culture, object value ) {
              if (value is string) {
                  try {
                      // Parsing uses the supplied culture; text that is not a number is kept as a
                      // string X value, while other failures such as overflow still throw.
                      return double.Parse( (string)value, culture );
                  }
                  catch (FormatException) {
                      return value;
                  }
              }
              return base.ConvertFrom( context, culture, value );
          }
      }

      #endregion

      #region DataPoint Converter: converts Y-dimension values between string and array

      internal sealed class DataPointConverter : TxExpandableObjectConverter
       {
          public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Type destinationType) {
              if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)) {
                  return true;
              }
              return base.CanConvertTo(context, destinationType);
          }
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
          if (destinationType == typeof(InstanceDescriptor))
          {
            // Designer code for a point is generated from a copy of the instance.
            return ConverterHelper.CloneToInstanceDescriptor(value, typeof(DataPoint));
          }
          if (destinationType == typeof( string )) {
              DataPoint dp = value as DataPoint;
              if (dp != null) {
                  DataPoint dataPoint = (DataPoint)value;
                  StringBuilder sb = new StringBuilder();
                  if ( dataPoint.xValue != null ) {
                      sb.Append(StringTable.GetString(34636)).Append(dataPoint.xValue.ToString());
                  }
                    if (dataPoint.yValues != null)
                  {
                    if (sb.Length > 0)
                    {
                      sb.Append(StringTable.GetString(34641));
                    }
                    sb.Append(StringTable.GetString(34646));
                    // Several Y values are wrapped in enclosing strings; a single value is written
                    // bare.
                    if (dataPoint.yValues.Length > 1)
                    {
                        sb.Append(StringTable.GetString(34651)).Append(dataPoint.yValues.ToString(culture)).Append(StringTable.GetString(34649));
                    }
                    else
                    {
                        sb.Append(dataPoint.yValues.ToString(culture));
                    }
                  }
                  return sb.ToString();
              }
          }
          return base.ConvertTo( context, culture, value, destinationType );
        }
      }
      #endregion

      public override object Clone()
        {
            // X is cloned only when it implements ICloneable, otherwise the clone shares the same
            // X object.
            var clone = (DataPoint)base.Clone();
            var cloneableXValue = this.xValue as ICloneable;
            clone.XValue = cloneableXValue == null ? this.xValue : cloneableXValue.Clone();
            // Assumes yValues and properties are non-null; a point built with a null DoubleArray
            // throws here.
            clone.YValues = (DoubleArray)this.yValues.Clone();
            clone.Properties = (CustomProperties)this.properties.Clone();

            return clone;
        }

        protected override bool IsDirty {
            get
            {
                // Always reports not dirty while still forwarding assignments to the base.
                return false;
            }

            set
            {
                base.IsDirty = value;
            }
        }
    }

}

namespace GrapeCity.QuaveRen.Chart {
  using System;
  using System.Xml;
  using System.ComponentModel;
  using System.ComponentModel.Design.Serialization;
  using System.Reflection;
  using System.Text;
  using System.IO;
  using System.Globalization;
  using GrapeCity.QuaveRen.Chart.Rendering;

  /// <summary>
  /// Represents an array of <see cref="System.Double"/> values to be used as data. Array is dynamically resizable.
  /// It provides implicit capability to convert from <see cref="System.Double"/> array and from <see cref="System.DateTime"/> array.
  /// </summary>
  [Serializable]
  [Editor( "GrapeCity.QuaveRen.Chart.Win.Editors.DoubleArrayEditor, GrapeCity.QuaveRen.Chart.Win, Version=15.0.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" )]
  [TypeConverter( typeof( Converter ) )]
  public sealed class DoubleArray : Item
        {
      #region Constructors

      internal double[] innerData;
      private bool[] isDateTime;

      /// <summary>
      /// Provides parameterless constructor.
      /// </summary>
      private DoubleArray()
          : base() { }
      protected override bool IsDirty
      {
        get
        {
          return false;
        }
      }

      /// <summary>
      /// Constructor for <see cref="System.Double"/> array.
      /// </summary>
      /// <param name="data">Array of values.</param>
      public DoubleArray( double[] data )
          : base() {
          // The caller's array is kept as is, not copied, so later changes to it show through this
          // instance.
          innerData = data;

          // Every element starts as a plain number.
          isDateTime = new bool[ innerData.Length ];
          for ( int i = 0; i < isDateTime.Length; i++ ) {
              isDateTime[ i ] = false;
          }
      }


      /// <summary>
      /// Provides convertion between <see cref="System.DateTime"/> array to <see cref="System.Double"/> representation and saves it as part of data series.
      /// </summary>
      /// <param name="data"><see cref="System.DateTime"/> array.</param>
      public DoubleArray( System.DateTime[] data )
          : this() {

          innerData = new double[ data.Length ];
          isDateTime = new bool[ innerData.Length ];
          for ( int i = 0; i < isDateTime.Length; i++ ) {
              // Dates are stored as OLE Automation day numbers and flagged so ToString formats
              // them back as dates.
              innerData[ i ] = data[ i ].ToOADate();
              isDateTime[ i ] = true;
          }
      }


      /// <summary>
      /// Constructor takes array of double and array of bool (where true value means to covert value with DateTime.FromOADate method).
      /// </summary>
      /// <param name="data">Array of double values.</param>
      /// <param name="isDateTime">Array of bool values where true value means to covert value with DateTime.FromOADate method.</param>
      public DoubleArray( double[] data, bool[] isDateTime ) {
          innerData = data;
          // Both arrays are kept as given; callers must supply equal lengths, since the indexer,
          // IsDateTime and ToString index both arrays with the same index.
          this.isDateTime = isDateTime;
      }


      private void SetArrayFromString(string data, IFormatProvider culture) {
          double[] dataArray;
          // Blank or whitespace-only input yields an empty array instead of one element that fails
          // to parse.
          if (data.Trim().Length == 0) {
              innerData = new double[0];
              isDateTime = new bool[0];
              return;
          }
          // Only ';' separates elements, whatever the culture, so a culture whose decimal
          // separator differs still splits correctly.
          string[] srcArray = data.Split(new Char[] { ';' });
          int n = srcArray.Length;
          dataArray = new double[n];

          isDateTime = new bool[n];

          for (int i = 0; i < n; i++) {
              try {
                  dataArray[i] = double.Parse(srcArray[i], culture);
                  isDateTime[i] = false;
              }
              catch (System.FormatException) {
                  // An element that is not a number is parsed as a date in the same culture; if
                  // that fails too, the FormatException propagates and nothing is assigned to
                  // innerData.
                  dataArray[i] = System.DateTime.Parse(srcArray[i], culture).ToOADate();
                  isDateTime[i] = true;
              }
          }
          innerData = dataArray;
      }

      public DoubleArray(string data, IFormatProvider culture) {
          SetArrayFromString(data, culture);
      }

      /// <summary>
      /// Constructor takes a string with double values delimited by common delimiters.
      /// </summary>
      /// <param name="data">A string with double values delimited by common delimiters.</param>
      public DoubleArray(string data) {
          try {
              // The text is tried as XML first; anything that is not well-formed XML falls back to
              // a ';'-separated list in the invariant culture.
              SetArrayFromXml(data, null);
          }
          catch (System.Xml.XmlException) {
              SetArrayFromString(data, CultureInfo.InvariantCulture);
          }
      }

      private void SetArrayFromXml(string xml, GraphXmlSerializationContext context) {
          System.Xml.XmlDocument doc = new XmlDocument();
          doc.Load( new System.IO.StringReader( xml ) );
          FromXml( doc.DocumentElement, context ?? new GraphXmlSerializationContext( GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false ) );
      }
      public DoubleArray(string xml, GraphXmlSerializationContext context)
          : this() {
        SetArrayFromXml(xml, context);
      }
      #endregion

      #region Methods

      /// <summary>
      /// Clone realization.
      /// </summary>
      /// <returns>Object-clone.</returns>
      public override object Clone() {
          DoubleArray result = (DoubleArray)base.Clone();
          // Both arrays are copied so edits to the clone do not reach the original.
          result.innerData = (double[])innerData.Clone();
          result.isDateTime = (bool[])isDateTime.Clone();

          return result;
      }


      /// <summary>
      /// Gets or sets an element of the collection at the specific index.
      /// </summary>
      public double this[ int i ] {
          get {
              return innerData[ i ];
          }
          set {
              // Writing a value leaves its date flag unchanged, so a flagged element still formats
              // as a date.
              innerData[ i ] = value;
              NotifyOnAnyPropertyChange(value);
          }
      }

      /// <summary>
      /// Determines if the element at the specific index of the collection should be represented as <see cref="System.DateTime"/>.
      /// </summary>
      /// <param name="index">Specified element index.</param>
      /// <returns>True if the element at the specific index of the collection should be represented as <see cref="System.DateTime"/> otherwise false.</returns>
      public bool IsDateTime( int index ) {
          return isDateTime[ index ];
      }

      /// <summary>
      /// Sets data conversion for DateTime representation, if needed for the element at the specific index.
      /// </summary>
      /// <param name="index">Specified element index.</param>
      /// <param name="value">True - if DateTime representation needed, false - otherwise.</param>
      public void SetIsDateTime( int index, bool value ) {
          isDateTime[ index ] = value;
          NotifyOnAnyPropertyChange(value);
      }

      /// <summary>
      /// Gets the number of elements in array.
      /// </summary>
      public int Length {
          get {
              return innerData.Length;
          }
      }

      /// <summary>
      /// Converts object to string representation. Uses DateTime formatter, if DateTime conversion was set.
      /// </summary>
      /// <param name="culture">The culture.</param>
      /// <returns>String representation of  <see cref="DoubleArray"/> object.</returns>
      public string ToString(IFormatProvider culture) {
          StringBuilder result = new StringBuilder();
          for (int i = 0; i < innerData.Length; i++) {
              double d = innerData[i];
              if (result.Length > 0) {
                  // The same separator string is used between every pair of elements, and nothing
                  // is added before the first.
                  result.Append(StringTable.GetString(34655));
              }
              if (isDateTime[i]) {
                  // Flagged values are turned back into dates for display in the given culture.
                  result.Append(System.DateTime.FromOADate(d).ToString(culture));
              }
              else {
                  result.Append(d.ToString(culture));
              }
          }
          return result.ToString();
      }

      /// <summary>
      /// Returns string representation of double array.
      /// </summary>
      /// <returns></returns>
      public override string ToString() {
          // Uses the current culture, so the result can differ between machines; the converters
          // and XML use the invariant or a given culture instead.
          return ToString(CultureInfo.CurrentCulture);
      }

      #endregion

      #region Converter

      [Browsable( false )]
      public class Converter : TypeConverter
       {
          public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType ) {
            // A null value becomes an empty string for any requested destination type.
            if (value == null)
            {
              return string.Empty;
            }
            // The ToString overload is located by reflection on the runtime type with a
            // CultureInfo parameter.
            MethodInfo toStringMethod = value.GetType().GetMethod(StringTable.GetString(34652), new Type[] { typeof(CultureInfo) });
            if (destinationType == typeof( string )) {
                // String output uses the supplied culture, the same one ConvertFrom parses with,
                // so displayed text parses back the same way.
                return toStringMethod.Invoke(value, new object[] { culture });
            }

                if (destinationType == typeof(InstanceDescriptor)) {
                  object valString = toStringMethod.Invoke(value, new object[] {CultureInfo.InvariantCulture});
                  // Designer code passes the text formatted in the invariant culture to the string
                  // constructor, which parses it in the invariant culture.
                  return new InstanceDescriptor(typeof(DoubleArray).GetConstructor(new Type[] {typeof(string)}),
                      new object[] { valString });
                }

            return base.ConvertTo( context, culture, value, destinationType );
          }


        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
          {
            if (value is string preValue)
            {
              // Text is parsed in the supplied culture; a culture whose decimal separator is ';'
              // would split numbers apart.
              return new DoubleArray(preValue, culture);
            }
            else
            {
              return base.ConvertFrom(context, culture, value);
              }
          }

          public override bool CanConvertTo( ITypeDescriptorContext context, Type destinationType ) {
              if (destinationType == typeof( InstanceDescriptor )) {
                  return true;
              }

              return base.CanConvertTo( context, destinationType );
          }

          public override bool CanConvertFrom( ITypeDescriptorContext context, Type sourceType ) {
              if (sourceType == typeof( string )) {
                  return true;
              }
              return base.CanConvertFrom( context, sourceType );
          }
      }

      #endregion
    }

}
