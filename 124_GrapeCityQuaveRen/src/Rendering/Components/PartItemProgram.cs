using System.Linq;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	/// <summary>
	/// The program produced from a PartItem.
	/// </summary>
	internal class PartItemProgram : ReportItemProgram<PartItem>
	{
		/// <summary>
		/// Initializes a new instance of the PartItemProgram class.
		/// </summary>
		public PartItemProgram(IProgramServices services, PartItem item, Content dataContent)
			: base(services, item, dataContent, null)
		{
		}
	}
}
