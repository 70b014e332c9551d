/*
 * Adapts the chart's PlotArea model to the public plot-area interface and to the chart formatting
 * contract. Position and the Layout override both read and write the model's _layout field: null
 * means automatic placement and non-null means custom. ShapeProperties and ClearFormats write the
 * model's shape properties directly and then repaint through NotifyUI. The text members return
 * null or do nothing, since the plot area carries no text.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    internal sealed class PlotAreaImpl : ChartElementImpl, IPlotArea, IChartFormatOwner
    {
        public PlotAreaImpl(ChartObject chartObject) : base(chartObject)
        {
        }

        private protected override LayoutTarget LayoutTarget => LayoutTarget.Inner;

        /// <summary>
        /// The plot area has no parent format owner, so GetAutoFormat passes null as the parent.
        /// </summary>
        public IChartFormatOwner Parent => null;

        /// <summary>
        /// The chartObject argument is not used; the element's own _chartObject is passed, and
        /// ChartElement.PlotArea selects the automatic style.
        /// </summary>
        public ShapeProperties GetAutoFormat(Theme theme, ChartObject chartObject)
        {
            return GetAutoFormat(
                theme,
                _chartObject,
                Parent,
                ChartElement.PlotArea,
                null);
        }

        SchemeColor IChartFormatOwner.GetAutoColor(ChartObject chartObject)
        {
            return SchemeColor.Default;
        }

        public IChartFormat Format => new ChartFormatImpl(this, _chartObject);

        public ChartElementPosition Position
        {
            get
            {
                if (PlotArea._layout == null)
                    return ChartElementPosition.Automatic;

                return ChartElementPosition.Custom;
            }
            set
            {
                // Switching to Custom freezes the current measured rectangle as a factor-based
                // manual layout relative to the whole chart size; an existing layout is kept as it
                // is.
                if (value == ChartElementPosition.Custom)
                {
                    if (PlotArea._layout == null)
                    {
                        var rect = GetElementRect();
                        // If the plot area cannot be measured, the position stays Automatic and
                        // nothing is repainted.
                        if (!rect.IsInvalid)
                        {
                            this.PlotArea._layout = ManualLayout.CreateFromRect(rect, new Rectangle(new Point(), _chartObject.Size), LayoutMode.Factor, LayoutTarget.All);
                            NotifyUI();
                        }
                    }
                }
                else
                {
                    // Any value other than Custom drops the manual layout, so the plot area is
                    // placed automatically again.
                    if (PlotArea._layout != null)
                    {
                        this.PlotArea._layout = null;
                        NotifyUI();
                    }
                }
            }
        }

        private PlotArea PlotArea => _chartObject.PlotArea;

        public ShapeProperties ShapeProperties
        {
            get
            {
                return this.PlotArea.ShapeProperties;
            }
            set
            {
                this.PlotArea.ShapeProperties = value;
                NotifyUI();
            }
        }

        public TextDocument TextDocument 
        { 
            get
            {
                return null;
            }
            set
            {
            }
        }
        public bool CanChangeShapeType => false;

        void IChartFormatOwner.ChangeShapeType(AutoShapeType type)
        {
        }

        public void SetText(string text, ChartObject chartObject)
        {
        }

        public void ClearFormats()
        {
            PlotArea.ShapeProperties = null;
            NotifyUI();
        }

        private protected override Rectangle GetElementRect()
        {
            // Measures by laying out the chart in 3D or 2D to match the chart, then takes the
            // plot-area shape's absolute rectangle, or Rectangle.Invalid when no shape was
            // produced.
            var plotAreaShape = _chartObject.PaintMeasuringChart(_chartObject.Is3D).PlotAreaShape;
            if (plotAreaShape != null)
                return plotAreaShape.GetAbsoluteRect();
            return Rectangle.Invalid;
        }

        private protected override bool IsSupportResize => true;

        private protected override ManualLayout Layout
        {
            get
            {
                return PlotArea._layout;
            }
            set
            {
                PlotArea._layout = value;
            }
        }

        public TextDocument GetAutoTextDocument(ChartObject chartObject)
        {
            return null;
        }

        public void OnUpdatedText()
        {            
        }
    }
}
