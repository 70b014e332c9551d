/*
 * Keeps a project's licenses.licx file holding a license line, 'type full name, assembly full
 * name', for four fixed types. EditLicx looks for the file through the project tree and, when none
 * is found, creates and adds an empty one in the project's FullPath directory. It then rewrites
 * every existing line for one of the four types so that line carries the current assembly full
 * name, drops blank and repeated lines, and appends a line for each of the four that is still
 * missing. AddLicxEntry does the appending, by default only when the web site or project
 * references the owning assembly. Exceptions raised in EditLicx are caught and shown through
 * ReportError.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using EnvDTE;

namespace GrapeCity.QuaveRen.Web.Design
{
	internal static class LicensesLicxEditor
    {
        /// <summary>
        /// Always passes true, so entries are appended only for assemblies the project references.
        /// </summary>
        public static void EditLicx(Project project) 
        {
            EditLicx(project, true);
        }

        internal static void EditLicx(Project project, bool checkReferences) 
        {
            try
            {
                // Finds the first non-folder item whose path ends with this name, compared
                // ignoring case; the result is null when the project holds none.
                string licFilePath = FindFileInProject(project, "licenses.licx");
                if (string.IsNullOrEmpty(licFilePath))
                {
                    string projectPath = project.Properties.GetPropertyValueSafe("FullPath");
                    var dirInfo = new DirectoryInfo(projectPath);
                    // When the directory does not exist, the method returns quietly without
                    // creating the file or reporting an error.
                    if (!dirInfo.Exists)
                    {
                        return;
                    }
                    licFilePath = Path.Combine(projectPath, "licenses.licx");
                    try
                    {
                        // File.Create returns an open stream; disposing it at once leaves an empty
                        // file on disk and releases the handle, so the reads and writes below can
                        // open it.
                        File.Create(licFilePath).Dispose();
                        project.ProjectItems.AddFromFile(licFilePath);
                    }
                    catch (Exception ex)
                    {
                        project.ReportError("QuaveRen could not add a new licenses.licx file." +
                                            " Additional Information:\n" + ex.Message);
                        return;
                    }
                }
                if (string.IsNullOrEmpty(licFilePath))
                {
                    return;
                }
                string[] oldRefs;
                try
                {
                    oldRefs = File.ReadAllLines(licFilePath);
                }
                catch (IOException)
                {
                    // Only an IOException is treated as an empty file here; other failures, such
                    // as denied access, reach the outer catch and are reported.
                    oldRefs = new string[0];
                }

                // Keys are matched ignoring case when existing lines are looked up. The first two
                // values come from the assemblies loaded for SectionReport and PageReport; the
                // last two are built with the fixed version in AssemblyNames.
                IDictionary<string, string> typeAssemblyNames = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase)
                {
                    {typeof(SectionReport).FullName, typeof(SectionReport).Assembly.FullName},
                    {typeof(PageReport).FullName, typeof(PageReport).Assembly.FullName},
                    {AssemblyNames.PdfExportClass, AssemblyNames.GetAssemblyFullName(AssemblyNames.PdfAssemblyName)},
                    {AssemblyNames.WebViewerControlClass, AssemblyNames.GetAssemblyFullName(AssemblyNames.WebAssemblyName)}
                };

                string[] updatedRefs = GetUpdatedReferencesStrings(oldRefs, typeAssemblyNames);
                // The whole file is overwritten with the updated set, and lines come out in
                // HashSet enumeration order, which is not guaranteed to follow the original order.
                File.WriteAllLines(licFilePath, updatedRefs);
                
                foreach (KeyValuePair<string, string> typeToAssemblyName in typeAssemblyNames)
                {
                    // Compares whole lines ordinally and case-sensitively, in the same 'type,
                    // assembly' shape that GetUpdatedReferenceString produces, so a rewritten line
                    // counts as present.
                    if (!updatedRefs.Contains(typeToAssemblyName.Key + ", " + typeToAssemblyName.Value))
                    {
                        // The simple assembly name is the text before the first comma of the full
                        // name, e.g. "GrapeCity.QuaveRen.Export.Pdf.v10".
                        string assemblyName = typeToAssemblyName.Value.Split(',')[0].Trim();
                        // Appends after the rewrite above; WriteAllLines ends each line with a
                        // newline, so each new entry starts on its own line.
                        AddLicxEntry(project, licFilePath, assemblyName, typeToAssemblyName.Key + ", " +  typeToAssemblyName.Value, checkReferences);
                    }
                }

            }
            catch (Exception ex)
            {
                project.ReportError("QuaveRen could not edit your licenses.licx file." +
                                    " Additional Information:\n" + ex.Message);
            }
        }

        /// <summary>
        /// Updates each non-blank line and collects the results in a set, so repeats collapse: two
        /// lines for one known type that named different assembly versions both become the same
        /// current line and are kept once.
        /// </summary>
        private static string[] GetUpdatedReferencesStrings(string[] oldRefs, IDictionary<string, string> typeAssemblyNames)
        {
            HashSet<string> updatedReferenceSet = new HashSet<string>();
            foreach (var s in oldRefs)
            {
                if (s.Trim().Length != 0)
                {
                    updatedReferenceSet.Add(GetUpdatedReferenceString(s, typeAssemblyNames));
                }
            }
            return updatedReferenceSet.ToArray();
        }

        private static string GetUpdatedReferenceString(string originalString, IDictionary<string, string> typeAssemblyNames)
        {
            // The type name is the text before the first comma, trimmed, and a line with no comma
            // is taken whole; for example, 'Foo.Bar , Old.Asm, Version=1.0' gives 'Foo.Bar'.
            string typeFullName = originalString.Split(',')[0].Trim();
            string assemblyName;
            if (typeAssemblyNames.TryGetValue(typeFullName, out assemblyName))
            {
                return typeFullName + ", " + assemblyName;
            }
            else
            {
                // Lines for other types are kept exactly, including any surrounding whitespace.
                return originalString;
            }

        }

        internal static void AddLicxEntry(Project project, string licFilePath, string assemblyName, string licxEntry, bool checkReference)
        {
            // Only these two project object kinds are handled; when both casts fail, nothing is
            // written.
            var vsProject = project.Object as VSLangProj.VSProject;
            var webSite = project.Object as VsWebSite.VSWebSite;
            if (webSite != null && webSite.References != null)
            {
                // Reference names are compared exactly with the simple name; with checkReference
                // false the check is skipped and the line is always written.
                if (!checkReference || webSite.References.Cast<VsWebSite.AssemblyReference>().Any(reference => reference.Name == assemblyName))
                {
                    webSite.WaitUntilReady();
                    // FileMode.Append creates the file if needed and writes at its end, so earlier
                    // lines are kept.
                    using (var fileStream = new FileStream(licFilePath, FileMode.Append))
                    {
                        using (var fw = new StreamWriter(fileStream))
                        {
                            fw.WriteLine(licxEntry);
                        }
                    }
                    return;
                }
            }
            // A web site that lacks the reference does not return above but falls through to this
            // check.
            if (vsProject != null && vsProject.References != null)
            {
                if (!checkReference || vsProject.References.Cast<VSLangProj.Reference>().Any(reference => reference.Name == assemblyName))
                {
                    using (var fileStream = new FileStream(licFilePath, FileMode.Append))
                    {
                        using (var fw = new StreamWriter(fileStream))
                        {
                            fw.WriteLine(licxEntry);
                        }
                    }
                }
            }
        }

        internal static string FindFileInProject(Project project, string fileName)
	    {
            string result = null;
            // The anonymous visitor records the first matching path and returns false to stop the
            // walk.
            VisitAllNonFolderProjectItems(project, delegate(ProjectItem item)
            {
                string filePath = item.FileNames[0];
                if (filePath.EndsWith(fileName, StringComparison.InvariantCultureIgnoreCase))
                {
                    result = filePath;
                    return false;
                }
                return true;
            });
            return result;
	    }

        private static void VisitAllNonFolderProjectItems(Project projectToVisit, ProjectItemsVisitor visitor)
        {
            // One flag is shared by reference across every recursion level, so a stop requested
            // inside a nested folder also ends the loops of all enclosing folders.
            bool stopTraversal = false;
            VisitAllNonFolderProjectItems(projectToVisit.ProjectItems, visitor, ref stopTraversal);
        }

        private static bool IsFolderKind(string itemKind)
        {
            return itemKind == Constants.vsProjectItemKindVirtualFolder || itemKind == Constants.vsProjectItemKindPhysicalFolder;
        }

        private static void VisitAllNonFolderProjectItems(ProjectItems projectItems, ProjectItemsVisitor visitor, ref bool stopTraversal)
        {
            if (projectItems == null) return;
            foreach (ProjectItem item in projectItems)
            {
                if (stopTraversal) return;
                // Items whose Properties are null are skipped along with anything beneath them.
                if (item.Properties != null)
                {
                    // Folders are walked into but never passed to the visitor.
                    if (IsFolderKind(item.Kind))
                    {
                        VisitAllNonFolderProjectItems(item.ProjectItems, visitor, ref stopTraversal);
                    }
                    else if (!visitor(item))
                    {
                        stopTraversal = true;
                    }
                }
            }
        }

        /// <summary>
        /// The visitor returns true to keep walking and false to stop the whole traversal.
        /// </summary>
        private delegate bool ProjectItemsVisitor(ProjectItem item);
    }
}
