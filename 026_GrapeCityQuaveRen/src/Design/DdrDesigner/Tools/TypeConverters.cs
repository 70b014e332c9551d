/*
 * Converts between the text typed into a property grid and ExpressionInfo values, and builds
 * expandable property lists for nested report settings. For string input, each value converter
 * parses the text into an expression with an expected result type. When the context supplies an
 * IExpressionEvaluatorService, the converter checks the expression. A constant is then
 * range-checked or matched against allowed names and stored again as invariant text, while a
 * non-constant expression passes through unchanged. When converting back, an expression whose
 * result type is not the expected literal type is shown with a leading "=". The expandable root
 * converters wrap each sub-property in a ShadowProperty, taking attributes from the designer that
 * owns the edited object. They then rebuild the parent value from the edited sub-property values.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	#region Converters

	#region Base Converters

	#region DataRefExpressionInfo Converters

	#region DoubleWithAutoExpressionInfoConverter
	/// <summary>
	/// Accepts either the keyword "Auto", which is stored as a String expression whose text is
	/// "NaN", or a floating-point expression.
	/// </summary>
	internal sealed class DoubleWithAutoExpressionInfoConverter : ExpressionInfoConverterBase
	{
		/// <summary>
		/// Built on the first GetStandardValues call and reused by every later call on this
		/// converter instance.
		/// </summary>
		private StandardValuesCollection _standardValues;


		/// <summary>
		/// Parses the text as a String expression first, which allows the "Auto" keyword to be
		/// tested. Only text other than "Auto" is parsed again as Float and evaluated. An invalid
		/// expression, or a constant that is not String, throws before the numeric path is reached.
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				ExpressionInfo td = ExpressionInfo.Parse(value as string, ExpressionResultType.String);
				IExpressionEvaluatorService es = Utils.GetServiceFromTypeDescriptorContext(typeof(IExpressionEvaluatorService), context) as IExpressionEvaluatorService;
				// With no evaluator service, the String-typed parse is returned without any checks
				// or normalisation.
				if (es != null)
				{
					if (!es.IsValid(td))
						throw new ArgumentException(CommonResources.InvalidExpressionFormat);
					if (!td.IsConstant)
						return td;
					if (td.ResultType != ExpressionResultType.String)
						throw new ArgumentException(CommonResources.InvalidExpressionString);
					// The comparison ignores case, so "auto" and "AUTO" also map to the NaN
					// expression, and ConvertTo shows that expression as "Auto" again.
					if (string.Compare(td.Expression, "Auto", StringComparison.InvariantCultureIgnoreCase) == 0)
						return ExpressionInfo.Parse(Convert.ToString((string)ExpressionInfo.Parse("NaN", ExpressionResultType.String), CultureInfo.InvariantCulture), ExpressionResultType.String);
					// The text is parsed again as Float, so a constant such as 2.50 can be
					// evaluated to a double.
					td = ExpressionInfo.Parse(value as string, ExpressionResultType.Float);
					if (!es.IsValid(td))
						throw new ArgumentException(CommonResources.InvalidExpressionFormat);
					if (!td.IsConstant)
						return td;
					try
					{
						// The evaluated number is written back as invariant text, so a constant
						// like 2.50 is stored as "2.5".
						return ExpressionInfo.Parse(Convert.ToString(Utils.Evaluate<double>(es, td), CultureInfo.InvariantCulture), ExpressionResultType.Float);
					}
					catch
					{
						// Any failure while evaluating or re-parsing is reported as the same
						// invalid-double ArgumentException.
						throw new ArgumentException(CommonResources.InvalidExpressionDouble);
					}
				}
				return td;
			}
			return base.ConvertFrom(context, culture, value);
		}

		/// <summary>
		/// An empty expression becomes an empty string. Result types other than String and Float
		/// get an "=" prefix. The NaN test looks only at the expression text, so an expression
		/// whose text is "NaN" always shows as "Auto", whatever its type.
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				if (value as ExpressionInfo != null)
				{
					ExpressionInfo dataRef = (ExpressionInfo)value;
					if (Utils.IsEmptyExpression(dataRef))
						return string.Empty;
					string v = (dataRef.ResultType != ExpressionResultType.String && dataRef.ResultType != ExpressionResultType.Float) ? "=" + dataRef.Expression : dataRef.Expression;
					if (string.Compare(dataRef.Expression, "NaN", StringComparison.InvariantCultureIgnoreCase) != 0)
						return v;
					return "Auto";
				}
				else if (value != null)
					return value.ToString();
				return string.Empty;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// The list holds only "Auto". Numbers are typed in directly.
		/// </summary>
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			if (_standardValues == null)
			{
				var values = new[] { "Auto" };
				_standardValues = new StandardValuesCollection(values);
			}
			return _standardValues;
		}
	}
	#endregion

	#region NumeralVariantExpressionInfoConverter
	/// <summary>
	/// Integer expression whose constant value must lie between _min and _max, both inclusive. The
	/// parameterless constructor sets these limits to 1 and 7.
	/// </summary>
	internal class NumeralVariantExpressionInfoConverter : ExpressionInfoConverterBase
	{
		private readonly int _min;
		private readonly int _max;

		public NumeralVariantExpressionInfoConverter()
			: this(1, 7) { }

		public NumeralVariantExpressionInfoConverter(int min, int max)
		{
			_min = min;
			_max = max;
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				var result = ExpressionInfo.Parse(value as string, ExpressionResultType.Integer);
				// A null context, which is what ConvertFromString passes, returns the parsed
				// expression with no range check. GetStandardValues relies on this path.
				if (context == null)
				{
					return result;
				}
				IExpressionEvaluatorService evaluator = Utils.GetServiceFromTypeDescriptorContext(typeof(IExpressionEvaluatorService), context) as IExpressionEvaluatorService;
				if (evaluator != null)
				{
					if (!evaluator.IsValid(result))
						throw new ArgumentException(CommonResources.InvalidExpressionFormat);
					if (!result.IsConstant)
						return result;
					if (result.ResultType != ExpressionResultType.Integer)
						throw new ArgumentException(CommonResources.InvalidExpressionNumeralVariant);
					// With the default limits, a constant 3 is stored as "3", while 0 or 8 throws
					// the numeral-variant ArgumentException.
					int numeral = Convert.ToInt32(evaluator.Evaluate(result));
					if (numeral < _min || numeral > _max)
						throw new ArgumentException(CommonResources.InvalidExpressionNumeralVariant);
					return ExpressionInfo.Parse(Convert.ToString(numeral, CultureInfo.InvariantCulture), ExpressionResultType.Integer);
				}
				return result;
			}
			return base.ConvertFrom(context, culture, value);
		}

		/// <summary>
		/// A null value with a string destination is not handled here and falls through to the base
		/// converter.
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				if (value as ExpressionInfo != null)
				{
					ExpressionInfo dataRef = (ExpressionInfo)value;
					if (Utils.IsEmptyExpression(dataRef))
						return string.Empty;
					string v = dataRef.ResultType != ExpressionResultType.Integer ? "=" + dataRef.Expression : dataRef.Expression;
					return v;
				}
				else if (value != null)
					return value.ToString();
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// Offers the numbers from _min up to the smaller of _max and 10. A converter built with
		/// (1, 20) therefore lists only 1 through 10, although values up to 20 are still accepted
		/// when typed. Each entry goes through ConvertFromString, so it is an ExpressionInfo like
		/// the values produced by ConvertFrom.
		/// </summary>
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new StandardValuesCollection(Range(_min, Math.Min(_max, 10)).Select(i => ConvertFromString(i.ToString(CultureInfo.InvariantCulture))).ToArray());
		}

		/// <summary>
		/// Inclusive on both ends, and yields nothing when min is greater than max.
		/// </summary>
		private static System.Collections.Generic.IEnumerable<int> Range(int min, int max)
		{
			for (var i = min; i <= max; i++)
				yield return i;
		}
	}
	#endregion

	#region IntegerExpressionInfoConverter
	/// <summary>
	/// Integer expression with no range limit. A constant is evaluated and stored again as
	/// invariant integer text.
	/// </summary>
	internal sealed class IntegerExpressionInfoConverter : ExpressionInfoConverterBase
	{
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				var result = ExpressionInfo.Parse(value as string, ExpressionResultType.Integer);
				if (context == null)
				{
					return result;
				}
				IExpressionEvaluatorService evaluator = Utils.GetServiceFromTypeDescriptorContext(typeof(IExpressionEvaluatorService), context) as IExpressionEvaluatorService;
				if (evaluator != null)
				{
					if (!evaluator.IsValid(result))
						throw new ArgumentException(CommonResources.InvalidExpressionFormat);
					if (!result.IsConstant)
						return result;
					if (result.ResultType != ExpressionResultType.Integer)
						throw new ArgumentException(CommonResources.InvalidExpressionInteger);
					// The evaluation sits outside the try block, so only a failure while
					// re-parsing is turned into the invalid-integer message.
					int numeral = Utils.Evaluate<int>(evaluator, result);
					try
					{
						return ExpressionInfo.Parse(Convert.ToString(numeral, CultureInfo.InvariantCulture), ExpressionResultType.Integer);
					}
					catch
					{
						throw new ArgumentException(CommonResources.InvalidExpressionInteger);
					}
				}
				return result;
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				ExpressionInfo dataRef = value as ExpressionInfo;
				if (dataRef != null)
				{
					if (Utils.IsEmptyExpression(dataRef))
						return string.Empty;
					string v = (dataRef.ResultType != ExpressionResultType.Integer ? "=" + dataRef.Expression : dataRef.Expression);
					return v;
				}
				if (value == null)
					return string.Empty;
				return value.ToString();
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
	#endregion

	#region PositiveDoubleExpressionInfoConverter
	/// <summary>
	/// Adds a check that a constant is not negative on top of the double conversion. Zero is
	/// accepted, and a non-constant expression is not checked.
	/// </summary>
	public class PositiveDoubleExpressionInfoConverter : DoubleExpressionInfoConverter
	{
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// The cast assumes the base conversion returns an ExpressionInfo or null.
			ExpressionInfo exp = (ExpressionInfo)base.ConvertFrom(context, culture, value);
			if (context == null)
			{
				return exp;
			}
			IExpressionEvaluatorService es = Utils.GetServiceFromTypeDescriptorContext(typeof(IExpressionEvaluatorService), context) as IExpressionEvaluatorService;
			if (es != null && exp != null && exp.IsConstant)
			{
				// Evaluates the already normalised constant a second time to get its sign.
				double d = Utils.Evaluate<double>(es, exp);
				if (d < 0)
				{
					// The exception carries the property name only when the context has a
					// PropertyDescriptor.
					if (context.PropertyDescriptor == null)
						throw new ArgumentOutOfRangeException();
					throw new ArgumentOutOfRangeException(context.PropertyDescriptor.Name, CommonResources.RequireNonNegativeValue);
				}
			}
			return exp;
		}
	}
	#endregion

	#region DoubleExpressionInfoConverter
	/// <summary>
	/// Floating-point expression converter. Constant values are normalised to invariant number
	/// text.
	/// </summary>
	public class DoubleExpressionInfoConverter : ExpressionInfoConverterBase
	{
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				string str = (string)value;
				// The local decimal separator is swapped for the invariant one before parsing, only
				// in text that reads as a plain number in the culture. Under a culture whose
				// separator is ",", "1,5" is parsed as "1.5".
				string localSeparator = culture.NumberFormat.NumberDecimalSeparator;
				string invariantSeparator = CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator;
				double number;
				// Text that does not parse as a number in the culture, such as an expression like
				// Max(1,5), keeps its separators unchanged.
				if (localSeparator != invariantSeparator && double.TryParse(str, NumberStyles.Float, culture, out number))
				{
					str = str.Replace(localSeparator, invariantSeparator);
				}
				var result = ExpressionInfo.Parse(str, ExpressionResultType.Float);
				// Empty text and a null context both return the parsed expression without
				// validation.
				if (context == null || string.IsNullOrEmpty(str))
				{
					return result;
				}
				IExpressionEvaluatorService es = Utils.GetServiceFromTypeDescriptorContext(typeof(IExpressionEvaluatorService), context) as IExpressionEvaluatorService;
				if (es != null)
				{
					if (!es.IsValid(result))
						throw new ArgumentException(CommonResources.InvalidExpressionFormat);
					if (!result.IsConstant)
						return result;
					try
					{
						// Evaluation and invariant formatting collapse equal constants such as
						// "1.50" and "1.5" into one stored form.
						return ExpressionInfo.Parse(Convert.ToString(Utils.Evaluate<double>(es, result), CultureInfo.InvariantCulture), ExpressionResultType.Float);
					}
					catch
					{
						throw new ArgumentException(CommonResources.InvalidExpressionDouble);
					}
				}
				return result;
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				ExpressionInfo dataRef = value as ExpressionInfo;
				if (dataRef != null)
				{
					if (Utils.IsEmptyExpression(dataRef))
						return string.Empty;
					// String is treated as a literal type here as well, so only other result types
					// get the "=" prefix.
					string v = (dataRef.ResultType != ExpressionResultType.Float && dataRef.ResultType != ExpressionResultType.String) ? "=" + dataRef.Expression : dataRef.Expression;
					return v;
				}
				if (value == null)
					return string.Empty;
				return value.ToString();
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
	#endregion

	#region ExtendedEnumExpressionInfoConverter
	/// <summary>
	/// Base for properties that take one name from a fixed list. Subclasses supply the list and the
	/// default used for empty input.
	/// </summary>
	internal abstract class ExtendedEnumExpressionInfoConverter : ExpressionInfoConverterBase
	{
		private StandardValuesCollection _standardValues;

		protected ExtendedEnumExpressionInfoConverter()
		{
		}

		protected abstract string[] GetPseudoEnums();

		protected abstract ExpressionInfo GetDefaultExpression(ITypeDescriptorContext context);

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				// Empty or null text does not fail. It yields the subclass default, which may
				// depend on the context.
				if (string.IsNullOrEmpty((string)value))
				{
					return GetDefaultExpression(context);
				}
				var exx = ExpressionInfo.FromString((string)value);
				if (context == null)
				{
					return exx;
				}
				IExpressionEvaluatorService evaluator = Utils.GetServiceFromTypeDescriptorContext(typeof(IExpressionEvaluatorService), context) as IExpressionEvaluatorService;
				if (evaluator != null)
				{
					if (!evaluator.IsValid(exx))
						throw new ArgumentException(CommonResources.InvalidExpressionFormat);
					// A constant that does not evaluate to a string gives null here, which matches
					// no name and so ends in the enumerator error.
					string str = evaluator.Evaluate(exx) as string;
					if (!exx.IsConstant)
						return exx;
					// Matching ignores case and returns the canonical spelling from the list. For
					// example, "GREGORIAN" is stored as "Gregorian".
					foreach (string v in GetPseudoEnums())
					{
						if (string.Compare(v, str, true, CultureInfo.InvariantCulture) == 0)
							return ExpressionInfo.Parse(v, ExpressionResultType.String);
					}
					// The error lists every allowed name joined by the culture's list separator
					// and a space, for example "lr-tb, tb-rl" where that separator is a comma.
					string strList = string.Join(culture.TextInfo.ListSeparator + " ", GetPseudoEnums());
					throw new ArgumentException(CommonResources.InvalidExpressionEnumerator + strList);
				}
				return exx;
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// The name array is fetched on every call, but the collection is built only on the first
		/// call and then cached for the life of the converter instance.
		/// </summary>
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			string[] values = GetPseudoEnums();
			if (_standardValues == null)
			{
				var values2 = new object[values.Length];
				int i = 0;
				foreach (string val in values)
					values2[i++] = ExpressionInfo.Parse(val, ExpressionResultType.String);
				_standardValues = new StandardValuesCollection(values2);
			}
			return _standardValues;
		}
	}
	#endregion

	#region CalendarExpressionInfoConverter
	internal sealed class CalendarExpressionInfoConverter : ExtendedEnumExpressionInfoConverter
	{
		/// <summary>
		/// Allowed calendar names. ExtendedEnumExpressionInfoConverter matches input against them
		/// case-insensitively.
		/// </summary>
		private static string[] _pseudoEnumValues = new[]
		{
			 "Gregorian",
			 "Gregorian Arabic",
			 "Gregorian Middle East French",
			 "Gregorian Transliterated English",
			 "Gregorian Transliterated French",
			 "Gregorian US English",
			 "Hebrew",
			 "Hijri",
			 "Japanese",
			 "Korea",
			 "Taiwan",
			 "Thai Buddhist"
		};

		protected override string[] GetPseudoEnums()
		{
			return _pseudoEnumValues;
		}

		protected override ExpressionInfo GetDefaultExpression(ITypeDescriptorContext context)
		{
			return DesignerDefaults.Calendar;
		}
	}
	#endregion

	#region WritingModeExpressionInfoConverter
	internal sealed class WritingModeExpressionInfoConverter : ExtendedEnumExpressionInfoConverter
	{
		/// <summary>
		/// Allowed writing-mode names. They are matched the same case-insensitive way.
		/// </summary>
		private static string[] _pseudoEnumValues = new[]
		{
			 "lr-tb","tb-rl"
		};

		protected override string[] GetPseudoEnums()
		{
			return _pseudoEnumValues;
		}

		protected override ExpressionInfo GetDefaultExpression(ITypeDescriptorContext context)
		{
			return DesignerDefaults.WritingMode;
		}
	}
	#endregion

	#endregion

	#endregion

	#region Root Converters

	#region BaseExpandableConverter
	/// <summary>
	/// Base for expandable parent values. It shows sub-properties with designer-supplied attributes
	/// and can be recreated from the edited sub-values.
	/// </summary>
	public abstract class BaseExpandableConverter : ExpandableObjectConverter
	{
		/// <summary>
		/// Remembers the component whose designer was last resolved, so repeated lookups for the
		/// same object skip the designer host.
		/// </summary>
		private object _lastEvaluatedObject;
		private Designers.ReportComponentDesigner _designer;

		/// <summary>
		/// Splits a list on the first character of the culture's list separator, but not inside
		/// balanced parentheses. With a comma separator, "a, f(b, c), d" gives "a", "f(b, c)" and
		/// "d". Each piece is trimmed. Null or empty input gives an empty array.
		/// </summary>
		internal static string[] GetValuesFromList(string valuesList, CultureInfo culture)
		{
			if (culture == null)
			{
				culture = CultureInfo.CurrentUICulture;
			}
			// The named group pnths counts open parentheses through a balancing group. The
			// conditional at the end fails the match if any remain unclosed.
			var rex = new System.Text.RegularExpressions.Regex(String.Format(@"(?<=({0}|^))(?>[^(){0}]+ |\((?> [^()]+ | \( (?<pnths>) | \) (?<-pnths>) )* (?(pnths)(?!))\))*", culture.TextInfo.ListSeparator[0]),
				System.Text.RegularExpressions.RegexOptions.ExplicitCapture | System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.IgnorePatternWhitespace);
			string[] values = null;
			if ((valuesList != null) && (valuesList != string.Empty))
			{
				System.Text.RegularExpressions.MatchCollection matches = rex.Matches(valuesList);
				values = new string[matches.Count];
				for (int i = 0; i < matches.Count; i++)
					values[i] = matches[i].Value.Trim();
			}
			else
				values = new string[0];
			return values;
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
				return true;
			return base.CanConvertFrom(context, sourceType);
		}

		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// Wraps every sub-property in a ShadowProperty. Where the designer exposes a shadow
		/// property with the same name, its attributes are copied. The result is then sorted with
		/// propertySortOrder names first and the rest in the collection's default order. A null or
		/// empty base collection is returned as it is.
		/// </summary>
		public PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes, string[] propertySortOrder)
		{
			PropertyDescriptorCollection propCol = base.GetProperties(context, value, attributes);
			if ((propCol == null) || (propCol.Count <= 0))
				return propCol;
			string rootPropertyName = string.Empty;
			if ((context != null) && (context.PropertyDescriptor != null))
				rootPropertyName = context.PropertyDescriptor.Name;
			var shadowProperties = new System.Collections.ArrayList(propCol.Count);
			foreach (PropertyDescriptor prop in propCol)
			{
				// The root property name from the context is used to find the nested object first.
				// The sub-property is then looked up on that object.
				Attribute[] attrs = (context == null) ? null : GetShadowPropertyAttributes(context.Instance, rootPropertyName, prop.Name);
				if (attrs == null)
				{
					shadowProperties.Add(new ShadowProperty(prop, prop.Name, false));
				}
				else
				{
					shadowProperties.Add(new ShadowProperty(prop, prop.Name, prop.Name, attrs, false));
				}
			}
			propCol = new PropertyDescriptorCollection((PropertyDescriptor[])shadowProperties.ToArray(typeof(PropertyDescriptor)));
			propCol = propCol.Sort(propertySortOrder);
			return propCol;
		}

		/// <summary>
		/// Needs a sited IComponent and an IDesignerHost. Otherwise it returns null. The cache is
		/// updated only when a ReportComponentDesigner is found.
		/// </summary>
		private Designers.ReportComponentDesigner GetDesigner(object instance)
		{
			if (_lastEvaluatedObject == instance)
				return _designer;
			var component = instance as IComponent;
			if ((component == null) || (component.Site == null))
				return null;
			var host = component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (host == null)
				return null;
			_designer = (host.GetDesigner(component)) as Designers.ReportComponentDesigner;
			if (_designer != null)
				_lastEvaluatedObject = component;
			return _designer;
		}

		/// <summary>
		/// An ItemDesignerBase instance supplies its own property collection and owner. For any
		/// other object, the designer found through its site supplies ShadowProperties and acts as
		/// the owner.
		/// </summary>
		private void GetShadowProperty(object instance, string propertyName, out ShadowProperty property, out object propertyOwner)
		{
			property = null;
			propertyOwner = null;
			if ((instance == null) || string.IsNullOrEmpty(propertyName))
				return;
			if (instance is Designers.ItemDesignerBase)
			{
				Designers.ItemDesignerBase designer = instance as Designers.ItemDesignerBase;
				PropertyDescriptorCollection col = designer.GetProperties();
				property = col[propertyName] as ShadowProperty;
				propertyOwner = designer.GetPropertyOwner(property);
			}
			else
			{
				Designers.ReportComponentDesigner designer = GetDesigner(instance);
				if (designer == null)
					return;
				property = designer.ShadowProperties[propertyName] as ShadowProperty;
				propertyOwner = designer;
			}
		}

		private ShadowProperty GetShadowProperty(object instance, string propertyName)
		{
			object propertyOwner;
			ShadowProperty property;
			GetShadowProperty(instance, propertyName, out property, out propertyOwner);
			return property;
		}

		/// <summary>
		/// Returns the current value of the named shadow property, read from its owner. It returns
		/// null when either the property or the owner cannot be found.
		/// </summary>
		private object GetInstance(object instance, string propertyName)
		{
			object propertyOwner;
			ShadowProperty property;
			GetShadowProperty(instance, propertyName, out property, out propertyOwner);
			if (property == null || propertyOwner == null)
				return null;
			return property.GetValue(propertyOwner);
		}

		/// <summary>
		/// Returns null when no matching shadow property exists. GetProperties then uses a plain
		/// ShadowProperty wrapper for that sub-property.
		/// </summary>
		private Attribute[] GetShadowPropertyAttributes(object instance, string rootPropertyName, string propertyName)
		{
			if (!string.IsNullOrEmpty(rootPropertyName))
				instance = GetInstance(instance, rootPropertyName);
			ShadowProperty prop = GetShadowProperty(instance, propertyName);
			if (prop != null)
				return prop.Attributes.Cast<Attribute>().ToArray();
			return null;
		}
	}
	#endregion

	#region VisibilityConverter

	/// <summary>
	/// Shows visibility only as expandable sub-properties. It does no string conversion, and the
	/// parent row displays an empty string.
	/// </summary>
	internal sealed class VisibilityRootConverter : BaseExpandableConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return false;
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return false;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			return string.Empty;
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			return GetProperties(context, value, attributes, new[] { "Hidden", "ToggleItem" });
		}

		/// <summary>
		/// Because GetCreateInstanceSupported returns true, a new DesignVisibility is built from
		/// the sub-values whenever one of them is edited. The casts throw if a value has another
		/// type.
		/// </summary>
		public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
		{
			var hidden = (ExpressionInfo)propertyValues["Hidden"];
			string toggleItem = (string)propertyValues["ToggleItem"];
			return new DesignVisibility(hidden, toggleItem);
		}
	}
	#endregion

	#region PageBreakRootConverter

	/// <summary>
	/// Shows page-break settings as expandable sub-properties in a fixed order, with an empty
	/// display string for the parent row.
	/// </summary>
	internal sealed class PageBreakRootConverter : BaseExpandableConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return false;
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return false;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			return string.Empty;
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			return GetProperties(context, value, attributes, new[] { "BreakLocation", "Disabled", "ResetPageNumber" });
		}

		public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
		{
			var disabled = (ExpressionInfo)propertyValues["Disabled"];
			var resetPageNumber = (ExpressionInfo)propertyValues["ResetPageNumber"];
			// The location is read through its string form with a case-sensitive Enum.Parse. A
			// name that is not part of BreakLocation throws.
			var location = (PageReportModel.BreakLocation)Enum.Parse(typeof(PageReportModel.BreakLocation), propertyValues["BreakLocation"].ToString());
			return new PageReportModel.PageBreak { Disabled = disabled, BreakLocation = location, ResetPageNumber = resetPageNumber };
		}
	}
	#endregion

	#endregion

	#endregion
}
