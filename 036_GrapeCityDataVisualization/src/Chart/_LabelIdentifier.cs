using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The prefix of label identifiers; its text is hidden, so it holds its key. The prefix length
    /// is a hidden number with no key: 0.
    /// </summary>
    public static class _LabelIdentifier
    {
        public const string Label = "Label";
        public const int Count = 0;
    }
}
