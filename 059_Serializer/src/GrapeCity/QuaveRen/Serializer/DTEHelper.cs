namespace GrapeCity.QuaveRen.Serializer
{
	using EnvDTE;

	/// <summary>
	/// Wraps EnvDTE lookups, turning COM failures and null inputs into null or empty results.
	/// </summary>
	internal class DTEHelper
	{
		public DTEHelper()
		{
		}

		static public string GetFileName(ProjectItem projectItem)
		{
			return DTEHelper.GetPropertyValue(projectItem, "FileName");
		}

		static public string GetFullPath(Project project)
		{
			return DTEHelper.GetPropertyValue(project, "FullPath");
		}

		static public string GetFullPath(ProjectItem projectItem)
		{
			return DTEHelper.GetPropertyValue(projectItem, "FullPath");
		}

		static public ProjectItem GetProjectItem(ProjectItems items, string name)
		{
			// ProjectItems.Item throws rather than returning null when the name is missing.
			try
			{
				return items.Item(name);
			}
			catch
			{	// this means the project item was not found
			}

			return null;
		}

		/// <summary>
		/// Depth-first search: the direct children are checked by name before recursing into each
		/// child.
		/// </summary>
		static public ProjectItem FindProjectItem(ProjectItem rootItem, string name)
		{
			// if the root item is null we are done, a null means that the item under inspection
			// does not have any project sub-items
			if (rootItem == null)
				return null;

			// if the root item does not have any sub items return null
			if (rootItem.ProjectItems == null)
				return null;

			// See if the item we are looking for is at the root
			ProjectItem item = DTEHelper.GetProjectItem(rootItem.ProjectItems, name);
			if (item != null)
				return item;

			// nope, not at the root, go searching
			foreach (ProjectItem subItem in rootItem.ProjectItems)
			{
				item = DTEHelper.FindProjectItem(subItem, name);
				if (item != null)
					return item;
			}

			return null;
		}

		static public string GetPropertyValue(Project project, string name)
		{
			if (project == null)
				return string.Empty;

			return DTEHelper.GetPropertyValue(project.Properties, name);
		}

		static public string GetPropertyValue(ProjectItem projectItem, string name)
		{
			if (projectItem == null)
				return string.Empty;

			return DTEHelper.GetPropertyValue(projectItem.Properties, name);
		}

		/// <summary>
		/// A missing property, a null value or a non-string value all give an empty string.
		/// </summary>
		static string GetPropertyValue(Properties properties, string name)
		{
			try
			{
				return (string)properties.Item(name).Value;
			}
			catch
			{
				return string.Empty;
			}
		}
	}
}
