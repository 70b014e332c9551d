/*
 * Holds the display name and file path of one report resource, both fixed at construction.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI
{
	internal sealed class ReportResource : IReportResource
	{
		private string _name = string.Empty;
		private string _path = string.Empty;

		public ReportResource(string name, string path)
		{
			_name = name;
			_path = path;
		}

		public string Name => _name;

		public string Path => _path;
	}
}
