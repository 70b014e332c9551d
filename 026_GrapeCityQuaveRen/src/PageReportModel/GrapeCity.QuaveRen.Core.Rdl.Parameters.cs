using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Query;
using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Common;
using GrapeCity.QuaveRen.Rdl.Extensibility;
using GrapeCity.QuaveRen.Rdl.Rendering;
using GrapeCity.QuaveRen.Rdl.Tools;

namespace GrapeCity.QuaveRen.PageReportModel
{
	[Serializable]
	public sealed class DefaultValue : IValidateable
	{
		private DataSetReference _dataSetReference = new DataSetReference();

		private readonly ExpressionInfoCollection _values = new ExpressionInfoCollection();

		public DataSetReference DataSetReference
		{
			get
			{
				return _dataSetReference;
			}
			set
			{
				_dataSetReference = value;
			}
		}

		public ExpressionInfoCollection Values => _values;

		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			List<ValidationEntry> list = new List<ValidationEntry>();
			int count = Values.Count;
			// The loop body does not depend on i. It adds one error at most, and only when there
			// is at least one fixed value and a data set is also named, because the two sources
			// exclude each other.
			for (int i = 0; i < count; i++)
			{
				if (!string.IsNullOrEmpty(DataSetReference.DataSetName))
				{
					string value = Resources.InvalidDefaultValuesElement;
					list.Add(new ValidationEntry(Severity.Error, value, new InvalidOperationException(value), this));
					break;
				}
			}
			foreach (ExpressionInfo value2 in Values)
			{
				if (!value2.IsEmptyString)
				{
					Core.Rdl.Serialization.ReportValidationHelpers.AddExpressionWarning(value2, list, context, "InvalidValueExpression", new object[3] { "DefaultValue", "Value", value2.Expression }, this);
					if (GrapeCity.QuaveRen.Rdl.Tools.ExpressionInfoExtensions.GetReferencedFields(value2).Length > 0)
					{
						string value3 = Resources.InvalidDefaultValueValuesReference;
						list.Add(new ValidationEntry(Severity.Error, value3, new InvalidOperationException(value3), this));
					}
					// A missing "Parameters" list makes every parameter reference count as
					// unknown, so each referenced parameter then gets its own error.
					StringCollection stringCollection = context.ContextualInformation["Parameters"] as StringCollection;
					string[] referencedParameters = GrapeCity.QuaveRen.Rdl.Tools.ExpressionInfoExtensions.GetReferencedParameters(value2);
					for (int j = 0; j < referencedParameters.Length; j++)
					{
						string text = referencedParameters[j];
						if (stringCollection == null || !stringCollection.Contains(text))
						{
							string value4 = string.Format(Resources.InvalidDefaultValueValuesParameterReference, value2.Expression);
							list.Add(new ValidationEntry(Severity.Error, value4, new InvalidOperationException(value4), this));
						}
					}
				}
				// Every default value is also checked against the parameter's data type. The empty
				// label only fills the message text.
				ParameterValue value5 = new ParameterValue
				{
					Label = ExpressionInfo.EmptyString,
					Value = value2
				};
				list.AddRange(ParameterValue.ValidateParameterValue(context, value5));
			}
			list.AddRange(DataSetReference.Validate(context));
			return list.ToArray();
		}

		public DefaultValue Clone()
		{
			DefaultValue defaultValue = new DefaultValue();
			// Copies the three names into the new object's own DataSetReference, so the clone
			// never shares a reference instance with the source.
			defaultValue.DataSetReference.LabelField = DataSetReference.LabelField;
			defaultValue.DataSetReference.ValueField = DataSetReference.ValueField;
			defaultValue.DataSetReference.DataSetName = DataSetReference.DataSetName;
			// The ExpressionInfo items are added as they are, and no copy is made of them.
			defaultValue.Values.AddRange(Values);
			return defaultValue;
		}
	}
	[Serializable]
	public sealed class DataSetReference : IValidateable
	{
		private string _dataSetName = string.Empty;

		private string _valueField = string.Empty;

		private string _labelField = string.Empty;

		public string DataSetName
		{
			get
			{
				return _dataSetName;
			}
			set
			{
				// A null assignment is stored as an empty string, so the getter never returns null
				// and IsNullOrEmpty checks behave the same for both.
				if (value == null)
				{
					value = "";
				}
				_dataSetName = value;
			}
		}

		public string ValueField
		{
			get
			{
				return _valueField;
			}
			set
			{
				if (value == null)
				{
					value = "";
				}
				_valueField = value;
			}
		}

		public string LabelField
		{
			get
			{
				return _labelField;
			}
			set
			{
				if (value == null)
				{
					value = "";
				}
				_labelField = value;
			}
		}

		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			List<ValidationEntry> list = new List<ValidationEntry>();
			// The check runs only when exactly one of the two fields is set. When both are empty
			// there is no data-set reference, and when both are set it is complete. LabelField is
			// never required.
			if (string.IsNullOrEmpty(ValueField) ^ string.IsNullOrEmpty(DataSetName))
			{
				if (string.IsNullOrEmpty(DataSetName))
				{
					string value = string.Format(Resources.MissingRequiredElement, "DataSetReference", "DataSetName");
					list.Add(new ValidationEntry(Severity.Error, value, new InvalidOperationException(value), this));
				}
				if (string.IsNullOrEmpty(ValueField))
				{
					string value2 = string.Format(Resources.MissingRequiredElement, "DataSetReference", "ValueField");
					list.Add(new ValidationEntry(Severity.Error, value2, new InvalidOperationException(value2), this));
				}
			}
			return list.ToArray();
		}
	}
	[Serializable]
	public sealed class ValidValues : IValidateable, ICloneable
	{
		private DataSetReference _dataSetReference = new DataSetReference();

		private readonly ParameterValueCollection _parameterValues = new ParameterValueCollection();

		public DataSetReference DataSetReference
		{
			get
			{
				return _dataSetReference;
			}
			set
			{
				_dataSetReference = value;
			}
		}

		public ParameterValueCollection ParameterValues => _parameterValues;

		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			List<ValidationEntry> list = new List<ValidationEntry>();
			int count = ParameterValues.Count;
			// As in DefaultValue, this adds a single error when fixed values are listed together
			// with a named data set.
			for (int i = 0; i < count; i++)
			{
				if (!string.IsNullOrEmpty(DataSetReference.DataSetName))
				{
					string value = Resources.InvalidValidValuesElement;
					list.Add(new ValidationEntry(Severity.Error, value, new InvalidOperationException(value), this));
					break;
				}
			}
			foreach (ParameterValue parameterValue in ParameterValues)
			{
				list.AddRange(parameterValue.Validate(context));
			}
			list.AddRange(DataSetReference.Validate(context));
			return list.ToArray();
		}

		public ValidValues Clone()
		{
			ValidValues validValues = new ValidValues();
			validValues.DataSetReference.LabelField = DataSetReference.LabelField;
			validValues.DataSetReference.DataSetName = DataSetReference.DataSetName;
			validValues.DataSetReference.ValueField = DataSetReference.ValueField;
			// Each ParameterValue is cloned, so editing an entry in the copy leaves the source
			// entry unchanged.
			validValues.ParameterValues.AddRange(_parameterValues.Select((ParameterValue x) => x.Clone()));
			return validValues;
		}

		object ICloneable.Clone()
		{
			return Clone();
		}
	}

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
	[Serializable]
	public sealed class ReportParameterCollection : Collection<ReportParameter>, ICloneable
	{
		/// <summary>
		/// Each parameter is deep-copied through its own Clone, so the new collection holds no
		/// instances that are also in the source.
		/// </summary>
		object ICloneable.Clone()
		{
			ReportParameterCollection reportParameterCollection = new ReportParameterCollection();
			foreach (ReportParameter item in this)
			{
				reportParameterCollection.Add((ReportParameter)item.Clone());
			}
			return reportParameterCollection;
		}
	}
}
