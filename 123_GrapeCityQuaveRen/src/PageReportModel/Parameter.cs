/*
 * Models a named parameter whose value and omit flag are expressions. Validate first adds
 * expression warnings for Value and Omit through ReportComponentChecks.AddWarning. It then reports
 * errors when Name is empty or when Value is null or an empty-string expression.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Validation;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <include file="Documentation/doc.xml" path="doc/elements[@name='Parameter']/*" />
	[Serializable]
	public sealed class Parameter : IValidateable
	{
		/// <summary>
		/// A new parameter starts with an empty-string Value and an empty Name, so it fails both
		/// required-element checks until both are set.
		/// </summary>
		private ExpressionInfo _value = ExpressionInfo.EmptyString;
		/// <summary>
		/// Omit defaults to the parsed constant false, which matches its DefaultValue attribute.
		/// </summary>
		private ExpressionInfo _omit = ExpressionInfo.Parse("false");
		private string _name = "";

		/// <include file="Documentation/doc.xml" path="doc/Parameter()/*" />
		public Parameter()
		{
		}

		/// <include file="Documentation/doc.xml" path="doc/Value4/*" />
		public ExpressionInfo Value
		{
			get { return _value; }
			// Unlike Omit, Value accepts any expression, including null; a null is only caught
			// later by Validate.
			set { _value = value; }
		}

		/// <include file="Documentation/doc.xml" path="doc/Omit/*" />
		[ExpressionBaseType(typeof(bool))]
		[DefaultValue(false)]
		public ExpressionInfo Omit
		{
			get { return _omit; }
			set 
			{ 
				ArgumentValidator.ValidateBoolean(value); 
				_omit = value; 
			}
		}

		/// <include file="Documentation/doc.xml" path="doc/Name/*" />
		public string Name
		{
			get { return _name; }
			set 
			{
				// A null value becomes an empty string, so Name.Length in Validate never
				// dereferences null.
				if (value == null)
					value = "";
				_name = value; 
			}
		}

		/// <include file="Documentation/doc.xml" path="doc/Validate/*" />
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");
			List<ValidationEntry> entries = new List<ValidationEntry>();

			ReportComponentChecks.AddWarning(Value, entries, context, "InvalidParameterExpression", new object[] { Name, "Value", Value }, this);
			ReportComponentChecks.AddWarning(Omit, entries, context, "InvalidParameterExpression", new object[] { Name, "Omit", Value }, this);

			if (this.Name.Length == 0)
			{
				GrapeCity.QuaveRen.Rdl.Validation.ValidationReportException ex
					= GrapeCity.QuaveRen.Rdl.Validation.ValidationReportException.MissingRequiredElement("Parameter", "Name");
				entries.Add(new ValidationEntry(
					Severity.Error, ex.Message, ex, this));
			}

			// Null is tested first so that IsEmptyString is never called on a null reference.
			if (this.Value == null || this.Value.IsEmptyString)
			{
				GrapeCity.QuaveRen.Rdl.Validation.ValidationReportException ex
					= GrapeCity.QuaveRen.Rdl.Validation.ValidationReportException.MissingRequiredElement("Parameter", "Value");
				entries.Add(new ValidationEntry(
					Severity.Error, ex.Message, ex, this));
			}

			// Entries come back in the order they were added: expression warnings, then the name
			// error, then the value error.
			return entries.ToArray();
		}
	}
}
