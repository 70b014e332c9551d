/*
 * Error code strings, where each value equals its field name.
 */
namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
	internal static class ReportErrorMessages
	{
		public static string UnsupportedReportType = "UnsupportedReportType";

		public static string InvalidReportFormat = "InvalidReportFormat";
	}
}
