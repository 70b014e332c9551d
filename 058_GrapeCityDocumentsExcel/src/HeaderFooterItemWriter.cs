/*
 * Writes a single element, named by the caller, whose content is the text given at construction;
 * BackgroundStep creates one of these for each header or footer text.
 */
namespace GrapeCity.Documents.Excel
{
    internal class HeaderFooterItemWriter : XmlPart
    {
        private readonly string headerFooterText;
        public HeaderFooterItemWriter(string elementName, string text) : base(elementName)
        {
            this.headerFooterText = text;
        }

        /// <summary>
        /// The text is written as the only content between the start and end of the children block.
        /// </summary>
        public override void WriteChildren(XmlWriterBase writer)
        {
            writer.WriteStartPart(XmlNames.ColorPrefix);
            writer.WriteStartChildren();
            writer.WriteValue6(this.headerFooterText);
            writer.WriteEndChildren();
        }
    }
}
