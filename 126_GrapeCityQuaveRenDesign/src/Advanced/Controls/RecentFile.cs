/*
 * Holds a file path paired with a DesignerReportType, with a constructor that sets both fields.
 */
using System.Security.Permissions;

namespace GrapeCity.QuaveRen.Design.Advanced.Controls
{
	internal struct RecentFile
	{
		public string filePath;
		public DesignerReportType reportType;

		public RecentFile( string path, DesignerReportType type )
		{
			filePath = path;
			reportType = type;
		}
	}
}
