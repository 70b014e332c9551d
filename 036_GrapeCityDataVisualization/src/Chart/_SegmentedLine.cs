/*
 * Holds a line split into segments as two parallel lists of coordinate lists, one inner list of x
 * values and one of y values per segment. It stores the caller's lists by reference and hands them
 * back unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.DataVisualization.TypeScript;
using Math = GrapeCity.DataVisualization.TypeScript.Math;

namespace GrapeCity.DataVisualization.Chart
{
    public class _SegmentedLine : ISegmentedLine
    {
        private List<List<double>> segmentedXs__p;

        private List<List<double>> segmentedYs__p;

        public _SegmentedLine(List<List<double>> segmentedXs, List<List<double>> segmentedYs)
        {
            this.segmentedXs__p = segmentedXs;
            this.segmentedYs__p = segmentedYs;
        }

        public List<List<double>> _getSegmentXs()
        {
            return this.segmentedXs__p;
        }

        public List<List<double>> _getSegmentYs()
        {
            return this.segmentedYs__p;
        }

        public double _getSegmentCount()
        {
            // The shorter outer list decides the count; for example, 3 x-segments and 2 y-segments
            // give 2.
            return System.Math.Min(this.segmentedXs__p.Count, this.segmentedYs__p.Count);
        }

        public bool _isEmpty()
        {
            // Empty only when every x segment and every y segment holds no coordinates.
            var di = ArrayExtension.every(this.segmentedXs__p, a => a.Count == 0);
            var dj = ArrayExtension.every(this.segmentedYs__p, a => a.Count == 0);
            return di && dj;
        }
    }
}
