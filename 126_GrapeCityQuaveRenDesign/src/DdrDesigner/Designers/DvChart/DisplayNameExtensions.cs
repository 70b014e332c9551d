/*
 * Builds readable labels for chart data: an aggregate wraps its expression like a function call,
 * field collections join their display names with commas, and a key/value pair joins with a dot.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Rendering.Components.DV;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    internal static class DisplayNameExtensions
    {
        private static string _delimiter = ", ";

        internal static string Format(this AggregateType aggregate, string v)
        {
            if (aggregate == AggregateType.None)
                return v;
            return $"{aggregate}({v})";
        }

        internal static string DisplayName(this Dictionary<string, FieldItem> dict)
        {
            // An empty collection returns the literal "Empty", which also keeps Aggregate from
            // running, since it throws on an empty sequence.
            if (dict.Count == 0)
                return "Empty";

            // Keys are ignored, so only each FieldItem's value supplies a name.
            return dict.Select(x => x.Value.Value.GetDisplayName()).Aggregate((i, j) => i + _delimiter + j);
        }

        internal static string DisplayName(this KeyValuePair<string, string> pair)
        {
            return pair.Key + "." + pair.Value;
        }

        internal static string DisplayName(this Collection<FieldItem> exprs)
        {
            if (exprs.Count == 0)
                return "Empty";

            return exprs.Select(x => x.Value.GetDisplayName()).Aggregate((i, j) => i + _delimiter + j);
        }
    }
}
