/*
 * Ensures a Visual Studio project contains the web service file named by CoreServiceName. If a
 * project search does not find it, the file is written into the project folder and registered with
 * the project. Exceptions are traced rather than thrown.
 */
using System;
using System.ComponentModel.Design;
using System.IO;
using EnvDTE;
using System.Diagnostics;

namespace GrapeCity.QuaveRen.Web.Design
{
	public static class ServiceInjector
	{
		const string CoreServiceName = "QuaveRen.ReportService.asmx";
		/// <summary>
		/// {0} takes the service class name and {1} the file name, so the code-behind becomes
		/// QuaveRen.ReportService.asmx.cs.
		/// </summary>
		const string CoreServiceFileText = "<% @ WebService Language=\"C#\" Class=\"{0}\" CodeBehind=\"{1}.cs\" %>";

		public static void EnsureServiceExists(Project project)
		{
			if (project == null)
				return;

			try
			{
				if (HasCoreService(project))
					return;

				AddCoreService(project);
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Web Viewer Designer: Exception occured while trying to ensure ReportService.asmx file exits " + ex.ToString());
			}
		}

		static void AddCoreService(Project project)
		{
			var sPath = Extensions.GetPropertyValueSafe(project.Properties, "FullPath");
			DirectoryInfo path = new DirectoryInfo(sPath);
			// If the project path is not an existing folder, nothing is created and no error is
			// reported.
			if (path.Exists)
			{
				string sFilePath = Path.Combine(sPath, CoreServiceName);

				// Make sure the file doesn't already exists.
				if (File.Exists(sFilePath))
					return;

				// Create the file
				StreamWriter wFile = null;
				try
				{
					wFile = new StreamWriter(sFilePath);
					wFile.WriteLine(string.Format(CoreServiceFileText,
						"GrapeCity.QuaveRen.Web.ReportService",
						CoreServiceName));
				}
				catch (Exception ex)
				{
					Extensions.ReportError(project, "QuaveRen could not add a new QuaveRen.ReportService.asmx file to the project. Additional Information:\n" + ex.Message);
				}
				finally
				{
					// This runs even after a write failure, so a partially written file that
					// exists on disk is still added to the project.
					if (null != wFile)
						wFile.Close();

					// Add the file to the project
					if (File.Exists(sFilePath))
						project.ProjectItems.AddFromFile(sFilePath);
				}
			}
		}

		internal static bool HasCoreService(Project project)
		{
			// A null or empty search result counts as the file being absent.
			return !string.IsNullOrEmpty(Tools.ProjectExtensions.FindFile(project, CoreServiceName));
		}
	}
}
