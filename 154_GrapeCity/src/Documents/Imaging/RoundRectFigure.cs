/*
 * Approximates a rectangle with rounded corners as a closed polygon and caches that polygon's
 * extreme coordinates for the IFigure consumer. Setters for bounds, radii and direction clear the
 * flattened flag. Flatten or Flatten(matrix) then calls Build, which emits the four corner arcs as
 * cubic Bezier segments flattened into a point list, passes the list to PixelOps, stores it in
 * points and scans it for extremes. The cached array and extremes stay as they are until a setter
 * or a different effective matrix causes the next Build, so a caller must flatten before reading
 * TransformedPoints or the Min/Max properties.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Imaging {
    internal class RoundRectFigure : IFigure
    {
        private const float Kappa = 0.552f;

        /// <summary>
        /// Result of the last Build. It is reused in place when the new point count matches, so an
        /// array taken from TransformedPoints is overwritten by later rebuilds.
        /// </summary>
        private PointF[] points;

        private RectangleF rect;

        /// <summary>
        /// Requested radii. Build clamps its local copies to half the width and height and leaves
        /// these fields unchanged.
        /// </summary>
        private float rx;

        private float ry;

        /// <summary>
        /// Figure-local matrix. Its setter does not clear flattened; Flatten notices a change by
        /// comparing it with lastTransform.
        /// </summary>
        private Matrix3x2 transform = Matrix3x2.Identity;

        /// <summary>
        /// Matrix used by the last Build (transform alone, or transform composed with the caller's
        /// matrix). It is the cache key for skipping a rebuild.
        /// </summary>
        private Matrix3x2 lastTransform = Matrix3x2.Identity;

        /// <summary>
        /// Extremes of the last built polygon. minX is the smallest x, and minXMinY..minXMaxY is
        /// the y range of points lying within 0.02 of it. The groups for maxX, minY and maxY follow
        /// the same pattern.
        /// </summary>
        private float minX;

        private float minXMinY;

        private float minXMaxY;

        private float maxX;

        private float maxXMinY;

        private float maxXMaxY;

        private float minY;

        private float minYMinX;

        private float minYMaxX;

        private float maxY;

        private float maxYMinX;

        private float maxYMaxX;
        /// <summary>
        /// Set by Build when fewer than three points remain. This makes both Flatten methods return
        /// false and MaxIntersections report 0.
        /// </summary>
        private bool degenerate;
        private bool counterclockwise;
        private bool flattened;
        
        /// <summary>
        /// The single radius is used for both the horizontal and the vertical corner radius.
        /// </summary>
        public RoundRectFigure(RectangleF bounds, float radius)
        {
            rect = bounds;
            ry = (rx = radius);
        }
        
        public RoundRectFigure(RectangleF bounds, float radiusX, float radiusY)
        {
            rect = bounds;
            rx = radiusX;
            ry = radiusY;
        }
        
        public RoundRectFigure(float x, float y, float width, float height, float radius)
        {
            rect = new RectangleF(x, y, width, height);
            ry = (rx = radius);
        }
        
        public RoundRectFigure(float x, float y, float width, float height, float radiusX, float radiusY)
        {
            rect = new RectangleF(x, y, width, height);
            rx = radiusX;
            ry = radiusY;
        }
        
        /// <summary>
        /// Each setter below clears flattened only when the value actually changes, so assigning
        /// the same value keeps the cached points.
        /// </summary>
        public RectangleF Bounds {
            get {
                return rect;
            }
            set {
                if (rect != value) {
                    rect = value;
                    flattened = false;
                }
            }
        }

        public float RadiusX {
            get {
                return rx;
            }
            set {
                if (rx != value) {
                    rx = value;
                    flattened = false;
                }
            }
        }

        public float RadiusY {
            get {
                return ry;
            }
            set {
                if (ry != value) {
                    ry = value;
                    flattened = false;
                }
            }
        }

        public bool Counterclockwise {
            get {
                return counterclockwise;
            }
            set {
                if (counterclockwise != value) {
                    counterclockwise = value;
                    flattened = false;
                }
            }
        }

        public Matrix3x2 Transform {
            get {
                return transform;
            }
            set {
                transform = value;
            }
        }
        
        /// <summary>
        /// Rebuilds points and every extreme field for the given matrix. The two Flatten methods
        /// call it and then update lastTransform and flattened themselves.
        /// </summary>
        private void Build(Matrix3x2 matrix)
        {
            float x = rect.X;
            float y = rect.Y;
            float width = rect.Width;
            float height = rect.Height;
            float right = x + width;
            float bottom = y + height;
            // From here on, width and height hold half sizes, which is the largest corner radius
            // that fits.
            width /= 2f;
            height /= 2f;
            float cornerX = rx;
            float cornerY = ry;
            var hasHorizontalEdge = true;
            // A radius at or beyond half the width makes the arcs on each horizontal side meet, so
            // there is no straight run to add. Example: a 10 by 6 rectangle with radius 4 keeps
            // its horizontal edges (4 < 5), but cornerY is clamped to 3 and the vertical edges are
            // dropped.
            if (cornerX >= width) {
                cornerX = width;
                hasHorizontalEdge = false;
            }
            var hasVerticalEdge = true;
            if (cornerY >= height) {
                cornerY = height;
                hasVerticalEdge = false;
            }

            List<PointF> list;
            // A zero or negative radius on either axis yields a plain four-corner rectangle,
            // because arcs need both radii positive.
            if (cornerX <= 0f || cornerY <= 0f) {
                list = new List<PointF>(4);
                // The default order is (x,y), (right,y), (right,bottom), (x,bottom). The
                // counterclockwise order keeps the first corner and reverses the rest.
                if (!counterclockwise) {
                    list.Add(PixelOps.ge(x, y, matrix));
                    list.Add(PixelOps.ge(right, y, matrix));
                    list.Add(PixelOps.ge(right, bottom, matrix));
                    list.Add(PixelOps.ge(x, bottom, matrix));
                }
                else {
                    list.Add(PixelOps.ge(x, y, matrix));
                    list.Add(PixelOps.ge(x, bottom, matrix));
                    list.Add(PixelOps.ge(right, bottom, matrix));
                    list.Add(PixelOps.ge(right, y, matrix));
                }
            }
            else {
                // The capacity is only an initial size; the flattened arcs may add more points.
                list = new List<PointF>(65);
                // Each Bezier control point sits 0.552 of the radius along the tangent from its
                // arc end, the usual factor for approximating a quarter ellipse with one cubic
                // curve.
                float offsetX = cornerX * 0.552f;
                float offsetY = cornerY * 0.552f;
                if (!counterclockwise) {
                    // The first point is the right end of the top straight run. The top edge
                    // itself is the closing segment from the last arc's end back to here, since
                    // the figure is always closed.
                    list.Add(PixelOps.ge(right - cornerX, y, matrix));
                    ((IPathSegment)new CubicBezierSegment(new PointF(right - cornerX + offsetX, y), new PointF(right, y + cornerY - offsetY), new PointF(right, y + cornerY)))
                    .AddFlattenedPoints(list, matrix);
                    // Straight-edge points are added only when the edge has length. With a clamped
                    // radius the previous arc already ends at this spot, and adding it again would
                    // duplicate a point.
                    if (hasVerticalEdge) {
                        list.Add(PixelOps.ge(right, bottom - cornerY, matrix));
                    }

                    ((IPathSegment)new CubicBezierSegment(new PointF(right, bottom - cornerY + offsetY), new PointF(right - cornerX + offsetX, bottom), new PointF(right - cornerX, bottom))).AddFlattenedPoints(list, matrix);
                    if (hasHorizontalEdge) {
                        list.Add(PixelOps.ge(x + cornerX, bottom, matrix));
                    }

                    ((IPathSegment)new CubicBezierSegment(new PointF(x + cornerX - offsetX, bottom), new PointF(x, bottom - cornerY + offsetY), new PointF(x, bottom - cornerY)))
                    .AddFlattenedPoints(list, matrix);
                    if (hasVerticalEdge) {
                        list.Add(PixelOps.ge(x, y + cornerY, matrix));
                    }

                    ((IPathSegment)new CubicBezierSegment(new PointF(x, y + cornerY - offsetY), new PointF(x + cornerX - offsetX, y), new PointF(x + cornerX, y))).AddFlattenedPoints(list, matrix);
                }
                else {
                    // Mirror of the default branch: it starts at the left end of the top run and
                    // goes down the left side first.
                    list.Add(PixelOps.ge(x + cornerX, y, matrix));
                    ((IPathSegment)new CubicBezierSegment(new PointF(x + cornerX - offsetX, y), new PointF(x, y + cornerY - offsetY), new PointF(x, y + cornerY)))
                    .AddFlattenedPoints(list, matrix);
                    if (hasVerticalEdge) {
                        list.Add(PixelOps.ge(x, bottom - cornerY, matrix));
                    }

                    ((IPathSegment)new CubicBezierSegment(new PointF(x, bottom - cornerY + offsetY), new PointF(x + cornerX - offsetX, bottom), new PointF(x + cornerX, bottom)))
                    .AddFlattenedPoints(list, matrix);
                    if (hasHorizontalEdge) {
                        list.Add(PixelOps.ge(right - cornerX, bottom, matrix));
                    }

                    ((IPathSegment)new CubicBezierSegment(new PointF(right - cornerX + offsetX, bottom), new PointF(right, bottom - cornerY + offsetY), new PointF(right, bottom - cornerY)))
                    .AddFlattenedPoints(list, matrix);
                    if (hasVerticalEdge) {
                        list.Add(PixelOps.ge(right, y + cornerY, matrix));
                    }

                    ((IPathSegment)new CubicBezierSegment(new PointF(right, y + cornerY - offsetY), new PointF(right - cornerX + offsetX, y), new PointF(right - cornerX, y)))
                    .AddFlattenedPoints(list, matrix);
                }
            }

            // PixelOps.gr receives the whole list before it is copied out, so the stored points
            // and the extremes below reflect the list as that call leaves it.
            PixelOps.gr(list, true);
            PointF[] array = points;
            var count = list.Count;
            // The previous array is reused when the count is unchanged, which avoids an allocation
            // on each rebuild.
            if (array != null && array.Length == count) {
                list.CopyTo(array, 0);
            }
            else {
                array = list.ToArray();
                points = array;
            }

            // First pass: find the extreme x and y values, recording for each the other coordinate
            // of the point where it was first reached.
            PointF pt = array[0];
            float lowX = pt.X;
            float highX = lowX;
            float lowY = pt.Y;
            float highY = lowY;
            float lowXLowY = lowY;
            float lowXHighY = lowY;
            float highXLowY = lowY;
            float highXHighY = lowY;
            float lowYLowX = lowX;
            float lowYHighX = lowX;
            float highYLowX = lowX;
            float highYHighX = lowX;
            // Fewer than three points cannot enclose an area; this flag becomes the result of
            // Flatten.
            degenerate = count < 3;
            for (var index = 1; index < array.Length; index++) {
                pt = array[index];
                float px = pt.X;
                float py = pt.Y;
                if (px < lowX) {
                    lowX = px;
                    lowXLowY = (lowXHighY = py);
                }
                else if (highX < px) {
                    highX = px;
                    highXLowY = (highXHighY = py);
                }

                if (py < lowY) {
                    lowY = py;
                    lowYLowX = (lowYHighX = px);
                }
                else if (highY < py) {
                    highY = py;
                    highYLowX = (highYHighX = px);
                }
            }

            // Second pass: each limit moves 0.02 inward, and the side ranges widen to every point
            // inside that band, so a side made of several nearly equal points reports its whole
            // span. Example: for points (0,0),(10,0),(10,10),(0,10), the first pass leaves
            // minXMaxY at 0. The band x < 0.02 then catches (0,10), so minXMaxY becomes 10.
            lowX += 0.02f;
            highX -= 0.02f;
            lowY += 0.02f;
            highY -= 0.02f;
            for (var index = 0; index < array.Length; index++) {
                pt = array[index];
                var px = pt.X;
                float py = pt.Y;
                if (px < lowX) {
                    if (py < lowXLowY) {
                        lowXLowY = py;
                    }
                    else if (lowXHighY < py) {
                        lowXHighY = py;
                    }
                }

                if (highX < px) {
                    if (py < highXLowY) {
                        highXLowY = py;
                    }
                    else if (highXHighY < py) {
                        highXHighY = py;
                    }
                }

                if (py < lowY) {
                    if (px < lowYLowX) {
                        lowYLowX = px;
                    }
                    else if (lowYHighX < px) {
                        lowYHighX = px;
                    }
                }

                if (highY < py) {
                    if (px < highYLowX) {
                        highYLowX = px;
                    }
                    else if (highYHighX < px) {
                        highYHighX = px;
                    }
                }
            }

            // Undoes the 0.02 shift, so the stored limits are the first-pass extremes up to float
            // rounding.
            minX = lowX - 0.02f;
            minXMinY = lowXLowY;
            minXMaxY = lowXHighY;
            maxX = highX + 0.02f;
            maxXMinY = highXLowY;
            maxXMaxY = highXHighY;
            minY = lowY - 0.02f;
            minYMinX = lowYLowX;
            minYMaxX = lowYHighX;
            maxY = highY + 0.02f;
            maxYMinX = highYLowX;
            maxYMaxX = highYHighX;
        }
        
        /// <summary>
        /// Flips the direction and forces the next Flatten to rebuild in the new order.
        /// </summary>
        void IFigure.Reverse()
        {
            counterclockwise = !counterclockwise;
            flattened = false;
        }

        /// <summary>
        /// Builds with the figure's own Transform. A previous Flatten(matrix) with another
        /// combined matrix forces a rebuild.
        /// </summary>
        bool IFigure.Flatten()
        {
            if (!flattened || lastTransform != transform) {
                lastTransform = transform;
                Build(transform);
                flattened = true;
            }
            return !degenerate;
        }

        bool IFigure.Closed => true;
        
        int IFigure.MaxIntersections => degenerate ? 0 : 2;

        /// <summary>
        /// Copies geometry, transform and direction only. The clone starts unflattened and builds
        /// its own points on its first Flatten.
        /// </summary>
        public IFigure Clone()
        {
            return new RoundRectFigure(rect, rx, ry) {
                transform = transform, 
                counterclockwise = counterclockwise
            };
        }
        
        /// <summary>
        /// Null until the first Flatten; after that, the cached array from the latest Build.
        /// </summary>
        PointF[] IFigure.TransformedPoints => points;
        
        float IFigure.TransformedMinX => minX;
        
        float IFigure.MinXMinY => minXMinY;
        
        float IFigure.MinXMaxY => minXMaxY;
        
        float IFigure.TransformedMaxX => maxX;
        
        float IFigure.MaxXMinY => maxXMinY;
        
        float IFigure.MaxXMaxY => maxXMaxY;
        
        float IFigure.TransformedMinY => minY;
        
        float IFigure.MinYMinX => minYMinX;
        
        float IFigure.MinYMaxX => minYMaxX;
        
        float IFigure.TransformedMaxY => maxY;
        
        float IFigure.MaxYMinX => maxYMinX;
        
        float IFigure.MaxYMaxX => maxYMaxX;
        
        /// <summary>
        /// Composes transform first and the caller's matrix second (System.Numerics row-vector
        /// order) and caches on the combined matrix. Alternating with Flatten() or switching
        /// between different matrices therefore rebuilds each time.
        /// </summary>
        bool IFigure.Flatten(Matrix3x2 matrix)
        {
            matrix = transform * matrix;
            if (!flattened || lastTransform != matrix) {
                lastTransform = matrix;
                Build(matrix);
                flattened = true;
            }

            return !degenerate;
        }
    }
}
