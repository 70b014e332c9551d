using System;
using System.Diagnostics;
using System.IO;
using EnvDTE;

namespace GrapeCity.QuaveRen.Web.Design
{
	/// <summary>
	/// Provides ability to add known services to the project
	/// </summary>
	internal static class ServiceInjector
	{
		private const string CoreServiceName = "QuaveRen.ReportService.asmx";
		/// <summary>
		/// {0} is the service class and {1} is the code-behind base name, so here CodeBehind
		/// becomes "QuaveRen.ReportService.asmx.cs".
		/// </summary>
		private const string CoreServiceFileText = "<% @ WebService Language=\"C#\" Class=\"{0}\" CodeBehind=\"{1}.cs\" %>";

		/// <summary>
		/// Ensures that all services needed for the viewer to do its job are in the <paramref name="project"/>
		/// Currently this only means the core service for Web Viewer 12
		/// </summary>
		/// <param name="project">Project to ensure services in</param>
		public static void EnsureServiceExists(Project project)
		{
			if (project == null)
			{
				return;
			}
			try
			{
				if (HasCoreService(project))
				{
					return;
				}
				AddCoreService(project);
			}
			catch (Exception ex)
			{
				// Failures go only to the trace output, and the user sees no message.
				Trace.WriteLine("Web Viewer Designer: Exception occured while trying to ensure ReportService.asmx file exits " + ex.ToString());
			}
		}

		/// <summary>
		/// Adds file QuaveRen.ReportService.asmx to the <paramref name="project"/>
		/// </summary>
		/// <param name="project">the project to add file to</param>
		private static void AddCoreService(Project project)
		{
			String projectPath = project.Properties.GetPropertyValueSafe("FullPath");

			if (!new DirectoryInfo(projectPath).Exists)
			{
				return;
			}
			string serviceFilePath = Path.Combine(projectPath, CoreServiceName);
			// An existing file on disk that is not in the project is left as it is, and it is not
			// added either.
			if (File.Exists(serviceFilePath))
			{
				return;
			}
			StreamWriter writer = null;
			try
			{
				writer = new StreamWriter(serviceFilePath);
				writer.WriteLine(String.Format(CoreServiceFileText, "GrapeCity.QuaveRen.Web.ReportService", CoreServiceName));
			}
			catch (Exception ex)
			{
				project.ReportError("QuaveRen could not add a new QuaveRen.ReportService.asmx file to the project. Additional Information:\n" + ex.Message);
			}
			finally
			{
				if (writer != null)
				{
					writer.Close();
				}
				// The file is added to the project even when the write failed after it was
				// created, so a partial or empty file can end up in the project.
				if (File.Exists(serviceFilePath))
				{
					project.ProjectItems.AddFromFile(serviceFilePath);
				}
			}
		}

		/// <summary>
		/// Checks if the <paramref name="project"/> has <see cref="CoreServiceName"/> in it
		/// </summary>
		/// <param name="project">project to check</param>
		/// <returns>true if core service exists in the project, false otherwise</returns>
		private static bool HasCoreService(Project project)
		{
			return !String.IsNullOrEmpty( LicensesLicxEditor.FindFileInProject(project, CoreServiceName));
		}
	}
}
