/*
 * Converts a LocalizationResourceCollection to and from a LocalizationResources XML element in the
 * RDL extension namespace. On write, OnWrite drops null or empty collections, then nests one
 * LocalizationResource element per culture that has entries, each holding Data elements with Name
 * and Value children. On read, OnRead reuses a collection from the top of the Manager's context
 * stack if one is there, otherwise creates one, and fills it through three nested readers, one per
 * element level. Each reader loops until the end tag of the element it started on, and warns about
 * and skips unknown child elements.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
	/// <summary>
	/// Surrogate for a LocalizationResources element.
	/// </summary>
	internal sealed class LocalizationResourcesSurrogate : SurrogateBase
	{
		public LocalizationResourcesSurrogate(Manager manager) : base(manager)
		{
		}

		#region Rdl serialization

		/// <summary>
		/// Cultures whose resource has a Count of 0 are left out, so a collection holding only
		/// empty cultures still yields an empty LocalizationResources element.
		/// </summary>
		private void WriteLocalizationResources(GrapeCity.QuaveRen.PageReportModel.LocalizationResourceCollection resources, System.Xml.XmlWriter writer) {

			Manager.RegisterVerbose("Begin WriteLocalizationResources");

			writer.WriteStartElement("dd", "LocalizationResources", this.Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension));

			foreach (KeyValuePair<string, LocalizationResource> resourcePair in resources) {
				if (resourcePair.Value.Count > 0)
					WriteLocalizationResource(resourcePair.Key, resourcePair.Value, writer);
			}

			writer.WriteEndElement();

			Manager.RegisterVerbose("End WriteLocalizationResources");
		}
		private void WriteLocalizationResource(string culture, LocalizationResource resource, XmlWriter writer) {
			Manager.RegisterVerbose("Begin WriteLocalizationResource");

			writer.WriteStartElement("LocalizationResource");
			// The culture key becomes the Language attribute, which the reader requires to be
			// non-empty, or it drops the whole resource.
			writer.WriteAttributeString("Language", culture);

			foreach (KeyValuePair<string, string> resourceDataPair in resource.Data)
				WriteLocalizationResourceData(resourceDataPair.Key, resourceDataPair.Value, writer);

			writer.WriteEndElement();

			Manager.RegisterVerbose("End WriteLocalizationResource");
		}

		private void WriteLocalizationResourceData(string name, string value, XmlWriter writer) {
			Manager.RegisterVerbose("Begin WriteLocalizationResourceData");

			writer.WriteStartElement("Data");

			// Name is written before Value, but the reader accepts the two children in either
			// order.
			writer.WriteElementString("Name", name);
			writer.WriteElementString("Value", value);

			writer.WriteEndElement();

			Manager.RegisterVerbose("End WriteLocalizationResourceData");
		}

		private void ReadLocalizationResources(ManagedXmlReader reader, LocalizationResourceCollection resources) {
			Manager.RegisterVerbose("Begin ReadLocalizationResources");

			// The reader is positioned on the LocalizationResources start tag; its local name is
			// kept so the loop ends at this element's own end tag.
			string elementName = reader.LocalName;
			// Skip already leaves the reader on the next node, so that node is not read past.
			bool skipped = false;

			while (skipped || reader.Read()) {
				skipped = false;
				if (reader.NodeType == XmlNodeType.Element) {
					switch (reader.LocalName) {
						case "LocalizationResource":
							string culture = reader.GetAttribute("Language");
							// A LocalizationResource with a missing or empty Language attribute is
							// skipped with all its data; otherwise the collection indexer for that
							// culture supplies the resource that receives the entries.
							if (string.IsNullOrEmpty(culture)) {
								reader.Skip();
								skipped = true;
							} else
								ReadLocalizationResource(reader, resources[culture]);
							break;
						default:
							Manager.RegisterWarning("Unexpected node for LocalizationResources: {0},", reader.LocalName);
							reader.Skip();
							skipped = true;
							break;
					}
				} else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName) {
					break;
				}
			}

			Manager.RegisterVerbose("End ReadLocalizationResources");

		}

		private void ReadLocalizationResource(ManagedXmlReader reader, LocalizationResource resource) {

			Manager.RegisterVerbose("Begin ReadLocalizationResource");

			// An empty resource has no end tag and holds no data.
			if (reader.IsEmptyElement)
				return;

			string elementName = reader.LocalName;

			while (reader.Read()) {
				if (reader.NodeType == XmlNodeType.Element) {
					switch (reader.LocalName) {
						case "Data":
							// An empty Data element has no children and no end tag, so it is
							// passed over; reading into it would run on past its siblings looking
							// for an end tag.
							if (!reader.IsEmptyElement)
								ReadLocalizationResourceData(reader, resource);
							break;
						default:
							Manager.RegisterWarning("Unexpected node for LocalizationResource: {0},", reader.LocalName);
							reader.Skip();
							break;
					}
				} else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName) {
					break;
				}
			}
			Manager.RegisterVerbose("End ReadLocalizationResource");
		}
		private void ReadLocalizationResourceData(ManagedXmlReader reader, LocalizationResource resource) {
			Manager.RegisterVerbose("Begin ReadLocalizationResourceData");

			string elementName = reader.LocalName;
			// resourceName starts as null, so a Data element without a Name is discarded, while
			// resourceValue starts empty, so <Data><Name>Title</Name></Data> adds Title with an
			// empty string.
			string resourceName = null;
			string resourceValue = string.Empty;

			while (reader.Read()) {
				if (reader.NodeType == XmlNodeType.Element) {
					switch (reader.LocalName) {
						case "Name":
							// If Name or Value appears more than once, the last text read wins.
							resourceName = reader.ReadString();
							break;
						case "Value":
							resourceValue = reader.ReadString();
							break;
						default:
							Manager.RegisterWarning("Unexpected node for LocalizationResource data: {0},", reader.LocalName);
							reader.Skip();
							break;
					}
				} else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName) {
					break;
				}
			}

			if (!string.IsNullOrEmpty(resourceName))
				resource.AddResourceValue(resourceName, resourceValue);

			Manager.RegisterVerbose("End ReadLocalizationResourceData");
		}

		/// <summary>
		/// Deserializes LocalizationResources from RDL.
		/// </summary>
		protected override object OnRead(ManagedXmlReader reader)
		{
			Manager.RegisterVerbose("Begin LocalizationResourceCollection OnRead");

			LocalizationResourceCollection localizationResources = null;

			// A caller can push an existing collection on the context stack to have it filled in
			// place; popping it means it is used by only one read.
			if (Manager.Context.Count != 0 && Manager.Context.Peek() is LocalizationResourceCollection)
				localizationResources = (LocalizationResourceCollection)Manager.Context.Pop();
			else
				localizationResources = new LocalizationResourceCollection();

			// An empty LocalizationResources element has no children or end tag, so the collection
			// is returned as found, and the end verbose message is not logged.
			if (reader.IsEmptyElement)
				return localizationResources;

			ReadLocalizationResources(reader, localizationResources);

			Manager.RegisterVerbose("End LocalizationResourceCollection OnRead");
			return localizationResources;
		}

		/// <summary>
		/// Gets the .NET type for this surrogate.
		/// </summary>
		public override Type ObjectType
		{
			get
			{
				return typeof(GrapeCity.QuaveRen.PageReportModel.LocalizationResourceCollection);
			}
		}

		/// <summary>
		/// Gets element name for LocalizationResources.
		/// </summary>
		public override string ElementName
		{
			get
			{
				// The writer emits this same local name, with the dd prefix, in the RDL extension
				// namespace.
				return "LocalizationResources";
			}
		}

		/// <summary>
		/// Serializes LocalizationResources to RDL.
		/// </summary>
		protected override void OnWrite(object localizationResourceCollectionObject, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin LocalizationResourceCollection surrogate OnWrite");

			LocalizationResourceCollection localizationResourceCollection = localizationResourceCollectionObject as LocalizationResourceCollection;
			// The as-cast yields null for an object of any other type, so null, wrong-type and
			// empty collections all write nothing, not even the wrapper element.
			if (localizationResourceCollection == null || localizationResourceCollection.Count == 0)
			{
				Manager.RegisterVerbose("LocalizationResourceCollection object passed in is null or empty");
				return;
			}

			WriteLocalizationResources(localizationResourceCollection, writer);
			Manager.RegisterVerbose("End LocalizationResourceCollection surrogate OnWrite");
		}
		#endregion // end Rdl serialization
	}
}
