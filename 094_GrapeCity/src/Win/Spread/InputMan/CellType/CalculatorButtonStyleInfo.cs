using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
	/// <summary>
	/// Specifies properties that settings of the CalculatorButtonStyle.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(CalculatorButtonStyleInfoConverter))]
	public class CalculatorButtonStyleInfo
	{
		/// <summary>
		/// Creates a new instance of the calculatorButtonStyle class.
		/// </summary>
		public CalculatorButtonStyleInfo()
		{
		}

		/// <summary>
		/// Creates a new instance of the calculatorButtonStyle class with a specified background and foreground color and text effect.
		/// </summary>
		/// <param name="foreColor">A System.Drawing.Color that describes the foreground color of the calculatorButtonStyle.</param>
		/// <param name="backColor">A System.Drawing.Color that describes the background color of the calculatorButtonStyle.</param>
		/// <param name="textEffect">A <see cref="TextEffect"/> that describes the text effect of the calculatorButtonStyle.</param>
		public CalculatorButtonStyleInfo(Color foreColor, Color backColor, TextEffect textEffect)
		{
			// Stored as given, without validation; Color.Empty is allowed.
			_foreColor = foreColor;
			_backColor = backColor;
			_textEffect = textEffect;
		}

		/// <summary>
		/// CalculatorButtonStyle for Normal Button.
		/// </summary>
		public static CalculatorButtonStyleInfo Normal
		{
			// The preset properties return a fresh instance on every call, so callers may change
			// the result without affecting other users.
			get { return new CalculatorButtonStyleInfo(); }
		}

		/// <summary>
		/// CalculatorButtonStyle for Memory Button.
		/// </summary>
		public static CalculatorButtonStyleInfo Memory
		{
			get { return new CalculatorButtonStyleInfo(Color.Blue, SystemColors.Control, TextEffect.Flat); }
		}

		/// <summary>
		/// CalculatorButtonStyle for Math Button.
		/// </summary>
		public static CalculatorButtonStyleInfo Math
		{
			get { return new CalculatorButtonStyleInfo(Color.Maroon, SystemColors.Control, TextEffect.Flat); }
		}

		/// <summary>
		/// CalculatorButtonStyle for Output.
		/// </summary>
		public static CalculatorButtonStyleInfo Output
		{
			get { return new CalculatorButtonStyleInfo(SystemColors.WindowText, SystemColors.Window, TextEffect.Flat); }
		}

		/// <summary>
		/// Gets or sets the background color of the calculator button.
		/// </summary>
		[SRDescription("CalculatorButtonStyle.BackColor")]
		public Color BackColor
		{
			get { return _backColor; }
			set { _backColor = value; }
		}

		/// <summary>
		/// Gets or sets the foreground color of the calculator button.
		/// </summary>
		[SRDescription("CalculatorButtonStyle.ForeColor")]
		public Color ForeColor
		{
			get { return _foreColor; }
			set { _foreColor = value; }
		}

		/// <summary>
		/// Gets or sets the text effect of the calculator button.
		/// </summary>
		[SRDescription("CalculatorButtonStyle.TextEffect")]
		public TextEffect TextEffect
		{
			get { return _textEffect; }
			set { _textEffect = value; }
		}

		/// <summary>
		/// A passed object that is not a CalculatorButtonStyle becomes null and throws
		/// NullReferenceException on the first assignment.
		/// </summary>
		internal virtual void InitializeEditingControl(object calculatorButtonStyleValue)
		{
			CalculatorButtonStyle calculatorButtonStyle = calculatorButtonStyleValue as CalculatorButtonStyle;
			calculatorButtonStyle.BackColor = this.BackColor;
			calculatorButtonStyle.ForeColor = this.ForeColor;
			calculatorButtonStyle.TextEffect = this.TextEffect;
		}

		/// <summary>
		/// Colours and the enum are value types, so a shallow copy is fully independent.
		/// </summary>
		internal object Clone()
		{
			return MemberwiseClone();
		}

		/// <summary>
		/// Returns whether the object is same as this object.
		/// </summary>
		/// <param name="obj">Any object</param>
		/// <returns><c>true</c> if ojb and this object are equal, otherwise <c>false</c>.</returns>
		public override bool Equals(object obj)
		{
			CalculatorButtonStyleInfo calculatorButtonStyleInfo = obj as CalculatorButtonStyleInfo;
			if (calculatorButtonStyleInfo == null)
			{
				return false;
			}
			// Colours are compared with Color.Equals, so a named colour and an ARGB colour with
			// the same value are not equal.
			return calculatorButtonStyleInfo.BackColor.Equals(this.BackColor) &&
				calculatorButtonStyleInfo.ForeColor.Equals(this.ForeColor) &&
				calculatorButtonStyleInfo.TextEffect.Equals(this.TextEffect);
		}

		/// <summary>
		/// Calculates and retrieves a hash code based upon the numeric value of Color and the enumeration value for The text effect.
		/// </summary>
		/// <returns>A hash code.</returns>
		public override int GetHashCode()
		{
			// Precedence is (Back ^ Fore) | (effect << 28). Example: black back, white fore and
			// effect 1 give 0xFF000000 ^ 0xFFFFFFFF = 0x00FFFFFF, then | 0x10000000 = 0x10FFFFFF.
			// Equal styles always hash the same.
			return this.BackColor.ToArgb() ^ this.ForeColor.ToArgb() | ((int)TextEffect << 28);
		}

		/// <summary>
		/// Defaults match the Normal preset: control background, window-text foreground, and the
		/// TextEffect whose value is 0.
		/// </summary>
		private Color _backColor = SystemColors.Control;
		private Color _foreColor = SystemColors.WindowText;
		private TextEffect _textEffect;
	}

	/// <summary>
	/// Converter for CalculatorButtonStyleInfo.
	/// </summary>
	internal class CalculatorButtonStyleInfoConverter : CommonTypeConverter
	{
		/// <summary>
		/// Returns whether this converter can convert an object of the given type to the type of this converter, using the specified context.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
		/// <param name="sourceType">A Type that represents the type you wish to convert from.</param>
		/// <returns><c>true</c> if this converter can perform the conversion; otherwise, <c>false</c>.</returns>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
			{
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}

		/// <summary>
		/// Returns whether this converter can convert the object to the specified type, using the specified context.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
		/// <param name="destinationType">A Type that represents the type you wish to convert to.</param>
		/// <returns><c>true</c> if this converter can perform the conversion; otherwise, <c>false</c>.</returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			// Needed so the designer can emit a constructor call to the three-argument constructor
			// in generated code.
			if (destinationType == typeof(InstanceDescriptor))
			{
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}

		/// <summary>
		/// Converts the given value to the type of this converter, using the specified context and culture information.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
		/// <param name="culture">The System.Globalization.CultureInfo to use as the current culture.</param>
		/// <param name="value">The System.Object to convert.</param>
		/// <returns>An System.Object that represents the converted value.</returns>
		/// <exception cref="System.ArgumentNullException">The destinationType parameter is null.</exception>
		/// <exception cref="System.NotSupportedException">The conversion cannot be performed.</exception>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				string text = ((string)value).Trim();
				if (culture == null)
				{
					culture = CultureInfo.CurrentCulture;
				}
				// Splits on the culture's list separator, using only its first character. Example:
				// "Blue, Control, Flat" with "," gives three parts; each part is then converted
				// with the Color or TextEffect converter, which deals with surrounding spaces.
				char c = culture.TextInfo.ListSeparator[0];
				string[] array = text.Split(new char[] { c });
				// Any number of parts other than three falls through to the base converter, which
				// normally throws NotSupportedException.
				if (array.Length == 3)
				{
					Color foreColor = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFromString(context, culture, array[0]);
					Color backColor = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFromString(context, culture, array[1]);
					return new CalculatorButtonStyleInfo(foreColor, backColor, (TextEffect)TypeDescriptor.GetConverter(typeof(TextEffect)).ConvertFromString(context, culture, array[2]));
				}
			}
			return base.ConvertFrom(context, culture, value);
		}

		/// <summary>
		/// Converts the given value object to the specified type, using the specified context and culture information.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
		/// <param name="culture">The System.Globalization.CultureInfo to use as the current culture.</param>
		/// <param name="value">The System.Object to convert.</param>
		/// <param name="destinationType">The System.Type to convert the value parameter to.</param>
		/// <returns>An System.Object that represents the converted value.</returns>
		/// <exception cref="System.ArgumentNullException">The destinationType parameter is null.</exception>
		/// <exception cref="System.NotSupportedException">The conversion cannot be performed.</exception>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == null)
			{
				throw new ArgumentNullException("destinationType");
			}
			if (destinationType == typeof(string) && value is CalculatorButtonStyleInfo)
			{
				if (culture == null)
				{
					culture = CultureInfo.CurrentCulture;
				}
				// Text order is the fore/back/effect order ConvertFrom expects. TypeDescriptor order
				// is usually alphabetical (BackColor, ForeColor, TextEffect), so the properties are
				// sorted into that order first.
				string text = culture.TextInfo.ListSeparator + " ";
				PropertyDescriptorCollection properties = this.GetProperties(value).Sort(new string[] { "ForeColor", "BackColor", "TextEffect" });
				string[] array = new string[properties.Count];
				for (int i = 0; i < properties.Count; i++)
				{
					object value2 = properties[i].GetValue(value);
					array[i] = TypeDescriptor.GetConverter(value2).ConvertToString(context, culture, value2);
				}
				return string.Join(text, array);
			}
			if (destinationType == typeof(InstanceDescriptor) && value is CalculatorButtonStyleInfo)
			{
				CalculatorButtonStyleInfo calculatorButtonStyleInfo = (CalculatorButtonStyleInfo)value;
				// Argument order ForeColor, BackColor, TextEffect must match the public
				// constructor's signature.
				MemberInfo member = typeof(CalculatorButtonStyleInfo).GetConstructor(new Type[] { typeof(Color), typeof(Color), typeof(TextEffect) });
				if (member != null)
				{
					return new InstanceDescriptor(member, new object[] { calculatorButtonStyleInfo.ForeColor, calculatorButtonStyleInfo.BackColor, calculatorButtonStyleInfo.TextEffect });
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		/// <summary>
		/// Returns the properties of the value, using the specified context.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
		/// <param name="value">An Object that specifies the type of value to get the properties for.</param>
		/// <param name="attributes">An array of type System.Attribute that is used as a filter.</param>
		/// <returns>A System.ComponentModel.PropertyDescriptorCollection with the properties that are exposed for this data type,
		///  or null if there are no properties.</returns>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			return TypeDescriptor.GetProperties(value, attributes);
		}

		/// <summary>
		/// Returns whether this object supports properties.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that specifies the context.</param>
		/// <returns><c>true</c> if this object supports properties; otherwise, <c>false</c>.</returns>
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// Creates a new value from the given property values.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
		/// <param name="propertyValues">An System.Collections.IDictionary of new property values.</param>
		/// <returns>An object representing the given System.Collections.IDictionary, or null if the object cannot be created.</returns>
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			// Called by the property grid after a sub-property edit; the dictionary must hold all
			// three keys or the unboxing cast throws.
			return new CalculatorButtonStyleInfo(
				(Color)propertyValues["ForeColor"],
				(Color)propertyValues["BackColor"],
				(TextEffect)propertyValues["TextEffect"]
				);
		}

		/// <summary>
		/// Returns whether changing a value on this object should require a call to the System.ComponentModel.TypeConverter.CreateInstance method
		/// to create a new value.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
		/// <returns><c>true</c> if CreateInstance should be called to create a new value; otherwise, <c>false</c>.</returns>
		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return this.CanGetCreateInstanceSupported(context);
		}
	}
}
