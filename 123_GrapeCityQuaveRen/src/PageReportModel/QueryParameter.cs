using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rdl.Validation;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	using Resources = GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources;

	/// <summary>
	/// Defines a query parameter.
	/// </summary>
	[Serializable]
	public sealed class QueryParameter : IValidateable
	{
		private string _name = "";
		private ExpressionInfo _value = ExpressionInfo.EmptyString;

		/// <summary>
		/// Initializes a new instance of the <see cref="QueryParameter" /> class.
		/// </summary>
		public QueryParameter()
		{			
		}		

		/// <summary>
		/// Gets or sets the value of the query parameter.
		/// </summary>
		public ExpressionInfo Value
		{
			get
			{
				return _value;
			}
			// Null is accepted here and reported by Validate as a missing value.
			set
			{
				_value = value;
			}
		}

		/// <summary>
		/// Gets or sets the query parameter name.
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
		/// Validates the specified context.
		/// </summary>
		/// <param name="context">Validation context.</param>
		/// <returns>Errors for current level found during validation.</returns>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			List<ValidationEntry> ret = new List<ValidationEntry>();
			if (Name.Length == 0)
			{
				ValidationReportException e = ValidationReportException.MissingRequiredElement("QueryParameter", "Name");
				ret.Add(new ValidationEntry(Severity.Error, e.Message, e, this));
			}
			// A null value is the only missing case. A value equal to ExpressionInfo.EmptyString
			// skips every expression check.
			if (Value == null)
			{
				ValidationReportException e = ValidationReportException.MissingRequiredElement("QueryParameter", "Value");
				ret.Add(new ValidationEntry(Severity.Error, e.Message, e, this));
			}
			else if (Value != ExpressionInfo.EmptyString)
			{
				// Expression problems in the value go through AddWarning, not as errors.
				ReportComponentChecks.AddWarning(Value, ret, context, "InvalidQueryParameterValueExpression", new object[] { "QueryParameter", Name, Value }, this);
				// Aggregates or field references in a parameter value are errors, not warnings.
				if (Value.ContainsAggregates() || Value.ReferencesFields())
				{
					String s = string.Format(Resources.QueryParameter_Validation_Value_ContainsAggregatesOrFields, Name, Value);
					ret.Add(new ValidationEntry(Severity.Error, s, new InvalidOperationException(s), this));
				}
			}

			return ret.ToArray();
		}
	}
}
