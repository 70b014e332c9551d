/*
 * Reads and removes a Visual Studio project's references in several places: the VSLangProj
 * reference list, the MSBuild project file where PackageReference items are added, packages.config
 * files, and a web site's Bin folder. Callers pass a filter on names that decides what is removed;
 * in packages.config and the Bin folder, entries matching InstallationPack.CorePackages keys are
 * removed as well. The delete methods that can report names return the ones they removed.
 */
namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
    using global::GrapeCity.QuaveRen.Web.Design;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;
    using EnvDTE;

    internal static class ReferencesManager
    {
        /// <summary>
        /// Determines whether a simple reference is added to the project.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="package">The package.</param>
        /// <returns>True if the reference exists; otherwise false.</returns>
        public static bool RefernceExists(Project project, string package)
        {
            var vsProject = project.Object as VSLangProj.VSProject;

            if (vsProject == null)
            {
                return false;
            }

            foreach (VSLangProj.Reference item in vsProject.References)
            {
                if (item == null)
                {
                    continue;
                }

                if (item.Name == package + NuGetHelper.PackageSuffix)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Requires a project whose Object is a VSProject, since the cast result is used without a
        /// check.
        /// </summary>
        public static IEnumerable<string> GetReferences(Project project)
        {
            var references = new List<string>();

            var vsProject = project.Object as VSLangProj.VSProject;

            foreach (VSLangProj.Reference item in vsProject.References)
            {
                references.Add(item.Name);
            }

            return references;
        }

        /// <summary>
        /// Edits the project file on disk directly. Each call appends one new ItemGroup at the end
        /// of the Project element, with one PackageReference per entry and no check for existing
        /// ones: the entry A with value 1.0 becomes a PackageReference with Include A and Version
        /// 1.0.
        /// </summary>
        public static void AddPackageReference(Project project, Dictionary<string, string> packages)
        {
            var projectFile = new XmlDocument();

            projectFile.LoadXml(File.ReadAllText(project.FileName));

            var nsmgr = new XmlNamespaceManager(projectFile.NameTable);
            // Projects with the MSBuild namespace need the "x" prefix in XPath. The new ItemGroup
            // is created in the same namespace as the project element.
            nsmgr.AddNamespace("x", projectFile.DocumentElement.NamespaceURI);

            var target = projectFile.SelectSingleNode("//x:Project", nsmgr);

            var itemGroup = projectFile.CreateElement("ItemGroup", projectFile.DocumentElement.NamespaceURI);

            foreach (var item in packages)
            {
                // Created in the same namespace as the root element so it is not saved with an
                // empty xmlns attribute.
                var packageReference = projectFile.CreateElement("PackageReference", projectFile.DocumentElement.NamespaceURI);

                packageReference.SetAttribute("Include", item.Key);
                packageReference.SetAttribute("Version", item.Value);

                itemGroup.AppendChild(packageReference);
            }

            target.AppendChild(itemGroup);

            projectFile.Save(project.FileName);
        }

        /// <summary>
        /// Deletes references from the project file by removing all references with the specified filter.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="filter">The filter.</param>
        public static IEnumerable<string> DeleteFromProject(Project project, Func<string, bool> filter)
        {
            var target = project.Object as VSLangProj.VSProject;

            // References are collected first and removed afterwards, so the References collection
            // is not changed while it is being enumerated.
            var toDelete = new List<VSLangProj.Reference>();
            var packages = new List<string>();

            foreach (VSLangProj.Reference item in target.References)
            {
                if (item == null)
                {
                    continue;
                }

                if (filter(item.Name))
                {
                    toDelete.Add(item);
                }
            }

            // Names are copied while the Reference objects are still part of the project, before
            // Remove is called.
            packages = toDelete.Select(x => x.Name).ToList();

            foreach (var item in toDelete)
            {
                item.Remove();
            }

            // The project is saved, to its current file, only when it has unsaved changes.
            if (!project.Saved)
            {
                project.Save(string.Empty);
            }

            return packages;
        }

        /// <summary>
        /// Deletes references from a packages.config installation version by removing all references with the specified filter.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="filter">The filter.</param>
        public static IEnumerable<string> DeleteFromPackageConfig(Project project, Func<string, bool> filter)
        {
            // Only top-level project items are searched. Both packages.config and the per-project
            // form are handled, so a project named Web also matches packages.Web.config, and names
            // from both files go into one list.
            List<string> packages = new List<string>();

            foreach (ProjectItem item in project.ProjectItems)
            {
                if (item.Name == "packages.config" ||
                    item.Name == "packages." + project.Name + ".config" /* For Azure Cloud Services packages */)
                {
                    XDocument doc = XDocument.Load(item.FileNames[0]);

                    var packageIds = doc.Descendants("package")
                        .Select(x => x.Attribute("id"))
                        .ToList();

                    // The ids are materialised with ToList first, so removing their package
                    // elements does not disturb the Descendants query; an element is removed when
                    // the filter accepts its id or the id is a CorePackages key.
                    packageIds.ForEach(packageId =>
                    {
                        if (filter(packageId.Value) ||
                            InstallationPack.CorePackages.Keys.Contains(packageId.Value))
                        {
                            packageId.Parent.Remove();
                            packages.Add(packageId.Value);
                        }
                    });

                    // The file is saved even if no element was removed.
                    doc.Save(item.FileNames[0]);
                }
            }

            return packages;
        }

        /// <summary>
        /// Deletes references from the web site Bin folder by removing all references with the specified filter.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="filter">The filter.</param>
        public static void DeleteFromWebSiteBin(Project project, Func<string, bool> filter)
        {
            // The Bin folder is found under the web site's FullPath property; when it does not
            // exist, nothing happens.
            var path = System.IO.Path.Combine(project.Properties.Item("FullPath").Value.ToString() + "\\Bin");

            if (Directory.Exists(path))
            {
                // The Bin folder is searched recursively, and only .dll, .refresh and .xml files
                // are considered. A file is deleted when the filter accepts its name with
                // extension, or when that name contains any CorePackages key, ignoring case: with
                // a key X, both X.dll and X.Core.xml are deleted.
                Directory.GetFiles(path, "*.*", SearchOption.AllDirectories)
                    .Where(filepath =>
                    {
                        var fileInfo = new FileInfo(filepath);

                        if (fileInfo.Extension.Equals(".dll", StringComparison.OrdinalIgnoreCase) ||
                        fileInfo.Extension.Equals(".refresh", StringComparison.OrdinalIgnoreCase) ||
                        fileInfo.Extension.Equals(".xml", StringComparison.OrdinalIgnoreCase))
                        {
                            if (filter(fileInfo.Name))
                            {
                                return true;
                            }

                            foreach (var corePackage in InstallationPack.CorePackages.Keys)
                            {
                                if (fileInfo.Name.IndexOf(corePackage, StringComparison.OrdinalIgnoreCase) >= 0)
                                {
                                    return true;
                                }
                            }
                        }

                        return false;
                    })
                    .ForEach(file => File.Delete(file));
            }
        }
    }
}
