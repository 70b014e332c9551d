/*
 * Lists the chart custom property names that data points expose as style properties, and checks a
 * name against that list without regard to case. The lookup table is filled once in the static
 * constructor, and only its keys are used.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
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

        static readonly Dictionary<string, bool> Properties;

        static StylePropertyNames()
        {
            // Matching ignores case under the invariant culture, so "neckwidth" matches NeckWidth.
            Properties = new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);
            // Dictionary.Add throws on a duplicate key, so each name can be listed only once.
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
            // ContainsKey throws ArgumentNullException for a null name.
            return Properties.ContainsKey(name);
        }

    }
}
