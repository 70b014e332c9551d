/*
 * Holds the initial-state expression of a toggle image, which starts as the parsed expression
 * "false", and validates it. Validate reports an error when InitialState is null or an empty
 * string. It then passes the expression to ReportComponentChecks.AddWarning for expression
 * warnings and returns the collected entries.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rdl.Validation;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	public sealed class ToggleImage : IValidateable
	{
		private ExpressionInfo
			_initialState = ExpressionInfo.Parse("false");

		public ToggleImage()
		{
		}

		public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo InitialState
		{
            get { return _initialState; }
			set { _initialState = value; }
		}

		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new System.ArgumentNullException("context");

			var
				results = new List<ValidationEntry>();

			// The null test runs first so IsEmptyString is never called on null; either case
			// yields a missing-element error.
			if (InitialState == null || InitialState.IsEmptyString)
			{
				ValidationReportException
					vre = ValidationReportException.MissingRequiredElement("ToggleImage", "InitialState");
				results.Add(new ValidationEntry(Severity.Error, vre.Message, vre, this));
			}

			ReportComponentChecks.AddWarning(InitialState, results, context, "InvalidUnnamedElementExpression", new object[] {"ToggleImage", "InitialState", InitialState}, this);

			return results.ToArray();
		}
	}
}
