/*
 * Writes an extension list. WriteChildren opens a child collection. WriteExtension writes one ext
 * element with a fixed two-value child part, then hands off to WritePivotFilter, which adds one
 * x15:pivotFilter element with useWholeDay set to 1. Each method closes every child collection it
 * opens before it returns.
 */
using GrapeCity.Documents.Excel;






namespace GrapeCity.Documents.Excel
{
    internal class ExtensionListWriter : XmlPart
    {
        public ExtensionListWriter()
            :base("extLst")
        {
        }

        public override void WriteChildren(XmlWriterBase writer)
        {
            writer.WriteStartPart(XmlNames.ColorPrefix);
            writer.WriteStartChildren();
            WriteExtension(writer);
            writer.WriteEndChildren();
        }

        static void WriteExtension(XmlWriterBase writer)
        {
            string rid = "r_";

            writer.WriteStartElement();
            writer.WriteAttribute(XmlNames.NumberPrefix, "ext");
            writer.WriteStartPart(rid);
            writer.WriteStartChildren();
            writer.WriteValue5(0x20);
            writer.WriteValue5('F');
            writer.WriteEndChildren();

            // The pivot filter part goes inside the ext element, which is still open here, so it
            // must come before WriteEndElement.
            WritePivotFilter(writer);



            writer.WriteEndElement();
        }

        static void WritePivotFilter(XmlWriterBase writer)
        {
            writer.WriteStartPart(XmlNames.ColorPrefix);
            writer.WriteStartChildren();

            writer.WriteStartElement();
            writer.WriteAttribute(XmlNames.NumberPrefix, "x15:pivotFilter");

            writer.WriteAttribute("useWholeDay", "1");

            writer.WriteEndElement();

            writer.WriteEndChildren();
        }
    }
}
