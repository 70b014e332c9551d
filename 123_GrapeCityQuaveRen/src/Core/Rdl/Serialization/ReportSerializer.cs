using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.QuaveRen.Rdl.Import;
using GrapeCity.QuaveRen.Rdl.Persistence;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	using Resources = GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources;

	/// <summary>
	/// Represents a class that can read and write PageReportModel objects from and to an XML representation.
	/// To read the contents of an RDL file, use the 
	/// <para><see cref="DeserializeRoot(TextReader)"/></para>
	/// or
	/// <para><see cref="DeserializeRoot(FileInfo)"/></para>
	/// methods.
	/// </summary>
	internal sealed class ReportSerializer
	{
		private readonly IReportComponentFactory componentFactory;
		/// <summary>
		/// Left null by the first two constructors and passed on as is to every
		/// SerializationContext this class creates while reading.
		/// </summary>
		private readonly ImportOptions imp;

		public ReportSerializer()
			: this(null)
		{
		}

		public ReportSerializer(IReportComponentFactory componentFactory)
		{
			this.componentFactory = componentFactory;
		}

		public ReportSerializer(IReportComponentFactory componentFactory, ImportOptions import)
		{
			this.componentFactory = componentFactory;
			this.imp = import;
		}
		/// <summary>
		/// Deserializes XML read through the specified serialization context into 
		/// PageReportModel objects.
		/// </summary>
		/// <param name="manager">The serialization context used to read the XML.</param>
		/// <param name="reader">The XmlReader to deserialize.</param>
		/// <returns>
		/// The PageReportModel object represented by the XML of the XmlReader.
		/// </returns>
		internal Report ReadReport(SerializationContext manager, NamespaceMappingXmlReader reader)
		{
			if (manager == null)
				throw new ArgumentNullException("manager");
			if (reader == null)
				throw new ArgumentNullException("reader");
			if (!reader.IsStartElement())
				throw new ArgumentException("Must be positioned on a start element to begin.", "reader");

			// Verify that the start element is the report element.
			if (reader.Name.ToLower(CultureInfo.InvariantCulture) != "report")
				throw new PersistenceException(PersistenceException.ErrorCodes.UnrecognizedFileFormat, Resources.EveUnrecognizedFile);

			object returnValue = null;

			// Move to the actual content
			reader.MoveToContent();

			if (reader.NodeType == XmlNodeType.Element)
			{
				// The surrogate is looked up by name together with namespace, so a root element
				// with no namespace cannot be matched.
				if (reader.NamespaceURI.Length == 0)
				{
					// The root element is not namespace qualified. Cannot deserialize.
					throw new PersistenceException(PersistenceException.ErrorCodes.MissingNamespaceURI, Resources.EveMissingNamespaceUri);
				}
				else
				{
					RdlSerializer surrogate = manager.Surrogates.GetSurrogate(reader.LocalName, reader.NamespaceURI);
					returnValue = surrogate.Read(reader);
				}
			}
			// Returns null if MoveToContent leaves the reader on something other than an element.
			return (Report)returnValue;
		}

		/// <summary>
		/// Deserializes an XmlReader representing an RDL document into PageReportModel objects.
		/// </summary>
		/// <param name="textReader">The System.IO.TextReader that contains information about the RDL document.</param>
		/// <returns>A PageReportModel.Report object representing the RDL document.</returns>
		public Report DeserializeRoot(TextReader textReader)
		{
			if (textReader == null)
				throw new ArgumentNullException("textReader");

			XmlTextReader xmlReader = new XmlTextReader(textReader);
			// With no resolver, external DTDs and entities are never fetched while the document is
			// read.
			xmlReader.XmlResolver = null;
			string ns = string.Empty;
			// The root's namespace is read before the context is built, so the context uses the
			// document's own namespace for its lookups.
			if (xmlReader.IsStartElement())
            {
                ns = xmlReader.NamespaceURI;
			}
			SerializationContext manager = new SerializationContext(componentFactory, ns, null, null, imp);
			NamespaceMappingXmlReader readerWrapper = new NamespaceMappingXmlReader(xmlReader, manager);
			return ReadReport(manager, readerWrapper);
		}


		/// <summary>
		/// Deserializes an RDL file into PageReportModel objects.
		/// </summary>
		/// <param name="file">The System.IO.FileInfo object pointing to the RDL document.</param>
		/// <returns>A PageReportModel.Report object representing the RDL document.</returns>
		public Report DeserializeRoot(FileInfo file)
		{
			if (file == null)
				throw new ArgumentNullException("file");
			using (TextReader tReader = new StreamReader(file.OpenRead()))
				return DeserializeRoot(tReader);
		}

		/// <summary>
		/// Serializes a Report object into an RDL document.
		/// </summary>
		/// <param name="reportRoot">The PageReportModel.Report object to serialize.</param>
		/// <param name="file">The System.IO.FileInfo object pointing to the desired location of the RDL.</param>
		/// <returns>True if serialization was successful.</returns>
		public bool SerializeRoot(Report reportRoot, FileInfo file)
		{
			if (file == null)
				throw new ArgumentNullException("file");
			if (reportRoot == null)
				throw new ArgumentNullException("reportRoot");

			// FileMode.Create truncates any existing file. The writer owns the stream, and Close
			// also closes the file.
			XmlTextWriter xtw = new XmlTextWriter(file.Open(FileMode.Create), Encoding.UTF8);
			xtw.Formatting = Formatting.Indented;
            xtw.Indentation = 1;
            xtw.IndentChar = '\t'; // Tab
            // The declaration is written by hand as a processing instruction, with a fixed
            // encoding value of utf-8.
            xtw.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
			SerializeRoot(reportRoot, xtw);
			xtw.Close();
			return true;
		}

		/// <summary>
		/// Serializes a Report object into an RDL document with an XmlWriter.
		/// </summary>
		/// <param name="report">The PageReportModel.Report object to serialize.</param>
		/// <param name="writer">The XmlWriter to receive the serialization.</param>
		public void SerializeRoot(Report report, XmlWriter writer)
        {
            string ns = string.Empty;
            // A report that has sections is always written in the Ar2023_08 namespace. Otherwise
            // the namespace is left empty for the context to resolve.
            if (report.ReportSections.Count > 0)
                ns = RdlSchemaRegistry.GetRdlNamespaceUri(GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.Ar2023_08);

            SerializationContext manager = new SerializationContext(componentFactory, ns, null, null, null);
            RdlSerializer surrogate = manager.Surrogates.GetSurrogate("Report", manager.NamespaceUri);
            surrogate.Write(report, writer);
        }
    } // class ReportSerializer
} // namespace
