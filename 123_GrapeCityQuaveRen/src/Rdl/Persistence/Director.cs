/*
 * Reads a report from RDL XML and writes one back out through namespace-specific surrogates. When
 * reading, a file is opened as a text reader and wrapped in an XmlTextReader with no resolver. The
 * root element's namespace URI is captured first and used to build a Manager. The Manager and a
 * ManagedXmlReader then go to the core overload, which checks the root and asks the Manager's
 * surrogate registry to read it. When writing, a UTF-8 tab-indented XmlTextWriter is opened on the
 * file. The "Report" surrogate for the chosen namespace writes the report.
 */
namespace GrapeCity.QuaveRen.Rdl.Persistence
{
    using AssemblyResources;
    using GrapeCity.QuaveRen.PageReportModel;
    using Import;
    using System;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Xml;

    internal sealed class Director
    {
        /// <summary>
        /// Passed to every Manager this class creates; null when the parameterless constructor is
        /// used.
        /// </summary>
        private readonly IReportComponentFactory _componentFactory;
        /// <summary>
        /// Set only by the three-argument constructor, otherwise null; it reaches the Manager built
        /// for reading, while writing always passes null.
        /// </summary>
        private readonly ImportOptions _importOptions;

        #region ctors

        /// <summary>
        /// Initializes a new instance of the <see cref="Director"/> class.
        /// </summary>
        public Director()
            : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Director"/> class.
        /// </summary>
        /// <param name="componentFactory">A factory for import of report items wich must be implement <see cref="IReportComponentFactory" />.</param>
        public Director(IReportComponentFactory componentFactory)
        {
            _componentFactory = componentFactory;
        }

        public Director(IReportComponentFactory componentFactory, ImportOptions import)
        {
            _componentFactory = componentFactory;
            _importOptions = import;
        }

        #endregion

        #region Public Methods

        #region Deserialization

        /// <summary>
        /// Core read step: validates the arguments and the root element, then lets the surrogate
        /// registered for the root's local name and namespace build the object graph.
        /// </summary>
        internal Report DeserializeRoot(Manager manager, ManagedXmlReader reader)
        {
            if (manager == null)
            {
                throw new ArgumentNullException(nameof(manager));
            }
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }
            if (!reader.IsStartElement())
            {
                throw new ArgumentException("Must be positioned on a start element to begin.", nameof(reader));
            }

            // Name includes any prefix and is lower-cased with the invariant culture, so "Report"
            // and "REPORT" pass while a prefixed root such as "r:Report" does not.
            if (reader.Name.ToLower(CultureInfo.InvariantCulture) != "report")
            {
                throw new PersistenceException(PersistenceException.ErrorCodes.UnrecognizedFileFormat, Resources.UnrecognizedFileFormat);
            }

            object report = null;
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element)
            {
                // The surrogate lookup below is keyed by namespace, so a root with no namespace is
                // rejected before any lookup happens.
                if (reader.NamespaceURI.Length == 0)
                {
                    throw new PersistenceException(PersistenceException.ErrorCodes.MissingNamespaceURI, Resources.MissingNamespaceUri);
                }

                // The result is cast to Report on return, so a surrogate returning another type
                // causes an InvalidCastException there.
                report = manager.Surrogates.GetSurrogate(reader.LocalName, reader.NamespaceURI).Read(reader);
            }
            return (Report) report;
        }

        public Report DeserializeRoot(TextReader textReader)
        {
            if (textReader == null) throw new ArgumentNullException(nameof(textReader));

            var xmlReader = new XmlTextReader(textReader);
            // With a null resolver, external resources such as DTDs are not fetched while parsing.
            xmlReader.XmlResolver = null;
            var namespaceUri = String.Empty;
            // IsStartElement moves past the XML declaration and whitespace, so the namespace comes
            // from the root element; if there is no start element, the URI stays empty and the
            // core overload throws ArgumentException.
            if (xmlReader.IsStartElement())
            {
                namespaceUri = xmlReader.NamespaceURI;
            }

            var manager = new Manager(_componentFactory, namespaceUri, null, null, _importOptions);
            var reader = new ManagedXmlReader(xmlReader, manager);
            return DeserializeRoot(manager, reader);
        }

        public Report DeserializeRoot(FileInfo file)
        {
            if (file == null) throw new ArgumentNullException(nameof(file));

            // Disposing the StreamReader also closes the file stream it wraps.
            using (TextReader reader = new StreamReader(file.OpenRead()))
            {
                return DeserializeRoot(reader);
            }
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Returns true on success; any failure surfaces as an exception instead. FileMode.Create
        /// overwrites an existing file.
        /// </summary>
        public bool SerializeRoot(Report reportRoot, FileInfo file)
        {
            if (file == null) throw new ArgumentNullException(nameof(file));
            if (reportRoot == null) throw new ArgumentNullException(nameof(reportRoot));

            var writer = new XmlTextWriter(file.Open(FileMode.Create), Encoding.UTF8);
            writer.Formatting = Formatting.Indented;
            writer.Indentation = 1;
            writer.IndentChar = '\t';
            // The declaration is written as a processing instruction before the root element is
            // emitted.
            writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
            this.SerializeRoot(reportRoot, writer);
            writer.Close();

            return true;
        }

        public void SerializeRoot(Report report, XmlWriter writer)
        {
            string namespaceUri = string.Empty;
            // A report with at least one section is written with the Ar2023_08 namespace; a report
            // with no sections gets an empty namespace URI.
            if (report.ReportSections.Count > 0)
                namespaceUri = RdlTools.GetRdlNamespaceUri(NamespaceUriIdentifier.Ar2023_08);
            var manager = new Manager(_componentFactory, namespaceUri, null, null, null);
            manager.Surrogates.GetSurrogate("Report", manager.NamespaceUri).Write(report, writer);
        }

        #endregion

        #endregion
    }
}
