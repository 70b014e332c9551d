/*
 * Builds short display text for chart data expressions and pairs a pixel-aligned rectangle with
 * the component drawn in it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.ComponentModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Rendering.Components.DV;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    internal static class DisplayNameExtensions
    {
        /// <summary>
        /// Wraps the text in the aggregate's name unless the aggregate is None; for example, Sum
        /// with "Sales" gives "Sum(Sales)".
        /// </summary>
        internal static string Format(this AggregateType aggregate, string v) => aggregate == AggregateType.None ? v : $"{aggregate}({v})";

        internal static string DisplayName(this Dictionary<string, ExpressionInfo> dict)
        {
            // Aggregate without a seed throws on an empty sequence, so the empty case returns
            // "Empty" first. Otherwise the entries are joined as "key.name" with ", ".
            if (dict.Count == 0) return "Empty";
            return dict.Select(x => x.DisplayName()).Aggregate((i, j) => i + _delimiter + j);
        }

        internal static string DisplayName(this KeyValuePair<string, ExpressionInfo> pair)
        {
            return pair.Key + "." + pair.Value.GetDisplayName();
        }

        internal static string DisplayName(this ExpressionInfoCollection exprs)
        {
            // Same pattern as the dictionary overload: "Empty" guards the unseeded Aggregate, and
            // the expression names are joined with ", ".
            if (exprs.Count == 0) return "Empty";
            return exprs.Select(x => x.GetDisplayName()).Aggregate((i, j) => i + _delimiter + j);
        }

        private static string _delimiter = ", ";
    }

    internal struct Area
    {
        public Rectangle Rectangle;
        public IComponent Component;

        public Area(RectangleF rectangle, IComponent component)
        {
            // The rectangle is first scaled by the current twips-per-pixel factor.
            rectangle = rectangle.ScalingWithCurrentTwipsPerPx();
            // A NaN width or height gives Rectangle.Empty instead of rounding. Otherwise the
            // scaled rectangle is rounded to whole pixels.
            Rectangle = float.IsNaN(rectangle.Width) || float.IsNaN(rectangle.Height) ? Rectangle.Empty : Rectangle.Round(rectangle);
            Component = component;
        }
    }
}
