/*
 * Holds the initial-state expression of a toggle image, defaulting to the parsed expression
 * "false", and validates that expression.
 */
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections.Generic;

#pragma warning disable 1591
namespace GrapeCity.QuaveRen.PageReportModel
{
    public sealed class ToggleImage : IValidateable
	{
		private ExpressionInfo _initialState = ExpressionInfo.Parse("false");

		public ToggleImage()
		{ }

		public ExpressionInfo InitialState
		{
			get { return _initialState; }
			set { _initialState = value; }
		}

		#region IValidateable implementation

		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			List<ValidationEntry> entries = new List<ValidationEntry>();

			// A null or empty-string expression gives one Error entry that also carries an
			// InvalidOperationException with the same message.
			if (InitialState == null || InitialState.IsEmptyString)
			{
				string msg = string.Format(Rdl.AssemblyResources.Resources.bciq, "ToggleImage", "InitialState");
				entries.Add(
					new ValidationEntry(Severity.Error,
						msg,
						new InvalidOperationException(msg),
						this));
			}

				// The expression reaches this check even after the error above, with the element
				// and property names passed as message arguments.
				GrapeCity.QuaveRen.Core.Rdl.Serialization.ExpressionValidator.von(
					InitialState, entries, context, "InvalidUnnamedElementExpression",
					new object[] { "ToggleImage", "InitialState", InitialState }, this);

			return entries.ToArray();
		}

		#endregion IValidateable implementation
	}
}
#pragma warning restore 1591
