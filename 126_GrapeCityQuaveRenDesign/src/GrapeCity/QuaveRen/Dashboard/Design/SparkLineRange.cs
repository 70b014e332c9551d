/*
 * Defines a sparkline range as a compound design-time property of a custom report item. It holds a
 * lower and an upper bound, each an expression edited with the expression editor, plus a backdrop
 * fill style. The values are stored on the report item under names built from the substitution
 * prefix, and the typed getters read them back from it. InitDefaultValues reduces the supplied
 * defaults to a backdrop string. RangeConverter renders the whole range as one culture-separated
 * line, leaving out bounds whose expression is empty.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.Dashboard.Design.Properties;
using GrapeCity.QuaveRen.Dashboard.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Dashboard.Design
{
	[TypeConverter(typeof(SparklineRange.RangeConverter))]
	internal sealed class SparklineRange : CompoundType
	{

		/// <summary>
		/// Default text handed to the backdrop fill style; only InitDefaultValues assigns it.
		/// </summary>
		private string _defaultBackdrop;

		public static readonly string MinValuePropertyName = "LowerBound";
		public static readonly string MaxValuePropertyName = "UpperBound";
		public static readonly string BackdropPropertyName = "Backdrop";


		public SparklineRange(CustomReportItem reportItem, string substitution, string defaultValue)
			: base(reportItem, defaultValue)
		{
			this.CustomProperties.Add(CustomProperty.Create(MinValuePropertyName, Utils.CombinePropertyName(substitution, "Min"), typeof(ExpressionInfo),
							new Attribute[] { new DefaultValueAttribute((string)ExpressionInfo.FromString("")),
				new EditorAttribute(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor)),
				new TypeConverterAttribute(typeof(VariantExpressionInfoConverter))}));
			this.CustomProperties.Add(CustomProperty.Create(MaxValuePropertyName, Utils.CombinePropertyName(substitution, "Max"), typeof(ExpressionInfo),
				new Attribute[] { new DefaultValueAttribute((string)ExpressionInfo.FromString("")),
				new EditorAttribute(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor)),
				new TypeConverterAttribute(typeof(VariantExpressionInfoConverter))}));
			// Passes _defaultBackdrop as the backdrop default; it is null here unless
			// InitDefaultValues has already run.
			this.CustomProperties.Add(CompoundProperty.Create(BackdropPropertyName, new DesignFillStyle(CustomReportItem, substitution, _defaultBackdrop), new Attribute[] { }));
		}

		/// <summary>
		/// Overrides default values format according to "None, Gray, White".
		/// </summary>
		protected override void InitDefaultValues(string[] defaultValues)
		{
			string[] newVal = new string[] { "None", "Gray", "White" };
			// Up to three supplied defaults replace the built-in ones in order, trimmed. Extra
			// values are ignored, and missing ones keep their built-in defaults.
			for (int i = 0; i < newVal.Length && i < defaultValues.Length; i++)
			{
				newVal[i] = defaultValues[i].Trim();
			}
			// A "None" fill keeps only two parts, while any other fill keeps all three. For
			// example, {"Solid", " Red"} gives "Solid, Red, White", and {"None"} gives "None,
			// Gray".
			_defaultBackdrop = newVal[0] == "None" ? String.Format("{0}, {1}", newVal[0], newVal[1]) : String.Format("{0}, {1}, {2}", newVal[0], newVal[1], newVal[2]);
		}

		#region Internal Properties
		/// <summary>
		/// Reads the current value from the report item through the property descriptor; the cast
		/// assumes the stored value is an ExpressionInfo.
		/// </summary>
		public ExpressionInfo LowerValue
		{
			get { return (ExpressionInfo)(CustomProperties[MinValuePropertyName].GetValue(CustomReportItem)); }
		}

		public ExpressionInfo UpperValue
		{
			get { return (ExpressionInfo)(CustomProperties[MaxValuePropertyName].GetValue(CustomReportItem)); }
		}

		public DesignFillStyle Backdrop
		{
			get { return (DesignFillStyle)(CustomProperties[BackdropPropertyName].GetValue(CustomReportItem)); }
		}
		#endregion

		internal class RangeConverter : CompoundTypeConverter
		{
			public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture,
			object value, Type destinationType)
			{
				if (destinationType == typeof(string))
				{
					// A null culture falls back to the current UI culture, whose list separator
					// plus a space divides the parts.
					if (culture == null) culture = System.Globalization.CultureInfo.CurrentUICulture;

					string separator = culture.TextInfo.ListSeparator + " ";
					var sb = new System.Text.StringBuilder();

					PropertyDescriptorCollection props = GetProperties(context, value);

					// Joins the sub-property texts in the order GetProperties returns them, each
					// converted by its own converter. Null values and empty bound expressions are
					// skipped, so no stray separators appear. With a comma separator and an empty
					// lower bound, only the upper bound and backdrop texts remain, joined by ", ".
					for (int i = 0; i < props.Count; i++)
					{
						object subVal = props[i].GetValue(value);
						if (subVal != null)
						{
							ExpressionInfo ei = subVal as ExpressionInfo;
							if (ei != null && ReportItemDesignerBase.IsEmptyExpression(ei))
								continue;

							if (sb.Length > 0)
							{
								sb.Append(separator);
							}
							sb.Append(props[i].Converter.ConvertToString(context, culture, subVal));
						}
					}

					return sb.ToString();
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}
	}
}
