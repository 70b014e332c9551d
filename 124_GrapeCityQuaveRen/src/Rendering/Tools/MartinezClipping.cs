/*
 * Wraps the TelveVan.Geometry Martinez clipper to intersect a subject polygon with a clip polygon,
 * or subtract the clip from the subject. Each point array becomes a single closed path of its own
 * polygon, holes are computed, and each result path is returned as a point array.
 */
using TelveVan.Geometry;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace GrapeCity.QuaveRen.Rendering.Tools
{
    internal static class MartinezClipping
    {
        public enum Operation
        {
            Intersect,
            Exclude
        }

        /// <summary>
        /// This is an iterator, so nothing is computed until the result is enumerated, and the
        /// whole computation runs again on each enumeration.
        /// </summary>
        public static IEnumerable<PointF[]> Process(PointF[] subj, PointF[] clip, Operation operation)
        {
            var clipper = new TelveVan.Geometry.MartinezClipping();
            var subjPoly = new Polygon();
            var clipPoly = new Polygon();
            var subjPath = new SimpleClosedPath(subjPoly);
            var clipPath = new SimpleClosedPath(clipPoly);

            foreach (var point in subj) subjPath.Add(new System.Numerics.Vector2(point.X, point.Y));
            foreach (var point in clip) clipPath.Add(new System.Numerics.Vector2(point.X, point.Y));

            subjPoly.Add(subjPath);
            clipPoly.Add(clipPath);

            // Hole computation runs on both inputs before they are assigned to the clipper.
            subjPoly.ComputeHoles();
            clipPoly.ComputeHoles();

            clipper.Subject = subjPoly;
            clipper.Clipper = clipPoly;

            // Exclude maps to Difference, which keeps the parts of the subject outside the clip.
            var result = clipper.Compute(operation == Operation.Intersect ? OperationType.Intersection : OperationType.Difference);
            result.ComputeHoles();
            for (int pathIndex = 0; pathIndex < result.GetNumPaths(); pathIndex++)
            {
                var path = result.GetPath(pathIndex);
                // Each result path, whether an outer boundary or a hole, comes out as a separate
                // array.
                yield return path.Points().Select(v => new PointF(v.X, v.Y)).ToArray();
            }
        }
    }
}
