/*
 * Converts a banded list between its own model (BandedList) and a generic CustomReportItem whose
 * InnerXml holds a BandedListConfig element, in both directions. Reading starts at ToBandedList,
 * which indexes the custom item's groupings and report items in a ReportLookup, parses the XML,
 * and resolves each band's item references by name through that lookup. Writing starts at
 * ToCustomReportItem, which turns the groups into a chain of nested DataGroupings ending in a
 * details grouping and writes band and group settings to XML. Most settings equal to their
 * defaults are left out when writing and restored from those defaults when reading. Reading
 * matches elements by local name only, while writing puts every element in ns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Json.Design;
using GrapeCity.QuaveRen.Rdl.Json.Mapper;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;
using BreakLocation = GrapeCity.QuaveRen.PageReportModel.BreakLocation;
using ReportItem = GrapeCity.QuaveRen.PageReportModel.ReportItem;
using Filter = GrapeCity.QuaveRen.Rdl.Json.Design.Filter;
using Group = GrapeCity.QuaveRen.Rdl.Json.Design.Group;
using Grouping = GrapeCity.QuaveRen.PageReportModel.Grouping;
using Visibility = GrapeCity.QuaveRen.PageReportModel.Visibility;
using Style = GrapeCity.QuaveRen.PageReportModel.Style;
using Length = GrapeCity.QuaveRen.PageReportModel.Length;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal static class BandedListConverter
    {
        /// <summary>
        /// Namespace for every element the writer creates; the reader ignores it because Get and
        /// GetAttribute compare LocalName only.
        /// </summary>
        private static readonly XNamespace ns = "http://schemas.datadynamics.com/reporting/2005/02/reportdefinition/";

        /// <summary>
        /// Name-keyed indexes over one CustomReportItem, built once per ToBandedList call and
        /// shared by all band and group conversions so XML references can be turned back into model
        /// objects.
        /// </summary>
        private class ReportLookup
        {
            private readonly CustomReportItem reportItem;
            private readonly IDictionary<string, ReportItem> items;
            private readonly IDictionary<string, Grouping> groups;
            private readonly IDictionary<string, SortByCollection> groupSortings;

            public ReportLookup(CustomReportItem source)
            {
                reportItem = source;
                // Flatten is given DataGroupings as the child selector; the resulting sequence is
                // enumerated again for each dictionary built below.
                var grouping = GrapeCity.Enterprise.Data.DataEngine.Extensions.EnumerableExtensions.Flatten(source.CustomData.DataRowGroupings, g => g.DataGroupings);
                // ToDictionary throws ArgumentException if two items inside the groupings share a
                // name.
                var reportItems = grouping.SelectMany(g => g.ReportItems).ToDictionary(t => t.Name , t => t);
                // Items found in groupings win: a top-level item is added only when no grouping
                // item has its name, so an item present in both places appears once.
                items = reportItems.Values.Concat(source.ReportItems.Where(t => !reportItems.ContainsKey(t.Name))).ToDictionary(t => t.Name, t => t);
                // Keyed by grouping name, which ConvertGroup writes as the Name attribute of each
                // Group element; duplicate names throw here.
                groups = grouping.ToDictionary(dg => dg.Grouping.Name, dg => dg.Grouping);
                groupSortings = grouping.ToDictionary(dg => dg.Grouping.Name, dg => dg.Sorting);
            }

            /// <summary>
            /// Returns null for an unknown name; MapBand drops such references instead of failing.
            /// </summary>
            public ReportItem FindItem(string name)
            {
                return items.TryGetValue(name, out var item) ? item : null;
            }

            public Grouping FindGrouping(string groupName)
            {
                return groups.TryGetValue(groupName, out var grouping) ? grouping : null;
            }

            public SortByCollection FindSortBy(string groupName)
            {
                return groupSortings.TryGetValue(groupName, out var grouping) ? grouping : null;
            }
        }

        /// <summary>
        /// The root of InnerXml may be BandedListConfig itself or contain it as a direct child;
        /// both forms are accepted. Bands and groups are resolved through one ReportLookup built
        /// before parsing.
        /// </summary>
        internal static BandedList ToBandedList(CustomReportItem bandedList)
        {
            if (bandedList == null) throw new ArgumentNullException(nameof(bandedList));
            var context = new ReportLookup(bandedList);
            var xml = XElement.Parse(bandedList.InnerXml);
            var config = xml.Name.LocalName == "BandedListConfig" ? xml : xml.Elements().FirstOrDefault(e => e.Name.LocalName == "BandedListConfig");
            var result = new BandedList
            {
                PageBreak = CustomReportItemConverter.ConvertPageBreak(config.Get("PageBreakAtStart", ReportDefaults.PageBreakAtStart),
                    config.Get("PageBreakAtEnd", ReportDefaults.PageBreakAtEnd)),
                NewSection = config.Get("NewSection", false),
                PreventOrphanedHeader = config.Get("PreventOrphanedHeader", ReportDefaults.BandedListPreventOrphanedHeader),
                PreventOrphanedFooter = config.Get("PreventOrphanedFooter", ReportDefaults.BandedListPreventOrphanedFooter),
                Filters = CustomReportItemConverter.ConvertFilters(bandedList.CustomData.Filters),
                DataSetName = bandedList.CustomData.DataSetName,
                DataElementName = bandedList.DataElementName,
                FixedWidth = GetLength(config, "FixedWidth"),
                FixedHeight = GetLength(config, "FixedHeight"),
                OverflowName = config.Get("OverflowName", string.Empty)
            };
            // Each band is optional; a missing element leaves that band null rather than creating
            // an empty one.
            result.Header = config.Get("HeaderBand")?.ConvertBandedListHeader(context);
            result.Footer = config.Get("FooterBand")?.ConvertBandedListFooter(context);
            result.Details = config.Get("Details")?.ConvertBandedListDetail(context);
            CustomReportItemConverter.ConvertReportItem(result, bandedList);
            result.KeepTogether = config.Get("KeepTogether", false);
            result.DataSetParameters.AddRange(bandedList.CustomData.DataSetParameters);
            // Left null when the custom property is absent; otherwise its value is parsed, falling
            // back to the default if it cannot be read as a boolean.
            result.ConsumeWhiteSpace = bandedList.CustomProperties["ConsumeWhiteSpace"] is CustomPropertyDefinition property
                ? CustomReportItemMappersExt.ToBoolean(property.Value, ReportDefaults.ConsumeWhiteSpace)
                : (bool?)null;
            // Each child of the Groups element becomes one group, in document order; with no
            // Groups element SingleOrEmpty yields nothing, so Groups is an empty array, never
            // null.
            result.Groups = config.Get("Groups").SingleOrEmpty()
                .SelectMany(groups => groups.Elements(), (groups, e) => ConvertToBandedListGroup(context, e)).ToArray();

            return result;
        }

        /// <summary>
        /// A missing element still produces a Length, built by casting a null string.
        /// </summary>
        private static Length GetLength(XElement config, string name) => config.Get(name) is XElement attribute ? (Length)attribute.Value : (Length)(string)null;

        /// <summary>
        /// Picked over the generic Get&lt;T&gt; for bool defaults, since overload resolution
        /// prefers the non-generic method; text that bool.TryParse rejects, such as "yes", returns
        /// the default instead of throwing, while "true" or "False" parse.
        /// </summary>
        private static bool Get(this XElement config, string name, bool defaultValue)
        {
            if(!(config.Get(name) is XElement element))
                return defaultValue;
            return bool.TryParse(element.Value, out var result) ? result : defaultValue;
        }

        /// <summary>
        /// Reads the settings every band type shares; it mirrors AddBand on the write side, so a
        /// key written there must be read here to survive a round trip.
        /// </summary>
        private static void MapBand(BandedListBand target, ReportLookup ctx, XElement config)
        {
            target.CanGrow = config.Get("CanGrow", ReportDefaults.BandCanGrow);
            target.CanShrink = config.Get("CanShrink", ReportDefaults.BandCanShrink);
            target.PageBreak = CustomReportItemConverter.ConvertPageBreak(config.Get("PageBreakAtStart", ReportDefaults.PageBreakAtStart),
                config.Get("PageBreakAtEnd", ReportDefaults.PageBreakAtEnd));
            target.KeepTogether = config.Get("KeepTogether", ReportDefaults.BandKeepTogether);
            // Height goes through Convert, which uses the explicit string-to-Length conversion; an
            // empty or missing element gives Length.Zero.
            target.Height = config.Get("Height", Length.Zero);
            // A missing Visibility element yields a new Visibility rather than null.
            target.Visibility = config.Get("Visibility")?.GetVisibility() ?? new Visibility();
            // Every child of ReportItems is treated as a reference whose Name attribute names a
            // report item, whatever the child's element name.
            var pairs = config.Get("ReportItems").SingleOrEmpty().SelectMany(items => items.Elements(), (items, reference) => new {items, reference});
            // References that do not resolve are skipped, and the others keep their document
            // order; e.g. references A, X, B with no item X give [A, B].
            target.ReportItems = pairs.Select(a => new {a, item = ctx.FindItem(a.reference.GetAttribute("Name"))}).Where(a => a.item != null).Select(a => a.item).ToArray();
        }

        /// <summary>
        /// Header adds RepeatOnNewPage, which AddBandedListHeader writes; the footer variant below
        /// adds PrintAtBottom as well.
        /// </summary>
        private static BandedListHeader ConvertBandedListHeader(this XElement config, ReportLookup ctx)
        {
            var result = new BandedListHeader
            {
                RepeatOnNewPage = config.Get("RepeatOnNewPage", false)
            };
            MapBand(result, ctx, config);
            return result;
        }

        private static BandedListDetails ConvertBandedListDetail(this XElement config, ReportLookup ctx)
        {
            var result = new BandedListDetails();
            MapBand(result, ctx, config);
            return result;
        }

        private static BandedListFooter ConvertBandedListFooter(this XElement config, ReportLookup ctx)
        {
            var result = new BandedListFooter
            {
                RepeatOnNewPage = config.Get("RepeatOnNewPage", false),
                PrintAtBottom = config.Get("PrintAtBottom", ReportDefaults.PrintAtBottom)
            };
            MapBand(result, ctx, config);
            return result;
        }

        /// <summary>
        /// The Name attribute joins the XML group to its grouping and sorting in the lookup; with
        /// no matching sorting an empty SortByCollection is converted, so SortExpressions comes
        /// from an empty collection.
        /// </summary>
        private static BandedListGroup ConvertToBandedListGroup(ReportLookup ctx, XElement config)
        {
            var name = config.GetAttribute("Name");
            var grouping = ctx.FindGrouping(name);
            var sortings = ctx.FindSortBy(name);
            var result = new BandedListGroup
            {
                Header = config.Get("HeaderBand")?.ConvertBandedListHeader(ctx),
                Footer = config.Get("FooterBand")?.ConvertBandedListFooter(ctx),
                Group = CustomReportItemConverter.ConvertGrouping(grouping),
                KeepTogether = config.Get("KeepTogether", false),
                PreventOrphanedHeader = config.Get("PreventOrphanedHeader", ReportDefaults.BandedListPreventOrphanedHeader),
                PreventOrphanedFooter = config.Get("PreventOrphanedFooter", ReportDefaults.BandedListPreventOrphanedFooter),
                SortExpressions = CustomReportItemConverter.ConvertSorting(sortings ?? new SortByCollection()),
                Visibility = config.Get("Visibility")?.GetVisibility() ?? new Visibility()
            };

            // NewSection is taken from the XML, because the writer stores it in the Group element
            // and forces it to false on the data grouping (see AddBandedListGroup).
            result.Group.NewSection = config.Get("NewSection", false);
            return result;
        }

        /// <summary>
        /// The inverse of ToBandedList: grouping and detail data go into CustomData, layout
        /// settings into InnerXml.
        /// </summary>
        internal static CustomReportItem ToCustomReportItem(BandedList bandedList)
        {
            if (bandedList == null) throw new ArgumentNullException(nameof(bandedList));
            var result = new CustomReportItem
            {
                Type = "BandedList",
                CustomData = bandedList.ConvertToCustomData(),
                InnerXml = bandedList.ConvertToInnerXml()
            };
            // Only header and footer band items go into the item's own ReportItems; group and
            // detail band items go into the DataGroupings built by ConvertToCustomData, where
            // ReportLookup finds them again.
            result.AddBandItems(bandedList.Header);
            result.AddBandItems(bandedList.Footer);
            CustomReportItemConverter.ConvertReportItem(result, bandedList);
            result.CustomProperties.AddRange(bandedList.GetCustomProperties());
            return result;
        }

        /// <summary>
        /// Writes ConsumeWhiteSpace only when it differs from the default; a null value is unequal
        /// to the default and its ToString gives an empty string, which is what reaches
        /// AddIfNotNullOrEmpty.
        /// </summary>
        private static CustomPropertyDefinitionCollection GetCustomProperties(this BandedList bandedList)
        {
            var result = new CustomPropertyDefinitionCollection();
            if (bandedList.ConsumeWhiteSpace != ReportDefaults.ConsumeWhiteSpace)
            {
                CustomReportItemMappersExt.AddIfNotNullOrEmpty(result, "ConsumeWhiteSpace", (ExpressionInfo)bandedList.ConsumeWhiteSpace.ToString());
            }

            return result;
        }

        /// <summary>
        /// Null Filters or Groups are treated as empty collections.
        /// </summary>
        private static GrapeCity.QuaveRen.PageReportModel.CustomData ConvertToCustomData(this BandedList bandedList)
        {
            var data = new GrapeCity.QuaveRen.PageReportModel.CustomData
            {
                DataSetName = bandedList.DataSetName
            };
            data.DataSetParameters.AddRange(bandedList.DataSetParameters);

            data.Filters.AddRange(CustomReportItemConverter.ConvertFilters(bandedList.Filters ?? new Filter[0]));

            // groupings always points at the collection the next level goes into; it starts at the
            // row groupings and moves one level deeper for each group.
            var groupings = data.DataRowGroupings;
            foreach (var groupElement in bandedList.Groups ?? new BandedListGroup[0])
            {
                groupings = groupings.AddBandedListGroup(groupElement);
            }

            // The details grouping has no Grouping of its own and is added at the innermost level.
            // Example: groups A and B give DataRowGroupings [A], A.DataGroupings [B],
            // B.DataGroupings [details].
            var group = new DataGrouping();
            group.SetGroupDetails(bandedList.Details);
            groupings.Add(group);

            return data;
        }

        /// <summary>
        /// Adds one DataGrouping for the group and returns that grouping's child collection, so the
        /// caller nests the next group inside it.
        /// </summary>
        private static DataGroupingCollection AddBandedListGroup(this DataGroupingCollection collection, BandedListGroup bandedListGroup)
        {
            Group grouping = bandedListGroup.Group;
            var group = new DataGrouping
            {
                Grouping = CustomReportItemConverter.ConvertGrouping(grouping),
            };
            // NewSection stays false in the data; its real value is kept in the XML Group element
            // and restored by ConvertToBandedListGroup.
            group.Grouping.NewSection = false;
            group.Sorting.AddRange(CustomReportItemConverter.ConvertSorting(bandedListGroup.SortExpressions));
            // Header and footer items of the group are merged into the same grouping's
            // ReportItems, header first.
            group.SetGroupDetails(bandedListGroup.Header);
            group.SetGroupDetails(bandedListGroup.Footer);
            collection.Add(group);
            return group.DataGroupings;
        }

        /// <summary>
        /// A null band or a null item array adds nothing.
        /// </summary>
        private static void SetGroupDetails(this DataGrouping target, BandedListBand band)
        {
            if (band != null)
                target.ReportItems.AddRange(band.ReportItems ?? new ReportItem[0]);
        }

        private static void AddBandItems(this CustomReportItem reportItem, BandedListBand band)
        {
            if (band != null)
                reportItem.ReportItems.AddRange(band.ReportItems ?? new ReportItem[0]);
        }

        /// <summary>
        /// Child elements are written in the order header, footer, groups, details; the reader
        /// finds them by name, so the order does not matter to it.
        /// </summary>
        private static string ConvertToInnerXml(this BandedList bandedList)
        {
            // A null PageBreak is converted using its type's default value.
            var pb = CustomReportItemConverter.ConvertPageBreak(bandedList.PageBreak.GetValueOrDefault());

            var config = new XElement(ns + "BandedListConfig");
            config.SetDefaultElement("PageBreakAtStart", pb.AtStart, ReportDefaults.PageBreakAtStart);
            config.SetDefaultElement("PageBreakAtEnd", pb.AtEnd, ReportDefaults.PageBreakAtEnd);
            config.SetDefaultElement("KeepTogether", bandedList.KeepTogether, false);
            config.SetDefaultElement("PreventOrphanedHeader", bandedList.PreventOrphanedHeader, ReportDefaults.BandedListPreventOrphanedHeader);
            config.SetDefaultElement("PreventOrphanedFooter", bandedList.PreventOrphanedFooter, ReportDefaults.BandedListPreventOrphanedFooter);
            config.SetDefaultElement("NewSection", bandedList.NewSection, false);
            config.SetLength("FixedWidth", bandedList.FixedWidth);
            config.SetLength("FixedHeight", bandedList.FixedHeight);
            config.SetElement("OverflowName", bandedList.OverflowName);

            config.AddBandedListHeader(bandedList.Header);
            config.AddBandedListFooter(bandedList.Footer);
            config.AddBandedListGroups(bandedList.Groups);
            config.AddBandedListDetail(bandedList.Details);
            return config.ToString();
        }

        /// <summary>
        /// Writes the settings MapBand reads back, with item references and optional defaults;
        /// Height is skipped when zero or invalid.
        /// </summary>
        private static void AddBand(this XElement parent, BandedListBand band)
        {
            var pb = CustomReportItemConverter.ConvertPageBreak(band.PageBreak.GetValueOrDefault());

            parent.SetLength("Height", band.Height);
            parent.AddReportItems(band.ReportItems);
            parent.SetDefaultElement("CanGrow", band.CanGrow, ReportDefaults.BandCanGrow);
            parent.SetDefaultElement("CanShrink", band.CanShrink, ReportDefaults.BandCanShrink);
            parent.SetDefaultElement("KeepTogether", band.KeepTogether, ReportDefaults.BandKeepTogether);
            parent.SetDefaultElement("PageBreakAtStart", pb.AtStart, ReportDefaults.PageBreakAtStart);
            parent.SetDefaultElement("PageBreakAtEnd", pb.AtEnd, ReportDefaults.PageBreakAtEnd);
            parent.SetVisibility(band.Visibility);
            // The Style element comes from a new Style, not from the band, and MapBand does not
            // read it back.
            parent.Add(new Style().WriteStyle());
        }

        /// <summary>
        /// Writes references by name only, the items themselves being stored in the custom item or
        /// its groupings; a null or empty array writes no ReportItems element, which reads back as
        /// an empty array.
        /// </summary>
        private static void AddReportItems(this XElement parent, ReportItem[] reportItems)
        {
            if (reportItems == null || reportItems.Length == 0)
                return;
            parent.Add(new XElement(ns + "ReportItems", reportItems.Select(reportItem => new XElement(ns + "ReportItemReference", new XAttribute("Name", reportItem.Name)))));
        }

        private static void AddBandedListHeader(this XElement parent, BandedListHeader header)
        {
            if (header == null)
                return;
            var result = new XElement(ns + "HeaderBand", "");
            AddBand(result, header);
            if (header is BandedListHeader bheader)
                result.SetDefaultElement(nameof(bheader.RepeatOnNewPage), bheader.RepeatOnNewPage, false);
            parent.Add(result);
        }

        private static void AddBandedListDetail(this XElement parent, BandedListDetails details)
        {
            if (details == null)
                return;
            var result = new XElement(ns + "Details");
            AddBand(result, details);
            parent.Add(result);
        }

        private static void AddBandedListFooter(this XElement parent, BandedListFooter footer)
        {
            if (footer == null)
                return;
            var result = new XElement(ns + "FooterBand");
            AddBand(result, footer);
            if (footer is BandedListFooter bfooter)
            {
                result.SetDefaultElement(nameof(bfooter.RepeatOnNewPage), bfooter.RepeatOnNewPage, false);
                // nameof keeps these element names equal to the keys ConvertBandedListFooter
                // reads.
                result.SetDefaultElement(nameof(bfooter.PrintAtBottom), bfooter.PrintAtBottom, ReportDefaults.PrintAtBottom);
            }
            parent.Add(result);
        }

        /// <summary>
        /// A null array writes no Groups element, and an empty array writes an empty one; both read
        /// back as an empty array.
        /// </summary>
        private static void AddBandedListGroups(this XElement parent, BandedListGroup[] groups)
        {
            if (groups == null)
                return;
            var result = new XElement(ns + "Groups", groups.Select(bgroup => bgroup.ConvertGroup()));
            parent.Add(result);
        }

        /// <summary>
        /// Page breaks come from the group's Group model, and NewSection is written here because
        /// AddBandedListGroup clears it in the data.
        /// </summary>
        private static XElement ConvertGroup(this BandedListGroup bandedListGroup)
        {
            var pb = CustomReportItemConverter.ConvertPageBreak(bandedListGroup.Group.PageBreak.GetValueOrDefault());

            // The Name attribute is the key ConvertToBandedListGroup uses to find the grouping and
            // sorting again.
            var result = new XElement(ns + "Group", new XAttribute("Name", bandedListGroup.Group.Name));
            result.SetDefaultElement("PageBreakAtStart", pb.AtStart, ReportDefaults.PageBreakAtStart);
            result.SetDefaultElement("PageBreakAtEnd", pb.AtEnd, ReportDefaults.PageBreakAtEnd);
            result.SetDefaultElement("KeepTogether", bandedListGroup.KeepTogether, false);
            result.SetDefaultElement("PreventOrphanedHeader", bandedListGroup.PreventOrphanedHeader, ReportDefaults.BandedListPreventOrphanedHeader);
            result.SetDefaultElement("PreventOrphanedFooter", bandedListGroup.PreventOrphanedFooter, ReportDefaults.BandedListPreventOrphanedFooter);
            result.SetDefaultElement("NewSection", bandedListGroup.Group.NewSection, false);
            result.AddBandedListHeader(bandedListGroup.Header);
            result.AddBandedListFooter(bandedListGroup.Footer);
            result.SetVisibility(bandedListGroup.Visibility);

            return result;
        }

        private static Style GetStyle(XElement config)
        {
            return new Style
            {
                BackgroundColor = (ExpressionInfo)config.Get("BackgroundColor", string.Empty)
            };
        }

        private static XElement WriteStyle(this Style style)
        {
            return new XElement(ns + "Style",
                new XElement(ns + "BackgroundColor", style.BackgroundColor));
        }

        /// <summary>
        /// Missing children fall back to a parsed "false" for Hidden and an empty ToggleItem, the
        /// same values WriteVisibility leaves out.
        /// </summary>
        private static Visibility GetVisibility(this XElement config)
        {
            return new Visibility
            {
                Hidden = config.Get("Hidden", ExpressionInfo.Parse("false")),
                ToggleItem = config.Get("ToggleItem", string.Empty)
            };
        }

        /// <summary>
        /// Omits each child equal to its GetVisibility fallback and returns null when both are
        /// omitted, so SetVisibility writes no Visibility element.
        /// </summary>
        private static XElement WriteVisibility(Visibility visibility)
        {
            XElement hidden = (visibility.Hidden != ExpressionInfo.Parse("false"))
                ? new XElement(ns + "Hidden", visibility.Hidden)
                : null;

            XElement toggleItem = (visibility.ToggleItem != string.Empty)
                ? new XElement(ns + "ToggleItem", visibility.ToggleItem)
                : null;

            if (hidden == null && toggleItem == null)
                return null;
            
            var result = new XElement(ns + "Visibility");
            if (hidden != null)
                result.Add(hidden);

            if (toggleItem != null)
                result.Add(toggleItem);

            return result;
        }

        /// <summary>
        /// Lets an optional element take part in SelectMany: null becomes an empty sequence instead
        /// of throwing.
        /// </summary>
        private static IEnumerable<T> SingleOrEmpty<T>(this T item) where T : class
        {
            return
                item != null
                    ? new[] { item }
                    : Enumerable.Empty<T>();
        }

        /// <summary>
        /// Matches the attribute by local name; a missing attribute yields string.Empty instead of
        /// null.
        /// </summary>
        private static string GetAttribute(this XElement elem, string name)
        {
            return elem.Attributes().FirstOrDefault(t => t.Name.LocalName == name)?.Value ?? string.Empty;
        }

        /// <summary>
        /// First direct child with the given local name, any namespace, or null if there is none;
        /// only direct children are searched.
        /// </summary>
        private static XElement Get(this XElement root, string name)
        {
            return root.Elements().FirstOrDefault(e => e.Name.LocalName == name);
        }

        /// <summary>
        /// Returns the default when the element is missing; otherwise Convert parses its text.
        /// </summary>
        private static T Get<T>(this XElement root, string path, T defval)
        {
            if (root.Get(path) is XElement element)
                return Convert<T>(element.Value, defval);
            return defval;
        }

        /// <summary>
        /// Empty text gives the default. Enums use Enum.Parse, which throws on unknown names;
        /// Length and ExpressionInfo use their explicit string conversions; any other type goes
        /// through System.Convert.ChangeType, which throws on text it cannot convert.
        /// </summary>
        private static T Convert<T>(string s, T defval)
        {
            if (string.IsNullOrEmpty(s))
                return defval;
            var type = typeof(T);
            if (type.IsEnum)
                return (T)Enum.Parse(type, s);
            if (type == typeof(Length))
                return (T)(object)(Length)s;
            if (type == typeof(ExpressionInfo))
                return (T) (object) (ExpressionInfo) s;
            return (T) System.Convert.ChangeType(s, typeof(T));
        }

        /// <summary>
        /// Writes nothing for null or for a value equal to the default, so reading back through Get
        /// returns the default. Example: KeepTogether true with default false writes a KeepTogether
        /// element with text "true", which bool.TryParse reads back as true.
        /// </summary>
        private static void SetDefaultElement(this XElement parent, string xmlName, bool? prop, bool defaultValue)
        {
            if (!prop.HasValue) return;
            if (prop == defaultValue) return;
            var elem = new XElement(ns + xmlName, prop);
            parent.Add(elem);
        }

        /// <summary>
        /// Zero and invalid lengths are not written; on reading, a missing length becomes
        /// Length.Zero where Convert supplies that default.
        /// </summary>
        private static void SetLength(this XElement parent, string xmlName, Length length)
        {
            if (!length.IsValid || length.Equals(Length.Zero)) return;
            var elem = new XElement(ns + xmlName, length.ToString());
            parent.Add(elem);
        }

        /// <summary>
        /// Writes nothing for a null visibility or for one WriteVisibility reduces to null.
        /// </summary>
        private static void SetVisibility(this XElement parent, Visibility v)
        {
            if (v == null)
                return;
            var elem = WriteVisibility(v);
            if (elem == null) return;
            parent.Add(elem);
        }

        /// <summary>
        /// Null or empty values are not written; OverflowName then reads back as string.Empty.
        /// </summary>
        private static void SetElement(this XElement parent, string xmlName, string value)
        {
            if (string.IsNullOrEmpty(value))
                return;
            var elem = new XElement(ns + xmlName, value);
            parent.Add(elem);
        }
    }
}
