/*
 * Adds a FindFile extension to projects that walks the project item tree depth-first. Items whose
 * kind equals either of two fixed GUIDs are recursed into instead of being passed to the visitor.
 * FindFile returns the first file name ending with the given text, or null. The visitor returns
 * false to stop, and a shared ref flag carries that signal out of nested recursion.
 */
using System;
using EnvDTE;

namespace GrapeCity.QuaveRen.Web.Design.Tools
{
    public static class ProjectExtensions
    {
        public static string FindFile(this Project project, string fileName)
        {
            string result = null;
            VisitAllNonFolderProjectItems(project, item =>
            {
                // Only an item's first file name is checked, with a case-insensitive suffix test,
                // so "Web.config" matches that name in any folder, and the first match in walk
                // order wins.
                var projectFile = item.FileNames[0];
                if (projectFile.EndsWith(fileName, StringComparison.InvariantCultureIgnoreCase))
                {
                    result = projectFile;
                    return false;
                }

                return true;
            });
            return result;
        }

        private static void VisitAllNonFolderProjectItems(Project projectToVisit, Func<ProjectItem, bool> visitor)
        {
            var traversalStopped = false;
            VisitAllNonFolderProjectItems(projectToVisit.ProjectItems, visitor, ref traversalStopped);
        }

        private static void VisitAllNonFolderProjectItems(ProjectItems projectItems, Func<ProjectItem, bool> visitor, ref bool stopTraversal)
        {
            if (projectItems == null)
                return;
            foreach (ProjectItem item in projectItems)
            {
                // Checking the flag before each item lets a stop raised inside a nested folder
                // also end the loops at every enclosing level.
                if (stopTraversal)
                    return;
                var projectItemProperties = item.Properties;
                // Items without Properties are skipped entirely, including any items nested under
                // them.
                if (projectItemProperties == null)
                    continue;

                if (IsFolderKind(item.Kind))
                {
                    VisitAllNonFolderProjectItems(item.ProjectItems, visitor, ref stopTraversal);
                    continue;
                }

                if (!visitor(item))
                    stopTraversal = true;
            }
        }

        private static bool IsFolderKind(string itemKind)
        {
            return itemKind == "{6BB5F8EF-4483-11D3-8BCF-00C04F8EC28C}" || itemKind == "{6BB5F8F0-4483-11D3-8BCF-00C04F8EC28C}";
        }
    }
}
