// Example host of the web report viewer: serves the reports of a folder at http://127.0.0.1:PORT/api/reporting.
//   mono WebViewerHost.exe [url] [reports folder]     (defaults: http://127.0.0.1:5080 and ./reports)
using System.IO;
using GrapeCity.QuaveRen.Aspnetcore.Viewer;
using Microsoft.AspNetCore.Hosting;

static class Program
{
	static void Main(string[] args)
	{
		var url = args.Length > 0 ? args[0] : "http://127.0.0.1:5080";
		var reports = new DirectoryInfo(args.Length > 1 ? args[1] : "reports");
		new WebHostBuilder()
			.UseKestrel()
			.UseUrls(url)
			.ConfigureServices(services => services.AddReporting())
			.Configure(app => app.UseReporting(settings => settings.UseFileStore(reports)))
			.Build()
			.Run();
	}
}
