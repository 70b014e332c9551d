using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	/// <summary>
	/// Uses for converts to and from DesignRoundingRadius object.
	/// </summary>
	internal sealed class RoundingRadiusRootConverter : BaseExpandableConverter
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
				string newValue = ((string)value).Trim();

				// This tests the untrimmed input, so whitespace-only text does not reach this
				// branch and goes on to be parsed.
				if (string.IsNullOrEmpty((string)value))
				{
					return new DesignRoundingRadius(DesignerDefaults.DefaultRoundingRadius);
				}

				if (culture == null)
				{
					culture = CultureInfo.CurrentUICulture;
				}

				string[] values = GetValuesFromList(newValue, culture);

				//If the cardinality of the set is 1, the value specified by `Default` shall apply to all corners of the rectangle.
				//Accepted inputs:
				//
				//`RoundingRadius="5pt"`
				//`RoundingRadius="ceiling([Field1])"`
				int valuesCount = values.Length;

				LengthExpressionInfoConverter converter = new LengthExpressionInfoConverter();

				// A single value is the Default radius for every corner, and the corners are left
				// unset.
				if (valuesCount == 1)
				{
					return new DesignRoundingRadius(converter.ConvertFrom(context, culture, values[0], false) as ExpressionInfo);
				}

				//If a value specified for any of the other properties is empty, the value specified by `Default` shall apply.
				//
				//Accepted input:
				//
				// `RoundingRadius="3.5mm 2pt  iif(1-2, 2pt, 2mm) "`
				if (valuesCount < 6)
				{
					ExpressionInfo[] res = new ExpressionInfo[5];

					for (int i = 0; i < 5; i++)
					{
						string item = i > valuesCount - 1 ? (string)DesignerDefaults.RoundingRadius : values[i];

						// Only Default must hold a value. The four corners may be empty.
						bool isNullable = i != 0;

						res[i] = converter.ConvertFrom(context, culture, item, isNullable) as ExpressionInfo;
					}

					return new DesignRoundingRadius(res[0], res[1], res[2], res[3], res[4]);
				}

				// Six or more values cannot be mapped to the five slots and are rejected.
				throw new ArgumentException(CommonResources.ParameterCountMismatch);
			}
			return base.ConvertFrom(context, culture, value);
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
				// Any non-radius value, including null, is shown as empty text rather than passed
				// to the base converter.
				if (!(value is DesignRoundingRadius))
					return string.Empty;

				DesignRoundingRadius rr = (DesignRoundingRadius)value;

				if (culture == null)
				{
					culture = CultureInfo.CurrentUICulture;
				}

				string listSeparator = culture.TextInfo.ListSeparator + " ";

				LengthExpressionInfoConverter converter = new LengthExpressionInfoConverter();

				// When every corner is empty, only Default is written. This matches the
				// single-value form that ConvertFrom accepts, so the text round-trips.
				if (Utils.IsEmptyExpression(rr.TopLeft) && Utils.IsEmptyExpression(rr.TopRight) && Utils.IsEmptyExpression(rr.BottomLeft) && Utils.IsEmptyExpression(rr.BottomRight))
				{
					return converter.ConvertTo(context, culture, rr.Default, typeof(string));
				}

				// Otherwise all five slots are written in the order ConvertFrom reads them,
				// including empty corners.
				StringBuilder sb = new StringBuilder(50);

				sb.Append(converter.ConvertTo(context, culture, rr.Default, typeof(string)));
				sb.Append(listSeparator);
				sb.Append(converter.ConvertTo(context, culture, rr.TopLeft, typeof(string)));
				sb.Append(listSeparator);
				sb.Append(converter.ConvertTo(context, culture, rr.TopRight, typeof(string)));
				sb.Append(listSeparator);
				sb.Append(converter.ConvertTo(context, culture, rr.BottomLeft, typeof(string)));
				sb.Append(listSeparator);
				sb.Append(converter.ConvertTo(context, culture, rr.BottomRight, typeof(string)));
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
			return GetProperties(context, value, attributes,
				new string[] { "Default", "TopLeft", "TopRight", "BottomLeft", "BottomRight" });
		}

		/// <summary>
		/// Creates an instance.
		/// </summary>
		/// <param name="context">Provides a format context.</param>
		/// <param name="propertyValues">A new Object that represents the newly created instance.</param>
		/// <returns>An Object that represents the given Points.</returns>
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			return new DesignRoundingRadius((ExpressionInfo)propertyValues["Default"],
				(ExpressionInfo)propertyValues["TopLeft"],
				(ExpressionInfo)propertyValues["TopRight"],
				(ExpressionInfo)propertyValues["BottomLeft"],
				(ExpressionInfo)propertyValues["BottomRight"]);
		}
	}
}
