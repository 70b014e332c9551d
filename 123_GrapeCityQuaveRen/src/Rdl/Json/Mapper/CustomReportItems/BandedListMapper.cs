/*
 * Converts a banded list between its design object form and a structured custom report item, in
 * both directions. Reading loads the item's data groupings and report items into a name-keyed
 * Context. It then parses the item's InnerXml configuration and builds header, footer, details and
 * group bands, resolving their report item references and group names through that Context.
 * Writing does the reverse: groups become a chain of nested data groupings ending in a details
 * grouping, and band report items go into those groupings or onto the item itself. Band and list
 * settings go into a BandedListConfig XML string that leaves out values equal to the fallbacks the
 * reader uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using GrapeCity.QuaveRen.Rdl.Design;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.QuaveRen.PageReportModel;
using ApplyParameter = GrapeCity.QuaveRen.PageReportModel.ApplyParameter;

namespace GrapeCity.QuaveRen.Rdl.Json.Mapper.CustomReportItems
{
    /// <summary>
    /// Holds both conversion directions; most XML helpers are extension methods on XElement, so
    /// reads chain from the configuration element.
    /// </summary>
    static class BandedListMapper
    {
        /// <summary>
        /// Namespace given to every element the writer creates; the reader matches element names by
        /// local name only, so it also reads unqualified XML.
        /// </summary>
        static readonly XNamespace BandedListConfigNS = "http://schemas.datadynamics.com/reporting/2005/02/reportdefinition";

        /// <summary>
        /// Name-keyed lookup tables built once per read, so band and group XML can refer to report
        /// items, groupings and sortings by name.
        /// </summary>
        class Context
        {
            private readonly CustomReportItem Source;
            private readonly IDictionary<string, PageReportModel.ReportItem> ReportItems;
            private readonly IDictionary<string, Grouping> Groupings;
            private readonly IDictionary<string, SortByCollection> Sortings;

            public Context(CustomReportItem source)
            {
                Source = source;
                // The grouping tree is flattened with its nested DataGroupings, so groupings at
                // any depth feed the lookups below.
                var dataGroupings = source.CustomData.DataRowGroupings.Flatten(g => g.DataGroupings);
                // ToDictionary throws ArgumentException if two report items held by groupings
                // share a name.
                var reportItems = dataGroupings.SelectMany(g => g.ReportItems).ToDictionary(t=>t.Name, t=>t);
                // Items held by groupings win; item-level report items are added only when no
                // grouping item has the same name. Header and footer items, which the writer
                // stores on the item itself, are found through this second part.
                ReportItems = reportItems.Values.Concat(source.ReportItems.Where(t => !reportItems.ContainsKey(t.Name))).ToDictionary(t => t.Name, t => t);
                // Keyed by grouping name, which must be unique across the whole flattened tree or
                // ToDictionary throws.
                Groupings = dataGroupings.ToDictionary(dg => dg.Grouping.Name, dg => dg.Grouping);
                // Uses the same keys as Groupings, so one group name finds both its grouping and
                // its sort order.
                Sortings = dataGroupings.ToDictionary(dg => dg.Grouping.Name, dg => dg.Sorting);
            }

            /// <summary>
            /// Unknown names give null; MakeBand drops such references.
            /// </summary>
            public PageReportModel.ReportItem FindItem(string name) => ReportItems.TryGetValue(name, out var v) ? v : null;

            public Grouping FindGrouping(string groupName) => Groupings.TryGetValue(groupName, out var v) ? v : null;

            public SortByCollection FindSortBy(string groupName) => Sortings.TryGetValue(groupName, out var v) ? v : null;
        }


        #region Converting from strucured type


        /// <summary>
        /// Reads a structured banded list: design settings come from the InnerXml configuration,
        /// data settings from CustomData, and groups and bands from child elements resolved through
        /// a Context.
        /// </summary>
        internal static Design.BandedList Convert(CustomReportItem bandedList)
        {
            if (bandedList == null) { throw new ArgumentNullException(nameof(bandedList)); }

            var ctx = new Context(bandedList);
            // InnerXml must be well-formed XML; XElement.Parse throws otherwise.
            var root = XElement.Parse(bandedList.InnerXml);
            // The configuration may be the root element itself or a direct child of it named
            // BandedListConfig, matched without regard to namespace.
            var config = root.Name.LocalName == "BandedListConfig" ? root : root.At("BandedListConfig");

            // The top-level page break is read only from the PageBreakAtStart and PageBreakAtEnd
            // flags, which is how MakeInnerXml writes it; bands use MakePageBreak instead. Missing
            // HeaderBand, FooterBand or Details elements leave those bands null.
            var result = new Design.BandedList
            {
                // common props of ReportItem and CustomReportItem are handled in ConvertReportItem


                PageBreak = MapHelper.ConvertPageBreak(
                    config.ParseBoolNode("PageBreakAtStart", Defaults.PageBreakAtStart),
                    config.ParseBoolNode("PageBreakAtEnd", Defaults.PageBreakAtEnd)),
                NewPage = config.ValueOf("NewPage", StartNewPage.Next),
                NewSection = config.ParseBoolNode("NewSection", false),
                PreventOrphanedHeader = config.ParseBoolNode("PreventOrphanedHeader", Defaults.BandedListPreventOrphanedHeader),
                PreventOrphanedFooter = config.ParseBoolNode("PreventOrphanedFooter", Defaults.BandedListPreventOrphanedFooter),
                Filters = MapHelper.ConvertFilters(bandedList.CustomData.Filters),
                DataSetName = bandedList.CustomData.DataSetName,
                DataElementName = bandedList.DataElementName,
                FixedWidth = config.ParseNullableLength("FixedWidth"),
                FixedHeight = config.ParseNullableLength("FixedHeight"),
                OverflowName = config.ValueOf("OverflowName", string.Empty),
                Header = config.At("HeaderBand")?.MakeHeader(ctx),
                Footer = config.At("FooterBand")?.MakeFooter(ctx),
                Details = config.At("Details")?.MakeDetails(ctx),
            };

            // Runs after the initializer and before KeepTogether is assigned, so the
            // configuration's KeepTogether is the value the result ends with.
            MapHelper.ConvertReportItem(result, bandedList);

            result.KeepTogether = config.ParseBoolNode("KeepTogether", false);

            result.DataSetParameters.AddRange(bandedList.CustomData.DataSetParameters);

            // When the custom property is absent the result is null rather than the default, since
            // the null-conditional stops before ToBoolean runs.
            result.ConsumeWhiteSpace = bandedList.CustomProperties["ConsumeWhiteSpace"]?.Value.ToBoolean(Defaults.ConsumeWhiteSpace);

            // AsEnumerable turns a missing Groups element into an empty sequence, so a list
            // without groups gets an empty array, not null. Each child element becomes a group in
            // document order.
            result.Groups =
                (from groups in AsEnumerable(config.At("Groups"))
                from e in groups.Elements()
                select MakeBandedListGroup(ctx, e)).ToArray();

            return result;
        }

        /// <summary>
        /// A missing element yields the Length made from a null string; otherwise the element's
        /// text is converted to Length.
        /// </summary>
        private static Length ParseNullableLength(this XElement config, string name)
        {
            var length = config.At(name);
            return length == null ? (Length)(string)null : (Length)length.Value;
        }

        /// <summary>
        /// Falls back to defaultValue both when the element is missing and when its text is not a
        /// bool; bool.TryParse ignores case, so "True" and "true" both parse, while "yes" gives the
        /// default.
        /// </summary>
        private static bool ParseBoolNode(this XElement config, string name, bool defaultValue)
        {
            var length = config.At(name);
            if (length == null)
                return defaultValue;

            return bool.TryParse(length.Value, out var result) ? result : defaultValue;
        }

        /// <summary>
        /// A nested PageBreak element takes precedence and supplies BreakLocation, None when that
        /// child is absent; without it the start and end flags are combined through
        /// MapHelper.ConvertPageBreak.
        /// </summary>
        private static BreakLocation? MakePageBreak(this XElement config)
        {
            var pagebreak = config.At("PageBreak");
            if (pagebreak != null)
                return pagebreak.ValueOf("BreakLocation", BreakLocation.None);

            return MapHelper.ConvertPageBreak(
                config.ParseBoolNode("PageBreakAtStart", Defaults.PageBreakAtStart),
                config.ParseBoolNode("PageBreakAtEnd", Defaults.PageBreakAtEnd));
        }

        /// <summary>
        /// Fills the settings shared by header, footer and details bands; MakeHeader and MakeFooter
        /// set their own extras first and then call this.
        /// </summary>
        static void MakeBand(BandedListBand target, Context ctx, XElement config)
        {
            target.CanGrow = config.ParseBoolNode("CanGrow", Defaults.BandCanGrow);
            target.CanShrink = config.ParseBoolNode("CanShrink", Defaults.BandCanShrink);
            target.PageBreak = config.MakePageBreak();
            // NewPage lives inside PageBreak: with that element present but no NewPage child it
            // reads Next, and with no PageBreak element it falls back to the enum's default value.
            target.NewPage = config.At("PageBreak")?.ValueOf("NewPage", StartNewPage.Next) ?? default(StartNewPage);
            target.KeepTogether = config.ParseBoolNode("KeepTogether", Defaults.BandKeepTogether);
            // Height defaults to zero, the value AddLengthNode leaves out when writing.
            target.Height = config.ValueOf("Height", Length.Zero);
            // Missing Visibility or Action elements give fresh objects rather than null.
            target.Visibility = config.At("Visibility")?.MakeVisibility() ?? new Visibility();
            target.Action = config.At("Action")?.MakeAction() ?? new Design.Action();
            // Each child of ReportItems is treated as a reference through its Name attribute; the
            // item itself comes from the Context, and a name it cannot find is skipped, so a band
            // can end up with fewer items than references.
            target.ReportItems =
                (from items in AsEnumerable(config.At("ReportItems"))
                from reference in items.Elements()
                let item = ctx.FindItem(reference.Attr("Name"))
                where item != null
                select item).ToArray();
        }

        /// <summary>
        /// RepeatOnNewPage is the header's own setting, set before the shared band settings.
        /// </summary>
        private static BandedListHeader MakeHeader(this XElement config, Context ctx)
        {
            var result = new BandedListHeader
            {
                RepeatOnNewPage = config.ParseBoolNode("RepeatOnNewPage", false),
            };
            MakeBand(result, ctx, config);
            return result;
        }

        private static BandedListDetails MakeDetails(this XElement config, Context ctx)
        {
            var result = new BandedListDetails();
            MakeBand(result, ctx, config);
            return result;
        }
        /// <summary>
        /// The footer adds RepeatOnNewPage and PrintAtBottom to the shared band settings.
        /// </summary>
        private static BandedListFooter MakeFooter(this XElement config, Context ctx)
        {
            var result = new BandedListFooter
            {
                RepeatOnNewPage = config.ParseBoolNode("RepeatOnNewPage", false),
                PrintAtBottom = config.ParseBoolNode("PrintAtBottom", Defaults.PrintAtBottom),
            };
            MakeBand(result, ctx, config);
            return result;
        }

        /// <summary>
        /// The group's Name attribute links the XML group to its grouping and sort order in
        /// CustomData; a missing sorting becomes an empty collection before conversion.
        /// </summary>
        private static BandedListGroup MakeBandedListGroup(Context ctx, XElement config)
        {
            var name = config.Attr("Name");
            var source = ctx.FindGrouping(name);
            var sorting = ctx.FindSortBy(name);

            var result = new BandedListGroup
            {
                Header = config.At("HeaderBand")?.MakeHeader(ctx),
                Footer = config.At("FooterBand")?.MakeFooter(ctx),
                Group = MapHelper.ConvertGrouping(source),
                KeepTogether = config.ParseBoolNode("KeepTogether", false),
                PreventOrphanedHeader = config.ParseBoolNode("PreventOrphanedHeader", Defaults.BandedListPreventOrphanedHeader),
                PreventOrphanedFooter = config.ParseBoolNode("PreventOrphanedFooter", Defaults.BandedListPreventOrphanedFooter),
                SortExpressions = MapHelper.ConvertSorting(sorting ?? new SortByCollection()),
                Visibility = config.At("Visibility")?.MakeVisibility() ?? new Visibility(),
            };
            // NewSection is kept in the XML only, because MakeDataGrouping writes the structured
            // grouping with NewSection false; it is therefore applied after the grouping is
            // converted.
            result.Group.NewSection = config.ParseBoolNode("NewSection", false);
            return result;
        }

        #endregion

        #region Converting to strucured type


        /// <summary>
        /// Writes a design banded list as a structured custom report item of type BandedList, with
        /// data in CustomData and design settings serialized into InnerXml.
        /// </summary>
        internal static CustomReportItem Convert(Design.BandedList bandedList)
        {
            if (bandedList == null) { throw new ArgumentNullException(nameof(bandedList)); }

            var result = new CustomReportItem
            {
                Type = "BandedList",
                CustomData = MakeCustomData(bandedList),
                InnerXml = MakeInnerXml(bandedList),
            };

            // Header and footer items go on the item itself, while details and group band items go
            // into the data groupings built by MakeCustomData; the reader's Context merges both
            // places by name.
            AddReportItemsToCustomReportItem(result, bandedList.Header);
            AddReportItemsToCustomReportItem(result, bandedList.Footer);

            MapHelper.ConvertReportItem(result, bandedList);
            // Custom properties are added after the common conversion, so ConsumeWhiteSpace is
            // appended to whatever that conversion leaves.
            result.CustomProperties.AddRange(MakeCustomProperties(bandedList));

            return result;
        }

        private static CustomPropertyDefinitionCollection MakeCustomProperties(Design.BandedList bandedList)
        {
            var collection = new CustomPropertyDefinitionCollection();

            // ConsumeWhiteSpace is nullable: a null value differs from the default and enters
            // here, but its ToString is empty, so AddIfNotNullOrEmpty skips it. Only an explicit
            // value other than the default gets written.
            if (bandedList.ConsumeWhiteSpace != Defaults.ConsumeWhiteSpace)
            {
                collection.AddIfNotNullOrEmpty("ConsumeWhiteSpace", bandedList.ConsumeWhiteSpace.ToString());
            }

            return collection;
        }

        private static CustomData MakeCustomData(Design.BandedList bandedList)
        {
            var result = new CustomData()
            {
                DataSetName = bandedList.DataSetName,

            };
            result.DataSetParameters.AddRange(bandedList.DataSetParameters);
            // Null filters become an empty array before conversion.
            result.Filters.AddRange(MapHelper.ConvertFilters(bandedList.Filters ?? new Design.Filter[] { }));

            // parentGroup is the collection that receives the next level; each MakeDataGrouping
            // call returns the child collection of the grouping it added, so groups nest in order.
            // For groups Region then City the tree is Region, containing City, containing the
            // details grouping.
            var parentGroup = result.DataRowGroupings;

            foreach (var group in bandedList.Groups)
            {
                parentGroup = MakeDataGrouping(parentGroup, group);
            }

            // The details grouping gets no Grouping and always sits at the innermost level,
            // holding the details band items.
            var detailsGrouping = new DataGrouping();

            AddReportItemsToDataGrouping(detailsGrouping, bandedList.Details);

            parentGroup.Add(detailsGrouping);

            return result;
        }

        /// <summary>
        /// Adds one grouping for a group to the given collection and returns that grouping's child
        /// collection, which becomes the parent of the next group.
        /// </summary>
        private static DataGroupingCollection MakeDataGrouping(DataGroupingCollection collection, Design.BandedListGroup bandedListGroup)
        {
            var @group = bandedListGroup.Group;

            var dataGrouping = new DataGrouping()
            {
                Grouping = MapHelper.ConvertGrouping(@group),
            };
            // NewSection is written to the group XML by MakeGroupXml instead, and the reader
            // restores it from there.
            dataGrouping.Grouping.NewSection = false;
            dataGrouping.Sorting.AddRange(MapHelper.ConvertSorting(bandedListGroup.SortExpressions));
            // A group's header and footer items are stored together in that group's grouping.
            AddReportItemsToDataGrouping(dataGrouping, bandedListGroup.Header);
            AddReportItemsToDataGrouping(dataGrouping, bandedListGroup.Footer);
            collection.Add(dataGrouping);

            return dataGrouping.DataGroupings;
        }

        /// <summary>
        /// A null band or a null item array adds nothing.
        /// </summary>
        private static void AddReportItemsToDataGrouping(DataGrouping target, BandedListBand band)
        {
            if (band == null)
                return;

            target.ReportItems.AddRange(band.ReportItems ?? new PageReportModel.ReportItem[] { });
        }

        private static void AddReportItemsToCustomReportItem(CustomReportItem reportItem, BandedListBand band)
        {
            if (band == null)
                return;

            reportItem.ReportItems.AddRange(band.ReportItems ?? new PageReportModel.ReportItem[] { });
        }

        /// <summary>
        /// Builds the BandedListConfig element that the reading Convert parses back; each value
        /// equal to the reader's fallback is left out, so a list with default settings yields an
        /// almost empty element.
        /// </summary>
        private static string MakeInnerXml(Design.BandedList bandedList)
        {
            // A null PageBreak becomes the enum's default value and is written as start and end
            // flags, the only page break form the top-level reader looks at.
            var bl = bandedList.PageBreak.GetValueOrDefault();
            var breakConverted = MapHelper.ConvertPageBreak(bl);

            var config = new XElement(BandedListConfigNS + "BandedListConfig");

            AddBoolNodeIfNotDefault(config, "PageBreakAtStart", breakConverted.AtStart, Defaults.PageBreakAtStart);
            AddBoolNodeIfNotDefault(config, "PageBreakAtEnd", breakConverted.AtEnd, Defaults.PageBreakAtEnd);
            config.AddNewPage(bandedList.NewPage);
            config.AddBoolNodeIfNotDefault("KeepTogether", bandedList.KeepTogether, false);
            config.AddBoolNodeIfNotDefault("PreventOrphanedHeader", bandedList.PreventOrphanedHeader, Defaults.BandedListPreventOrphanedHeader);
            config.AddBoolNodeIfNotDefault("PreventOrphanedFooter", bandedList.PreventOrphanedFooter, Defaults.BandedListPreventOrphanedFooter);
            config.AddBoolNodeIfNotDefault("NewSection", bandedList.NewSection, false);
            config.AddLengthNode("FixedWidth", bandedList.FixedWidth);
            config.AddLengthNode("FixedHeight", bandedList.FixedHeight);
            config.AddStringNode("OverflowName", bandedList.OverflowName);
            // Element order does not affect reading, since the reader looks children up by local
            // name.
            AddHeaderXml(config, bandedList.Header);
            AddFooterXml(config, bandedList.Footer);
            AddGroupsXml(config, bandedList.Groups);
            AddDetailsXml(config, bandedList.Details);

            return config.ToString();
        }

        /// <summary>
        /// Writes the settings shared by every band type, mirroring MakeBand on the reading side.
        /// </summary>
        private static void AddCommonBandProps(XElement parent, Design.BandedListBand band)
        {
            parent.AddLengthNode("Height", band.Height);
            AddReportItemsXml(parent, band.ReportItems);
            parent.AddBoolNodeIfNotDefault("CanGrow", band.CanGrow, Defaults.BandCanGrow);
            parent.AddBoolNodeIfNotDefault("CanShrink", band.CanShrink, Defaults.BandCanShrink);
            parent.AddBoolNodeIfNotDefault("KeepTogether", band.KeepTogether, Defaults.BandKeepTogether);
            parent.AddPageBreak(band.PageBreak, band.NewPage);
            parent.AddVisibilityNode(band.Visibility);
            parent.AddActionNode(band.Action);
            // The Style element is built from a new Style rather than from the band, so it carries
            // no band-specific value.
            parent.Add(MakeStyle(new Style()));
        }

        /// <summary>
        /// Next is the reader's fallback, so it is left out along with null.
        /// </summary>
        private static void AddNewPage(this XElement parent, StartNewPage? newPage)
        {
            if (newPage != null && newPage != StartNewPage.Next)
                parent.AddStringNode("NewPage", newPage.ToString());
        }

        /// <summary>
        /// Without a break location nothing is written, NewPage included, because NewPage is nested
        /// in the PageBreak element; the reader then uses the enum default for NewPage.
        /// </summary>
        private static void AddPageBreak(this XElement parent, BreakLocation? breakLocation, StartNewPage? newPage)
        {
            if (breakLocation == null || breakLocation == BreakLocation.None)
                return;

            var pagebreak = new XElement(BandedListConfigNS + "PageBreak");
            pagebreak.AddStringNode("BreakLocation", breakLocation.ToString());
            pagebreak.AddNewPage(newPage);
            parent.Add(pagebreak);
        }

        /// <summary>
        /// Only names are written; the items themselves travel through CustomData or the item's
        /// ReportItems.
        /// </summary>
        private static void AddReportItemsXml(XElement parent, PageReportModel.ReportItem[] reportItems)
        {
            if (reportItems == null || reportItems.Length <= 0)
                return;

            parent.Add(new XElement(BandedListConfigNS + "ReportItems",
                reportItems.Select(reportItem =>
                    new XElement(BandedListConfigNS + "ReportItemReference", new XAttribute("Name", reportItem.Name))
                )));
        }

        private static void AddHeaderXml(XElement parent, BandedListHeader header)
        {
            if (header == null)
                return;

            // The empty string content makes the element serialize with separate start and end
            // tags even when no settings follow.
            var headerElt = new XElement(BandedListConfigNS + "HeaderBand", "");
            AddCommonBandProps(headerElt, header);
            headerElt.AddBoolNodeIfNotDefault("RepeatOnNewPage", header.RepeatOnNewPage, false);
            parent.Add(headerElt);
        }

        private static void AddDetailsXml(XElement parent, BandedListDetails details)
        {
            if (details == null)
                return;

            var detailsElt = new XElement(BandedListConfigNS + "Details");
            AddCommonBandProps(detailsElt, details);
            parent.Add(detailsElt);
        }

        private static void AddFooterXml(XElement parent, BandedListFooter footer)
        {
            if (footer == null)
                return;

            var footerElt = new XElement(BandedListConfigNS + "FooterBand");
            AddCommonBandProps(footerElt, footer);
            footerElt.AddBoolNodeIfNotDefault("RepeatOnNewPage", footer.RepeatOnNewPage, false);
            footerElt.AddBoolNodeIfNotDefault("PrintAtBottom", footer.PrintAtBottom, Defaults.PrintAtBottom);
            parent.Add(footerElt);
        }

        /// <summary>
        /// A null array writes no Groups element and an empty array writes an empty one; both read
        /// back as an empty group array.
        /// </summary>
        private static void AddGroupsXml(XElement parent, BandedListGroup[] groups)
        {
            if (groups == null)
                return;

            var groupsElt = new XElement(BandedListConfigNS + "Groups",
                groups.Select(bgroup => MakeGroupXml(bgroup)));

            parent.Add(groupsElt);
        }

        private static XElement MakeGroupXml(BandedListGroup bandedListGroup)
        {
            // The Name attribute is the key the reader uses to find this group's grouping and
            // sorting in CustomData, so it must match Group.Name there.
            var group = new XElement(BandedListConfigNS + "Group", new XAttribute("Name", bandedListGroup.Group.Name));
            group.AddPageBreak(bandedListGroup.Group.PageBreak, bandedListGroup.Group.NewPage);
            group.AddBoolNodeIfNotDefault("KeepTogether", bandedListGroup.KeepTogether, false);
            group.AddBoolNodeIfNotDefault("PreventOrphanedHeader", bandedListGroup.PreventOrphanedHeader, Defaults.BandedListPreventOrphanedHeader);
            group.AddBoolNodeIfNotDefault("PreventOrphanedFooter", bandedListGroup.PreventOrphanedFooter, Defaults.BandedListPreventOrphanedFooter);
            // NewSection is carried here because the structured grouping always stores false.
            group.AddBoolNodeIfNotDefault("NewSection", bandedListGroup.Group.NewSection, false);
            AddHeaderXml(group, bandedListGroup.Header);
            AddFooterXml(group, bandedListGroup.Footer);
            group.AddVisibilityNode(bandedListGroup.Visibility);

            return group;
        }

        /// <summary>
        /// Reads only the background color, empty when missing.
        /// </summary>
        private static Style MakeStyle(XElement config)
        {
            return new Style()
            {
                BackgroundColor = config.ValueOf("BackgroundColor", string.Empty),
            };
        }

        private static XElement MakeStyle(Style style)
        {
            var result = new XElement(BandedListConfigNS + "Style",
                new XElement(BandedListConfigNS + "BackgroundColor", style.BackgroundColor)
            );
            return result;
        }

        /// <summary>
        /// Hidden defaults to the expression false and ToggleItem to an empty string; the writing
        /// MakeVisibility leaves out exactly these values.
        /// </summary>
        private static Visibility MakeVisibility(this XElement config)
        {
            return new Visibility()
            {
                Hidden = config.ValueOf("Hidden", ExpressionInfo.Parse("false")),
                ToggleItem = config.ValueOf("ToggleItem", string.Empty),
            };
        }

        /// <summary>
        /// Returns null when Hidden is the false expression and ToggleItem is empty, so
        /// AddVisibilityNode writes nothing for default visibility.
        /// </summary>
        private static XElement MakeVisibility(Visibility visibility)
        {
            var hidden = visibility.Hidden == ExpressionInfo.Parse("false") ? null
                                : new XElement(BandedListConfigNS + "Hidden", visibility.Hidden);
            var toggleitem = visibility.ToggleItem == string.Empty ? null
                                : new XElement(BandedListConfigNS + "ToggleItem", visibility.ToggleItem);
            if (hidden != null || toggleitem != null)
            {
                var result = new XElement(BandedListConfigNS + "Visibility");

                if (hidden != null) { result.Add(hidden); }
                if (toggleitem != null) { result.Add(toggleitem); }

                return result;
            }

            return null;
        }

        /// <summary>
        /// Sub-actions whose elements are missing stay null; bookmark and hyperlink fall back to
        /// empty strings.
        /// </summary>
        private static Design.Action MakeAction(this XElement config)
        {
            return new Design.Action()
            {
                BookmarkLink = config.ValueOf("BookmarkLink", string.Empty),
                Drillthrough = config.At("Drillthrough")?.MakeDrillthrough(),
                Hyperlink = config.ValueOf("Hyperlink", string.Empty),
                Slice = config.At("Slice")?.MakeSliceAction(),
                ApplyParameters = config.At("ApplyParameters")?.MakeApplyParametersAction()
            };
        }

        /// <summary>
        /// Returns null when no Parameters child exists. Each child needs an unqualified Name
        /// attribute or it is dropped; a missing Value becomes the empty expression, and a Type
        /// that does not parse, ignoring case, becomes the enum's zero value.
        /// </summary>
        private static Design.ApplyParameters MakeApplyParametersAction(this XElement element)
        {
            var unwrappedParameters = element.At("Parameters");
            if (unwrappedParameters == null)
                return null;

            var parameters = unwrappedParameters.Elements()
                .Select(slicer =>
                {
                    var name = slicer.Attribute("Name")?.Value;
                    if (name == null)
                        return null;

                    var value = slicer.At("Value")?.Value;
                    var type = slicer.At("Type")?.Value;

                    return new ApplyParameter
                    {
                        Name = name,
                        Value = value == null ? ExpressionInfo.EmptyString : ExpressionInfo.FromString(value),
                        Type = Enum.TryParse<PageReportModel.ApplyParameterType>(type, true, out var castedType) ? Enum.ToObject(typeof(PageReportModel.ApplyParameterType), castedType) as PageReportModel.ApplyParameterType? ?? 0 : 0
                    };
                })
                .Where(x => x != null).ToArray();

            return new Design.ApplyParameters
            {
                Parameters = parameters
            };
        }

        /// <summary>
        /// Same shape as MakeApplyParametersAction: no Slicers child gives null, nameless slicers
        /// are dropped, and a Type of "value" or "Value" both parse because case is ignored.
        /// </summary>
        private static Design.Slice MakeSliceAction(this XElement element)
        {
            var unwrappedSlicers = element.At("Slicers");
            if (unwrappedSlicers == null)
                return null;

            var slicers = unwrappedSlicers.Elements()
                .Select(slicer =>
                {
                    var name = slicer.Attribute("Name")?.Value;
                    if (name == null)
                        return null;

                    var value = slicer.At("Value")?.Value;
                    var type = slicer.At("Type")?.Value;

                    return new PageReportModel.Slicer()
                    {
                        Name = name,
                        Value = value == null ? ExpressionInfo.EmptyString : ExpressionInfo.FromString(value),
                        Type = Enum.TryParse<SliceType>(type, true, out var castedType) ? Enum.ToObject(typeof(SliceType), castedType) as SliceType? ?? 0 : 0
                    };
                })
                .Where(x => x != null);

            return new Design.Slice() { Slicers = slicers.ToArray() };
        }

        /// <summary>
        /// Returns null only when bookmark, drillthrough report name and hyperlink are each null or
        /// empty, there are no slicers, and the parameter array exists with length zero;
        /// x?.IsEmptyString != false is true for both null and empty.
        /// </summary>
        private static XElement MakeAction(Design.Action action)
        {
            if (action?.BookmarkLink?.IsEmptyString != false &&
                action?.Drillthrough?.ReportName?.IsEmptyString != false &&
                action?.Hyperlink?.IsEmptyString != false &&
                (action?.Slice?.Slicers?.Length ?? 0) == 0 && action?.ApplyParameters?.Parameters?.Length == 0)
                return null;

            var result = new XElement(BandedListConfigNS + "Action");
            // Each part is written only when it has content, so the Action element may hold just
            // some of them.
            result.AddExressionNode("BookmarkLink", action.BookmarkLink);
            AddDrillthrough(result, action.Drillthrough);
            result.AddExressionNode("Hyperlink", action.Hyperlink);
            AddSliceAction(result, action.Slice);
            AddApplyParametersAction(result, action.ApplyParameters);
            return result;
        }

        /// <summary>
        /// Mirrors MakeApplyParametersAction: parameters sit in a Parameters element inside
        /// ApplyParameters.
        /// </summary>
        private static void AddApplyParametersAction(XElement el, Design.ApplyParameters action)
        {
            if (action == null || action.Parameters.Length == 0)
                return;

            var applyParameterElt = new XElement(BandedListConfigNS + "ApplyParameters");
            var parametersElt = new XElement(BandedListConfigNS + "Parameters");
            applyParameterElt.Add(parametersElt);
            foreach (var parameter in action.Parameters)
            {
                parametersElt.Add(MakeApplyParameterElt(parameter));
            }

            el.Add(applyParameterElt);
        }

        /// <summary>
        /// Value is left out when empty and Type when Literal; the reader turns a missing Value
        /// into the empty expression.
        /// </summary>
        private static XElement MakeApplyParameterElt(ApplyParameter parameter)
        {
            var result = new XElement(BandedListConfigNS + "Parameter");
            result.SetAttributeValue("Name", parameter.Name);

            if (parameter.Value != ExpressionInfo.EmptyString)
                result.SetElementValue(BandedListConfigNS + "Value", parameter.Value);
            if (parameter.Type != PageReportModel.ApplyParameterType.Literal)
                result.SetElementValue(BandedListConfigNS + "Type", parameter.Type.ToString());

            return result;
        }

        private static void AddSliceAction(XElement el, Design.Slice sliceAction)
        {
            if (sliceAction == null || sliceAction.Slicers.Length == 0)
                return;

            var sliceElt = new XElement(BandedListConfigNS + "Slice");
            var slicersElt = new XElement(BandedListConfigNS + "Slicers");
            sliceElt.Add(slicersElt);
            foreach (var slicer in sliceAction.Slicers)
            {
                slicersElt.Add(MakeSlicerElt(slicer));
            }

            el.Add(sliceElt);
        }

        /// <summary>
        /// Value is left out when empty and Type when it equals SliceType.Value.
        /// </summary>
        private static XElement MakeSlicerElt(PageReportModel.Slicer slicer)
        {
            var result = new XElement(BandedListConfigNS + "Slicer");
            result.SetAttributeValue("Name", slicer.Name);

            if (slicer.Value != ExpressionInfo.EmptyString)
                result.SetElementValue(BandedListConfigNS + "Value", slicer.Value);
            if (slicer.Type != SliceType.Value)
                result.SetElementValue(BandedListConfigNS + "Type", slicer.Type.ToString());

            return result;
        }

        /// <summary>
        /// Each child of Parameters becomes a parameter, and a missing Parameters element gives an
        /// empty array; ReportName defaults to an empty string.
        /// </summary>
        private static Design.Drillthrough MakeDrillthrough(this XElement config)
        {
            return new Design.Drillthrough
            {
                Parameters =
                    AsEnumerable(config.At("Parameters"))
                    .SelectMany(
                        m => m.Elements(), (parameter, p) => p
                    )
                    .Select(p => MakeParameter(p))
                    .ToArray(),
                ReportName = config.ValueOf("ReportName", string.Empty),
            };
        }

        /// <summary>
        /// A drillthrough is written only when it has a non-empty report name; otherwise its
        /// parameters are dropped with it.
        /// </summary>
        private static void AddDrillthrough(XElement parent, Design.Drillthrough drillthrough)
        {
            if (drillthrough?.ReportName?.IsEmptyString != false)
                return;

            var result = new XElement(BandedListConfigNS + "Drillthrough");
            AddParameters(result, drillthrough.Parameters);
            result.AddExressionNode("ReportName", drillthrough.ReportName);
            parent.Add(result);
        }

        /// <summary>
        /// Name comes from the attribute matched by local name, empty if missing; Omit defaults to
        /// the false expression and Value to an empty string.
        /// </summary>
        private static Design.Parameter MakeParameter(this XElement config)
        {
            return new Design.Parameter()
            {
                ParameterName = config.Attr("Name"),
                Omit = config.ValueOf("Omit", ExpressionInfo.Parse("false")),
                Value = config.ValueOf("Value", string.Empty),
            };
        }

        private static void AddParameters(XElement parent, Design.Parameter[] parameters)
        {
            if (parameters == null || parameters.Length <= 0)
                return;

            // Only the first parameter's name is checked: if it is null or empty the whole list is
            // left out.
            if (string.IsNullOrEmpty(parameters[0].ParameterName))
                return;

            // MakeParameter can return null, and LINQ to XML ignores null content, so such
            // parameters vanish from the output.
            var parametersElt = new XElement(BandedListConfigNS + "Parameters",
                from bparam in parameters
                select MakeParameter(bparam));

            parent.Add(parametersElt);
        }

        /// <summary>
        /// A parameter is written only if it has a non-empty Omit other than false, or a non-empty
        /// Value; one with only a name yields null. For example, Omit false with an empty Value
        /// writes nothing.
        /// </summary>
        private static XElement MakeParameter(Design.Parameter parameter)
        {
            var omit = parameter.Omit == null || parameter.Omit.Expression.Length <= 0 ||
                       parameter.Omit == ExpressionInfo.Parse("false") ? null
                                : new XElement(BandedListConfigNS + "Omit", parameter.Omit);
            var value = parameter.Value == string.Empty ? null
                                : new XElement(BandedListConfigNS + "Value", parameter.Value);
            if (omit != null || value != null)
            {
                var paramElt = new XElement(BandedListConfigNS + "Parameter",
                           new XAttribute("Name", parameter.ParameterName));


                if (omit != null) { paramElt.Add(omit); }
                if (value != null) { paramElt.Add(value); }

                return paramElt;
            }
            return null;
        }

        #endregion

        #region Utils

        /// <summary>
        /// Wraps a possibly null item as a zero- or one-element sequence, letting query expressions
        /// skip missing XML elements.
        /// </summary>
        private static IEnumerable<T> AsEnumerable<T>(this T item) where T : class
        {
            return item == null ? Enumerable.Empty<T>() : new[] { item };
        }

        /// <summary>
        /// Matches by local name, so namespaced attributes are found too; a missing attribute gives
        /// an empty string, not null.
        /// </summary>
        private static string Attr(this XElement elem, string name)
        {
            return elem.Attributes().FirstOrDefault(t => t.Name.LocalName == name)?.Value ?? string.Empty;
        }

        /// <summary>
        /// Searches direct children only and ignores namespace, returning the first match or null.
        /// </summary>
        private static XElement At(this XElement root, string name)
        {
            return root.Elements().FirstOrDefault(e => e.Name.LocalName == name);
        }

        /// <summary>
        /// Missing elements and empty text both yield defval.
        /// </summary>
        private static T ValueOf<T>(this XElement root, string path, T defval)
        {
            var node = root.At(path);

            return node != null ? Coerce(node.Value, defval) : defval;
        }

        /// <summary>
        /// Converts element text to T. Enums use Enum.Parse, which is case-sensitive here and
        /// throws for an unknown name, so "next" fails where "Next" works. Length and
        /// ExpressionInfo use their explicit string conversions, and any other type goes through
        /// Convert.ChangeType, which throws FormatException on text it cannot parse.
        /// </summary>
        private static T Coerce<T>(string s, T defval)
        {
            if (string.IsNullOrEmpty(s))
                return defval;

            Type t = typeof(T);

            if (t.IsEnum)
            {
                return (T)Enum.Parse(t, s);
            }

            if (t == typeof(Length))
            {
                return (T)(object)(Length)s;
            }

            if (t == typeof(ExpressionInfo))
            {
                return (T)(object)(ExpressionInfo)s;
            }

            return (T)System.Convert.ChangeType(s, typeof(T));
        }

        /// <summary>
        /// Leaves out null and default values, which ParseBoolNode restores from the same default;
        /// a written bool serializes as lowercase true or false, which bool.TryParse reads back.
        /// </summary>
        private static void AddBoolNodeIfNotDefault(
            this XElement parent, string xmlName, bool? prop, bool defaultValue)
        {
            if (prop == null || prop == defaultValue)
                return;

            var el = new XElement(BandedListConfigNS + xmlName, prop);
            parent.Add(el);
        }

        /// <summary>
        /// Invalid and zero lengths are left out; on reading, Height falls back to zero and the
        /// fixed sizes to the Length made from a null string.
        /// </summary>
        private static void AddLengthNode(
            this XElement parent, string xmlName, Length length)
        {
            if (!length.IsValid || length.Equals(Length.Zero))
                return;

            var el = new XElement(BandedListConfigNS + xmlName, length.ToString());
            parent.Add(el);
        }

        /// <summary>
        /// Writes nothing for a null visibility or for one that MakeVisibility reduces to null.
        /// </summary>
        private static void AddVisibilityNode(this XElement parent, Visibility v)
        {
            if (v == null)
                return;
            var visibility = MakeVisibility(v);

            if (visibility == null)
            {
                return;
            }

            parent.Add(visibility);
        }

        /// <summary>
        /// Writes nothing for a null action or for one that MakeAction reduces to null.
        /// </summary>
        private static void AddActionNode(this XElement parent, Design.Action a)
        {
            if (a == null)
                return;
            var action = MakeAction(a);

            if (action == null)
            {
                return;
            }

            parent.Add(action);
        }

        /// <summary>
        /// Null and empty strings are left out, matching the reader's empty-string fallbacks.
        /// </summary>
        private static void AddStringNode(
            this XElement parent, string xmlName, string value)
        {
            if (string.IsNullOrEmpty(value))
                return;

            var el = new XElement(BandedListConfigNS + xmlName, value);
            parent.Add(el);
        }

        /// <summary>
        /// Null or empty-string expressions are left out; others are written through ToString.
        /// </summary>
        private static void AddExressionNode(
            this XElement parent, string xmlName, ExpressionInfo value)
        {
            if (value == null || value.IsEmptyString)
                return;

            var el = new XElement(BandedListConfigNS + xmlName, value.ToString());
            parent.Add(el);
        }

        #endregion
    }
}
