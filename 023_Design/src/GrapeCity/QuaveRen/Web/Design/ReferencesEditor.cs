/*
 * Makes sure a web site or web application project references each assembly in
 * ESSENTIAL_ASSEMBLIES_WEB. A name is added only when no existing reference has it.
 */
namespace GrapeCity.QuaveRen.Web.Design
{
	using System;

	using EnvDTE;
	using VSLangProj;
	using VsWebSite;

	/// <summary>
	/// Add and verify assemblies references
	/// </summary>
	internal static class ReferencesEditor
	{
		static readonly string[] ESSENTIAL_ASSEMBLIES_WEB = new[] 
		{ 
			"GrapeCity.QuaveRen.v10",
			"GrapeCity.QuaveRen.Document.v10",
			"GrapeCity.QuaveRen.Export.Pdf.v10",
		};

		public static void AddReferences(Project project, string referencesPath)
		{
			// Any exception stops processing of the remaining names and is discarded, so this
			// method does not throw.
			try
			{
				var project_object = project.Object as VSLangProj.VSProject;
				var website_obj = project.Object as VsWebSite.VSWebSite;
				foreach (var assemblyName in ESSENTIAL_ASSEMBLIES_WEB)
				{
					// Web sites are tried first. A project that is neither a web site nor a web
					// application gets no references.
					if (website_obj != null && website_obj.References != null && ProjectReferenceHelper.IsWebSiteProject(project))
					{
						website_obj.WaitUntilReady();
						bool exists = false;
						foreach (VsWebSite.AssemblyReference item in website_obj.References)
						{
							// This is an exact, case-sensitive comparison of the reference Name
							// with the bare assembly name.
							if (item.Name == assemblyName)
							{
								exists = true;
							}

						}
						if (!exists)
						{
							ProjectReferenceHelper.AddReference(website_obj, referencesPath, assemblyName);
						}
					}
					else if (project_object != null && project_object.References != null && ProjectReferenceHelper.IsWebApplicationProject(project))
					{
						bool exists = false;
						foreach (Reference item in project_object.References)
						{
							if (item.Name == assemblyName)
							{
								exists = true;
							}
						}
						if (!exists)
						{
							ProjectReferenceHelper.AddReference(project_object, referencesPath, assemblyName);
						}
					}
				}
			}
			catch (Exception)
			{
			}
		}
	}
}
