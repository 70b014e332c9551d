using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Text;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	/// <summary>
	/// Size converter
	/// </summary>
	public sealed class SizeRootConverter : BaseExpandableConverter
	{
		/// <summary>
		/// Converter.
		/// </summary>
		/// <param name="context">Provides a format context.</param>
		/// <param name="culture">The System.Globalization.CultureInfo to use as the current culture.</param>
		/// <param name="value">The System.Object to convert.</param>
		/// <returns>An System.Object that represents the converted value.</returns>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				// Exactly two list items, width then height, are required. Any other count throws
				// ParameterCountMismatch.
				string[] values = GetValuesFromList(((string)value).Trim(), culture);
				int valuesCount = values.Length;
				LengthConverter converter = new LengthConverter();
				PageReportModel.Length[] lengths = new PageReportModel.Length[2];
				if (valuesCount == 2)
				{
					for (int i = 0; i < 2; i++)
					{
						string item = values[i];
						lengths[i] = (PageReportModel.Length)converter.ConvertFrom(context, culture, item);
					}
					return new DesignSize(lengths[0], lengths[1]);
				}
				throw new ArgumentException(Design.Resources.CommonResources.ParameterCountMismatch);
			}
			// Non-string input throws instead of going to the base converter.
			throw new ArgumentException(Design.Resources.CommonResources.InvalidExpressionLength);
		}

		/// <summary>
		/// Converter.
		/// </summary>
		/// <param name="context">Provides a format context.</param>
		/// <param name="culture">The System.Globalization.CultureInfo to use as the current culture.</param>
		/// <param name="value">The System.Object to convert.</param>
		/// <param name="destinationType">The System.Type to convert the value parameter to.</param>
		/// <returns>An System.Object that represents the converted value.</returns>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				// The cast throws for a null value or any value that is not a DesignSize.
				DesignSize size = (DesignSize)value;
				if (culture == null)
				{
					culture = CultureInfo.CurrentUICulture;
				}
				// The two parts are joined with the culture's list separator plus a space, the
				// same form GetValuesFromList splits on when reading.
				string listSeparator = culture.TextInfo.ListSeparator + " ";

				StringBuilder sb = new StringBuilder(15);
				LengthConverter converter = new LengthConverter();
				sb.Append(converter.ConvertTo(context, culture, size.Width, typeof(string)));
				sb.Append(listSeparator);
				sb.Append(converter.ConvertTo(context, culture, size.Height, typeof(string)));
				return sb.ToString();
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		/// <summary>
		/// Returns whether this object supports properties, using the specifiedcontext.
		/// </summary>
		/// <param name="context">Provides the format context.</param>
		/// <param name="value">An Object that specifies the type of array for which to get properties.</param>
		/// <param name="attributes">An array of type Attribute that describes the properties.</param>
		/// <returns>A System.ComponentModel.PropertyDescriptorCollection with the properties that are exposed for this data type,
		/// or null if there are no properties.</returns>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			return GetProperties(context, value, attributes, new string[] { "Width", "Height" });
		}

		/// <summary>
		/// Creates an instance.
		/// </summary>
		/// <param name="context">Provides a format context.</param>
		/// <param name="propertyValues">A new Object that represents the newly created instance.</param>
		/// <returns>An Object that represents the given Points.</returns>
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			PageReportModel.Length width = (PageReportModel.Length)propertyValues["Width"];
			PageReportModel.Length height = (PageReportModel.Length)propertyValues["Height"];
			return new DesignSize(width, height);
		}
	}
}
