/*
 * Static helpers for geometry, search, hashing and shape sampling. Rectangle helpers test
 * containment and overlap and also merge, scale and translate rectangles. Polygon helpers test
 * point inclusion by ray casting and compute signed area and centroid, and pointToLine measures
 * the distance to a segment. binarySearch drives a callback over list positions, sort orders a
 * list in place, isChildOf finds a contiguous run, and the HashCode pair builds string hashes for
 * option values. The createPtsFrom helpers sample shapes into parallel x and y lists, the form
 * that IsPointInPolygon2, Area and CenterOfPolygon take.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace DataVisualization
{
    internal class _Util
    {
        public static bool contains(RectangleF rect, PointF pt)
        {
            // Bounds are inclusive, so points on any edge count as inside.
            if (pt.X <= rect.Right && pt.X >= rect.Left && pt.Y <= rect.Bottom && pt.Y >= rect.Top)
            {
                return true;
            }
            return false;
        }
        public static RectangleF getRect(PointF start, SizeF size)
        {
            // The third and fourth arguments are size itself, so the resulting rectangle's Width
            // and Height match size.
            return new RectangleF(start.X, start.Y, size.Width, size.Height);
        }
        /**
         * 在指定的最大宽度范围内将文本剪切为最大的子文本序列
         * @param engine
         * @param text
         * @param maxCount
         * @param style
         * @param groupname
         * @param classname
         * @return
         */
        public static string getTextByMaxLength(IRender engine, string text, double maxCount, object style, string groupname = null, string classname = null)
        {
            // Drops one trailing character at a time and measures again until the width fits
            // within maxCount, so the cost grows with the number of characters removed.
            SizeF size = engine.measureString(text, classname, groupname, style);
            while (size.Width > maxCount)
            {
                text = text.Substring(0, text.Length - 1);
                size = engine.measureString(text, classname, groupname, style);
            }
            return text;
        }
        /**
         * 按二分法遍历数组
         * @param arr
         * @param start
         * @param end
         * @param callback
         * @param visitfirstandlast
         */
        public static void binarySearch<T>(List<T> arr, int start, int end, Func<tValueIndexLeftindexRightindex, tIsLeftIsRight> callback, bool visitfirstandlast)
        {
            // Nothing is visited for an empty list or a null callback.
            if (arr.Count > 0 && callback != null)
            {
                if (end - start >= 2)
                {
                    int i = start;
                    // A range of three or more indexes visits its midpoint with leftindex and
                    // rightindex set to the range ends. The callback's left and right flags choose
                    // which half-ranges to descend into, and the halves share the midpoint.
                    // Example: start 0, end 4 visits 2, then range 0..2 visits 1, then range 0..1
                    // visits 0 and 1, so an index can be visited more than once.
                    int l = (int)Math.Floor((double)(end + start) / 2);
                    int j = end;
                    tIsLeftIsRight c = new tIsLeftIsRight();
                    c.left = true;
                    c.right = true;
                    // Only the top call visits the endpoints first, since recursive calls pass
                    // false; the callback's return is ignored for these visits.
                    if (visitfirstandlast)
                    {
                        callback(new tValueIndexLeftindexRightindex() { value = arr[i], index = i, leftindex = null, rightindex = null });
                        callback(new tValueIndexLeftindexRightindex() { value = arr[j], index = j, leftindex = null, rightindex = null });
                    }
                    tIsLeftIsRight rst = callback(new tValueIndexLeftindexRightindex() { value = arr[l], index = l, leftindex = i, rightindex = j });
                    if (rst.left)
                    {
                        binarySearch(arr, i, l, callback, false);
                    }
                    if (rst.right)
                    {
                        binarySearch(arr, l, j, callback, false);
                        return;
                    }
                }
                else
                {
                    // Two-index ranges visit both ends and stop without asking the callback which
                    // way to go.
                    if (end - start == 1)
                    {
                        callback(new tValueIndexLeftindexRightindex() { value = arr[start], index = start, leftindex = null, rightindex = null });
                        callback(new tValueIndexLeftindexRightindex() { value = arr[end], index = end, leftindex = null, rightindex = null });
                        return;
                    }
                    if (start == end)
                    {
                        callback(new tValueIndexLeftindexRightindex() { value = arr[start], index = 0, leftindex = null, rightindex = null });
                        return;
                    }
                }
            }
        }
        //合并矩形
        public static RectangleF mergeRect(List<RectangleF> rects)
        {
            // Bounding box of all the rectangles; an empty list makes Min throw
            // InvalidOperationException.
            float left = rects.Select(i => i.Left).Min();
            float top = rects.Select(i => i.Top).Min();
            float right = rects.Select(i => i.Right).Max();
            float bottom = rects.Select(i => i.Bottom).Max();
            return new RectangleF(left, top, right - left, bottom - top);
        }

        public static double min(List<double> values)
        {
            // NaN entries are ignored; if nothing is left, Min or Max throws
            // InvalidOperationException.
            return values.Where(i => !double.IsNaN(i)).Min();
        }

        public static double max(List<double> values)
        {
            return values.Where(i => !double.IsNaN(i)).Max();
        }
        //是否有交集
        public static bool isMixed(RectangleF r1, RectangleF r2)
        {
            bool rst = false;
            // Compares the distance between centers with half the summed widths and heights on
            // each axis. The strict less-than means rectangles that only touch are not mixed.
            // Example: (0,0,10,10) and (10,0,10,10) have centers 10 apart, equal to half of 20, so
            // the result is false.
            if (Math.Abs((r1.Left + r1.Right) / 2 - (r2.Left + r2.Right) / 2) < (r1.Right + r2.Right - r1.Left - r2.Left) / 2
                && Math.Abs((r1.Top + r1.Bottom) / 2 - (r2.Top + r2.Bottom) / 2) < (r1.Bottom + r2.Bottom - r1.Top - r2.Top) / 2)
            { rst = true; }
            return rst;
        }

        //是否有交集
        public static bool isMixedRotatedRect(RotateRect r1, RotateRect r2, double padding = double.NaN)
        {
            // A NaN padding means none; otherwise it is added to the width and height of copies of
            // both boxes before intersectsWith is called.
            var pad = double.IsNaN(padding) ? 0 : padding;
            RotateRect rect1 = new RotateRect(
                r1.center.X,
                r1.center.Y,
                r1.width + pad,
                r1.height + pad,
                r1.angle);
            RotateRect rect2 = new RotateRect(
                  r2.center.X,
                  r2.center.Y,
                  r2.width + pad,
                  r2.height + pad,
                  r2.angle);
            return rect1.intersectsWith(rect2);
        }
        //重设矩形
        public static void resetRect(RectangleF rect, float left, float top, float width, float height)
        {
            rect.X = left;
            rect.Y = top;
            rect.Width = width;
            rect.Height = height;
        }
        /**
        * 平移矩形
        * @param rect
        * @param xoffset
        * @param yoffset
        * @return
        */
        public static void translateRect(ref RectangleF rect, float xoffset, float yoffset)
        {
            // The ref parameter is what lets the shift reach the caller, since RectangleF is a
            // struct.
            rect.X += xoffset;
            rect.Y += yoffset;
        }
        public static void translateRectX(ref RectangleF rect, float xoffset)
        {
            translateRect(ref rect, xoffset, 0);
        }
        public static void translateRectY(ref RectangleF rect, float yoffset)
        {
            translateRect(ref rect, 0, yoffset);
        }
        public static bool isNil(RectangleF rect)
        {
            return rect.Right - rect.Left <= 0 || rect.Bottom - rect.Top <= 0;
        }
        public static PointF getPoint(RectangleF rect)
        {
            return new PointF(rect.Left, rect.Top);
        }
        //// <summary>
        //// 判断点是否在多边形内
        //// </summary>
        //// <param name="p">测试点</param>
        //// <param name="polygon">多边形</param>
        //// <returns></returns>
        public static bool IsPointInPolygon(PointF p, List<PointF> polygon)
        {
            // Needs at least one vertex; the bounding box check rejects far points before the edge
            // loop.
            float minX = polygon[0].X;
            float maxX = polygon[0].X;
            float minY = polygon[0].Y;
            float maxY = polygon[0].Y;
            for (int i = 1; i < polygon.Count; i++)
            {
                PointF q = polygon[i];
                minX = Math.Min(q.X, minX);
                maxX = Math.Max(q.X, maxX);
                minY = Math.Min(q.Y, minY);
                maxY = Math.Max(q.Y, maxY);
            }

            if (p.X < minX || p.X > maxX || p.Y < minY || p.Y > maxY)
            {
                return false;
            }

            // 以下语句判断点是否在多边形中
            bool inside = false;
            // Even-odd ray casting: each edge that straddles the point's y and crosses to the
            // right of the point flips inside. The straddle test runs first, so a horizontal edge
            // never reaches the division by a zero height difference. k trails j by one, which
            // closes the polygon with the edge from the last vertex back to the first.
            for (int j = 0, k = polygon.Count - 1; j < polygon.Count; k = j++)
            {
                if ((polygon[j].Y > p.Y) != (polygon[k].Y > p.Y) &&
                     (p.X < (polygon[k].X - polygon[j].X) * (p.Y - polygon[j].Y) / (polygon[k].Y - polygon[j].Y) + polygon[j].X))
                {
                    inside = !inside;
                }
            }

            return inside;
        }
        //// <summary>
        //// 判断点是否在多边形内
        //// </summary>
        //// <param name="p">测试点</param>
        //// <param name="xs">多边形顶点x集合</param>
        //// <param name="ys">多边形顶点y集合</param>
        //// <returns></returns>
        public static bool IsPointInPolygon2(PointF p, List<double> xs, List<double> ys)
        {
            // Same test as IsPointInPolygon, over parallel lists; ys needs at least as many
            // entries as xs.
            double minX = xs[0];
            double maxX = xs[0];
            double minY = ys[0];
            double maxY = ys[0];
            int i = 0;
            for (i = 1; i < xs.Count; i++)
            {
                minX = Math.Min(xs[i], minX);
                maxX = Math.Max(xs[i], maxX);
                minY = Math.Min(ys[i], minY);
                maxY = Math.Max(ys[i], maxY);
            }

            if (p.X < minX || p.X > maxX || p.Y < minY || p.Y > maxY)
            {
                return false;
            }

            // 以下语句判断点是否在多边形中
            bool inside = false;
            i = 0;
            int j = xs.Count - 1;
            while (i < xs.Count)
            {
                if ((ys[i] > p.Y) != (ys[j] > p.Y) && (p.X < (xs[j] - xs[i]) * (p.Y - ys[i]) / (ys[j] - ys[i]) + xs[i]))
                {
                    inside = !inside;
                }
                j = i++;
            }
            return inside;
        }
        //计算多边形面积
        public static double Area(List<double> xs, List<double> ys)
        {
            // Shoelace formula, wrapping back to the first vertex; the result is signed by winding
            // order. Example: (0,0),(1,0),(1,1),(0,1) sums to 0+1+1+0 = 2, giving 1.
            double area = 0;
            for (int i = 0; i < xs.Count; i++)
            {
                if (i < xs.Count - 1)
                {
                    area = area + (xs[i] * ys[i + 1] - xs[i + 1] * ys[i]);
                }
                else
                {
                    area = area + (xs[i] * ys[0] - xs[0] * ys[i]);
                }
            }
            area = area / 2;
            return area;
        }
        public static PointF CenterOfPolygon(List<double> xs, List<double> ys)
        {
            // Sums the signed triangles formed by the origin and each edge. Each triangle's
            // centroid averages the origin and the two vertices, hence the division by 3, and
            // dividing by the signed total cancels the sign. Example: square
            // (0,0),(2,0),(2,2),(0,2) gives area -4 and centroid (1,1). A zero-area polygon
            // divides by zero and gives NaN or infinity.
            double area = 0;
            double x = 0;
            double y = 0;
            for (int i = 1; i <= xs.Count; i++)
            {
                double x2 = xs[i % xs.Count];
                double y2 = ys[i % ys.Count];
                double x1 = xs[(i - 1) % xs.Count];
                double y1 = ys[(i - 1) % ys.Count];
                double tangle = (x2 * y1 - y2 * x1) / 2;
                area += tangle;
                x = x + tangle * (x2 + x1) / 3;
                y = y + tangle * (y2 + y1) / 3;
            }
            x = x / area;
            y = y / area;
            return new PointF((float)x, (float)y);
        }

        //冒泡排序
        public static void sort<T>(List<T> array, Func<T, T, bool> compareFn)
        {
            // Every pair of positions is compared, n squared calls for n items, and two items swap
            // whenever compareFn(array[inner], array[outer]) is true. With a > b as compareFn the
            // list ends ascending; for example, [3,1,2] becomes [1,2,3].
            T tmp;
            for (int outer = 0; outer < array.Count; outer++)
            {
                for (int inner = 0; inner < array.Count; inner++)
                {
                    if (compareFn(array[inner], array[outer]))
                    {
                        tmp = array[inner];
                        array[inner] = array[outer];
                        array[outer] = tmp;
                    }
                }
            };
        }
        //缩小放大矩形

        public static RectangleF scale(RectangleF rect, double scale)
        {
            // Scales about the center and leaves the rectangle unchanged for a zero or negative
            // factor. Example: (0,0,10,10) at 2 becomes (-5,-5,20,20).
            if (scale > 0)
            {
                double width = rect.Width * scale;
                double height = rect.Height * scale;
                rect.X = (float)(rect.X - (width - rect.Width) / 2);
                rect.Y = (float)(rect.Y - (height - rect.Height) / 2);
                rect.Width = (float)width;
                rect.Height = (float)height;
            }
            return rect;
        }
        //求点到线的距离
        public static double pointToLine(double x1, double y1, double x2, double y2, double x0, double y0)
        {
            double space = 0;
            double a, b, c;
            a = _lineSpace(x1, y1, x2, y2);// 线段的长度
            b = _lineSpace(x1, y1, x0, y0);// (x1,y1)到点的距离 
            c = _lineSpace(x2, y2, x0, y0);// (x2,y2)到点的距离 
            // Finds the distance from (x0,y0) to the segment from (x1,y1) to (x2,y2). An exact sum
            // match puts the point on the segment. A segment shorter than 0.000001 falls back to
            // the distance from its first end.
            if (c + b == a)
            {// 点在线段上
                return 0;
            }
            if (a <= 0.000001)
            {// 不是线段，是一个点
                return b;
            }
            // A right or obtuse angle at one end means that end is the nearest point of the
            // segment, so its distance is returned.
            if (c * c >= a * a + b * b)
            { // 组成直角三角形或钝角三角形，（x1,y1）为直角或钝角
                return b;
            }
            if (b * b >= a * a + c * c)
            {// 组成直角三角形或钝角三角形，（x2,y2）为直角或钝角
                return c;
            }

            // Otherwise Heron's formula gives the triangle's area, and its height over base a is
            // the distance. Example: segment (0,0)-(4,0) and point (2,3) give a 4, b and c about
            // 3.606, area 6 and distance 3.
            double p = (a + b + c) / 2;// 半周长
            double s = Math.Sqrt(p * (p - a) * (p - b) * (p - c));// 海伦公式求面积
            space = 2 * s / a;// 返回点到线的距离（利用三角形面积公式求高）
            return space;
        }
        //求两点间的线段长度
        public static double _lineSpace(double x1, double y1, double x2, double y2)
        {
            return Math.Sqrt((x1 - x2) * (x1 - x2) + (y1 - y2) * (y1 - y2));

        }
        public static string HashCode(MultiType obj)
        {
            // Null yields an empty string. An _IObject hashes the joined hashes of each property
            // name and value, recursively. Doubles and bools get a type prefix, so the double 1
            // and the string "1" hash differently, and any other value yields null.
            if (obj == null)
            {
                return "";
            }
            else if (obj is _IObject)
            {
                string rst = "";
                foreach (string prop in ReflectionExtends.GetProperties(obj))
                {
                    rst += HashCode(new MultiType(prop)) + HashCode(new MultiType(ReflectionExtends.GetProperty(obj, prop)));
                }
                return HashCodeString(rst);
            }
            else
            {
                if (obj.IsType<string>())
                {
                    return HashCodeString(obj.ToString());
                }
                else if (obj.IsType<double>())
                {
                    return HashCodeString("number" + obj.GetValue<double>().ToString());
                }
                else if (obj.IsType<bool>())
                {
                    return HashCodeString("bool" + obj.GetValue<bool>().ToString());
                }
                return null;
            }
        }

        //字符串HashCode计算
        public static string HashCodeString(string obj)
        {
            int hash = 0, i = 0;
            char chr = '\0';
            // Computes hash * 31 + character for each character, since (hash << 5) - hash equals
            // 31 times hash, and int arithmetic wraps in the default unchecked context. Example:
            // "ab" gives 97, then 97*31+98 = 3105. Null or empty input gives "0".
            if (obj == null || obj.Length == 0) return hash.ToString();
            foreach (char c in obj.ToCharArray())
            {
                chr = c;
                hash = ((hash << 5) - hash) + chr;
                hash |= 0; // Convert to 32bit integer
            }
            return hash.ToString();
        }
        public static long SecondaryIdentityHash(long h)
        {	// Reported to be a better hash function for small ints. [?mul-avalanche]
            h += (h << 15) ^ 0xffffcd7dL; ;
            h ^= (h >> 10);
            h += (h << 3);
            h ^= (h >> 6);
            h += (h << 2) + (h << 14);
            return h ^ (h >> 16);
        }
        public static tStartEnd isChildOf<T>(List<T> array, List<T> child, Func<T, T, bool> equals = null)
        {
            // Returns the first start index where child appears as a contiguous run in array, with
            // end at the index of its last element, or null if there is none. Two elements match
            // when either the given equals or the default Equals says so. child must be non-empty,
            // and a run that would pass the end of array fails. Example: [1,2,3,4] with child
            // [2,3] gives start 1, end 2.
            for (int i = 0; i < array.Count; i++)
            {
                int j = 0;
                bool isChildOf = true;
                if (equals != null && equals(array[i], child[j]))
                {
                    isChildOf = true;
                }
                else
                {
                    if (_Util.equals(array[i], child[j]))
                    {
                        isChildOf = true;
                    } 
                    else
                    {
                        continue;
                    }
                }
                while (j < child.Count)
                {
                    if (i + j >= array.Count)
                    {
                        isChildOf = false;
                        break;
                    }
                    if (equals == null || !equals(array[i + j], child[j]))
                    {
                        if (!_Util.equals(array[i + j], child[j]))
                        {
                            isChildOf = false;
                        }
                    }
                    j++;
                }
                if (isChildOf)
                {
                    return new tStartEnd() { start = i, end = i + j - 1 };
                }
            }
            return null;
        }
        public static bool equals(object a, object b)
        {
            // Throws NullReferenceException when a is null.
            return a.Equals(b);
        }
        public static tXsYs createPtsFromRect(RectangleF rect, double size)
        {
            List<double> xPts = new List<double>();
            List<double> yPts = new List<double>();
            List<PointF> pts = new List<PointF>()
            {
                new PointF(rect.Left, rect.Top),
                new PointF(rect.Right, rect.Top),
                new PointF(rect.Right, rect.Bottom),
                new PointF(rect.Left, rect.Bottom),
                new PointF(rect.Left, rect.Top)
            };
            // The repeated first corner closes the outline into four edges. Each edge adds points
            // at j/(size/4) of its length for j below size/4, starting at its corner and stopping
            // before the next. Example: size 8 gives the corners and edge midpoints, 8 points in
            // all; size 10 gives 3 points per edge, at 0, 0.4 and 0.8 of it.
            for (int i = 0; i < pts.Count - 1; i++)
            {
                PointF cur = pts[i];
                PointF next = pts[i + 1];
                for (double j = 0; j < size / 4; j++)
                {
                    xPts.Add(cur.X + ((next.X - cur.X) / (size / 4)) * j);
                    yPts.Add(cur.Y + ((next.Y - cur.Y) / (size / 4)) * j);
                }
            }
            return new tXsYs { xs = xPts, ys = yPts };
        }
        public static tXsYs createPtsFromCircle(double raidius, PointF center, double size)
        {
            List<double> xPts = new List<double>();
            List<double> yPts = new List<double>();
            double PI = Math.PI;
            // Produces size points, each at distance radius from center, taking x from Sin and y
            // from Cos of the computed angle.
            for (int i = 0; i < size; i++)
            {
                double angle = ((360.0 / size) * i) / PI;
                double x = Math.Sin(angle) * raidius + center.X;
                double y = Math.Cos(angle) * raidius + center.Y;
                xPts.Add(x);
                yPts.Add(y);
            }
            return new tXsYs { xs = xPts, ys = yPts };
        }
        public static tXsYs createPtsFromRadialBar(double startAngle, double endAngle, double radius, double innerRadius, PointF center, double size)
        {
            List<double> xPts = new List<double>();
            List<double> yPts = new List<double>();
            List<double> xPts2 = new List<double>();
            List<double> yPts2 = new List<double>();
            double sizeNew = size - 2;
            // Angles are in radians; the method expects endAngle above startAngle and size above
            // 2. Each step adds one outer point and one inner point at the same angle, over
            // roughly (size - 2) / 2 angles.
            double step = (endAngle - startAngle) / (sizeNew / 2);
            double angle = startAngle;
            while (angle < endAngle)
            {
                double x = Math.Cos(angle) * radius + center.X;
                double y = Math.Sin(angle) * radius + center.Y;

                double x2 = Math.Cos(angle) * innerRadius + center.X;
                double y2 = Math.Sin(angle) * innerRadius + center.Y;

                xPts.Add(x);
                yPts.Add(y);
                xPts2.Add(x2);
                yPts2.Add(y2);
                angle += step;
            }
            // The outline joins the first inner point, the outer arc in order, the last outer
            // point again and then the inner arc reversed. It therefore ends back at the first
            // inner point, at about size points in all.
            if (xPts2.Any())
            {
                xPts.Insert(0,xPts2[0]);
            }
            if (yPts2.Any())
            {
                yPts.Insert(0, yPts2[0]);
            }
            if (xPts.Any())
            {
                xPts2.Add(xPts[xPts.Count - 1]);
            }if (yPts.Any()) {	yPts2.Add(yPts[yPts.Count - 1]);}
            xPts2.Reverse();
            xPts.AddRange(xPts2);
            yPts2.Reverse();
            yPts.AddRange(yPts2);
            return new tXsYs { xs = xPts, ys = yPts };
        }

        public static tXsYs createPtsFromPyologon(List<double> xs, List<double> ys)
        {
            return null;
        }
    }
}
