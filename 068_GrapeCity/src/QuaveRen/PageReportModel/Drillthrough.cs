/*
 * Describes a drillthrough link as a target report name plus a collection of parameters.
 * Validation reports an error only when parameters are given without a report name.
 */
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.PageReportModel
{
	[Serializable]
	public sealed class Drillthrough : IValidateable {
		private ExpressionInfo _reportName = ExpressionInfo.EmptyString;
		/// <summary>
		/// The field is readonly and the property has no setter, so callers fill this collection in
		/// place.
		/// </summary>
		private readonly ParameterCollection _parameters = new ParameterCollection( );

		public Drillthrough() { }

		public ExpressionInfo ReportName {
			get { return _reportName; }
			// Null is mapped to EmptyString, so ReportName is never null.
			set { _reportName = value ?? ExpressionInfo.EmptyString; }
		}
		public ParameterCollection Parameters {
			get { return _parameters; }
		}
		public ValidationEntry [] Validate(ValidationContext context) {
			if (context == null)
				throw new ArgumentNullException("context");

			List<ValidationEntry> vel = new List<ValidationEntry>( );
			int count = Parameters.Count;

			// Both conditions are needed. With no parameters, an empty ReportName produces no
			// entry.
			if (count > 0 && ReportName.IsEmptyString ) {
				var errMsg = string.Format(Resources.bciq, nameof(Drillthrough), "ReportName");
				vel.Add(new ValidationEntry(Severity.Error, errMsg, new InvalidOperationException(errMsg), this));
			}

			return vel.ToArray();
		}
	}
}
