/*
 * Rewrites XAML files in a Visual Studio project so that their clr-namespace mappings use the new
 * namespace prefix and an assembly name looked up through the converter's assembly maps.
 * CreateXamlFile accepts only .xaml items whose text would change under ProcessContent. Modify
 * then closes or saves the item, reads the file, rewrites it and writes it back in the chosen
 * encoding, and finally closes or saves each child item. Child items are captured once, in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms.Design;
using EnvDTE;
using VSLangProj;

namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
    internal class XamlFile : IConvertableProjectItem, IDisposable
    {
        public const string OldNamespace = "DataDynamics.QuaveRen";
        public const string NewNamespace = "GrapeCity.QuaveRen";

        private readonly string _projectItemFileName;
        private readonly ProjectItem _projectItem;
        private readonly ProcessingMode _processingMode;
        private readonly IList<string> _childFiles;
        private readonly IList<ProjectItem> _childItems;
        private readonly Encoding _encodingToWrite;

        public static XamlFile CreateXamlFile(ProcessingMode processingMode, ProjectItem codeItem, IUIService uiService, Encoding encodingToWrite)
        {
            // EnvDTE file name indices start at 1, so this is the item's first file path.
            string file = codeItem.get_FileNames(1);
            string fileName = Path.GetFileName(file);

            // The check ignores case, so "Page.xaml" and "Page.XAML" both pass; any other item
            // yields null without its file being read.
            if (!fileName.EndsWith(".XAML", StringComparison.InvariantCultureIgnoreCase))
                return null;

            // Items whose text the rewrite would leave unchanged get null, so their files are
            // never opened for writing.
            return NeedUpdate(file) ? new XamlFile(processingMode, codeItem, uiService, encodingToWrite) : null;
        }

        public XamlFile(ProcessingMode processingMode, ProjectItem codeItem, IUIService uiService, Encoding encodingToWrite)
        {
            _childFiles = new List<string>();
            _childItems = new List<ProjectItem>();
            _projectItem = codeItem;
            _projectItemFileName = _projectItem.get_FileNames(1);
            _processingMode = processingMode;
            _encodingToWrite = encodingToWrite;

            if (_projectItem.ProjectItems != null)
                foreach (ProjectItem item in _projectItem.ProjectItems)
                {
                    _childItems.Add(item);
                    _childFiles.Add(item.get_FileNames(1));
                }
        }

        public void Dispose()
        {
        }

        public Project ContainingProject => _projectItem.ContainingProject;

        public string MainFile => _projectItemFileName;

        public IList<string> ChildFiles => _childFiles;

        public bool Modify(IConvertationContext context)
        {
            // Closes the editor copy, prompting about unsaved edits, or saves the item before the
            // read below. The text read from disk is then the item's latest state.
            if (_projectItem.Document != null)
                _projectItem.Document.Close(vsSaveChanges.vsSaveChangesPrompt);
            else if (!_projectItem.Saved)
                _projectItem.Save(string.Empty);

            string content;
            using (FileStream stream = new FileStream(_projectItemFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (StreamReader reader = ARReportConverter.CreateStreamReader(stream))
                content = reader.ReadToEnd();

            content = ProcessContent(content);

            // FileMode.Create truncates the file, so the new text fully replaces the old even when
            // it is shorter.
            using (FileStream stream = new FileStream(_projectItemFileName, FileMode.Create, FileAccess.Write, FileShare.Read))
            using (StreamWriter writer = new StreamWriter(stream, _encodingToWrite))
                writer.Write(content);

            foreach (ProjectItem item in _childItems)
            {
                if (item.Document != null)
                    item.Document.Close(vsSaveChanges.vsSaveChangesPrompt);
                else if (!item.Saved)
                    item.Save(string.Empty);
            }

            // Always reports success; a failed read or write surfaces as an exception instead.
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
        /// The converter may never leave this item out.
        /// </summary>
        public bool CanBeSkipped => false;

        internal static string ProcessContent(string content)
        {
            // Both names are matched lazily up to the closing quote, which is part of the match.
            // For example, clr-namespace:DataDynamics.QuaveRen.Foo;assembly=Abc" captures
            // namespace DataDynamics.QuaveRen.Foo and assembly Abc.
            Regex regex = new Regex("clr-namespace:(?<namespace>[A-Za-z0-9_\\.]*?);assembly=(?<assembly>[A-Za-z0-9_\\.]*?)(?:\")");

            foreach (Match match in regex.Matches(content))
            {
                if (!match.Success)
                    continue;
                string @namespace = match.Result("${namespace}");
                if (string.IsNullOrEmpty(@namespace))
                    continue;
                string categoryName = match.Result("${assembly}");
                if (string.IsNullOrEmpty(categoryName))
                    continue;
                // The first map is tried before the second. If neither yields a name, the match is
                // left untouched, even when it contains the old prefix.
                string assemblyName = ConvertProjectTask.MapSLAssembly(categoryName);
                if (string.IsNullOrEmpty(assemblyName))
                {
                    assemblyName = ConvertProjectTask.MapAssembly(categoryName);
                    if (string.IsNullOrEmpty(assemblyName))
                        continue;
                }
                string oldResult = match.ToString();
                // With Abc mapped to Xyz, the example becomes
                // clr-namespace:GrapeCity.QuaveRen.Foo;assembly=Xyz" with its trailing quote.
                string newResult = oldResult.Replace(OldNamespace, NewNamespace).Replace("ssembly=" + categoryName, "ssembly=" + assemblyName);
                // String.Replace rewrites every copy of the matched text, so duplicate
                // declarations all change in one step.
                content = content.Replace(oldResult, newResult);
            }

            return content;
        }

        private static bool NeedUpdate(string filePath)
        {
            string content;
            using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (StreamReader reader = ARReportConverter.CreateStreamReader(stream))
                content = reader.ReadToEnd();

            // Any difference between the original and rewritten text means the file needs
            // updating.
            return content != ProcessContent(content);
        }
    }
}
