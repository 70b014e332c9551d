/*
 * Holds a PDF's XMP metadata as typed fields and string collections, and turns it into or out of
 * the XMP XML packet. Load parses an existing metadata stream into a new XmpPacket, the Metadata
 * wrapper reads and edits it through the property pairs, and OpenStream writes the whole packet
 * back out as a fresh XML stream. Every setter and every collection change calls Owner.SetChanged,
 * except while Load is filling the packet, which detaches those handlers. User properties in the
 * Dublin Core, XMP and PDF namespaces are kept next to the dedicated fields and written into the
 * matching rdf:Description block.
 */
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Spec;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace GrapeCity.Documents.Pdf
{
	public partial class Metadata
	{
		/// <summary>
		/// Acts as the stream provider for the metadata object: OpenStream is what produces the
		/// stream bytes from the current field values.
		/// </summary>
		internal class XmpPacket : GrapeCity.Documents.OpenType.IStreamProvider
		{
			/// <summary>
			/// The wrapper that is told about every change, and whose document supplies the PDF
			/// version when writing.
			/// </summary>
			public readonly Metadata Owner;

			string m_producer;
			string m_title;
			string m_description;
			string m_coverage;
			string m_identifier;
			string m_copyright;
			string m_source;
			DateTime? m_createDate;
			DateTime? m_modifyDate;
			DateTime? m_metadataDate;
			string m_creatorTool;
			bool m_readOnly;
			int? m_pdfUA;
			PdfAConformanceLevel m_pdfA;
			/// <summary>
			/// Hooked to SetChanged directly in the constructor, since it holds UserProp items and
			/// not strings, so NewCollection can't be used.
			/// </summary>
			public readonly ObservableCollection<UserProp> userProps;

			public readonly ObservableCollection<string> creators;
			public readonly ObservableCollection<string> keywords;
			public readonly ObservableCollection<string> contributors;
			public readonly ObservableCollection<string> languages;
			public readonly ObservableCollection<string> publishers;
			public readonly ObservableCollection<string> relations;
			public readonly ObservableCollection<string> types;
			public readonly ObservableCollection<string> dates;

			/// <summary>
			/// Producer starts as the library's version string, so a new packet written without
			/// edits still carries a producer and an xmptk value.
			/// </summary>
			private XmpPacket(Metadata owner)
			{
				Owner = owner;
				m_producer = DocumentUtilities.GetProductVersionString();
				userProps = new ObservableCollection<UserProp>();
				userProps.CollectionChanged += SetChanged;

				creators = NewCollection();
				keywords = NewCollection();
				contributors = NewCollection();
				languages = NewCollection();
				publishers = NewCollection();
				relations = NewCollection();
				types = NewCollection();
				dates = NewCollection();
			}

			/// <summary>
			/// Adapts the CollectionChanged event signature to the owner's parameterless
			/// SetChanged.
			/// </summary>
			private void SetChanged(object o, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
			{
				Owner.SetChanged();
			}

			/// <summary>
			/// Writes one simple element and skips it when the value is null or empty; it is used
			/// for XMP and PDF properties too, not just Dublin Core.
			/// </summary>
			private void SetDCElement(XmlWriter xmlWriter, string name, string ns, string value)
			{
				if (!string.IsNullOrEmpty(value))
				{
					xmlWriter.WriteStartElement(name, ns);
					xmlWriter.WriteValue(value);
					xmlWriter.WriteEndElement();
				}
			}

			/// <summary>
			/// Writes name/bagElementName/rdf:li items, with bagElementName being "Bag" or "Seq";
			/// an empty list writes nothing at all.
			/// </summary>
			private void SetDCBagElement(XmlWriter xmlWriter, string name, string ns, string bagElementName, IList<string> values)
			{
				if (values.Count > 0)
				{
					xmlWriter.WriteStartElement(name, ns);
					xmlWriter.WriteStartElement(bagElementName, nsRdf);
					foreach (string val in values)
					{
						xmlWriter.WriteStartElement("li", nsRdf);
						xmlWriter.WriteValue(val);
						xmlWriter.WriteEndElement();
					}
					xmlWriter.WriteEndElement();
					xmlWriter.WriteEndElement();
				}
			}

			/// <summary>
			/// Writes a one-item rdf:Alt marked xml:lang="x-default"; Load reads these back through
			/// the path that ends in rdf:Alt/rdf:li.
			/// </summary>
			private void SetDCAltElement(XmlWriter xmlWriter, string name, string ns, string value)
			{
				if (!string.IsNullOrEmpty(value))
				{
					xmlWriter.WriteStartElement(name, ns);
					xmlWriter.WriteStartElement("Alt", nsRdf);
					xmlWriter.WriteStartElement("li", nsRdf);
					xmlWriter.WriteAttributeString("xml", "lang", string.Empty, "x-default");
					xmlWriter.WriteValue(value);
					xmlWriter.WriteEndElement();
					xmlWriter.WriteEndElement();
					xmlWriter.WriteEndElement();
				}
			}

			/// <summary>
			/// Accepts only an exact match with the Dublin Core, XMP or PDF namespace strings and
			/// throws a plain Exception for any other value, null included.
			/// </summary>
			public static void ValidateNamespace(string ns)
			{
				if (ns != nsDc && 
					ns != nsXmp && 
					ns != nsPdf)
				{
					throw new Exception("User property in unsupported namespace: " + ns);
				}
			}

			/// <summary>
			/// Prefixes xpath with the xmpmeta/RDF/Description path, so only children of a
			/// Description element are found; returns the InnerText of the first match, or null.
			/// </summary>
			static string GetNodeValue(XmlNode container, string xpath, XmlNamespaceManager xmlMgr)
			{
				var node = container.SelectSingleNode(nsXmp_XMPMeta_RDF_Desc + xpath, xmlMgr);
				return node != null ? node.InnerText : null;
			}

			/// <summary>
			/// Trims the trailing slash so the query selects the Description elements themselves,
			/// then returns the first of them that has an attribute with the given name.
			/// </summary>
			static string GetAttrValue(XmlNode container, string xpath, XmlNamespaceManager xmlMgr)
			{
				var nodes = container.SelectNodes(nsXmp_XMPMeta_RDF_Desc.Substring(0, nsXmp_XMPMeta_RDF_Desc.Length - 1), xmlMgr);
				if (nodes == null)
					return null;
				foreach (var node in nodes)
				{
					var xAttrib = (node as XmlNode).Attributes[xpath];
					if (xAttrib != null)
						return xAttrib.Value;
				}
				return null;
			}

			/// <summary>
			/// Empty or unparsable text gives null; a parsed value is converted from the local zone
			/// to OverrideTimeZone when one is set.
			/// </summary>
			static DateTime? GetNodeDateTime(XmlNode container, string xpath, XmlNamespaceManager xmlMgr)
			{
				var strvalue = GetNodeValue(container, xpath, xmlMgr);
				if (string.IsNullOrEmpty(strvalue))
					return null;
				if (DateTime.TryParse(strvalue, out var val))
				{
					if (OverrideTimeZone != null)
						val = TimeZoneInfo.ConvertTime(val, TimeZoneInfo.Local, OverrideTimeZone);
					return val;
				}
				return null;
			}

			/// <summary>
			/// Returns null both when the element is absent and when its text is not a valid Int32.
			/// </summary>
			static int? GetNodeInt(XmlNode container, string xpath, XmlNamespaceManager xmlMgr)
			{
				var strvalue = GetNodeValue(container, xpath, xmlMgr);
				if (string.IsNullOrEmpty(strvalue))
					return null;
				if (Int32.TryParse(strvalue, out var val))
					return val;
				return null;
			}

			static int? GetAttrInt(XmlNode container, string xpath, XmlNamespaceManager xmlMgr)
			{
				var strvalue = GetAttrValue(container, xpath, xmlMgr);
				if (string.IsNullOrEmpty(strvalue))
					return null;
				if (Int32.TryParse(strvalue, out var val))
					return val;
				return null;
			}

			/// <summary>
			/// Detaches SetChanged while adding so that filling a collection during Load does not
			/// mark the owner as changed, then attaches it again.
			/// </summary>
			void GetBagItems(XmlNode container, string xpath, XmlNamespaceManager xmlMgr, ObservableCollection<string> coll)
			{
				var nodes = container.SelectNodes(nsXmp_XMPMeta_RDF_Desc + xpath, xmlMgr);
				if (nodes != null)
				{
					coll.CollectionChanged -= SetChanged;
					foreach (var node in nodes)
					{
						coll.Add((node as XmlNode).InnerText);
					}
					coll.CollectionChanged += SetChanged;
				}
			}

			/// <summary>
			/// Builds the packet from the current fields on every call; null dates are filled with
			/// the current UTC time, so output made at different moments differs.
			/// </summary>
			public Stream OpenStream()
			{
				var ms = new MemoryStream();
				XmlWriterSettings xmlSettings = new XmlWriterSettings();
				xmlSettings.Encoding = Encoding.UTF8;
				// Fragment level lets processing instructions stand outside the root and keeps the
				// writer from adding an XML declaration in front of the xpacket header.
				xmlSettings.ConformanceLevel = ConformanceLevel.Fragment;
				xmlSettings.Indent = true;
				xmlSettings.IndentChars = "  ";
				// Disposing the writer leaves the MemoryStream open, because the stream is
				// returned to the caller afterwards.
				using (var xmlWriter = XmlWriter.Create(ms, xmlSettings))
				{
					xmlWriter.WriteProcessingInstruction("xpacket", string.Format($"begin='{(char)0xFEFF}' id='W5M0MpCehiHzreSzNTczkc9d'"));

					//<x:xmpmeta xmlns:x = "adobe:ns:meta/" >
					xmlWriter.WriteStartElement("x", "xmpmeta", nsAdobeMeta);
					xmlWriter.WriteAttributeString("xmptk", nsAdobeMeta, m_producer);

					//<rdf:RDF xmlns:rdf = "http://www.w3.org/1999/02/22-rdf-syntax-ns#" >
					xmlWriter.WriteStartElement("rdf", "RDF", nsRdf);

					//<rdf:Description rdf:about = "" xmlns:dc = "http://purl.org/dc/elements/1.1/" xmlns:xmp = "http://ns.adobe.com/xap/1.0/" xmlns:pdf = "http://ns.adobe.com/pdf/1.3/" > 
					xmlWriter.WriteStartElement("Description", nsRdf);

					// DC attrs
					xmlWriter.WriteAttributeString("xmlns", "dc", string.Empty, nsDc);
					// The empty rdf:about ties this Description to the document itself; each
					// following Description block writes the same attribute.
					xmlWriter.WriteAttributeString("about", nsRdf, string.Empty);

					SetDCElement(xmlWriter, "format", nsDc, "application/pdf");
					SetDCElement(xmlWriter, "coverage", nsDc, m_coverage);
					SetDCElement(xmlWriter, "identifier", nsDc, m_identifier);
					SetDCElement(xmlWriter, "source", nsDc, m_source);
					SetDCAltElement(xmlWriter, "title", nsDc, m_title);
					SetDCBagElement(xmlWriter, "creator", nsDc, "Seq", creators);
					SetDCAltElement(xmlWriter, "description", nsDc, m_description);
					SetDCBagElement(xmlWriter, "contributor", nsDc, "Bag", contributors);
					SetDCBagElement(xmlWriter, "language", nsDc, "Bag", languages);
					SetDCBagElement(xmlWriter, "publisher", nsDc, "Bag", publishers);
					SetDCBagElement(xmlWriter, "relation", nsDc, "Bag", relations);
					SetDCAltElement(xmlWriter, "rights", nsDc, m_copyright);
					SetDCBagElement(xmlWriter, "type", nsDc, "Bag", types);
					SetDCBagElement(xmlWriter, "date", nsDc, "Seq", dates);
					SetDCBagElement(xmlWriter, "subject", nsDc, "Bag", keywords);
					// Custom Dublin Core properties go into this block; those with a null or empty
					// value are dropped by SetDCElement.
					userProps.Where(prop => prop.Namespace == nsDc).ToList().ForEach(prop => SetDCElement(xmlWriter, prop.Name, nsDc, prop.Value));

					xmlWriter.WriteEndElement();

					xmlWriter.WriteStartElement("Description", nsRdf);
					xmlWriter.WriteAttributeString("xmlns", "xmp", string.Empty, nsXmp);
					xmlWriter.WriteAttributeString("about", nsRdf, string.Empty);

					// XMP DATE normalization
					var now = DateTime.UtcNow;
					// always write time zone if we have to output the XML file as PDF/A
					var force = m_pdfA != PdfAConformanceLevel.None;
					// With PDF/A set, FormatUTC always adds an offset, so a null date taken from
					// UtcNow is written as yyyy-MM-ddTHH:mm:ss+00:00; without PDF/A the same UTC
					// value has no offset.
					SetDCElement(xmlWriter, "CreateDate", nsXmp, FormatUTC(m_createDate ?? now, force));
					SetDCElement(xmlWriter, "ModifyDate", nsXmp, FormatUTC(m_modifyDate ?? now, force));
					SetDCElement(xmlWriter, "MetadataDate", nsXmp, FormatUTC(m_metadataDate ?? now, force));

					SetDCElement(xmlWriter, "CreatorTool", nsXmp, m_creatorTool);
					userProps.Where(prop => prop.Namespace == nsXmp).ToList().ForEach(prop => SetDCElement(xmlWriter, prop.Name, nsXmp, prop.Value));

					xmlWriter.WriteEndElement();

					xmlWriter.WriteStartElement("Description", nsRdf);
					xmlWriter.WriteAttributeString("xmlns", "pdf", string.Empty, nsPdf);
					xmlWriter.WriteAttributeString("about", nsRdf, string.Empty);
					SetDCElement(xmlWriter, "Producer", nsPdf, m_producer);
					// PDFVersion is written only while the owner is attached to a document.
					if (Owner.m_doc != null)
						SetDCElement(xmlWriter, "PDFVersion", nsPdf, Owner.m_doc.PdfVersion);
					userProps.Where(prop => prop.Namespace == nsPdf).ToList().ForEach(prop => SetDCElement(xmlWriter, prop.Name, nsPdf, prop.Value));
					xmlWriter.WriteEndElement();

					// Looks up the pair of conformance letter and part number, e.g. PdfA2b gives
					// part "2" and conformance "B".
					if (m_pdfA != PdfAConformanceLevel.None)
					{
						var rec = ConformanceLevels[m_pdfA];
						var part = rec.Item2.ToString();
						var conformance = rec.Item1;
						xmlWriter.WriteStartElement("Description", nsRdf);
						xmlWriter.WriteAttributeString("xmlns", "pdfaid", string.Empty, nsPdfAId);
						xmlWriter.WriteAttributeString("about", nsRdf, string.Empty);
						SetDCElement(xmlWriter, "part", nsPdfAId, part);
						SetDCElement(xmlWriter, "conformance", nsPdfAId, conformance);
						xmlWriter.WriteEndElement();
					}

					// The pdfuaid block appears only when a PDF/UA part number has been set.
					if (m_pdfUA != null)
					{
						xmlWriter.WriteStartElement("Description", nsRdf);
						xmlWriter.WriteAttributeString("xmlns", "pdfuaid", string.Empty, nsPdfUAId);
						xmlWriter.WriteAttributeString("about", nsRdf, string.Empty);
						SetDCElement(xmlWriter, "part", nsPdfUAId, m_pdfUA.Value.ToString());
						xmlWriter.WriteEndElement();
					}

					xmlWriter.WriteEndElement(); // RDF
					xmlWriter.WriteEndElement(); // xmpmeta

					// The trailer marks the packet 'r' when ReadOnly is set and 'w' otherwise.
					xmlWriter.WriteProcessingInstruction("xpacket", string.Format($"end='{(m_readOnly ? 'r' : 'w')}'"));
					xmlWriter.Flush();
				}
				// reset stream pos
				ms.Seek(0, SeekOrigin.Begin);
				// Rewound so the reader starts at the xpacket header and not at the end left by
				// the writer.
				return ms;
			}

			/// <summary>
			/// Goes through the public UserProp constructor, so the namespace and name are checked;
			/// the Add raises CollectionChanged and marks the owner changed.
			/// </summary>
			public void AddProperty2(string ns, string name, string value)
			{
				userProps.Add(new UserProp(ns, name, value));
			}

			/// <summary>
			/// Like every setter below, this calls Owner.SetChanged only when the new value
			/// differs, so assigning the current value leaves the owner unchanged.
			/// </summary>
			public PdfAConformanceLevel PdfA2
			{
				get { return m_pdfA; }
				set { if (m_pdfA != value) { m_pdfA = value; Owner.SetChanged(); } }
			}

			public int? PdfUa2
			{
				get { return m_pdfUA; }
				set { if (m_pdfUA != value) { m_pdfUA = value; Owner.SetChanged(); } }
			}

			public string Producer2
			{
				get { return m_producer; }
				set { if (m_producer != value) { m_producer = value; Owner.SetChanged(); } }
			}

			public string Title2
			{
				get { return m_title; }
				set { if (m_title != value) { m_title = value; Owner.SetChanged(); } }
			}

			public string Description2
			{
				get { return m_description; }
				set { if (m_description != value) { m_description = value; Owner.SetChanged(); } }
			}

			public string Coverage2
			{
				get { return m_coverage; }
				set { if (m_coverage != value) { m_coverage = value; Owner.SetChanged(); } }
			}

			public string Identifier2
			{
				get { return m_identifier; }
				set { if (m_identifier != value) { m_identifier = value; Owner.SetChanged(); } }
			}

			public string Copyright2
			{
				get { return m_copyright; }
				set { if (m_copyright != value) { m_copyright = value; Owner.SetChanged(); } }
			}

			public string Source2
			{
				get { return m_source; }
				set { if (m_source != value) { m_source = value; Owner.SetChanged(); } }
			}

			public DateTime? CreateDate2
			{
				get { return m_createDate; }
				set { if (m_createDate != value) { m_createDate = value; Owner.SetChanged(); } }
			}

			public DateTime? ModifyDate2
			{
				get { return m_modifyDate; }
				set { if (m_modifyDate != value) { m_modifyDate = value; Owner.SetChanged(); } }
			}

			public DateTime? MetadataDate2
			{
				get { return m_metadataDate; }
				set { if (m_metadataDate != value) { m_metadataDate = value; Owner.SetChanged(); } }
			}

			public string CreatorTool2
			{
				get { return m_creatorTool; }
				set { if (m_creatorTool != value) { m_creatorTool = value; Owner.SetChanged(); } }
			}

			public bool ReadOnly2
			{
				get { return m_readOnly; }
				set { if (m_readOnly != value) { m_readOnly = value; Owner.SetChanged(); } }
			}

			/// <summary>
			/// Gives an empty packet that holds only the default producer and no parsed data.
			/// </summary>
			public static XmpPacket Create(Metadata owner)
			{
				return new XmpPacket(owner);
			}

			/// <summary>
			/// Returns an empty packet when the stream is missing; any exception while parsing is
			/// swallowed, leaving the fields read up to that point.
			/// </summary>
			public static XmpPacket Load(Metadata owner, PdfStreamObjectBase dict)
			{
				XmpPacket res = new XmpPacket(owner);
				using (var info = dict.GetStreamInfo())
				{
					var stm = info?.Stream;
					if (stm == null)
						return res;
					try
					{
						// read the metadata into a container
						var xmlDoc = new XmlDocument();
						// With no resolver, the parser fetches no external resources such as DTDs.
						xmlDoc.XmlResolver = null;
						var xmlMgr = new XmlNamespaceManager(xmlDoc.NameTable);
						// Rewound first because the stream position may not be at its start.
						stm.Seek(0, SeekOrigin.Begin);
						xmlDoc.Load(stm);
						xmlMgr.AddNamespace("dc", nsDc);
						xmlMgr.AddNamespace("rdf", nsRdf);
						xmlMgr.AddNamespace("xmp", nsXmp);
						xmlMgr.AddNamespace("x", nsAdobeMeta);
						xmlMgr.AddNamespace("pdf", nsPdf);
						xmlMgr.AddNamespace("pdfuaid", nsPdfUAId);
						xmlMgr.AddNamespace("pdfaid", nsPdfAId);

						var xAttrib = xmlDoc.SelectSingleNode("x:xmpmeta/@x:xmptk", xmlMgr);
						res.m_producer = xAttrib != null ? xAttrib.Value : null;

						// dc
						res.m_coverage = GetNodeValue(xmlDoc, "dc:coverage", xmlMgr);
						res.m_identifier = GetNodeValue(xmlDoc, "dc:identifier", xmlMgr);
						res.m_source = GetNodeValue(xmlDoc, "dc:source", xmlMgr);
						// Only the first rdf:li of an Alt is read, so of several language variants
						// just the first in document order is kept.
						res.m_title = GetNodeValue(xmlDoc, "dc:title/rdf:Alt/rdf:li", xmlMgr);
						// Items are read only from the container type given in the path; creators
						// under an rdf:Bag, for example, are not picked up.
						res.GetBagItems(xmlDoc, "dc:creator/rdf:Seq/rdf:li", xmlMgr, res.creators);
						res.m_description = GetNodeValue(xmlDoc, "dc:description/rdf:Alt/rdf:li", xmlMgr);
						res.GetBagItems(xmlDoc, "dc:contributor/rdf:Bag/rdf:li", xmlMgr, res.contributors);
						res.GetBagItems(xmlDoc, "dc:language/rdf:Bag/rdf:li", xmlMgr, res.languages);
						res.GetBagItems(xmlDoc, "dc:publisher/rdf:Bag/rdf:li", xmlMgr, res.publishers);
						res.GetBagItems(xmlDoc, "dc:relation/rdf:Bag/rdf:li", xmlMgr, res.relations);
						res.m_copyright = GetNodeValue(xmlDoc, "dc:rights/rdf:Alt/rdf:li", xmlMgr);
						res.GetBagItems(xmlDoc, "dc:type/rdf:Bag/rdf:li", xmlMgr, res.types);
						res.GetBagItems(xmlDoc, "dc:date/rdf:Seq/rdf:li", xmlMgr, res.dates);
						res.GetBagItems(xmlDoc, "dc:subject/rdf:Bag/rdf:li", xmlMgr, res.keywords);

						// xmp
						res.m_createDate = GetNodeDateTime(xmlDoc, "xmp:CreateDate", xmlMgr);
						res.m_modifyDate = GetNodeDateTime(xmlDoc, "xmp:ModifyDate", xmlMgr);
						res.m_metadataDate = GetNodeDateTime(xmlDoc, "xmp:MetadataDate", xmlMgr);
						res.m_creatorTool = GetNodeValue(xmlDoc, "xmp:CreatorTool", xmlMgr);

						// other
						res.m_producer = GetNodeValue(xmlDoc, "pdf:Producer", xmlMgr);

						// accessibility
						res.m_pdfUA = GetNodeInt(xmlDoc, "pdfuaid:part", xmlMgr);
						// Set to None first so that a missing or unmatched conformance and part
						// leaves the level at None.
						res.m_pdfA = PdfAConformanceLevel.None;
						var conf = GetNodeValue(xmlDoc, "pdfaid:conformance", xmlMgr);
						if (string.IsNullOrEmpty(conf))
						{
							// Conformance and part may appear as child elements or as attributes
							// of a Description, so the element form is tried first and the
							// attribute form next.
							conf = GetAttrValue(xmlDoc, "pdfaid:conformance", xmlMgr);
						}
						if (!string.IsNullOrEmpty(conf))
						{
							// might be both node or attr
							var pa = GetNodeInt(xmlDoc, "pdfaid:part", xmlMgr);
							if (pa == null)
							{
								pa = GetAttrInt(xmlDoc, "pdfaid:part", xmlMgr);
							}
							if (pa != null)
							{
								foreach (var pal in ConformanceLevels)
								{
									// The letter comparison is case-sensitive: conformance "B"
									// with part 2 gives PdfA2b, but "b" matches nothing and the
									// level stays None.
									if (pal.Value.Item1 == conf && pal.Value.Item2 == pa)
									{
										res.m_pdfA = pal.Key;
										break;
									}
								}
							}
						}

						// custom properties
						var xUserProps = xmlDoc.SelectNodes(nsXmp_XMPMeta_RDF_Desc + "*", xmlMgr);
						if (xUserProps != null)
						{
							// Detached for the same reason as in GetBagItems, so loaded properties
							// don't count as edits.
							res.userProps.CollectionChanged -= res.SetChanged;
							foreach (var prop in xUserProps)
							{
								var node = (prop as XmlNode);
								// only supported namespaces, and only elements that are not stored in dedicated properties
								if (NsElements.TryGetValue(node.NamespaceURI, out var nss) && !nss.Contains(node.LocalName))
								{
									// Create skips the namespace and name checks the public
									// constructor applies, since the namespace was already
									// filtered above.
									res.userProps.Add(UserProp.Create(node.NamespaceURI, node.LocalName, node.InnerText));
								}
							}
							res.userProps.CollectionChanged += res.SetChanged;
						}
					}
					catch
					{
					}
				}

				return res;
			}

			/// <summary>
			/// Each string collection gets the change handler at creation, so user edits to it mark
			/// the owner changed.
			/// </summary>
			ObservableCollection<string> NewCollection()
			{
				var res = new ObservableCollection<string>();
				res.CollectionChanged += SetChanged;
				return res;
			}
		}
	}
}
