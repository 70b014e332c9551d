/*
 * Holds one chart-area record in seven reference-typed fields, two of them read-only lists, and
 * has no logic of its own. Each property reads or replaces its field directly, so every value is
 * null until a caller assigns it.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    internal class ChartAreaData
    {
        private IReadOnlyList<ChartDataView> plots;
        private ChartOptions legend;
        private ChartReference axisSettings;
        private ChartReference secondaryAxisSettings;
        private ChartLabelData labelSettings;
        private IReadOnlyList<SeriesValues> markers;
        private ExtensionList frameShape;
        /// <summary>
        /// The setter keeps the list reference it is given and makes no copy.
        /// </summary>
        public IReadOnlyList<ChartDataView> Plots { get {return this.plots;} set {this.plots = value;} }
        public ChartOptions Legend { get {return this.legend;} set {this.legend = value;} }
        public ChartReference AxisSettings { get {return this.axisSettings;} set {this.axisSettings = value;} }
        public ChartReference SecondaryAxisSettings { get {return this.secondaryAxisSettings;} set {this.secondaryAxisSettings = value;} }
        public ChartLabelData LabelSettings { get {return labelSettings;} set {labelSettings = value;} }
        public IReadOnlyList<SeriesValues> Markers { get {return markers;} set {markers = value;} }
        public ExtensionList FrameShape { get {return frameShape;} set {frameShape = value;} }
    }
}
