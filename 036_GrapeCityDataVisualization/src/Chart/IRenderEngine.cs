/*
 * The low-level drawing backend behind IRender. It brackets a render between beginRender and
 * endRender, sets the viewport size, and opens and closes groups. It measures one string at a time
 * and draws strings, paths, rectangles, lines, polygons, ellipses and images. Each draw call
 * accepts clipping and transform arguments that default to null.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IRenderEngine : IStyle
    {
        void beginRender();

        void endRender();

        void setViewportSize(double width, double height);

        /// <summary>
        /// Every startGroup argument is optional, and endGroup takes none, so closing a group does
        /// not name the group being closed.
        /// </summary>
        void startGroup(string className = null, IRegion clipping = null, IMatrix transform = null);

        void endGroup();

        /// <summary>
        /// Only single strings are measured and drawn at this level; the multi-line text calls are
        /// declared on IRender.
        /// </summary>
        ISize measureString(string s);

        void drawString(string s, double x, double y,
            IRegion clipping = null, IMatrix transform = null);

        void drawPath(IPath path, PathFillType fillType = default,
            LineCap lineCap = default, LineJoin lineJoin = default,
            IRegion clipping = null, IMatrix transform = null);

        void drawRect(
            double left, double top, double width, double height,
            IRegion clipping = null, IMatrix transform = null);

        void drawLine(double x1, double y1, double x2, double y2,
            IRegion clipping = null, IMatrix transform = null);

        /// <summary>
        /// drawLines and drawPolygon take their coordinates as two separate lists, one of x values
        /// and one of y values.
        /// </summary>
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
    }
}
