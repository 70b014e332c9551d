namespace DataDynamics.JaldaFen
{
	/// <summary>
	/// Link to Resources
	/// </summary>
	internal class ResourcesLink : global::GrapeCity.QuaveRen.Export.Excel.AR.Resources
	{}
	/// <summary>
	/// Link to Resources for tests
	/// </summary>
	internal class ResourcesLinkForTests : global::GrapeCity.QuaveRen.Export.Excel.AR.Resources
	{}
}
