/*
 * Writes the pageMargins element with six margin values from PageMargins, plus a lossless-mode
 * block built from PageSetup. Each part depends only on its own source object.
 */
namespace GrapeCity.Documents.Excel
{
    internal class PrintStep : XmlPart
    {
        private readonly PageMargins margins;
        private readonly PageSetup pageSettings;

        public PrintStep(PageMargins margins, PageSetup pageSettings) : base("pageMargins")
        {
            this.margins = margins;
            this.pageSettings = pageSettings;
        }

        public override void WriteAttributes(XmlWriterBase writer)
        {
            if (this.margins != null)
            {
                // When margins are present, all six values are written, even ones that are zero.
                writer.WriteProperty("left", this.margins.Left);
                writer.WriteProperty("right", this.margins.Right);
                writer.WriteProperty("top", this.margins.Top);
                writer.WriteProperty("bottom", this.margins.Bottom);
                writer.WriteProperty("header", this.margins.Header);
                writer.WriteProperty("footer", this.margins.Footer);
            }
        }

        public override void WriteExtras(XmlWriterBase writer)
        {
            if (this.pageSettings != null)
            {
                // When pageSettings is null this writes nothing, whereas HeaderFooterStep writes
                // an empty block in that case.
                writer.WriteStartPart(XmlNames.LosslessMode);
                writer.WriteStartElement();
                // These four booleans are written every time, whatever their values.
                writer.WriteProperty("bestFitRows", this.pageSettings.useFirstPageNumber);
                writer.WriteProperty("bestFitColumns", this.pageSettings.fitToPage);
                writer.WriteProperty("showBorder", this.pageSettings.printGridlines);
                writer.WriteProperty("useMax", this.pageSettings.printHeadings);
                // pageRange is omitted only for a null printArea; an empty string is still
                // written.
                if (this.pageSettings.printArea != null)
                {
                    writer.WriteAttribute("pageRange", this.pageSettings.printArea);
                }
                writer.WriteProperty("qualityFactor", this.pageSettings.spacing);
                writer.WriteEndElement();
            }
        }
    }
}
