using System;
using System.IO;
using EnvDTE;
using VSLangProj;
using VsWebSite;

namespace GrapeCity.QuaveRen.Web.Design
{
	/// <summary>
	/// This class adds the essential assembly references to web projects.
	/// </summary>
	internal static class ReferencesEditor
	{
		/// <summary>
		/// Edits references in project if it's a website or a web application project.
		/// </summary>
		/// <param name="project">QuaveRen project.</param>
		/// <param name="referencesPath">The references path.</param>
		public static void AddReferences(Project project, string referencesPath)
		{
			try
			{
				// Each assembly is tried as a website reference first, and then as a web
				// application reference.
				foreach (string assembly in ESSENTIAL_ASSEMBLIES_WEB)
				{
					try
					{
						if (AddWebSiteReference(project, referencesPath, assembly))
						{
							continue;
						}
					}
					catch (FileNotFoundException)
					{
						// Browser client and web services projects cause FileNotFoundException
					}

					AddReference(project, referencesPath, assembly);
				}
			}
			catch (Exception )
			{
				
			}
		}

		#region Private methods
		/// <summary>
		/// Adds the reference to the Web application project.
		/// </summary>
		/// <param name="project">The project.</param>
		/// <param name="referencesPath">The references path.</param>
		/// <param name="assembly">The name of the assembly</param>
		private static void AddReference(Project project, string referencesPath, string assembly)
		{
			var appProject = project.Object as VSProject;

			// The reference is added only for web application projects; other VSProjects are left
			// unchanged.
			if (appProject == null || appProject.References == null || !ProjectReferenceHelper.IsWebApplicationProject(project))
			{
				return;
			}

			bool alreadyReferenced = false;
			foreach (Reference reference in appProject.References)
			{
				if (reference.Name == assembly)
				{
					alreadyReferenced = true;
					break;
				}
			}
			if (!alreadyReferenced)
			{
				ProjectReferenceHelper.AddReference(appProject, referencesPath, assembly);
			}
		}

		/// <summary>
		/// Adds the reference to the web site project.
		/// </summary>
		/// <param name="project">The project.</param>
		/// <param name="referencesPath">The references path.</param>
		/// <param name="assembly">The name of the assembly</param>
		/// <returns>if website</returns>
		private static bool AddWebSiteReference(Project project, string referencesPath, string assembly)
		{
			var webSite = project.Object as VSWebSite;

			if (webSite == null || webSite.References == null || !ProjectReferenceHelper.IsWebSiteProject(project))
			{
				return false;
			}
			// The site is waited on before its references are listed, so the already-referenced
			// check sees the current set.
			webSite.WaitUntilReady();
			bool alreadyReferenced = false;
			foreach (AssemblyReference reference in webSite.References)
			{
				if (reference.Name == assembly)
				{
					alreadyReferenced = true;
					break;
				}
			}
			if (!alreadyReferenced)
			{
				ProjectReferenceHelper.AddReference(webSite, referencesPath, assembly);
			}
			// This returns true for any website, even when nothing was added, so the web
			// application path is skipped.
			return true;
		}

		/// <summary>
		/// Contains names of assemblies, that must be referenced by all ARDesigner projects.
		/// </summary>
		private static readonly string[] ESSENTIAL_ASSEMBLIES_WEB = new[]
		                                           {
		                                               "GrapeCity.QuaveRen.v12",
		                                               "GrapeCity.QuaveRen.Document.v12",
		                                               "GrapeCity.QuaveRen.Export.Pdf.v12"
		                                           };
		#endregion
	}
}
