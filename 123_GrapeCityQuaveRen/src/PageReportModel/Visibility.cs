using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rdl.Validation;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents a visibility rule for the current report item.
	/// </summary>
	[Serializable]
	public sealed class Visibility : IValidateable
	{
		/// <summary>
		/// Defaults to a constant false, so an item is visible unless Hidden is set.
		/// </summary>
		ExpressionInfo _hidden = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.Parse("false");
		string _toggleItem;

		/// <summary>
		/// Creates an instance of the <see cref="Visibility"/> class.
		/// </summary>
		public Visibility()
		{
		}

		/// <summary>
		/// Determines if the item is hidden.
		/// </summary>
		public ExpressionInfo Hidden
		{
			get { return _hidden; }
			set
			{
				// The value is checked as a boolean before it is stored.
				ArgumentValidator.ValidateBoolean(value);
				_hidden = value;
			}
		}

		/// <summary>
		/// Returns the name of a report item which controls the visibility of this report item.
		/// </summary>
		public string ToggleItem
		{
			// A null toggle item is returned as an empty string, so callers never see null.
			get { return _toggleItem ?? ""; }
			set { _toggleItem = value; }
		}

		/// <summary>
		/// Validate the Visibility.
		/// </summary>
		/// <param name="context"></param>
		/// <returns>collection of ValidationEntry's</returns>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null) throw new ArgumentNullException(nameof(context));
			var az = new List<ValidationEntry>();
			var repItem = context.ComponentStack.Current as ReportItem;
            // Counts as a page header or footer item only when the current component is a
            // ReportItem with a parent.
            bool isInTemplate = repItem != null && repItem.Parent != null && ReportComponentChecks.IsPageHeaderFooterControl(repItem.Parent, context, repItem.Name);
            ReportComponentChecks.AddWarningWithFlag(Hidden, az, context, "InvalidHiddenExpression", new Object[] { "Visibility", "Hidden", Hidden }, this, true);
			// References to other report items in Hidden are an error outside page headers and
			// footers. The check is skipped when the current component is not a ReportItem.
			if (repItem != null && !isInTemplate && Hidden.GetReferencedReportItems().Length > 0)
			{
				var e = new ValidationReportException(ValidationReportException.ErrorCodes.InvalidUsingReportItemReference,
					string.Format(GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources.InvalidUsingReportItemReference, repItem.Name));
				e.Data["Name"] = repItem.Name;
				az.Add(new ValidationEntry(Severity.Error, e.Message, e, this));
			}
			return az.ToArray();
		}

	}
}
