/*
 * Builds a headerFooter element from HeaderFooterText: the constructor adds one
 * HeaderFooterItemWriter child for each header or footer text that is present, and WriteAttributes
 * adds the layout flags that are set. Each child writes its own element name together with its
 * text.
 */
namespace GrapeCity.Documents.Excel
{
    internal class BackgroundStep : XmlPart
    {
        private readonly HeaderFooterText headerFooter;
        /// <summary>
        /// The constructor reads the texts directly, so headerFooter must be non-null here, even
        /// though WriteAttributes checks it for null.
        /// </summary>
        public BackgroundStep(HeaderFooterText headerFooter) : base("headerFooter")
        {
            this.headerFooter = headerFooter;
            // The first two texts need to be non-empty, while the remaining four only need to be
            // non-null, so an empty string for those still produces an element with empty content.
            if (!string.IsNullOrEmpty(this.headerFooter.leftHeader))
            {
                this.Children.Add(new HeaderFooterItemWriter("oddHeader", this.headerFooter.leftHeader));
            }
            if (!string.IsNullOrEmpty(this.headerFooter.centerHeader))
            {
                this.Children.Add(new HeaderFooterItemWriter("oddFooter", this.headerFooter.centerHeader));
            }
            if (this.headerFooter.rightHeader != null)
            {
                this.Children.Add(new HeaderFooterItemWriter("evenHeader", this.headerFooter.rightHeader));
            }
            if (this.headerFooter.leftFooter != null)
            {
                this.Children.Add(new HeaderFooterItemWriter("evenFooter", this.headerFooter.leftFooter));
            }
            if (this.headerFooter.centerFooter != null)
            {
                this.Children.Add(new HeaderFooterItemWriter("firstHeader", this.headerFooter.centerFooter));
            }
            if (this.headerFooter.rightFooter != null)
            {
                this.Children.Add(new HeaderFooterItemWriter("firstFooter", this.headerFooter.rightFooter));
            }
        }

        public override void WriteAttributes(XmlWriterBase writer)
        {
            if (this.headerFooter != null)
            {
                if (this.headerFooter.isDifferentFirst)
                {
                    writer.WriteAttribute("differentOddEven", "1");
                }
                if (this.headerFooter.isDifferentOddEven)
                {
                    writer.WriteAttribute("differentFirst", "1");
                }
                // scaleWithDoc and alignWithMargins are written only as "0"; when the attribute is
                // absent, the true case is implied.
                if (!this.headerFooter.withDocument)
                {
                    writer.WriteAttribute("scaleWithDoc", "0");
                }
                if (!this.headerFooter.alignWithMargins)
                {
                    writer.WriteAttribute("alignWithMargins", "0");
                }
            }
        }
    }
}
