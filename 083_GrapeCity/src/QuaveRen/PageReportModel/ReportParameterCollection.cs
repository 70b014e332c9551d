using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;


namespace GrapeCity.QuaveRen.PageReportModel {
	/// <summary>
	/// Represents a collection of report parameters.
	/// </summary>
	[Serializable]
	public sealed class ReportParameterCollection : Collection<ReportParameter> {
		
	}
}
