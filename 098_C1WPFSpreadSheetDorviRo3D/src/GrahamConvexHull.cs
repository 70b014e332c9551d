/*
 * Computes the convex hull of a set of 2D points with a Graham scan. The leftmost point (lowest Y
 * on ties) becomes the pivot, and the rest are sorted by slope from it, with the farthest point
 * first among equal slopes. The scan then walks the sorted points, popping hull points that fail
 * the turn test. The returned hull starts with the pivot.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace C1.WPF.SpreadSheet.DorviRo3D
{
    internal class GrahamConvexHull
    {
        private class PointToProcess : IComparable
        {
            public double X;
            public double Y;
            public double K;
            public double Distance;
            public PointToProcess(Point point)
            {
                X = point.X;
                Y = point.Y;
                K = 0.0;
                Distance = 0.0;
            }
            /// <summary>
            /// Sorts by ascending slope K, then by descending Distance for equal slopes. The
            /// farthest of several collinear points therefore comes first, and the nearer ones can
            /// be skipped.
            /// </summary>
            public int CompareTo(object obj)
            {
                PointToProcess pointToProcess = (PointToProcess)obj;
                if (K < pointToProcess.K)
                    return -1;
                if (K > pointToProcess.K)
                    return 1;
                if (Distance > pointToProcess.Distance)
                    return -1;
                if (Distance < pointToProcess.Distance)
                    return 1;
                return 0;
            }
            public Point ToPoint()
            {
                return new Point(X, Y);
            }
        }
        /// <summary>
        /// Only consecutive duplicates are dropped before the scan, so [A, A, B, A] becomes [A, B,
        /// A].
        /// </summary>
        public static List<Point> FindHull(Point[] pts)
        {
            List<Point> list = new List<Point>();
            foreach (Point item in pts)
            {
                if (list.Count == 0 || item != list[list.Count - 1])
                    list.Add(item);
            }
            return FindHull(list);
        }
        public static List<Point> FindHull(List<Point> points)
        {
            // With three or fewer points, the input list itself is returned unchanged.
            if (points.Count <= 3)
                return points;
            List<PointToProcess> list = new List<PointToProcess>();
            foreach (Point point in points)
            {
                list.Add(new PointToProcess(point));
            }
            int num = 0;
            PointToProcess value = list[0];
            for (int i = 1; i < list.Count; i++)
            {
                if (list[i].X < value.X || (list[i].X == value.X && list[i].Y < value.Y))
                {
                    value = list[i];
                    num = i;
                }
            }
            list.RemoveAt(num);
            for (int j = 0; j < list.Count; j++)
            {
                double num2 = list[j].X - value.X;
                double num3 = list[j].Y - value.Y;
                list[j].Distance = num2 * num2 + num3 * num3;
                // The pivot has the smallest X, so every other point has num2 >= 0. A point with
                // the same X gets slope +Infinity and sorts last. With pivot (0,0), point (2,1)
                // gets K 0.5 and Distance 5.
                list[j].K = ((num2 == 0.0) ? double.PositiveInfinity : (num3 / num2));
            }
            list.Sort();
            List<PointToProcess> list2 = new List<PointToProcess>();
            list2.Add(value);
            list2.Add(list[0]);
            points.RemoveAt(0);
            PointToProcess pointToProcess = list2[1];
            PointToProcess pointToProcess2 = list2[0];
            while (list.Count != 0)
            {
                PointToProcess pointToProcess3 = list[0];
                // The first sorted point is already on the hull but is still in the list, so this
                // check removes it on the first pass. After that it drops nearer points that share
                // the current slope.
                if (pointToProcess3.K == pointToProcess.K)
                {
                    list.RemoveAt(0);
                    continue;
                }
                // Cross product of the candidate against the last two hull points. A negative
                // value pushes the candidate; otherwise the last hull point is popped and the same
                // candidate is tried again.
                if ((pointToProcess3.X - pointToProcess2.X) * (pointToProcess.Y - pointToProcess3.Y) - (pointToProcess.X - pointToProcess3.X) * (pointToProcess3.Y - pointToProcess2.Y) < 0.0)
                {
                    list2.Add(pointToProcess3);
                    list.RemoveAt(0);
                    pointToProcess2 = pointToProcess;
                    pointToProcess = pointToProcess3;
                    continue;
                }
                // If only the pivot and one point remain, the scan stops and any remaining
                // candidates are not added.
                if (list2.Count <= 2)
                {
                    break;
                }
                list2.RemoveAt(list2.Count - 1);
                pointToProcess = pointToProcess2;
                pointToProcess2 = list2[list2.Count - 2];
            }
            List<Point> list3 = new List<Point>();
            foreach (PointToProcess item in list2)
            {
                list3.Add(item.ToPoint());
            }
            return list3;
        }
    }
}
