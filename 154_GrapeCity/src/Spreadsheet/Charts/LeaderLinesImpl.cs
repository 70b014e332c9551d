/*
 * Wraps a series' data-label leader lines as a formattable element. Their formatting is the
 * LeaderLinesSpPr of the series' DataLabels, which Border and Format change through this object as
 * IChartFormatOwner. Text and shape-type members are inert. Delete turns leader lines off, drops
 * their format and repaints.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    internal sealed class LeaderLinesImpl : ILeaderLines, IChartFormatOwner
    {
        private ChartObject _chartObject;
        private Series _series;

        public LeaderLinesImpl(ChartObject chartObject, Series series)
        {
            _chartObject = chartObject;
            _series = series;
        }

        public IChartFormatOwner Parent => null;

        public ShapeProperties GetAutoFormat(Theme theme, ChartObject chartObject)
            => ChartElementImpl.GetAutoFormat(theme, _chartObject, Parent, ChartElement.LeaderLine, null);

        SchemeColor IChartFormatOwner.GetAutoColor(ChartObject chartObject)
            => SchemeColor.Default;

        public IBorder Border => new ChartBorder(this, _chartObject);

        public IChartFormat Format => new ChartFormatImpl(this, _chartObject);

        public ShapeProperties ShapeProperties
        {
            // Getter and setter dereference DataLabels without a check, so they need the series to
            // have data labels; only Delete tests for null.
            get => _series.DataLabels.LeaderLinesSpPr;
            set => _series.DataLabels.LeaderLinesSpPr = value;
        }
        public TextDocument TextDocument
        {
            get => default;
            set { }
        }

        public bool CanChangeShapeType => default;

        void IChartFormatOwner.ChangeShapeType(AutoShapeType type)
        {
        }

        public void SetText(string text, ChartObject chartObject)
        {
        }
        public void Delete()
        {
            var dataLabels = _series.DataLabels;
            // When the series has no data labels, nothing changes and no repaint occurs.
            if (dataLabels != null)
            {
                // Clears the visibility flag and the stored leader-line format together.
                dataLabels.ShowLeaderLines = false;
                dataLabels.LeaderLinesSpPr = null;
                NotifyUI();
            }
        }

        private void NotifyUI()
        {
            _chartObject.Repaint();
        }

        public TextDocument GetAutoTextDocument(ChartObject chartObject)
            => default;

        public void OnUpdatedText()
        {
        }
    }
}
