/*
 * Reads and writes an embedded style sheet: a Name attribute and one Data child whose text is
 * stored as an unparsed string.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Xml;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    /// <summary>
    /// EmbeddedStyleSheet parsing and serialization.
    /// </summary>
    internal sealed class EmbeddedStyleSheetSerializer : ReportElementSerializer<GrapeCity.QuaveRen.PageReportModel.EmbeddedStyleSheet>
    {
        
        public EmbeddedStyleSheetSerializer(SerializationContext manager) : base(manager, "EmbeddedStyleSheet")
        {
        }

        
        protected override void ReadItemContent2(NamespaceMappingXmlReader reader, GrapeCity.QuaveRen.PageReportModel.EmbeddedStyleSheet output)
        {
            // Only Data is claimed. Any other child returns false for ReadAttributesAndChildren to
            // handle, and Name comes from the attribute lambda.
            ReadAttributesAndChildren<GrapeCity.QuaveRen.PageReportModel.EmbeddedStyleSheet>(reader, output, (item, rdr, __this)=>{
    if (rdr.LocalName == "Data")
    {
        item.Data = rdr.ReadString();
        return true;
    }
    return false;
}, (item, rdr)=>item.Name = rdr.GetAttribute("Name"));
        }

        
        protected override void WriteItemContent2(XmlWriter writer, GrapeCity.QuaveRen.PageReportModel.EmbeddedStyleSheet input)
        {
            // WriteNode supplies the element wrapper, so the lambda writes only the Name attribute
            // and Data, which goes through the IsNotEmptyString predicate.
            WriteNode(writer, "EmbeddedStyleSheet", input, (w, item, __this)=>{
    w.WriteAttributeString("Name", item.Name);
    
    // Data
    WriteValue(w, "Data", item.Data, new Predicate<string>[] { IsNotEmptyString });
    return;
});
        }

    }
}
