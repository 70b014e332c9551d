/*
 * Reads string properties of projects and project items from the Visual Studio automation model
 * and answers questions about project kind and target framework. Every public property getter
 * funnels into the private Properties reader, which swallows any failure and returns an empty
 * string, so callers get "" for a missing item or property. HasNetCoreAppTarget and
 * NeedUpdateTargetFramework read Properties directly and let exceptions through.
 */
using System;
using System.Collections.Generic;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using IServiceProvider = System.IServiceProvider;

namespace GrapeCity.QuaveRen.VisualStudio
{
	internal static class DTEHelper
	{
		/// <summary>
		/// Gets file name of the project item.
		/// </summary>
		/// <param name="projectItem"></param>
		/// <returns></returns>
		public static string GetFileName(ProjectItem projectItem) => GetPropertyValue(projectItem, "FileName");

		/// <summary>
		/// Gets full path of the project.
		/// </summary>
		/// <param name="project"></param>
		/// <returns></returns>
		public static string GetFullPath(Project project) => GetPropertyValue(project, "FullPath");

		/// <summary>
		/// Gets full path of the project item.
		/// </summary>
		/// <param name="projectItem"></param>
		/// <returns></returns>
		public static string GetFullPath(ProjectItem projectItem) => GetPropertyValue(projectItem, "FullPath");

		/// <summary>
		/// Gets project item by name
		/// </summary>
		/// <param name="items"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		public static ProjectItem GetProjectItem(ProjectItems items, string name)
		{
			// Item throws when the name is absent; the catch turns that into null, which
			// GetOrAddNewWebConfig tests for.
			try
			{
				return items.Item(name);
			}
			catch
			{
				// ignored
			}

			return null;
		}

		public static bool IsCpsProject(this IVsHierarchy hierarchy)
		{
			return false;
		}
		public static string GetPropertyValue(Project project, string name)
		{
			return project == null ? string.Empty : GetPropertyValue(project.Properties, name);
		}

		public static string GetPropertyValue(ProjectItem projectItem, string name)
		{
			return projectItem == null ? string.Empty : GetPropertyValue(projectItem.Properties, name);
		}

		private static string GetPropertyValue(Properties properties, string name)
		{
			try
			{
				var property = properties.Item(name);

				// A non-string value makes the cast throw and falls through to the empty string,
				// but a null value is returned as null.
				return (string)property.Value;
			}
			catch
			{
			}

			return string.Empty;
		}

		private static string[] oldFrameworks = new[] { "net46", "net461" };

		private static readonly string webSiteUniqueGuid = "{E24C65DC-7377-472B-9ABA-BC803B73C61A}";
		public static bool IsNewSdkStyle(this Project project)
		{
			IVsHierarchy hierarchy;
			// Resolves the DTE project to its IVsHierarchy by unique name through the global
			// solution service; a return of 0 (S_OK) is required before the hierarchy is
			// inspected.
			return ((IVsSolution)Package.GetGlobalService(typeof(IVsSolution))).GetProjectOfUniqueName(project.UniqueName, out hierarchy) == 0 && hierarchy.IsCpsProject();
		}

		public static bool IsWebSite(Project project)
		{
			// Upper-casing Kind first lets a lower-case GUID string match the upper-case constant.
			if (project.Kind.ToUpper() == webSiteUniqueGuid)
			{
				return true;
			}
			return false;
		}

		public static bool IsNetcoreApp(this Project project)
		{
			return false;
		}
		private static string[] GetTargetFrameworks(Project project)
		{
			// A missing property gives an empty string, and splitting it yields a one-element
			// array holding "", not an empty array.
			return GetPropertyValue(project, "TargetFrameworks").Split(';');
		}

		private static bool HasNetCoreAppTarget(Project project)
		{
			var name= project.Properties.Item("TargetFrameworkMoniker").Value;
			return name.ToString().ToLower().Contains("netcoreapp");
		}

		private static readonly Dictionary<uint, uint> targetFrameworkVersionsToUpdate = new Dictionary<uint, uint>
		{
			{ 0x40106, 461},
			{ 0x40006, 460},
			{ 0x40205, 452},
			{ 0x40105, 451},
			{ 0x40005, 450},
			{ 0x40000, 400},
			{ 0x30005, 350},
			{ 0x30000, 300},
			{ 0x20000, 200}
		};

		public static bool NeedUpdateTargetFramework(Project project)
		{
			var value = project.Properties.Item("TargetFramework").Value;
			uint targetVersion;
			// Convert.ToUInt32 throws on a value that can't convert; any value found as a key
			// returns true and any other returns false.
			if (targetFrameworkVersionsToUpdate.TryGetValue(Convert.ToUInt32(value), out targetVersion))
			{
				if (targetVersion==460)
				{
					var isnewsdk = IsNewSdkStyle(project);

					return true;
				}
				return true;
			}
			return false;
		}
	}

}
