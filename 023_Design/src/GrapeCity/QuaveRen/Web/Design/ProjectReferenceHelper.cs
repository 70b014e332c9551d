/*
 * Adds assembly references to web sites and projects, and tells project kinds apart. Each Add
 * method builds "<name>.dll", loads the assembly, then registers it. A GAC assembly is referenced
 * by its full name, with a fallback to the file reference if that throws. The loaded assembly, or
 * null, is returned. The Is... checks return false on null input, compare Project.Kind with fixed
 * GUID strings, and for two kinds also check the first extender name.
 */
namespace GrapeCity.QuaveRen.Web.Design
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.IO;
	using System.Reflection;

	using EnvDTE;
	using VsWebSite;
	using VSLangProj;
	using GrapeCity.QuaveRen.Web;

	internal static class ProjectReferenceHelper
	{
		public static Assembly AddReference(VSWebSite webSite, string referencesPath, string referenceName)
		{
			string fileName = string.Format ("{0}.dll", referenceName);
			// A null, empty or missing folder switches to the else branch, where the reference is
			// added by bare file name rather than a combined path.
			bool pathIsValid = !string.IsNullOrEmpty(referencesPath) && Directory.Exists(referencesPath);
			Assembly assembly = null;

			if (pathIsValid) {
				// For example, folder "refs" and name "GrapeCity.QuaveRen.v10" give
				// "refs\GrapeCity.QuaveRen.v10.dll".
				var fullPath = Path.Combine(referencesPath, fileName);
				assembly = LoadAssembly(referenceName, fullPath);
				// Assembly might be in the GAC
				if (assembly != null && assembly.GlobalAssemblyCache) {
					try {
						webSite.References.AddFromGAC(assembly.FullName);
					}
					catch {
						// The site rejected the GAC reference by full name, so the combined file
						// path is used instead.
						webSite.References.AddFromFile(fullPath);
					}
				}
				else {
					webSite.References.AddFromFile(fullPath);
				}
			}
			else {
				assembly = LoadAssembly(referenceName, null);
				if (assembly != null && assembly.GlobalAssemblyCache) {
					try {
						webSite.References.AddFromGAC(assembly.FullName);
					}
					catch {
						webSite.References.AddFromFile(fileName);
					}
				}
				else {
					webSite.References.AddFromFile(fileName);
				}
			}
			// Lets the site finish processing the new reference before the project is saved.
			webSite.WaitUntilReady();

			webSite.Project.Save(string.Empty);
			return assembly;
		}
		public static Assembly AddSlReference(VSProject project, string referencesPath, string referenceName)
		{
			string fileName = string.Format("{0}.dll", referenceName);
			bool pathIsValid = !string.IsNullOrEmpty(referencesPath) && Directory.Exists(referencesPath);
			Assembly assembly = null;
			if (pathIsValid)
			{
				var fullPath = Path.Combine(referencesPath, fileName);
				// The file is loaded before it is referenced, so a missing or bad image returns
				// null and leaves the project unchanged. With no valid folder, nothing is added
				// and null is returned.
				try
				{
					assembly = Assembly.LoadFrom(fullPath);
				}
				catch (IOException)
				{
					return null;
				}
				catch (BadImageFormatException)
				{
					return null;
				}
				project.References.Add(fullPath);
			}

			return assembly;
		}
		/// <summary>
		/// This follows the same decision tree as the web-site overload, but adds both full-name
		/// and file references through References.Add. It neither waits nor saves afterwards.
		/// </summary>
		public static Assembly AddReference(VSProject project, string referencesPath, string referenceName) 
		{
			string fileName = string.Format("{0}.dll", referenceName);
			bool pathIsValid = !string.IsNullOrEmpty(referencesPath) && Directory.Exists(referencesPath);
			Assembly assembly = null;
			if (pathIsValid) {
				var fullPath = Path.Combine(referencesPath, fileName);
				assembly = LoadAssembly(referenceName, fullPath);
				if (assembly != null && assembly.GlobalAssemblyCache) {
					try {
						project.References.Add(assembly.FullName);
					}
					catch {
						project.References.Add(fullPath);
					}
				}
				else {
					project.References.Add(fullPath);
				}
			}
			else {
				assembly = LoadAssembly(referenceName, null);
				if (assembly != null && assembly.GlobalAssemblyCache) {
					try {
						project.References.Add(assembly.FullName);
					}
					catch {
						project.References.Add(fileName);
					}
				}
				else {
					project.References.Add(fileName);
				}
			}
			return assembly;
		}

		/// <summary>
		/// Resolution order is the given file if it exists, then Assembly.Load with the full name
		/// from AssemblyNames, then a partial-name load. An IOException or BadImageFormatException
		/// moves on to the next step, and the last step returns null. Other exception types reach
		/// the caller.
		/// </summary>
		public static Assembly LoadAssembly(string referenceName, string fullPath) 
		{
			Func<Assembly> LoadWithPartialName = () =>
			{
				try
				{
					return Assembly.LoadWithPartialName(referenceName);
				}
				catch (IOException)
				{
				}
				catch (BadImageFormatException)
				{
				}
				return null;
			};
			Func<Assembly> LoadWithAssemblyName = () =>
			{
				try
				{
					return Assembly.Load(AssemblyNames.GetAssemblyFullName(referenceName));
				}
				catch (IOException)
				{
					return LoadWithPartialName();
				}
				catch (BadImageFormatException)
				{
					return LoadWithPartialName();
				}
			};
			if (string.IsNullOrEmpty(fullPath) || !File.Exists(fullPath))
			{
				return LoadWithAssemblyName();
			}
			try
			{
				return Assembly.LoadFrom(fullPath);
			}
			catch (IOException)
			{
				return LoadWithAssemblyName();
			}
			catch (BadImageFormatException)
			{
				return LoadWithAssemblyName();
			}
		}
		public static bool IsWebSiteProject(IServiceProvider provider)
		{
			if (provider == null) return false;
			var item = provider.GetService(typeof(ProjectItem)) as ProjectItem;
			return IsWebSiteProject(item);
		}
		public static bool IsWebSiteProject(ProjectItem item) 
		{
			if (item == null || item.ContainingProject == null) 
			{
				return false;
			}
			return IsWebSiteProject(item.ContainingProject);
		}
		public static bool IsWebSiteProject(Project project)
		{
			if (project == null)
			{
				return false;
			}
			if (project.Kind.Equals("{E24C65DC-7377-472B-9ABA-BC803B73C61A}", StringComparison.InvariantCultureIgnoreCase))
			{
				return true;
			}
			return false;
		}
		public static bool IsWebApplicationProject(Project project)
		{
			if (project == null)
			{
				return false;
			}
			if (project.Kind.Equals("{349c5851-65df-11da-9384-00065b846f21}", StringComparison.InvariantCultureIgnoreCase))
			{
				return true;
			}
			// If ExtenderNames is not a string array, this is null and only the direct kind match
			// above can succeed.
			string[] extenderNames = project.ExtenderNames as String[];
			if ((project.Kind.Equals("{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}", StringComparison.InvariantCultureIgnoreCase) || project.Kind.Equals("{F184B08F-C81C-45F6-A57F-5ABD9991F28F}", StringComparison.InvariantCultureIgnoreCase))
				&& (extenderNames != null && extenderNames.Length > 0 && extenderNames[0] == "WebApplication")
				)
			{
				return true;
			}
			return false;
		}
		public static bool IsSilverlightProject(Project project)
		{
			if (project == null)
			{
				return false;
			}
			if (project.Kind.Equals("{A1591282-1198-4647-A2B1-27E5FF5F6F3B}", StringComparison.InvariantCultureIgnoreCase))
			{
				return true;
			}
			// Same pattern as IsWebApplicationProject, with a different direct kind and the
			// extender name "SilverlightProject".
			string[] extenderNames = project.ExtenderNames as String[];
			if ((project.Kind.Equals("{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}", StringComparison.InvariantCultureIgnoreCase) || project.Kind.Equals("{F184B08F-C81C-45F6-A57F-5ABD9991F28F}", StringComparison.InvariantCultureIgnoreCase))
				&& (extenderNames != null && extenderNames.Length > 0 && extenderNames[0] == "SilverlightProject")
				)
			{
				return true;
			}
			return false;
		}
	}
}
