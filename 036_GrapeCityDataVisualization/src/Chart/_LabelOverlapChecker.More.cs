using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Marks labels that overlap: each label is kept unless it overlaps an axis label or a label
    /// kept before it. Show keeps every label; HideAll hides all of them once any two overlap.
    /// </summary>
    public partial class _LabelOverlapChecker
    {
        public static void _checkOverlap<T>(IRenderContext context, List<T> labels, OverlappingLabels overlappingLabels) where T : IOverlapLabelView
        {
            var kept = new List<_RectangleShape>();
            bool any = false;
            foreach (var label in labels)
            {
                label._setOverlap(false);
                if (overlappingLabels == OverlappingLabels.Show || !label._isVisible())
                {
                    continue;
                }
                var shape = label._shape() as _RectangleShape;
                if (shape == null)
                {
                    continue;
                }
                bool overlaps = _overlapsAnyShape(shape, kept) || (context != null && context._axisLabels != null && _overlapsAnyShape(shape, context._axisLabels));
                if (overlaps)
                {
                    label._setOverlap(true);
                    any = true;
                }
                else
                {
                    kept.Add(shape);
                }
            }
            if (any && overlappingLabels == OverlappingLabels.HideAll)
            {
                foreach (var label in labels)
                {
                    label._setOverlap(true);
                }
            }
        }
    }
}
