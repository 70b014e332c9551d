/*
 * Helpers over the EnvDTE automation model that build the active projects, find project items by
 * name through nested folders, work out a project's output folder and read named properties as
 * strings. Item lookups and property reads swallow any exception and return null or an empty
 * string instead of throwing.
 */
using System;
using System.IO;
using EnvDTE;

namespace GrapeCity.QuaveRen.Serializer
{
    internal static class DTEHelper
    {
        public static void BuildProject(this _DTE dte)
        {
            // Saving all the documents before build
            dte?.Documents.SaveAll();
            var solutionBuild = dte?.Solution.SolutionBuild;
            // No build starts while one is already in progress. A null dte leaves solutionBuild
            // null, so nothing at all is built.
            if (solutionBuild != null && solutionBuild.BuildState != vsBuildState.vsBuildStateInProgress)
            {
                foreach (Project activeProject in (Array)dte.ActiveSolutionProjects)
                {
                    solutionBuild.ActiveConfiguration.Activate();
                    // The final true waits for each project's build to finish before the next
                    // project starts; every project is built with the active configuration's name.
                    solutionBuild.BuildProject(solutionBuild.ActiveConfiguration.Name, activeProject.UniqueName,
                        true);
                }
            }
        }

        /// <summary>
        /// Joins the containing project's FullPath with its active configuration's OutputPath.
        /// Returns null when there is no containing project or either part is empty. If OutputPath
        /// is absolute, Path.Combine returns it unchanged.
        /// </summary>
        public static string GetBinPath(ProjectItem projectItem)
        {
            if (projectItem.ContainingProject == null)
            {
                return null;
            }

            var projectFullName = GetFullPath(projectItem.ContainingProject);
            var outputPath = projectItem.ContainingProject.ConfigurationManager.ActiveConfiguration.Properties
                .Item("OutputPath")?.Value?.ToString();
            if (!string.IsNullOrEmpty(projectFullName) && !string.IsNullOrEmpty(outputPath))
            {
                return Path.Combine(projectFullName, outputPath);
            }

            return null;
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

        public static ProjectItem GetProjectItem(ProjectItems items, string name)
        {
            try
            {
                // Item throws when no item has that name, and the catch turns that into null.
                return items.Item(name);
            }
            catch
            {
            }

            return null;
        }

        public static ProjectItem FindProjectItem(ProjectItem rootItem, string name)
        {
            if (rootItem == null)
            {
                return null;
            }

            if (rootItem.ProjectItems == null)
            {
                return null;
            }

            // A matching direct child is returned first. Otherwise each child's subtree is
            // searched in order, and the first match found there is returned.
            var item = GetProjectItem(rootItem.ProjectItems, name);
            if (item != null)
            {
                return item;
            }

            foreach (ProjectItem projectItem in rootItem.ProjectItems)
            {
                item = FindProjectItem(projectItem, name);
                if (item != null)
                {
                    return item;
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

        private static string GetPropertyValue(Properties properties, string name)
        {
            try
            {
                // A missing property, or a value that is not a string, throws here, and either
                // case yields an empty string.
                return (string)properties.Item(name).Value;
            }
            catch
            {
            }

            return string.Empty;
        }
    }
}
