/*
 * Attaches error-bar connectors to a point at the error range's join value instead of the default
 * connection point. It applies only when the overlay's calculator reports _replaceJoin as true,
 * which none of the calculators above do.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
     public class _RectangularReplaceJoinErrorBarPointAttachmentAgent : _RectangularErrorBarPointAttachmentAgent
    {
         public override bool _filter(IQueryInterface obj)
        {
             if (this._overlayItem._errorBarOverlayView()._calculator()._replaceJoin() == true)
             {
                 return base._filter(obj);
             }
             return false;
        }
         public _RectangularReplaceJoinErrorBarPointAttachmentAgent(ICartesianPointView pointView, IErrorBarXyCartesianOverlayItemView overlayItem) : base(pointView, overlayItem)
        {
        }
         protected override IPoint _getConnectionPoint()
        {
             // A null base point passes through unchanged, and so does the point when the join
             // value cannot be scaled on the axis.
             IPoint p = base._getConnectionPoint();
             if (p == null)
             {
                 return null;
             }
             bool isYRelated = this._overlayItem._errorBarOverlayView()._isYRelated();
             IAxisView axis = this._overlayItem._getAxisBy(isYRelated);
             double? joinScaledValue = axis._scaleModel._value(this._overlayItem._varibility().join);
             if (joinScaledValue == null)
             {
                 return p;
             }
             // Vertical bars move the y coordinate to the scaled join, and horizontal bars move x.
             if (this._overlayItem._errorBarOverlayView()._isVertical())
             {
                 p.y = (double)joinScaledValue;
             }
             else
             {
                 p.x = (double)joinScaledValue;
             }
             return p;
        }
    }
}
