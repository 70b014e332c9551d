using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	/// <summary>
	/// Uses for converts to and from object
	/// </summary>
	internal sealed class BackgroundImageRootConverter : BaseExpandableConverter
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
			// Only strings are parsed here. The text becomes the image's Value expression, and
			// other types go to the base converter.
			if (value is string)
			{
				var newValue = ((string)value).Trim();
				var converter = new BackgroundImageValueExpressionInfoConverter();
				var backgroundImageValue = (ExpressionInfo)converter.ConvertFrom(context, culture, newValue);

				// When the grid edits a report item, its current Source, MIMEType and
				// BackgroundRepeat are kept, so typing a new value replaces only Value.
				if (context != null && context.Instance != null && context.Instance is PageReportModel.ReportItem reportItem)
				{
					var bgImage = reportItem.Style.BackgroundImage;
					return new BackgroundImageDesigner(
						bgImage.Source, backgroundImageValue,
						bgImage.MIMEType, bgImage.BackgroundRepeat);
				}
				else
				{
					// Without a report item the designer is built from the value alone.
					return new BackgroundImageDesigner(backgroundImageValue);
				}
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
			// Only the Value expression is shown as text. Source, MIMEType and BackgroundRepeat
			// appear only as sub-properties.
			if (destinationType == typeof(string) && value is BackgroundImageDesigner)
			{
				BackgroundImageDesigner backgroundImage = (BackgroundImageDesigner)value;
				var converter = new BackgroundImageValueExpressionInfoConverter();
				return converter.ConvertTo(context, culture, backgroundImage.Value, typeof(string));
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
			// The order of these names sets the order of the expanded sub-properties. Each name
			// must match a property of BackgroundImageDesigner.
			return GetProperties(context, value, attributes,
				new string[] { "Source", "Value", "MIMEType", "BackgroundRepeat" });
		}

		/// <summary>
		/// Creates an instance.
		/// </summary>
		/// <param name="context">Provides a format context.</param>
		/// <param name="propertyValues">A new Object that represents the newly created instance.</param>
		/// <returns>An Object that represents the given Points.</returns>
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			// A whole designer stored under "Value" is passed through as it is. Casting it to
			// ExpressionInfo below would throw.
			if (propertyValues["Value"] is BackgroundImageDesigner)
				return propertyValues["Value"];
			PageReportModel.ImageSource source = (PageReportModel.ImageSource)propertyValues["Source"];
			ExpressionInfo colorValue = (ExpressionInfo)propertyValues["Value"];
			ExpressionInfo mimeType = (ExpressionInfo)propertyValues["MIMEType"];
			ExpressionInfo backgroundRepeat = (ExpressionInfo)propertyValues["BackgroundRepeat"];
			return new BackgroundImageDesigner(source, colorValue, mimeType, backgroundRepeat);
		}
	}
}
