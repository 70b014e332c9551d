/*
 * Holds the expression that sets a toggle image's starting state and checks it for problems.
 * Validate adds an error entry when the expression is null or an empty string, then hands it to a
 * shared bad-expression check, and returns every entry collected.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using AssemblyResources = GrapeCity.QuaveRen.ReportsCore.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// This class declares expressions used to configure toggle images in page report.
	/// </summary>
	public sealed class ToggleImage : IValidateable
	{
		/// <summary>
		/// Starts as the constant expression false, so a new instance is neither null nor an empty
		/// string.
		/// </summary>
		private ExpressionInfo _initialState = ExpressionInfo.Parse(@"false");

		/// <summary>
		/// Gets or sets an initial state expression for the current <see cref="PageReportModel.ToggleImage" />.
		/// </summary>
		public ExpressionInfo InitialState
		{
			get { return _initialState; }
			set { _initialState = value; }
		}

		#region IValidateable

		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null) throw new ArgumentNullException(nameof(context));
			var entries = new List<ValidationEntry>();
			if (InitialState == null || InitialState.IsEmptyString)
			{
				string message = AssemblyResources.DdrResources.GetString(AssemblyResources.DdrResources.ResourceKey.DataRegionImageStateNotDefined, "ToggleImage", "InitialState");
				entries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
			}
			// Runs whether or not the previous check added an entry, and receives InitialState
			// even when it is null.
			ContextualValidationTools.CheckIfExpressionIsBad(InitialState, entries, context, AssemblyResources.DdrResources.ResourceKey.BadExpressionDefinition, new object[] { "ToggleImage", "InitialState", InitialState }, this);

			return entries.ToArray();
		}

		#endregion
	}
}
