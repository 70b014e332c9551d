/*
 * Draws a radial axis label rotated to its text angle, adding a half-turn when the axis direction
 * points into the left half of the circle. The axis direction is the axis origin angle when one is
 * set, otherwise its start angle. The rotated label rectangle is recorded in context._axisLabels
 * before the text is rendered.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _RadialAxisLabelView : _CartesianAxisLabelView, IRadialAxisLabelView
    {

        public _RadialAxisLabelView(IAxisView axisView, string label, double tick, DataValueType value, List<DataValueType> keys) : base(axisView, label, tick, value,keys, null)
        {
        }


        protected override void _drawView(IRender render,IRenderContext context)
        {
            double _Angle;
            IRadialAxisView _axisView = _getAxisView() as IRadialAxisView;
            if (_axisView._getOriginAngle()==null)
            {
                _Angle = _axisView._startAngle();
            }
            else
            {
                _Angle = (double)_axisView._getOriginAngle();
            }

            // Adds 2π until the angle is non-negative; −π/2 becomes 3π/2, whose cosine is 0, so
            // that label is not reversed, while an angle of π has cosine −1 and is reversed.
            while(_Angle< 0)
            {
                _Angle += _Utility._PI2;
            }
            IPoint _position = _getTextLocation();

            double? _angle = _getTextAngle();

            bool reverse = false;

            if(Math.cos(_Angle)<0)
            {
                reverse = true;
            }


            IMatrix _matrix = null;


          
            // Reversed labels always get a rotation of the text angle minus π; unreversed labels
            // get a matrix only for a non-zero text angle, and otherwise the transform is cleared
            // to null.
            if (_angle != null && _position!=null && reverse)
            {
                _matrix = _MatrixUtility._buildRotateMatrix(
      _Utility._degreeToRadian((double)_angle) - Math.PI, _position);
            }
            else if (_angle != null && _position != null && (!reverse))
            {
                if (_angle !=0)
                {
                    _matrix = _MatrixUtility._buildRotateMatrix(
        _Utility._degreeToRadian((double)_angle), _position);
                }
     
            }

            _textView()._transform = _matrix;

            context._axisLabels.push(_getRotatedRectangle());

            _textView()._render(render, context);
        }

    }
}
