/*
 * Wraps a C# or Visual Basic project item and its nested items as one conversion unit.
 * CreateCodeFile reads each file's text and builds an instance only when an old namespace string
 * appears, or when the script updater's textual or implicit-assignment rewrites would change the
 * text; otherwise it returns null. Modify later closes or saves every item, main file first, and
 * hands each one to the project's code processor. The textual flag found during creation decides
 * two things: whether the unit may be skipped, and whether open editors are closed.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms.Design;
using EnvDTE;
using GrapeCity.QuaveRen.General;
using System;
using GrapeCity.QuaveRen.Web.Design;

namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
    class CodeFile : IConvertableProjectItem, IDisposable
    {
        private readonly string _projectItemFileName;

        private readonly ProjectItem _projectItem;

        private readonly ProcessingMode _processingMode;

        private readonly bool _requiredTextualReplacements;

        private readonly IList<string> _childFiles = new List<string>();

        private readonly IList<ProjectItem> _allItems = new List<ProjectItem>();

        #region Ctors

        /// <summary>
        /// The main file is checked first and returns an instance at once if it needs work. Only
        /// then are nested items checked, and the first one that needs work decides the instance.
        /// Example: a clean form file with a designer child that the textual rewrite would change
        /// gives a CodeFile whose textual flag is true. Files with any other extension always get
        /// null.
        /// </summary>
        public static CodeFile CreateCodeFile(ProcessingMode processingMode, ProjectItem codeItem, IUIService uiService, Encoding encodingToWrite)
        {
            var filePath = codeItem.FileNames[0];
            var fileName = Path.GetFileName(filePath);

            bool isCsFile, isVbFile;
            if ((isCsFile = fileName.EndsWith(".CS", StringComparison.InvariantCultureIgnoreCase)) ||
                (isVbFile = fileName.EndsWith(".VB", StringComparison.InvariantCultureIgnoreCase)))
            {
                bool isWebSite = ProjectReferenceHelper.IsWebSiteProject(codeItem.ContainingProject);
                bool hasOldNamespaces, hasStrykerNamespaces, requiredTextualReplacements;
                CheckNamespaces(filePath, out hasOldNamespaces, out hasStrykerNamespaces,
                           out requiredTextualReplacements);

                bool requiredRegexReplacements;
                CheckImplicitAssignments(filePath, out requiredRegexReplacements);

                // The second namespace string counts only in web site projects; in any other
                // project kind it doesn't trigger conversion on its own.
                hasStrykerNamespaces = hasStrykerNamespaces && isWebSite;

                if (hasOldNamespaces || hasStrykerNamespaces || requiredTextualReplacements || requiredRegexReplacements)
                {
                    return new CodeFile(processingMode, requiredTextualReplacements, codeItem, uiService, encodingToWrite);
                }
                else
                {
                    if (codeItem.ProjectItems != null)
                    {
                        foreach (object o in codeItem.ProjectItems)
                        {
                            filePath = ((ProjectItem)o).FileNames[0];
                            CheckNamespaces(filePath, out hasOldNamespaces, out hasStrykerNamespaces, out requiredTextualReplacements);
                            CheckImplicitAssignments(filePath, out requiredRegexReplacements);

                            hasStrykerNamespaces = hasStrykerNamespaces && isWebSite;

                            if (hasOldNamespaces || hasStrykerNamespaces || requiredTextualReplacements || requiredRegexReplacements)
                            {
                                return new CodeFile(processingMode, requiredTextualReplacements, codeItem, uiService, encodingToWrite);
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// _allItems holds the main item and then each nested item, which is the order Modify
        /// processes them in. Nested items are recorded only one level deep.
        /// </summary>
        public CodeFile(ProcessingMode processingMode, bool requiredTextualReplacements, ProjectItem codeItem, IUIService uiService, Encoding encodingToWrite)
        {
            _projectItem = codeItem;
            _projectItemFileName = _projectItem.FileNames[0];
            _processingMode = processingMode;
            _requiredTextualReplacements = requiredTextualReplacements;

            _allItems.Add(_projectItem);

            if (_projectItem.ProjectItems != null)
                foreach (ProjectItem item in _projectItem.ProjectItems)
                {
                    _allItems.Add(item);
                    _childFiles.Add(item.FileNames[0]);
                }
        }
        #endregion

        public void Dispose()
        {
        }

        public Project ContainingProject
        {
            get { return _projectItem.ContainingProject; }
        }

        public string MainFile
        {
            get { return _projectItemFileName; }
        }

        public IList<string> ChildFiles
        {
            get { return _childFiles; }
        }

        /// <summary>
        /// Returns false, with nothing saved or closed, when the context has no code processor for
        /// this project. Otherwise each item is closed with a prompt, so the user can keep edits,
        /// when it is open and either full update or textual rewrites apply; in every other case it
        /// is saved if it has unsaved changes. The code processor then runs on the item either way.
        /// </summary>
        public bool Modify(IConvertationContext context)
        {
            var codeProcessor = context.FindCodeProcessor(ContainingProject);
            if (codeProcessor == null)
                return false;

            foreach (var item in _allItems)
            {
                if (null != item.Document &&
                    (_processingMode == ProcessingMode.FullUpdate || _requiredTextualReplacements))
                {
                    item.Document.Close(vsSaveChanges.vsSaveChangesPrompt);
                }
                else
                {
                    if (!item.Saved)
                    {
                        item.Save();
                    }
                }
                codeProcessor.ModifyCode(item, _processingMode);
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
        /// True only when the mode is not full update and no textual rewrite was found, which is
        /// the same case in which Modify saves items instead of closing them.
        /// </summary>
        public bool CanBeSkipped
        {
            get
            {
                return (_processingMode != ProcessingMode.FullUpdate) && !_requiredTextualReplacements;
            }
        }

        /// <summary>
        /// Reads the whole file through the converter's stream reader, and FileShare.Read lets
        /// other readers keep the file open. The textual flag is true whenever MinTextualUpdate
        /// would return text that differs in any way.
        /// </summary>
        private static void CheckNamespaces(string filePath, out bool hasOldNamespaces, out bool hasStrykerNamespaces, out bool requiredTextualReplacements)
        {
            string code;
            using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (StreamReader sr = ARReportConverter.CreateStreamReader(fileStream))
            {
                code = sr.ReadToEnd();
            }

            hasOldNamespaces = code.Contains("DataDynamics.QuaveRen");
            hasStrykerNamespaces = code.Contains("DataDynamics.Reports");
            requiredTextualReplacements = (code != ScriptUpdater.MinTextualUpdate(code));

        }

        /// <summary>
        /// Reads the file the same way as CheckNamespaces; the flag is true when
        /// UpdateImplicitAssignments would change the text.
        /// </summary>
        private static void CheckImplicitAssignments(string filePath, out bool requiredRegexReplacements)
        {
            string code;
            using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (StreamReader sr = ARReportConverter.CreateStreamReader(fileStream))
            {
                code = sr.ReadToEnd();
            }

            requiredRegexReplacements = (code != ScriptUpdater.UpdateImplicitAssignments(code));
        }
    }
}
