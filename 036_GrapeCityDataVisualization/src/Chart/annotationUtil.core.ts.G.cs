namespace GrapeCity.DataVisualization.Chart
{
    using System;
    using System.Collections.Generic;
    using Math = TypeScript.Math;
    using TypeScript;

    public class AnnotationLib
    {
        public static List<Chart.IPointView> _parsePointPath(Chart.IPlotView plotView, string statement)
        {
            List<IDataPointPointPathExpression> expressions = _DataPointPointPathExpressionBuilder._defaultBuilder._build(statement);
            if (expressions != null)
            {
                PointViewPointPathBuilder builder = new PointViewPointPathBuilder(expressions);
                return builder._build(plotView._getPointViews());
            }
            else
            {
                return null;
            }
        }

        public static ICoordinateValue _parseCoordinateValue(string statement)
        {
            var expression = _CoordinateValueExpressionBuilder._defaultBuilder._build(statement);
            if (expression != null)
            {
                _CoordinateValueBuilder builder = new _CoordinateValueBuilder(expression);
                return builder._build();
            }
            return null;
        }

        public static string _parseTextBoundValues(IView model, string str)
        {
            if (model is IPointView)
            {
                if (model is ICartesianPointView)
                {
                    var point = model as ICartesianPointView;

                    string data = null;
                    List<string> text = null;
                    {
                        var engine = _TemplateSyntaxEngine._defaultSyntaxEngine();
                        var template = engine.parse(str);
                        var encodingEffectionDefinitions = point._getCartesianSeriesView()._getCartesianGroupView()._getCartesianPlotView()._getCartesianPlotDefinition()._encodingsDefinition._textEncodingDefinitions;
                        var plugins = point._getPlotView()._getDefinition()._plotConfigOption.plugins;
                        var pluginCollection = point._getPlotView()._getDefinition()._pluginCollection;
                        var proxy = new _PointViewTokenProxy(point, encodingEffectionDefinitions, point._getCartesianSeriesView()._getCartesianGroupView()._getCartesianPlotView()._stringFormatting(), point);
                        var formatProxy = new _PointViewTextFormatProxy(point._getPlotView()._dataPointDataLabelOption().format, point);
                        data = engine.evaluate(template, new _TemplateProxyAgent(proxy, point, formatProxy), plugins, pluginCollection);
                        text = point._toLines(data);
                        if (text != null)
                        {
                            return text.join("\n");
                        }
                    }
                }
            }
            return str;
        }

        public static bool _xReversed(ICartesianGroupView groupView)
        {
            return groupView._xAxisView()._scaleModel._getReversed();
        }

        public static bool _yReversed(ICartesianGroupView groupView)
        {
            return groupView._yAxisView()._scaleModel._getReversed();
        }

        public static _XYDirection _getXYDirection(Chart.ICartesianGroupView groupView, double? sweep = null)
        {
            Vector xDir = Vector.horizon();
            Vector yDir = Vector.vertical();
            var axisMode = groupView._getCartesianPlotView()._getCartesianPlotDefinition()._getAxisMode();
            if (axisMode == Options.AxisMode.radial ||
                axisMode == Options.AxisMode.angular)
            {
                if (!sweep.HasValue)
                {
                    sweep = 0;
                }
                xDir = new Vector(Math.cos(sweep), Math.sin(sweep));
                yDir = new Vector(Math.cos(sweep + Math.PI / 2), Math.sin(sweep + Math.PI / 2));
            }

            bool swapXY = groupView._getCartesianPlotView()._isSwapedAxes();
            if (swapXY)
            {
                Vector temp = xDir;
                xDir = yDir;
                yDir = temp;
            }

            xDir = (_xReversed(groupView))
                ? xDir.reverse()
                : xDir;
            yDir = (_yReversed(groupView))
                ? yDir.reverse()
                : yDir;

            return new _XYDirection(xDir, yDir);
        }

        public static _XYDirection _PointAutoDirectionBuilder(ICartesianPointView pointView)
        {
            Vector xDir = null;
            Vector yDir = null;
            var axisMode = pointView._getCartesianSeriesView()._getCartesianGroupView()._getCartesianPlotView()._getCartesianPlotDefinition()._getAxisMode();
            if (axisMode == Options.AxisMode.radial ||
                axisMode == Options.AxisMode.angular)
            {
                if (pointView is IBarRadialCartesianPointView)
                {
                    var barRadialPointView = pointView as IBarRadialCartesianPointView;
                    var angle = barRadialPointView._getStartAngle() + barRadialPointView._getSweep() / 2;

                    yDir = new Vector(Math.cos(angle), Math.sin(angle));
                    xDir = new Vector(Math.cos(angle + Math.PI / 2), Math.sin(angle + Math.PI / 2));
                }
            }
            else
            {
                var ret = _getXYDirection(pointView._getCartesianSeriesView()._getCartesianGroupView());
                xDir = ret.xDir;
                yDir = ret.yDir;
                yDir = (pointView._isPositive()) ? yDir : yDir.reverse();
                xDir = (yDir.cross(xDir) < 0) ? xDir.reverse() : xDir;
            }
            return new _XYDirection(xDir, yDir);
        }

        public static _RectangleAttachInfo _getRotateRectangleFromRectAndDir(Vector xDir, Vector yDir, IRectangle coreRect)
        {
            if (coreRect != null)
            {
                _RectangleAttachInfo rotateRect = new _RectangleAttachInfo();

                List<Vector> sortedVectors = new List<Vector>()
                {
                    new Vector(coreRect.left, coreRect.top),
                    new Vector(coreRect.right, coreRect.top),
                    new Vector(coreRect.left, coreRect.bottom),
                    new Vector(coreRect.right, coreRect.bottom)
                };

                sortedVectors.sort((Vector a, Vector b) => b.dot(yDir) - a.dot(yDir));
                if (sortedVectors[0].dot(xDir) > sortedVectors[1].dot(xDir))
                {
                    rotateRect.leftTop = new _Point(sortedVectors[1].x, sortedVectors[1].y);
                    rotateRect.rightTop = new _Point(sortedVectors[0].x, sortedVectors[0].y);
                }
                else
                {
                    rotateRect.leftTop = new _Point(sortedVectors[0].x, sortedVectors[0].y);
                    rotateRect.rightTop = new _Point(sortedVectors[1].x, sortedVectors[1].y);
                }

                if (sortedVectors[3].dot(xDir) > sortedVectors[2].dot(xDir))
                {
                    rotateRect.leftBottom = new _Point(sortedVectors[2].x, sortedVectors[2].y);
                    rotateRect.rightBottom = new _Point(sortedVectors[3].x, sortedVectors[3].y);
                }
                else
                {
                    rotateRect.leftBottom = new _Point(sortedVectors[3].x, sortedVectors[3].y);
                    rotateRect.rightBottom = new _Point(sortedVectors[2].x, sortedVectors[2].y);
                }

                return rotateRect;
            }
            return null;
        }

        public static List<Chart.IPoint> getRectangleAttachmentPoints(_RotateRectangle rect)
        {
            return new List<Chart.IPoint>()
            {
                (Chart.IPoint)new _Point((rect.leftBottom.x + rect.rightBottom.x) / 2, (rect.leftBottom.y + rect.rightBottom.y) / 2),
                (Chart.IPoint)new _Point((rect.leftBottom.x + rect.leftTop.x) / 2, (rect.leftBottom.y + rect.leftTop.y) / 2),
                (Chart.IPoint)new _Point((rect.leftTop.x + rect.rightTop.x) / 2,(rect.leftTop.y + rect.rightTop.y) / 2),
                (Chart.IPoint)new _Point((rect.rightTop.x + rect.rightBottom.x) / 2,(rect.rightTop.y + rect.rightBottom.y) / 2)
            };
        }

        public static double? getRadialOriginAngle(Chart.ICartesianGroupView groupView)
        {
            var axisMode = groupView._getCartesianPlotView()._getCartesianPlotDefinition()._getAxisMode();
            if (axisMode != Options.AxisMode.radial &&
                axisMode != Options.AxisMode.angular)
            {
                return null;
            }
            else
            {
                var horizonAxis = groupView._horizontalAxisView() as IRadialAxisView;
                if (horizonAxis._getOriginAngle().HasValue)
                {
                    return horizonAxis._getOriginAngle();
                }

                var verticalAxis = groupView._verticalAxisView() as IRadialAxisView;
                var axis = (groupView._getCartesianPlotView()._isSwapedAxes()) ? verticalAxis : horizonAxis;

                var originValue = (!groupView._isPercentage() &&
                    !groupView._isStack() &&
                    axis._getDefinition()._option.origin.HasValue)
                    ? axis._getDefinition()._option.origin.Value
                    : 0d;

                return verticalAxis._scaleModel._value(originValue);
            }
        }
    }
}
