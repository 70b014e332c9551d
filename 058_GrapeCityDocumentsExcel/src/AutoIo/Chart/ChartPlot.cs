/*
 * Holds five plain values: a ChartNameHolder, a brush, a list of ChartDataView entries, a legend
 * and a ChartReference. Each is null until set and is stored without checks.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    internal class ChartPlot
    {
        private ChartNameHolder seriesRef;
        private RefText brush;
        private IReadOnlyList<ChartDataView> plots;
        private ChartOptions legend;
        private ChartReference axisSettings;
        public ChartNameHolder SeriesRef { get {return seriesRef;} set {this.seriesRef = value;} }
        public RefText Brush { get {return this.brush;} set {this.brush = value;} }
        /// <summary>
        /// Each ChartDataView in the list creates its own backing objects only when written to.
        /// </summary>
        public IReadOnlyList<ChartDataView> Plots { get {return this.plots;} set {this.plots = value;} }
        public ChartOptions Legend { get {return this.legend;} set { this.legend = value;} }
        public ChartReference AxisSettings { get {return axisSettings;} set { axisSettings = value;} }
    }
}
