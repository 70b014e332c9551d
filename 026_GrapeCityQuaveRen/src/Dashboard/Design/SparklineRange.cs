/*
 * Groups a sparkline's range settings into one compound property: lower and upper bound
 * expressions and a backdrop fill style. Each is registered as a custom property on the report
 * item, with a name combined from the substitution prefix. The default backdrop text is built from
 * the values handed to InitDefaultValues. The nested converter shows the set values as one list in
 * the property grid.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Text;
using GrapeCity.QuaveRen.Dashboard.Design.Properties;
using GrapeCity.QuaveRen.Dashboard.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Dashboard.Design
{
	[TypeConverter(typeof(SparklineRange.RangeConverter))]
	internal sealed class SparklineRange : CompoundType
	{
		public SparklineRange(CustomReportItem reportItem, string substitution, string defaultValue) : base(reportItem, defaultValue)
		{
			// Bounds are edited with the expression editor and converter and default to the
			// expression made from an empty string.
			CustomProperties.Add(CustomProperty.Create(MinValuePropertyName, Utils.CombinePropertyName(substitution, "Min"), typeof(ExpressionInfo),
				new DefaultValueAttribute((string)ExpressionInfo.FromString("")),
				new EditorAttribute(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor)),
				new TypeConverterAttribute(typeof(VariantExpressionInfoConverter))));
			CustomProperties.Add(CustomProperty.Create(MaxValuePropertyName, Utils.CombinePropertyName(substitution, "Max"), typeof(ExpressionInfo),
				new DefaultValueAttribute((string)ExpressionInfo.FromString("")),
				new EditorAttribute(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor)),
				new TypeConverterAttribute(typeof(VariantExpressionInfoConverter))));
			// Relies on _defaultBackdrop having been set by InitDefaultValues before this
			// constructor body runs.
			CustomProperties.Add(CompoundProperty.Create(BackdropPropertyName, new DesignFillStyle(CustomReportItem, substitution, _defaultBackdrop)));
		}

		protected override void InitDefaultValues(string[] defaultValues)
		{
			// Starts from None, Gray, White and overlays up to three trimmed entries, ignoring
			// extras. A first entry of exactly "None" (case-sensitive) keeps only two parts, so {"
			// None ", "Blue"} gives "None, Blue", while entries A, B and C give "A, B, C".
			string[] result = { "None", "Gray", "White" };
			for (int i = 0; i < result.Length && i < defaultValues.Length; i++)
			{
				result[i] = defaultValues[i].Trim();
			}
			if (result[0] == "None")
			{
				_defaultBackdrop = string.Format("{0}, {1}", result[0], result[1]);
			}
			else
			{
				_defaultBackdrop = string.Format("{0}, {1}, {2}", result[0], result[1], result[2]);
			}
		}

		public ExpressionInfo LowerValue
		{
			// Each of these properties reads the registered custom property from the report item
			// on every call; nothing is cached here.
			get { return (ExpressionInfo)CustomProperties[MinValuePropertyName].GetValue(CustomReportItem); }
		}

		public ExpressionInfo UpperValue
		{
			get { return (ExpressionInfo)CustomProperties[MaxValuePropertyName].GetValue(CustomReportItem); }
		}

		public DesignFillStyle Backdrop
		{
			get { return (DesignFillStyle)CustomProperties[BackdropPropertyName].GetValue(CustomReportItem); }
		}

		public static readonly string MinValuePropertyName = "LowerBound";
		public static readonly string MaxValuePropertyName = "UpperBound";
		public static readonly string BackdropPropertyName = "Backdrop";
		private string _defaultBackdrop;

		internal class RangeConverter : CompoundTypeConverter
		{
			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
			{
				// For string output, joins each non-null value, skipping empty expressions, with
				// the culture's list separator and a space. With en-US (separator ",") and
				// converters giving 0, 100 and X, the text is "0, 100, X", and an unset lower
				// bound gives "100, X". A null culture falls back to CurrentUICulture; other
				// target types go to the base converter.
				if (destinationType == typeof(string))
				{
					if (culture == null)
					{
						culture = CultureInfo.CurrentUICulture;
					}
					string listSeparator = culture.TextInfo.ListSeparator + " ";
					StringBuilder result = new StringBuilder();
					PropertyDescriptorCollection props = GetProperties(context, value);
					for (int index = 0; index < props.Count; index++)
					{
						object propertyValue = props[index].GetValue(value);
						if (propertyValue != null)
						{
							ExpressionInfo propertyExpression = propertyValue as ExpressionInfo;
							if (propertyExpression == null || !ReportItemDesignerBase.IsEmptyExpression(propertyExpression))
							{
								if (result.Length > 0)
								{
									result.Append(listSeparator);
								}
								result.Append(props[index].Converter.ConvertToString(context, culture, propertyValue));
							}
						}
					}
					return result.ToString();
				}
				else
				{
					return base.ConvertTo(context, culture, value, destinationType);
				}
			}
		}
	}
}
