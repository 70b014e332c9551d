/*
 * Rewrites clr-namespace mappings in XAML project items whose assemblies
 * ConvertProjectTask.MapAssembly renames, also renaming the old namespace prefix inside them.
 * CreateXamlFile reads the file once to see whether ProcessContent would change it and builds a
 * wrapper only then; Modify later saves the item, reads the file again, applies the same transform
 * and writes it back. Child items are saved but not changed, and no code processor from the
 * context is used.
 */
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms.Design;
using EnvDTE;

namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
    internal class XamlFile : IConvertableProjectItem
    {
        private readonly string _projectItemFileName;
        private readonly ProjectItem _projectItem;
        /// <summary>
        /// First file name of each entry in _childItems, kept in the same order.
        /// </summary>
        private readonly System.Collections.Generic.IList<string> _childFiles;
        private readonly System.Collections.Generic.IList<ProjectItem> _childItems;
        private readonly Encoding _encodingToWrite;

        /// <summary>
        /// ProcessContent swaps OldNamespace for NewNamespace inside the namespace part of a
        /// mapping; string.Replace changes every occurrence, not only a leading one.
        /// </summary>
        public const string OldNamespace = "DataDynamics.QuaveRen";
        public const string NewNamespace = "GrapeCity.QuaveRen";

        /// <summary>
        /// Returns null unless the file name ends with .xaml, case-insensitive, and its current
        /// text would change under ProcessContent; that check opens the file, so IO errors from
        /// NeedUpdate surface here.
        /// </summary>
        public static XamlFile CreateXamlFile(ProcessingMode processingMode, ProjectItem codeItem, IUIService uiService, Encoding encodingToWrite)
        {
            var fileName = codeItem.FileNames[0];
            if (!Path.GetFileName(fileName).EndsWith(".XAML", System.StringComparison.InvariantCultureIgnoreCase))
            {
                return null;
            }

            if (NeedUpdate(fileName))
            {
                return new XamlFile(processingMode, codeItem, uiService, encodingToWrite);
            }

            return null;
        }

        public XamlFile(ProcessingMode processingMode, ProjectItem codeItem, IUIService uiService, Encoding encodingToWrite)
        {
            _childFiles = new System.Collections.Generic.List<string>();
            _childItems = new System.Collections.Generic.List<ProjectItem>();

            _projectItem = codeItem;
            _projectItemFileName = _projectItem.FileNames[0];
            _encodingToWrite = encodingToWrite;

            // Children come only from ProjectItems; there is no related-files fallback as in
            // WebFile.
            if (_projectItem.ProjectItems != null)
            {
                foreach (ProjectItem childFile in _projectItem.ProjectItems)
                {
                    _childItems.Add(childFile);
                    _childFiles.Add(childFile.FileNames[0]);
                }
            }
        }

        public void Dispose()
        {
        }

        public Project ContainingProject
        {
            get
            {
                return _projectItem.ContainingProject;
            }
        }

        public string MainFile
        {
            get
            {
                return _projectItemFileName;
            }
        }

        public System.Collections.Generic.IList<string> ChildFiles
        {
            get
            {
                return _childFiles;
            }
        }

        /// <summary>
        /// Saves the item, rewrites its file through ProcessContent, then saves each child; always
        /// returns true, and child files are only saved, not transformed.
        /// </summary>
        public bool Modify(IConvertationContext context)
        {
            // Flushing the open editor or unsaved changes first keeps the read below from missing
            // them.
            if (_projectItem.Document != null)
            {
                _projectItem.Document.Close(vsSaveChanges.vsSaveChangesYes);
            }
            else if (!_projectItem.Saved)
            {
                _projectItem.Save(string.Empty);
            }

            string content;
            using (var stream = new FileStream(_projectItemFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                using (var reader = ARReportConverter.CreateStreamReader(stream))
                {
                    content = reader.ReadToEnd();
                }
            }

            content = ProcessContent(content);

            // FileMode.Create truncates the file before it is written in _encodingToWrite.
            using (var stream = new FileStream(_projectItemFileName, FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                using (var writer = new StreamWriter(stream, _encodingToWrite))
                {
                    writer.Write(content);
                }
            }

            foreach (var childItem in _childItems)
            {
                if (childItem.Document != null)
                {
                    childItem.Document.Close(vsSaveChanges.vsSaveChangesYes);
                }
                else if (!childItem.Saved)
                {
                    childItem.Save(string.Empty);
                }
            }

            return true;
        }

        public override string ToString()
        {
            return _projectItemFileName;
        }

        public string GetDisplayName()
        {
            return _projectItemFileName;
        }

        /// <summary>
        /// Always false, whatever the processing mode.
        /// </summary>
        public bool CanBeSkipped
        {
            get { return false; }
        }

        /// <summary>
        /// Pure text transform, also used by NeedUpdate. A mapping changes only when MapAssembly
        /// returns a non-empty name, and then both the namespace prefix and the assembly are
        /// replaced. For example, clr-namespace:DataDynamics.QuaveRen.X;assembly=A" becomes
        /// clr-namespace:GrapeCity.QuaveRen.X;assembly=M(A)".
        /// </summary>
        internal static string ProcessContent(string content)
        {
            // Both groups accept only letters, digits, underscore and dot, and lazy matching stops
            // at the first following double quote; a mapping with any other character,
            // single-quoted, or lacking an assembly part is not matched. For example
            // clr-namespace:A.B;assembly=C" matches, but clr-namespace:A-B;assembly=C" does not.
            var regexXamlNamespace = new Regex("clr-namespace:(?<namespace>[A-Za-z0-9_\\.]*?);assembly=(?<assembly>[A-Za-z0-9_\\.]*?)(?:\")");
            var matches = regexXamlNamespace.Matches(content);
            // Matches come from the original text while replacements go into content; since
            // string.Replace swaps every copy, a repeated mapping is rewritten by its first match
            // and later identical matches find nothing left to replace.
            foreach (Match match in matches)
            {
                if (match.Success)
                {
                    var reportNamespace = match.Result("${namespace}");
                    if (!string.IsNullOrEmpty(reportNamespace))
                    {
                        var oldAssembly = match.Result("${assembly}");
                        if (!string.IsNullOrEmpty(oldAssembly))
                        {
                            // A null or empty result from MapAssembly leaves the mapping
                            // untouched, even if its namespace contains OldNamespace.
                            var newAssembly = ConvertProjectTask.MapAssembly(oldAssembly);
                            if (!string.IsNullOrEmpty(newAssembly))
                            {
                                var oldStatement = match.ToString();
                                // The namespace and assembly parts are rebuilt separately so that
                                // renaming one cannot disturb the other.
                                var newStatement = "clr-namespace:" + reportNamespace.Replace(OldNamespace, NewNamespace) + ";assembly=" + newAssembly + "\"";
                                content = content.Replace(oldStatement, newStatement);
                            }
                        }
                    }
                }
            }

            return content;
        }

        /// <summary>
        /// Reads the file with the same reader as Modify and reports whether ProcessContent would
        /// change it, by ordinal string comparison; open or read errors propagate to the caller.
        /// </summary>
        private static bool NeedUpdate(string filePath)
        {
            string content;
            using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                using (var reader = ARReportConverter.CreateStreamReader(stream))
                {
                    content = reader.ReadToEnd();
                }
            }

            var changedContent = ProcessContent(content);
            return content != changedContent;
        }
    }
}
