/*
 * Geometry and value helpers for the chart code, all static and stateless, so they can be called
 * in any order. The geometry helpers test points against rectangles and polygons, find a polygon's
 * centroid, measure point-to-segment distance, and turn a rectangle or an annular sector into
 * sampled `_Polyline` coordinate lists. Fingerprinting reduces a value, or an object's properties
 * taken recursively, to a hash string. `ExtendObj` walks a dictionary, possibly holding
 * `JsonElement` values, and writes its entries into an existing object through `_NativeExtension`.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text.Json;
using System.Linq;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using Math = System.Math;

namespace GrapeCity.DataVisualization.Chart
{
    internal class _Shared
    {
        /// <summary>
        /// A rectangle with zero or negative width or height counts as empty.
        /// </summary>
        public static bool IsEmptyRect(IRectangle rect)
        {
            if (rect.right - rect.left <= 0 || rect.bottom - rect.top <= 0)
            {
                return true;
            }
            else { return false; }
        }

        /// <summary>
        /// An empty vertex list is never inside. The bounding box is checked first so that most
        /// outside points are rejected without the edge loop.
        /// </summary>
        public static bool IsInPolygon(IPoint pnt, List<IPoint> pnts)
        {
            if (pnts.Count == 0)
            {
                return false;
            }
            var minX = pnts[0].x;
            var maxX = pnts[0].x;
            var minY = pnts[0].y;
            var maxY = pnts[0].y;
            for (var x = 1; x < pnts.Count; x++)
            {
                var pntX = pnts[x];
                minX = Math.Min(pntX.x, minX);
                maxX = Math.Max(pntX.x, maxX);
                minY = Math.Min(pntX.y, minY);
                maxY = Math.Max(pntX.y, maxY);
            }
            if (pnt.x < minX || pnt.x > maxX || pnt.y < minY || pnt.y > maxY)
            {
                return false;
            }

            // 射线法
            var flag = false;
            // `pn` starts at the last vertex, so the first edge tested is the closing edge from
            // the last vertex back to vertex 0. After that, each pass pairs vertex `num` with the
            // one before it.
            var pn = pnts.Count - 1;
            var num = 0;
            while (num < pnts.Count)
            {
                // The first test passes only when the edge crosses the horizontal line through the
                // point, so the two y values differ and the division cannot be by zero. The second
                // test checks that the crossing lies to the right of the point, and each such
                // crossing flips the inside flag.
                if ((pnts[num].y > pnt.y) != (pnts[pn].y > pnt.y) && pnt.x < (pnts[pn].x - pnts[num].x) * (pnt.y - pnts[num].y) / (pnts[pn].y - pnts[num].y) + pnts[num].x)
                {
                    flag = !flag;
                }
                var n = num;
                num = n + 1;
                pn = n;
            }
            return flag;
        }

        /// <summary>
        /// Same ray test as the list overload, with vertex coordinates in parallel lists. `xs` and
        /// `ys` must be non-empty and of equal length, because `xs[0]` and `ys[x]` are indexed
        /// without checks.
        /// </summary>
        public static bool IsInPolygon(IPoint pnt, List<double> xs, List<double> ys)
        {
            var minX = xs[0];
            var maxX = xs[0];
            var minY = ys[0];
            var maxY = ys[0];
            for (var x = 1; x < xs.Count; x++)
            {
                minX = Math.Min(xs[x], minX);
                maxX = Math.Max(xs[x], maxX);
                minY = Math.Min(ys[x], minY);
                maxY = Math.Max(ys[x], maxY);
            }
            if (pnt.x < minX || pnt.x > maxX || pnt.y < minY || pnt.y > maxY)
            {
                return false;
            }
            // 射线法
            var flag = false;
            var pn = xs.Count - 1;
            var num = 0;
            while (num < xs.Count)
            {
                if ((ys[num] > pnt.y) != (ys[pn] > pnt.y) && pnt.x < (xs[pn] - xs[num]) * (pnt.y - ys[num]) / (ys[pn] - ys[num]) + xs[num])
                {
                    flag = !flag;
                }
                var n = num;
                num = n + 1;
                pn = n;
            }
            return flag;
        }

        /// <summary>
        /// Returns the centroid of the polygon by the shoelace formula. `tmp` is half the cross
        /// product of each pair of consecutive vertices, `d` adds up to the signed area, and the
        /// sums are weighted by `(x1+x2)/3`. The sign of the vertex order cancels in `sx/d`. A
        /// polygon with zero area makes `d` zero, so the result is NaN or infinite.
        /// </summary>
        public static IPoint FindPointOfPoitLeftRightLine(List<double> xs, List<double> ys)
        {
            var sx = 0.0;
            var sy = 0.0;
            var d = 0.0;

            for (var i = 1; i <= xs.Count; i++)
            {
                // `i % Count` wraps the last step back to vertex 0, which closes the polygon.
                var p1 = xs[i % xs.Count];
                var p2 = ys[i % ys.Count];
                var p3 = xs[(i - 1) % xs.Count];
                var p4 = ys[(i - 1) % ys.Count];

                var tmp = (p1 * p4 - p2 * p3) / 2;

                d += tmp;
                sx += tmp * (p1 + p3) / 3;
                sy += tmp * (p2 + p4) / 3;
            }

            sx /= d;
            sy /= d;

            return new _Point(sx, sy);
        }

        /// <summary>
        /// Distance from point (px,py) to the segment from (x1,y1) to (x2,y2), found from the three
        /// side lengths of the triangle they form. Example: segment (0,0)-(4,0) and point (2,3)
        /// give ab=4 and ac=bc≈3.606. Heron's formula gives area 6, so the height is 2*6/4=3.
        /// </summary>
        public static double Distance(double x1, double y1, double x2, double y2, double px, double py)
        {
            var ab = Distance(x1, y1, x2, y2);
            var ac = Distance(x1, y1, px, py);
            var bc = Distance(x2, y2, px, py);

            // An exact equality means the point lies on the segment. It is only caught when the
            // floating-point sums match exactly.
            if (bc + ac == ab)
            {
                return 0;
            }

            // A segment of near-zero length is treated as its first endpoint.
            if (ab <= 1e-6)
            {
                return ac;
            }

            // If the angle at the first endpoint is right or obtuse, the perpendicular foot falls
            // outside the segment, so the nearest point is that endpoint. The next test does the
            // same for the second endpoint.
            if (bc * bc >= ab * ab + ac * ac)
            {
                return ac;
            }

            if (ac * ac >= ab * ab + bc * bc)
            {
                return bc;
            }

            // Heron's formula gives the triangle area `s`, and the height over base `ab` is
            // `2s/ab`.
            var p = (ab + ac + bc) / 2;
            var s = TypeScript.Math.sqrt(p * (p - ab) * (p - ac) * (p - bc));
            return 2 * s / ab;
        }

        private static double Distance(double x1, double y1, double x2, double y2)
        {
            return TypeScript.Math.sqrt((x1 - x2) * (x1 - x2) + (y1 - y2) * (y1 - y2));
        }

        /// <summary>
        /// Null gives an empty string. Strings are hashed directly, while numbers and booleans get
        /// a type prefix, so the number 1 and the string "1" hash different text. Any other object
        /// concatenates the fingerprints of each property name and value, recursing into nested
        /// objects.
        /// </summary>
        public static string GetValueFingerPrint(object obj)
        {
            if (obj == null)
            {
                return "";
            }

            if (Functions.TypeOf(obj) == "string")
            {
                return GetStringFingerPrint(ObjectUtil.ToString(obj));
            }

            if (Functions.TypeOf(obj) == "number")
            {
                return GetStringFingerPrint("number" + ObjectUtil.ToDouble(obj).ToString());
            }

            if (Functions.TypeOf(obj) == "boolean")
            {
                return GetStringFingerPrint("boolean" + ObjectUtil.ToBoolean(obj).ToString());
            }

            if (obj != null)
            {
                string data = "";
                foreach (string p in _NativeExtension.properties(obj, true, true, true, false, false))
                {
                    data += GetValueFingerPrint(p) + GetValueFingerPrint(_NativeExtension.getPropertyValue(obj, p));
                }
                return GetStringFingerPrint(data);
            }

            return null;
        }

        /// <summary>
        /// Null or empty text maps to "0". `string.GetHashCode` is randomized per process on .NET
        /// Core, so fingerprints are only comparable within one run.
        /// </summary>
        public static string GetStringFingerPrint(string data)
        {
            if (data == null || data.Length == 0)
            {
                return "0";
            }

            return data.GetHashCode().ToString();
        }

        /// <summary>
        /// Samples the rectangle's perimeter clockwise from the top-left corner. Each side gets
        /// `ceil(gap/5)` points spaced by side length divided by `gap/5`, and the end corner is
        /// left to the next side. Example: gap=20 gives 4 points per side at fractions 0, 0.25, 0.5
        /// and 0.75, while gap=12 gives 3 points at 0, 0.417 and 0.833. A gap of 0 or less gives no
        /// points.
        /// </summary>
        public static IPolyline EdgeToPolyline(IRectangle edge, double gap)
        {
            var xs = new List<double>();
            List<double> ys = default;
            ys = new List<double>();

            var edgePoss = new List<(double, double)>()
            {
                (edge.left, edge.top),
                (edge.right, edge.top),
                (edge.right, edge.bottom),
                (edge.left, edge.bottom),
                (edge.left, edge.top),
            };
            var cnt = edgePoss.Count;
            for (var idx = 0; idx < cnt - 1; idx++)
            {
                var p1 = edgePoss[idx];
                var p2 = edgePoss[idx + 1];
                for (var i = 0; i < gap / 5; i++)
                {
                    xs.push(p1.Item1 + (p2.Item1 - p1.Item1) / (gap / 5) * i);
                    ys.push(p1.Item2 + (p2.Item2 - p1.Item2) / (gap / 5) * i);
                }
            }

            return new _Polyline(xs, ys);
        }

        /// <summary>
        /// Builds a closed outline of the ring sector between `innerRadius` and `outerRadius` from
        /// `angleStart` to `angleEnd`, in radians, sampling outer and inner arcs at the same
        /// angles.
        /// </summary>
        public static IPolyline GenCirclerPath(double angleStart, double angleEnd, double outerRadius, double innerRadius, IPoint center, int sample)
        {
            var xs = new List<double>();
            var ys = new List<double>();
            var p1xs = new List<double>();
            var p1ys = new List<double>();
            var startAngle = angleStart;
            var endAngle = angleEnd;

            var n = sample - 2;
            // `n / 2` is integer division. For example, sample=22 gives n=20, so the step is a
            // tenth of the span.
            var step = (endAngle - startAngle) / (n / 2);
            if (step != 0)
            {
                // If the step is too small to change `startAngle` in floating point, the loop
                // below would never advance. Multiplying by 34 until the sum changes avoids that.
                while (startAngle + step == startAngle)
                {
                    step *= 34;
                }
            }
            // When `angleEnd <= angleStart` the loop runs zero times, which is handled below.
            for (var i = startAngle; i < endAngle; i += step)
            {
                var x = Math.Cos(i) * outerRadius + center.x;
                var y = Math.Sin(i) * outerRadius + center.y;
                var x1 = Math.Cos(i) * innerRadius + center.x;
                var y1 = Math.Sin(i) * innerRadius + center.y;

                xs.push(x);
                ys.push(y);
                p1xs.push(x1);
                p1ys.push(y1);
            }

            // With no sampled angles, `n` copies of the start-angle points are used, so callers
            // still get a fixed point count.
            if (xs.Count == 0)
            {
                var cos = Math.Cos(startAngle);
                var sin = Math.Sin(startAngle);
                var x = cos * outerRadius + center.x;
                var y = sin * outerRadius + center.y;
                var x1 = cos * innerRadius + center.x;
                var y1 = sin * innerRadius + center.y;
                for (var i = 0; i < n; i++)
                {
                    xs.push(x);
                    ys.push(y);
                    p1xs.push(x1);
                    p1ys.push(y1);
                }
            }

            // The result is the inner start point, then the outer arc forward, then the outer end
            // point, then the inner arc in reverse. This joins the two arcs at both ends into one
            // ring-shaped path.
            if (xs.Count > 0)
            {
                xs.unshift(p1xs[0]);
                ys.unshift(p1ys[0]);
                p1xs.push(xs[xs.Count - 1]);
                p1ys.push(ys[ys.Count - 1]);
                xs = xs.concat(p1xs.reverse());
                ys = ys.concat(p1ys.reverse());
            }


            return new _Polyline(xs, ys);
        }
        public static bool IsValueTypeEqual(DataValueType typeA, DataValueType typeB) => typeA == typeB;
        /// <summary>
        /// True only when `dic` is an `IDictionary` containing `key`. Any other object, including
        /// null, gives false.
        /// </summary>
        public static bool Includes<T>(object dic,T key)
        {
            if (dic is IDictionary dict)
            {
                return dict.Contains(key);
            }
            return false;
        }

        /// <summary>
        /// A null list gives `default(T)` instead of searching.
        /// </summary>
        public static T Find<T>(List<T> arr,System.Predicate<T> pred) => arr != null ? arr.find(pred) : default(T);

        public static bool BooleanValue(object flag) => ObjectUtil.ToBoolean(flag);

        /// <summary>
        /// Only dictionary extensions are applied. Any other `ext` leaves `src` untouched.
        /// </summary>
        public static void ExtendObj(object src, object ext)
        {
            if (ext is IDictionary dictSrc)
            {
                ExtendWithDictionary(src, dictSrc);
            }
        }

        /// <summary>
        /// Nested dictionaries merge into the object already held by that property rather than
        /// replacing it. If that property is null, the nested entries are skipped. Plain values are
        /// assigned directly, and `JsonElement` values go through the JSON path.
        /// </summary>
        private static void ExtendWithDictionary(object target, IDictionary props)
        {
            foreach (var key in props.Keys)
            {
                var k = key?.ToString();
                var v = props[key];
                if (v is JsonElement jse)
                    ExtendWithDictionaryJsonElement(target, jse, k);
                else if (v is IDictionary dict)
                {
                    var newTarget = _NativeExtension.getPropertyValue(target, k);
                    if (newTarget != null)
                    {
                        ExtendWithDictionary(newTarget, dict);
                    }
                }
                else _NativeExtension.setPropertyValue(target, k, v);
            }
        }

        /// <summary>
        /// JSON objects recurse into the existing property object, one member at a time. Every
        /// other kind is converted to a CLR value and assigned.
        /// </summary>
        private static void ExtendWithDictionaryJsonElement(object target, JsonElement props, string key)
        {
            if (props.ValueKind == JsonValueKind.Object)
            {
                target = _NativeExtension.getPropertyValue(target, key);
                if (target != null)
                {
                    foreach (var p in props.EnumerateObject())
                    {
                        ExtendWithDictionaryJsonElement(target, p.Value, p.Name);
                    }
                }
            }
            else
            {
                _NativeExtension.setPropertyValue(target, key, JePropValue(props));
            }
        }

        /// <summary>
        /// Numbers always become double. Null and undefined become null. Any remaining kind, such
        /// as an object, is returned as the `JsonElement` itself.
        /// </summary>
        private static object JePropValue(JsonElement je)
        {
            switch (je.ValueKind)
            {
                case JsonValueKind.Array:
                    return JeArray(je);
                case JsonValueKind.String:
                    return je.GetString();
                case JsonValueKind.Number:
                    return je.GetDouble();
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return je.GetBoolean();
                case JsonValueKind.Null:
                case JsonValueKind.Undefined:
                    return null;
                default:
                    return je;
            }
        }

        /// <summary>
        /// The list type is chosen from the first element: strings, doubles or bools. The other
        /// elements must be of that kind, or the typed `Get` call throws. An empty array, or one
        /// whose first element is of another kind, gives null.
        /// </summary>
        private static object JeArray(JsonElement je)
        {
            if (je.ValueKind == JsonValueKind.Array)
            {
                if (je.GetArrayLength() > 0)
                {
                    var jevMsg = je[0];
					switch (jevMsg.ValueKind)
                    {
                        case JsonValueKind.String:
                            {
                                var arr = new List<string>();
                                foreach (var v in je.EnumerateArray())
                                {
                                    arr.Add(v.GetString());
                                }
                                return arr;
                            }

                        case JsonValueKind.Number:
                            {
                                var arr = new List<double>();
                                foreach (var v in je.EnumerateArray())
                                {
                                    arr.Add(v.GetDouble());
                                }
                                return arr;
                            }
                        case JsonValueKind.True:
                        case JsonValueKind.False:
                            {
                                var arr = new List<bool>();
                                foreach (var v in je.EnumerateArray())
                                {
                                    arr.Add(v.GetBoolean());
                                }
                                return arr;
                            }

                        default:
                            break;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A null on either side, even both, gives false. Elements are compared with `!=`, so a NaN
        /// element never matches.
        /// </summary>
        public static bool EqArray(List<double> arrA,List<double> arrB)
        {
            if(arrA==null || arrB == null) return false;
            if(arrA.Count!=arrB.Count) return false;
            for(int x=0,cnt=arrA.Count;x<cnt;x+=1)
            {
                if(arrA[x]!=arrB[x])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
