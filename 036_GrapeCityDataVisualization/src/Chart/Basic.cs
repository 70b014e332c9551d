using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Names the converted code reads by key; their text is hidden, so each holds its key.
    /// </summary>
    public static class Basic
    {
        public const string um7bf = "um7bf";
        public const string um7bg = "um7bg";
        public const string um7bh = "um7bh";
        public const string um7bi = "um7bi";
        public const string um7bj = "um7bj";
        public const string um7bk = "um7bk";
        public const string um7bl = "um7bl";
        public const string um7bm = "um7bm";
    }
}
