/*
 * Draws a gradient color legend axis, which is a bar filled with a linear gradient plus tick marks
 * and formatted labels along it. It also supplies the legend data model that maps a point's
 * aggregate value to a color through a linear gradient scale. The axis view needs a fixed call
 * order: _measure builds and measures the ticks and stores them with a tick layouter, _layout
 * moves that layouter onto the assigned rectangle and places the ticks, and _drawView renders the
 * bar, then the tick lines, then the labels. GradientTickSpacing weighs the value gap between two
 * adjacent ticks against the room their labels need.
 */
using System.Collections.Generic;
namespace GrapeCity.DataVisualization.Chart
{
    public class _ColorLegendAxisView : _BaseLegendAxisView
    {
        /// <summary>
        /// Gradient that _applyBarStyle installs as the render fill, so the bar rectangle is
        /// painted with it.
        /// </summary>
        private readonly ILinearGradientColor linearColor;
        /// <summary>
        /// Raw tick values from the caller; _measure turns them into new tick objects on every
        /// call.
        /// </summary>
        private readonly List<double> tickValues;
        /// <summary>
        /// Set only by _measure, together with ticks; _layout and _drawView dereference both
        /// fields, so calling either before _measure throws a NullReferenceException.
        /// </summary>
        private _GradientTickLayouter tickLayouter;
        private List<_GradientLegendTick> ticks;
        /// <summary>
        /// Format string for tick labels; when null, _formatValue falls back to the formatter's
        /// default number format.
        /// </summary>
        private readonly string format;
        public _ColorLegendAxisView(ILegendView ownerView, ILinearGradientColor linearColor, List<double> tickValues, string format)
        : base (ownerView)
        {
            this.linearColor = linearColor;
            this.tickValues = tickValues;
            this.format = format;
        }
        /// <summary>
        /// Measures a fixed sample string rather than any tick's text, so every label row gets one
        /// shared height whatever its own characters are.
        /// </summary>
        private double _labelHeight(IRender  render)
        {
            return render.measureSingleLineString(cz.j("", 62917)).height;
        }
        private void _applyBarStyle(IRender  render)
        {
            // Applies the default line style first and then overrides the fill, so the bar gets
            // the default outline with the gradient inside.
            _StyleUtility._applyStyle(render, _ViewUtility._defaultLineStyle());
            render.fill = linearColor;
        }
        private void _applyTextStyle(IRender  render)
        {
            IStyle textStyle = _getTextStyle();
            // A null text style leaves the render's current text settings in place.
            if (textStyle != null)
            {
                _StyleUtility._applyAllStyle(render, textStyle);
            }
        }
        public override IRectangleViewMetricsResult _measure(IRender  render, ISize  suggestedSize = null)
        {
            // Each value becomes a tick with its formatted label text, and the orientation flag
            // tells the tick which label dimension runs along the bar.
            List<_GradientLegendTick> newTicks = TypeScript.ArrayExtension.map<_GradientLegendTick, double>(tickValues, delegate(double tickValue)
            {
                return new _GradientLegendTick(tickValue, _formatValue((GrapeCity.DataVisualization.Options.DataValueType)tickValue), _getLegendView()._orientation() == global::GrapeCity.DataVisualization.Chart.Orientation.Horizontal);
            });
            render.beginTransform();
            // Bar and text styles are applied before measuring, in the same order as in _drawView,
            // so measured label sizes match the drawn ones.
            _applyBarStyle(render);
            _applyTextStyle(render);
            foreach (_GradientLegendTick k in newTicks) k._measure(render);
            double labelHeight = _labelHeight(render);
            // The layouter is built from the already measured ticks; after _init its size is what
            // this method reports.
            _GradientTickLayouter layouter = new _GradientTickLayouter(newTicks, labelHeight, _getLegendView()._orientation() == global::GrapeCity.DataVisualization.Chart.Orientation.Horizontal);
            layouter._init(render);
            // The fields are replaced only after the layouter initialised, so an exception earlier
            // in this method leaves the previous ticks and layouter untouched.
            ticks = newTicks;
            tickLayouter = layouter;
            render.restoreTransform();
            return new _RectangleViewMetricsResult(layouter.size.clone());
        }
        private string _formatValue(GrapeCity.DataVisualization.Options.DataValueType value)
        {
            // The formatter comes from the built-in format builders combined with the plot
            // definition's plugin collection; when none is returned, the label text is null.
            IStringFormatting formatting = _BuildInStringFormatBuilderCollection._defaultBuildInstringFormatBuilders()._stringFormating(null, _getLegendView()._getPlotAreaView()._getDefinition()._pluginCollection);
            if (formatting != null)
            {
                string actualFormat = format;
                // An explicit format wins; otherwise the formatter's default for the Number data
                // type is used, and a null default also yields null text.
                if (format == null)
                {
                    actualFormat = formatting.defaultFormat(GrapeCity.DataVisualization.Options.DataType.Number, false);
                }
                if (actualFormat != null)
                {
                    return formatting.format(actualFormat, value, null);
                }
            }
            return null;
        }
        public override void _layout(IRectangle  rectangle)
        {
            // The layouter is moved to the rectangle's top-left corner before the ticks are
            // positioned, so the tick points come out in the rectangle's coordinates.
            tickLayouter._translateTo(rectangle.left, rectangle.top);
            tickLayouter._layoutTicks();
        }
        protected override void _drawView(IRender  render, IRenderContext  context)
        {
            render.beginTransform();
            _applyBarStyle(render);
            _applyTextStyle(render);
            _drawBar(render, context);
            // All tick lines are drawn before any label, so labels paint over the lines where they
            // overlap.
            foreach (_GradientLegendTick j in ticks) j._renderTick(render);
            foreach (_GradientLegendTick k in ticks) k._renderLabel(render);
            render.restoreTransform();
            return;
        }
        private void _drawBar(IRender  render, IRenderContext  context)
        {
            IRectangle barRect;
            render.beginTransform();
            barRect = tickLayouter._getBarRect();
            // Passes null for the two trailing arguments, relying on the fill and line style
            // already set on the render by _applyBarStyle.
            render.drawRect(barRect.left, barRect.top, barRect.width, barRect.height, null, null);
            // A horizontal bar gets an extra line along its top edge; a vertical bar gets one
            // along its right edge.
            if (_getLegendView()._orientation() == global::GrapeCity.DataVisualization.Chart.Orientation.Horizontal)
            {
                render.drawLine(barRect.left, barRect.top, barRect.right, barRect.top, null, null);
            }
            else
            {
                render.drawLine(barRect.right, barRect.top, barRect.right, barRect.bottom, null, null);
            }
            render.restoreTransform();
        }
    }
    /// <summary>
    /// Numeric legend data model holding a linear gradient color scale plus optional minimum,
    /// maximum and tick values.
    /// </summary>
    public class _ColorLinearPointLegendDataModel : _SingleLegendDataModel, ILinearLegendDataModel, ILegendDataModel, IQueryInterface, IColorLegend
    {
        private ILinearGradientColorScale linearScaleValue;
        private double? minimumValue;
        private double? maximumValue;
        private List<double> tickValues;
        public ILinearGradientColorScale __linearScale {
            get {
                return linearScaleValue;
            }
            private set {
                linearScaleValue = value;
            }
        }
        public double? __minimum {
            get {
                return minimumValue;
            }
            set {
                minimumValue = value;
            }
        }
        public double? __maximum {
            get {
                return maximumValue;
            }
            set {
                maximumValue = value;
            }
        }
        public List<double> __ticks {
            get {
                return tickValues;
            }
            set {
                tickValues = value;
            }
        }
        public _ColorLinearPointLegendDataModel(_NumbericLegendEncodingDefinition encodingDefinition, GrapeCity.DataVisualization.Options.ILegendOption legendOption, ILegendAdopter adopter = null)
        : base (encodingDefinition, legendOption, adopter)
        {
            // The scale starts with both bounds unset.
            __linearScale = new _LinearGradientColorScale(default(double?), default(double?));
        }
        public List<double> _ticks()
        {
            // Hands out a slice of the stored list, so callers who change the result don't alter
            // the model's ticks.
            return TypeScript.ArrayExtension.slice<double>(__ticks);
        }
        public IColor _getColorByPoint(IPointView pointView)
        {
            _NumbericLegendEncodingDefinition numericDefinition = default;
            double? aggregateValue = default;
            // Only a numeric encoding definition can give a color; any other definition, or a
            // point whose aggregate of the data field is null, yields null.
            if ((object)_definition is _NumbericLegendEncodingDefinition)
            {
                numericDefinition = (object)_definition as _NumbericLegendEncodingDefinition;
                aggregateValue = (double?)pointView._getAggregateValue(numericDefinition._fieldDefinition()._dataField, numericDefinition._aggregate());
                if (aggregateValue.HasValue)
                {
                    return new _CssColor(_linearScale()._scaleValue((double)aggregateValue.Value).color);
                }
            }
            return null;
        }
        public ILinearGradientColor _linearColor(double degree)
        {
            // Builds a gradient at the given angle over the scale's current range.
            return _LinearGradientColor._fromDegree(degree, _linearScale()._getRange());
        }
        public double? _minimum()
        {
            return __minimum;
        }
        public double? _maximum()
        {
            return __maximum;
        }
        public IColorIterator _getColorIterator(IPlotAreaView plotAreaView)
        {
            // A color iterator on the plot definition takes precedence; the plot area's iterator
            // is used only when that one is null.
            IColorIterator colorIterator = _definition._plotDefinition.colorIterator();
            if (colorIterator == null)
            {
                colorIterator = plotAreaView._colorIterator;
            }
            return colorIterator;
        }
        public IValueColorProvider _getColorProvider()
        {
            return _definition._plotDefinition._valueColorProvider;
        }
        public ILinearGradientColorScale _linearScale()
        {
            return __linearScale;
        }
        public string _format()
        {
            return _definition._format;
        }
        public override IQueryInterface queryInterface(string name)
        {
            // Answers with itself for this one interface name only while the legend type is
            // numeric; every other case goes to the base class.
            if (name == cz.j("", 59382))
            {
                if (_LegendUtility._isType(this, GrapeCity.DataVisualization.Options.LegendType.Numberic))
                {
                    return this;
                }
            }
            return base.queryInterface(name);
        }
    }
    /// <summary>
    /// One tick of the gradient legend: its value, label text, measured label size, and the tick
    /// and label points that the layouter assigns.
    /// </summary>
    public class _GradientLegendTick
    {
        private readonly string text;
        private readonly bool isHorizontal;
        private double distance;
        private IPoint startPoint;
        private IPoint endPoint;
        private IPoint leftBottom;
        private IPoint center;
        private double tickValue;
        private ISize labelSize;
        public _GradientLegendTick(double value, string text, bool isHorizontal)
        {
            this.text = text;
            this.isHorizontal = isHorizontal;
            this.value = value;
            // Starts at zero.
            actualDistance = 0;
        }
        public double actualDistance {
            get {
                return distance;
            }
            set {
                distance = value;
            }
        }
        public IPoint start {
            get {
                return startPoint;
            }
            set {
                startPoint = value;
            }
        }
        public IPoint end {
            get {
                return endPoint;
            }
            set {
                endPoint = value;
            }
        }
        public IPoint labelLeftBottom {
            get {
                return leftBottom;
            }
            set {
                leftBottom = value;
            }
        }
        public IPoint labelCenter {
            get {
                return center;
            }
            set {
                center = value;
            }
        }
        public double value {
            get {
                return tickValue;
            }
            set {
                tickValue = value;
            }
        }
        public ISize size {
            get {
                return labelSize;
            }
            set {
                labelSize = value;
            }
        }
        public void _measure(IRender  render)
        {
            size = render.measureSingleLineString(text);
        }
        /// <summary>
        /// Extent of the label along the bar: width for a horizontal legend, height for a vertical
        /// one; _maxSide returns the other dimension. For a 40 by 12 label on a horizontal legend,
        /// _sumSide is 40 and _maxSide is 12.
        /// </summary>
        public double _sumSide()
        {
            if (!isHorizontal)
            {
                return size.height;
            }
            return size.width;
        }
        public double _maxSide()
        {
            if (isHorizontal)
            {
                return size.height;
            }
            return size.width;
        }
        public void _renderTick(IRender  render)
        {
            // Needs start and end to be assigned first; the constructor leaves them null.
            render.drawLine(start.x, start.y, end.x, end.y, null, null);
        }
        public void _renderLabel(IRender  render)
        {
            // Rotation angle 0 around labelCenter, so text is drawn unrotated with its left-bottom
            // corner at labelLeftBottom; both points must be set before this runs.
            IMatrix rotation = _MatrixUtility._buildRotateMatrix(0, labelCenter);
            render.drawSingleLineString(text, labelLeftBottom.x, labelLeftBottom.y, null, rotation);
        }
    }
}
/// <summary>
/// Pairs two adjacent gradient ticks to compare the value range between them with the space their
/// labels take.
/// </summary>
internal class GradientTickSpacing
{
    private readonly GrapeCity.DataVisualization.Chart._GradientLegendTick previousTick;
    private readonly GrapeCity.DataVisualization.Chart._GradientLegendTick nextTick;
    public GradientTickSpacing(GrapeCity.DataVisualization.Chart._GradientLegendTick previous, GrapeCity.DataVisualization.Chart._GradientLegendTick next)
    {
        previousTick = previous;
        nextTick = next;
    }
    public double valueSpan()
    {
        // Positive only when the next tick has the larger value.
        return nextTick.value - previousTick.value;
    }
    public double requiredSpan()
    {
        // Adds both labels' along-bar extents, divides the sum by one cy.d constant and adds
        // another as a fixed gap.
        return (nextTick._sumSide() + previousTick._sumSide()) / cy.d(16) + cy.d(66);
    }
    public double density()
    {
        // Value covered per unit of required space; values 0 and 50 with a required span of 25
        // give a density of 2.
        return this.valueSpan() / this.requiredSpan();
    }
}
