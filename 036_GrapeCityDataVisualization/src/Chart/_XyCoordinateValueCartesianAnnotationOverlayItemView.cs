/*
 * Gives a cartesian annotation item a single coordinate value. _coordinateValue merges the bound
 * model with inner x/y overrides, and _xs and _ys wrap that value in one-element lists. The two
 * binding methods hook the item to a point view or to the plot through attachment managers.
 * _isVisible combines the parent's visibility, the axis ranges and the base check.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _XyCoordinateValueCartesianAnnotationOverlayItemView: _CartesianAnnotationOverlayItemView, IXyCoordinateValueCartesianAnnotationOverlayItemView
    {
        public _XyCoordinateValueCartesianAnnotationOverlayItemView(
            ICartesianAnnotationOverlayView overlayView,
            ICartesianOverlayGroupView overlayGroupView)
            : base(overlayView,
                    overlayGroupView)
        {
        }

        private ICoordinateValue _coordinateValueModel;

        public ICoordinateValue _coordinateValue()
        {
            if (this._coordinateValueModel != null)
            {
                // Overrides are written to _clone's result, not to the stored model.
                var result = this._coordinateValueModel._clone();
                {
                    var xValue = _AnyTypeUtility._toNumberOrNull(_innerProperty("x", result.x, true));
                    var yValue = _AnyTypeUtility._toNumberOrNull(_innerProperty("y", result.y, true));

                    // Overrides apply only as a pair. With x=5 and y missing, neither is applied
                    // and the model's values stay.
                    if (xValue.HasValue)
                    {
                        if (yValue.HasValue)
                        {
                            result.x = (double)xValue;
                            result.y = (double)yValue;
                        }
                    }
                }
                return result;
            }
            return null;
        }

        public override List<double> _xs()
        {
            var v = this._coordinateValue();
            if (v != null)
            {
                return new List<double>() { v.x };
            }
            // Null when no coordinate value is bound. _ys behaves the same way.
            return null;
        }

        public override List<double> _ys()
        {
            var v = this._coordinateValue();
            if (v != null)
            {
                return new List<double>() { v.y };
            }
            return null;
        }

        public AttachmentAgentManager _getAttachmentAgentManager()
        {
            return new AttachmentAgentManager(new AttachmentAgent[]
            {
                new _CartesianPlotCoordinatePointAttachmentAgent (this._overlayGroupView._getCartesianGroupView()),
            });
        }

        public virtual void _bindPointView(ICartesianPointView pointView)
        {
            if (pointView != null)
            {
                var agent = pointView._getAttachmentAgentManager();
                // The parent view is recorded only when binding with the _x expression succeeds.
                if (this._bindAttachmentManager(agent, _OverlayExpression._x))
                {
                    this.___parentView = pointView;
                }
            }
        }

        public virtual void _bindCoordinateValue(ICoordinateValue coordinateValue)
        {
            if (coordinateValue != null)
            {
                // The model is stored whether or not the binding below succeeds.
                this._coordinateValueModel = coordinateValue;
                var agent = this._getAttachmentAgentManager();
                this._bindAttachmentManager(agent, _OverlayExpression._y);
            }
        }

        public override ICartesianAnnotationOverlayView _cartesianAnnotationOverlayView()
        {
            return _getAnnotationOverlayView() as ICartesianAnnotationOverlayView;
        }

        public override bool _isVisible()
        {
            // A hidden parent hides this item. Without a parent, this check is skipped.
            if (this.___parentView != null)
            {
                if (this.___parentView._isVisible())
                {
                }
                else
                {
                    return false;
                }
            }
            var v = this._coordinateValue();
            if (v != null)
            {
                // A value outside either axis range hides the item before the base check runs.
                if (this._isValueOutOfXAxisRange(v.x) || this._isValueOutOfYAxisRange(v.y))
                {
                    return false;
                }
            }
            return base._isVisible();
        }

        public override IQueryInterface queryInterface(string name)
        {
            if (name == _QueryInterfaceKeys.ICoordinateValue)
            {
                // The coordinate is exposed only in the _bind state. Other states fall through to
                // the base.
                if (this.bindStateType == _OverlayExpression._bind)
                {
                    return _coordinateValue();
                }
            }
            return base.queryInterface(name);
        }
    }
}
