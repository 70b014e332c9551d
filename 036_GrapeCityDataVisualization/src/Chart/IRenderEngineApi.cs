/*
 * Declares the drawing surface that render elements call. Because it extends IStyle, the fill,
 * stroke and font settings sit on the same object that receives the drawing calls. Every primitive
 * below takes optional clipping and transform arguments that default to null. The viewport size is
 * set first, and drawing can then be nested between startRenderGroup and endRenderGroup.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IRenderEngineApi : IStyle
    {
        void setRenderViewportSize(double width, double height);

        /// <summary>
        /// Opens a group that endRenderGroup closes, optionally tagged with a class name and given
        /// its own clipping region and transform.
        /// </summary>
        void startRenderGroup(string className = null, IRegion clipping = null, IMatrix transform = null);

        void endRenderGroup();

        void renderString(string s, double x, double y,
            IRegion clipping = null, IMatrix transform = null);

        void renderPath(IPath path, PathFillType fillType, LineCap lineCap, LineJoin lineJoin,
            IRegion clipping = null, IMatrix transform = null);

        void renderRect(double left, double top, double width, double height,
            IRegion clipping = null, IMatrix transform = null);

        void renderLine(double x1, double y1, double x2, double y2,
            IRegion clipping = null, IMatrix transform = null);

        /// <summary>
        /// xs and ys are parallel lists, so the i-th point drawn is (xs[i], ys[i]).
        /// </summary>
        void renderLines(List<double> xs, List<double> ys,
            IRegion clipping = null, IMatrix transform = null);

        void renderPolygon(List<double> xs, List<double> ys,
            IRegion clipping = null, IMatrix transform = null);

        void renderEllipse(double cx, double cy, double rx, double ry, 
            IRegion clipping = null, IMatrix transform = null);

        void renderImage(IImageInfo image, double left, double top, double width, double height,
            IRegion clipping = null, IMatrix transform = null);
    }
}
