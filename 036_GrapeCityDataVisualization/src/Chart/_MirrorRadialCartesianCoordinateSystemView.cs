/*
 * Radial Cartesian view for mirror charts that adds IMirrorRadialCartesianCoordinateSystemView,
 * defaults to the mirror radial layout policy and filters inherited axis lookups by direction.
 */
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _MirrorRadialCartesianCoordinateSystemView : _RadialCartesianCoordinateSystemView, IMirrorRadialCartesianCoordinateSystemView
    {
        public _MirrorRadialCartesianCoordinateSystemView(
            ILayoutView ownerView,
            ICoordinateSystemDefinition coordinateSystemDefinition)
            : base(ownerView, coordinateSystemDefinition)
        {
        }

        protected override ICoordinateSystemViewLayoutPolicy _createDefaultLayoutPolicy()
        {
            return new _DefaultMirrorRadialCartesianCoordinateSystemViewLayoutPolicy();
        }

        protected override List<IAxisView> _getAttachedAxisViews(IAxisDefinition axisDefinition, bool? isForwardDirection)
        {
            // Drops axes with no direction and those facing the other way; a request for false
            // keeps only axes reporting false, and a null request keeps none.
            return base._getAttachedAxisViews(axisDefinition, isForwardDirection).filter(a => a._getIsForwardDirection() != null && a._getIsForwardDirection() == isForwardDirection);
        }
    }
}
