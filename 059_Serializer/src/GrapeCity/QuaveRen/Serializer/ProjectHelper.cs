namespace GrapeCity.QuaveRen.Serializer
{
	#region Using Directives

	using System;
	using System.Design;
	using System.Drawing.Imaging;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.ComponentModel.Design.Serialization;
	using System.Resources;
	using EnvDTE;
	using ComTypes = System.Runtime.InteropServices.ComTypes;
	using System.Collections;
	using GrapeCity.QuaveRen.Design;
	using GrapeCity.QuaveRen.Design.ArDesigner;

	#endregion

	internal static class ProjectHelper
	{
		/// <summary>
		/// Project kind GUID compared against the upper-cased Kind of the containing project.
		/// </summary>
		const string projectKindWeb = "{E24C65DC-7377-472B-9ABA-BC803B73C61A}";
		/// <summary>
		/// Shared static state: FindCodeElements sets it before each search, so concurrent searches
		/// would disturb each other.
		/// </summary>
		static string filterTypeName = "";

		/// <summary>
		/// True only for a sited component without an IARDesignerService; unsited or non-component
		/// values give false.
		/// </summary>
		public static bool IsCodeBased(object value)
		{
			IComponent obj = value as IComponent;
			if (obj == null || obj.Site == null)
				return false;

			IARDesignerService designerService = obj.Site.GetService(typeof(IARDesignerService)) as IARDesignerService;
			return designerService == null;
		}

		#region Code Element Picking
		/// <summary>
		/// Gathers every class in the item's code model whose full name equals filterTypeName
		/// exactly.
		/// </summary>
		public static CodeType[] FindCodeElements(ProjectItem projectItem, string filterTypeName)
		{
			// set the filter type name for the private static methods that pick code elements
			ProjectHelper.filterTypeName = filterTypeName;

			// create a holder array
			ArrayList itemList = new ArrayList();

			// pick the code type elements from the parent project item
			PickCodeElements(projectItem, itemList);

			// return the picked code type elements
			return (CodeType[])itemList.ToArray(typeof(CodeType));
		}

		public static CodeType[] FindCodeElements(ProjectItems projectItems, string filterTypeName)
		{
			// set the filter type name for the private static methods that pick code elements
			ProjectHelper.filterTypeName = filterTypeName;

			// create a holder array
			ArrayList itemList = new ArrayList();

			// pick the code type elements from the project items
			PickCodeElements(projectItems, itemList);

			// convert tha array list returned to a code type array for a return value
			CodeType[] items = new CodeType[itemList.Count];
			for (int i = 0; i < itemList.Count; i++)
				items[i] = itemList[i] as CodeType;
			return items;
		}

		public static bool IsWebProject(IServiceProvider provider)
		{
			if (provider == null)
				return false;
			ProjectItem projectItem = provider.GetService(typeof(ProjectItem)) as ProjectItem;
			if (projectItem == null)
				return false;
			// ContainingProject or Kind being null would throw here; only a successfully fetched
			// item reaches this line.
			if (projectItem.ContainingProject.Kind.ToUpper().CompareTo(projectKindWeb) == 0)
				return true;
			return false;
		}

		private static bool MatchCodeElement(CodeType codeType)
		{
			// do a cheap rejection case first, if the type is null it does not match
			if (codeType == null)
				return false;

			// if the element does not match the vsCMElement.vsCMElementClass then return false
			if (codeType.Kind != vsCMElement.vsCMElementClass)
				return false;

			// finally use a string comparison to see if the name is a match to the filter name
			return object.Equals(codeType.FullName, filterTypeName);
		}

		static private void PickCodeElements(ProjectItem projectItem, ArrayList elements)
		{
			try
			{
				// FileCodeModel is null for non-code items, and access can throw for unloaded
				// files; either way the item yields nothing.
				if (projectItem != null && projectItem.FileCodeModel != null && projectItem.FileCodeModel.CodeElements != null)
				{
					PickCodeTypeElements(projectItem.FileCodeModel.CodeElements, elements);
				}
			}
			catch
			{
			}
		}

		static private void PickCodeElements(ProjectItems projectItems, ArrayList elements)
		{
			if (projectItems != null)
			{
				// EnvDTE collections are 1-based, so the index runs from 1 to Count inclusive.
				for (int item = 1; item <= projectItems.Count; item++)
				{
					ProjectItem projItem = projectItems.Item(item);
					// pick the code elements fromt he current and sub items
					PickCodeElements(projItem, elements);
					PickCodeElements(projItem.ProjectItems, elements);
				}
			}
		}

		// pick the code elemnents from a code type elements collection
		static private void PickCodeTypeElements(CodeElements codeElements, ArrayList itemList)
		{
			// iterate through the code elements
			for (int element = 1; element <= codeElements.Count; element++)
			{
				CodeElement elementItem = codeElements.Item(element);

				// check the code type
				if (ProjectHelper.MatchCodeElement(elementItem as CodeType))
					itemList.Add(elementItem);

				try
				{
					// look for interesting sub-objects in the current item
					CodeElements itemElements = (elementItem is CodeNamespace) ? ((CodeNamespace)elementItem).Members : elementItem.Children;
					if (itemElements != null)
						PickCodeTypeElements(itemElements, itemList);
				}
				catch
				{
				}
			}
		}
		#endregion
	}
}
