/*
 * Holds the key format of one legend entry and exposes the series settings the key shows. Equality
 * and hashing use only the series reference and point index, so styles for the same series and
 * point compare equal even on different entries. The key's frame format chains to the legend's
 * format, and ApplyStyle and ExportStyle move it to and from a ChartOptions3.
 */
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Drawing
{
    // format of a legend entry key
    internal class LegendEntryStyle : ChartNodeBase
    {
        private readonly ChartSeries series;
        private readonly LegendEntry entry;
        /// <summary>
        /// -1 means the entry stands for a whole series or trendline; a value of 0 or more marks
        /// one point of a pie-family or waterfall chart.
        /// </summary>
        private readonly int pointIndex = -1;

        public LegendEntryStyle(LegendEntry entry, ChartSeries series, int pointIndex = -1)
        {
            this.entry = entry;
            this.series = series;
            this.pointIndex = pointIndex;
        }

        public override bool Equals(object obj)
        {
            LegendEntryStyle other = obj as LegendEntryStyle;
            if (other == null)
            {
                return false;
            }
            // The trendline is not compared, so a series entry and that series' trendline entry,
            // both at -1, are equal.
            return ReferenceEquals(this.series, other.series) && this.pointIndex == other.pointIndex;
        }

        public override int GetHashCode()
        {
            int hash = this.pointIndex.GetHashCode();
            if (this.series != null)
            {
                // A null series leaves the hash as the point index alone.
                hash ^= this.series.GetHashCode();
            }
            return hash;
        }

        public IChartFormat Extension => base.Extension;

        public LegendEntry Entry => this.entry;

        internal ChartSeries Series => this.series;

        internal int PointIndex => this.pointIndex;

        // The key's series settings, under the names LegendEntryKey (the public key wrapper) calls
        // them: IsVisible is the series' InvertIfNegative, LineWidth its PictureUnit, Smooth its
        // HasDataLabels and Inverted its Smooth.
        public bool IsVisible
        {
            get => this.series.InvertIfNegative;
            set => this.series.InvertIfNegative = value;
        }

        /// <summary>
        /// Marker settings read and write the series directly, so changing them here changes the
        /// series itself.
        /// </summary>
        public IChartFormat MarkerFormat => this.series.MarkerFormat;

        public int MarkerSize
        {
            get => this.series.MarkerSize;
            set => this.series.MarkerSize = value;
        }

        public MarkerStyle Marker
        {
            get => this.series.MarkerSymbol;
            set => this.series.MarkerSymbol = value;
        }

        public double LineWidth
        {
            get => this.series.PictureUnit;
            set => this.series.PictureUnit = value;
        }

        public bool Smooth
        {
            get => this.series.HasDataLabels;
            set => this.series.HasDataLabels = value;
        }

        public bool Inverted
        {
            get => this.series.Smooth;
            set => this.series.Smooth = value;
        }

        /// <summary>
        /// Clears the key's own format, so it follows the legend's format again.
        /// </summary>
        public void Reset() => this.ReleaseFormat();

        protected override ShapeFormat CreateFormat()
        {
            // The format's parent is found through the entry's legend, so unset key properties
            // come from the legend frame.
            return new ShapeFormat(this.entry.Legend.Chart, this.entry.Legend.LegendFormat as ShapeFormat, null, null, null);
        }

        public void ApplyStyle(ChartOptions3 model, WorkbookContext3 context)
        {
            this.ApplyFormat(model, context);
        }

        public ChartOptions3 ExportStyle(WorkbookContext3 context, bool all = true)
        {
            return base.ExtractFormat(context, true);
        }
    }
}
