namespace GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors
{
	/// <summary>
	/// Defines methods to get field list of report or active report.
	/// </summary>
	public interface IReportFieldListProvider
	{
		/// <summary>
		/// True if report in design mode.
		/// </summary>
		bool IsActive { get; }

		/// <summary>
		/// Report group names.
		/// </summary>
		string[] GroupNames { get; }

		/// <summary>
		/// Report relational field names.
		/// </summary>
		string[] RelationalFieldNames  { get;}

		/// <summary>
		/// Page and Section report names.
		/// </summary>
		string[] ReportClassNames { get; }
	}
}
