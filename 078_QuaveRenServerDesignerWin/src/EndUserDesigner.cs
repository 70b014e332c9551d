using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using GrapeCity.QuaveRen.Design;

namespace QuaveRen.Server.Designer.Win
{
	/// <summary>
	/// The report designer window started from the report server: it opens the report the server
	/// names (GET {endpoint}/api/reports/{id}/content, signed in with the AuthToken), or a new
	/// report of the given type when no report id is given.
	/// </summary>
	public class EndUserDesigner : Form
	{
		/// <summary>What the server's activation address asks for.</summary>
		public class ArsQueryParameters
		{
			public string Action { get; set; }
			public string AuthToken { get; set; }
			public string ReportId { get; set; }
			public string Endpoint { get; set; }
			public DesignerReportType ReportType { get; set; }
		}

		private readonly GrapeCity.QuaveRen.Design.Designer designer = new GrapeCity.QuaveRen.Design.Designer { Dock = DockStyle.Fill };

		public EndUserDesigner(ArsQueryParameters parameters)
		{
			Parameters = parameters;
			Text = string.IsNullOrEmpty(parameters.ReportId) ? "QuaveRen Designer" : "QuaveRen Designer - " + parameters.ReportId;
			Size = new System.Drawing.Size(1200, 800);
			Controls.Add(designer);
		}

		public ArsQueryParameters Parameters { get; }

		/// <summary>The address of the report's content on the server.</summary>
		public static Uri ReportContentUri(ArsQueryParameters parameters)
		{
			return new Uri(parameters.Endpoint.TrimEnd('/') + "/api/reports/" + Uri.EscapeDataString(parameters.ReportId) + "/content");
		}

		/// <summary>
		/// The report's content as the server sends it, asked for as the user the token names (the server reads
		/// the token from its sign-in cookie); a status other than success throws HttpRequestException.
		/// </summary>
		public static async Task<Stream> ReadReportContentAsync(ArsQueryParameters parameters)
		{
			using (var client = new HttpClient(new HttpClientHandler { UseCookies = false }))
			using (var request = new HttpRequestMessage(HttpMethod.Get, ReportContentUri(parameters)))
			{
				request.Headers.Add("Cookie", "AdminSiteAuthToken=" + parameters.AuthToken);
				using (HttpResponseMessage response = await client.SendAsync(request))
				{
					response.EnsureSuccessStatusCode();
					return new MemoryStream(await response.Content.ReadAsByteArrayAsync());
				}
			}
		}

		protected override async void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (string.IsNullOrEmpty(Parameters.ReportId))
			{
				designer.NewReport(Parameters.ReportType);
				return;
			}
			try
			{
				using (Stream content = await ReadReportContentAsync(Parameters))
				using (XmlReader reader = XmlReader.Create(content))
					designer.LoadReport(reader, Parameters.ReportType, Parameters.ReportId);
			}
			catch (Exception ex) when (ex is HttpRequestException || ex is XmlException || ex is UriFormatException || ex is ArgumentNullException)
			{
				MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				designer.NewReport(Parameters.ReportType);
			}
		}
	}
}
