/*
 * Stores six plain values: a ChartLayoutName, a brush, a list of ChartOptionsView entries, a
 * legend, a list of SeriesValues and an extension list. Nothing is checked or defaulted, so each
 * reads null until set, and the list setters keep the reference they are given.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    internal class ChartLayoutData
    {
        private ChartLayoutName layoutTitle;
        private RefText brush;
        private System.Collections.Generic.IReadOnlyList<ChartOptionsView> optionsViews;
        private ChartOptions legend;
        private System.Collections.Generic.IReadOnlyList<SeriesValues> markers;
        private ExtensionList frameShape;
        public ChartLayoutName LayoutTitle { get {return layoutTitle;} set {this.layoutTitle = value;} }
        public RefText Brush { get {return this.brush;} set {this.brush = value;} }
        /// <summary>
        /// Each ChartOptionsView in this list creates its backing objects only when written to.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<ChartOptionsView> OptionsViews { get {return this.optionsViews;} set {this.optionsViews = value;} }
        public ChartOptions Legend { get {return this.legend;} set {this.legend = value;} }
        public System.Collections.Generic.IReadOnlyList<SeriesValues> Markers { get {return markers;} set {markers = value;} }
        public ExtensionList FrameShape { get {return frameShape;} set {frameShape = value;} }
    }
}
