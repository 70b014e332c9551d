using System;
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rdl.Validation;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	///   DrillThrough action (drill-through), which navigates the user to
	///   different report.  
	/// </summary>
	[Serializable]
	public sealed class Drillthrough : IValidateable
	{
		ExpressionInfo _reportName = ExpressionInfo.EmptyString;
		private readonly ParameterCollection _parameters = new ParameterCollection();

		/// <summary>
		///   Initializes a new instance of the <see cref="Drillthrough"/> class.
		/// </summary>
		public Drillthrough()
		{
		}

		/// <summary>
		/// Gets or sets the name of the report to which the user is navigating.
		/// </summary>
		/// <value>
		/// The value can be either a URL or a simple report name defined in 
		/// the same report catalog.
		/// </value>
		public ExpressionInfo ReportName
		{
			get { return _reportName; }
			// Null is stored as the empty expression, so ReportName is never null and Validate can
			// test IsEmptyString directly.
			set { _reportName = value ?? ExpressionInfo.EmptyString; }
		}

		/// <summary>
		///   Gets the collection of <see cref="Parameter"/> objects associated 
		///   with this <see cref="Drillthrough"/> action.
		/// </summary>
		public ParameterCollection Parameters
		{
			get { return _parameters; }
		}

		/// <summary>
		/// Returns an empty array when nothing is wrong. It throws only for a null context.
		/// </summary>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			var result = new List<ValidationEntry>();

			// A missing report name is an error only when parameters are present. A drill-through
			// with neither parameters nor a name yields no entry.
			if (Parameters.Count > 0)
			{
				if (ReportName.IsEmptyString)
				{
					var exception = ValidationReportException.MissingRequiredElement("Drillthrough", "ReportName");
					result.Add(new ValidationEntry(Severity.Error, exception.Message, exception, this));
				}
			}

			return result.ToArray();
		}
	}
}
