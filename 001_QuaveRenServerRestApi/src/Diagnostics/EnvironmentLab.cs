/*
 * Provides three environment diagnostics, all handled by EnvironmentFixture. They cover general
 * runtime checks; per-site checks of the app pool user, log locations and web.config; and Windows
 * services checks that run only on a server.
 */
using System;
using System.IO;
using QuaveRen.Server.Configuration;
using QuaveRen.Server.Remoting.Diagnostics;
using QuaveRen.Server.RestApi.Resources;

namespace QuaveRen.Server.RestApi.Diagnostics
{
	internal sealed class EnvironmentLab
	{
		[DiagnosticTest(Category = Categories.Environment)]
		public void DiagnoseEnvironment()
		{
			EnvironmentFixture.RuntimeInformation();
			EnvironmentFixture.DiagnoseEnvironment();
		}

		[DiagnosticTest(Category = Categories.Site, AreParametersRequired = true)]
		public void DiagnoseSiteEnvironment(string websitePath, string logDirectory)
		{
			DiagAssert.Information(DiagMessage.Create("Diag_WebsiteLocation", websitePath));
			EnvironmentFixture.CurrentUser("AppPoolUserDescription", "AppPoolUserInformation");
			// A null logDirectory leaves the website folder as the only log location that is
			// searched.
			var logLocations = logDirectory != null ? new[] { websitePath, logDirectory } : new[] { websitePath };
			EnvironmentFixture.GatherLogInformation("SiteLogDescription", logLocations);
			EnvironmentFixture.TestConfig(new FileInfo(Path.Combine(websitePath, "web.config")));
		}

        [DiagnosticTest(Category = Categories.WindowsServices)]
		public void DiagnoseWindowsServicesEnvironment()
		{
			// Away from a server the services checks are skipped, and a warning is raised in their
			// place.
			if (EnvironmentFixture.IsServer)
			{
				EnvironmentFixture.DiagnoseWindowsServicesEnvironment();
			}
			else
			{
				DiagAssert.Warning(DiagMessage.Create("WindowsServicesNotAccessible"), DiagMessage.Create("WindowsServicesNotAccessibleInfo", "website"));
			}
		}
	} 
}
