/*
 * Extension helpers that locate a run fragment inside its line and ask the line for the points or
 * bounds of that span. The start offset is the sum of the Count of each earlier run fragment, up
 * to the first one that is the same instance by reference.
 */
using GrapeCity.Documents.Common;
using System;
using System.Drawing;
using System.Linq;

namespace GrapeCity.Documents.Pdf.TextMap
{
    internal static class ITextRunFragmentExt
    {
        public static PointF[] GetPoints(this ITextRunFragment runFragment)
        {
            var textLine = runFragment.Line;
            var startIndex = 0;
            var runFragments = textLine.RunFragments;
            // For example, preceding runs of 3 and 5 characters give start 8. A run that isn't
            // found gives the total of all runs in the line.
            for (int i = 0; i < runFragments.Count && !object.ReferenceEquals(runFragments[i], runFragment); i++)
            {
                startIndex += runFragments[i].Count;
            }

            return runFragment.Line.GetPoints(startIndex, runFragment.Count);
        }

        public static Quadrilateral GetBounds(this ITextRunFragment runFragment)
        {
            var textLine = runFragment.Line;
            var startIndex = 0;
            var runFragments = textLine.RunFragments;
            // The same offset search as in GetPoints, used here to get the span's quadrilateral.
            for (var i = 0; i < runFragments.Count && !object.ReferenceEquals(runFragments[i], runFragment); i++)
            {
                startIndex += runFragments[i].Count;
            }

            return runFragment.Line.GetCoords(startIndex, runFragment.Count);
        }
    }
}
