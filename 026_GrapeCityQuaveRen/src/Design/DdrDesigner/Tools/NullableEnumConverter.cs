using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	/// <summary>
	/// Respresents a type converter for the nullable enumerator values.
	/// </summary>
	internal sealed class NullableEnumConverter : EnumConverter
	{
		/// <summary>
		/// Initializes a new instance of the NullableEnumConverter class,
		/// using the specified type.
		/// </summary>
		/// <param name="type">A System.Type that represents the type of enumeration to associate with this enumeration converter.</param>
		public NullableEnumConverter(System.Type type)
			: base(type)
		{
		}

		/// <summary>
		/// Converter.
		/// </summary>
		/// <param name="context">Provides a format context.</param>
		/// <param name="culture">The System.Globalization.CultureInfo to use as the current culture.</param>
		/// <param name="value">The System.Object to convert.</param>
		/// <param name="destinationType">The System.Type to convert the value parameter to.</param>
		/// <returns>An System.Object that represents the converted value.</returns>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, System.Type destinationType)
		{
			if (destinationType != typeof(string))
			{
				return base.ConvertTo(context, culture, value, destinationType);
			}
			// An enum value of -1 is shown as empty text to stand for "no value". The cast to int
			// assumes an int-based enum.
			if (value is System.Enum && (int)value == -1)
			{
				return string.Empty;
			}
			else
			{
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}
	}
}
