/*
 * Writes the pageSetup element from a PageSetup, leaving out most attributes whose value matches
 * its default: Letter paper, scale 100, 1 for the three counts, and 600 dpi. WriteExtras always
 * writes a lossless-mode block, which holds custom paper dimensions only when the paper is User.
 * _getStringValue turns the DPI enum into the decimal text that is written.
 */
namespace GrapeCity.Documents.Excel
{
    internal class HeaderFooterStep : XmlPart
    {
        private readonly PageSetup pageSetup;

        public HeaderFooterStep(PageSetup pageSetup) : base("pageSetup")
        {
            this.pageSetup = pageSetup;
        }

        public override void WriteAttributes(XmlWriterBase writer)
        {
            if (this.pageSetup != null)
            {
                // Letter and User paper write no paperSize; any other paper is written as the
                // enum's integer value.
                if (this.pageSetup.paper != PaperSize.Letter
                    && this.pageSetup.paper != PaperSize.User)
                {
                    int pi = (int)(this.pageSetup.paper);
                    writer.WriteAttribute("paperSize", pi.ToString(InvariantFormats.Culture));
                }
                if (this.pageSetup.scale != 100)
                {
                    writer.WriteAttribute("scale", this.pageSetup.scale.ToString(InvariantFormats.Culture));
                }
                if (this.pageSetup.pagesWide != 1)
                {
                    // Widened to long so a negative value can be written as its unsigned 32-bit
                    // equivalent, e.g. -1 plus 4294967296 gives 4294967295.
                    long firstPageNumber = this.pageSetup.pagesWide;
                    if (firstPageNumber < 0)
                    {
                        firstPageNumber += 4294967296;
                    }
                    writer.WriteProperty("firstPageNumber", firstPageNumber);
                }
                if (this.pageSetup.pagesTall != 1)
                {
                    writer.WriteProperty("fitToWidth", this.pageSetup.pagesTall);
                }
                if (this.pageSetup.copies != 1)
                {
                    writer.WriteProperty("fitToHeight", this.pageSetup.copies);
                }
                // pageOrder appears only for OverThenDown, camel-cased; any other order is left
                // implicit.
                if (this.pageSetup.printOrder == PageOrder.OverThenDown)
                {
                    writer.WriteAttribute("pageOrder", StringHelper.ToCamelCase(this.pageSetup.printOrder.ToString()));
                }
                // orientation is always written, camel-cased from the enum name.
                writer.WriteAttribute("orientation", StringHelper.ToCamelCase(this.pageSetup.orientation.ToString()));
                if (!this.pageSetup.centered)
                {
                    writer.WriteAttribute("usePrinterDefaults", "0");
                }
                if (this.pageSetup.draftQuality)
                {
                    writer.WriteAttribute("blackAndWhite", "1");
                }
                if (this.pageSetup.blackAndWhite)
                {
                    writer.WriteAttribute("draft", "1");
                }
                // cellComments is omitted for None and otherwise camel-cased from the enum name.
                if (this.pageSetup.commentsMode != SpecialCellPlacement.None)
                {
                    writer.WriteAttribute("cellComments", StringHelper.ToCamelCase(this.pageSetup.commentsMode.ToString()));
                }
                if (this.pageSetup.printErrors)
                {
                    writer.WriteAttribute("useFirstPageNumber", "1");
                }

                // Displayed writes no errors attribute; NA keeps its enum name exactly as "NA",
                // bypassing ToCamelCase, and every other mode is camel-cased.
                if (this.pageSetup.errorMode != ErrorDisplayMode.Displayed)
                {
                    var errors = string.Empty;
                    if (this.pageSetup.errorMode == ErrorDisplayMode.NA)
                    {
                        errors = this.pageSetup.errorMode.ToString();
                    }
                    else
                    {
                        errors = StringHelper.ToCamelCase(this.pageSetup.errorMode.ToString());
                    }
                    writer.WriteAttribute("errors", errors);
                }
                // Each resolution is checked on its own, so only a direction that differs from 600
                // dpi writes its attribute.
                if (this.pageSetup.horizontalResolution != DpiResolution.Dpi600)
                {
                    writer.WriteAttribute("horizontalDpi", this._getStringValue(this.pageSetup.horizontalResolution));
                }
                if (this.pageSetup.verticalResolution != DpiResolution.Dpi600)
                {
                    writer.WriteAttribute("verticalDpi", this._getStringValue(this.pageSetup.verticalResolution));
                }
            }
        }

        public override void WriteExtras(XmlWriterBase writer)
        {
            writer.WriteStartPart(XmlNames.LosslessMode);
            writer.WriteStartElement();
            // Custom dimensions are scaled by 100 before writing, e.g. a width of 8.5 is written
            // as 850.
            if (this.pageSetup != null && this.pageSetup.paper == PaperSize.User)
            {
                writer.WriteStartPart("customPaperSize");
                writer.WriteStartElement();
                writer.WriteProperty("width", this.pageSetup.width * 100d);
                writer.WriteProperty("height", this.pageSetup.height * 100d);
                writer.WriteEndElement();
            }
            // The lossless element is opened and closed even when pageSetup is null or the paper
            // is not User, which writes an empty block in those cases.
            writer.WriteEndElement();
        }

        /// <summary>
        /// Maps each listed DPI value to its number as text; any value that is not listed falls
        /// back to "600".
        /// </summary>
        private string _getStringValue(DpiResolution dpi)
        {
            switch (dpi)
            {
                case DpiResolution.Dpi72:
                    return "72";
                case DpiResolution.Dpi96:
                    return "96";
                case DpiResolution.Dpi144:
                    return "144";
                case DpiResolution.Dpi200:
                    return "200";
                case DpiResolution.Dpi300:
                    return "300";
                case DpiResolution.Dpi600:
                    return "600";
                case DpiResolution.Dpi1200:
                    return "1200";
                case DpiResolution.Dpi2400:
                    return "2400";
                default:
                    return "600";
            }
        }
    }
}
