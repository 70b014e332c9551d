using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.ReportsLibrary;
using GrapeCity.QuaveRen.Design.ReportsLibrary.ReportPartConsumer;
using GrapeCity.QuaveRen.Design.Tools;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	/// <summary>
	/// Puts a page report part picked in the reports library into the report body, as a part
	/// dropped on a container is put (renamed against the report, with its dependencies, and the
	/// library's server for a remote part), in one undoable transaction.
	/// </summary>
	internal sealed class PageReportPartConsumer : IReportPartConsumer
	{
		private readonly IDesignerHost _host;

		public PageReportPartConsumer(IDesignerHost host)
		{
			_host = host;
		}

		public void AddReportPart(ReportsLibraryReportItem reportPart)
		{
			var part = reportPart as PageReportItem;
			var pageReport = _host?.RootComponent as PageReport;
			var body = pageReport?.Report?.Body;
			if (part == null || body == null)
				return;
			var bodyDesigner = _host.GetDesigner(body) as ReportComponentDesigner;
			var container = bodyDesigner as IReportItemCompositeDesigner;
			if (container == null)
				return;

			var committed = false;
			bodyDesigner.StartTransaction();
			try
			{
				var reportItem = part.Data.Deserialize(_host, ri => ReportsLibraryHelper.RenameRecursively(ri, pageReport, _host.Container));
				if (reportItem == null || !container.Add(reportItem, default(DesignPoint)))
					return;
				pageReport.AddDependencies(part, reportItem);
				if (part.IsRemote && !pageReport.Report.IsServerReport())
					pageReport.Report.SetReportServerUriWithNotify(part.ServerUri);
				committed = true;
			}
			finally
			{
				bodyDesigner.EndTransaction(committed);
			}
		}
	}
}
