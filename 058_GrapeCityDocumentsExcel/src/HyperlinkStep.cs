/*
 * Writes the printOptions element from PrintFlags, adding one attribute for each flag that is set,
 * plus a lossless-mode block that stores two header visibility values as integers.
 */
namespace GrapeCity.Documents.Excel
{
    internal class HyperlinkStep : XmlPart
    {
        private readonly PrintFlags option;

        public HyperlinkStep(PrintFlags option) : base("printOptions")
        {
            this.option = option;
        }

        public override void WriteAttributes(XmlWriterBase writer)
        {
            // With a null option the element is written with no attributes, and WriteExtras writes
            // nothing.
            if (this.option != null)
            {
                if (this.option.isDraft)
                {
                    writer.WriteAttribute("horizontalCentered", "1");
                }
                if (this.option.isCentered)
                {
                    writer.WriteAttribute("verticalCentered", "1");
                }
                if (this.option.Both)
                {
                    writer.WriteAttribute("headings", "1");
                }
                if (this.option.isHidden)
                {
                    writer.WriteAttribute("gridLines", "1");
                }
                // gridLinesSet is written only as "0", when isVisible is false.
                if (!this.option.isVisible)
                {
                    writer.WriteAttribute("gridLinesSet", "0");
                }
            }
        }

        public override void WriteExtras(XmlWriterBase writer)
        {
            if (this.option != null)
            {
                writer.WriteStartPart(XmlNames.LosslessMode);
                writer.WriteStartElement();
                // The booleans are encoded as 2 for true and 1 for false, e.g. Gridlines true
                // writes showRowHeader=2.
                writer.WriteProperty("showRowHeader", this.option.Gridlines ? 2 : 1);
                writer.WriteProperty("showColumnHeader", this.option.Headings ? 2 : 1);
                writer.WriteEndElement();
            }
        }
    }
}
