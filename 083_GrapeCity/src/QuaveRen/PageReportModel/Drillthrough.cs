using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// The drillthrough action defines a link to a related report. When the user clicks a drillthrough link (a text box with 
    /// the drillthrough action defined), the Viewer displays the link target (the related report). The drillthrough action 
    /// can take parameters from report to report. By creating a drillthrough report with links going to other details reports, 
    /// you create a drillthrough report model.
    /// A report may contain several drillthrough actions, and a drillthrough action may be used by several report items.
	/// </summary>
	/// <remarks>
	/// <para>QuaveRen Viewer provides built-in support for drillthrough reports.</para>
    /// <para><see cref="ReportItem.Action"/></para>
	/// </remarks>
	[Serializable]
	public sealed class Drillthrough : IValidateable
	{
		/// <summary>
		/// Starts as the empty-string expression rather than null, so the IsEmptyString check in
		/// Validate works on a new instance.
		/// </summary>
		private ExpressionInfo _reportName = ExpressionInfo.EmptyString;
		/// <summary>
		/// Readonly and created once; callers change the collection's contents but can never
		/// replace it, so Parameters is never null.
		/// </summary>
		private readonly ParameterCollection _parameters = new ParameterCollection();

		/// <summary>
		/// Drillthrough
		/// </summary>
		public Drillthrough()
		{
		}

		/// <summary>
		/// Specifies the location item in a hyperlink.
		/// </summary>
		/// <remarks>
		/// <para>A drillthrough action must have a value for <see cref="Parameters"/> (a parameter name) or <see cref="ReportName"/> (a report name).</para>
		/// </remarks>
		public ExpressionInfo ReportName
		{
			get { return _reportName; }
			// A null assignment is stored as the empty-string expression, keeping ReportName
			// non-null for Validate and other readers.
			set { _reportName = value ?? ExpressionInfo.EmptyString; }
		}

		/// <summary>
		/// Specifies the sub-report parameters that need to be passed from a report to linked (drillthrough) sub-report.
		/// </summary>
		/// <remarks>
		/// <para>A drillthrough action must have a value for <see cref="Parameters"/> (a parameter name) or <see cref="ReportName"/> (a report name).</para>
		/// </remarks>
		public ParameterCollection Parameters
		{
			get { return _parameters; }
		}

		#region IValidateable Members

		/// <include file='DocComments\ValidateInternal.xml' path='docs/method[@name="Validate(ValidationContext context)"]/*'/>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null) throw new ArgumentNullException("context");

			var answer = new List<ValidationEntry>();

			// Only parameters with no report name are an error; an empty drillthrough with neither
			// set passes validation, as does a report name without parameters.
			if (Parameters.Count > 0 && ReportName.IsEmptyString)
			{
				// The message reads "ReportName cannot be empty" for the Drillthrough element,
				// filled from the shared GeneralCanNotBeEmpty resource.
				var report = GrapeCity.QuaveRen.ReportsCore.AssemblyResources.DdrResources.GetString(DdrResources.ResourceKey.GeneralCanNotBeEmpty, new object[] { "Drillthrough", "ReportName" });
				answer.Add(new ValidationEntry(Severity.Error, report, new InvalidOperationException(report), this));
			}
			return answer.ToArray();
		}

		#endregion
	}
}
