namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// One link of a shape or of a cell range, as IHyperlink, over the stored Hyperlink2. The
    /// stored fields follow the xlsx attributes: TextToDisplay holds the location (sub address),
    /// Target the display text, SubAddress the mail subject of a mailto: address.
    /// </summary>
    internal class ShapeHyperlink : IHyperlink
    {
        private readonly HyperlinkCollection links;

        private readonly Hyperlink2 data;

        private readonly IRange range;

        /// <summary>range is null for a shape link.</summary>
        public ShapeHyperlink(HyperlinkCollection links, Hyperlink2 data, IRange range)
        {
            this.links = links;
            this.data = data;
            this.range = range;
        }

        public string Name
        {
            get { return this.data.Target; }
        }

        public IRange Range
        {
            get { return this.range; }
        }

        public IShape Shape
        {
            get { return this.data.TargetShape == null ? null : ShapeConverter.ToShape(this.data.TargetShape); }
        }

        public string Address
        {
            get { return this.data.Address; }
            set { this.data.Address = value; }
        }

        public string EmailSubject
        {
            get { return this.data.SubAddress; }
            set { this.data.SubAddress = value; }
        }

        public string ScreenTip
        {
            get { return this.data.ScreenTip; }
            set { this.data.ScreenTip = value; }
        }

        public string SubAddress
        {
            get { return this.data.TextToDisplay; }
            set { this.data.TextToDisplay = value; }
        }

        public string TextToDisplay
        {
            get { return this.data.Target; }
            set { this.data.Target = value; }
        }

        public void Delete()
        {
            if (this.data.TargetShape != null)
            {
                this.links.Remove(this.data.TargetShape);
            }
            else
            {
                this.links.Remove(new[] { this.data.TargetRange });
            }
        }
    }
}
