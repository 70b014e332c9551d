using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rdl.Validation;

namespace GrapeCity.QuaveRen.PageReportModel
{
	using Resources = GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources;

	/// <summary>
	/// Defines a column from the query to use in the report.
	/// </summary>
	[Serializable]
	public class Field : IValidateable
	{
		private string _dataField = "";
		private ExpressionInfo _value = ExpressionInfo.EmptyString;
		private String _name = "";
		/// <summary>
		/// Initializes a new instance of the <see cref="Field" /> class.
		/// </summary>
		public Field()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Field" />.
		/// </summary>
		/// <param name="name">Field name.</param>
		/// <param name="dataField">The name of the database column to read the value from.</param>
		/// <param name="value">The rdl expression that is used to generate or retrieve the value for the field.</param>
		public Field(String name, String dataField, ExpressionInfo value)
		{
			// Only value is normalised here. Name and dataField are stored exactly as passed,
			// unlike the property setters.
			if (value == null)
				value = ExpressionInfo.EmptyString;
			_name = name;
			_dataField = dataField;
			_value = value;
		}

		/// <summary>
		/// Gets or sets the name of the database column to read the value from.
		/// </summary>
		public String DataField
		{
			get
			{
				return _dataField;
			}
			set
			{
				if (value == null)
					value = "";

				_dataField = value;
			}
		}

		/// <summary>
		/// Gets or sets the RDL expression that is used to generate or retrieve the value for the field.
		/// </summary>
		public ExpressionInfo Value
		{
			get
			{
				return _value;
			}
			set
			{
				if (value == null)
					value = ExpressionInfo.EmptyString;

				_value = value;
			}
		}

		/// <summary>
		/// Gets or sets field name.
		/// </summary>
		public String Name
		{
			get
			{
				return _name;
			}
			set
			{
				if (value == null)
					value = "";
				
				_name = value;
			}
		}

		/// <summary>
		/// Validates <see cref="Field"/> field definition.
		/// </summary>
		/// <param name="context">Validation context.</param>
		/// <returns>Errors for current level found during validation.</returns>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			List<ValidationEntry> ret = new List<ValidationEntry>();
			// Exactly one source is allowed. DataField "Id" with an empty Value passes; both set,
			// or both empty, is an error.
			bool bDataField = string.IsNullOrEmpty(DataField);
			bool bValue = Value == null || Value.IsEmptyString;

			if ((bDataField && bValue) || (!bDataField && !bValue))
			{
				String s = string.Format(Resources.Field_Validation_ExactlyOne, Name);
				ret.Add(new ValidationEntry(Severity.Error, s, new InvalidOperationException(s), this));
			}

			// Expression problems in Value go through AddWarning; this line adds no error of its
			// own.
			ReportComponentChecks.AddWarning(Value, ret, context, "InvalidFieldValueExpression", new object[] { "Field", Name, Value }, this);
			// An aggregate in a field value is only a warning, whereas Filter and QueryParameter
			// report aggregates as errors.
			if (Value != null && !Value.IsEmptyString && Value.ContainsAggregates())
			{
				String s = string.Format(Resources.Field_Validation_Aggregate, Name, Value);
				ret.Add(new ValidationEntry(Severity.Warning, s, new InvalidOperationException(s), this));
			}
			return ret.ToArray();
		}
	}
}
