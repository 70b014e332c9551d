/*
 * Supplies label views for overlay legend items. A shared builder creates label views whose
 * measurement resets the text view and then measures only that text against the suggested size.
 */
using System.Runtime.CompilerServices;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    #region _OverlayLegendItemLabelView

    public class _OverlayLegendItemLabelView : _LegendItemLabelView
    {
        public _OverlayLegendItemLabelView(IView ownerView)
            : base(ownerView)
        {
        }

        protected override IRectangleViewMetricsResult _measureInnerContent(IRender render, ISize suggestedSize)
        {
            // The reset runs on every measure before the text view is fetched, so the measurement
            // always follows it.
            this._resetTextView();
            return this._textView()._measure(render, suggestedSize);
        }
    }

    #endregion

    #region _OverlayLegendItemLabelViewBuilder

    public class _OverlayLegendItemLabelViewBuilder : ILegendItemLabelViewBuilder
    {
        /// <summary>
        /// Created lazily and shared; the Synchronized attribute locks the accessor, so concurrent
        /// first calls create only one builder.
        /// </summary>
        private static ILegendItemLabelViewBuilder _singleton;

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static ILegendItemLabelViewBuilder _legendItemLabelViewBuilder()
        {
            if (_OverlayLegendItemLabelViewBuilder._singleton == null)
            {
                _OverlayLegendItemLabelViewBuilder._singleton = (ILegendItemLabelViewBuilder)new _OverlayLegendItemLabelViewBuilder();
            }
            return _OverlayLegendItemLabelViewBuilder._singleton;
        }

        /// <summary>
        /// Each call creates a new label view owned by the given item view.
        /// </summary>
        public ILegendItemLabelView _buildLegendItemLabelView(ILegendItemView ownerView)
        {
            return (ILegendItemLabelView)new _OverlayLegendItemLabelView(ownerView);
        }
    }

    #endregion
}
