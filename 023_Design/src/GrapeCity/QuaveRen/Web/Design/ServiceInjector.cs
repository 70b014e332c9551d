/*
 * Ensures a project contains the report service .asmx file. If the file is not already a project
 * item, it is written into the project folder and added to the project. Errors in
 * EnsureServiceExists go to trace output, while write errors are passed to project.ReportError.
 */
namespace GrapeCity.QuaveRen.Web.Design
{
	using System;
	using System.IO;

	using EnvDTE;

	/// <summary>
	/// Inject QuaveRen services into web-application project
	/// </summary>
	internal static class ServiceInjector
	{
		private const string CoreServiceName = "QuaveRen.ReportService.asmx";
		private const string CoreServiceFileText = "<% @ WebService Language=\"C#\" Class=\"{0}\" CodeBehind=\"{1}.cs\" %>";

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
			catch (Exception e)
			{
				System.Diagnostics.Trace.WriteLine(@"Web Viewer Designer: Exception occured while trying to ensure ReportService.asmx file exits " + e);
			}
		}

		private static void AddCoreService(Project project)
		{
			string projectPath = project.Properties.GetPropertyValueSafe("FullPath");
			var fullPath = new DirectoryInfo(projectPath);
			if (!fullPath.Exists)
			{
				return;
			}
			var serviceFileName = Path.Combine(projectPath, CoreServiceName);
			// A file already on disk is left untouched and is not added to the project here.
			if (File.Exists(serviceFileName))
			{
				return;
			}
			StreamWriter file = null;
			try
			{
				// Sets Class to GrapeCity.QuaveRen.Web.ReportService and CodeBehind to
				// "QuaveRen.ReportService.asmx.cs".
				var text = string.Format(CoreServiceFileText, "GrapeCity.QuaveRen.Web.ReportService", CoreServiceName);

				file = new StreamWriter(serviceFileName);
				file.WriteLine(text);
			}
			catch (Exception e)
			{
				project.ReportError("QuaveRen could not add a new QuaveRen.ReportService.asmx file to the project. Additional Information:" + '\x000a' + e.Message);
			}
			finally
			{
				if (file != null)
				{
					file.Close();
				}
				// The file is added once the writer is closed, whenever it exists on disk, even
				// after a write error.
				if (File.Exists(serviceFileName))
				{
					project.ProjectItems.AddFromFile(serviceFileName);
				}
			}
		}

		private static bool HasCoreService(Project project)
		{
			return !String.IsNullOrEmpty(LicensesLicxEditor.FindFileInProject(project, CoreServiceName));
		}
	}
}
