/*
 * The drawing surface that chart views paint through. It holds an IRenderEngine, brackets a render
 * between beginRender and endRender, sets the viewport size, and begins and restores transforms.
 * It measures single-line and multi-line text and draws groups, paths, rectangles, lines,
 * polygons, ellipses, images, strings and donuts. Every draw call takes clipping and transform
 * arguments that default to null. It also creates reference groups and opens and closes them.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IRender : IQueryInterface, IStyle
    {
        IRenderEngine renderEngine { get; }

        void beginRender();

        void endRender();

        void setViewportSize(double width, double height);

        void beginTransform();

        void restoreTransform();

        ISize measureSingleLineString(string s);

        /// <summary>
        /// The multi-line measure takes a width limit and an overflow mode, and its separators list
        /// is optional and defaults to null.
        /// </summary>
        IMultiLineStringMetricsResult measureMultiLineString(string s, double limit, TextOverflow overflow, List<string> separators = null);

        /// <summary>
        /// Every drawGroup argument is optional, including the CallbackGroupContentDraw for the
        /// group's contents, so a call with no arguments compiles.
        /// </summary>
        void drawGroup(string className = null, IRegion clipping = null, IMatrix transform = null,
            CallbackGroupContentDraw callbackDrawContent = null);

        /// <summary>
        /// Fill type, line cap and line join fall back to the default values of their enums when
        /// omitted.
        /// </summary>
        void drawPath(IPath path, PathFillType fillType = default,
            LineCap lineCap = default, LineJoin lineJoin = default,
            IRegion clipping = null, IMatrix transform = null);

        void drawRect(
            double left, double top, double width, double height,
            IRegion clipping = null, IMatrix transform = null);

        void drawLine(double x1, double y1, double x2, double y2,
            IRegion clipping = null, IMatrix transform = null);

        void drawLines(List<double> xs, List<double> ys,
            IRegion clipping = null, IMatrix transform = null);

        void drawPolygon(List<double> xs, List<double> ys,
            IRegion clipping = null, IMatrix transform = null);

        void drawEllipse(
            double cx, double cy, double rx, double ry,
            IRegion clipping = null, IMatrix transform = null);

        void drawImage(IImageInfo image,
            double left, double top, double width, double height,
            IRegion clipping = null, IMatrix transform = null);

        void drawSingleLineString(string s, double x, double y,
            IRegion clipping = null, IMatrix transform = null);

        /// <summary>
        /// drawMultiLineString takes raw text to place in a rectangle, while drawMultiLines takes a
        /// list of ILineStringMetricsResult lines.
        /// </summary>
        void drawMultiLineString(string s, IRectangle rectangle,
            TextOverflow overflow, HAlign horizontalAlignment,
            IRegion clipping = null, IMatrix transform = null, List<string> separators = null);

        void drawMultiLines(List<ILineStringMetricsResult> lines,
            IRectangle rectangle, HAlign alignment,
            IRegion clipping = null, IMatrix transform = null);

        /// <summary>
        /// drawDonut takes a centre, an outer and an inner radius, and a start angle and a sweep
        /// angle.
        /// </summary>
        void drawDonut(double cx, double cy, double radius, double innerRadius, double startAngle, double sweepAngle,
            IRegion clipping = null, IMatrix transform = null);

        /// <summary>
        /// Unlike IPrimitivesRenderEngine.createGroup, this overload also takes x and y offsets and
        /// an optional draw callback.
        /// </summary>
        IReferenceGroupRenderEngineElement createGroup(string className, IRegion clipping, IMatrix transform, IRectangle viewport,
            double width, double height, double offsetX, double offsetY, CallbackGroupContentDraw callbackDrawContent = null);
        void startReferenceGroup(IReferenceGroupRenderEngineElement referenceGroupElement);
        void endReferenceGroup();
    }
}
