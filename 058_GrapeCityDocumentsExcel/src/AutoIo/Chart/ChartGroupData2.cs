/*
 * Holds six plain fields: a caption, a brush, a list of ChartFrameView entries, a legend, a list
 * of SeriesValues and an extension list. Each is null until assigned and is stored without checks.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    internal class ChartGroupData2
    {
        private ChartCaption chartTitle;
        private RefText brush;
        private IReadOnlyList<ChartFrameView> frames;
        private ChartOptions legend;
        private IReadOnlyList<SeriesValues> markers;
        private ExtensionList frameShape;
        public ChartCaption ChartTitle { get {return this.chartTitle;} set {this.chartTitle = value;} }
        public RefText Brush { get {return this.brush;} set {this.brush = value;} }
        /// <summary>
        /// Each ChartFrameView creates its own backing objects only when written to, so an entry
        /// can still report null properties after this list has been set.
        /// </summary>
        public IReadOnlyList<ChartFrameView> Frames { get {return this.frames;} set {this.frames = value;} }
        public ChartOptions Legend { get {return this.legend;} set {this.legend = value;} }
        public IReadOnlyList<SeriesValues> Markers { get {return markers;} set {markers = value;} }
        public ExtensionList FrameShape { get {return frameShape;} set {frameShape = value;} }
    }
}
