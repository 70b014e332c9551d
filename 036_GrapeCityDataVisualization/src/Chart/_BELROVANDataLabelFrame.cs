/*
 * Data label frame for one point that holds a label option and an optional image shape name.
 * Setting the name looks the image up through the plot definition's image provider and puts it on
 * the label content. During layout the connecting line is switched on when the option's
 * connecting-line type is kAohterPosition, and a line is reported only when the base frame has one
 * and the connection point lies outside the point.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BELROVANDataLabelFrame : _PointDataLabelFrame<IGCESLabelShapePrototype>, IPointDataLabelFrame
    {
        private string shape_;
        private IGCESDataLabelOption option_;

        public IGCESDataLabelOption option
        {
            get
            {
                return option_;
            }
            set
            {
                option_ = value;
            }
        }

        public string shape
        {
            get
            {
                return shape_;
            }
            set
            {
                // Assigning the same non-null name again returns early and skips the image lookup,
                // while null is always applied and clears the image from the content.
                if (value != null && value == shape)
                {
                    return;
                }

                shape_ = value;

                if (value == null)
                {
                    _getContent()._setImageShape(null);
                }
                else
                {
                    _getContent()._setImageShape(___pointView._getPlotView()._getDefinition()._imageProvider.getImageInfo(value));
                }
            }
        }

        /// <summary>
        /// The base frame gets only the option's connecting-line style; the whole option is kept so
        /// that layout can check its connecting-line type later.
        /// </summary>
        public _BELROVANDataLabelFrame(IPointView point, IGCESDataLabelOption option) : base(point, option.connectingLineStyle)
        {
            this.option = option;
        }

        public override void _layoutLabel(IRender render, IRenderContext context)
        {
            base._layoutLabel(render, context);
            if (option.connectingLineType == global::GrapeCity.DataVisualization.Options.ConnectingLineType.kAohterPosition)
            {
                showConnectingLine = true;
            }
        }

        protected override bool _hasConntectLine()
        {
            // When the base class reports a line, it is kept only if the anchored connection
            // point falls outside the point. This assumes the transform info implements
            // IAnchoredTransformInfo.
            if (base._hasConntectLine())
            {
                var tf = _getMatrixTransformInfo() as IAnchoredTransformInfo;
                return !BELROVANLabelUtil.pointContains(___pointView, tf._getConnectionPoint());
             }
            return false;
        }
    }
}
