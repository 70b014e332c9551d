/*
 * Lists the chart style property names the renderer recognizes and answers whether a given name is
 * one of them. The names are public constants and are also loaded once into a lookup dictionary by
 * the static constructor.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
    /// <summary>
    /// Constants for style properies of PageReportModel.ChartStyle
    /// </summary>
    internal static class StylePropertyNames
    {
        public const string MinPointHeight = "MinPointHeight";
        public const string PointGap = "PointGap";
        public const string BaseStyle = "BaseStyle";
        public const string NeckWidth = "NeckWidth";
        public const string NeckHeight = "NeckHeight";
        public const string FunnelStyle = "FunnelStyle";
        public const string NewLineBreak = "NewLineBreak";
        public const string ReversalAmount = "ReversalAmount";
        public const string BoxSize = "BoxSize";

        private static readonly Dictionary<string, bool> Properties;

        static StylePropertyNames()
        {
            // Lookup ignores case with the invariant culture, so IsSupported("pointgap") returns
            // true; only the keys matter, and every stored value is true.
            Properties =
                new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);
            Properties.Add(MinPointHeight, true);
            Properties.Add(PointGap, true);
            Properties.Add(BaseStyle, true);
            Properties.Add(NeckWidth, true);
            Properties.Add(NeckHeight, true);
            Properties.Add(FunnelStyle, true);
            Properties.Add(NewLineBreak, true);
            Properties.Add(ReversalAmount, true);
            Properties.Add(BoxSize, true);
        }

        public static bool IsSupported(string name)
        {
            // Returns false for any name not added above; a null name makes the dictionary throw
            // ArgumentNullException.
            return Properties.ContainsKey(name);
        }
    }
}
