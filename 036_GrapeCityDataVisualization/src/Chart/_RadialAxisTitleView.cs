/*
 * Positions and draws the title of a radial axis in a polar chart. _initTextPadding builds padding
 * from the title style, or a default when none is set. _layout hides the title when it has no
 * room, no axis position or no measured text. For vertical orientation it places and angles the
 * title along the axis's start ray; otherwise it centres the title along the bottom of the
 * suggested rectangle. _drawView reuses the stored text angle and location to rotate the text
 * about that point before rendering.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The view of the 1D polar radial axis titles.
    /// </summary>
    public class _RadialAxisTitleView : _BaseAxisTitleView
    {
        /// <summary>
        /// Creates a RadialAxisTitleView object.
        /// </summary>
        /// <param name="axisView">The view of the 1D polar radial axis.</param>
        public _RadialAxisTitleView(IAxisView axisView)
            : base(axisView)
        {
        }

        protected override void _initTextPadding()
        {
            // A padding set in the title style is used unchanged. Only a missing padding gets the
            // default built below.
            if (_axisView()._getDefinition()._option.titleStyle.padding == null)
            {
                // By default, left and right padding are always zero. Top and bottom padding are
                // zero for a vertical axis and the definition's default title padding otherwise,
                // all as percent values.
                bool isVertical = _axisView()._getDefinition()
                                      ._orientation == global::GrapeCity.DataVisualization.Chart.Orientation.Vertical;
                _PaddingOption _padding = new _PaddingOption
                {
                    left = new _ValueOption
                           {
                               type = ValueOptionType.percent, value = 0,
                           },
                    right = new _ValueOption
                            {
                                type = ValueOptionType.percent, value = 0,
                            },
                    top = isVertical
                        ? new _ValueOption
                          {
                              type = ValueOptionType.percent, value = 0
                          }
                        : new _ValueOption
                          {
                              type = ValueOptionType.percent,
                              value = _axisView()._getDefinition()
                                                ._getDefaultTitlePadding()
                          },
                    bottom = isVertical
                        ? new _ValueOption
                          {
                              type = ValueOptionType.percent, value = 0
                          }
                        : new _ValueOption
                          {
                              type = ValueOptionType.percent,
                              value = _axisView()._getDefinition()
                                                ._getDefaultTitlePadding()
                          }
                };

                _setTextPadding(_padding);
                return;
            }

            _setTextPadding(_axisView()
                                ._getDefinition()._option.titleStyle.padding);
        }

        /// <summary>
        /// Performs layout.
        /// </summary>
        /// <param name="render">The engine used to measure.</param>
        /// <param name="rectangle">The suggested rectangle for the axis.</param>
        /// <param name="context">The content to use during render.</param>
        public override void _layout(IRender render, IRectangle rectangle,
                                     IRenderContext context)
        {
            // Each of these three checks hides the title and skips layout. They cover an empty or
            // inverted rectangle, an axis with no position, and text that has not been measured
            // yet.
            if (rectangle.height <= 0 || rectangle.width <= 0)
            {
                _visible = false;
                return;
            }

            if (_axisView().position == AxisPosition.none)
            {
                _visible = false;
                return;
            }

            if (_textView()._getMeasureInfo() == null)
            {
                _visible = false;
                return;
            }

            bool isVertical = _axisView()._getDefinition()
                                  ._orientation == global::GrapeCity.DataVisualization.Chart.Orientation.Vertical;
            bool isRight = _axisView().position == AxisPosition.right;
            ISize size = _textView()._getMeasureInfo()._size;

            if (isVertical)
            {
                // The cast assumes a vertical axis here is always an IRadialAxisView.
                IRadialAxisView radialAxisView =
                    (IRadialAxisView)_axisView();

                double axisLineWidth = radialAxisView._getAxisLineWidth();
                double? originAngle = radialAxisView._getOriginAngle();

                // A non-null origin angle replaces the axis start angle. The same choice is made
                // in _drawView, so layout and drawing use one ray.
                double startAngle = radialAxisView._startAngle();
                if (originAngle != null)
                {
                    originAngle = radialAxisView._getOriginAngle();
                    startAngle = originAngle.Value;
                }


                // The base point is halfway between the inner radius (innerRadius times radius)
                // and the outer radius along the start ray. It is then shifted perpendicular to
                // the ray by the axis line width: to one side when the axis is on the right and to
                // the other side otherwise. Example: radius 100 and innerRadius 0.5 give (100 +
                // 50) / 2 = 75 from the centre. At angle 0 on the right, y becomes cy minus the
                // line width.
                double x = Math.cos(startAngle) *
                           (radialAxisView._radius +
                            radialAxisView._innerRadius *
                            radialAxisView._radius) / 2 + radialAxisView._cx +
                           (isRight ? 1 : -1) *
                           Math.sin(startAngle) * axisLineWidth;

                double y = Math.sin(startAngle) *
                           (radialAxisView._radius +
                            radialAxisView._innerRadius *
                            radialAxisView._radius) / 2 + radialAxisView._cy -
                           (isRight ? 1 : -1) *
                           Math.cos(startAngle) * axisLineWidth;

                double axisLabelHeight = radialAxisView._axisLabelHeight;

                // The point moves further out along the same perpendicular by the axis label
                // height, so the title clears the labels.
                x = x + (isRight ? 1 : -1) *
                    (Math.sin(startAngle) * axisLabelHeight);

                y = y - (isRight ? 1 : -1) *
                    (Math.cos(startAngle) * axisLabelHeight);

                // The text origin is set half the text height further out and half the text width
                // back along the ray, which centres the text's extent on the ray point. Example:
                // at angle 0, textX = x - width/2.
                double textX = x + (isRight ? 1 : -1) *
                               Math.sin(startAngle) * size.height / 2 -
                               (Math.cos(startAngle)) * size.width / 2;

                double textY = y - (isRight ? 1 : -1) *
                               Math.cos(startAngle) * size.height / 2 -
                               (Math.sin(startAngle)) * size.width / 2;

                // The angle is stored in degrees and the location is stored too. _drawView reads
                // both later to build the rotation.
                _setTextAngle(_Utility._radianToDegree(startAngle));
                _setTextLocation(new _Point(textX, textY));
                base._layout(render, new _Rectangle(textX, textY,
                                                    size.width, size.height),
                             context);
                return;
            }

            // For a non-vertical axis, textTop holds the x coordinate: the text is centred
            // horizontally in the rectangle. textRight holds the y coordinate: the text's bottom
            // sits on the rectangle's bottom.
            double textTop = rectangle.left + rectangle.width / 2 -
                             size.width / 2;
            double textRight = rectangle.bottom - size.height;
            base._layout(render,
                         new _Rectangle(textTop, textRight, size.width,
                                        size.height),
                         context);
        }

        /// <summary>
        /// Draw the view on the drawing context.
        /// </summary>
        /// <param name="render">The engine used to measure.</param>
        /// <param name="context">The content to use during render.</param>
        protected override void _drawView(IRender render,
                                          IRenderContext context)
        {
            IRadialAxisView axisView = _axisView() as IRadialAxisView;
            double startAngle = axisView._startAngle();
            double? originAngle = axisView._getOriginAngle();
            if (originAngle != null)
            {
                startAngle = (double)originAngle;
            }

            // Negative angles are raised by whole turns of 2π until they are non-negative.
            while (startAngle < 0)
            {
                startAngle = startAngle + _Utility._PI2;
            }

            IPoint centerPoint = _getTextLocation();
            bool needRotation = false;
            double? textAngle = _getTextAngle();
            // A negative cosine puts the ray on the left half of the circle. There the text is
            // turned an extra -90 degrees from its stored angle.
            if (Math.cos(startAngle) < 0)
            {
                needRotation = true;
            }
            else
            {
                needRotation = false;
            }

            // Rotation is about the stored text location. When the angle or location is missing,
            // or a right-half angle is exactly 0, the transform is set to null and the text
            // renders unrotated.
            IMatrix rotateMatrix = null;
            if (textAngle != null && centerPoint != null)
            {
                if (needRotation)
                {
                    rotateMatrix =
                        _MatrixUtility._buildRotateMatrix(
                            _Utility._degreeToRadian((double)textAngle - 90),
                            centerPoint);
                }
                else if (textAngle != 0)
                {
                    rotateMatrix =
                        _MatrixUtility._buildRotateMatrix(
                            _Utility._degreeToRadian((double)textAngle),
                            centerPoint);
                }
            }

            _textView()._transform = rotateMatrix;
            _textView()._render(render, context);
        }
    }
}
