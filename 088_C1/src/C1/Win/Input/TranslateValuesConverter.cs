using System;
using System.ComponentModel;
using System.Globalization;

namespace C1.Win.Input
{
	/// <summary>
	/// Converts a TranslateValuesCollection instance to/from <see cref="System.String"/>.
	/// </summary>
	internal class TranslateValuesConverter : ExpandableObjectConverter
	{
		#region ** overrides
		/// <summary>
		/// Converts the specified value to the specified destination type using the
		/// specified culture and type descriptor context.
		/// </summary>
		/// <param name="context">
		///   <see cref="System.ComponentModel.ITypeDescriptorContext"/>
		///   that indicates information about the context about this converter.
		/// </param>
		/// <param name="culture">
		/// <see cref="System.Globalization.CultureInfo"/>
		/// in which the specified <see cref="System.Object"/> should be converted to
		/// <see cref="System.Type"/>.
		/// </param>
		/// <param name="value">
		/// Instance of <see cref="TranslateValuesCollection"/> that should be converted.
		/// </param>
		/// <param name="destinationType">
		/// <see cref="System.Type"/> to which the specified <see cref="System.Object"/>
		/// should be converted.
		/// </param>
		/// <returns>
		/// Empty string, since the TranslateValuesCollection type does not
		/// have the elaborated string representation.
		/// </returns>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				// The collection is always shown as blank text; its entries are edited by
				// expanding it.
				return "";
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}		
		#endregion


		#region ** overrides
		/// <summary>
		/// Converts the specified object to the <see cref="T:TranslateValuesCollection"/>
		/// type using the specified context and culture information.
		/// </summary>
		/// <param name="context">
		///   <see cref="ITypeDescriptorContext"/>
		///   that indicates information about the context about this converter.
		/// </param>
		/// <param name="culture">
		/// <see cref="CultureInfo"/>
		/// in which the <see cref="string"/> should be converted.
		/// </param>
		/// <param name="value">
		/// <see cref="string"/>, that should be converted.
		/// </param>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// Defers to the base converter, which has no string conversion for this type.
			return base.ConvertFrom(context, culture, value);
		}
		#endregion
	}
}
