using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Security;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using System.Xml;

namespace GrapeCity.Documents.Pdf
{
	public partial class Metadata : PdfDictWrapper
	{
		const string nsDc = "http://purl.org/dc/elements/1.1/";
		const string nsXmp = "http://ns.adobe.com/xap/1.0/";
		const string nsPdf = "http://ns.adobe.com/pdf/1.3/";
		const string nsAdobeMeta = "adobe:ns:meta/";
		const string nsRdf = "http://www.w3.org/1999/02/22-rdf-syntax-ns#";
		const string nsPdfAId = "http://www.aiim.org/pdfa/ns/id/";
		const string nsPdfUAId = "http://www.aiim.org/pdfua/ns/id/";
		/// <summary>
		/// Path prefix shared by the lookups; it ends in a slash so a child name can be appended
		/// directly.
		/// </summary>
		const string nsXmp_XMPMeta_RDF_Desc = "x:xmpmeta/rdf:RDF/rdf:Description/";

		/// <summary>
		/// When set, it replaces the local time zone for both parsing and formatting dates.
		/// </summary>
		internal static System.TimeZoneInfo OverrideTimeZone;

		EldeRaDocument m_doc;
		XmpPacket m_cont;

		public Metadata()
			: base(null)
		{
			Reset();
		}

		/// <summary>
		/// Marked as a metadata stream so encryption treats it as metadata.
		/// </summary>
		internal Metadata(EldeRaDocument doc, DocumentStreamObject dict)
			: base(dict)
		{
			m_doc = doc;
			dict.StreamType = EncryptionStreamType.Metadata;
		}

		internal static Metadata Create(EldeRaDocument doc, DocumentStreamObject dict)
		{
			return new Metadata(doc, dict);
		}

		private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData ctx)
		{
			throw new InvalidOperationException();
		}

		/// <summary>
		/// On the first change the original file stream is swapped for a generated source that
		/// serialises m_cont; it must be called only after m_cont is loaded.
		/// </summary>
		private void SetChanged()
		{
			if (!(m_PdfObject is DataSourceStreamObject))
				SetDataSource(m_cont);
			m_PdfObject.Changed = true;
		}

		private XmpPacket GetCont()
		{
			// The packet is parsed lazily, on first access, from the stream object read from the
			// file.
			if (m_cont == null)
				m_cont = XmpPacket.Load(this, (PdfStreamObjectBase)m_PdfObject);
			return m_cont;
		}

		internal void ReleaseDocument()
		{
			// The document is dropped only once the metadata is generated from m_cont; a stream
			// still taken from the file keeps it.
			if (m_PdfObject is DataSourceStreamObject)
				m_doc = null;
		}

		internal void SetDocument(EldeRaDocument doc)
		{
			m_doc = doc;
		}

		/// <summary>
		/// Gets the document that owns this metadata.
		/// </summary>
		public EldeRaDocument Doc
		{
			get { return m_doc; }
			internal set { m_doc = value; }
		}

		/// <summary>
		/// Elements that load into dedicated fields; anything else in these namespaces becomes a
		/// custom property.
		/// </summary>
		static readonly Dictionary<string, HashSet<string>> NsElements = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase)
		{
			{
				nsDc,
				new HashSet<string>(StringComparer.OrdinalIgnoreCase)
				{
					"format",
					"coverage",
					"identifier",
					"source",
					"title",
					"creator",
					"description",
					"contributor",
					"language",
					"publisher",
					"relation",
					"rights",
					"type",
					"date",
					"subject"
				}
			},
			{
				nsXmp,
				new System.Collections.Generic.HashSet<string>{
					"CreateDate",
					"ModifyDate",
					"MetadataDate",
					"CreatorTool"
				}
			},
			{
				nsPdf,
				new System.Collections.Generic.HashSet<string>{
					"Producer",
					"PDFVersion"
				}
			}
		};

		/// <summary>
		/// The letter and part number for each level; None has a null letter and part 0 and is
		/// never written.
		/// </summary>
		static readonly Dictionary<PdfAConformanceLevel, Tuple<string, int>> ConformanceLevels = new Dictionary<PdfAConformanceLevel, Tuple<string, int>>
		{
			{ PdfAConformanceLevel.None, Tuple.Create<string, int>(null, 0) },
			{ PdfAConformanceLevel.PdfA1a, Tuple.Create("A", 1) },
			{ PdfAConformanceLevel.PdfA1b, Tuple.Create("B", 1) },
			{ PdfAConformanceLevel.PdfA2a, Tuple.Create("A", 2) },
			{ PdfAConformanceLevel.PdfA2b, Tuple.Create("B", 2) },
			{ PdfAConformanceLevel.PdfA2u, Tuple.Create("U", 2) },
			{ PdfAConformanceLevel.PdfA3a, Tuple.Create("A", 3) },
			{ PdfAConformanceLevel.PdfA3b, Tuple.Create("B", 3) },
			{ PdfAConformanceLevel.PdfA3u, Tuple.Create("U", 3) },
		};

		/// <summary>
		/// The conformance level of this PDF document.
		/// </summary>
		public PdfAConformanceLevel PdfA
		{
			get { return GetCont().PdfA2; }
			set { GetCont().PdfA2 = value; }
		}

		/// <summary>
		/// Gets or sets the PDF/UA accessibility standard version number.
		/// </summary>
		public int? PdfUa
		{
			get { return GetCont().PdfUa2; }
			set { GetCont().PdfUa2 = value; }
		}

		/// <summary>
		/// Gets or sets the name of the tool that generated the PDF.
		/// </summary>
		public string Producer
		{
			get { return GetCont().Producer2; }
			set { GetCont().Producer2 = value; }
		}

		/// <summary>
		/// Gets or sets the title of the PDF document.
		/// </summary>
		public string Title
		{
			get { return GetCont().Title2; }
			set { GetCont().Title2 = value; }
		}

		/// <summary>
		/// Gets or sets the description of the PDF document.
		/// </summary>
		public string Description
		{
			get { return GetCont().Description2; }
			set { GetCont().Description2 = value; }
		}

		/// <summary>
		/// Gets or sets the scope of the PDF document.
		/// </summary>
		public string Coverage
		{
			get { return GetCont().Coverage2; }
			set { GetCont().Coverage2 = value; }
		}

		/// <summary>
		/// Gets or sets the identifier of the PDF document.
		/// </summary>
		public string Identifier
		{
			get { return GetCont().Identifier2; }
			set { GetCont().Identifier2 = value; }
		}

		/// <summary>
		/// Gets or sets the copyright of the PDF document.
		/// </summary>
		public string Copyright
		{
			get { return GetCont().Copyright2; }
			set { GetCont().Copyright2 = value; }
		}

		/// <summary>
		/// Gets or sets the source of the PDF document.
		/// </summary>
		public string Source
		{
			get { return GetCont().Source2; }
			set { GetCont().Source2 = value; }
		}

		/// <summary>
		/// Gets or sets the creation date of the PDF document.
		/// </summary>
		public DateTime? CreateDate
		{
			get { return GetCont().CreateDate2; }
			set { GetCont().CreateDate2 = value; }
		}

		/// <summary>
		/// Gets or sets the modification date of the document.
		/// </summary>
		public DateTime? ModifyDate
		{
			get { return GetCont().ModifyDate2; }
			set { GetCont().ModifyDate2 = value; }
		}

		/// <summary>
		/// Gets or sets the metadata modification date.
		/// </summary>
		public DateTime? MetadataDate
		{
			get { return GetCont().MetadataDate2; }
			set { GetCont().MetadataDate2 = value; }
		}

		/// <summary>
		/// Gets or sets the tool that was used to create the document which was
		/// converted to PDF.
		/// </summary>
		public string CreatorTool
		{
			get { return GetCont().CreatorTool2; }
			set { GetCont().CreatorTool2 = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the XMP packet is marked as read-only.
		/// </summary>
		public bool ReadOnly
		{
			get { return GetCont().ReadOnly2; }
			set { GetCont().ReadOnly2 = value; }
		}

		/// <summary>
		/// Gets the collection of document creators.
		/// </summary>
		public ObservableCollection<string> Creators
		{
			get { return GetCont().creators; }
		}

		/// <summary>
		/// Gets the collection of keywords in the PDF's metadata.
		/// </summary>
		public ObservableCollection<string> Keywords
		{
			get { return GetCont().keywords; }
		}

		/// <summary>
		/// Gets the collection of contributing authors in the PDF's metadata.
		/// </summary>
		public ObservableCollection<string> Contributors
		{
			get { return GetCont().contributors; }
		}

		/// <summary>
		/// Gets the collection of languages in the PDF's metadata.
		/// </summary>
		public ObservableCollection<string> Languages
		{
			get { return GetCont().languages; }
		}

		/// <summary>
		/// Gets the collection of publishers in the PDF's metadata.
		/// </summary>
		public ObservableCollection<string> Publishers
		{
			get { return GetCont().publishers; }
		}

		/// <summary>
		/// Gets the collection of related resources in the PDF's metadata.
		/// </summary>
		public ObservableCollection<string> Relations
		{
			get { return GetCont().relations; }
		}

		/// <summary>
		/// Gets the collection of PDF types in the PDF's metadata.
		/// </summary>
		/// <returns>
		/// A list of PDF type strings, where each string corresponds to a unique PDF type in the document's metadata..
		/// </returns>
		public ObservableCollection<string> Types
		{
			get { return GetCont().types; }
		}

		/// <summary>
		/// Gets the collection of all date/time entries that are associated with the PDF document's metadata.
		/// </summary>
		public ObservableCollection<string> Dates
		{
			get { return GetCont().dates; }
		}

		/// <summary>
		/// Gets the collection of custom properties associated with PDF document's metadata.
		/// </summary>
		public ObservableCollection<UserProp> UserProps
		{
			get { return GetCont().userProps; }
		}

		/// <summary>
		/// Gets a <see cref="System.IO.Stream"/> of the XMP root element.
		/// </summary>
		/// <returns>
		/// A <see cref="System.IO.Stream"/> pointing to a start of the XMP root element.
		/// </returns>
		public Stream GetStream()
		{
			return GetPdfStream();
		}

		/// <summary>
		/// Gets XMP metadata in the form of <see cref="System.Xml.XmlDocument"/>.
		/// </summary>
		/// <returns>
		/// The new <see cref="System.Xml.XmlDocument"/> object with XMP content.
		/// </returns>
		public XmlDocument GetXmlDocument()
		{
			using (var stm = GetStream())
			{
				XmlDocument xDoc = new XmlDocument();
				xDoc.XmlResolver = null;
				xDoc.Load(stm);
				return xDoc;
			}
		}

		/// <summary>
		/// Sets the <see cref="Stream"/> as the XMP metadata stream.
		/// </summary>
		/// <param name="stream">
		/// The stream with the XMP metadata.
		/// </param>
		public void SetStream(Stream stream)
		{
			SetStream2(stream);
			// reset container after changing underlying stream
			m_cont = null;
		}

		/// <summary>
		/// Sets the <see cref="XmlDocument"/> as the XMP metadata.
		/// </summary>
		/// <param name="doc">
		/// The XML document with XMP metadata.
		/// </param>
		public void SetXmlDocument(XmlDocument doc)
		{
			var ms = new MemoryStream();
			XmlWriterSettings xmlSettings = new XmlWriterSettings();
			xmlSettings.Encoding = Encoding.UTF8;
			xmlSettings.ConformanceLevel = ConformanceLevel.Auto;
			xmlSettings.Indent = true;
			xmlSettings.IndentChars = "  ";
			using (var xmlWriter = XmlWriter.Create(ms, xmlSettings))
			{
				doc.Save(xmlWriter);
			}
			SetStream(ms);
		}

		/// <summary>
		/// Clears the metadata.
		/// </summary>
		public void Reset()
		{
			// A fresh packet with a generated stream replaces anything loaded from the file, and
			// the dictionary is rebuilt with only its Type and Subtype.
			m_cont = XmpPacket.Create(this);
			m_PdfObject = new DataSourceStreamObject(m_cont) { StreamType = EncryptionStreamType.Metadata };
			m_PdfObject.Clear();
			this.SetSilent(PdfName.Std.Type, PdfName.Std.Metadata);
			this.SetSilent(PdfName.Std.Subtype, PdfName.Std.XML);
		}

		/// <summary>
		/// Adds custom metadata property.
		/// </summary>
		/// <remarks>
		/// <paramref name="ns"/> must be one of the supported namespaces: Dublin Core, XMP or Adobe PDF schema.
		/// An exception is thrown for any other namespace, and also if <paramref name="name"/> is empty.
		/// </remarks>
		/// <param name="ns">Namspace.</param>
		/// <param name="name">Element name.</param>
		/// <param name="value">Element value.</param>
		public void AddProperty(string ns, string name, string value)
		{
			GetCont().AddProperty2(ns, name, value);
		}

		/// <summary>
		/// Formats a <see cref="DateTime"/> according to the XML date format.
		/// </summary>
		/// <param name="dateTime">Date/time to format.</param>
		/// <param name="forceTimeZoneOffset">Whether to always append the time zone offset.</param>
		/// <returns>Date/time formatted per XML spec.</returns>
		public static string FormatUTC(DateTime dateTime, bool forceTimeZoneOffset)
		{
			// The "s" format has no zone; for example 2020-05-01T10:00:00 local at UTC+2 becomes
			// 2020-05-01T10:00:00+02:00.
			string result = dateTime.ToString("s");
			if (dateTime.Kind != DateTimeKind.Utc)
			{
				var offset = (OverrideTimeZone != null) ? OverrideTimeZone.GetUtcOffset(dateTime) : TimeZoneInfo.Local.GetUtcOffset(dateTime);
				if (forceTimeZoneOffset || offset.TotalMilliseconds != 0)
				{
					// The sign is added by hand because the "hh" format drops it; an offset of
					// -05:30 is written as -05:30.
					result += ((offset.TotalMilliseconds >= 0) ? "+" : "-") + offset.ToString("hh':'mm");
				}
			}
			else if (forceTimeZoneOffset)
			{
				// A UTC time gets +00:00 only when an offset is forced; otherwise it has no zone
				// suffix.
				result += "+00:00";
			}
			return result;
		}
	}
}
