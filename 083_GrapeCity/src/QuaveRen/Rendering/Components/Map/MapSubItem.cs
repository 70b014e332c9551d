using System;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using MapUnit = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.MapUnit;
using RdlMapSubItem = GrapeCity.QuaveRen.PageReportModel.MapSubItem;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    /// <summary>
    /// The base class for components which should be rendered to <see cref="GrapeCity.QuaveRen.Rendering.Components.Map.MapViewInstance"/> as a corresponding instance.
    /// </summary>
    internal abstract class MapSubItem : IMapSubItem
    {
        private readonly Lazy<double> _shadowIntensity;
        private readonly Lazy<IStyle> _style;
        private readonly Lazy<Length> _leftMargin;
        private readonly Lazy<Length> _topMargin;
        private readonly Lazy<Length> _rightMargin;
        private readonly Lazy<Length> _bottomMargin;
        private readonly Lazy<MapLocation> _mapLocation;
        private readonly Lazy<MapSize> _mapSize;
        private readonly Lazy<int> _zIndex;

        /// <summary>
        ///  Initializes a new instance of the <see cref="MapSubItem"/> class using the specified objects.
        /// </summary>
        /// <param name="subItem">An instance of the MapSubItem page report module class.</param>
        /// <param name="evaluator">An instance of the expression evaluator service.</param>
        /// <param name="styleFactory">The factory for creating styles.</param>
        /// <param name="shadowIntensity">Default value for shadow instensity.</param>
        /// <exception cref="ArgumentNullException"><paramref name="subItem"/>, <paramref name="evaluator"/> or <paramref name="styleFactory"/> is null.</exception>
        protected MapSubItem(RdlMapSubItem subItem, IExpressionEvaluatorService evaluator, IStyleFactory styleFactory, Lazy<double> shadowIntensity)
        {
            RdlSubItem = subItem ?? throw new ArgumentNullException(nameof(subItem));
            Evaluator = evaluator ?? throw new ArgumentNullException(nameof(evaluator));
            // The factory is checked now, not only captured, so a null argument fails in the
            // constructor rather than when Style is first read.
            if (styleFactory == null) throw new ArgumentNullException(nameof(styleFactory));

            // Shadow intensity is stored as given, with no null check, unlike the other arguments.
            // A null value only fails when ShadowIntensity is first read.
            _shadowIntensity = shadowIntensity;
            // Every value below is wrapped so its expression runs only on first read. Reading a
            // property may therefore throw evaluation errors long after construction.
            _style = Lazy.Expr(() => styleFactory.Create(subItem.Style, evaluator));
            // A margin with no value falls back to "0pt". The cast turns the evaluated length into
            // a Length.
            _leftMargin = Lazy.Expr(() => (Length)evaluator.EvaluateLength(subItem.LeftMargin, "0pt"));
            _topMargin = Lazy.Expr(() => (Length)evaluator.EvaluateLength(subItem.TopMargin, "0pt"));
            _rightMargin = Lazy.Expr(() => (Length)evaluator.EvaluateLength(subItem.RightMargin, "0pt"));
            _bottomMargin = Lazy.Expr(() => (Length)evaluator.EvaluateLength(subItem.BottomMargin, "0pt"));
            _mapLocation = Lazy.Expr(() => EvalLocation(subItem.MapLocation, evaluator));
            _mapSize = Lazy.Expr(() => EvalSize(subItem.MapSize, evaluator));
            // With no z-index the value is 0, so items without one share the base stacking level.
            _zIndex = Lazy.Expr(() => evaluator.Evaluate(subItem.ZIndex, 0));
        }

        /// <summary>
        /// Location and size are evaluated together on first access, so all three parts (left, top,
        /// unit) are read at once. Each inner Lazy is built and read right away and defers nothing.
        /// A null model location yields null, not a zero location.
        /// </summary>
        private static MapLocation EvalLocation(PageReportModel.MapLocation location, IExpressionEvaluatorService evaluator) =>
            location == null ? null : new MapLocation
            {
                Left = Lazy.Expr(() => evaluator.Evaluate(location.Left, 0d)).Value,
                Top = Lazy.Expr(() => evaluator.Evaluate(location.Top, 0d)).Value,
                Unit = Lazy.Expr(() => evaluator.Evaluate(location.Unit, default(MapUnit))).Value
            };

        /// <summary>
        /// Null model size yields null, not a zero size; callers must handle a missing size.
        /// Missing width or height evaluates to 0, and a missing unit to the default MapUnit.
        /// </summary>
        private static MapSize EvalSize(PageReportModel.MapSize size, IExpressionEvaluatorService evaluator) =>
            size == null ? null : new MapSize
            {
                Width = Lazy.Expr(() => evaluator.Evaluate(size.Width, 0d)).Value,
                Height = Lazy.Expr(() => evaluator.Evaluate(size.Height, 0d)).Value,
                Unit = Lazy.Expr(() => evaluator.Evaluate(size.Unit, default(MapUnit))).Value
            };

        /// <summary>
        /// Gets the instance of <see cref="MapSubItem"/> of the ReportAPI.
        /// </summary>
        protected RdlMapSubItem RdlSubItem { get; private set; }

        /// <summary>
        /// Gets the instance of <see cref="IExpressionEvaluatorService"/>.
        /// </summary>
        protected IExpressionEvaluatorService Evaluator { get; private set; }

        /// <inheritdoc />
        public double ShadowIntensity => _shadowIntensity.Value;

        /// <summary>
        /// Gets the style of the <see cref="IMapSubItem"/>.
        /// </summary>
        public IStyle Style => _style.Value;

        /// <inheritdoc />
        public MapLocation MapLocation => _mapLocation.Value;

        /// <inheritdoc />
        public MapSize MapSize => _mapSize.Value;

        /// <inheritdoc />
        public Length LeftMargin => _leftMargin.Value;

        /// <inheritdoc />
        public Length RightMargin => _rightMargin.Value;

        /// <inheritdoc />
        public Length TopMargin => _topMargin.Value;

        /// <inheritdoc />
        public Length BottomMargin => _bottomMargin.Value;

        /// <inheritdoc />
        public int ZIndex => _zIndex.Value;
    }
}
