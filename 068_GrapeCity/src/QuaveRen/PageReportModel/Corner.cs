using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents the cell residing in the corner of a matrix corner between static rows and columns.
	/// </summary>
	[ToolboxItem(false)]
	public sealed class Corner : ReportComponentContainer, IValidateable
	{
		/// <summary>
		/// Initializes a new instance of the Corner class.
		/// </summary>
		public Corner()
		{
		}

		/// <summary>
		/// Verifies if the component can be correctly rendered.
		/// </summary>
		/// <param name="context">The validate context.</param>
		/// <returns>The array of validation entries.</returns>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			// A null context is rejected before any check runs.
			if (context == null)
				throw new ArgumentNullException(nameof(context));

			var validationEntries = new List<ValidationEntry>();
			// The corner may hold at most one report item, so a corner
			// with two or more items gives an error.
			if (ReportItems.Count > 1)
			{
				string message = Rdl.AssemblyResources.Resources.OnlyOneReportItemPermitted;
				validationEntries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
			}

			return validationEntries.ToArray();
		}
	}
}
