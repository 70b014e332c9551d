/*
 * Error bar item for Cartesian points on radial axes. _createContent builds a plus shape and a
 * minus shape from the point's variability, skipping either side whose value is NaN, and stores
 * them in annotations that _plus and _minus read back. When the swapped-axes state equals the
 * bar's Y-relatedness, the shape is a _RadErrorBarPrototype whose sweep is measured on the
 * vertical axis scale. Otherwise it is a _RadialLineErrorBarPrototype whose length is measured on
 * the horizontal axis scale. Attachment uses a donut agent and a pie agent.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ErrorBarRadialCartesianOverlayItemView : _ErrorBarCartesianOverlayItemView, IErrorBarRadialCartesianOverlayItemView
    {
        public _ErrorBarRadialCartesianOverlayItemView(IErrorBarCartesianOverlayView overlayView, ICartesianOverlayGroupView overlayGroupView, IVariability varibility, ICartesianPointView pointView) : base(overlayView, overlayGroupView, varibility, pointView)
        {
        }

        /// <summary>
        /// Returns null when no plus annotation exists; _minus does the same for the minus side.
        /// </summary>
        public IShapePrototype _plus()
        {
            if ((_plusAnnotation != null))
            {
                return _plusAnnotation._getContent();
            }

            return null;
        }

        public IShapePrototype _minus()
        {
            if ((_minusAnnotation != null))
            {
                return _minusAnnotation._getContent();
            }

            return null;
        }

        protected override AttachmentAgentManager _getAttachmentAgentManagerByView(ICartesianPointView pointView)
        {
            return new AttachmentAgentManager(
                new _DonutErrorBarPointAttachmentAgent(pointView, this), 
                new _PieErrorBarPointAttachmentAgent(pointView, this));
        }
        private IRadialAxisView _radialAxisView()
        {
            return (_overlayGroupView._getCartesianGroupView()._verticalAxisView() as IRadialAxisView);
        }

        private IRadialAxisView _angularAxisView()
        {
            return (_overlayGroupView._getCartesianGroupView()._horizontalAxisView() as IRadialAxisView);
        }

        protected override void _createContent()
        {
            if ((!Functions.isNaN(_varibility().plus)))
            {
                _plusAnnotation._setContent(_createErrorBarContent(_varibility().plus));
            }

            if ((!Functions.isNaN(_varibility().minus)))
            {
                // Minus is passed negated so that one builder handles both directions; a negative
                // distance selects the reversed flag on the prototype.
                _minusAnnotation._setContent(_createErrorBarContent(-_varibility().minus));
            }
        }

        private IShapePrototype _createErrorBarContent(double distance)
        {
            var isYRelated = _errorBarOverlayView()._isYRelated();
            var endCap = _errorBarOverlayView()._erroBarDefinition()._option.endCap;
            var join = _varibility().join;

            IShapePrototype result;

            // Swapped axes together with Y-relatedness decide the shape: an arc on the vertical
            // axis scale, or a line on the horizontal axis scale.
            if ((_isSwapedAxes() == isYRelated))
            {
                IRadialAxisView axisView = this._radialAxisView();
                double? start = axisView._scaleModel._value(join);
                double? end = axisView._scaleModel._value(join + distance);

                if ((start != null) && (end != null))
                {
                    // Example: if the scale maps join 5 to 100 and 5 + 2 to 130, the sweep is 30.
                    double? sweep = end - start;
                    if ((distance >= 0))
                    {
                        var content =
                            new _RadErrorBarPrototype(_errorBarOverlayView()._erroBarDefinition()._option._strictMode != true ? false : isYRelated, endCap);
                        if ((sweep != null))
                        {
                            content.sweep = (double)sweep;
                        }

                        result = content;
                    }
                    else
                    {
                        var content = new _RadErrorBarPrototype(_errorBarOverlayView()._erroBarDefinition()._option._strictMode != true ? false : !isYRelated, endCap);
                        if ((sweep != null))
                        {
                            // For a negative distance the sweep is negated. Example: 100 at join 5
                            // and 80 at 3 gives -20, which is stored as 20.
                            content.sweep = -(double)sweep;
                        }

                        result = content;
                    }
                }
                else
                {
                    // If either end maps to null on the scale, no shape is made and the annotation
                    // receives null.
                    result = null;
                }
            }
            else
            {
                IRadialAxisView axisView = this._angularAxisView();
                double? start = axisView._scaleModel._value(join);
                // A null join gives a null end, so len stays null and the line is built without a
                // length.
                double? end = (join == null) ? (double?)null : axisView._scaleModel._value((double)join + distance);
                double? len =
                    (
                        ((start == null) || (end == null))
                        ? (double?)null
                        : (double)end - (double)start);

                var content = new _RadialLineErrorBarPrototype(!(distance >= 0), endCap);
                if ((start != null) && (end != null))
                {
                    // Only the magnitude is stored; the direction comes from the constructor flag,
                    // which is true for negative distances.
                    content.len = Math.abs((double)len);
                }

                result = content;
            }

            return result;
        }
    }
}
