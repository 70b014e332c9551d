/*
 * Starts a Windows Forms designer only when launched through a network deployment with an
 * activation URI, passing it values from that URI's query string. Main sets up rendering, then
 * GetActivationUriParameters either warns and returns null, ending the run, or parses the query.
 * CreateArsParameters maps the query keys onto the designer's parameter object. An
 * InvalidDeploymentException on that path shows a warning instead.
 */
using System;
using System.Collections.Specialized;
using System.Deployment.Application;
using System.Windows.Forms;
using System.Web;
using QuaveRen.Server.Designer.Win.Resources;
using GrapeCity.QuaveRen.Design;

namespace QuaveRen.Server.Designer.Win
{
	internal static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			// This must run before any window is created, so it comes ahead of Application.Run.
			Application.SetCompatibleTextRenderingDefault(false);
			//Check if the app was executed from the ARS
			try
			{
				NameValueCollection parameters = GetActivationUriParameters();
				// Null means the warning was already shown, so Main exits without opening a form.
				if (parameters == null) return;
				Application.Run(new EndUserDesigner(CreateArsParameters(parameters)));
			}
			catch (InvalidDeploymentException)
			{
				MessageBox.Show(null, DesignerResources.AppMustDeployCO, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		private static NameValueCollection GetActivationUriParameters()
		{
			// Because of short-circuiting, CurrentDeployment is read only when IsNetworkDeployed
			// is true.
			if (!ApplicationDeployment.IsNetworkDeployed || ApplicationDeployment.CurrentDeployment.ActivationUri == null)
			{
				MessageBox.Show(null, DesignerResources.AppMustRunFromARS, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return null;
			}
			// ParseQueryString already decodes each value once, so authtoken and endpoint
			// below are used as they are.
			return HttpUtility.ParseQueryString(ApplicationDeployment.CurrentDeployment.ActivationUri.Query);
		}

		private static EndUserDesigner.ArsQueryParameters CreateArsParameters(NameValueCollection parameters)
		{
			// A key absent from the query yields null for its property.
			var arsParams = new EndUserDesigner.ArsQueryParameters
			{
				Action = parameters["action"],
				AuthToken = parameters["authtoken"],
				ReportId = parameters["reportid"],
				Endpoint = parameters["endpoint"]
			};

			// If reporttype is absent, ReportType keeps its default. Matching is case-sensitive,
			// so "Page" or "pdf" throws NotSupportedException, which Main does not catch.
			if (parameters["reporttype"] != null)
			{
				switch (parameters["reporttype"])
				{
					case "page":
						arsParams.ReportType = DesignerReportType.Page;
						break;
					case "rdl":
						arsParams.ReportType = DesignerReportType.Rdl;
						break;
					case "section":
						arsParams.ReportType = DesignerReportType.Section;
						break;
					default:
						throw new NotSupportedException("type");
				}
			}
			return arsParams;
		}
	}
}
