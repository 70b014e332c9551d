/*
 * Wraps a chart's drop lines as a formattable element whose formatting is the chart's DropLines
 * shape properties. Border and Format edit those properties through this object as their
 * IChartFormatOwner. Text-related members are inert because drop lines carry no text. Delete
 * clears the properties and repaints.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    internal sealed class DropLinesImpl : IDropLines, IChartFormatOwner
    {
        private ChartObject _chartObject;
        private Chart _chart;

        public DropLinesImpl(ChartObject chartObject, Chart chart)
        {
            _chartObject = chartObject;
            _chart = chart;
        }

        public IChartFormatOwner Parent => null;

        public ShapeProperties GetAutoFormat(Theme theme, ChartObject chartObject)
            => ChartElementImpl.GetAutoFormat(theme, _chartObject, Parent, ChartElement.DropLine, null);

        SchemeColor IChartFormatOwner.GetAutoColor(ChartObject chartObject)
            => SchemeColor.Default;

        public IBorder Border => new ChartBorder(this, _chartObject);

        public IChartFormat Format => new ChartFormatImpl(this, _chartObject);

        public ShapeProperties ShapeProperties
        {
            // Read and written directly, with no repaint; Delete is the only member here that
            // repaints.
            get => _chart.DropLines;
            set => _chart.DropLines = value;
        }
        public TextDocument TextDocument
        {
            get => default;
            set { }
        }

        /// <summary>
        /// The value is false, so shape type changes are not offered and ChangeShapeType does
        /// nothing.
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
            // Nulling DropLines removes the drop lines from the chart model.
            _chart.DropLines = null;
            _chartObject.Repaint();
        }

        public TextDocument GetAutoTextDocument(ChartObject chartObject)
            => null;

        public void OnUpdatedText()
        {
        }
    }
}
