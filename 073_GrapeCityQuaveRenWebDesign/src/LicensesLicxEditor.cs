/*
 * Keeps a project's licenses.licx in step with the current reporting assemblies. EditLicx finds or
 * creates the file and rewrites known entries to the current assembly full names. It then appends
 * any missing entry through AddLicxEntry. AddLicxEntry first tries the website-project path and
 * falls back to the VSProject reference list, optionally requiring a matching reference before
 * writing. Errors are reported to the project instead of being thrown.
 */
using GrapeCity.QuaveRen.Web.Design.Tools;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using VSLangProj;
using VsWebSite;

namespace GrapeCity.QuaveRen.Web.Design
{
    /// <summary>
    /// A class that edits the licenses.licx file of a project.
    /// </summary>
    public static class LicensesLicxEditor
    {
        /// <summary>
        /// Edits the licenses.licx file in the given project.
        /// </summary>
        /// <param name="project">The EnvDTE project.</param>
        public static void EditLicx(EnvDTE.Project project)
        {
            // The public overload always requires a matching reference before an entry is
            // appended.
            EditLicx(project, true);
        }

        internal static void EditLicx(EnvDTE.Project project, bool checkReferences)
        {
            try
            {
                var licenseLicxFile = project.FindFile("licenses.licx");
                if (String.IsNullOrEmpty(licenseLicxFile))
                {
                    var file = project.Properties.GetPropertyValueSafe("FullPath");
                    if (!new DirectoryInfo(file).Exists)
                        return;
                    licenseLicxFile = Path.Combine(file, "licenses.licx");
                    try
                    {
                        // Disposing the stream returned by File.Create releases the new empty file
                        // before it is added to the project and later read and written.
                        File.Create(licenseLicxFile).Dispose();
                        project.ProjectItems?.AddFromFile(licenseLicxFile);
                    }
                    catch (Exception e)
                    {
                        project.ReportError("QuaveRen could not add a new licenses.licx file. Additional Information:\n" + e.Message);
                        return;
                    }
                }

                if (string.IsNullOrEmpty(licenseLicxFile))
                    return;

                string[] oldrefs;
                try
                {
                    oldrefs = File.ReadAllLines(licenseLicxFile);
                }
                catch (IOException)
                {
                    // An unreadable file is treated as empty, so all entries are then added as
                    // missing.
                    oldrefs = new string[0];
                }

                // Keys ignore case, so the lookup in GetUpdatedReferenceString matches type names
                // regardless of casing.
                var typeAssemblyNames = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase)
                {
                    { "GrapeCity.QuaveRen.SectionReport", AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen")},
                    { "GrapeCity.QuaveRen.PageReport",  AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen")},
                    { "GrapeCity.QuaveRen.Export.Pdf.Section.PdfExport",  AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Export.Pdf")}
                };
                // Packages.WebViewer keeps a null Name when no matching .nupkg was found, and in
                // that case no WebViewer entry is managed.
                if (Packages.WebViewer.Name != null)
                    typeAssemblyNames["GrapeCity.QuaveRen.Web.WebViewer"] = AssemblyNames.GetAssemblyFullName(Packages.WebViewer.Name, Packages.WebViewer.AssemblyVersion);
                // For example, an existing line starting with "GrapeCity.QuaveRen.SectionReport, "
                // followed by any assembly text is replaced by that type name plus the current
                // full name; other lines stay as they were.
                var newrefs = GetUpdatedReferencesStrings(oldrefs, typeAssemblyNames);
                File.WriteAllLines(licenseLicxFile, newrefs);
                foreach (var item in typeAssemblyNames)
                {
                    // This is an exact whole-line match against the rewritten lines, so an entry
                    // counts as present only in its current form.
                    if (!newrefs.Contains($"{item.Key}, {item.Value}"))
                    {
                        // The text before the first comma of the full name is the assembly name
                        // that references are matched against.
                        string assemblyName = item.Value.Split(',')[0].Trim();
                        AddLicxEntry(project, licenseLicxFile, assemblyName, $"{item.Key}, {item.Value}",
                            checkReferences);
                    }
                }
            }
            catch (Exception e)
            {
                project.ReportError("QuaveRen could not edit your licenses.licx file. Additional Information:\n" + e.Message);
            }
        }

        private static string[] GetUpdatedReferencesStrings(string[] oldRefs, IDictionary<string, string> typeAssemblyNames)
        {

            // The HashSet drops blank lines and any exact duplicates left after rewriting, such as
            // two old versions of one entry that now read the same.
            var result = new HashSet<string>();
            foreach (var stringName in oldRefs)
            {
                if (stringName.Trim().Length != 0)
                {
                    result.Add(GetUpdatedReferenceString(stringName, typeAssemblyNames));
                }
            }
            return result.ToArray();
        }

        private static string GetUpdatedReferenceString(string originalString, IDictionary<string, string> typeAssemblyNames)
        {

            // The type name is the trimmed text before the first comma; a line with no comma
            // yields the whole trimmed line.
            string value, typeName = originalString.Split(',')[0].Trim();
            if (typeAssemblyNames.TryGetValue(typeName, out value))
            {
                return $"{typeName}, {value}";
            }

            // Lines whose type is not in the map are returned verbatim, without trimming.
            return originalString;
        }

        /// <summary>
        /// Adds a certain licensing string to the licenses.licx file.
        /// </summary>
        /// <param name="project">The current project.</param>
        /// <param name="licFilePath">The path to the file to edit.</param>
        /// <param name="assemblyName">The name of either a project or a package reference to check in order to determine whether the given licensing string should be added.</param>
        /// <param name="licxEntry">String to add to the licenses.licx file.</param>
        /// <param name="checkReference">Indicated whether the proccess of adding the licensing entries should check for the reference in order to add or not to add the string</param>
        public static void AddLicxEntry(EnvDTE.Project project, string licFilePath, string assemblyName, string licxEntry, bool checkReference)
        {
            try
            {
                // A FileNotFoundException from the website attempt is ignored, and the VSProject
                // path below is tried instead.
                if (AddLicxEntryToWebSite(project, licFilePath, assemblyName, licxEntry, checkReference))
                    return;
            }
            catch (FileNotFoundException) { }
            var references = (project.Object as VSProject)?.References;
            if (references == null)
                return;
            // When checkReference is false, the entry is appended without looking at references.
            if (checkReference && !references.Cast<Reference>().Any(reference => reference.Name == assemblyName))
                return;
            // FileMode.Append adds the line at the end of the file and creates the file if it is
            // absent.
            using (var fs = new FileStream(licFilePath, FileMode.Append))
            using (var sw = new StreamWriter(fs))
            {
                sw.WriteLine(licxEntry);
            }
        }

        private static bool AddLicxEntryToWebSite(EnvDTE.Project project, string licFilePath, string assemblyName, string licxEntry, bool checkReference)
        {
            VSWebSite webSite;
            // A false result means nothing was written, which lets AddLicxEntry try the VSProject
            // path.
            if ((webSite = project.Object as VSWebSite) == null || webSite.References == null)
                return false;
            if (checkReference && !webSite.References.Cast<AssemblyReference>().Any(reference => reference.Name == assemblyName))
                return false;

            // The website is waited on until it is ready before the file is appended to.
            webSite.WaitUntilReady();
            using (var fs = new FileStream(licFilePath, FileMode.Append))
            using (var sw = new StreamWriter(fs))
            {
                sw.WriteLine(licxEntry);
            }
            return true;
        }
    }
}
