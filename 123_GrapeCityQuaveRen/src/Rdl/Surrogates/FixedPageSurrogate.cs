/*
 * Reads and writes a FixedPage element. Name is an attribute and plain string and enum properties
 * are read directly. The nested Pages, Grouping, Sorting and Filters go through ReadUsingSurrogate
 * and WriteUsingSurrogate. Reading matches children by name in any order. Writing emits them in a
 * fixed order and leaves out values that are empty or equal to their defaults. LayerName belongs
 * to the DD RDL extension namespace rather than the standard one.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using SPM = GrapeCity.QuaveRen.Rdl.Persistence.Metadata.StandardPropertyMetadata;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	internal sealed class FixedPageSurrogate : SurrogateBase<FixedPage>
	{
		public FixedPageSurrogate(Manager manager) : base(manager, "FixedPage")
		{
		}

		protected override void ReadElement(ManagedXmlReader reader, FixedPage page)
		{
			ReadNode(reader, page, ReadFixedPageProp,
			(p, r) =>
			{
				p.Name = r.GetAttribute(nameof(p.Name));
			});
		}

		static private bool ReadFixedPageProp(FixedPage page, ManagedXmlReader reader, SurrogateBase<FixedPage> surr)
		{
			switch (reader.LocalName)
			{
                // LayerName is taken only when it is in the extension namespace. A same-named
                // element in any other namespace breaks out of the switch and returns false.
                case SPM.LayerName:
                    if (reader.IsDDRdlExtensionNamespace())
                    {
                        page.LayerName = reader.ReadString();
                        return true;
                    }
                    break;
				case SPM.DataSetName:
					page.DataSetName = reader.ReadString();
					return true;

				case SPM.Pages:
					// List-valued children are appended to the page's existing lists, so repeated
					// elements add entries rather than replace them.
					page.Pages.AddRange(surr.ReadUsingSurrogate<IList<Page>>(SPM.Pages, reader));
					return true;

				// Both the Group and the Grouping element name fill the same Grouping property.
				case SPM.Group:
				case SPM.Grouping:
					page.Grouping = surr.ReadUsingSurrogate<Grouping>(reader);
					return true;

				case SPM.Sorting:
					page.Sorting.AddRange(surr.ReadUsingSurrogate<IList<SortBy>>(SPM.Sorting, reader));
					return true;

				case SPM.DataElementName:
					page.DataElementName = reader.ReadString();
					return true;

				case SPM.DataElementOutput:
					page.DataElementOutput = reader.ReadEnum(page.DataElementOutput);
					return true;

				case SPM.Filters:
					page.Filters.AddRange(surr.ReadUsingSurrogate<IList<Filter>>(SPM.Filters, reader));
					return true;
			}
			return false;
		}

		protected override void WriteElement(XmlWriter writer, FixedPage page)
		{
			writer.WriteStartElement(ElementName);
			writer.WriteAttributeString(nameof(page.Name), page.Name);
			if (page.Pages.Count > 0)
				WriteUsingSurrogate(page.Pages, SPM.Pages, writer);
			if (page.DataSetName.Length > 0)
				writer.WriteElementString(SPM.DataSetName, page.DataSetName);
			// A grouping is written only when it has a non-empty name and at least one group
			// expression; otherwise it is dropped from the output.
			if ((page.Grouping != null) && (page.Grouping.Name.Length > 0) && (page.Grouping.GroupExpressions != null) && (page.Grouping.GroupExpressions.Count > 0))
				WriteUsingSurrogate(page.Grouping, SPM.Grouping, writer);
			// Sorting is handed on whenever it is non-null, even when it has no entries.
			if (page.Sorting != null)
				WriteUsingSurrogate(page.Sorting, SPM.Sorting, writer);
			// DataElementName is left out when it is empty or equal to the page Name.
			if ((page.DataElementName.Length > 0) && (page.DataElementName != page.Name))
				writer.WriteElementString(SPM.DataElementName, page.DataElementName);
			if (page.DataElementOutput != Manager.Defaults.DataElementOutputDefault)
				writer.WriteElementString(SPM.DataElementOutput, page.DataElementOutput.ToString());
			if (page.Filters != null && page.Filters.Count > 0)
				WriteUsingSurrogate(page.Filters, SPM.Filters, writer);
            // An empty layer name is not written, and neither is one equal to "default" in any
            // letter case.
            if (!string.IsNullOrEmpty(page.LayerName) && !String.Equals(page.LayerName, "default", StringComparison.InvariantCultureIgnoreCase))
                writer.WriteDDElementString(SPM.LayerName, page.LayerName, Manager);
			writer.WriteEndElement();
		}
	}
}
