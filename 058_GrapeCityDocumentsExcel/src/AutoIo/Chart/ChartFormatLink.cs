// ReSharper disable once CheckNamespace
namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming","CA1724")]
    internal class ChartFormatLink
    {
        /// <summary>
        /// DataFormat and Style both read and write through this single pair. It stays null until
        /// either setter runs, and until then both getters return null.
        /// </summary>
        ChartSeriesLegendPair _seriesPair;
        public SeriesValues DataFormat
        {
            get { return _seriesPair?.Series; }
            // The first set creates the pair even when value is null. Later sets reuse the same
            // pair rather than replacing it.
            set { if (_seriesPair == null) _seriesPair = new ChartSeriesLegendPair(); _seriesPair.Series = value; }
        }

        public ExtensionList Style
        {
            get { return _seriesPair?.Legend; }
            set { if (_seriesPair == null) _seriesPair = new ChartSeriesLegendPair(); _seriesPair.Legend = value; }
        }


        ChartShapeHolder _shape;
        public GrapeCity.Documents.Excel.AutoIo.Drawing.RefText ShapeFormat
        {
            get { return _shape?.Shape; }
            set { if (_shape == null) _shape = new ChartShapeHolder(); _shape.Shape = value; }
        }

        /// <summary>
        /// FillFormat reads and writes this holder's Hyperlink member. The holder is null until the
        /// first set creates it.
        /// </summary>
        ChartHyperlinkHolder _hyperlink;

        public GrapeCity.Documents.Excel.AutoIo.Drawing.DocumentStyles FillFormat
        {
            get { return _hyperlink?.Hyperlink; }
            set { if (_hyperlink == null) _hyperlink = new ChartHyperlinkHolder(); _hyperlink.Hyperlink = value; }
        }
    }
}
