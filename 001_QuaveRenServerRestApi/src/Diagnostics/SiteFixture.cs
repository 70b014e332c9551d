/*
 * Checks a deployed site in two ways. It requests the designer service WSDL over HTTP, and it
 * compares the assemblies in the site bin folder with a list embedded in this assembly.
 */
using System;
using System.IO;
using System.Net;
using QuaveRen.Server.Remoting.Diagnostics;
using QuaveRen.Server.RestApi.Resources;
using System.Reflection;

namespace QuaveRen.Server.RestApi.Diagnostics
{
    internal class SiteFixture
    {
		[DiagnosticTest(Category = Categories.Site, AreParametersRequired = true)]
		public void DoDesignerServiceAccessibilityValidation(string websiteUrl)
		{
			try
			{
				var webClient = new WebClient();
				webClient.DownloadData(websiteUrl.TrimEnd('/') + "/DesignerService.svc?wsdl");
				DiagAssert.Information(DiagMessage.Create("DesignerServiceAccessible"), DiagMessage.Create(string.Empty));
			}
			catch (Exception)
			{
				DiagAssert.Warning(DiagMessage.Create("DesignerServiceNotAccessible"), DiagMessage.Create("DesignerServiceNotAccessibleInfo"));
			}
		}

		[DiagnosticTest(Category = Categories.Site, AreParametersRequired = true)]
		public void DoBinFolderValidation(string siteBinDirectory)
		{
			// A missing resource falls back to an empty stream, so the loop reads nothing and
			// reports nothing.
			using (var stream = GetType().Assembly.GetManifestResourceStream("QuaveRen.Server.RestApi.Resources.site-bin-list.txt") ?? new MemoryStream())
			{
				using (var reader = new StreamReader(stream))
				{
					var binDirectory = siteBinDirectory;
                    var name = reader.ReadLine();
					// Reading stops at the end of the stream or at the first blank line.
					while (!string.IsNullOrEmpty(name))
					{
						var assemblyName = new AssemblyName(name);
						var file = new FileInfo(Path.Combine(binDirectory, assemblyName.Name + ".dll"));
						try
						{
							using (DiagAssert.Record(DiagMessage.Create("AssemblyValid", assemblyName.Name, assemblyName.Version), DiagMessage.Create("AssemblyValidInfo")))
							{
								DiagAssert.RecordThat(file.Exists, DiagMessage.Create("AssemblyNotExist", assemblyName.Name, file.FullName), DiagMessage.Create("AssemblyNotExistInfo"));
								AssemblyName actualName = null;
								DiagAssert.RecordThat(() =>
								{
									actualName = AssemblyName.GetAssemblyName(file.FullName);
								}, DiagMessage.Create("AssemblyNotLoadable", assemblyName.Name, file.FullName), DiagMessage.Create("AssemblyNotLoadableInfo"));
								// FullName includes version, culture and public key token, so a
								// difference in any of them fails this check.
								DiagAssert.RecordThat(assemblyName.FullName == actualName.FullName,
									DiagMessage.Create("AssemblyDiffer", assemblyName.FullName, actualName.FullName, file.FullName),
									DiagMessage.Create("AssemblyDifferInfo"));
							}
						}
						catch {}
						// Any exception raised for one entry was discarded above, so the next line
						// is still read.
						name = reader.ReadLine();
					}
				}
			}
		}
	} 
}
