/*
 * Static helpers over the Visual Studio automation model for building the active projects,
 * computing a project's output folder, finding project items by name and reading string
 * properties. Lookups turn automation exceptions into null or empty results, so callers test the
 * result instead of catching.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.IO;
using System.Resources;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using VSLangProj;
using VS = Microsoft.VisualStudio.Shell.Interop;

namespace GrapeCity.QuaveRen.Serializer
{
	internal static class DTEHelper
	{
		/// <summary>
		/// Saves all open documents first so the build sees unsaved edits, and does nothing while a
		/// build is already in progress. Each active project is built with the active
		/// configuration, and the final true argument waits for each build to finish before the
		/// next one starts.
		/// </summary>
		public static void BuildProject(this DTE dte)
		{
			dte?.Documents.SaveAll();
			SolutionBuild sb = dte?.Solution.SolutionBuild;
			if (sb != null && sb.BuildState != vsBuildState.vsBuildStateInProgress)
			{
				foreach (Project project in (Array)dte.ActiveSolutionProjects)
				{
					sb.ActiveConfiguration.Activate();
					sb.BuildProject(sb.ActiveConfiguration.Name, project.UniqueName, true);
				}
			}
		}

		public static string GetBinPath(ProjectItem projectItem)
		{
			if (projectItem.ContainingProject == null)
			{
				return null;
			}

			string prjPath = GetFullPath(projectItem.ContainingProject);
			string prjOutPath = projectItem.ContainingProject.ConfigurationManager.ActiveConfiguration.Properties.Item("OutputPath")?.Value?.ToString();
			// Joins the project's FullPath with the active configuration's OutputPath; for
			// example, FullPath Proj\ and OutputPath bin\Debug\ give Proj\bin\Debug\. The result
			// is null when either part is empty.
			return !string.IsNullOrEmpty(prjPath) && !string.IsNullOrEmpty(prjOutPath) ? Path.Combine(prjPath, prjOutPath) : null;
		}

		public static string GetFileName(ProjectItem projectItem)
		{
			return GetPropertyValue(projectItem, "FileName");
		}

		public static string GetFullPath(Project project)
		{
			return GetPropertyValue(project, "FullPath");
		}

		public static string GetFullPath(ProjectItem projectItem)
		{
			return GetPropertyValue(projectItem, "FullPath");
		}

		/// <summary>
		/// ProjectItems.Item throws for an unknown name, so any failure is reported as null.
		/// </summary>
		public static ProjectItem GetProjectItem(ProjectItems items, string name)
		{
			try
			{
				return items.Item(name);
			}
			catch
			{
				// Skip all exceptions
			}

			return null;
		}

		/// <summary>
		/// Searches depth first. The direct children of rootItem are checked by name before the
		/// search descends into each child in order, and the first match found is returned.
		/// </summary>
		public static ProjectItem FindProjectItem(ProjectItem rootItem, string name)
		{
			if (rootItem == null)
			{
				return null;
			}

			if (rootItem.ProjectItems == null)
			{
				// Item isn't available
				return null;
			}

			ProjectItem result = GetProjectItem(rootItem.ProjectItems, name);
			if (result != null)
			{
				// Found!
				return result;
			}

			// Item isn't available, let's check child items
			foreach (object childItem in rootItem.ProjectItems)
			{
				result = FindProjectItem((ProjectItem)childItem, name);
				if (result != null)
				{
					return result;
				}
			}

			return null;
		}

		public static string GetPropertyValue(Project project, string name)
		{
			if (project == null)
			{
				return string.Empty;
			}

			return GetPropertyValue(project.Properties, name);
		}

		public static string GetPropertyValue(ProjectItem projectItem, string name)
		{
			if (projectItem == null)
			{
				return string.Empty;
			}

			return GetPropertyValue(projectItem.Properties, name);
		}

		/// <summary>
		/// Yields an empty string when the property is missing or its value is not a string; a null
		/// value comes back as null.
		/// </summary>
		private static string GetPropertyValue(Properties properties, string name)
		{
			try
			{
				return (string)properties.Item(name).Value;
			}
			catch
			{
				// Skip all exceptions
			}

			return string.Empty;
		}
	}
}
