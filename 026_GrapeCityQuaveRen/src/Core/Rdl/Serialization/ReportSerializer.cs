/*
 * Reads and writes report definitions as XML through surrogates looked up by element name and
 * namespace. For reading, DeserializeRoot(FileInfo) opens the file and passes a text reader to
 * DeserializeRoot(TextReader). That method reads the root element's namespace, builds an
 * RdlManager for it and wraps the XML in a ReportXmlReader. ReadReport then checks that the root
 * is a namespaced "report" element and has the surrogate build the Report. For writing,
 * SerializeRoot(Report, FileInfo) sets up an indented UTF-8 writer and hands it to
 * SerializeRoot(Report, XmlWriter), which uses the "Report" surrogate. The factory given to the
 * constructor goes to every RdlManager.
 */
using System;
using System.Globalization;
using System.IO;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.QuaveRen.Rdl.Persistence.XmlPersistence;
using GrapeCity.QuaveRen.Rdl.Persistence.XmlPersistence.Surrogates;
using GrapeCity.QuaveRen.Rdl.Persistence;
using System.Xml;
using System.Xml.Schema;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class ReportSerializer
	{
		private readonly IReportComponentFactory _factory;

		public ReportSerializer() : this(null)
		{
		}

		public ReportSerializer(IReportComponentFactory componentFactory)
		{
			this._factory = componentFactory;
		}

		internal Report ReadReport(RdlManager manager, ReportXmlReader reader)
		{
			if(manager == null) throw new ArgumentNullException(nameof(manager));
			if(reader == null) throw new ArgumentNullException(nameof(reader));
			if(!reader.IsStartElement())
			{
				// The error is recorded on the manager before throwing, so the manager's log holds
				// it as well.
				manager.RegisterError("Must be positioned on a start element to begin.");
				throw new ArgumentException("Must be positioned on a start element to begin.", nameof(reader));
			}
			// Compared after invariant lowercasing, so "Report" and "REPORT" are both accepted.
			if(reader.Name.ToLower(CultureInfo.InvariantCulture) != "report")
				throw new PersistanceException(PersistanceException.ErrorCodes.UnrecognizedFileFormat, Resources.UnrecognizedFileFormat);
			manager.RegisterVerbose("Started deserializing on node {0}", reader.Name);
			object report = null;
			reader.MoveToContent();
			if(reader.NodeType == XmlNodeType.Element)
			{
				// The surrogate is chosen by local name plus namespace, so a root without a
				// namespace cannot be matched.
				if(reader.NamespaceURI.Length == 0)
					throw new PersistanceException(PersistanceException.ErrorCodes.MissingNamespaceURI, Resources.MissingNamespaceUri);
				report = manager.Surrogates.GetSurrogate(reader.LocalName, reader.NamespaceURI).Read(reader);
			}
			manager.RegisterVerbose("Stopped deserializing on node {0}", reader.Name);
			// If MoveToContent lands on a non-element node, report stays null and null is
			// returned.
			return (Report)report;
		}

		public Report DeserializeRoot(TextReader textReader)
		{
			if(textReader == null) throw new ArgumentNullException(nameof(textReader));
			var xmlReader = new XmlTextReader(textReader);
			// With no resolver, external entities and DTDs referenced by the document are not
			// fetched.
			xmlReader.XmlResolver = null;
			var uri = string.Empty;
			// IsStartElement skips the XML declaration and whitespace, so uri is the root
			// element's namespace, or empty if there is no element.
			if(xmlReader.IsStartElement())
				uri = xmlReader.NamespaceURI;
			var context = new RdlManager(_factory, uri);
			var reader = new ReportXmlReader(xmlReader, context);
			return ReadReport(context, reader);
		}

		public Report DeserializeRoot(FileInfo file)
		{
			if(file == null)
				throw new ArgumentNullException(nameof(file));
			using(TextReader textReader = new StreamReader(file.OpenRead()))
			{
				return DeserializeRoot(textReader);
			}
		}

		public bool SerializeRoot(Report reportRoot, FileInfo file)
		{
			if(file == null)
				throw new ArgumentNullException(nameof(file));
			if(reportRoot == null)
				throw new ArgumentNullException(nameof(reportRoot));
			// FileMode.Create truncates an existing file. The method returns true on every path
			// that completes; failures surface as exceptions.
			using(var xtw = new XmlTextWriter(file.Open(FileMode.Create), System.Text.Encoding.UTF8))
			{
				xtw.Formatting = Formatting.Indented;
				// One tab per nesting level.
				xtw.Indentation = 1;
				xtw.IndentChar = '\t';
				xtw.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
				SerializeRoot(reportRoot, xtw);
				xtw.Close();
			}
			return true;
		}

		public void SerializeRoot(Report report, XmlWriter writer)
		{
			// The manager is built without a namespace here, so output uses whatever NamespaceUri
			// RdlManager has by default, not the namespace of any source file.
			var manager = new RdlManager(_factory);
			var surrogate = manager.Surrogates.GetSurrogate("Report", manager.NamespaceUri);
			surrogate.Write(report, writer);
		}
	}
}
