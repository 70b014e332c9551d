/*
 * Forms the abstract base for grid line views owned by an axis view. It records the tick value and
 * whether the line is major. At construction it fixes the stroke width from the axis's major or
 * minor grid style, falling back to the default line style. Hit testing checks the z-level, then a
 * shape the subclass supplies, then an optional prediction, and otherwise defers to the base view.
 * Subclasses provide the drawn shape, the hit shape and the unvisualize step, and can use
 * `_applyAxisStyle` to layer config, plot area and axis styles onto a style.
 */
using GrapeCity.DataVisualization.Options;
using _ = GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
public abstract class _BaseGridLineView : _BaseView<IAxisView>, IGridLineView, IViewModel
{
    protected const double _GridlineHittestSpace = 5d;
    /// <summary>
    /// Resolved once in the constructor, so later changes to the grid style options do not update
    /// it.
    /// </summary>
    protected readonly double _width;
    public abstract void
    _unvisualizeGridline(System.Collections.Generic.List<double> otherAxisLinePositions);
    protected abstract IShape _shape();
    protected abstract _BaseShape _hitTestShape();
    private bool _isMajor;
    private double _tickValue;
    public _BaseGridLineView(IAxisView axisView, double tick, bool isMajor = true) :
    base(axisView)
    {
        _tick = tick;
        this.isMajor = isMajor;
        if (isMajor)
        {
            // An explicit stroke width in the option wins. Otherwise the `!` and `.Value` assume
            // the default line style has a width, and a null width throws here.
            _width = _majorGridStyle().strokeWidth is { } majorWidth
                ? majorWidth
                : _defaultMajorGridStyle().strokeWidth!.Value;
        }
        else
        {
            _width = _minorGridStyle().strokeWidth is { } minorWidth
                ? minorWidth
                : _defaultMinorGridStyle().strokeWidth!.Value;
        }
    }
    public ElementType type => ElementType.GridLine;
    public IViewModel parent => _axisView();
    /// <summary>
    /// Each access builds a new one-element list and calls `_shape()` again.
    /// </summary>
    public System.Collections.Generic.List<IShape> shapes =>
     new System.Collections.Generic.List<IShape>(){_shape()};
    /// <summary>
    /// Orientation value 0 maps to Horizontal and every other value maps to Vertical.
    /// </summary>
    public Orientation orientation => (int)_axisView()._getDefinition()._orientation == 0
           ? Orientation.Horizontal
           : Orientation.Vertical;
    public bool isMajor
    {
        get
        {
            return this._isMajor;
        }
        private set
        {
            this._isMajor = value;
        }
    }
    /// <summary>
    /// Returns itself for either of two names and otherwise defers to the base view.
    /// </summary>
    public override IQueryInterface queryInterface(string name) => name == cz.j("", 62033)
           ? this
           : name == cz.j("", 62171) ? this : base.queryInterface(name);
    public double _tick
    {
        get
        {
            return this._tickValue;
        }
        private set
        {
            this._tickValue = value;
        }
    }
    public override HitTestResult _hitTest(IPoint point, int currentZLevel,
    IPrediction<HitTestResult>? prediction)
    {
        HitTestResult? result = null;
        // A view on another z-level returns null at once, without consulting the base hit test.
        if (_zLevel != currentZLevel)
        {
            return null;
        }
        // When the subclass gives no hit shape, or the point lies outside it, the test falls
        // through to the base view.
        _BaseShape? hitShape = _hitTestShape();
        if (hitShape is not null)
        {
            if (_ShapeUtil._shapeContainsPoint(hitShape, point))
            {
                result = new HitTestResult(point, this, this, ElementType.GridLine, null);
                // A supplied prediction that rejects the hit makes the result null instead of
                // falling through to the base view.
                if (prediction is not null)
                {
                    if (prediction is null ||
                        prediction.predicate(result) is false)
                    {
                        return null;
                    }
                }
                return result;
            }
        }
        return base._hitTest(point, currentZLevel, prediction);
    }
    protected IAxisView _axisView() => _ownerView;
    protected IStyleOption _minorGridStyle() =>
    _axisView()._getDefinition()._option.minorGridStyle;
    protected IStyle _defaultMinorGridStyle() => _ViewUtility._defaultLineStyle();
    protected IStyleOption _majorGridStyle() =>
    _axisView()._getDefinition()._option.majorGridStyle;
    protected IStyle _defaultMajorGridStyle() => _ViewUtility._defaultLineStyle();
    /// <summary>
    /// Applies style options from broadest to narrowest: the whole config, then the plot area, then
    /// the axis itself. Where layers set the same property, this order decides which value ends up
    /// on the style.
    /// </summary>
    protected void _applyAxisStyle(IStyle style)
    {
        ICoordinateSystemDefinition definition = _axisView()._getCoordinateSystemView().
        _getDefinition();
        _OptionUtility._applyStyleOption(style, definition._dvConfigOption.style);
        _OptionUtility._applyStyleOption(style, definition._plotAreaOption.style);
        _OptionUtility._applyStyleOption(style, _axisView()._getDefinition()._option.
        style);
    }
}
}
