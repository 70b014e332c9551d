/*
 * Reads and writes a fixed page: its Name attribute, nested Pages, data set binding, grouping,
 * sorting, filters, data element settings and a layer name. Nested collections and the grouping
 * are handed to surrogate serializers found by element name and type, and the results read are
 * appended to the page's existing lists. On write, most children are left out when empty or at
 * their default.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Xml;
using GrapeCity.QuaveRen.Rdl.Tools;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    /// <summary>
    /// FixedPage parsing and serialization.
    /// </summary>
    internal sealed class FixedPageSerializer : ReportElementSerializer<GrapeCity.QuaveRen.PageReportModel.FixedPage>
    {
        
        public FixedPageSerializer(SerializationContext manager) : base(manager, "FixedPage")
        {
        }

        
        protected override void ReadItemContent2(NamespaceMappingXmlReader reader, GrapeCity.QuaveRen.PageReportModel.FixedPage output)
        {
            ReadAttributesAndChildren<GrapeCity.QuaveRen.PageReportModel.FixedPage>(reader, output, (page, rdr, __this)=>{
    var text = rdr.LocalName;
    switch (text)
    {
        case "LayerName":
            // LayerName is accepted only in the namespace tested by IsDDRdlExtensionNamespace.
            // Anywhere else it returns false, like an unknown element.
            if (!RdlReaderExtensions.IsDDRdlExtensionNamespace(rdr))
                return false;
            page.LayerName = rdr.ReadString();
            break;
        case "Pages":
            page.Pages.AddRange(__this.ReadSurrogateNamed<System.Collections.Generic.IList<GrapeCity.QuaveRen.PageReportModel.Page>>("Pages", rdr));
            break;
        case "DataSetName":
            page.DataSetName = rdr.ReadString();
            break;
        // Both "Group" and "Grouping" fill the same Grouping property, so whichever is read later
        // wins.
        case "Group":
        case "Grouping":
            page.Grouping = __this.ReadSurrogate<GrapeCity.QuaveRen.PageReportModel.Grouping>(rdr);
            break;
        case "Sorting":
            page.Sorting.AddRange(__this.ReadSurrogateNamed<System.Collections.Generic.IList<GrapeCity.QuaveRen.PageReportModel.SortBy>>("Sorting", rdr));
            break;
        case "DataElementName":
            page.DataElementName = rdr.ReadString();
            break;
        case "DataElementOutput":
            page.DataElementOutput = RdlReaderExtensions.ReadEnum<GrapeCity.QuaveRen.PageReportModel.DataElementOutput>(rdr, page.DataElementOutput, false);
            break;
        case "Filters":
            page.Filters.AddRange(__this.ReadSurrogateNamed<System.Collections.Generic.IList<GrapeCity.QuaveRen.PageReportModel.Filter>>("Filters", rdr));
            break;
        default:
            return false;
    }
    return true;
}, (item, rdr)=>item.Name = rdr.GetAttribute("Name"));
        }

        
        protected override void WriteItemContent2(XmlWriter writer, GrapeCity.QuaveRen.PageReportModel.FixedPage input)
        {
            // Uses the base's ElementName rather than a literal string.
            writer.WriteStartElement(ElementName);
            // Grouping is written only when it has a non-empty Name and at least one group
            // expression. Sorting is written whenever it is non-null, even if empty.
            // DataElementName is written only when it is non-empty and differs from Name, and
            // DataElementOutput only when it differs from Manager2.Defaults. LayerName is written
            // only when it is non-empty and not "default" in any letter case, through
            // WriteDDElementString, the write-side counterpart of the namespace check on read.
            writer.WriteAttributeString("Name", input.Name);
            
            // Pages
            if (input.Pages.Count > 0)
                WriteSurrogateNamed(input.Pages, "Pages", writer);
            
            // DataSetName
            if (input.DataSetName.Length > 0)
                writer.WriteElementString("DataSetName", input.DataSetName);
            
            // Grouping
            if ((input.Grouping != null) && (input.Grouping.Name.Length > 0) && (input.Grouping.GroupExpressions != null) && (((System.Collections.CollectionBase)(input.Grouping.GroupExpressions)).Count > 0))
                WriteSurrogateNamed(input.Grouping, "Grouping", writer);
            
            // Sorting
            if (input.Sorting != null)
                WriteSurrogateNamed(input.Sorting, "Sorting", writer);
            
            // DataElementName
            if ((input.DataElementName.Length > 0) && (input.DataElementName != input.Name))
                writer.WriteElementString("DataElementName", input.DataElementName);
            
            // DataElementOutput
            if (input.DataElementOutput != Manager2.Defaults.DataElementOutputDefault)
                writer.WriteElementString("DataElementOutput", input.DataElementOutput.ToString());
            
            // Filters
            if ((input.Filters != null) && (input.Filters.Count > 0))
                WriteSurrogateNamed(input.Filters, "Filters", writer);
            
            // LayerName
            if ((!string.IsNullOrEmpty(input.LayerName)) && (!string.Equals(input.LayerName, "default", StringComparison.InvariantCultureIgnoreCase)))
                RdlWriterExtensions.WriteDDElementString(writer, "LayerName", input.LayerName, Manager2);
            writer.WriteEndElement();
        }

    }
}
