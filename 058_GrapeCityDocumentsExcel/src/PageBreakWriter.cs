/*
 * Writes one brk element for a page break; each numeric attribute appears only when it is
 * positive, and the man and pt flags appear only when set.
 */
namespace GrapeCity.Documents.Excel
{
    internal class PageBreakWriter : XmlPart
    {
        private readonly PageBreak entry;
        public PageBreakWriter(PageBreak entry) : base("brk")
        {
            this.entry = entry;
        }

        public override void WriteAttributes(XmlWriterBase writer)
        {
            // Zero values are omitted, so a break at index 0 with FirstColumn 0 writes neither id
            // nor min.
            if (this.entry.Index > 0)
            {
                writer.WriteAttribute("id", this.entry.Index.ToString(InvariantFormats.Culture));
            }
            if (this.entry.FirstColumn > 0)
            {
                writer.WriteAttribute("min", this.entry.FirstColumn.ToString(InvariantFormats.Culture));
            }
            if (this.entry.LastColumn > 0)
            {
                writer.WriteAttribute("max", this.entry.LastColumn.ToString(InvariantFormats.Culture));
            }
            // man and pt are written as the number 1 and are absent when their flags are clear.
            if (this.entry.IsManual)
            {
                writer.WriteProperty("man", 1);
            }
            if (this.entry.IsLocked)
            {
                writer.WriteProperty("pt", 1);
            }
        }
    }
}
