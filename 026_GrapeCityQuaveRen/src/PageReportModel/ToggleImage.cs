/*
 * Holds the initial toggle state expression of a text box, which defaults to the expression
 * "false". Validate reports an error when InitialState is null or an empty-string expression, then
 * passes it to the shared expression-warning helper, labelled as ToggleImage InitialState.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using AssemblyResources = GrapeCity.QuaveRen.Rdl.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
	public sealed class ToggleImage : IValidateable
	{
		/// <summary>
		/// The default is parsed once per instance, so a new ToggleImage validates without errors
		/// about a missing InitialState.
		/// </summary>
		private ExpressionInfo _initialState = ExpressionInfo.Parse("false");

		public ToggleImage()
		{
		}

		public ExpressionInfo InitialState
		{
			get { return _initialState; }
			set { _initialState = value; }
		}

		public ValidationEntry[] Validate(ValidationContext context)
		{
		    if (context == null)
		    {
		        throw new ArgumentNullException("context");
		    }

		    var entries = new List<ValidationEntry>();

			if (InitialState == null)
			{
				var message = string.Format(AssemblyResources.Resources.MissingRequiredElement, "ToggleImage", "InitialState");
				entries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
			}
			else if (InitialState.IsEmptyString)
			{
				var message =
					string.Format(AssemblyResources.Resources.MissingRequiredElement, "ToggleImage",
						"InitialState");
				entries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
			}

			ReportValidationHelpers.AddExpressionWarning(InitialState, entries, context, "InvalidUnnamedElementExpression", new object[] { "ToggleImage", "InitialState", InitialState }, this);

			return entries.ToArray();
		}
	}
}
