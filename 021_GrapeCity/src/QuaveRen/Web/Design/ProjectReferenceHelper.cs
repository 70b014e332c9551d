using System;
using System.IO;
using System.Reflection;
using EnvDTE;
using VsWebSite;
using VSLangProj;

namespace GrapeCity.QuaveRen.Web.Design
{
	internal static class ProjectReferenceHelper
	{
		/// <summary>
		/// Adds the references to the website.
		/// </summary>
		/// <param name="webSiteObject">The web site object.</param>
		/// <param name="referencesPath">The references path.</param>
		/// <param name="referenceName">The reference name</param>
		/// <returns>Loaded assembly or null if assembly isn't loadable</returns>
		public static Assembly AddReference(Object webSiteObject, string referencesPath, string referenceName)
		{
			// The cast throws InvalidCastException for any object that is not a web site.
			var webSite = (VSWebSite)webSiteObject;
			var assemblyFileName = string.Format("{0}.dll", referenceName);

			bool tryToUseLocalAssemblies = !String.IsNullOrEmpty(referencesPath) && Directory.Exists(referencesPath);
			Assembly assembly = null;
			if (tryToUseLocalAssemblies)
			{
				string assemblyPath = Path.Combine(referencesPath, assemblyFileName);
				assembly = LoadAssembly(referenceName, assemblyPath);
				// A GAC assembly is referenced by its full name, and falls back to the local file
				// if that fails.
				if (assembly != null && assembly.GlobalAssemblyCache)
				{
					try
					{
						webSite.References.AddFromGAC(assembly.FullName);
					}
					catch
					{
						webSite.References.AddFromFile(assemblyPath);
					}
				}
				else
				{
					webSite.References.AddFromFile(assemblyPath);
				}
			}
			else
			{
				assembly = LoadAssembly(referenceName, null);
				if (assembly != null && assembly.GlobalAssemblyCache)
				{
					try
					{
						webSite.References.AddFromGAC(assembly.FullName);
					}
					catch
					{
						// With no local folder this passes only a bare file name, so the reference
						// resolves however the project system resolves that name.
						webSite.References.AddFromFile(assemblyFileName);
					}
				}
				else
				{
					webSite.References.AddFromFile(assemblyFileName);
				}
			}
			// The site is saved after it becomes ready, so the new references are persisted.
			webSite.WaitUntilReady();
			webSite.Project.Save(String.Empty);
			return assembly;
		}

		/// <summary>
		/// Adds Silverlight reference to the project.
		/// </summary>
		/// <param name="project">The project.</param>
		/// <param name="referencesPath">The references path.</param>
		/// <param name="referenceName">The reference name</param>
		/// <returns>Loaded assembly or null if assembly isn't loadable</returns>
		public static Assembly AddSlReference(VSProject project, string referencesPath, string referenceName)
		{
			var assemblyFileName = string.Format("{0}.dll", referenceName);
			Assembly result = null;

			//'StandardAssemblies' folder is usually in the reference's folder.
			if (!String.IsNullOrEmpty(referencesPath) && Directory.Exists(referencesPath))
			{
				string fullPath = Path.Combine(referencesPath, assemblyFileName);
				try
				{
					// LoadFrom locks the file in the designer process for the whole session.
					result = Assembly.LoadFrom(fullPath);
				}
				catch (IOException)
				{
					return null;
				}
				catch (BadImageFormatException)
				{
					return null;
				}

				// The reference is added only after the assembly has loaded, so an unloadable file
				// adds nothing.
				project.References.Add(fullPath);
			}
			return result;
		}

		/// <summary>
		/// Adds the reference to the project
		/// </summary>
		/// <param name="project">The project.</param>
		/// <param name="referencesPath">The references path.</param>
		/// <param name="referenceName">The reference name</param>
		/// <returns>Loaded assembly or null if assembly isn't loadable</returns>
		public static Assembly AddReference(VSProject project, string referencesPath, string referenceName)
		{
			var assemblyFileName = string.Format("{0}.dll", referenceName);

			//'StandardAssemblies' folder is usually in the reference's folder.
			bool tryToUseLocalAssemblies = !String.IsNullOrEmpty(referencesPath) && Directory.Exists(referencesPath);

			Assembly assembly = null;
			if (tryToUseLocalAssemblies)
			{
				string assemblyPath = Path.Combine(referencesPath, assemblyFileName);
				assembly = LoadAssembly(referenceName, assemblyPath);
				if (assembly != null && assembly.GlobalAssemblyCache)
				{
					try
					{
						project.References.Add(assembly.FullName);
					}
					catch
					{
						project.References.Add(assemblyPath);
					}
				}
				else
				{
					project.References.Add(assemblyPath);
				}
			}
			else
			{
				assembly = LoadAssembly(referenceName, null);
				if (assembly != null && assembly.GlobalAssemblyCache)
				{
					try
					{
						project.References.Add(assembly.FullName);
					}
					catch
					{
						project.References.Add(assemblyFileName);
					}
				}
				else
				{
					project.References.Add(assemblyFileName);
				}
			}
			return assembly;
		}

		/// <summary>
		/// Loads the assembly.
		/// </summary>
		/// <param name="referenceName">name of the reference.</param>
		/// <param name="fullPath">The path to assembly</param>
		/// <returns>Loaded assembly or null if assembly isn't loadable</returns>
		public static Assembly LoadAssembly(string referenceName, string fullPath)
		{
			// LoadWithPartialName is obsolete; it is used here only as the last fallback.
			Func<Assembly> LoadWithPartialName = () => {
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
			Func<Assembly> LoadWithFullName = () =>
			{
				try
				{
					// The fallback order is the local path, then the versioned full name, then the
					// partial name; the result is null only when all of them fail.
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
			// A missing path goes straight to the load by name, with no file access.
			if (String.IsNullOrEmpty(fullPath) || !File.Exists(fullPath))
			{
				return LoadWithFullName();
			}
			try
			{
				return Assembly.LoadFrom(fullPath);
			}
			catch (IOException)
			{
				return LoadWithFullName();
			}
			catch (BadImageFormatException)
			{
				return LoadWithFullName();
			}
		}

		public static bool IsWebSiteProject(IServiceProvider provider)
		{
			if (provider == null) return false;
			var projectItem = provider.GetService(typeof(ProjectItem)) as ProjectItem;
			return IsWebSiteProject(projectItem);
		}

		public static bool IsWebSiteProject(ProjectItem item)
		{
			if (item == null || item.ContainingProject == null)
			{
				return false;
			}
			return ProjectReferenceHelper.IsWebSiteProject(item.ContainingProject);
		}

		public static bool IsWebSiteProject(Project project)
		{
			if (project == null)
			{
				return false;
			}
			//Web site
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
			//Web application
			if (project.Kind.Equals("{349c5851-65df-11da-9384-00065b846f21}", StringComparison.InvariantCultureIgnoreCase))
			{
				return true;
			}
			//If the project is Web Deployment Project
			var extenderNames = project.ExtenderNames as string[];
			// C# and VB project kinds count as web applications only when their first extender is
			// "WebApplication".
			if ((project.Kind.Equals("{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}", StringComparison.InvariantCultureIgnoreCase) ||
				project.Kind.Equals("{F184B08F-C81C-45F6-A57F-5ABD9991F28F}", StringComparison.InvariantCultureIgnoreCase)) &&
				extenderNames != null && extenderNames.Length > 0 && extenderNames[0] == "WebApplication")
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
			//Silverlight project
			if (project.Kind.Equals("{A1591282-1198-4647-A2B1-27E5FF5F6F3B}", StringComparison.InvariantCultureIgnoreCase))
			{
				return true;
			}
			//If the project is Windows project decorated by Silverlight capabilities.
			var extenderNames = project.ExtenderNames as string[];
			// Silverlight is detected here in the same way, using the "SilverlightProject"
			// extender.
			if ((project.Kind.Equals("{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}", StringComparison.InvariantCultureIgnoreCase) ||
				project.Kind.Equals("{F184B08F-C81C-45F6-A57F-5ABD9991F28F}", StringComparison.InvariantCultureIgnoreCase)) &&
					extenderNames != null && extenderNames.Length > 0 && extenderNames[0] == "SilverlightProject")
			{
				return true;
			}
			return false;
		}
	}
}
