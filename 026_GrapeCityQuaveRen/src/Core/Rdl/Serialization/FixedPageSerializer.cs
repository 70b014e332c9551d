/*
 * Maps a FixedPage model object to and from its XML element. The element has a Name attribute,
 * nested Pages, Sorting, Filters and Grouping parts that are handed to other surrogates, and
 * several plain string or enum children. Reading dispatches each child by local name through
 * ReadChild, so child order in the input does not matter. Writing emits children in a fixed order
 * and skips most of them when they are empty or hold a default.
 */
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	using System;
	using System.Xml;
	using System.Collections.Generic;
	using GrapeCity.Data;
	using GrapeCity.QuaveRen.Rdl;
	using GrapeCity.QuaveRen.PageReportModel;
	using GrapeCity.QuaveRen.Rdl.Tools;
	using GrapeCity.Enterprise.Data.DataEngine.Expressions;
	
	internal sealed class FixedPageSerializer : ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.FixedPage>
	{
		public FixedPageSerializer(RdlManager manager) : base(manager, "FixedPage")
		{
		}
		
		protected override void ReadContent(ReportXmlReader reader, GrapeCity.QuaveRen.PageReportModel.FixedPage page)
		{
			ReadElement<GrapeCity.QuaveRen.PageReportModel.FixedPage>(reader, page, ReadChild, (GrapeCity.QuaveRen.PageReportModel.FixedPage p, ReportXmlReader r) => 
			{
				p.Name = r.GetAttribute("Name");
			});
		}
		
		private static bool ReadChild(GrapeCity.QuaveRen.PageReportModel.FixedPage page, ReportXmlReader reader, ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.FixedPage> surr)
		{
			string m = reader.LocalName;
			switch (m)
			{
				case "Pages":
				{
					// Nested collections are appended to the page's existing lists rather than
					// replacing them.
					page.Pages.AddRange(surr.ReadSurrogate<System.Collections.Generic.IList<GrapeCity.QuaveRen.PageReportModel.Page>>("Pages", reader));
					return true;
				}
				case "Sorting":
				{
					page.Sorting.AddRange(surr.ReadSurrogate<System.Collections.Generic.IList<GrapeCity.QuaveRen.PageReportModel.SortBy>>("Sorting", reader));
					return true;
				}
				case "DataElementName":
				{
					page.DataElementName = reader.ReadString();
					return true;
				}
				case "Filters":
				{
					page.Filters.AddRange(surr.ReadSurrogate<System.Collections.Generic.IList<GrapeCity.QuaveRen.PageReportModel.Filter>>("Filters", reader));
					return true;
				}
				case "DataSetName":
				{
					page.DataSetName = reader.ReadString();
					return true;
				}
				case "DataElementOutput":
				{
					page.DataElementOutput = ReaderExtensions.ReadEnum<DataElementOutput>(reader, page.DataElementOutput, false);
					return true;
				}
				case "Grouping":
				{
					page.Grouping = surr.ReadSurrogateByType<GrapeCity.QuaveRen.PageReportModel.Grouping>(reader);
					return true;
				}
				case "LayerName":
				{
					// LayerName is accepted only from the extension namespace. In any other
					// namespace it returns false, like an unknown child.
					if (!ReaderExtensions.IsDDRdlExtensionNamespace(reader))
					{
						return false;
					}
					
					page.LayerName = reader.ReadString();
					return true;
				}
			}
			
			return false;
		}
		
		protected override void WriteContent(XmlWriter writer, GrapeCity.QuaveRen.PageReportModel.FixedPage page)
		{
			writer.WriteStartElement(ElementName);
			writer.WriteAttributeString("Name", page.Name);
			if (page.Pages.Count > 0)
			{
				WriteSurrogate(page.Pages, "Pages", writer);
			}
			
			if (page.DataSetName.Length > 0)
			{
				writer.WriteElementString("DataSetName", page.DataSetName);
			}
			
			// Grouping is written only when it has a name and at least one group expression;
			// otherwise it is dropped on save.
			if (page.Grouping != null && page.Grouping.Name.Length > 0 && page.Grouping.GroupExpressions != null && page.Grouping.GroupExpressions.Count > 0)
			{
				WriteSurrogate(page.Grouping, "Grouping", writer);
			}
			
			// Sorting is written whenever it is not null, even with no entries. Pages and Filters,
			// by contrast, need a count above zero.
			if (page.Sorting != null)
			{
				WriteSurrogate(page.Sorting, "Sorting", writer);
			}
			
			// A DataElementName equal to the page name is left out. For example, a page named
			// "Page1" with DataElementName "Page1" writes no DataElementName child.
			if (page.DataElementName.Length > 0 && page.DataElementName != page.Name)
			{
				writer.WriteElementString("DataElementName", page.DataElementName);
			}
			
			if (page.DataElementOutput != Manager.Defaults.DataElementOutputDefault)
			{
				writer.WriteElementString("DataElementOutput", page.DataElementOutput.ToString());
			}
			
			if (page.Filters != null && page.Filters.Count > 0)
			{
				WriteSurrogate(page.Filters, "Filters", writer);
			}
			
			// A layer name of "default" in any letter case counts as no layer. Other names go into
			// the extension namespace with the "dd" prefix, which matches the namespace check on
			// read.
			if (!string.IsNullOrEmpty(page.LayerName) && !string.Equals(page.LayerName, "default", StringComparison.InvariantCultureIgnoreCase))
			{
				writer.WriteElementString("dd", "LayerName", Manager.GetNamespaceUri(GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.RdlExtension), page.LayerName);
			}
			
			writer.WriteEndElement();
		}
	}
}
