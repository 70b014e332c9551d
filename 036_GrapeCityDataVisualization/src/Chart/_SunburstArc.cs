/*
 * Holds the geometry of one sunburst arc: its current and original inner and outer radii, the
 * background ring radii, the start, and the points in it that are visible. The end is kept
 * privately and is used only to compute querySpan.
 */
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    /** @internal */
    internal class _SunburstArc
    {
        private readonly double _originEnd;

        public double start { get; set; }
        public double backgroundOuterRadius { get; set; }
        public double backgroundInnerRadius { get; set; }
        public List<IHierarchicalPointView> visiblePoints { get; set; }
        public double outerRadiusOrigin { get; set; }
        public double innerRadius { get; set; }
        public double outerRadius { get; set; }
        public double innerRadiusOrigin { get; set; }

        public _SunburstArc(List<IHierarchicalPointView> points, double innerRadius, double outerRadius, double start, double end, double backgroundInnerRadius, double backgroundOuterRadius, double innerRadiusOrigin, double outerRadiusOrigin)
        {
            // Only points whose _isVisible() returns true are kept, so hidden points are dropped
            // when the arc is built.
            this.visiblePoints = points.filter(p => p._isVisible());
            this.backgroundInnerRadius = backgroundInnerRadius;
            this.start = start;
            this.innerRadius = innerRadius;
            this.outerRadius = outerRadius;
            this.innerRadiusOrigin = innerRadiusOrigin;
            this.outerRadiusOrigin = outerRadiusOrigin;
            // The end cannot be changed after construction, while start has a public setter.
            this._originEnd = end;
            this.backgroundOuterRadius = backgroundOuterRadius;
        }

        /// <summary>
        /// The span is measured from the current start to the fixed end; for example, start 0.5 and
        /// end 2.0 give 1.5, and raising start to 1.0 shrinks it to 1.0.
        /// </summary>
        public double querySpan => this._originEnd - this.start;
    }
}
