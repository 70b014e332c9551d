/*
 * Reads and writes a fixed page: a Name attribute plus child elements for nested pages, data set,
 * grouping, sorting, data element settings, filters and a layer name. Reading takes the children
 * by name through a handler. Writing emits them in a set order and leaves out values that are
 * empty or at their default.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Tools;
using System.Collections.Generic;
using System.Xml;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class FixedPageSerializer : ElementSerializer<FixedPage>
	{
		public FixedPageSerializer(SerializationContext manager)
			: base(manager, "FixedPage")
		{
		}

		protected override void ReadElement(XmlElementReader reader, FixedPage page)
		{
			this.wvk(reader, page, (p, r, s) =>
			{
				switch (reader.LocalName)
				{
				case "Pages":
					p.Pages.AddRange(s.wuv<IList<Page>>("Pages", r));
					break;
				case "DataSetName":
					p.DataSetName = r.ReadString();
					break;
				case "Grouping":
					p.Grouping = s.wuw<Grouping>(r);
					break;
				case "Sorting":
					p.Sorting.AddRange(s.wuv<IList<SortBy>>("Sorting", r));
					break;
				case "DataElementName":
					p.DataElementName = r.ReadString();
					break;
				case "DataElementOutput":
					p.DataElementOutput = EnumReader.ReadEnum(r, p.DataElementOutput, false);
					break;
				case "LayerName":
					// LayerName is accepted only from the RDL extension namespace; in any other
					// namespace it is reported as not handled.
					if (!EnumReader.IsDDRdlExtensionNamespace(r)) return false;
					p.LayerName = r.ReadString();
					break;
				case "Filters":
					p.Filters.AddRange(s.wuv<IList<Filter>>("Filters", r));
					break;
				default:
					return false;
				}
				return true;

			}, (FixedPage p, XmlElementReader r) => p.Name = r.GetAttribute("Name"));
		}

		protected override void __n1add800a5124b47273590edf(XmlWriter writer, FixedPage page)
		{
			writer.WriteStartElement(ElementName);
			writer.WriteAttributeString("Name", page.Name);
			if (page.Pages.Count > 0)
			{
				wuy(page.Pages, "Pages", writer);
			}
			if (page.DataSetName.Length > 0)
			{
				writer.WriteElementString("DataSetName", page.DataSetName);
			}
			// Grouping is written only when it has a name and at least one group expression.
			if (page.Grouping != null && page.Grouping.Name.Length > 0
				&& page.Grouping.GroupExpressions != null && page.Grouping.GroupExpressions.Count > 0)
			{
				wuy(page.Grouping, "Grouping", writer);
			}

			// Sorting is written whenever it is non-null, even when it is empty.
			if (page.Sorting != null)
			{
				wuy(page.Sorting, "Sorting", writer);
			}
			// A DataElementName equal to the page name is left out; for example, Name "Page1" with
			// DataElementName "Page1" writes nothing here.
			if (page.DataElementName.Length > 0 && page.DataElementName != page.Name)
				writer.WriteElementString("DataElementName", page.DataElementName);
			if (page.DataElementOutput != NamespaceHelper.Defaults.DataElementOutputDefault)
				writer.WriteElementString("DataElementOutput", page.DataElementOutput.ToString());
			if (page.Filters != null && page.Filters.Count > 0)
			{
				wuy(page.Filters, "Filters", writer);
			}

			// The layer name goes into the extension namespace with the "dd" prefix. It is skipped
			// when empty or equal to "default" in any letter case, such as "Default".
			if (!string.IsNullOrEmpty(page.LayerName) && !string.Equals(page.LayerName, "default", System.StringComparison.InvariantCultureIgnoreCase))
			{
				writer.WriteElementString("dd", "LayerName", NamespaceHelper.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), page.LayerName);
			}

			writer.WriteEndElement();
		}
	}
}
