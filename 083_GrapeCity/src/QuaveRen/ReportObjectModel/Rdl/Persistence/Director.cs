namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence
{
	using System;
	using System.Globalization;
	using System.IO;
	using System.Text;
	using System.Xml;
	using GrapeCity.QuaveRen.Diagnostics;
	using GrapeCity.QuaveRen.PageReportModel;
	using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates;

	/// <summary>
	/// Initiates document serialization.
	/// </summary>
	internal sealed class Director
	{

		private readonly IReportComponentFactory _componentFactory;

		/// <summary>
		/// Initiates a new instance of a page report definition 
		/// serializer with the default report component factory.
		/// </summary>
		public Director()
			: this(null)
		{
		}

		/// <summary>
		/// Initiates a new instance of a page report definition 
		/// serializer with the specified component factory.
		/// </summary>
		/// <param name="componentFactory">The <see cref="IReportComponentFactory"/> to use in instantiating top-level report components.</param>
		public Director(IReportComponentFactory componentFactory)
		{
			// A null factory is allowed; it is passed to Manager as it is.
			_componentFactory = componentFactory;
		}

		/// <summary>
		/// Deserializes the report definition (RDL) from the specified reader 
		/// and registers errors and information to the specified log manager.
		/// </summary>
		/// <param name="manager">A reference to the application <see cref="Manager"/> supplying the surrogate deserializer.</param>
		/// <param name="reader">The <see cref="XmlReader"/> to read the report definition from.</param>
		/// <returns>A new page report definition object.</returns>
		internal Report DeserializeRoot(Manager manager, ManagedXmlReader reader)
		{
			if (manager == null)
				throw new ArgumentNullException("manager");
			if (reader == null)
				throw new ArgumentNullException("reader");

            // The reader must already be on an element; IsStartElement also skips any leading
            // whitespace and declarations.
            if (!reader.IsStartElement())
			{
				manager.RegisterError("Must be positioned on a start element to begin.");
				throw new ArgumentException("Must be positioned on a start element to begin.", "reader");
			}

			string processingInstruction = reader.Name;
			// The check uses the qualified name and ignores letter case. "Report" and "REPORT"
			// pass, but a prefixed "r:Report" is rejected.
			if (processingInstruction.ToLower(CultureInfo.InvariantCulture) != "report")
			{

				var message = Resources.UnrecognizedReportDefinition;
				throw DiagContext.RaiseException(message, new ReportException(Resources.UnrecognizedFileFormat)
					{
						ErrorCode = ReportProcessingError.InvalidReport
					});
			}

			manager.RegisterVerbose("Started deserializing on node {0}", reader.Name);
			object root = null;
			// If the reader is not on an element after this call, no surrogate runs, root stays
			// null, and the method returns null.
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element)
			{
				// A namespace is required because the root surrogate is looked up by both local
				// name and namespace URI.
				if (reader.NamespaceURI.Length == 0)
				{
					var message = "Missing NamespaceURI: Unable to load report definition. Please verify the report definition has the correct xmlns specified.";
					var exc = new ReportException("Missing NamespaceURI: Unable to load report definition. Please verify the report definition has the correct xmlns specified.")
						{
							ErrorCode = ReportProcessingError.InvalidReport
						};
					throw DiagContext.RaiseException(message, exc);
				}

				var rootSurrogate = manager.Surrogates.GetSurrogate(reader.LocalName, reader.NamespaceURI);
				var timer = DiagContext.Data.CreateTimer(true);
				root = rootSurrogate.Read(reader);
				DiagContext.ReportObjectModel.TraceVerbose("Deserialization of ROM took '{0:f4}' seconds.", timer.Elapsed);
				timer.Stop();
			}

			manager.RegisterVerbose("Stopped deserializing on node {0}", reader.Name);
			// The cast assumes the root surrogate for this element produces a Report.
			return (Report)root;
		}

		/// <summary>
		/// Deserializes a page report definition (RDL).
		/// </summary>
		/// <param name="textReader">The <see cref="TextReader"/> to read the report definition from.</param>
		/// <returns>The page report definition.</returns>
		public Report DeserializeRoot(TextReader textReader)
		{
			if (textReader == null)
				throw new ArgumentNullException("textReader");

			XmlTextReader xmlReader = new XmlTextReader(textReader);
			// External entities and DTDs referenced by the report file are not resolved.
			xmlReader.XmlResolver = null;

			// IsStartElement moves the reader to the first element, so its namespace can be handed
			// to Manager before any deserialization begins.
			string documentNamespace = string.Empty;
			if (xmlReader.IsStartElement())
				documentNamespace = xmlReader.NamespaceURI;
			Manager manager = new Manager(_componentFactory, documentNamespace, null, null);
			ManagedXmlReader reader = new ManagedXmlReader(xmlReader, manager);
			return DeserializeRoot(manager, reader);
		}

		/// <summary>
		/// Deserializes a report definition (RDL) from the specified <see cref="FileInfo"/> object.
		/// </summary>
		/// <param name="file">A <see cref="FileInfo"/> object from which to read report definition.</param>
		/// <returns>A new page report definition object.</returns>
		public Report DeserializeRoot(FileInfo file)
		{
			if (file == null)
				throw new ArgumentNullException("file");

			// Disposing the StreamReader also closes the file stream opened by OpenRead.
			using (TextReader textReader = new StreamReader(file.OpenRead()))
			{
				return DeserializeRoot(textReader);
			}
		}

		/// <summary>
		/// Serializes the specified report to the specified file.
		/// </summary>
		/// <param name="reportRoot">The report to serializer.</param>
		/// <param name="file">A <see cref="FileInfo"/> object to write <paramref name="reportRoot"/> to.</param>
		public bool SerializeRoot(Report reportRoot, FileInfo file)
		{
			if (file == null)
				throw new ArgumentNullException("file");
			if (reportRoot == null)
				throw new ArgumentNullException("reportRoot");

			// FileMode.Create overwrites an existing file, truncating it to zero length first.
			XmlTextWriter xmlWriter = new XmlTextWriter(file.Open(FileMode.Create), Encoding.UTF8);
			xmlWriter.Formatting = Formatting.Indented;
			xmlWriter.Indentation = 1;
			xmlWriter.IndentChar = '\t';
			// The declaration is written explicitly because XmlTextWriter emits none unless
			// WriteStartDocument is called.
			xmlWriter.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
			SerializeRoot(reportRoot, xmlWriter);
			// Closing flushes the writer and closes the underlying file stream.
			xmlWriter.Close();
			return true;
		}

		/// <summary>
		/// Serializes the specified report using the specified <see cref="XmlWriter"/>.
		/// </summary>
		/// <param name="report">The report root object to serialize.</param>
		/// <param name="writer">The <see cref="XmlWriter"/> to use.</param>
		public void SerializeRoot(Report report, XmlWriter writer)
		{
			var timer = DiagContext.Data.CreateTimer(true);
			var manager = new Manager(_componentFactory);
			// Writing always uses the manager's own namespace, which can differ from the namespace
			// of the file the report was read from.
			var rootSurrogate = manager.Surrogates.GetSurrogate("Report", manager.NamespaceUri);
			rootSurrogate.Write(report, writer);
			DiagContext.ReportObjectModel.TraceVerbose("Serialization of ROM took '{0:f4}' seconds.", timer.Elapsed);
			timer.Stop();
		}
	}
}
