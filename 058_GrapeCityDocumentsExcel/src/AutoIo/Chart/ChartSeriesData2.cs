/*
 * Holds a TitleHolder, a list of SeriesValues and an extension list in plain fields with
 * pass-through properties, each null until set; the list setter keeps the reference it is given.
 */
using GrapeCity.Documents.Excel.AutoIo.Drawing;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    internal class ChartSeriesData2
    {
        private TitleHolder rangeSpan;
        private IReadOnlyList<SeriesValues> markers;
        private ExtensionList frameShape;
        public TitleHolder RangeSpan { get {return this.rangeSpan;} set {this.rangeSpan = value;} }
        public IReadOnlyList<SeriesValues> Markers { get {return this.markers;} set {this.markers = value;} }
        public ExtensionList FrameShape { get {return this.frameShape;} set {this.frameShape = value;} }
    }
}
