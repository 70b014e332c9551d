using System.Collections.Generic;
using System.Xml;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	/// Holds methods and properties to support serializing and deserializing objects of
	/// type <see cref="Page"/>.
	/// </summary>
	internal sealed class PageSerializer : ReportElementSerializer<Page>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PageSerializer"/> class.
		/// </summary>
		public PageSerializer(SerializationContext manager)
			: base(manager, "Page")
		{
		}

		/// <summary>
		/// Reads and deserializes an object of type <see cref="Page"/>.
		/// </summary>
		/// <param name="reader">
		/// The <see cref="NamespaceMappingXmlReader"/> object that contains the RDL definition.
		/// </param>
		/// <param name="page">
		/// An instance of <see cref="Page"/> to hold the deserialized state.
		/// </param>
		protected override void ReadItemContent2(NamespaceMappingXmlReader reader, Page page)
		{
			ReadAttributesAndChildren(reader, page, (p, r, s) =>
			{
				switch (reader.LocalName)
				{
					case "ReportItems":
						// Items are appended to what the page already holds, so reading into a
						// page that already has items keeps both sets.
						page.ReportItems.AddRange(s.ReadSurrogateNamed<IList<ReportItem>>("ReportItems", reader));
						break;

					case "Style":
						page.Style = s.ReadSurrogate<Style>(reader);
						break;

					case "ThrowIfPlaceHoldersEmpty":
						// Unlike the other flags, this one is read as a plain boolean, so an
						// expression string cannot be used here.
						page.ThrowIfPlaceHoldersEmpty = reader.ReadBool();
						break;

					default:
						return false;
				}

				return true;
			});
		}

		/// <summary>
		/// Serializes an instance of <see cref="Page"/>.
		/// </summary>
		/// <param name="writer">
		/// The <see cref="XmlWriter"/> used to write the RDL file.
		/// </param>
		/// <param name="page">
		/// The <see cref="Page"/> object to be serialized.
		/// </param>
		protected override void WriteItemContent2(XmlWriter writer, Page page)
		{
			WriteNode(writer, ElementName, page, (w, p, surr) =>
			{
				int pageItemCount = p.ReportItems.Count;

				// An empty collection is left out so that no empty ReportItems element is
				// produced.
				if (pageItemCount > 0)
				{
					surr.WriteSurrogateNamed(p.ReportItems, "ReportItems", w);
				}

				surr.WriteSurrogateNamed(p.Style, "Style", w);

				// The flag is written only when it is true, as "True". False is the value assumed
				// when the element is missing.
				if (p.ThrowIfPlaceHoldersEmpty)
				{
					w.WriteElementString("ThrowIfPlaceHoldersEmpty", "True");
				}
			});
		}
	}
}
