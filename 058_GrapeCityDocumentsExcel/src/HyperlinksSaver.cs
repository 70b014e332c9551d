/*
 * Builds a hyperlinks element with one HyperlinkWriter child for each link on the sheet that is
 * not external. Each HyperlinkWriter writes the link's ref, an r:id numbered from its own
 * NextRelId when the link has an address, and the optional location, tooltip and display
 * attributes. It then writes a lossless-mode block of display settings taken from the font of the
 * target range's top-left cell.
 */
namespace GrapeCity.Documents.Excel
{
    internal class DataValidationStep : XmlPart, IPartWriter
    {
        private int idCounter;

        public int NextRelId
        {
            get
            {
                return this.idCounter;
            }
            set
            {
                this.idCounter = value;
            }
        }

        public DataValidationStep(Worksheet3 sheet) : base("hyperlinks")
        {
            bool hasHyperlink = false;
            foreach (Hyperlink2 link in sheet.CellData2.Links)
            {
                // External links are skipped entirely and produce no child.
                if (!link.IsExternal)
                {
                    this.Children.Add(new HyperlinkWriter(sheet, link));
                    hasHyperlink = true;
                }
            }
            // Clear runs only when no link was added to the children.
            if (!hasHyperlink)
            {
                this.Children.Clear();
            }
        }
    }

    internal class HyperlinkWriter : XmlPart, IPartWriter
    {
        private readonly Hyperlink2 hyperlink;
        private readonly Worksheet3 sheet;

        private int idCounter;

        public HyperlinkWriter(Worksheet3 sheet, Hyperlink2 hyperlink) : base("hyperlink")
        {
            this.sheet = sheet;
            this.hyperlink = hyperlink;
        }

        public int NextRelId
        {
            get
            {
                return this.idCounter;
            }
            set
            {
                this.idCounter = value;
            }
        }

        public override void WriteAttributes(XmlWriterBase writer)
        {
            CellRange4 range = this.hyperlink.TargetRange;
            writer.WriteAttribute("ref", range.ToString());
            // The relationship counter advances only here, so a link without an Address does not
            // use up an id.
            if (!string.IsNullOrEmpty(this.hyperlink.Address))
            {
                writer.WriteAttribute("r:id", "rId" + NextRelId++);
            }
            if (!string.IsNullOrEmpty(this.hyperlink.TextToDisplay))
            {
                writer.WriteAttribute("location", this.hyperlink.TextToDisplay);
            }
            if (!string.IsNullOrEmpty(this.hyperlink.ScreenTip))
            {
                writer.WriteAttribute("tooltip", this.hyperlink.ScreenTip);
            }
            if (!string.IsNullOrEmpty(this.hyperlink.Target))
            {
                writer.WriteAttribute("display", this.hyperlink.Target);
            }
        }

        public override void WriteExtras(XmlWriterBase writer)
        {
            // The style of the top-left cell of the target range supplies both the link color and
            // the underline setting written below.
            CellFormat3 styleInfo = this.sheet.GetCellFormat(
                this.hyperlink.TargetRange.Row, this.hyperlink.TargetRange.Column);

            writer.WriteStartPart(XmlNames.LosslessMode);
            writer.WriteStartElement();
            string sColor = ColorWriter.GetColorValue(this.sheet.Workbook2, styleInfo.Font.Color, false, false, false);
            // linkColor is omitted when GetColorValue returns null or an empty string.
            if (!string.IsNullOrEmpty(sColor))
            {
                writer.WriteAttribute("linkColor", sColor);
            }
            // Only this exact rgb string is replaced by its hex form "#3399ff"; any other Frame
            // value is written unchanged.
            writer.WriteAttribute("visitedLinkColor", this.hyperlink.Frame == "rgb(51, 153, 255)" ? "#3399ff" : this.hyperlink.Frame);
            // target is omitted when Order is 0.
            if (this.hyperlink.Order != 0)
            {
                writer.WriteProperty("target", this.hyperlink.Order);
            }
            // Only a Single underline writes true; every other underline type, including double
            // underlines, writes false.
            if (styleInfo.Font.Underline == UnderlineType.Single)
            {
                writer.WriteProperty("drawUnderline", true);
            }
            else
            {
                writer.WriteProperty("drawUnderline", false);
            }
            writer.WriteAttribute("command", this.hyperlink.Id);
            writer.WriteEndElement();
        }
    }
}
