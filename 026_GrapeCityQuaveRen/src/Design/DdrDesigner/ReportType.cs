/*
 * Lists the report kinds: Normal, Master and Fpl.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner
{
	internal enum ReportType
	{
        Normal,
		Master,
		Fpl
	} 
}
