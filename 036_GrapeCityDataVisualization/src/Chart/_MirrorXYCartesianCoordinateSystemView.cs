/*
 * Defines the mirror XY cartesian coordinate system view, which reuses the XY cartesian view but
 * supplies its own default layout policy and narrows which axis views count as attached to an axis
 * definition.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _MirrorXyCartesianCoordinateSystemConstants
    {
        public const string _layoutType = "MirrorXy";
    }

    public class _MirrorXyCartesianCoordinateSystemView : _XyCartesianCoordinateSystemView
    {
        public _MirrorXyCartesianCoordinateSystemView(ILayoutView ownerView, ICoordinateSystemDefinition coordinateSystemDefinition) : base(ownerView, coordinateSystemDefinition)
        {

        }

        protected override ICoordinateSystemViewLayoutPolicy _createDefaultLayoutPolicy()
        {
            return new _DefaultMirrorXyCartesianCoordinateSystemViewLayoutPolicy();
        }

        protected override List<IAxisView> _getAttachedAxisViews(IAxisDefinition axisDefinition, Boolean? isForwardDirection)
        {
            // Keeps only axis views whose forward direction is set and equal to the requested one,
            // so a null isForwardDirection matches nothing and gives an empty list.
            return base._getAttachedAxisViews(axisDefinition, isForwardDirection).filter(a => a._getIsForwardDirection() != null && a._getIsForwardDirection().Value == isForwardDirection);

        }

        public override string _getLayoutType()
        {
            return "";
        }
    }
}
