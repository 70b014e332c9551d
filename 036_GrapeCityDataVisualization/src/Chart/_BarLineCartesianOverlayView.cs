/*
 * Overlay view for bar-line connectors on a bar cartesian plot: it creates one
 * _BarLineCartesianOverlayItemView per group view and supplies those items with their line style.
 * The style starts from a default stroke, is overlaid with the definition's style option, and is
 * built once on first request and then cached.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _BarLineCartesianOverlayView : _CartesianOverlayView<IBarCartesianPlotView, IBarLineOverlayDefinition>, IBarLineCartesianOverlayView
    {
        private IStyle _styleDefinition;

        public _BarLineCartesianOverlayView(IBarCartesianPlotView plotView, IBarLineOverlayDefinition definition) : base(plotView, definition) { }

        protected override IStyle _createDefaultStyle()
        {
            // Default stroke style built from the color "#999" and the value 1; the definition's
            // style option is applied on top of it in _buildBarLineStyle.
            return _StyleUtility._buildStrokeStyle(null, "#999", 1);
        }

        protected void _createOverlayItemView(ICartesianOverlayGroupView overlayGroupView)
        {
            var linesOverlayItemView = new _BarLineCartesianOverlayItemView(this, overlayGroupView);
            GrapeCity.DataVisualization.TypeScript.ArrayExtension.push(_itemViews(), linesOverlayItemView);
        }

        public override void _buildOverlayItemViews()
        {
            // The base builder runs first, then one item view per group view is appended to
            // _itemViews().
            base._buildOverlayItemViews();
            using (var enumerator = _getGroupViews().GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var overlayGroupView = enumerator.Current;
                    _createOverlayItemView(overlayGroupView);
                }
            }
        }

        /// <summary>
        /// Intentionally takes no data; item views read geometry from the plot's point views
        /// instead.
        /// </summary>
        public override void useData()
        {
        }

        private IStyle _buildBarLineStyle()
        {
            IStyle style = _StyleCloneMaker._styleCloneMaker._cloneOf(_getDefaultStyle());
            _OptionUtility._applyLineStyleFromStyleOption(style, this._definition._option.style);
            return style;
        }

        /// <summary>
        /// Built lazily and cached in _styleDefinition, so changes to the definition's style option
        /// after the first call are not picked up.
        /// </summary>
        public IStyle _getBarLineStyle()
        {
            if (this._styleDefinition == null)
            {
                this._styleDefinition = this._buildBarLineStyle();
            }
            return this._styleDefinition;
        }

    }
}
