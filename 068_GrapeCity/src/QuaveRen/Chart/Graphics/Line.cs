using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.XPath;

using GrapeCity.QuaveRen.Chart.Globalization;
using GrapeCity.QuaveRen.Chart.Rendering;
using GrapeCity.QuaveRen.Chart.Styling;

namespace GrapeCity.QuaveRen.Chart.Graphics
{
	/// <summary>
	/// Line Class
	/// </summary>
	[Serializable]
	[TypeConverter( typeof( Line.Converter ) )]
	[Editor( "GrapeCity.QuaveRen.Chart.Win.Editors.StyleEditor, GrapeCity.QuaveRen.Chart.Win, Version=15.0.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" )]
	public sealed class Line : Item
	{
		#region Fields

		/// <summary>
		/// Weight limits 0 to 20 inclusive. The Weight setter repeats 0 and 20 as literals, so
		/// changing these constants alone does not move the accepted range.
		/// </summary>
		private const float MIN_WEIGHT_VALUE = 0f;
		private const float MAX_WEIGHT_VALUE = 20f;
		private System.Drawing.Color _color;
		private int _weight;
		private LineStyle _lineStyle;

		#endregion

		#region Properties

		/// <summary>
		/// The color of the Line.
		/// </summary>
		[RefreshProperties( RefreshProperties.All )]
		[DefaultValue( typeof( System.Drawing.Color ), "Black" )]
		[LocalizedDescription( "Description_LineColor" )]
		public System.Drawing.Color Color
		{
			get
			{
				return this._color;
			}
			set
			{
				// An empty colour is ignored without an error and the previous colour is kept.
				// From a constructor, the field keeps its default instead.
				if ( value.IsEmpty )
					return;
				// A colour whose text form is empty is ignored the same way.
				if ( value.ToString().Length == 0 )
					return;
				// Only a real change marks the item dirty, so assigning the same colour again does
				// not flag a change.
				if ( this._color != value )
				{
					this._color = value;
					( this as IGraphItem ).IsDirty = true;
				}
			}
		}

		/// <summary>
		/// The weight of the Line.
		/// </summary>
		[RefreshProperties( RefreshProperties.All )]
		[DefaultValue( 1 )]
		[LocalizedDescription( "Description_LineWeight" )]
		public int Weight
		{
			get
			{
				return this._weight;
			}
			set
			{
				// Accepted range is 0 to 20 inclusive: 20 is kept, while -1 or 21 throws
				// ArgumentException and leaves the old weight in place.
				if ( (float) value < 0.0 )
					throw new ArgumentException( string.Format( GrapeCity.QuaveRen.Chart.Globalization.strings.LocalizedText331, (object) value, (object) StringTable.GetString( 38608 ), (object) 0.0f, (object) 20f ), StringTable.GetString( 38608 ) );
				if ( (double) value > 20.0 )
					throw new ArgumentException( string.Format( GrapeCity.QuaveRen.Chart.Globalization.strings.LocalizedText331, (object) value, (object) StringTable.GetString( 38608 ), (object) 0.0f, (object) 20f ), StringTable.GetString( 38608 ) );
				if ( this._weight != value )
				{
					this._weight = value;
					( this as IGraphItem ).IsDirty = true;
				}
			}
		}

		/// <summary>
		/// The style of the Line.
		/// </summary>
		[RefreshProperties( RefreshProperties.All )]
		[DefaultValue( typeof( LineStyle ), "Solid" )]
		[LocalizedDescription( "Description_LineStyle" )]
		public LineStyle Style
		{
			get
			{
				return this._lineStyle;
			}
			set
			{
				// Rejects values cast from integers that are not members of LineStyle.
				if ( !Enum.IsDefined( typeof( LineStyle ), ( object ) value ) )
					throw new InvalidEnumArgumentException( StringTable.GetString( 38617 ), (int) value, typeof( LineStyle ) );
				if ( this._lineStyle == value )
					return;
				this._lineStyle = value;
				( this as IGraphItem ).IsDirty = true;
			}
		}

		/// <summary>
		/// Gets whether or not this item has been modified
		/// since the last parent-initiated reset.
		/// </summary>
		protected override bool IsDirty
		{
			get
			{
				return false;
			}
		}

		#endregion

		#region Constructors

		/// <overload>
		/// Initializes a new instance of the <see cref="Line"/> class.
		/// </overload>
		/// <summary>
		/// Initializes a new instance of the <see cref="Line"/> class.
		/// </summary>
		public Line()
			: this( System.Drawing.Color.Black, 1, LineStyle.Solid )
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Line"/> class.
		/// </summary>
		/// <param name="color"></param>
		public Line( System.Drawing.Color color )
			: this( color, 1, LineStyle.Solid )
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Line"/> class.
		/// </summary>
		/// <param name="color"></param>
		/// <param name="weight"></param>
		public Line( System.Drawing.Color color, int weight )
			: this( color, weight, LineStyle.Solid )
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Line"/> class.
		/// </summary>
		/// <param name="color"></param>
		/// <param name="style"></param>
		public Line( System.Drawing.Color color, LineStyle style )
			: this( color, 1, style )
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Line"/> class.
		/// </summary>
		/// <param name="color"></param>
		/// <param name="weight"></param>
		/// <param name="style"></param>
		public Line( System.Drawing.Color color, int weight, LineStyle style )
		{
			// Goes through the properties so constructors get the same checks: a weight outside
			// 0..20 throws, an empty colour is skipped.
			this.Color = color;
			this.Weight = weight;
			this.Style = style;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Line"/> class from the string provided.
		/// </summary>
		/// <param name="xml">A serialized version of the Line</param>
		public Line( string xml )
			: this( xml, null )
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Line"/> class.
		/// </summary>
		/// <param name="xml">A serialized version of the Line</param>
		/// <param name="context">The GraphXmlSerializationContext</param>
		public Line( string xml, GraphXmlSerializationContext context )
			: this()
		{
			// this() has already set Black, 1 and Solid, so anything FromXml does not set keeps
			// those defaults. Malformed text throws from Load.
			XmlDocument doc = new XmlDocument();
			doc.Load( new StringReader( xml ) );
			// Without a caller context, a new one is made for reading from this document.
			this.FromXml( doc.DocumentElement, context ?? new GraphXmlSerializationContext( GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false ) );
		}

		#endregion

		#region Methods

		/// <overload>
		/// Determines whether two <see cref="Line"/> instances are equivalent.
		/// </overload>
		/// <summary>
		/// Determines whether specified instance is equal to current <see cref="Line"/> instance.
		/// </summary>
		/// <param name="obj">The <see cref="Line"/> to compare with the current <see cref="Line"/></param>
		/// <returns><b>True</b> if the specified <b>Line</b> instance is equal to the current instance, otherwise returns <b>false</b>.</returns>
		public override bool Equals( object obj )
		{
			// Anything that is not a Line falls back to the base comparison.
			Line line = obj as Line;
			if ( line == null )
				return base.Equals( obj );
			// System.Drawing.Color equality also compares name and known-colour state, so a named
			// colour and the same ARGB value built by FromArgb are not equal here.
			if ( !this.Color.Equals( (object) line.Color ) || !this.Weight.Equals( line.Weight ) )
				return false;
			return this.Style.Equals( (object) line.Style );
		}

		/// <overload>
		/// Returns the hash code for the current instance of <see cref="Line"/>.
		/// </overload>
		/// <summary>
		/// Gets the hash code for the current instance of <see cref="Line"/>.
		/// </summary>
		/// <returns>A hash code for the current <see cref="Line"/>.</returns>
		public override int GetHashCode()
		{
			// Uses the same three fields as Equals, so equal lines always hash alike.
			return this.Color.GetHashCode() ^ this.Weight.GetHashCode() ^ this.Style.GetHashCode();
		}
		#endregion

		#region Nested Types

		/// <summary>
		/// Type Converter
		/// </summary>
		[Browsable( false )]
		public class Converter : TxExpandableObjectConverter
		{
			#region New public virtual methods

			#region GetProperties

			/// <summary>
			/// Returns the properties and header for the <see cref="Line"/> control.
			/// </summary>
			/// <param name="context">An <see cref="ITypeDescriptorContext"/>
			/// that provides a format context.</param>
			/// <param name="value">An <see cref="Object"/> that specifies
			/// the type of object to convert.</param>
			/// <param name="attributes">An array of type <see cref="Attribute"/>
			/// that specifies the properties and header of the type specified by
			/// the value object parameter.</param>
			/// <returns>A <see cref="PropertyDescriptorCollection"/> with the properties
			/// and header that are exposed for this data type, or a <b>null</b>
			/// reference if there are no properties.</returns>
			public override PropertyDescriptorCollection GetProperties( ITypeDescriptorContext context, object value, Attribute[] attributes )
			{
				// Puts the three sub-properties in a fixed order in the property grid instead of
				// the default order.
				return base.GetProperties( context, value, attributes ).Sort( new string[ 3 ]
				{
					StringTable.GetString( 38627 ),
					StringTable.GetString( 38629 ),
					StringTable.GetString( 38639 )
				} );
			}

			#endregion

			#endregion

			#region TypeConverter methods

			/// <summary>
			/// Returns whether this converter can convert an object of the given type to an <see cref="Line"/>.
			/// </summary>
			/// <param name="context">A TypeDescriptionContext.</param>
			/// <param name="sourceType">A Type that represents the type you want to convert from.</param>
			/// <returns><b>True</b> if this converter can perform the conversion, otherwise returns <b>false</b>.</returns>
			public override bool CanConvertFrom( ITypeDescriptorContext context, Type sourceType )
			{
				if ( sourceType == typeof( string ) )
					return true;
				return base.CanConvertFrom( context, sourceType );
			}

			/// <summary>
			/// Converts the given value object to an <see cref="Line"/>.
			/// </summary>
			/// <param name="context">A TypeDescriptionContext.</param>
			/// <param name="culture">An InfoCulture.</param>
			/// <param name="value">The Object to convert.</param>
			/// <returns>The <see cref="Line"/> that represents the converted value.</returns>
			public override object ConvertFrom( ITypeDescriptorContext context, CultureInfo culture, object value )
			{
				string str = value as string;
				if ( str != null )
				{
					// Text form is "colour;weight;style", for example "Red;2;Dash". The weight is
					// parsed with the given culture and the style by Enum.Parse. A bad number
					// throws FormatException, and a weight above 20 throws ArgumentException.
					string[] strArray = ( ( string ) value ).Split( ';' );
					if ( strArray.Length == 3 )
						return ( object ) new Line( Color.FromName( strArray[ 0 ] ), int.Parse( strArray[ 1 ], (IFormatProvider) culture ), (LineStyle) Enum.Parse( typeof( LineStyle ), strArray[ 2 ] ) );
					// Any other number of parts is treated as a style name and looked up by
					// StyleManager.
					return StyleManager.GetValue( typeof( Line ), (string) value );
				}
				return base.ConvertFrom( context, culture, value );
			}

			/// <summary>
			/// Returns whether this converter can convert the object to the specified type.
			/// </summary>
			/// <param name="context">The description context.</param>
			/// <param name="destinationType">A Type that represents the type you want to convert to.</param>
			/// <returns>Returns <b>True</b> if this converter can perform the conversion, otherwise returns <b>false</b>.</returns>
			public override bool CanConvertTo( ITypeDescriptorContext context, Type destinationType )
			{
				// InstanceDescriptor support lets the designer serializer write code that
				// recreates the line.
				if ( destinationType == typeof( InstanceDescriptor ) )
					return true;
				return base.CanConvertTo( context, destinationType );
			}

			/// <summary>
			/// Converts the given value object to the specified type.
			/// </summary>
			/// <param name="context">A TypeDescriptionContext.</param>
			/// <param name="culture">A CultureInfo.</param>
			/// <param name="value">The Object to convert.</param>
			/// <param name="destinationType">The Type to convert the value parameter to.</param>
			/// <returns>An Object that offers <b>value</b> to <b>destination type</b>.</returns>
			public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType )
			{
				if ( destinationType == ( Type ) null )
					throw new ArgumentNullException( StringTable.GetString( 38640 ) );
				if ( destinationType == typeof( string ) && value != null )
					return ( object ) StyleManager.GetName( value, ( object ) null );
				if ( destinationType == typeof( InstanceDescriptor ) && value != null )
				{
					InstanceDescriptor instanceDescriptor = ConverterHelper.MakeInstanceDescriptor( value, typeof( Line ) );
					// When the helper cannot build a descriptor, the base converter handles the
					// request.
					if ( instanceDescriptor != null )
						return ( object ) instanceDescriptor;
				}
				return base.ConvertTo( context, culture, value, destinationType );
			}

			#endregion
		}

		/// <summary>
		/// <see cref="Line"/>'s serclass for use by <see cref="Series"/>' Border.
		/// </summary>
		public class SeriesLineConverter : Line.Converter
		{
			/// <summary>
			/// Default border for a series: black, weight 1, LineStyle.None. A new instance is made
			/// on every call, so no caller shares it.
			/// </summary>
			private static GrapeCity.QuaveRen.Chart.Graphics.Line privDefaultLineForSeriesBorder()
			{
				return new GrapeCity.QuaveRen.Chart.Graphics.Line( Color.Black, 1, LineStyle.None );
			}

			/// <summary>
			/// Converts the given value object to an <see cref="Line"/>.
			/// </summary>
			/// <param name="context">A TypeDescriptionContext.</param>
			/// <param name="culture">An InfoCulture.</param>
			/// <param name="value">The Object to convert.</param>
			/// <returns>The <see cref="Line"/> that represents the converted value.</returns>
			public override object ConvertFrom( ITypeDescriptorContext context, CultureInfo culture, object value )
			{
				string txt = value as string;
				if ( txt != null )
				{
					string trimmed = ( value as string ).Trim();
					// Blank text or the string-table token gives the series default instead of a
					// parse.
					if ( trimmed == StringTable.GetString( 38400 ) || trimmed.Length == 0 )
						return privDefaultLineForSeriesBorder();
					// Splits the untrimmed text, so surrounding spaces stay in the colour and
					// style parts. Unlike Converter, a wrong part count throws instead of looking
					// up a named style.
					string[] strArray = ( ( string ) value ).Split( ';' );
					if ( strArray.Length != 3 )
						throw new ArgumentException( StringTable.GetString( 38414 ) );
					return ( object ) new Line( Color.FromName( strArray[ 0 ] ), int.Parse( strArray[ 1 ], (IFormatProvider) culture ), (LineStyle) Enum.Parse( typeof( LineStyle ), strArray[ 2 ] ) );
				}
				return base.ConvertFrom( context, culture, value );
			}

			/// <summary>
			/// Converts the given value object to the specified type.
			/// </summary>
			/// <param name="context">A TypeDescriptionContext.</param>
			/// <param name="culture">A CultureInfo.</param>
			/// <param name="value">The Object to convert.</param>
			/// <param name="destinationType">The Type to convert the value parameter to.</param>
			/// <returns>An Object that offers <b>value</b> to <b>destination type</b>.</returns>
			public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType )
			{
				if ( destinationType == ( Type ) null )
					throw new ArgumentNullException( StringTable.GetString( 38461 ) );
				if ( destinationType == typeof( string ) && value != null )
					return ( object ) StyleManager.GetName( value, ( object ) privDefaultLineForSeriesBorder() );
				if ( destinationType == typeof( InstanceDescriptor ) && value != null )
				{
					InstanceDescriptor instanceDescriptor = ConverterHelper.MakeInstanceDescriptor( value, typeof( Line ) );
					if ( instanceDescriptor != null )
						return ( object ) instanceDescriptor;
				}
				return base.ConvertTo( context, culture, value, destinationType );
			}
		}

		#endregion
	}
}
