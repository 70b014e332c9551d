using System;
using System.ComponentModel;
using System.Globalization;
using System.Resources;

namespace GrapeCity.QuaveRen.Web.ExportOptions
{
	/// <summary>
	/// Provides a type converter to convert ExportOptions objects to and from various other representations.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class ExportOptionsTypeConverter : ExpandableObjectConverter
	{
		/// <summary>
		/// Converts the given value object to the specified type, using the specified context and culture information.
		/// </summary>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context</param>
		/// <param name="culture">A <see cref="T:System.Globalization.CultureInfo"/>. If null is passed, the current culture is assumed.</param>
		/// <param name="value">The <see cref="T:System.Object"/> to convert.</param>
		/// <param name="destinationType">The <see cref="T:System.Type"/> to convert the value parameter to.</param>
		/// <returns>An <see cref="T:System.Object"/> that represents the converted value.</returns>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Part of the ConvertTo contract; base converters throw the same exception for a null
			// destination type.
			if (destinationType == null)
				throw new ArgumentNullException("destinationType");

			// Returns an empty string so that the designer grid shows a blank summary for the
			// expandable options object instead of its type name. Expanding the object still lists
			// its properties.
			if (destinationType == typeof(string))
				return string.Empty;

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
