extern alias owin;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using GrapeCity.QuaveRen.Aspnetcore;
using GrapeCity.QuaveRen.Aspnetcore.Designer;
using GrapeCity.QuaveRen.Aspnetcore.Designer.Licensing;
using GrapeCity.QuaveRen.Aspnetcore.Designer.Utilities;
using Microsoft.AspNetCore.Http;
using Xunit;

namespace WebDesign.Tests
{
	/// <summary>
	/// The designer's file store (UseFileStore), which its report, image and theme endpoints call, over a
	/// folder of its own.
	/// </summary>
	public class DesignerStoreTests : IDisposable
	{
		private const string Rdl = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Report xmlns=\"http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition\">" +
			"<Body><Height>1in</Height><ReportItems><Textbox Name=\"Title\"><Value>=\"Sales\" &amp; 2</Value><Height>0.25in</Height><Width>2in</Width></Textbox></ReportItems></Body><Width>6.5in</Width></Report>";

		private readonly DirectoryInfo root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "webdesign-" + Guid.NewGuid().ToString("N")));

		public void Dispose() => root.Delete(true);

		[Fact]
		public void ReportIsSavedListedAndReadBackAsDesignJson()
		{
			var store = new FileResourcesService(root, true);
			var report = ReportConverter.FromXML(Encoding.UTF8.GetBytes(Rdl));

			var id = store.SaveReport("Sales.rdlx", report);
			var temporaryId = store.SaveReport("Draft.rdlx", report, isTemporary: true);

			var listed = store.GetReportsList().Single();
			Assert.Equal(id, listed.Id);
			Assert.Equal("CPL", listed.Type);
			Assert.StartsWith("$temp_", temporaryId);
			var json = ReportConverter.ToJson(store.GetReport(id));
			var again = ReportConverter.FromJson(json);
			Assert.Equal("=\"Sales\" & 2", again.Body.ReportItems.OfType<GrapeCity.QuaveRen.PageReportModel.TextBox>().Single().Value.ToString());

			store.DeleteReport(id);
			Assert.Throws<ReportNotFoundException>(() => store.GetReport(id));
			Assert.Throws<ArgumentException>(() => new FileResourcesService(root, false).SaveReport("../outside.rdlx", report));
		}

		[Fact]
		public async Task OwinDesignerRoutesSaveListReadAndDeleteAReport()
		{
			var settings = new owin::GrapeCity.QuaveRen.Aspnet.Designer.DesignerSettings();
			settings.UseFileStore(root);
			var config = settings.CreateConfiguration();
			var report = ReportConverter.FromXML(Encoding.UTF8.GetBytes(Rdl));

			Assert.Equal("{\"reportId\":\"Sales.rdlx\"}", (await Write(owin::GrapeCity.QuaveRen.Aspnet.Designer.Internal.ReportEndpoints.UploadReportContent(report, "Sales.rdlx", false, config))).Text);
			Assert.Contains("Sales.rdlx", (await Write(owin::GrapeCity.QuaveRen.Aspnet.Designer.Internal.ReportEndpoints.GetReportsList(config))).Text);
			var content = await Write(owin::GrapeCity.QuaveRen.Aspnet.Designer.Internal.ReportEndpoints.GetReportContent("Sales.rdlx", config));
			Assert.Equal("application/json", content.ContentType);
			Assert.Contains("Sales", content.Text);
			Assert.Equal(400, (await Write(owin::GrapeCity.QuaveRen.Aspnet.Designer.Internal.ReportEndpoints.GetReportContent("", config))).StatusCode);
			await Write(owin::GrapeCity.QuaveRen.Aspnet.Designer.Internal.ReportEndpoints.DeleteReportContent("Sales.rdlx", config));

			// The store's not-found is the OWIN designer's own, so its error middleware answers 404.
			var body = new MemoryStream();
			var environment = new Dictionary<string, object> { ["owin.ResponseBody"] = body, ["owin.ResponseHeaders"] = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase) };
			await new owin::GrapeCity.QuaveRen.Aspnet.Designer.Internal.ErrorHandlingMiddleware(env => owin::GrapeCity.QuaveRen.Aspnet.Designer.Internal.ReportEndpoints.GetReportContent("Sales.rdlx", config).WriteTo(new Microsoft.Owin.OwinContext(env).Response)).Invoke(environment);
			Assert.Equal(404, environment["owin.ResponseStatusCode"]);
			Assert.Contains("\"errorCode\":\"ReportNotFound\"", Encoding.UTF8.GetString(body.ToArray()));
		}

		private static async Task<(int StatusCode, string ContentType, string Text)> Write(owin::GrapeCity.QuaveRen.Aspnet.Designer.Internal.ApiResult result)
		{
			var body = new MemoryStream();
			var environment = new Dictionary<string, object> { ["owin.ResponseBody"] = body, ["owin.ResponseHeaders"] = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase) };
			var response = new Microsoft.Owin.OwinContext(environment).Response;
			await result.WriteTo(response);
			return (response.StatusCode, response.ContentType, Encoding.UTF8.GetString(body.ToArray()));
		}

		[Fact]
		public void DeletingTheLastReportKeepsTheRootEvenGivenWithATrailingSlash()
		{
			var store = new FileResourcesService(new DirectoryInfo(root.FullName + Path.DirectorySeparatorChar), true);
			var report = ReportConverter.FromXML(Encoding.UTF8.GetBytes(Rdl));

			store.DeleteReport(store.SaveReport("Sales.rdlx", report));
			store.DeleteReport(store.SaveReport("Old/Sales.rdlx", report));

			Assert.True(Directory.Exists(root.FullName));
			Assert.False(Directory.Exists(Path.Combine(root.FullName, "Old")));
		}

		[Fact]
		public void ThemesAreListedAndRead()
		{
			File.WriteAllText(Path.Combine(root.FullName, "Blue.rdlx-theme"),
				"<Theme><Colors><Dark1>#000000</Dark1><Accent1>#1F4E79</Accent1></Colors><Fonts><MajorFont><Family>Arial</Family></MajorFont></Fonts>" +
				"<Constants><Constant><Key>Company</Key><Value>Acme</Value></Constant></Constants></Theme>");
			File.WriteAllText(Path.Combine(root.FullName, "Broken.rdlx-theme"), "<Theme>");
			var store = new FileResourcesService(root, true);

			var theme = store.GetTheme("Blue.rdlx-theme");

			Assert.Equal("#1F4E79", theme.Colors.Accent1);
			Assert.Equal("Arial", theme.Fonts.MajorFont.Family);
			Assert.Equal("Acme", theme.Constants.Single().Value);
			Assert.Throws<InvalidThemeContentException>(() => store.GetThemesList());
			Assert.Throws<ThemeNotFoundException>(() => store.GetTheme("Green.rdlx-theme"));
		}

		[Fact]
		public void ImagesAreReadAndTheirListWaitsForTheImagingLicence()
		{
			var path = Path.Combine(root.FullName, "logo.png");
			using (var bitmap = new Bitmap(300, 200))
				bitmap.Save(path, ImageFormat.Png);
			var store = new FileResourcesService(root, true);

			var bytes = store.GetImage("logo.png", out var mimeType);

			Assert.Equal("image/png", mimeType);
			Assert.Equal(File.ReadAllBytes(path), bytes);
			Assert.Throws<ImageNotFoundException>(() => store.GetImage("missing.png", out mimeType));
			// The list's thumbnails are drawn by the imaging library under the store's placeholder key,
			// which the library refuses.
			Assert.Equal("LicenseException", Assert.ThrowsAny<Exception>(() => store.GetImagesList()).GetType().Name);
		}

		[Fact]
		public async Task StoreErrorsBecomeErrorResponses()
		{
			var context = new DefaultHttpContext();
			context.Response.Body = new MemoryStream();

			await new GrapeCity.QuaveRen.Aspnetcore.Designer.ErrorHandlingMiddleware(_ => throw new ReportNotFoundException()).Invoke(context);

			Assert.Equal(404, context.Response.StatusCode);
			Assert.Contains("ReportNotFound", Encoding.UTF8.GetString(((MemoryStream)context.Response.Body).ToArray()));

			// The OWIN designer's middleware (UseDesigner registers it), on an OWIN environment.
			var body = new MemoryStream();
			var environment = new Dictionary<string, object> { ["owin.ResponseBody"] = body, ["owin.ResponseHeaders"] = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase) };
			await new owin::GrapeCity.QuaveRen.Aspnet.Designer.Internal.ErrorHandlingMiddleware(_ => throw new owin::GrapeCity.QuaveRen.Aspnet.Designer.ThemeNotFoundException()).Invoke(environment);
			Assert.Equal(404, environment["owin.ResponseStatusCode"]);
			Assert.Contains("\"errorCode\":\"ThemeNotFound\"", Encoding.UTF8.GetString(body.ToArray()));
		}

		[Fact]
		public void UnlicensedDesignerIsRefused()
		{
			Assert.Equal(LicenseChecker.LicenseState.NoLicense, LicenseChecker.CheckLicense());
			Assert.Throws<LicenseException>(() => new WebDesigner());
			// The OWIN designer's check, through its own licence manager.
			Assert.Equal(owin::GrapeCity.QuaveRen.Web.Designer.Licensing.License.LicenseState.NoLicense, owin::GrapeCity.QuaveRen.Web.Designer.Licensing.License.CheckLicense());

			// Over HTTP, the OWIN designer's routes answer the no-licence page before any route runs.
			var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			probe.Start();
			var url = "http://127.0.0.1:" + ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			using (Microsoft.Owin.Hosting.WebApp.Start(url, app => owin::GrapeCity.QuaveRen.Aspnet.Designer.WebHostBuilderExtensions.UseDesigner(app, settings => settings.UseFileStore(root))))
			using (var client = new System.Net.Http.HttpClient())
			{
				var response = client.GetAsync(url + "/api/reports/list").Result;
				Assert.Equal("text/html", response.Content.Headers.ContentType.MediaType);
				Assert.Contains("<h1>No licence</h1>", response.Content.ReadAsStringAsync().Result);
			}
		}
	}
}
