using System;
using System.Text;

namespace MivoVia
{
	/// <summary>
	/// A <see cref="CSSValue"/> is a value that is specific to a CSS property.
	/// Each primitive type or unit has a different value range. 
	/// For example the color property has a unit type of <see href="eCSSUnit.Color"/> 
	/// and its value must be between 0x000000 and 0xFFFFFF inclusive.  Several methods 
	/// that set or modify a CSS property value accept a <see cref="CSSValue"/>.
	///
	/// This <see cref="CSSValue"/> structure is a discriminated union. The m_unit 
	/// member discriminates the union. The value of the unit determines the type 
	/// of value that is stored in the union at the time. Each CSSProperty is 
	/// represented in memory as a <see cref="CSSValue"/>.   
	///
	/// A CSS value contains a primitive value and a unit. The value and unit 
	/// determine the valid value of a <see cref="CSSPropertyInfo"/>.
	///
	///  The unit (<see cref="eCSSUnit"/>) can take on the following categories. 
	///  There are different valid value ranges per category. The valid value 
	///  ranges are defined in <see cref="CSSPropertiesDictionary"/>.
	/// <list type="bullet">
	/// <item><description>percent or number </description></item>
	/// <item><description>relative length </description></item>
	/// <item><description>fixed length </description></item>
	/// <item><description>frequency </description></item>
	/// <item><description>time </description></item>
	/// <item><description>color </description></item>
	/// <item><description>integer </description></item>
	/// <item><description>integer enumeration </description></item>
	/// </list>
	///
	/// All length values in this Cascading Style Sheet library are stored as 1440 
	/// per inch. Methods that modify the value of a property must convert other 
	/// length units to twips. The source code in the <see href="CSSParser"/> 
	/// class handles CSS unit conversion to twips. Examples are feet to twips 
	/// and points to twips. External code should use methods such as 
	/// the following to access length values as twips.
	/// <code>
	///     // modifying the value of the property requires values to be in twips
	///     [VB]
	///         m_CSSParser.SetFloatProperty( eCSSProperty.PaddingTop, 0.02, eCSSUnit.Inch)
	///                     
	///         sPaddingTop = m_CSSParser.GetSingleProperty( eCSSProperty.PaddingTop)
	///         m_eUnit = m_CSSParser.GetSingleCSSValue( eCSSProperty.PaddingTop).Unit
	///
	///        ' the get method below assumes a twips per pixel value
	///        Dim fVal = m_CSSParser.GetSingleCSSValue( eCSSProperty.PaddingTop)
	///        sPaddingTopPixels = fVal.GetLengthPixels( m_fTwipsPerPixel)
	///
	///        Dim sPaddingTopTwips = fVal.GetLengthTwips( m_fTwipsPerPixel)
	///     [C++]	
	///         m_CSSParser->SetFloatProperty( eCSSProperty::PaddingTop, 0.02, eCSSUnit::Inch);
	///         String* sPaddingTop = m_CSSParser->GetSingleProperty( eCSSProperty::PaddingTop);
	///         eCSSUnit eUnit = m_CSSParser->GetSingleCSSValue( eCSSProperty::PaddingTop).Unit;
	///         
	///         // the get method below assumes a twips per pixel value
	///         CSSValue* cssval = m_CSSParser->GetSingleCSSValue( eCSSProperty::PaddingTop);
	///         Decimal decPx = cssval->GetLengthPixels( m_fTwipsPerPixel);
	///         CSSValue* decTwips = cssval->GetLengthTwips( m_fTwipsPerPixel);
	/// </code>
	///
	/// </summary>
	/// <seealso cref="CSSParser"/>
	/// <seealso cref="CSSPropertiesDictionary"/>
	/// <seealso cref="CSSValue"/>
	public struct CSSValue
	{
		#region vars
		internal eCSSUnit m_unit;
		ValueData m_value;
		#endregion

		#region construct
		/// <summary>
		/// Initializes a new instance of the <see cref="CSSValue"/> value type.
		/// </summary>
		/// <param name="aUnit">The unit for the value.</param>
		public CSSValue( eCSSUnit aUnit)
		{
			m_unit = aUnit;
			m_value = new ValueData();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CSSValue"/> value type.
		/// </summary>
		/// <param name="aValue">An integer value.</param>
		/// <param name="aUnit">The unit for the value.</param>
		public CSSValue( int aValue, eCSSUnit aUnit)
		{
			m_unit = aUnit;
			m_value = new ValueData();
			// Only Integer and Enumerated accept an int. Any other unit falls back to Null with a
			// zero value, so the struct never holds a unit that does not match its data.
			if( m_unit ==  eCSSUnit.Integer || m_unit ==  eCSSUnit.Enumerated)
				m_value.IntValue = aValue;
			else
			{
				m_unit = eCSSUnit.Null;
				m_value.IntValue = 0;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CSSValue"/> value type.
		/// </summary>
		/// <param name="aValue">A float value.</param>
		/// <param name="aUnit">The unit for the value.</param>
		public CSSValue( float aValue, eCSSUnit aUnit)
		{
			m_unit = aUnit;
			m_value = new ValueData();
			// This relies on the enum order: every unit at or after Number is treated as
			// float-valued.
			if( m_unit >=  eCSSUnit.Number)
				m_value.FloatValue = aValue;
			else
			{
				m_unit = eCSSUnit.Null;
				m_value.IntValue = 0;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CSSValue"/> value type.
		/// </summary>
		/// <param name="aValue">A string value.</param>
		/// <param name="aUnit">The unit for the value.</param>
		public CSSValue( string aValue, eCSSUnit aUnit)
		{

			m_unit = aUnit;
			m_value = new ValueData();
			// String units must lie between Ident and URL in the enum. Reordering eCSSUnit would
			// change which units are accepted here, in SetStringValue, CopyFrom and Equals.
			if( m_unit >= eCSSUnit.Ident && m_unit <= eCSSUnit.URL)
				m_value.StringValue = aValue;
			else
			{
				m_unit = eCSSUnit.Null;
				m_value.IntValue = 0;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CSSValue"/> value type.
		/// </summary>
		/// <param name="aValue">A Color value.</param>
		/// <param name="aUnit">The unit for the value.</param>
		public CSSValue( eCSSUnit eColorUnit, System.Drawing.Color aValue, string sOriginalSyntax)
		{
			m_unit = eColorUnit;
			m_value = new ValueData();
			m_value.ColorValue = aValue;
			// The string is written after the color, so the stored type ends up as String.
			// ToString therefore returns the original syntax, for example "#FF0000", rather than
			// the color.
			m_value.StringValue = sOriginalSyntax;
		}
		#endregion

		#region props
		/// <summary>
		/// Gets or sets the unit for the value.
		/// </summary>
		/// <value>The unit for the value.</value>
		public eCSSUnit Unit
		{ 
			get{ return m_unit;}
			set{ m_unit = value;}
		}
		#endregion

		#region methods
		/// <summary>
		/// Returns whether a color unit type.
		/// </summary>
		/// <returns></returns>
		public bool IsColorUnit()
		{
			// These range checks depend on related units being declared next to each other in
			// eCSSUnit.
			return ( this.m_unit >= eCSSUnit.Color && this.m_unit <= eCSSUnit.ColorProfile);
		}

		/// <summary>
		/// Returns whether a length type.
		/// </summary>
		/// <returns></returns>
		public bool IsLengthUnit()
		{
			// Length covers both the fixed range, Inch through Cicero, and the relative range, EM
			// through Char. So it relies on those two ranges being adjacent in the enum.
			return ( this.m_unit >= eCSSUnit.Inch && this.m_unit <= eCSSUnit.Char);
		}

		/// <summary>
		/// Returns whether an absolute length type.
		/// </summary>
		/// <returns></returns>
		public bool IsFixedLengthUnit()
		{
			return ( this.m_unit >= eCSSUnit.Inch && this.m_unit <= eCSSUnit.Cicero);
		}

		/// <summary>
		/// Returns whether a relative length type.
		/// </summary>
		/// <returns></returns>
		public bool IsRelativeLengthUnit()
		{
			return ( this.m_unit >= eCSSUnit.EM && this.m_unit <= eCSSUnit.Char);
		}

		/// <summary>
		/// Returns whether a angle type.
		/// </summary>
		/// <returns></returns>
		public bool IsAngularUnit()
		{
			return ( this.m_unit >= eCSSUnit.Radian && this.m_unit <= eCSSUnit.Degree);

		}

		/// <summary>
		/// Returns whether a frequency type.
		/// </summary>
		/// <returns></returns>
		public bool IsFrequencyUnit()
		{
			return ( this.m_unit >= eCSSUnit.Hertz && this.m_unit <= eCSSUnit.Kilohertz );
		}

		/// <summary>
		/// Returns whether a time type.
		/// </summary>
		/// <returns></returns>
		public bool IsTimeUnit()
		{
			return ( this.m_unit >= eCSSUnit.Millisecond && this.m_unit <= eCSSUnit.Second );
		}

		/// <summary>
		/// Gets the integer value stored in the <see cref="CSSValue"/>.
		/// </summary>
		/// <returns>An integer value.</returns>
		public int GetIntValue()
		{ 
			// Reading a value through the wrong getter returns 0 or an empty string, never data
			// left in another field.
			return ( this.m_unit == eCSSUnit.Integer || this.m_unit == eCSSUnit.Enumerated) ? this.m_value.IntValue : 0;
		}

		/// <summary>
		/// Gets the float value stored in the <see cref="CSSValue"/>.
		/// </summary>
		/// <returns>A float value.</returns>
		public float GetPercentValue()
		{ 
			return ( this.m_unit == eCSSUnit.Percent) ? this.m_value.FloatValue : 0;
		}

		/// <summary>
		/// Gets the float value stored in the <see cref="CSSValue"/>.
		/// </summary>
		/// <returns>A float value.</returns>
		public float GetFloatValue()
		{ 
			// The comparison includes Number itself.
			return ( this.m_unit >= eCSSUnit.Number) ? this.m_value.FloatValue : 0;
		}

		/// <summary>
		/// Gets the string value stored in the <see cref="CSSValue"/>.
		/// </summary>
		/// <returns>A string value.</returns>
		public string GetStringValue()
		{
			// Colors also answer with their original syntax text.
			return ( this.m_unit >= eCSSUnit.Ident && this.m_unit <= eCSSUnit.URL) || IsColorUnit() ? this.m_value.StringValue : string.Empty;
		}

		/// <summary>
		/// Gets the color value stored in the <see cref="CSSValue"/>.
		/// </summary>
		/// <returns>A Color value.</returns>
		public System.Drawing.Color GetColorValue()
		{
			// The color is returned whatever the unit is. For non-color values this is the default
			// Color.
			return this.m_value.ColorValue; 
		}

		/// <summary>
		/// Gets the length value in twips.
		/// </summary>
		/// <param name="aTwipsPerPixel">A float value.</param>
		/// <returns></returns>
		public float GetLengthTwips( float aTwipsPerPixel)
		{
			// Non-length units, and relative lengths that have no case below, return 0 twips
			// instead of throwing.
			if( IsLengthUnit())
			{
				switch( this.m_unit)
				{
					case eCSSUnit.Inch:
						return UnitConverter.InchesToTwips( this.m_value.FloatValue);

					case eCSSUnit.Foot:
						return UnitConverter.FeetToTwips( this.m_value.FloatValue);

					case eCSSUnit.Mile:
						return UnitConverter.MilesToTwips( this.m_value.FloatValue);

					case eCSSUnit.Millimeter:
						return UnitConverter.MillimetersToTwips( this.m_value.FloatValue);

					case eCSSUnit.Centimeter:
						return UnitConverter.CentimetersToTwips( this.m_value.FloatValue);

					case eCSSUnit.Meter:
						return UnitConverter.MetersToTwips( this.m_value.FloatValue);

					case eCSSUnit.Kilometer:
						return UnitConverter.KilometersToTwips( this.m_value.FloatValue);

					case eCSSUnit.Point:
						return UnitConverter.FloatPointsToTwips( this.m_value.FloatValue);

					case eCSSUnit.Pica:
						return UnitConverter.PicasToTwips( this.m_value.FloatValue);

					case eCSSUnit.Didot:
						return UnitConverter.DidotsToTwips( this.m_value.FloatValue);

					case eCSSUnit.Cicero:
						return UnitConverter.CicerosToTwips( this.m_value.FloatValue);

					case eCSSUnit.Pixel:
						// Pixel is the only unit whose twips value depends on the display. Every
						// other case uses a fixed ratio, such as 1440 twips per inch.
						return UnitConverter.PixelsToTwips( this.m_value.FloatValue, aTwipsPerPixel);
				}
			}
			// 0 stands for "not convertible", so callers cannot tell it apart from a real zero
			// length.
			return 0.0f;
		}

		/// <summary>
		/// Gets the length value in pixels.  Only absolute length units can be converted to pixels.
		/// </summary>
		/// <param name="aPixelsPerTwip"></param>
		/// <returns></returns>
		public float GetLengthPixels( float aPixelsPerTwip)
		{
			// Despite its name, this variable holds the length in twips. Twips are the common
			// base, and the final call turns them into pixels using the caller's ratio.
			float fPixelsPerTwip = 0.0f;
			if( IsLengthUnit())
			{
				switch( this.m_unit)
				{
					case eCSSUnit.Inch:
						fPixelsPerTwip = UnitConverter.InchesToTwips( this.m_value.FloatValue);
						break;

					case eCSSUnit.Foot:
						fPixelsPerTwip = UnitConverter.FeetToTwips( this.m_value.FloatValue);
						break;

					case eCSSUnit.Mile:
						fPixelsPerTwip = UnitConverter.MilesToTwips( this.m_value.FloatValue);
						break;

					case eCSSUnit.Millimeter:
						fPixelsPerTwip = UnitConverter.MillimetersToTwips( this.m_value.FloatValue);
						break;

					case eCSSUnit.Centimeter:
						fPixelsPerTwip = UnitConverter.CentimetersToTwips( this.m_value.FloatValue);
						break;

					case eCSSUnit.Meter:
						fPixelsPerTwip = UnitConverter.MetersToTwips( this.m_value.FloatValue);
						break;

					case eCSSUnit.Kilometer:
						fPixelsPerTwip = UnitConverter.KilometersToTwips( this.m_value.FloatValue);
						break;

					case eCSSUnit.Point:
						fPixelsPerTwip = UnitConverter.FloatPointsToTwips( this.m_value.FloatValue);
						break;

					case eCSSUnit.Pica:
						fPixelsPerTwip = UnitConverter.PicasToTwips( this.m_value.FloatValue);
						break;

					case eCSSUnit.Didot:
						fPixelsPerTwip = UnitConverter.DidotsToTwips( this.m_value.FloatValue);
						break;

					case eCSSUnit.Cicero:
						fPixelsPerTwip = UnitConverter.CicerosToTwips( this.m_value.FloatValue);
						break;

					case eCSSUnit.Pixel:
						// Pixel values are already in pixels, so they are returned as stored and
						// the ratio argument is ignored.
						return this.m_value.FloatValue;

					// Relative units such as em and ex depend on a font size that this struct does
					// not know. They yield 0 rather than a guessed length.
					case eCSSUnit.EM:
					case eCSSUnit.EN:
					case eCSSUnit.XHeight:
					case eCSSUnit.CapHeight:
					case eCSSUnit.Char:
						return 0.0f;

					default:
						return 0.0f;
				}

				// For example, 1 inch gives 1440 twips. With 15 twips per pixel as the conversion
				// ratio, the result is 96 pixels.
				return UnitConverter.TwipsToPixels( fPixelsPerTwip, aPixelsPerTwip);
			}
			return 0.0f;
		}

		/// <summary>
		/// Sets an integer value in the <see cref="CSSValue"/>.
		/// </summary>
		/// <param name="aValue">An integer value.</param>
		/// <param name="aUnit">The unit for the value.</param>
		public void SetIntValue( int aValue, eCSSUnit aUnit)
		{
			// Reset runs first, so a rejected unit leaves the value as Null rather than keeping
			// old data.
			this.Reset();
			if( eCSSUnit.Integer == aUnit || eCSSUnit.Enumerated == aUnit)
			{
				this.m_unit = aUnit;
				this.m_value.IntValue = aValue;
			}
		}

		/// <summary>
		/// Sets a percent value in the <see cref="CSSValue"/>.
		/// </summary>
		/// <param name="aValue">A percent value.</param>
		public void SetPercentValue( float aValue)
		{
			this.Reset();
			this.m_unit = eCSSUnit.Percent;
			this.m_value.FloatValue = aValue;
		}

		/// <summary>
		/// Removes any float and string members from the <see cref="CSSValue"/> structure. 
		/// </summary>
		public void Reset()
		{
			this.m_unit = eCSSUnit.Null;
			// A new ValueData clears all fields, including the string reference and the
			// stored-type marker.
			this.m_value = new ValueData();
		}

		/// <summary>
		/// Sets a float value in the <see cref="CSSValue"/>.
		/// </summary>
		/// <param name="aValue">A float value.</param>
		/// <param name="aUnit">The unit for the value.</param>
		public void SetFloatValue( float aValue, eCSSUnit aUnit)
		{
			this.Reset();
			// Units below Number are rejected, and the value stays Null after the Reset
			// above.
			if( aUnit >= eCSSUnit.Number)
			{
				this.m_unit = aUnit;
				this.m_value.FloatValue = aValue;
			}
		}

		/// <summary>
		/// Sets a string value in the <see cref="CSSValue"/>.
		/// </summary>
		/// <param name="aValue">A string value.</param>
		/// <param name="aUnit">The unit for the value.</param>
		public void SetStringValue( string aValue, eCSSUnit aUnit)
		{
			this.Reset();
			if( aUnit >= eCSSUnit.Ident && aUnit <= eCSSUnit.URL)
			{
				this.m_unit = aUnit;
				this.m_value.StringValue = aValue;
			}
		}

		/// <summary>
		/// Sets a Color value in the <see cref="CSSValue"/>.
		/// </summary>
		/// <param name="aValue">A Color value.</param>
		public void SetColorValue( eCSSUnit eColorUnit, System.Drawing.Color aValue, string sOriginalSyntax)
		{
			this.Reset();
			this.m_unit = eColorUnit;
			this.m_value.ColorValue = aValue;
			// StringValue is set after ColorValue on purpose. This keeps the original color syntax
			// as the text that ToString and GetStringValue return.
			this.m_value.StringValue = sOriginalSyntax;
		}

		/// <summary>
		/// Sets the value of the <see cref="CSSValue"/> to "Auto".
		/// </summary>
		public void SetAutoValue()
		{
			// Keyword values such as Auto carry no data, only the unit.
			this.Reset();
			this.m_unit = eCSSUnit.Auto;
		}

		/// <summary>
		/// Sets the value of the <see cref="CSSValue"/> to "Inherit".
		/// </summary>
		public void SetInheritValue()
		{
			this.Reset();
			this.m_unit = eCSSUnit.Inherit;
		}

		/// <summary>
		/// Sets the value of the <see cref="CSSValue"/> to "None".
		/// </summary>
		public void SetNoneValue()
		{
			this.Reset();
			this.m_unit = eCSSUnit.None;
		}

		/// <summary>
		/// Sets the value of the <see cref="CSSValue"/> to "Normal".
		/// </summary>
		public void SetNormalValue()
		{
			this.Reset();
			this.m_unit = eCSSUnit.Normal;
		}

		/// <summary>
		/// Returns the <see cref="CSSValue"/> as a debugable string.
		/// </summary>
		public string ToDebugString()
		{
			// The output has the form Unit=[Inch] Value=[2], for use in tracing only.
			System.Text.StringBuilder osb = new System.Text.StringBuilder();
			osb.Append( "Unit=[");
			osb.Append( this.m_unit.ToString());
			osb.Append( "] Value=[");
			osb.Append( this.m_value.ToString());
			osb.Append( "]");

			return osb.ToString();
		}

		/// <summary>
		/// Returns a representation of the <see cref="CSSValue"/> as a string.
		/// </summary>
		/// <returns>A representation of the <see cref="CSSValue"/> as a string.</returns>
		public override string ToString()
		{
			// Only the value is printed, not the unit, so 2 inches and 2 points print the same.
			return this.m_value.ToString();
		}

		/// <summary>
		/// Copies structure.
		/// </summary>
		/// <param name="aSource">A CSSValue to copy.</param>
		public void CopyFrom( CSSValue aSource)
		{
			this.Reset();
			// The order of the branches matters. String units are checked first, then integer
			// units, then colors. Anything left is copied as a float, so keyword units such as
			// Auto are rebuilt through SetFloatValue.
			if( aSource.Unit >= eCSSUnit.Ident && aSource.Unit <= eCSSUnit.URL)
				this.SetStringValue( aSource.GetStringValue(), aSource.Unit);
            else if( aSource.Unit >= eCSSUnit.Integer && aSource.Unit <= eCSSUnit.Enumerated)
                this.SetIntValue( aSource.GetIntValue(), aSource.Unit);
			else if( aSource.IsColorUnit())
				this.SetColorValue( aSource.Unit, aSource.GetColorValue(), aSource.GetStringValue());
			else
				this.SetFloatValue( aSource.GetFloatValue(), aSource.Unit);
		}

		/// <summary>
		/// Correctly tests for equality between two <see cref="CSSValue"/>. 
		/// </summary>
		/// <param name="obj">An object to be compared.</param>
		/// <returns>Whether the two objects are equal.</returns>
		public override bool Equals(object obj)
		{ 
			try
			{
				if( obj == null)
					return false;
			
				CSSValue objA;
				// Unboxing fails for any object that is not a CSSValue, and that case reports
				// false instead of throwing.
				try
				{ objA = (CSSValue)obj;}
				catch (Exception)
				{ return false;}
			
				// Make the comparison
						
				// Compare unit
				if( objA.Unit != this.Unit)
					return false;

				// Compare value
				if( this.Unit >= eCSSUnit.Ident && this.Unit <= eCSSUnit.URL)
				{
					// Values are compared by category, so fields outside the active category do
					// not affect equality.
					if( this.GetStringValue() != objA.GetStringValue())
						return false;
				}
				else if( this.Unit >= eCSSUnit.Integer && this.Unit <= eCSSUnit.Enumerated)
				{
					if( this.GetIntValue() != objA.GetIntValue())
						return false;
				}
				else if( IsColorUnit())
				{
					// Only the Color is compared for color units. Two colors written with
					// different syntax but the same color count as equal.
					if( GetColorValue() != objA.GetColorValue())
						return false;
				}
				else
				{
					// Floats are compared exactly, so values that differ only by rounding are
					// unequal.
					if( this.GetFloatValue() != objA.GetFloatValue())
						return false;
				}
                return true;
			}

			catch (Exception)
			{
				// Any failure during comparison is treated as not equal.
				return false;
			}
		}

		/// <summary>
		/// Correctly tests for equality between two <see cref="CSSValue"/> values. 
		/// </summary>
		/// <param name="obj">An object to be compared.</param>
		/// <returns>Whether the two objects are equal.</returns>
		public static bool operator ==(CSSValue valA, CSSValue valB)
		{ 
			if( object.ReferenceEquals( valA, null))
			{ 
				if( object.ReferenceEquals( valB, null))
					return true;
				else
					return false;
			}
			// Both operators pass the comparison on to Equals.
			return valA.Equals( valB);
		}

		/// <summary>
		/// Correctly tests for non equality between two <see cref="CSSValue"/>. 
		/// </summary>
		/// <param name="obj">An object to be compared.</param>
		/// <returns>Whether the two objects are not equal.</returns>
		public static bool operator !=( CSSValue valA, CSSValue valB)
		{ 
			if( object.ReferenceEquals( valA, null))
			{ 
				if( object.ReferenceEquals( valB, null))
					return false;
				else
					return true;
			}
			return !valA.Equals( valB);
		}


		/// <summary>
		/// Gets the hash code.
		/// </summary>
		/// <returns>The hash code value.</returns>
		public override int GetHashCode()
		{
			unchecked
			{ 
				// The unit and the value-data hash are combined with XOR. The unchecked block
				// leaves any integer overflow in this step unreported.
				return this.m_unit.GetHashCode() ^ this.m_value.GetHashCode();
			}
		}
		#endregion
	}

	/// <summary>
	/// This holds one field per kind of data. m_currentType marks which field was written last.
	/// </summary>
	internal struct ValueData
	{
		// for storing information
		private Int32 m_int;
		private float m_float;
		private string m_string;
		private System.Drawing.Color m_color;
		private eDType m_currentType;

		private enum eDType
		{
			None,
			Int,
			Float,
			String,
			Color
		}

		public Int32 IntValue
		{
			get
			{ return m_int;}
			set
			{
				// Each setter records which field was written last. ToString reports only that
				// field, so the last write decides the text form.
				m_currentType = eDType.Int;
				m_int = value;
			}
		}

		public float FloatValue
		{
			get
			{ return m_float;}
			set
			{
				m_currentType = eDType.Float;
				m_float = value;
			}
		}

		public string StringValue
		{
			get
			{ return m_string;}
			set
			{ 
				m_currentType = eDType.String;
				m_string = value;
			}
		}

		public System.Drawing.Color ColorValue
		{
			get
			{ return m_color;}
			set
			{
				m_currentType = eDType.Color;
				m_color = value;
			}
		}

		public override string ToString()
		{
			switch( this.m_currentType)
			{
				// Color values keep their source text in m_string, so the color case also returns
				// that text.
				case eDType.Color:
					return this.m_string;

				case eDType.Float:
					return this.m_float.ToString();

				case eDType.Int:
					return this.m_int.ToString();

				case eDType.String:
					return this.m_string;

				// A freshly reset value has no stored type and prints as empty.
				case eDType.None:
					return "";
			}
			return "";
		}
	}
}
