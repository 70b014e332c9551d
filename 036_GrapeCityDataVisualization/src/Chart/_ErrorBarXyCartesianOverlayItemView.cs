/*
 * Error bar item for rectangular Cartesian plots. It builds plus and minus bar shapes for a point,
 * measured on the X or Y axis scale depending on whether the error bar follows Y values.
 * _createContent skips a side whose variability is NaN and negates the minus value, so one builder
 * handles both directions. Attachment uses a replace-join agent and a plain rectangular agent.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ErrorBarXyCartesianOverlayItemView : _ErrorBarCartesianOverlayItemView, IErrorBarXyCartesianOverlayItemView
    {
        public _ErrorBarXyCartesianOverlayItemView(IErrorBarCartesianOverlayView overlayView, ICartesianOverlayGroupView overlayGroupView, IVariability varibility, ICartesianPointView pointView) : base(overlayView, overlayGroupView, varibility, pointView)
        {
        }

        protected override AttachmentAgentManager _getAttachmentAgentManagerByView(ICartesianPointView pointView)
        {
            return new AttachmentAgentManager(
                new _RectangularReplaceJoinErrorBarPointAttachmentAgent(pointView, this), 
                new _RectangularErrorBarPointAttachmentAgent(pointView, this));
        }

        /// <summary>
        /// Chooses the owning Cartesian group's Y axis view for Y-related bars and its X axis view
        /// otherwise.
        /// </summary>
        public IAxisView _getAxisBy(bool isYRelated)
        {
            IAxisView axisView;
            ICartesianGroupView cartesianGroupView = _overlayGroupView._getCartesianGroupView();
            if (isYRelated)
            {
                axisView = cartesianGroupView._yAxisView();
            }
            else
            {
                axisView = cartesianGroupView._xAxisView();
            }

            return axisView;
        }

        protected override void _createContent()
        {
            if ((!Functions.isNaN(_varibility().plus)))
            {
                _plusAnnotation._setContent(_createErrorBarContent(_varibility().plus));
            }

            if ((!Functions.isNaN(_varibility().minus)))
            {
                _minusAnnotation._setContent(_createErrorBarContent(-_varibility().minus));
            }
        }

        private IShapePrototype _createErrorBarContent(double distance)
        {
            bool endCap = _errorBarOverlayView()._erroBarDefinition()._option.endCap;
            var isYRelated = _errorBarOverlayView()._isYRelated();
            var axisView = this._getAxisBy(isYRelated);

            double? join = _varibility().join;
            // Direction is fixed here from the sign of distance, so the length below only needs to
            // be a magnitude.
            var barContent = new _RectangularErrorBarPrototype(isYRelated, (distance >= 0), endCap);

            double? start = axisView._scaleModel._value(join);
            // A null join counts as 0 when computing the far end, and a null scale result counts
            // as 0 in the length.
            double? end = axisView._scaleModel._value((double?)((join ?? 0) + distance));

            // Example: the scale maps join 10 to 200 and 10 + (-3) to 260, so barLen is 60.
            double? barLen = Math.abs((end ?? 0) - (start ?? 0));
            barContent.barLen=(double)barLen;
            
            return barContent;
        }
    }
}
