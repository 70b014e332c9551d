/*
 * Converts a custom report item whose inner XML holds a banded-list configuration into a
 * BandedList model. FromCustomReportItem copies the item's common properties, reads list-level
 * flags from the config, and builds the bands through MakeBand and each group through MakeGroup.
 * Bands create no report items of their own: a Context built once per call indexes the custom
 * item's existing items by name, and band XML only refers to them by a Name attribute. XML reads
 * go through At and ValueOf, which match elements by local name and fall back to a default when an
 * element or its text is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using static GrapeCity.Enterprise.Data.DataEngine.Extensions.FunctionalExtensions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    public static class BandedListLoader
    {
        /// <summary>
        /// InnerXml must parse as XML and be a BandedListConfig element or have one as a direct
        /// child. KeepTogether is true if either the item or the config sets it, and FixedWidth and
        /// FixedHeight default to the item's own size.
        /// </summary>
        public static BandedList FromCustomReportItem(CustomReportItem item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));

            // Built before any band, because every MakeBand call resolves its item names against
            // this one index.
            var ctx = new Context(item);
            var root = XElement.Parse(item.InnerXml);
            var config = root.Name.LocalName == "BandedListConfig" ? root : root.At("BandedListConfig");
            var result = new BandedList {
                Name = item.Name,
                Style = item.Style,
                Action = item.Action,
                Left = item.Left,
                Top = item.Top,
                Width = item.Width,
                Height = item.Height,
                ZIndex = item.ZIndex,
                Visibility = item.Visibility,
                ToolTip = item.ToolTip,
                Label = item.Label,
                LinkToChild = item.LinkToChild,
                Custom = item.Custom,
                DataElementName = item.DataElementName,
                DataElementOutput = item.DataElementOutput,
                LayerName = item.LayerName,
                KeepTogether = item.KeepTogether || config.ValueOf(nameof(BandedList.KeepTogether), false),
                CustomData = item.CustomData,

                PageBreakAtStart = config.ValueOf(nameof(BandedList.PageBreakAtStart), false),
                PageBreakAtEnd = config.ValueOf(nameof(BandedList.PageBreakAtEnd), false),
                NewSection = config.ValueOf(nameof(BandedList.NewSection), false),
                PreventOrphanedHeader = config.ValueOf(nameof(BandedList.PreventOrphanedHeader), false),
                PreventOrphanedFooter = config.ValueOf(nameof(BandedList.PreventOrphanedFooter), false),
                FixedWidth = config.ValueOf(nameof(BandedList.FixedWidth), item.Width),
                FixedHeight = config.ValueOf(nameof(BandedList.FixedHeight), item.Height),
                OverflowName = config.ValueOf(nameof(BandedList.OverflowName), string.Empty),

                Header = config.At("HeaderBand").IfNotNull(e => MakeBand(ctx, e)),
                Footer = config.At("FooterBand").IfNotNull(e => MakeBand(ctx, e)),
                Details = config.At("Details").IfNotNull(e => MakeBand(ctx, e)),
            };

            // Only header and footer get fixed names; the details band is not renamed.
            if (result.Header != null) result.Header.Name = "header";
            if (result.Footer != null) result.Footer.Name = "footer";

            result.CustomProperties.AddRange(item.CustomProperties);

            // AsEnumerable yields zero or one Groups element, so each of its child elements
            // becomes a group in document order, and a missing Groups element adds none.
            result.Groups.AddRange(config.At("Groups").AsEnumerable()
                .SelectMany(groups => groups.Elements(), (groups, e) => MakeGroup(ctx, e)));

            return result;
        }

        /// <summary>
        /// Band width always comes from the source item, whatever the XML says. CanGrow and
        /// KeepTogether default to true and the other flags to false, so an empty CanGrow element
        /// still yields true, while one containing false yields false.
        /// </summary>
        private static Band MakeBand(Context ctx, XElement config)
        {
            var band = new Band {
                CanGrow = config.ValueOf(nameof(Band.CanGrow), true),
                CanShrink = config.ValueOf(nameof(Band.CanShrink), false),
                KeepTogether = config.ValueOf(nameof(Band.KeepTogether), true),
                PageBreakAtStart = config.ValueOf(nameof(Band.PageBreakAtStart), false),
                PageBreakAtEnd = config.ValueOf(nameof(Band.PageBreakAtEnd), false),
                RepeatOnNewPage = config.ValueOf(nameof(Band.RepeatOnNewPage), false),
                PrintAtBottom = config.ValueOf(nameof(Band.PrintAtBottom), false),
                Width = ctx.Source.Width,
                Height = config.ValueOf(nameof(Band.Height), Length.Zero),

                Style = config.At("Style").IfNotNull(MakeStyle) ?? new Style(),

                Visibility = config.At("Visibility").IfNotNull(MakeVisibility) ?? new Visibility(),
            };

            // Each child of ReportItems contributes its Name attribute; names that FindItem cannot
            // resolve are skipped without error, so the band keeps only items already present on
            // the custom item.
            band.ReportItems.AddRange(config.At("ReportItems").AsEnumerable()
                .SelectMany(items => items.Elements(), (items, rr) => new {items, rr})
                .Select(b => new {b, item = ctx.FindItem(b.rr.Attr("Name"))})
                .Where(b => b.item != null)
                .Select(b => b.item));

            return band;
        }

        /// <summary>
        /// Groups have no details band. A missing Name attribute leaves Name as the empty string
        /// rather than null.
        /// </summary>
        private static BandedListGroup MakeGroup(Context ctx, XElement config)
        {
            var item = new BandedListGroup {
                Name = config.Attr("Name"),
                KeepTogether = config.ValueOf(nameof(BandedListGroup.KeepTogether), false),

                PageBreakAtStart = config.ValueOf(nameof(BandedListGroup.PageBreakAtStart), false),
                PageBreakAtEnd = config.ValueOf(nameof(BandedListGroup.PageBreakAtEnd), false),
                NewSection = config.ValueOf(nameof(BandedListGroup.NewSection), false),
                PreventOrphanedHeader = config.ValueOf(nameof(BandedListGroup.PreventOrphanedHeader), false),
                PreventOrphanedFooter = config.ValueOf(nameof(BandedListGroup.PreventOrphanedFooter), false),

                Header = config.At("HeaderBand").IfNotNull(e => MakeBand(ctx, e)),
                Footer = config.At("FooterBand").IfNotNull(e => MakeBand(ctx, e)),

                Visibility = config.At("Visibility").IfNotNull(MakeVisibility) ?? new Visibility(),
            };

            if (item.Header != null) item.Header.Name = "header";
            if (item.Footer != null) item.Footer.Name = "footer";

            return item;
        }

        /// <summary>
        /// Only BackgroundColor is read; every other setting keeps the Style defaults.
        /// </summary>
        private static Style MakeStyle(XElement config)
        {
            return new Style {
                BackgroundColor = (ExpressionInfo) config.ValueOf(nameof(Style.BackgroundColor), string.Empty)
            };
        }

        /// <summary>
        /// Hidden defaults to an expression parsed from false when the element is absent or empty.
        /// </summary>
        private static Visibility MakeVisibility(XElement config)
        {
            return new Visibility {
                Hidden = config.ValueOf(nameof(Visibility.Hidden), ExpressionInfo.Parse("false")),
                ToggleItem = config.ValueOf(nameof(Visibility.ToggleItem), string.Empty)
            };
        }

        /// <summary>
        /// Turns a possibly null element into a sequence of zero or one items so LINQ chains can
        /// skip missing elements without null checks.
        /// </summary>
        private static IEnumerable<T> AsEnumerable<T>(this T item) where T : class
        {
            return item != null ? new[] {item} : Enumerable.Empty<T>();
        }

        /// <summary>
        /// Matches on local name, ignoring namespaces, takes the first match, and returns the empty
        /// string, never null, when the attribute is absent.
        /// </summary>
        private static string Attr(this XElement elem, string name)
        {
            return elem.Attributes().FirstOrDefault(t => t.Name.LocalName == name)?.Value ?? string.Empty;
        }

        /// <summary>
        /// Walks only direct children one segment at a time: for A/B it takes the first child named
        /// A, then that element's first child named B. Names compare by local name, and any missing
        /// segment returns null.
        /// </summary>
        private static XElement At(this XElement root, string path)
        {
            var r = root;
            foreach (var name in path.Split('/'))
            {
                r = r.Elements().FirstOrDefault(t => t.Name.LocalName == name);
                if (r == null) return null;
            }
            return r == root ? null : r;
        }

        /// <summary>
        /// An absent element yields defval; otherwise the element's text is converted by Coerce.
        /// </summary>
        private static T ValueOf<T>(this XElement root, string path, T defval)
        {
            var item = root.At(path);
            return item != null ? Coerce(item.Value, defval) : defval;
        }

        /// <summary>
        /// Empty or null text also yields defval. Enums go through Enum.Parse, Length and
        /// ExpressionInfo through their string conversions, and everything else through
        /// Convert.ChangeType, so text such as 1 for a bool throws instead of falling back.
        /// </summary>
        private static T Coerce<T>(string s, T defval)
        {
            if (string.IsNullOrEmpty(s)) return defval;
            var type = typeof(T);
            if (type.IsEnum) return (T) Enum.Parse(type, s);
            if (type == typeof(Length)) return (T) (object) (Length) s;
            if (type == typeof(ExpressionInfo)) return (T) (object) (ExpressionInfo) s;
            return (T) Convert.ChangeType(s, typeof(T));
        }

        /// <summary>
        /// Indexes by name every report item that band XML may reference.
        /// </summary>
        private class Context
        {
            public readonly CustomReportItem Source;
            public readonly IDictionary<string, ReportItem> ReportItems;

            public Context(CustomReportItem source)
            {
                // Collects items from the row and column groupings and the nested groupings
                // Flatten yields from them; ToDictionary throws if two of these share a name.
                var items = source.CustomData.DataRowGroupings
                    .Concat(source.CustomData.DataColumnGroupings)
                    .Flatten(g => g.DataGroupings)
                    .SelectMany(g => g.ReportItems)
                    .ToDictionary(t => t.Name);

                Source = source;
                // Top-level items are added only when their name is not already taken, so a
                // grouping item wins a name clash; duplicate names among the top-level items still
                // throw.
                ReportItems = items.Values.Concat(source.ReportItems.Where(t => !items.ContainsKey(t.Name)))
                    .ToDictionary(t => t.Name);
            }

            /// <summary>
            /// Returns null for unknown names. Lookup uses the default case-sensitive string
            /// comparison.
            /// </summary>
            public ReportItem FindItem(string name)
            {
                return ReportItems.TryGetValue(name, out var t) ? t : null;
            }
        }
    }
}
