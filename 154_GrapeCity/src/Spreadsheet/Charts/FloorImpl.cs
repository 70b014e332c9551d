/*
 * Exposes the chart object's _floor as a formattable element with a thickness. Format edits the
 * floor's shape properties through this object as IChartFormatOwner. Text members do nothing,
 * since the floor holds no text. ClearFormats rebuilds the floor's default look from the chart
 * style and color style. Thickness and ClearFormats repaint after changing the model.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    internal sealed class FloorImpl : IFloor, IChartFormatOwner
    {
        private ChartObject _chartObject;

        internal FloorImpl(ChartObject chartObject)
        {
            _chartObject = chartObject;
        }

        public IChartFormatOwner Parent => null;

        public ShapeProperties GetAutoFormat(Theme theme, ChartObject chartObject)
            => ChartElementImpl.GetAutoFormat(theme, _chartObject, Parent, ChartElement.Floor, null);

        SchemeColor IChartFormatOwner.GetAutoColor(ChartObject chartObject)
            => SchemeColor.Default;

        public void ClearFormats()
        {
            // Asks the chart for the floor's style-derived properties; a null result is stored as
            // it is, leaving the floor without explicit format.
            var sp = _chartObject.ApplyChartStyle(null, ChartElement.Floor);
            if (sp != null)
            {
                // The color style and Immune are applied only to a non-null style result, before
                // it is stored on the floor.
                sp = sp.ApplyChartStyleColor(_chartObject.ColorStyle);
                sp.Immune();
            }
            _chartObject._floor.ShapeProperties = sp;
            NotifyUI();
        }

        private void NotifyUI()
        {
            _chartObject.Repaint();
        }

        public TextDocument GetAutoTextDocument(ChartObject chartObject)
            => default;

        #region IFloor
        public IChartFormat Format => new ChartFormatImpl(this, _chartObject);

        ShapeProperties IChartFormatOwner.ShapeProperties
        {
            get => _chartObject._floor.ShapeProperties;
            // This setter does not repaint, unlike Thickness and ClearFormats.
            set => _chartObject._floor.ShapeProperties = value;
        }

        public TextDocument TextDocument { get => default; set { } }

        //IFloor not change shape type
        public bool CanChangeShapeType => default;

        void IChartFormatOwner.ChangeShapeType(AutoShapeType type)
        {
        }

        public int Thickness
        {
            get => _chartObject._floor.Thickness;
            set
            {
                _chartObject._floor.Thickness = value;
                NotifyUI();
            }
        }

        public void SetText(string text, ChartObject chartObject)
        {
        }

        public void OnUpdatedText()
        {
        }
        #endregion
    }
}
