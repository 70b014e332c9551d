/*
 * Builds a BandedList model from a CustomReportItem whose InnerXml holds a BandedListConfig
 * element, either as the XML root or as its direct child. FromCustomReportItem copies the item's
 * layout and identity properties, then reads list-level flags, the header, footer and details
 * bands, and the groups from that XML. Bands resolve their report items by name through one
 * Context, which indexes the items found in the source item's row and column groupings plus its
 * own items. The helpers At, ValueOf and Coerce walk slash-separated element paths by local name
 * and convert element text to the requested type, using the supplied default when an element is
 * absent or empty.
 */
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rdl.Tools;

namespace GrapeCity.QuaveRen.PageReportModel
{
    public static class BandedListLoader
    {
        /// <summary>
        /// Throws ArgumentNullException for a null item; every other value comes either from the
        /// item itself or from its InnerXml.
        /// </summary>
        public static BandedList FromCustomReportItem(CustomReportItem item)
        {
            if ( item == null )
            {
                throw new ArgumentNullException("item");
            }

            // The Context is built once, before any band is made, and passed to every MakeBand and
            // MakeGroup call so all name lookups share one index.
            var ctx = new Context(item);

            // XElement.Parse throws if InnerXml is not well-formed XML.
            XElement config = XElement.Parse(item.InnerXml);
            // At returns null when the path resolves to the root itself, so a root named
            // BandedListConfig is used directly; otherwise the first child with that local name is
            // taken.
            XElement bandedListConfig = config.Name.LocalName == "BandedListConfig" ? config : config.At("BandedListConfig");

            // KeepTogether is true if either the item or the XML sets it, while FixedWidth and
            // FixedHeight fall back to the item's own Width and Height when the XML has no value.
            var bandedList = new BandedList
            {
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
                KeepTogether = item.KeepTogether || bandedListConfig.ValueOf("KeepTogether", false),
                CustomData = item.CustomData,
                PageBreakAtStart = bandedListConfig.ValueOf("PageBreakAtStart", false),
                PageBreakAtEnd = bandedListConfig.ValueOf("PageBreakAtEnd", false),
                NewPage = bandedListConfig.ValueOf("NewPage", StartNewPage.Next),
                NewSection = bandedListConfig.ValueOf("NewSection", false),
                PreventOrphanedHeader = bandedListConfig.ValueOf("PreventOrphanedHeader", false),
                PreventOrphanedFooter = bandedListConfig.ValueOf("PreventOrphanedFooter", false),
                FixedWidth = bandedListConfig.ValueOf("FixedWidth", item.Width),
                FixedHeight = bandedListConfig.ValueOf("FixedHeight", item.Height),
                OverflowName = bandedListConfig.ValueOf("OverflowName", string.Empty),
                Header = bandedListConfig.At("HeaderBand")?.MakeBand(ctx),
                Footer = bandedListConfig.At("FooterBand")?.MakeBand(ctx),
                Details = bandedListConfig.At("Details")?.MakeBand(ctx)
            };

            // Header and footer bands get fixed names, overriding anything in the XML; the details
            // band keeps the name Band gives it.
            if (bandedList.Header != null)
            {
                bandedList.Header.Name = "header";
            }

            if (bandedList.Footer != null)
            {
                bandedList.Footer.Name = "footer";
            }

            bandedList.CustomProperties.AddRange(item.CustomProperties);
            // When there is no Groups element, AsEnumerable yields nothing and no groups are
            // added; otherwise each child of Groups, whatever its element name, becomes one group
            // in document order.
            bandedList.Groups.AddRange(bandedListConfig.At("Groups").AsEnumerable()
                .SelectMany(groups => groups.Elements(), (groups, e) => MakeGroup(ctx, e)));

            return bandedList;
        }

        /// <summary>
        /// Band width is always taken from the source item rather than from the XML, and CanGrow
        /// and KeepTogether default to true.
        /// </summary>
        private static Band MakeBand(this XElement config, Context ctx)
        {
            var band = new Band
            {
                CanGrow = config.ValueOf("CanGrow", true),
                CanShrink = config.ValueOf("CanShrink", false),
                KeepTogether = config.ValueOf("KeepTogether", true),
                RepeatOnNewPage = config.ValueOf("RepeatOnNewPage", false),
                PrintAtBottom = config.ValueOf("PrintAtBottom", false),
                Width = ctx.Source.Width,
                Height = config.ValueOf("Height", Length.Zero),
                Style = config.At("Style")?.MakeStyle() ?? new Style(),
                Visibility = config.At("Visibility")?.MakeVisibility() ?? new Visibility(),
                Action = config.At("Action")?.MakeAction() ?? new Action()
            };

            // The page-break properties are assigned only when their element exists, so absent
            // elements leave the values the Band already holds.
            if (config.At("PageBreak") != null)
            {
                band.PageBreak = config.At("PageBreak")?.MakePageBreak(ctx) ?? new PageBreak();
            }

            if (config.At("PageBreakAtStart") != null)
            {
                band.PageBreakAtStart = config.ValueOf("PageBreakAtStart", false);
            }

            if (config.At("PageBreakAtEnd") != null)
            {
                band.PageBreakAtEnd = config.ValueOf("PageBreakAtEnd", false);
            }

            // Each child of ReportItems is looked up by its Name attribute, and names that the
            // Context does not know, including a missing Name read as an empty string, are
            // dropped. For example, children named t1 and x, with only t1 indexed, add a single
            // item.
            band.ReportItems
                .AddRange(config.At("ReportItems").AsEnumerable()
                    .SelectMany(items => items.Elements(),
                        (items, rr) => new
                        {
                            rr,
                            items
                        })
                    .Select(a => new
                    {
                        a,
                        item = ctx.FindItem(a.rr.Attr("Name"))
                    })
                    .Where(a => a.item != null).Select(a => a.item));

            return band;
        }

        /// <summary>
        /// Missing elements default to no break location, a Disabled expression of false, and a new
        /// page of Next.
        /// </summary>
        private static PageBreak MakePageBreak(this XElement config, Context ctx)
        {
            return new PageBreak
            {
                BreakLocation = config.ValueOf("BreakLocation", BreakLocation.None),
                Disabled = config.ValueOf("Disabled", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.Parse("false")),
                NewPage = config.ValueOf("NewPage", StartNewPage.Next)
            };
        }

        /// <summary>
        /// A missing Name attribute yields an empty group name. Unlike a band, a group reads no
        /// Style or Action, and it has no details band.
        /// </summary>
        private static BandedListGroup MakeGroup(Context ctx, XElement config)
        {
            var g = new BandedListGroup
            {
                Name = config.Attr("Name"),
                KeepTogether = config.ValueOf("KeepTogether", false),
                NewSection = config.ValueOf("NewSection", false),
                PreventOrphanedHeader = config.ValueOf("PreventOrphanedHeader", false),
                PreventOrphanedFooter = config.ValueOf("PreventOrphanedFooter", false),
                Header = config.At("HeaderBand")?.MakeBand(ctx),
                Footer = config.At("FooterBand")?.MakeBand(ctx),
                Visibility = config.At("Visibility")?.MakeVisibility() ?? new Visibility()
            };

            if (config.At("PageBreak") != null)
            {
                g.PageBreak = config.At("PageBreak")?.MakePageBreak(ctx) ?? new PageBreak();
            }

            if (config.At("PageBreakAtStart") != null)
            {
                g.PageBreakAtStart = config.ValueOf("PageBreakAtStart", false);
            }

            if (config.At("PageBreakAtEnd") != null)
            {
                g.PageBreakAtEnd = config.ValueOf("PageBreakAtEnd", false);
            }

            if (g.Header != null)
            {
                g.Header.Name = "header";
            }

            if (g.Footer != null)
            {
                g.Footer.Name = "footer";
            }

            return g;
        }

        /// <summary>
        /// Only BackgroundColor is read; when it is absent the empty string is converted to an
        /// ExpressionInfo.
        /// </summary>
        private static Style MakeStyle(this XElement config)
        {
            return new Style
            {
                BackgroundColor = (GrapeCity.Enterprise.Data.Expressions.ExpressionInfo)config.ValueOf("BackgroundColor", string.Empty)
            };
        }

        private static Visibility MakeVisibility(this XElement config)
        {
            return new Visibility
            {
                Hidden = config.ValueOf("Hidden", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.Parse("false")),
                ToggleItem = config.ValueOf("ToggleItem", string.Empty)
            };
        }

        /// <summary>
        /// Drillthrough data is written into the object that action.Drillthrough already returns,
        /// not assigned as a new instance, while the hyperlink, parameters and slice are set
        /// directly.
        /// </summary>
        private static Action MakeAction(this XElement config)
        {
            var action = new Action
            {
                BookmarkLink = (GrapeCity.Enterprise.Data.Expressions.ExpressionInfo)config.ValueOf("BookmarkLink", string.Empty)
            };

            var drillthroughNode = config.At("Drillthrough");
            if (drillthroughNode is not null)
            {
                drillthroughNode.MakeDrillthrough(action.Drillthrough);
            }

            action.Hyperlink = (GrapeCity.Enterprise.Data.Expressions.ExpressionInfo)config.ValueOf("Hyperlink", string.Empty);
            action.ApplyParameters = config.At("ApplyParameters")?.MakeApplyParametersAction();
            action.Slice = config.At("Slice")?.MakeSliceAction();
            return action;
        }

        /// <summary>
        /// Returns null without a Parameters child. Each child with a Name attribute becomes one
        /// ApplyParameter; children without one are skipped. Attribute("Name") matches the full
        /// XName, unlike Attr, which compares local names only.
        /// </summary>
        private static ApplyParametersAction? MakeApplyParametersAction(this XElement element)
        {
            var parameters = element.At("Parameters");
            if (parameters == null)
                return null;

            // The query is lazy and runs only when AddRange enumerates it.
            var slicers = parameters.Elements()
                .Select(slicer =>
                {
                    var name = slicer.Attribute("Name")?.Value;
                    if (name == null)
                        return null;
                    var value = slicer.At("Value")?.Value;
                    var typeStr = slicer.At("Type")?.Value;
                    // A missing Value becomes ExpressionInfo.EmptyString. Type is parsed without
                    // regard to case, and a missing or unrecognised name falls back to
                    // ApplyParameterType.Default rather than throwing.
                    return new ApplyParameter
                    {
                        Name = name,
                        Value = value == null ? GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.EmptyString : GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(value),
                        Type = Enum.TryParse<ApplyParameterType>(typeStr, true, out var x)
                            ? x
                            : ApplyParameterType.Default
                    };
                })
                .Where(x => x != null);

            var ret = new ApplyParametersAction();
            ret.Parameters.AddRange(slicers);

            return ret;
        }

        /// <summary>
        /// Mirrors MakeApplyParametersAction for a Slicers element: null when it is absent,
        /// nameless children skipped, and unknown types mapped to SliceType.Default.
        /// </summary>
        private static SliceAction? MakeSliceAction(this XElement element)
        {
            var slicers = element.At("Slicers");
            if (slicers == null)
                return null;

            var x = slicers.Elements()
                .Select(slicer =>
                {
                    var name = slicer.Attribute("Name")?.Value;
                    if (name == null)
                        return null;
                    var value = slicer.At("Value")?.Value;
                    var typeStr = slicer.At("Type")?.Value;
                    return new Slicer
                    {
                        Name = name,
                        Value = value == null ? GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.EmptyString : GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(value),
                        Type = Enum.TryParse<SliceType>(typeStr, true, out var x)
                            ? x
                            : SliceType.Default
                    };
                })
                .Where(x => x != null);

            var ret = new SliceAction();
            ret.Slicers.AddRange(x);

            return ret;
        }

        /// <summary>
        /// Every child of each Parameters element is appended to the existing Parameters
        /// collection, so parameters already present stay in front of the new ones.
        /// </summary>
        private static void MakeDrillthrough(this XElement config, Drillthrough drillthrough)
        {
            var parameters = config.At("Parameters")
                .AsEnumerable()
                .SelectMany(parameter => parameter.Elements(),
                    (parameter, p) => MakeParameter(p));
            foreach (var parameter in parameters)
            {
                drillthrough.Parameters.Add(parameter);
            }

            drillthrough.ReportName = (GrapeCity.Enterprise.Data.Expressions.ExpressionInfo)config.ValueOf("ReportName", string.Empty);
        }

        /// <summary>
        /// Omit defaults to an expression of false and Value to an empty expression; a missing Name
        /// attribute becomes an empty string.
        /// </summary>
        private static Parameter MakeParameter(this XElement config)
        {
            return new Parameter
            {
                Name = config.Attr("Name"),
                Omit = config.ValueOf("Omit", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.Parse("false")),
                Value = (GrapeCity.Enterprise.Data.Expressions.ExpressionInfo)config.ValueOf("Value", string.Empty)
            };
        }

        /// <summary>
        /// Wraps a possibly null reference in a sequence of zero or one element, so SelectMany
        /// chains can treat a missing XML element as an empty list.
        /// </summary>
        private static IEnumerable<T> AsEnumerable<T>(this T item) where T : class
        {
            return item == null ? Enumerable.Empty<T>() : new[] { item };
        }

        /// <summary>
        /// Compares local names only, so namespaced attributes also match, and returns the first
        /// match or an empty string, never null.
        /// </summary>
        private static string Attr(this XElement elem, string name)
        {
            return elem.Attributes().FirstOrDefault(t => t.Name.LocalName == name)?.Value ?? string.Empty;
        }

        // Searches for a child of the root with a given name, path can be "nested/like/so".
        private static XElement? At(this XElement root, string path)
        {
            var current = root;
            var elements = path.Split('/');
            foreach (var name in elements)
            {
                // Only the first sibling with a matching local name is followed, so later siblings
                // with the same name are ignored; any missing segment ends the search with null.
                var node = current.Elements().FirstOrDefault(e => e.Name.LocalName == name);
                if (node == null)
                {
                    return null;
                }
                current = node;
            }

            // Only return a node if it's different from root. Makes it easier to handle same-name
            // paths like BandedListConfig/BandedListConfig or BandedListConfig, with the same logic.
            return current == root ? null : current;
        }

        // Retrieves the value of a (possibly nested) child of root. Falls back to defval if the element
        // does not exist or is empty.
        private static T ValueOf<T>(this XElement root, string path, T defval)
        {
            var node = root.At(path);
            // Example: an element Height holding the text 2in is converted to a Length, while an
            // empty Height element returns the default Length.Zero.
            return node == null ? defval : Coerce(node.Value, defval);
        }

        // Converts a string into a given type, using defval if string is null or empty.
        private static T Coerce<T>(string s, T defval)
        {
            if (string.IsNullOrEmpty(s))
            {
                return defval;
            }
            var type = typeof(T);
            if (type.IsEnum)
            {
                // Enum.Parse is case-sensitive here and throws on an unknown name, unlike the
                // TryParse used for parameter and slicer types.
                return (T)Enum.Parse(type, s);
            }
            if (type == typeof(Length))
            {
                return (T)(object)(Length)s;
            }
            if (type == typeof(GrapeCity.Enterprise.Data.Expressions.ExpressionInfo))
            {
                return (T)(object)(GrapeCity.Enterprise.Data.Expressions.ExpressionInfo)s;
            }
            // Other types go through Convert.ChangeType, so a bool field accepts only text that
            // Boolean.Parse accepts, such as true or False, and throws FormatException on
            // something like 1.
            return (T)Convert.ChangeType(s, typeof(T));
        }

        /// <summary>
        /// Holds the source item and a name-to-item index that MakeBand uses to turn the Name
        /// attributes in the XML back into report item objects.
        /// </summary>
        private class Context
        {
            public readonly CustomReportItem Source;
            public readonly IDictionary<string, ReportItem> ReportItems;

            /// <summary>
            /// Items from all row and column groupings, flattened through their DataGroupings, are
            /// indexed first, and then the source's direct items whose names are not yet present
            /// are added. ToDictionary throws ArgumentException if two grouped items share a name.
            /// </summary>
            public Context(CustomReportItem source)
            {
                Source = source;

                // Any reportItem in source has to belong to some grouping main/child or other, fish those out.

                var items = source.CustomData.DataRowGroupings.Concat(source.CustomData.DataColumnGroupings)
                    .Flatten(g => g.DataGroupings)
                    .SelectMany(g => g.ReportItems)
                    .ToDictionary(t => t.Name, t => t);

                // And of course the items not belonging to any group, which is basically everything on this level.

                ReportItems = items.Values
                    .Concat(source.ReportItems.Where(t => !items.ContainsKey(t.Name)))
                    .ToDictionary(t => t.Name, t => t);
            }

            // Returns the report item belonging to the list by name.
            public ReportItem? FindItem(string name)
            {
                // Returns null for an unknown name. Callers pass names from Attr, which are never
                // null, so TryGetValue receives no null key.
                return ReportItems.TryGetValue(name, out ReportItem item) ? item : null;
            }
        }
    }
}
