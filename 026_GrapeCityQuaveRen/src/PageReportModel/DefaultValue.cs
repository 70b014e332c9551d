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
				if (!string.IsNullOrEmpty(DataSetReference?.DataSetName))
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
			if (DataSetReference != null)
			{
				list.AddRange(DataSetReference.Validate(context));
			}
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
}
