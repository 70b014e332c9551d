/*
 * Supplies a designer property's drop-down list of report choices by scanning the project that
 * holds the edited item. GetStandardValues asks the context for that ProjectItem twice. The first
 * pass walks every file's code model recursively and collects the full names of classes derived
 * from either report base type. The second walks the project item tree and turns report template
 * files into prefixed path strings. Class names come first in the list, then templates, and any
 * exception during either pass is printed to the console and results in null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using EnvDTE;

namespace GrapeCity.QuaveRen.Web.Design
{
    public sealed class WebReportObjectConverter : StringConverter
    {
        public WebReportObjectConverter()
        {
        }

        /// <summary>
        /// Returning true makes the property grid show a drop-down filled by GetStandardValues;
        /// GetStandardValuesExclusive is not overridden, so its default of false still accepts
        /// typed values outside the list.
        /// </summary>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            try
            {
                var classNames = GetReportClassNamesFromProject(context);
                var templates = GetTemplatesFromProject(context);
                // Either source can be null when there is no context or no ProjectItem service;
                // copying into a new list lets the two be merged, class names first.
                var names = classNames == null ? new List<string>() : new List<string>(classNames);
                if (templates != null)
                    names.AddRange(templates);
                return new StandardValuesCollection(names);
            }
            catch (Exception e)
            {
                // A failure anywhere in the project scan is written out here, and control falls
                // through to return null instead of a list.
                Console.WriteLine(e.ToString());
            }
            return null;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return true;
        }

        /// <summary>
        /// The value becomes its ToString text whatever destinationType is requested, and null
        /// becomes the empty string, which is why CanConvertTo answers true for every type.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object val, Type destinationType)
        {
            if (val != null)
                return val.ToString();
            return string.Empty;
        }

        /// <summary>
        /// Both base types are searched into one list, and FindCodeElements skips names already
        /// present, so a class matching both filters appears once.
        /// </summary>
        private static IEnumerable<string> GetReportClassNamesFromProject(IServiceProvider provider)
        {
            if (provider == null)
                return null;

            // The ProjectItem comes from the designer context acting as a service provider;
            // without it there is no project to scan and null is returned.
            var item = provider.GetService(typeof(ProjectItem)) as ProjectItem;
            if (item == null)
                return null;

            var project = item.ContainingProject;
            IList<string> items = new List<string>();
            FindCodeElements(project.ProjectItems, items, new CodeElementFilterType("GrapeCity.QuaveRen.SectionReport"));
            FindCodeElements(project.ProjectItems, items, new CodeElementFilterType("GrapeCity.QuaveRen.PageReport"));
            return items;
        }

        /// <summary>
        /// Depth-first walk over the project tree: each item's own code model is scanned first,
        /// then its nested items are recursed into, so items at any depth are covered and matches
        /// are appended in visit order.
        /// </summary>
        internal static void FindCodeElements(ProjectItems projectItems, IList<string> items, ICodeElementFilter filter)
        {
            if (projectItems == null)
                return;
            foreach (ProjectItem projectItem in projectItems)
            {
                var fileCodeModel = projectItem.FileCodeModel;
                if (fileCodeModel != null)
                {
                    var codeElements = fileCodeModel.CodeElements;
                    if (codeElements != null)
                        FindCodeElements(codeElements, items, filter);
                }
                FindCodeElements(projectItem.ProjectItems, items, filter);
            }
        }

        /// <summary>
        /// Namespaces are descended through Members and other elements through Children, so nested
        /// namespaces and nested classes are both reached; a full name already in itemList is not
        /// added again.
        /// </summary>
        private static void FindCodeElements(CodeElements codeElements, IList<string> itemList, ICodeElementFilter filter)
        {
            if (codeElements == null)
                return;

            foreach (CodeElement item in codeElements)
            {
                if (item == null)
                    continue;

                if (filter.MatchFilter(item))
                {
                    var fullName = item.FullName;
                    if (!itemList.Contains(fullName))
                        itemList.Add(fullName);
                }

                CodeElements children = null;
                // Reading children can throw for some elements; children then stays null, the
                // recursive call returns at once, and only that element's subtree is skipped while
                // its siblings continue.
                try
                {
                    children = item is CodeNamespace ? ((CodeNamespace)item).Members : item.Children;
                }
                catch (Exception)
                { /* ignore exception */ }

                FindCodeElements(children, itemList, filter);
            }
        }

        /// <summary>
        /// Only top-level items are iterated here, because AddTemplatesFromItem recurses into each
        /// item's children itself.
        /// </summary>
        private static IEnumerable<string> GetTemplatesFromProject(IServiceProvider provider)
        {
            if (provider == null)
                return null;

            var item = provider.GetService(typeof(ProjectItem)) as ProjectItem;
            if (item == null)
                return null;

            var project = item.ContainingProject;
            if (project.ProjectItems == null)
                return null;

            IList<string> items = new List<string>();
            foreach (ProjectItem i in project.ProjectItems)
                AddTemplatesFromItem(project, i, items);
            return items;
        }

        private static void AddTemplatesFromItem(Project project, ProjectItem item, ICollection<string> names)
        {
            // The project is required because template paths are made relative to its folder and
            // named after its language and namespace; a null item simply adds nothing.
            if (project == null)
                throw new ArgumentNullException("project");
            if (item == null)
                return;

            string path = item.Properties.GetPropertyValueSafe("FullPath");
            if (!string.IsNullOrEmpty(path))
            {
                var allowedExtensions = new[] { ".rpx", ".rdl", ".rdlx" };
                bool found = false;
                foreach (var ext in allowedExtensions)
                {
                    // The extension check is case-insensitive, so "A.RDLX" counts as a template
                    // just like "A.rdlx".
                    if (Path.GetExtension(path).Equals(ext, StringComparison.InvariantCultureIgnoreCase))
                    {
                        found = true;
                        break;
                    }
                }
                // Non-template items return after searching their children, so the shared
                // AddTemplatesFromChildren call at the end is reached only after a template entry
                // is added.
                if (!found)
                {
                    AddTemplatesFromChildren(project, item, names);
                    return;
                }
                var projectDir = project.Properties.GetPropertyValueSafe("FullPath");
                var outputPath = path;
                // Example: project folder "C:\Proj\" and file "C:\Proj\Reports\A.rdlx" give
                // projectDir "C:\Proj", fileDir "C:\Proj\Reports", and outputPath "Reports\A.rdlx"
                // once the prefix and leading backslash are removed; a file outside the project
                // folder keeps its absolute path.
                if (!string.IsNullOrEmpty(projectDir))
                {
                    var fileDir = Path.GetDirectoryName(path);
                    if (!string.IsNullOrEmpty(fileDir))
                    {
                        projectDir = projectDir.TrimEnd(Path.DirectorySeparatorChar);
                        if (fileDir.StartsWith(projectDir))
                            outputPath = path.Remove(0, projectDir.Length).TrimStart('\\');
                    }
                }
                var buildAction = item.Properties.GetPropertyValueSafe("BuildAction");
                if (!string.IsNullOrEmpty(buildAction))
                {
                    // Embedded resources are named after the project's code-model language: one
                    // GUID keeps only the file name, the other turns the relative path's
                    // backslashes into dots, and any other language throws, which
                    // GetStandardValues catches.
                    if (buildAction == "EmbeddedResource")
                    {
                        var language = project.CodeModel.Language;
                        if (language == "{B5E9BD33-6D3E-4B5D-925E-8A43B79820B4}")
                        {
                            outputPath = new FileInfo(path).Name;
                        }
                        else if (language == "{B5E9BD34-6D3E-4B5D-925E-8A43B79820B4}")
                        {
                            outputPath = outputPath.Replace('\\', '.');
                        }
                        else
                        {
                            throw new ApplicationException(Resources.InvalidProjectExceptionMessage);
                        }
                        // Continuing the example with DefaultNamespace "Web", the entry becomes
                        // "res: Web.A.rdlx" for the first language and "res: Web.Reports.A.rdlx"
                        // for the second.
                        outputPath = project.Properties.GetPropertyValueSafe("DefaultNamespace") + '.' + outputPath;
                        outputPath = "res: " + outputPath;
                    }
                    else
                    {
                        bool isLink;
                        // A missing or unparsable IsLink value leaves isLink false, so the entry
                        // falls back to the "file: " prefix, e.g. "file: Reports\A.rdlx".
                        bool.TryParse(item.Properties.GetPropertyValueSafe("IsLink"), out isLink);
                        outputPath = (isLink ? "link: " : "file: ") + outputPath;
                    }
                }
                else
                {
                    // An item without a BuildAction value is treated as a plain file.
                    outputPath = "file: " + outputPath;
                }
                names.Add(outputPath);
            }

            // Template items can have nested items of their own, and these are searched too.
            AddTemplatesFromChildren(project, item, names);
        }

        private static void AddTemplatesFromChildren(Project p, ProjectItem parent, ICollection<string> names)
        {
            if (parent == null || parent.ProjectItems == null)
                return;
            foreach (ProjectItem item in parent.ProjectItems)
                AddTemplatesFromItem(p, item, names);
        }
    }

    /// <summary>
    /// Matches class elements whose type derives from the full type name passed to the constructor;
    /// elements of any other kind never match.
    /// </summary>
    internal class CodeElementFilterType : ICodeElementFilter
    {
        readonly string _fullTypeName;

        public CodeElementFilterType(string fullTypeName)
        {
            _fullTypeName = fullTypeName;
        }

        public virtual bool MatchFilter(CodeElement codeElement)
        {
            // The Kind check runs first so the cast to CodeType happens only for classes;
            // IsDerivedFrom is an indexed COM property keyed by the full type name.
            return codeElement.Kind == vsCMElement.vsCMElementClass && ((CodeType)codeElement).IsDerivedFrom[_fullTypeName];
        }
    }

    /// <summary>
    /// Predicate that FindCodeElements applies to each code element to decide whether its full name
    /// is collected.
    /// </summary>
    internal interface ICodeElementFilter
    {
        bool MatchFilter(CodeElement codeElement);
    }
}
