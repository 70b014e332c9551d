namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// The section report model's strings (GrapeCity.QuaveRen.SectionReportModel.Resources.X): the
	/// same named table as <see cref="GrapeCity.QuaveRen.Resources"/>, whose members it gives.
	/// </summary>
	internal class Resources : GrapeCity.QuaveRen.Resources
	{
	}
}
