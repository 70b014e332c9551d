using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Rdl.Tools;

namespace GrapeCity.QuaveRen.PageReportModel
{
	using Resources = GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources;

	/// <summary>
	/// One value and label pair inside a list of valid values. Both default to the empty-string
	/// expression.
	/// </summary>
	[Serializable]
	public sealed class ParameterValue : IValidateable
	{
		private ExpressionInfo _value = ExpressionInfo.EmptyString;

		private ExpressionInfo _label = ExpressionInfo.EmptyString;

		public ExpressionInfo Value
		{
			get
			{
				return _value;
			}
			set
			{
				_value = value;
			}
		}

		public ExpressionInfo Label
		{
			get
			{
				return _label;
			}
			set
			{
				_label = value;
			}
		}

		internal static ValidationEntry[] ValidateParameterValue(ValidationContext context, ParameterValue paramValue)
		{
			List<ValidationEntry> list = new List<ValidationEntry>();
			object valueKindInfo = context.ContextualInformation["ValueKind"];
			ValueKind valueKind = valueKindInfo != null ? (ValueKind)valueKindInfo : default(ValueKind);

			// Returns no entries when there is no owning ReportParameter, when the value is an
			// expression rather than a constant, or when an empty default is being checked; in
			// each of these cases there is nothing to convert.
			if (!(context.ContextualInformation["Owner"] is ReportParameter reportParameter) || !paramValue.Value.IsConstant || (valueKind == ValueKind.Default && paramValue.Value.IsEmptyString))
			{
				return list.ToArray();
			}
			string text = paramValue.Value.ToString();
			switch (reportParameter.DataType)
			{
				case ReportParameterDataType.String:
					if (!reportParameter.AllowBlank && paramValue.Value.IsEmptyString)
					{
						list.Add(new ValidationEntry(Severity.Error, string.Format(Resources.EmptyParamValueIsNotValid, valueKind, reportParameter.Name, paramValue.Label), paramValue));
					}
					break;
				case ReportParameterDataType.Integer:
					// The value must fit in Int32. "2147483648" fails and "1.0" fails, because
					// NumberStyles.Integer allows no decimal point.
					if (!int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int _))
					{
						// A ValueKind other than zero picks the default-value message, which
						// carries no label; zero picks the message that names the value kind and
						// the label. The Float, DateTime and Boolean cases below follow the same
						// rule.
						string text2 = ((valueKind != 0) ? string.Format(Resources.DefaultParamValueIsNotConvertible, reportParameter.Name, "Integer") : string.Format(Resources.ParamValueIsNotConvertible, valueKind, reportParameter.Name, paramValue.Label, "Integer"));
						list.Add(new ValidationEntry(Severity.Error, text2, paramValue));
					}
					break;
				case ReportParameterDataType.Float:
					// Parsing uses the invariant culture with thousands separators allowed, so
					// "1,234.5" is accepted while "1234,5" is rejected, whatever the machine's
					// locale is.
					if (!float.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out float _))
					{
						string text3 = ((valueKind != 0) ? string.Format(Resources.DefaultParamValueIsNotConvertible, reportParameter.Name, "Float") : string.Format(Resources.ParamValueIsNotConvertible, valueKind, reportParameter.Name, paramValue.Label, "Float"));
						list.Add(new ValidationEntry(Severity.Error, text3, paramValue));
					}
					break;
				case ReportParameterDataType.DateTime:
					if (!DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime _))
					{
						string text4 = ((valueKind != 0) ? string.Format(Resources.DefaultParamValueIsNotConvertible, reportParameter.Name, "DateTime") : string.Format(Resources.ParamValueIsNotConvertible, valueKind, reportParameter.Name, paramValue.Label, "DateTime"));
						list.Add(new ValidationEntry(Severity.Error, text4, paramValue));
					}
					break;
				case ReportParameterDataType.Boolean:
					// bool.TryParse accepts only "true" or "false" in any letter case, with
					// surrounding white space allowed; "1" and "yes" both fail.
					if (!bool.TryParse(text, out bool _))
					{
						string text5 = ((valueKind != 0) ? string.Format(Resources.DefaultParamValueIsNotConvertible, reportParameter.Name, "Boolean") : string.Format(Resources.ParamValueIsNotConvertible, valueKind, reportParameter.Name, paramValue.Label, "Boolean"));
						list.Add(new ValidationEntry(Severity.Error, text5, paramValue));
					}
					break;
			}
			return list.ToArray();
		}

		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			List<ValidationEntry> list = new List<ValidationEntry>();
			Core.Rdl.Serialization.ReportValidationHelpers.AddExpressionWarning(Label, list, context, "InvalidUnnamedElementExpression", new object[3] { "ParameterValue", "Label", Label }, this);
			Core.Rdl.Serialization.ReportValidationHelpers.AddExpressionWarning(Value, list, context, "InvalidUnnamedElementExpression", new object[3] { "ParameterValue", "Value", Value }, this);
			// Field references are not allowed in a valid value. Every parameter it references
			// must appear in the "Parameters" list of the context.
			if (!Value.IsEmptyString)
			{
				if (GrapeCity.QuaveRen.Rdl.Tools.ExpressionInfoExtensions.GetReferencedFields(Value).Length > 0)
				{
					string value = Resources.InvalidValidValueValuesReference;
					list.Add(new ValidationEntry(Severity.Error, value, new InvalidOperationException(value), this));
				}
				StringCollection stringCollection = context.ContextualInformation["Parameters"] as StringCollection;
				string[] referencedParameters = GrapeCity.QuaveRen.Rdl.Tools.ExpressionInfoExtensions.GetReferencedParameters(Value);
				for (int i = 0; i < referencedParameters.Length; i++)
				{
					string text = referencedParameters[i];
					if (stringCollection == null || !stringCollection.Contains(text))
					{
						string value2 = string.Format(Resources.InvalidValidValueValuesParameterReference, Value);
						list.Add(new ValidationEntry(Severity.Error, value2, new InvalidOperationException(value2), this));
					}
				}
			}
			// The type-conversion check runs for empty values too. For String parameters an empty
			// value is an error unless AllowBlank is set.
			list.AddRange(ValidateParameterValue(context, this));
			return list.ToArray();
		}

		/// <summary>
		/// A shallow copy: the new object shares the same Label and Value expression instances.
		/// </summary>
		public ParameterValue Clone()
		{
			return new ParameterValue
			{
				Label = Label,
				Value = Value
			};
		}
	}
}
