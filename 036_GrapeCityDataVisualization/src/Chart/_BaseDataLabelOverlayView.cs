/*
 * Builds one data label view for each filtered point view of the owning plot, lays the labels out,
 * draws those not hidden by overlap checking, hit-tests them and unions their bounds. The label
 * list is built lazily by _labelViews on first use and rebuilt by useData, and each created label
 * is also handed to its point. _drawView sets overlap flags through _LabelOverlapChecker, and both
 * drawing and hit testing then skip flagged labels. _drawView reads the cached field directly, so
 * it relies on the list already existing.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _BaseDataLabelOverlayView<TOwnerView, TDefinition> : _BaseOverlayView<TOwnerView, TDefinition>, IDataLabelOverlayView, IBoxBounded where TOwnerView : IPlotView where TDefinition : IDataLabelDefinition
    {
        public _BaseDataLabelOverlayView(TOwnerView plotView, TDefinition definition) : base(plotView, definition)
        {

        }

        /// <summary>
        /// Cached label views; null means they have not been built yet.
        /// </summary>
        List<IDataLabelView> _pLabelViews = null;

        /// <summary>
        /// An empty result is cached as an empty list rather than null, so a plot with no labelled
        /// points is not rebuilt on every call.
        /// </summary>
        public List<IDataLabelView> _labelViews()
        {
            if (_pLabelViews == null)
            {
                _pLabelViews = _createLabelViews();
            }

            return _pLabelViews;
        }

        public override void _buildOverlayItemViews()
        {

        }

        /// <summary>
        /// Rebuilds unconditionally and replaces the cached list, so labels follow the new data.
        /// </summary>
        public override void useData()
        {
            _pLabelViews = _createLabelViews();
        }

        /// <summary>
        /// Points for which the definition yields null get no label and are not linked to one.
        /// </summary>
        List<IDataLabelView> _createLabelViews()
        {
            List<IDataLabelView> views = new List<IDataLabelView>();

            var plotView = _ownerView;
            foreach (var point in plotView._filterPointViews())
            {
                var view = _createDataLabelView(point);
                if (view != null)
                {
                    views.push(view);
                    point._dataLabelView(view);
                }
            }

            return views;
        }

        /// <summary>
        /// The default asks the definition for the point's label; subclasses can override this to
        /// change which points get labels.
        /// </summary>
        protected virtual IDataLabelView _createDataLabelView(IPointView point)
        {
            var definition = _definition;
            return definition._getDataLabelView(point);
        }

        protected override void _layoutContent(IRender render, IRenderContext context)
        {
            foreach (var labelView in _labelViews())
            {
                labelView._layoutLabel(render, context);
            }
        }

        protected override void _drawView(IRender render, IRenderContext context)
        {
            // Nothing is drawn when the context turns label rendering off.
            if (context._renderLabel)
            {
                // Flags overlapping labels according to the plot's overlappingLabels option; the
                // loop below renders only unflagged labels.
                _LabelOverlapChecker._checkOverlap(context, _pLabelViews, _ownerView._dataPointDataLabelOption().overlappingLabels);

                foreach (var labelView in _pLabelViews)
                {
                    if (!labelView._getOverlap())
                    {
                        labelView._render(render, context);
                    }
                }
            }
        }

        public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            // Labels answer hit tests only at the overlay's own z-level.
            if (_zLevel != currentZLevel)
            {
                return null;
            }

            // Walks the labels from last to first, so a label rendered later, on top of earlier
            // ones, is hit first.
            foreach (var view in _labelViews().concat().reverse())
            {
                if (view != null)
                {
                    if (!view._getOverlap())
                    {
                        var result = view._hitTest(point, currentZLevel, prediction);

                        if (result != null)
                        {
                            return result;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Unions the boxes of visible labels that answer the BoxBounded query; returns null when
        /// no label qualifies.
        /// </summary>
        public IRectangle _getBoundingRectangle()
        {
            var rs = new List<IRectangle>();
            foreach (var dlv in _labelViews())
            {
                if (dlv._isVisible())
                {
                    var bb = (dlv.queryInterface("BoxBounded") as IBoxBounded);
                    if (bb != null)
                    {
                        rs.push(bb._getBoundingRectangle());
                    }
                }
            }

            if (rs.Count > 0)
            {
                return _RectangleUtility._unionOfRectangles(rs.toArray());
            }

            return null;
        }

        /// <summary>
        /// Any name other than the two handled here returns null, without asking the base class.
        /// </summary>
        public override IQueryInterface queryInterface(string name)
        {
            if (name == "DataLabelOverlayView")
            {
                return this;
            }

            if (name == "BoxBounded")
            {
                return BoxBounded._pack(this);
            }

            return null;
        }


    }
}
