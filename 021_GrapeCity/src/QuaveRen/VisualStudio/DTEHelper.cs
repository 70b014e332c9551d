/*
 * Reads string properties of Visual Studio automation projects and project items by name, and
 * finds a child project item by name. A missing object, a missing property or a failed lookup
 * comes back as an empty string, or as null for the item lookup.
 */
using EnvDTE;

namespace GrapeCity.QuaveRen.VisualStudio
{
	/// <summary>
	/// Summary description for DTEHelper.
	/// </summary>
	internal static class DTEHelper
	{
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
				return items.Item(name);
			}
			catch
			{
			}

			return null;
		}

		public static string GetPropertyValue(Project project, string name)
		{
			if (project == null)
				return string.Empty;

			return GetPropertyValue(project.Properties, name);
		}

		public static string GetPropertyValue(ProjectItem projectItem, string name)
		{
			if (projectItem == null)
				return string.Empty;
 
			return GetPropertyValue(projectItem.Properties, name);
		}

		private static string GetPropertyValue(EnvDTE.Properties properties, string name)
		{
			try
			{
				// The cast also throws for a non-string value, which the catch turns into an empty
				// string, but a property whose value is null returns null, not empty.
				return (string)properties.Item(name).Value;
			}
			catch
			{
			}

			return string.Empty;
		}
	}
}
