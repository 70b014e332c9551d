/*
 * Rewrites a report definition file in place so that the text of its Code elements uses the
 * renamed namespaces. Modify loads the whole XML document through a reader from ARReportConverter,
 * closes the read stream, then recreates the same file and saves the document with indentation and
 * the encoding given to the constructor.
 */
namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Windows.Forms.Design;
    using System.Xml;
    using EnvDTE;

    internal class RdlxReport : IConvertableProjectItem
    {
        private readonly ProjectItem _projectItem;
        private readonly string _projectItemFileName;
        private readonly Encoding _encodingToWrite;
        public RdlxReport(ProjectItem codeItem, IUIService uiService, Encoding encodingToWrite)
        {
            _projectItem = codeItem;
            // The first file name of the project item is taken as the report path and is used both
            // as the display name and as the main file.
            _projectItemFileName = _projectItem.FileNames[0];
            _encodingToWrite = encodingToWrite;
        }

        public void Dispose()
        {
        }

        public string GetDisplayName()
        {
            return _projectItemFileName;
        }

        public bool CanBeSkipped => false;
        public Project ContainingProject => _projectItem.ContainingProject;

        public string MainFile => _projectItemFileName;

        public IList<string> ChildFiles
        {
            get
            {
                return new string[0];
            }
        }

        public bool Modify(IConvertationContext context)
        {
            var xmlDoc = new XmlDocument();
            using (var reportStream1 = new FileStream(_projectItemFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var sr = ARReportConverter.CreateStreamReader(reportStream1))
            {
                xmlDoc.Load(sr);
                // Only children of the document's top-level nodes are checked, so a Code element
                // directly under the root is rewritten but one nested deeper is left unchanged.
                foreach (XmlNode parentNode in xmlDoc.ChildNodes)
                {
                    foreach (XmlNode codeNode in parentNode.ChildNodes)
                    {
                        if (codeNode.Name == "Code")
                        {
                            codeNode.InnerText = ProcessContent(codeNode.InnerText);
                        }
                    }
                }
            }
            // The read streams are closed before FileMode.Create truncates the file, so the report
            // is never open for reading and writing at once.
            using (var reportStream2 = new FileStream(_projectItemFileName, FileMode.Create, FileAccess.Write, FileShare.Read))
            using (XmlWriter writer = XmlWriter.Create(reportStream2, new XmlWriterSettings { Indent = true, NewLineHandling = NewLineHandling.Entitize, Encoding = _encodingToWrite }))
            {
                xmlDoc.Save(writer);
            }
            // Returns true whenever it finishes; load or save errors surface as exceptions
            // instead.
            return true;
        }

        private string ProcessContent(string content)
        {
            // Plain substring replacement, applied in this order: for example
            // DataDynamics.Reports.ReportObjectModel.Field becomes
            // GrapeCity.QuaveRen.PageReportModel.Field.
            return content
                .Replace("DataDynamics.Reports.Expressions.Remote.GlobalDataTypes.", "GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes.")
                .Replace("DataDynamics.Reports.ReportObjectModel.", "GrapeCity.QuaveRen.PageReportModel.");
        }
    }
}
