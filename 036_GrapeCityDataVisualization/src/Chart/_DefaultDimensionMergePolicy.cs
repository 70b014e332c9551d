/*
 * Default merge policy that accepts any dimension list and merges it by dropping repeated
 * dimensions, keeping the order of first appearance.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _DefaultDimensionMergePolicy : IDimensionMergePolicy
    {
        public static readonly _DefaultDimensionMergePolicy _defaultDimensionMergePolicy = new _DefaultDimensionMergePolicy();

        public bool _canMerge(List<IDimension> dimensions)
        {
            return true;
        }

        public List<IDimension> _merge(List<IDimension> dimensions)
        {
            // An empty list yields null rather than an empty list.
            if (dimensions.Count == 0)
                return null;

            List<IDimension> mergedDimensions = new List<IDimension>();

            // For dimensions a, b, a the result is a, b. Repeats are found with indexOf on the
            // list built so far.
            foreach (var dimension in dimensions)
            {
                if (mergedDimensions.indexOf(dimension) == -1)
                    mergedDimensions.push(new IDimension[] { dimension });
            }

            return mergedDimensions;
        }

        public IQueryInterface queryInterface(string name)
        {
            if (name == nameof(IDimensionMergePolicy))
                return this;

            return null;
        }
    }
}
