using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using EnvDTE;

namespace GrapeCity.QuaveRen.Web.Design
{
	 /// <summary>
	 /// Converts report object.
	 /// </summary>
	public sealed class WebReportObjectConverter : StringConverter
	{
		 /// <summary>
		 /// Initializes a new instance of the <see cref="WebReportObjectConverter"/> class.
		 /// </summary>
		public WebReportObjectConverter()
		{
		}
		
  		/// <summary>
  		/// Gets a value indicating whether this object supports a standard set of values that can be picked from a list.
  		/// </summary>
  		/// <param name="context">Actual designer context.</param>
  		/// <returns>true if overload <see cref="M:System.ComponentModel.TypeConverter.GetStandardValues(System.ComponentModel.ITypeDescriptorContext)"/> 
  		/// is called.</returns>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			// Always true, so the property grid offers a drop-down filled by GetStandardValues;
			// values outside the list can still be typed because GetStandardValuesExclusive is not
			// overridden.
			return true;
		}
		     
  		/// <summary>
		/// Returns a collection of report sources for web viewer that can be used to select the report object.
		/// </summary>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"></see> that provides a format context.</param>
		/// <returns>A <see cref="T:System.ComponentModel.TypeConverter.StandardValuesCollection"></see>.</returns>		
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			try
			{				
				// Report classes come first and template files after them, so the drop-down shows
				// classes ahead of files in project order.
				IEnumerable<string> reportTypeNames = GetReportClassNamesFromProject(context);				
				IEnumerable<string> templateNames = GetTemplatesFromProject(context);
				// Either source may be null when the context has no service provider or no
				// ProjectItem; a null class list starts an empty list instead of failing.
				var items = (reportTypeNames == null) ? new List<string>() : new List<string>(reportTypeNames);
				if (templateNames != null)
				{
					items.AddRange(templateNames);
				}

				return new StandardValuesCollection(items);
			}
			catch (Exception ex)
			{
				// Any failure while walking the project model is only written to the console, and
				// the caller gets no list rather than an exception.
				Console.WriteLine(ex.ToString());	
			}			
			
			// Reached only after an exception; the property grid then has no values to offer.
			return null; 
		}
		
		
		/// <summary>
		/// Returns whether this converter can convert the object to the specified type, using the specified context.
		/// </summary>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="destinationType">A <see cref="T:System.Type"/> that represents the type you wish to convert to.</param>
		/// <returns>true if this converter can perform the conversion; otherwise, false.</returns>		
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			// Claims every destination type, but ConvertTo always yields a string, so non-string
			// targets still receive text.
			return true;
		}
		
		/// <summary>
		/// Converts the given value object to the specified type, using the specified context and culture information.
		/// </summary>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext" /> that provides a format context.</param>
		/// <param name="culture">A <see cref="T:System.Globalization.CultureInfo" />. If null is passed, the current culture is assumed.</param>
		/// <param name="val">The <see cref="System.Object" /> to convert. </param>
		/// <param name="destinationType">The <see cref="T:System.Type" /> to convert the <paramref name="val" /> parameter to.</param>
		/// <returns>An <see cref="T:System.Object" /> that represents the converted value.</returns>
		/// <exception cref="T:System.NotSupportedException">The conversion cannot be performed. </exception>
		public override object ConvertTo(
			ITypeDescriptorContext context, 
			System.Globalization.CultureInfo culture, 
			object val, 
			Type destinationType)
		{
			if (val != null)
			{
				// The stored value is already the display text (a full class name or a prefixed
				// template path), so ToString is the whole conversion.
				return val.ToString();
			}
			
			// Null converts to an empty string, never to null.
			return string.Empty;			
		}
		
		/// <summary>
		/// Returns a collection of report classes that were compiled in application assemmbly.
		/// </summary>
		/// <param name="provider">The service provider that is used to retrieve design time services.</param>	
		/// <returns>Collection of report classes.</returns>
		private static IEnumerable<string> GetReportClassNamesFromProject(IServiceProvider provider)
		{
			if (provider == null)
			{
				return null;
			}

			// The ProjectItem service exists only when the designer runs inside a project in the
			// IDE; without it no classes are listed.
			ProjectItem contextProjectItem = provider.GetService(typeof(ProjectItem)) as ProjectItem;
			if (contextProjectItem == null)
			{
				return null;
			}

		    Project appProject = contextProjectItem.ContainingProject;
			IList<string> items = new List<string>();
            // The filter matches classes derived from SectionReport by namespace-qualified name,
            // for example "Namespace.SectionReport" built from the type's Namespace and Name.
            var sectionReportCodeElementFilter = new CodeElementFilterType(string.Format("{0}.{1}", typeof (SectionReport).Namespace, typeof (SectionReport).Name));
            FindCodeElements(appProject.ProjectItems, items, sectionReportCodeElementFilter);

            // The same list is passed to both searches, and the duplicate check in
            // FindCodeElements keeps a class from being listed twice.
            var pageReportCodeElementFilter = new CodeElementFilterType(string.Format("{0}.{1}", typeof (PageReport).Namespace, typeof (PageReport).Name));
            FindCodeElements(appProject.ProjectItems, items, pageReportCodeElementFilter);

		    return items;
		}

	    #region proj navigation
        /// <summary>
        /// Walks project items depth first: code elements of each file first, then nested items
        /// such as files in folders or dependent files.
        /// </summary>
        internal static void FindCodeElements(ProjectItems projectItems, IList<string> items, ICodeElementFilter filter)
        {
            if (null == projectItems) return;
            foreach (ProjectItem childProjectItem in projectItems)
            {
                FileCodeModel fileCodeModel = childProjectItem.FileCodeModel;
                if (fileCodeModel != null)
                {
                    CodeElements childCodeElements = fileCodeModel.CodeElements;
                    if (childCodeElements != null)
                    {
                        FindCodeElements(childCodeElements, items, filter);
                    }
                }

                FindCodeElements(childProjectItem.ProjectItems, items, filter);
            }
        }

        /// <summary>
        /// Recurses through the code model, collecting the full name of every element the filter
        /// accepts; names already in the list are skipped.
        /// </summary>
        private static void FindCodeElements(CodeElements codeElements, IList<string> itemList, ICodeElementFilter filter)
        {
            if (null == codeElements) return;
            foreach (CodeElement element in codeElements)
            {
                if (element == null)
                    continue;
                if (filter.MatchFilter(element))
                {
                    string name = element.FullName;
                    if (!itemList.Contains(name))
                    {
                        itemList.Add(name);
                    }
                }

                CodeElements childCodeElements = null;

                // Reading children can throw for some element kinds; the element is then treated
                // as having none and the walk goes on.
                try
                {
                    // Namespace contents are read from Members, other elements from Children.
                    var elementAsCodeNameSpace = element as CodeNamespace;
                    childCodeElements = elementAsCodeNameSpace != null
                        ? elementAsCodeNameSpace.Members
                        : element.Children;
                }
                catch (Exception)
                {
                }

                FindCodeElements(childCodeElements, itemList, filter);
            }
        }


	    #endregion

	    /// <summary>
		/// Returns a collection of report templates that were included in application assemmbly.
		/// </summary>
		/// <param name="provider">The service provider that is used to retrieve design time services.</param>	
		/// <returns>Collection of templates.</returns>
		private static IEnumerable<string> GetTemplatesFromProject(IServiceProvider provider)
		{
			if (provider == null)
			{
				return null;
			}

			ProjectItem contextProjectItem = provider.GetService(typeof(ProjectItem)) as ProjectItem;
			if (contextProjectItem == null)
			{
				return null;
			}

			Project appProject = contextProjectItem.ContainingProject;
			IList<string> projectTemplates = new List<string>();
			foreach (ProjectItem item in appProject.ProjectItems)
			{
				AddTemplatesFromItem(appProject, item, projectTemplates);
			}
			
			return projectTemplates;
		}
		
		/// <summary>
		/// Adds all report templates to specified collection that are included into specified project item.
		/// </summary>
		/// <param name="project">Project object that holds item.</param>
		/// <param name="item">Root project item.</param>
		/// <param name="names">Collection where items to store results.</param>
		/// <exception cref="ArgumentNullException">Is thrown when project is null.</exception>
		private static void AddTemplatesFromItem(Project project, ProjectItem item, ICollection<string> names)
		{
			if (project == null)
			{
				throw new ArgumentNullException("project");
			}

			if (item == null)
			{
				return;
			}

            // A missing FullPath gives no template, provided GetPropertyValueSafe returns null or
            // an empty string, because Path.GetExtension then yields no extension.
            string itemFullPath = item.Properties.GetPropertyValueSafe("FullPath");
            string[] templateExts = new [] { ".rpx", ".rdl", ".rdlx" };
            bool isTemplate = false;
            foreach (var tplExt in templateExts)
            {
                // Extension matching ignores case, so "Report.RDLX" counts as a template.
                if (Path.GetExtension(itemFullPath).Equals(tplExt, StringComparison.InvariantCultureIgnoreCase))
                {
                    isTemplate = true;
                    break;
                }
            }

			if (isTemplate)
			{   
                string projectUrl = project.Properties.GetPropertyValueSafe("FullPath");
                string itemDisplayName = itemFullPath;
                if (!string.IsNullOrEmpty(projectUrl))
                {
                    string itemDir = Path.GetDirectoryName(itemFullPath);
                    if (!string.IsNullOrEmpty(itemDir))
                    {
                        projectUrl = projectUrl.TrimEnd(Path.DirectorySeparatorChar);
                        // Makes the path relative to the project; for example a project at C:\App
                        // and item C:\App\Reports\A.rdlx give Reports\A.rdlx. Items outside the
                        // project keep their full path.
                        if (itemDir.StartsWith(projectUrl))
                        {
                            itemDisplayName = itemFullPath.Remove(0, projectUrl.Length).TrimStart('\\');
                        }
                    }
                }
							
				string itemAction = item.Properties.GetPropertyValueSafe("BuildAction");
				if (!string.IsNullOrEmpty(itemAction))
				{
					// Embedded templates are named as manifest resources, "res:
					// RootNamespace.Name", so the name depends on the project language.
					if (itemAction == "EmbeddedResource")
					{
						// resource
						if (project.CodeModel.Language == "{B5E9BD33-6D3E-4B5D-925E-8A43B79820B4}")
						{
							// For this language GUID only the file name is kept, so Reports\A.rdlx
							// becomes A.rdlx and the folders are dropped.
							itemDisplayName = new FileInfo(itemFullPath).Name;
						}
						else if (project.CodeModel.Language == "{B5E9BD34-6D3E-4B5D-925E-8A43B79820B4}")
						{
							// For this language GUID folders become dots, so Reports\A.rdlx
							// becomes Reports.A.rdlx.
							itemDisplayName = itemDisplayName.Replace('\\', '.');
						}
						else
						{
							// unknown project type
                            throw new ApplicationException(Resources.InvalidProjectExceptionMessage);
						}
							
						string rootNamespace = project.Properties.GetPropertyValueSafe("DefaultNamespace");
						itemDisplayName = rootNamespace + "." + itemDisplayName;
						itemDisplayName = "res: " + itemDisplayName;
					}
					else
					{
						string isLink = item.Properties.GetPropertyValueSafe("IsLink");
						bool bIsLink = false;
						// A missing or unparsable IsLink value counts as false, which gives the
						// "file: " prefix.
						bool.TryParse(isLink, out bIsLink);							
						string link = bIsLink ? "link: " : "file: ";
						itemDisplayName = link + itemDisplayName;							
					}
				}
				else
				{
					// Items with no BuildAction are listed as plain files.
					itemDisplayName = "file: " + itemDisplayName;
				}
					
				// A template item can still have children (for example dependent files), so they
				// are searched as well.
				names.Add(itemDisplayName);
							
				// add children
				AddTemplatesFromChildren(project, item, names);
			}
			else
			{
				AddTemplatesFromChildren(project, item, names);
			}		
		}
		

		/// <summary>
		/// Adds all report templates to specified collection that are child of specified project item.
		/// </summary>
		/// <param name="p">Project object that holds item.</param>
		/// <param name="parent">Root project item.</param>
		/// <param name="names">Collection where items to store results.</param>
		private static void AddTemplatesFromChildren(Project p, ProjectItem parent, ICollection<string> names)
		{
			// Leaf items may have no ProjectItems collection, which ends the recursion here.
			if (parent != null && parent.ProjectItems != null)
			{
				foreach (ProjectItem child in parent.ProjectItems)
				{
					AddTemplatesFromItem(p, child, names);
				}
			}
		}
		
	}
}
