using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Provides a definition of expected does of data types.
	/// </summary>
	[Serializable]
	public sealed class ReportParameter : IValidateable, System.ICloneable
	{
		private ReportParameterDataType _dataType = ReportParameterDataType.String;
		private DefaultValue _defaultValue = new DefaultValue();
		private string _prompt = String.Empty;
		private ValidValues _validValues = new ValidValues();
		private ReportParameterUsedInQuery _usedInQuery = ReportParameterUsedInQuery.Auto;

		private string _name = String.Empty;
		private ExpressionInfo _selectAllValue = ExpressionInfo.EmptyString;

		public bool DateOnly { get; set; } = true;

		public ReportParameter()
		{
		}

		/// <summary>
		/// The primitive type of the parameter.
		/// </summary>
		public ReportParameterDataType DataType
		{
			get { return _dataType; }
			set
			{
				Validator2.ValidateEnum(value, typeof(ReportParameterDataType));
				_dataType = value;
			}
		}

		/// <summary>
		/// Indicates whether the parameter is nullable and can have null values assigned to it.
		/// </summary>
		public bool Nullable { get; set; }

		/// <summary>
		/// Provides a means to specify the defafult value of a report parameters if it is not
		/// specified by the end user.You can provide static default values as expressions or
		/// you can provide a DataSetReference, in which case the value or values are obtained from
		/// the query.
		/// </summary>
		/// <remarks>
		/// Optional element within ReportParameter. Mutually-exclusive with DataSetReference.
		/// </remarks>
		public DefaultValue DefaultValue
		{
			get { return _defaultValue; }
			set { _defaultValue = value; }
		}

		/// <summary>
		/// Indicates whether or not a string parameter is allowed to be blank.
		/// </summary>
		public bool AllowBlank { get; set; }

		/// <summary>
		/// The prompt to display to the report consumer when querying for parameters.
		/// </summary>
		public string Prompt
		{
			get { return _prompt; }
			set { _prompt = value ?? ""; }
		}

		/// <summary>
		/// Valid values for the parameter.Can either be a set of valid values or a reference
		/// to a dataset and value field which provides valid values.
		/// </summary>
		/// <remarks>
		/// NOTE:  If dataSetName is "=" then the dataset containing the parameter
		/// will be resolved at runtime.  Equal functions the same as a blank string, which
		/// is not semantically valid for this field.If blank, the containing dataset will
		/// be assumed.  If "=", the containing dataset will be dynamically resolved at runtime
		/// based on the dataset of the control.
		/// </remarks>
		public ValidValues ValidValues
		{
			get { return _validValues; }
			set { _validValues = value; }
		}

		/// <summary>
		/// Indicates whether or not a parameter is multi-value.
		/// </summary>
		public bool MultiValue { get; set; }

		/// <summary>
		/// Indicates whether or not a parameter should be used to query the data. If false,
		/// the parameter is only used to ask the user questions. Hint: This is useful if
		/// parameters are used in complex expressions, but should not really be used in the query.
		/// </summary>
		public ReportParameterUsedInQuery UsedInQuery
		{
			get { return _usedInQuery; }
			set
			{
				Validator2.ValidateEnum(value, typeof(ReportParameterUsedInQuery));
				_usedInQuery = value;
			}
		}

		/// <summary>
		/// The name of the parameter. This is how it is referenced from the query and how
		/// it will be displayed up the prompt generated in the parameter dialog shown
		/// to users. This provides an easy way of rendering reportparameters, which would in
		/// effect allow the report to run in non-interactive mode.This is useful in an ad-hoc
		/// reporting scenario where the report is already defined, and the user shouldn't be
		/// able to change the report definition.
		/// </summary>
		public string Name
		{
			get { return _name; }
			set { _name = value ?? ""; }
		}

		/// <summary>
		/// Indicates whether or not a parameter should be hidden from the user. If hidden, a
		/// valid form must be provided in the defaultvalue element. The default value can
		/// be a value expression, in which case a simple expression is supported without
		/// referential integrity against the report parameters in the report.
		/// </summary>
		public bool Hidden { get; set; }

		/// <summary>
		/// Indicates whether or not a string parameter is multi-line.
		/// </summary>
		public bool Multiline { get; set; }

		/// <summary>
		/// String value to be displayed by the Select All choice in the parameter UI. This
		/// value only applies to multi-value parameters from a query or a valid values list
		/// with an empty value in the list.If SelectAllValue is not set, or the definition
		/// results in an empty string, Select All is not displayed in the parameter UI.Empty
		/// value in valid values list is ignored for single-value parameters.
		/// </summary>
		/// <remarks>
		/// Optional element. This feature is not supported in version 2005 and 2008.
		/// </remarks>
		public ExpressionInfo SelectAllValue
		{
			get { return _selectAllValue; }
			set { _selectAllValue = value; }
		}

		/// <summary>
		/// Validates report parameter
		/// </summary>
		/// <returns>A list of validation errors.</returns>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			List<ValidationEntry> errors = new List<ValidationEntry>();

			// Name: ParameterIdentifier; MUST not be null
			if (string.IsNullOrEmpty(Name))
			{
				string error = string.Format(Rdl.AssemblyResources.Resources.bciq,
						 "ReportParameter", "Name");
				errors.Add(new ValidationEntry(Severity.Error, error, new InvalidOperationException(error), this));
			}
			else
			{
				if (!MultiValue)
				{
					// A single-value parameter may have at most one static default value.
					if (DefaultValue.Values.Count > 1)
					{
						string error = string.Format(Rdl.AssemblyResources.Resources.bcdg, Name);
						errors.Add(new ValidationEntry(Severity.Error, error, new InvalidOperationException(error), this));
					}
				}

				// Either a default value definition or a prompt is required.
				DataSetReference dsr = DefaultValue.DataSetReference;
				// A data set reference counts only when it names both a data set and a value
				// field.
				bool noReference = dsr == null || String.IsNullOrEmpty(dsr.DataSetName) ||
					String.IsNullOrEmpty(dsr.ValueField);
				// An error is raised only when the parameter has no static default, no usable
				// reference, no prompt and is not nullable. The non-short-circuit & evaluates
				// every operand, which is harmless here.
				if (DefaultValue.Values.Count.Equals(0) & noReference & string.IsNullOrEmpty(Prompt) &
					!Nullable)
				{
					string error = string.Format(Rdl.AssemblyResources.Resources.bcjq, Name);
					errors.Add(new ValidationEntry(Severity.Error, error, new InvalidOperationException(error), this));
				}

				// Owner and ValueKind are replaced rather than added twice, because Add would
				// otherwise fail on an existing key. DefaultValue.Validate reads them from the
				// context.
				if (context.ContextualInformation.Contains("Owner")) { context.ContextualInformation.Remove("Owner"); }
				context.ContextualInformation.Add("Owner", this);
				if (context.ContextualInformation.Contains("ValueKind")) { context.ContextualInformation.Remove("ValueKind"); }
				context.ContextualInformation.Add("ValueKind", ValueKind.Default);

				errors.AddRange(DefaultValue.Validate(context));

				// ValueKind is switched to Valid before ValidValues is validated. When Name is
				// empty it is not set at all, and Owner may still hold an earlier parameter.
				if (context.ContextualInformation.Contains("ValueKind"))
				{
					context.ContextualInformation.Remove("ValueKind");
				}
				context.ContextualInformation.Add("ValueKind", ValueKind.Valid);
			}

			errors.AddRange(ValidValues.Validate(context));
			return errors.ToArray();
		}

		public object Clone()
		{
			// ValidValues and DefaultValue are cloned, so the copy does not share those objects.
			// SelectAllValue is assigned as the same reference.
			ReportParameter result = new ReportParameter
			{
				AllowBlank = this.AllowBlank,
				Hidden = this.Hidden,
				Multiline = this.Multiline,
				Name = this.Name,
				Nullable = this.Nullable,
				Prompt = this.Prompt,
				DataType = this.DataType,
				DateOnly = this.DateOnly,
				MultiValue = this.MultiValue,
				UsedInQuery = this.UsedInQuery,
				SelectAllValue = this.SelectAllValue,
				ValidValues = this.ValidValues.Clone(),
				DefaultValue = this.DefaultValue.Clone()
			};
			return result;
		}
	}
}
