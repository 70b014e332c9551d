/*
 * Exposes a chart's chart area as a format owner whose fill, line and text settings live on the
 * graphic frame hosting the chart. Shape properties and the text body are reached by casting the
 * chart object's parent to GraphicFrame, so that parent has to be a GraphicFrame. ClearContents
 * and ClearFormats reset the chart and then repaint it through NotifyUI.
 */
using GrapeCity.Common;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Charts.Data;

namespace GrapeCity.Spreadsheet.Charts
{
    internal sealed class ChartAreaImpl : IChartArea, IChartFormatOwner
    {
        private ChartObject _chartObject;

        public ChartAreaImpl(ChartObject chartObject)
        {
            _chartObject = chartObject;
        }

        /// <summary>
        /// The chart area has no format-owner parent, and GetAutoFormat passes that null on.
        /// </summary>
        public IChartFormatOwner Parent { get { return null; } }

        #region IShapeProperties members
        public ShapeProperties GetAutoFormat(GrapeCity.Core.Theme theme, ChartObject chartObject)
        {
            // Auto format is the chart style for ChartArea; the chartObject argument is not used,
            // only the stored chart object.
            return ChartElementImpl.GetAutoFormat(theme, _chartObject, Parent, ChartElement.ChartArea, null);
        }

        GrapeCity.Core.SchemeColor IChartFormatOwner.GetAutoColor(ChartObject chartObject)
        {
            return GrapeCity.Core.SchemeColor.Default;
        }

        public IChartFormat Format
        {
            get { return new ChartFormatImpl(this, _chartObject); }
        }

        public ShapeProperties ShapeProperties
        {
            get
            {
                return ((GraphicFrame)(_chartObject.Parent)).ShapeProperties;
            }

            set
            {
                ((GraphicFrame)(_chartObject.Parent)).ShapeProperties = value;
            }
        }

        public TextDocument TextDocument
        {
            get
            {
                return ((GraphicFrame)(_chartObject.Parent))._txBody;
            }

            set
            {
                ((GraphicFrame)(_chartObject.Parent))._txBody = value;
            }
        }

        /// <summary>
        /// The shape type cannot change, and ChangeShapeType does nothing.
        /// </summary>
        public bool CanChangeShapeType
        {
            get { return false; }
        }

        void IChartFormatOwner.ChangeShapeType(AutoShapeType type)
        {

        }

        public void SetText(string text, ChartObject chartObject)
        {
            TextDocument.Text = text;
        }

        public void ClearContents()
        {
            _chartObject.ClearContents();
            NotifyUI();
        }

        public void ClearFormats()
        {
            // Reapplies the chart style for the chart area, then the chart's color style. A null
            // style result leaves the frame with no shape properties.
            ShapeProperties sp = _chartObject.ApplyChartStyle(null, ChartElement.ChartArea, null);
            if (sp != null)
            {
                sp = sp.ApplyChartStyleColor(_chartObject.ColorStyle);
                sp.Immune();
            }
            ((GraphicFrame)(_chartObject.Parent))._shapeProperties = sp;
            NotifyUI();
        }

        private void NotifyUI()
        {
            _chartObject.Repaint();
        }

        public TextDocument GetAutoTextDocument(ChartObject chartObject)
        {
            // Default text for the area: the first paragraph gets a fresh default format and the
            // body wraps text.
            TextDocument tda = new TextDocument();
            tda[0].DefaultFormat = new TextFormat();
            tda.BodyProperties = new TextBodyProperties { WrapText = true };
            return tda;
        }

        public void OnUpdatedText()
        {
            _chartObject.OnUpdatedText(TextDocument);
        }

        #endregion IShapeProperties members
    }
}
