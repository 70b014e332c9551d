/*
 * Wraps a chart's high-low lines as a formattable element backed by the chart's HiLowLines shape
 * properties, which Border and Format edit through this object. Text and shape-type members are
 * inert. Delete clears the properties and repaints.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    internal sealed class HiLoLinesImpl : IHiLoLines, IChartFormatOwner
    {
        private Chart _chart;
        private ChartObject _chartObject;

        public HiLoLinesImpl(ChartObject chartObject, Chart chart)
        {
            _chartObject = chartObject;
            _chart = chart;
        }

        public IChartFormatOwner Parent => null;

        public ShapeProperties GetAutoFormat(Theme theme, ChartObject chartObject)
            => ChartElementImpl.GetAutoFormat(theme, _chartObject, Parent, ChartElement.HiLoLine, null);

        SchemeColor IChartFormatOwner.GetAutoColor(ChartObject chartObject)
            => SchemeColor.Default;

        public IBorder Border => new ChartBorder(this, _chartObject);

        public IChartFormat Format => new ChartFormatImpl(this, _chartObject);

        public ShapeProperties ShapeProperties
        {
            // Read and written directly, with no repaint; Delete is the only member here that
            // repaints.
            get => _chart.HiLowLines;
            set => _chart.HiLowLines = value;
        }
        public TextDocument TextDocument
        {
            get => default;
            set { }
        }

        /// <summary>
        /// The value is false, so ChangeShapeType is never expected to act.
        /// </summary>
        public bool CanChangeShapeType => default;

        void IChartFormatOwner.ChangeShapeType(AutoShapeType type)
        {
        }

        public void SetText(string text, ChartObject chartObject)
        {
        }
        public void Delete()
        {
            // Nulling HiLowLines removes the lines from the chart model.
            _chart.HiLowLines = null;
            _chartObject.Repaint();
        }

        public TextDocument GetAutoTextDocument(ChartObject chartObject)
            => null;

        public void OnUpdatedText()
        {
        }
    }
}
