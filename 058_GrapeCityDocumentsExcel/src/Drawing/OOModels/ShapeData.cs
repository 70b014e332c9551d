/*
 * Extends BarPlotAreaModel with several model references, three lists, two nullable numbers, three
 * flags, a string, a text body and alt text, and can copy the whole. DeepCopy first takes the base
 * class copy, then replaces each reference field that is set with that object's own Clone or
 * DeepCopy result and rebuilds the three lists entry by entry. DrawingContainer2.Clone uses this
 * method for each shape it holds.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    using System.Collections.Generic;
    internal class ShapeData : BarPlotAreaModel
    {
        private GroupedExtension primaryAxis;
        private ChartOptions3 secondaryAxis;
        private EdgeBorders plotFormat;
        private BodyProperties fill;
        private System.Collections.Generic.List<ComplexShape> layout;
        private TextDocument chartGroups;
        private Counter frame;
        private ShapeSpec picture;
        private System.Collections.Generic.List<IndexHolder> connections;
        private System.Collections.Generic.List<ExtensionEntry> extensions;
        /// <summary>
        /// locks is the one reference field that DeepCopy does not replace, so the copy keeps
        /// whatever value the base copy gave it.
        /// </summary>
        private ExtendedChartType locks;
        private bool isHidden;
        /// <summary>
        /// id and labels are nullable, so null for unset is kept apart from 0.
        /// </summary>
        private uint? id;
        private bool isLocked;
        private string drawings;
        private uint? labels;
        private bool transform;
        private RichText2 textBody;
        private AltTextInfo altText;

        /// <summary>
        /// The three lists start empty; isHidden is set to false, which is already its default, and
        /// the nullable numbers start null.
        /// </summary>
        public ShapeData()
        {
            this.extensions = new List<ExtensionEntry>();
            this.connections = new List<IndexHolder>();
            this.layout = new List<ComplexShape>();
            this.isHidden = false;
        }

        /// <summary>
        /// Hides, rather than overrides, the base DeepCopy, so a call made through a
        /// BarPlotAreaModel reference runs only the base version and skips the steps below.
        /// </summary>
        public new ShapeData DeepCopy()
        {
            // The cast succeeds only when the base copy's runtime type is ShapeData, otherwise it
            // throws InvalidCastException; fields not replaced below keep what that copy holds.
            ShapeData L = (ShapeData)base.DeepCopy();
            // Each single reference is copied only when set, so a null field stays null in the
            // copy.
            if (this.primaryAxis != null)
            {
                L.primaryAxis = this.primaryAxis.Clone();
            }
            if (this.secondaryAxis != null)
            {
                L.secondaryAxis = this.secondaryAxis.Clone();
            }
            // plotFormat and frame use DeepCopy while the others here use Clone; the depth of each
            // copy is decided by that type.
            if (this.plotFormat != null)
            {
                L.plotFormat = this.plotFormat.DeepCopy();
            }
            if (this.fill != null)
            {
                L.fill = this.fill.Clone();
            }
            // The layout list is rebuilt with one Clone per entry in source order; entries are not
            // checked for null, so they must be non-null.
            if (this.layout != null)
            {
                L.layout = new System.Collections.Generic.List<ComplexShape>();
                foreach (var item in this.layout)
                {
                    L.layout.Add(item.Clone());
                }
            }
            if (this.chartGroups != null)
            {
                L.chartGroups = this.chartGroups.Clone();
            }
            if (this.frame != null)
            {
                L.frame = this.frame.DeepCopy();
            }
            if (this.picture != null)
            {
                L.picture = this.picture.Clone();
            }
            // Connections use IndexHolder.DeepCopy per entry; a source list of two entries gives a
            // new list of two copies.
            if (this.connections != null)
            {
                L.connections = new System.Collections.Generic.List<IndexHolder>();
                foreach (var item in this.connections)
                {
                    L.connections.Add(item.DeepCopy());
                }
            }
            if (this.extensions != null)
            {
                L.extensions = new System.Collections.Generic.List<ExtensionEntry>();
                foreach (var item in this.extensions)
                {
                    L.extensions.Add(item.Clone());
                }
            }
            // textBody uses RichText2.Clone, which rebuilds its runs, line ends and effects lists.
            if (this.textBody != null)
            {
                L.textBody = this.textBody.Clone();
            }
            if (this.altText != null)
            {
                L.altText = this.altText.Clone();
            }
            return L;
        }

        public GroupedExtension PrimaryAxis { get { return primaryAxis; } set { primaryAxis = value; } }
        public ChartOptions3 SecondaryAxis { get { return secondaryAxis; } set { secondaryAxis = value; } }
        public EdgeBorders PlotFormat { get { return plotFormat; } set { plotFormat = value; } }
        public BodyProperties Fill { get { return fill; } set { fill = value; } }
        public System.Collections.Generic.List<ComplexShape> Layout { get { return layout; } set { layout = value; } }
        public TextDocument ChartGroups { get { return chartGroups; } set { chartGroups = value; } }
        public Counter Frame { get { return frame; } set { frame = value; } }
        public ShapeSpec Picture { get { return picture; } set { picture = value; } }
        public System.Collections.Generic.List<IndexHolder> Connections { get { return connections; } set { connections = value; } }
        public System.Collections.Generic.List<ExtensionEntry> Extensions { get { return extensions; } set { extensions = value; } }
        public ExtendedChartType Locks { get { return locks; } set { locks = value; } }
        public bool IsHidden { get { return this.isHidden; } set { this.isHidden = value; } }
        public uint? Id { get { return this.id; } set { this.id = value; } }
        public bool IsLocked { get { return this.isLocked; } set { this.isLocked = value; } }
        public string Drawings { get { return this.drawings; } set { this.drawings = value; } }
        public uint? Labels { get { return this.labels; } set { this.labels = value; } }
        public bool Transform { get { return this.transform; } set { this.transform = value; } }
        public RichText2 TextBody { get { return textBody; } set { textBody = value; } }
        public AltTextInfo AltText { get { return this.altText; } set { this.altText = value; } }
    }
}
