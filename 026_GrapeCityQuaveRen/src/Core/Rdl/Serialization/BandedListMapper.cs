/*
 * Converts a banded list between a CustomReportItem and the design-time BandedList model. On the
 * CustomReportItem side, InnerXml holds a BandedListConfig document and CustomData holds the data
 * grouping tree; the BandedList has a header, footer, details and groups. ToBandedList parses the
 * config XML, builds an ItemLookup over the item's groupings and report items, and resolves each
 * band's ReportItemReference names and each group's Name against it. ToCustomReportItem nests one
 * DataGrouping per group, puts the details items at the innermost level, and writes config XML
 * that refers to items by name. Both directions share element names and defaults: the writer omits
 * values equal to a default and the reader falls back to that same default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Json.Design;
using GrapeCity.QuaveRen.Rdl.Json.Mapper;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using ReportItem = GrapeCity.QuaveRen.Rdl.Json.Design.ReportItem;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
  /// <summary>
  /// Static mapper whose read side (ToBandedList and the Create/Read helpers) and write side
  /// (ToCustomReportItem and the Write/Add helpers) must stay symmetric in element names and
  /// default values, or values will not survive a round trip.
  /// </summary>
  internal static class BandedListMapper
  {
    /// <summary>
    /// Namespace given to every element the writer creates; the reader ignores namespaces and
    /// matches local names only, so XML written under any namespace still reads back.
    /// </summary>
    private static readonly XNamespace ReportNamespace = (XNamespace) "http://schemas.datadynamics.com/reporting/2005/02/reportdefinition/";

    /// <summary>
    /// Builds a BandedList from the custom item, reading layout flags from the config XML and data
    /// settings from CustomData; throws ArgumentNullException when the item is null.
    /// </summary>
    internal static BandedList ToBandedList(CustomReportItem bandedList)
    {
      if (bandedList == null)
        throw new ArgumentNullException(nameof (bandedList));
      // The lookup is built once and shared by the header, footer, details and group readers so
      // they can resolve item and group names without searching the tree again.
      ItemLookup ctx = new ItemLookup(bandedList);
      XElement xelement1 = XElement.Parse(bandedList.InnerXml);
      // The config may be the parsed root itself or its first direct child named BandedListConfig;
      // both forms are accepted.
      XElement xelement2 = !(xelement1.Name.LocalName == "BandedListConfig") ? GetElement(xelement1, "BandedListConfig") : xelement1;
      XElement root = xelement2;
      BandedList bandedList1 = new BandedList();
      BandedList bandedList2 = bandedList1;
      // The two XML flags are merged into one BreakLocation, which is the reverse of the split
      // that CreateConfigXml performs on write.
      BreakLocation pageBreak = ReportConverter2.ConvertPageBreak(BandedListMapper.ReadBool(root, "PageBreakAtStart", DefaultValues3.PageBreakAtStart), BandedListMapper.ReadBool(root, "PageBreakAtEnd", DefaultValues3.PageBreakAtEnd));
      bandedList2.PageBreak = new BreakLocation?(pageBreak);
      bandedList1.NewSection = new bool?(BandedListMapper.ReadBool(root, "NewSection", false));
      bandedList1.PreventOrphanedHeader = new bool?(BandedListMapper.ReadBool(root, "PreventOrphanedHeader", DefaultValues3.BandedListPreventOrphanedHeader));
      bandedList1.PreventOrphanedFooter = new bool?(BandedListMapper.ReadBool(root, "PreventOrphanedFooter", DefaultValues3.BandedListPreventOrphanedFooter));
      bandedList1.Filters = ReportConverter2.ConvertFilters(bandedList.CustomData.Filters);
      bandedList1.DataSetName = bandedList.CustomData.DataSetName;
      bandedList1.DataElementName = bandedList.DataElementName;
      bandedList1.FixedWidth = BandedListMapper.ReadLength(root, "FixedWidth");
      bandedList1.FixedHeight = BandedListMapper.ReadLength(root, "FixedHeight");
      bandedList1.OverflowName = BandedListMapper.GetValue<string>(root, "OverflowName", string.Empty);
      // Each band is created only when its element is present, so a missing HeaderBand, FooterBand
      // or Details element leaves that property null.
      bandedList1.Header = BandedListMapper.GetElement(root, "HeaderBand").IfNotNull<XElement, BandedListHeader>((Func<XElement, BandedListHeader>) (e => BandedListMapper.CreateHeader(ctx, e)));
      bandedList1.Footer = BandedListMapper.GetElement(root, "FooterBand").IfNotNull<XElement, BandedListFooter>((Func<XElement, BandedListFooter>) (e => BandedListMapper.CreateFooter(ctx, e)));
      bandedList1.Details = BandedListMapper.GetElement(root, "Details").IfNotNull<XElement, BandedListDetails>((Func<XElement, BandedListDetails>) (e => BandedListMapper.CreateDetails(ctx, e)));
      BandedList target = bandedList1;
      // Copies the common report item properties onto the target after the band-specific fields
      // have been filled in.
      ReportConverter2.ConvertReportItem((ReportItem) target, (PageReportModel.ReportItem) bandedList);
      // KeepTogether is assigned after ConvertReportItem, so the config value wins over anything
      // that call set.
      target.KeepTogether = new bool?(BandedListMapper.ReadBool(root, "KeepTogether", false));
      target.DataSetParameters.AddRange((IEnumerable<GrapeCity.QuaveRen.PageReportModel.Parameter>) bandedList.CustomData.DataSetParameters);
      // ConsumeWhiteSpace comes from a custom property rather than the config XML, mirroring
      // CreateCustomProperties on the write side.
      target.ConsumeWhiteSpace = new bool?(bandedList.CustomProperties["ConsumeWhiteSpace"].IfNotNull<CustomPropertyDefinition, bool>((Func<CustomPropertyDefinition, bool>) (prop => prop.Value.ToBoolean(DefaultValues3.ConsumeWhiteSpace))));
      // Yield turns a missing Groups element into an empty sequence, so a list without groups gets
      // an empty array instead of null; each child element of Groups becomes one group, in
      // document order.
      IEnumerable<BandedListGroup> source = from groups in BandedListMapper.GetElement(root, "Groups").Yield<XElement>()
                                            from e in groups.Elements()
                                            select BandedListMapper.CreateGroup(ctx, e);
      target.Groups = source.ToArray<BandedListGroup>();
      return target;
    }

    /// <summary>
    /// Returns the element text converted to Length, or a Length converted from a null string when
    /// the element is absent.
    /// </summary>
    private static Length ReadLength(XElement config, string name)
    {
      XElement xelement = BandedListMapper.GetElement(config, name);
      if (xelement != null)
        return (Length) xelement.Value;
      return (Length) (string) null;
    }

    /// <summary>
    /// Reads a boolean child element and returns defaultValue when the element is missing or its
    /// text is not a valid boolean.
    /// </summary>
    private static bool ReadBool(XElement config, string name, bool defaultValue)
    {
      XElement xelement = BandedListMapper.GetElement(config, name);
      if (xelement == null)
        return defaultValue;
      // bool.TryParse ignores case, so the lowercase "true"/"false" that AddBoolean writes and
      // capitalized forms both parse; any other text such as "1" yields the default.
      if (bool.TryParse(xelement.Value, out bool result))
        return result;
      return defaultValue;
    }

    /// <summary>
    /// Fills the properties shared by header, footer and details bands from a band element, using
    /// the same defaults WriteBand compares against.
    /// </summary>
    private static void FillBand(BandedListBand target, ItemLookup ctx, XElement config)
    {
      target.CanGrow = new bool?(BandedListMapper.ReadBool(config, "CanGrow", DefaultValues3.BandCanGrow));
      target.CanShrink = new bool?(BandedListMapper.ReadBool(config, "CanShrink", DefaultValues3.BandCanShrink));
      target.PageBreak = new BreakLocation?(ReportConverter2.ConvertPageBreak(BandedListMapper.ReadBool(config, "PageBreakAtStart", DefaultValues3.PageBreakAtStart), BandedListMapper.ReadBool(config, "PageBreakAtEnd", DefaultValues3.PageBreakAtEnd)));
      target.KeepTogether = new bool?(BandedListMapper.ReadBool(config, "KeepTogether", DefaultValues3.BandKeepTogether));
      // An absent or empty Height element gives Length.Zero, which AddLength skips on write, so a
      // zero height round-trips as an absent element.
      target.Height = BandedListMapper.GetValue<Length>(config, "Height", Length.Zero);
      // A missing Visibility element yields a fresh Visibility instead of null.
      target.Visibility = BandedListMapper.GetElement(config, "Visibility").IfNotNull<XElement, Visibility>(new Func<XElement, Visibility>(BandedListMapper.ReadVisibility)) ?? new Visibility();
      // Each child of ReportItems is expected to carry a Name attribute; a name the lookup cannot
      // resolve is silently dropped, so the band keeps only items that exist in the source.
      IEnumerable<PageReportModel.ReportItem> reportItems = from items in BandedListMapper.GetElement(config, "ReportItems").Yield<XElement>()
                                                            from reference in items.Elements()
                                                            let item = ctx.FindItem(BandedListMapper.GetAttributeValue(reference, "Name"))
                                                            where item != null
                                                            select item;
      target.ReportItems = reportItems.ToArray<PageReportModel.ReportItem>();
    }

    /// <summary>
    /// Header bands add RepeatOnNewPage on top of the shared band fields.
    /// </summary>
    private static BandedListHeader CreateHeader(ItemLookup ctx, XElement config)
    {
      BandedListHeader target = new BandedListHeader()
      {
        RepeatOnNewPage = new bool?(BandedListMapper.ReadBool(config, "RepeatOnNewPage", false))
      };
      BandedListMapper.FillBand((BandedListBand) target, ctx, config);
      return target;
    }

    /// <summary>
    /// Details bands have no properties beyond the shared band fields.
    /// </summary>
    private static BandedListDetails CreateDetails(ItemLookup ctx, XElement config)
    {
      BandedListDetails target = new BandedListDetails();
      BandedListMapper.FillBand((BandedListBand) target, ctx, config);
      return target;
    }

    /// <summary>
    /// Footer bands add RepeatOnNewPage and PrintAtBottom on top of the shared band fields.
    /// </summary>
    private static BandedListFooter CreateFooter(ItemLookup ctx, XElement config)
    {
      BandedListFooter target = new BandedListFooter()
      {
        RepeatOnNewPage = new bool?(BandedListMapper.ReadBool(config, "RepeatOnNewPage", false)),
        PrintAtBottom = new bool?(BandedListMapper.ReadBool(config, "PrintAtBottom", DefaultValues3.PrintAtBottom))
      };
      BandedListMapper.FillBand((BandedListBand) target, ctx, config);
      return target;
    }

    /// <summary>
    /// Builds one group from a Group element by combining its XML layout flags with the grouping
    /// and sorting found under the same name in the data grouping tree.
    /// </summary>
    private static BandedListGroup CreateGroup(ItemLookup ctx, XElement config)
    {
      string str = BandedListMapper.GetAttributeValue(config, "Name");
      // The Name attribute is the key into the lookup; a missing attribute gives an empty name.
      Grouping grouping = ctx.FindGrouping(str);
      SortByCollection sortByCollection = ctx.FindSortBy(str);
      BandedListGroup bandedListGroup = new BandedListGroup()
      {
        Header = BandedListMapper.GetElement(config, "HeaderBand").IfNotNull<XElement, BandedListHeader>((Func<XElement, BandedListHeader>) (e => BandedListMapper.CreateHeader(ctx, e))),
        Footer = BandedListMapper.GetElement(config, "FooterBand").IfNotNull<XElement, BandedListFooter>((Func<XElement, BandedListFooter>) (e => BandedListMapper.CreateFooter(ctx, e))),
        Group = ReportConverter2.ConvertGrouping(grouping),
        KeepTogether = new bool?(BandedListMapper.ReadBool(config, "KeepTogether", false)),
        PreventOrphanedHeader = new bool?(BandedListMapper.ReadBool(config, "PreventOrphanedHeader", DefaultValues3.BandedListPreventOrphanedHeader)),
        PreventOrphanedFooter = new bool?(BandedListMapper.ReadBool(config, "PreventOrphanedFooter", DefaultValues3.BandedListPreventOrphanedFooter))
      };
      // A group with no matching sort collection is given an empty one, so SortExpressions is
      // built from an empty input rather than null.
      bandedListGroup.SortExpressions = ReportConverter2.ConvertSorting(sortByCollection ?? new SortByCollection());
      bandedListGroup.Visibility = BandedListMapper.GetElement(config, "Visibility").IfNotNull<XElement, Visibility>(new Func<XElement, Visibility>(BandedListMapper.ReadVisibility)) ?? new Visibility();
      // NewSection is read from the config XML because AddGrouping always writes false into the
      // data grouping.
      bandedListGroup.Group.NewSection = new bool?(BandedListMapper.ReadBool(config, "NewSection", false));
      return bandedListGroup;
    }

    /// <summary>
    /// Builds the custom item from a BandedList and throws ArgumentNullException when it is null.
    /// The list's own header and footer items go straight onto the custom item's ReportItems, while
    /// group and details items go into the CustomData grouping tree.
    /// </summary>
    internal static CustomReportItem ToCustomReportItem(BandedList bandedList)
    {
      if (bandedList == null)
        throw new ArgumentNullException(nameof (bandedList));
      CustomReportItem target = new CustomReportItem()
      {
        Type = "BandedList",
        CustomData = BandedListMapper.CreateCustomData(bandedList),
        InnerXml = BandedListMapper.CreateConfigXml(bandedList)
      };
      // These are the items ItemLookup later finds through source.ReportItems when they appear in
      // no grouping.
      BandedListMapper.AddReportItems(target, bandedList.Header);
      BandedListMapper.AddReportItems(target, bandedList.Footer);
      // Common report item properties are copied after CustomData and InnerXml are set.
      ReportConverter2.ConvertReportItem((PageReportModel.ReportItem) target, (ReportItem) bandedList);
      target.CustomProperties.AddRange(BandedListMapper.CreateCustomProperties(bandedList));
      return target;
    }

    /// <summary>
    /// Emits a ConsumeWhiteSpace custom property only when the value is not exactly the default.
    /// </summary>
    private static CustomPropertyDefinitionCollection CreateCustomProperties(BandedList bandedList)
    {
      CustomPropertyDefinitionCollection definitionCollection = new CustomPropertyDefinitionCollection();
      bool? consumeWhiteSpace = bandedList.ConsumeWhiteSpace;
      bool consumeWhiteSpace1 = DefaultValues3.ConsumeWhiteSpace;
      // The property is added when the value differs from the default or is null; a null bool?
      // turns into an empty string, while true or false become "True" or "False".
      if (!(consumeWhiteSpace.GetValueOrDefault() == consumeWhiteSpace1 & consumeWhiteSpace.HasValue))
      {
        CustomPropertyDefinitionCollection collection = definitionCollection;
        string name = "ConsumeWhiteSpace";
        consumeWhiteSpace = bandedList.ConsumeWhiteSpace;
        ExpressionInfo expressionInfo = (ExpressionInfo) consumeWhiteSpace.ToString();
        collection.AddIfNotNullOrEmpty(name, expressionInfo);
      }
      return definitionCollection;
    }

    /// <summary>
    /// Builds CustomData whose DataRowGroupings form a chain of nested groupings, one level per
    /// group, ending in a details grouping.
    /// </summary>
    private static CustomData CreateCustomData(BandedList bandedList)
    {
      CustomData target = new CustomData()
      {
        DataSetName = bandedList.DataSetName
      };
      target.DataSetParameters.AddRange((IEnumerable<GrapeCity.QuaveRen.PageReportModel.Parameter>) bandedList.DataSetParameters);
      target.Filters.AddRange(ReportConverter2.ConvertFilters(bandedList.Filters ?? new GrapeCity.QuaveRen.Rdl.Json.Design.Filter[0]));
      DataGroupingCollection rowGroupings = target.DataRowGroupings;
      // Each call returns the child collection of the grouping it just added, so the next group
      // nests inside it. Example: groups G1, G2 give DataRowGroupings [G1 -> [G2 -> [details]]].
      foreach (BandedListGroup bandedListGroup in bandedList.Groups ?? new BandedListGroup[0])
        rowGroupings = BandedListMapper.AddGrouping(rowGroupings, bandedListGroup);
      // The details grouping has no Grouping set and is added at the innermost level reached by
      // the loop, or at the top level when there are no groups.
      DataGrouping dataGrouping = new DataGrouping();
      BandedListMapper.AddBandItems(dataGrouping, bandedList.Details);
      rowGroupings.Add(dataGrouping);
      return target;
    }

    /// <summary>
    /// Appends one DataGrouping for a group, holding its grouping, sorting and header and footer
    /// items, and returns that grouping's child collection as the next nesting level.
    /// </summary>
    private static DataGroupingCollection AddGrouping(DataGroupingCollection collection, BandedListGroup bandedListGroup)
    {
      Group group = bandedListGroup.Group;
      DataGrouping dataGrouping = new DataGrouping()
      {
        Grouping = ReportConverter2.ConvertGrouping(group)
      };
      // NewSection is kept out of the data grouping and stored in the config XML by
      // CreateGroupElement, where CreateGroup reads it back.
      dataGrouping.Grouping.NewSection = false;
      dataGrouping.Sorting.AddRange((IEnumerable<SortBy>) ReportConverter2.ConvertSorting((IEnumerable<SortExpression>) bandedListGroup.SortExpressions));
      BandedListMapper.AddBandItems(dataGrouping, bandedListGroup.Header);
      BandedListMapper.AddBandItems(dataGrouping, bandedListGroup.Footer);
      collection.Add(dataGrouping);
      // Returning the child collection rather than the input collection is what nests successive
      // groups instead of making them siblings.
      return dataGrouping.DataGroupings;
    }

    /// <summary>
    /// Copies a band's items into a data grouping; a null band adds nothing, and a null item array
    /// counts as empty.
    /// </summary>
    private static void AddBandItems(DataGrouping target, BandedListBand band)
    {
      if (band == null)
        return;
      target.ReportItems.AddRange((IEnumerable<PageReportModel.ReportItem>) (band.ReportItems ?? new PageReportModel.ReportItem[0]));
    }

    /// <summary>
    /// Same as AddBandItems but targets the custom item's own ReportItems; used for the list-level
    /// header and footer.
    /// </summary>
    private static void AddReportItems(CustomReportItem reportItem, BandedListBand band)
    {
      if (band == null)
        return;
      reportItem.ReportItems.AddRange((IEnumerable<PageReportModel.ReportItem>) (band.ReportItems ?? new PageReportModel.ReportItem[0]));
    }

    /// <summary>
    /// Writes the BandedListConfig XML, omitting any flag or length equal to its default and any
    /// band that is null; the reader treats absent elements as defaults.
    /// </summary>
    private static string CreateConfigXml(BandedList bandedList)
    {
      // A null PageBreak is treated as the enum default before being split into start and end
      // flags.
      ReportConverter2.PageBreakLocation pageBreakLocation = ReportConverter2.ConvertPageBreak(bandedList.PageBreak.GetValueOrDefault());
      XElement element = new XElement(BandedListMapper.ReportNamespace + "BandedListConfig");
      BandedListMapper.AddBoolean(element, "PageBreakAtStart", new bool?(pageBreakLocation.AtStart), DefaultValues3.PageBreakAtStart);
      BandedListMapper.AddBoolean(element, "PageBreakAtEnd", new bool?(pageBreakLocation.AtEnd), DefaultValues3.PageBreakAtEnd);
      BandedListMapper.AddBoolean(element, "KeepTogether", bandedList.KeepTogether, false);
      BandedListMapper.AddBoolean(element, "PreventOrphanedHeader", bandedList.PreventOrphanedHeader, DefaultValues3.BandedListPreventOrphanedHeader);
      BandedListMapper.AddBoolean(element, "PreventOrphanedFooter", bandedList.PreventOrphanedFooter, DefaultValues3.BandedListPreventOrphanedFooter);
      BandedListMapper.AddBoolean(element, "NewSection", bandedList.NewSection, false);
      BandedListMapper.AddLength(element, "FixedWidth", bandedList.FixedWidth);
      BandedListMapper.AddLength(element, "FixedHeight", bandedList.FixedHeight);
      BandedListMapper.AddString(element, "OverflowName", bandedList.OverflowName);
      BandedListMapper.WriteHeader(element, bandedList.Header);
      BandedListMapper.WriteFooter(element, bandedList.Footer);
      BandedListMapper.WriteGroups(element, bandedList.Groups);
      BandedListMapper.WriteDetails(element, bandedList.Details);
      return element.ToString();
    }

    /// <summary>
    /// Writes the shared band fields into parent in a fixed order: Height, ReportItems, flags,
    /// Visibility, then Style.
    /// </summary>
    private static void WriteBand(XElement parent, BandedListBand band)
    {
      ReportConverter2.PageBreakLocation pageBreakLocation = ReportConverter2.ConvertPageBreak(band.PageBreak.GetValueOrDefault());
      BandedListMapper.AddLength(parent, "Height", band.Height);
      BandedListMapper.WriteReportItems(parent, band.ReportItems);
      BandedListMapper.AddBoolean(parent, "CanGrow", band.CanGrow, DefaultValues3.BandCanGrow);
      BandedListMapper.AddBoolean(parent, "CanShrink", band.CanShrink, DefaultValues3.BandCanShrink);
      BandedListMapper.AddBoolean(parent, "KeepTogether", band.KeepTogether, DefaultValues3.BandKeepTogether);
      BandedListMapper.AddBoolean(parent, "PageBreakAtStart", new bool?(pageBreakLocation.AtStart), DefaultValues3.PageBreakAtStart);
      BandedListMapper.AddBoolean(parent, "PageBreakAtEnd", new bool?(pageBreakLocation.AtEnd), DefaultValues3.PageBreakAtEnd);
      BandedListMapper.AddVisibility(parent, band.Visibility);
      // A Style element built from a new Style is written for every band; the reader does not read
      // it back.
      parent.Add((object) BandedListMapper.CreateStyleElement(new Style()));
    }

    /// <summary>
    /// Writes one ReportItemReference per item, carrying only its name; a null or empty array
    /// writes no ReportItems element at all.
    /// </summary>
    private static void WriteReportItems(XElement parent, PageReportModel.ReportItem[] reportItems)
    {
      if (reportItems == null || reportItems.Length == 0)
        return;
      // Only names are stored, so every referenced item must also be reachable through CustomData
      // or the custom item's ReportItems for ItemLookup to resolve it on read.
      XElement xelement = new XElement(BandedListMapper.ReportNamespace + "ReportItems", (object) ((IEnumerable<PageReportModel.ReportItem>) reportItems).Select<PageReportModel.ReportItem, XElement>((Func<PageReportModel.ReportItem, XElement>) (reportItem => new XElement(BandedListMapper.ReportNamespace + "ReportItemReference", (object) new XAttribute((XName) "Name", (object) reportItem.Name)))));
      parent.Add((object) xelement);
    }

    /// <summary>
    /// Writes a HeaderBand element for a non-null header, with RepeatOnNewPage written only when
    /// true.
    /// </summary>
    private static void WriteHeader(XElement parent, BandedListHeader header)
    {
      if (header == null)
        return;
      XElement xelement = new XElement(BandedListMapper.ReportNamespace + "HeaderBand", (object) "");
      BandedListMapper.WriteBand(xelement, (BandedListBand) header);
      BandedListMapper.AddBoolean(xelement, "RepeatOnNewPage", header.RepeatOnNewPage, false);
      parent.Add((object) xelement);
    }

    /// <summary>
    /// Writes a Details element for a non-null details band.
    /// </summary>
    private static void WriteDetails(XElement parent, BandedListDetails details)
    {
      if (details == null)
        return;
      XElement xelement = new XElement(BandedListMapper.ReportNamespace + "Details");
      BandedListMapper.WriteBand(xelement, (BandedListBand) details);
      parent.Add((object) xelement);
    }

    /// <summary>
    /// Writes a FooterBand element for a non-null footer, adding RepeatOnNewPage and PrintAtBottom
    /// when they differ from their defaults.
    /// </summary>
    private static void WriteFooter(XElement parent, BandedListFooter footer)
    {
      if (footer == null)
        return;
      XElement xelement = new XElement(BandedListMapper.ReportNamespace + "FooterBand");
      BandedListMapper.WriteBand(xelement, (BandedListBand) footer);
      BandedListMapper.AddBoolean(xelement, "RepeatOnNewPage", footer.RepeatOnNewPage, false);
      BandedListMapper.AddBoolean(xelement, "PrintAtBottom", footer.PrintAtBottom, DefaultValues3.PrintAtBottom);
      parent.Add((object) xelement);
    }

    /// <summary>
    /// A null array writes no Groups element, while an empty array writes an empty one; both read
    /// back as zero groups.
    /// </summary>
    private static void WriteGroups(XElement parent, BandedListGroup[] groups)
    {
      if (groups == null)
        return;
      XElement xelement = new XElement(BandedListMapper.ReportNamespace + "Groups", (object) ((IEnumerable<BandedListGroup>) groups).Select<BandedListGroup, XElement>((Func<BandedListGroup, XElement>) (bgroup => BandedListMapper.CreateGroupElement(bgroup))));
      parent.Add((object) xelement);
    }

    /// <summary>
    /// Writes one Group element with layout flags, header, footer and visibility; sorting and the
    /// grouping definition live in CustomData instead.
    /// </summary>
    private static XElement CreateGroupElement(BandedListGroup bandedListGroup)
    {
      ReportConverter2.PageBreakLocation pageBreakLocation = ReportConverter2.ConvertPageBreak(bandedListGroup.Group.PageBreak.GetValueOrDefault());
      // The Name attribute must match the grouping name in CustomData, because CreateGroup uses it
      // to find the grouping and sorting again.
      XElement xelement = new XElement(BandedListMapper.ReportNamespace + "Group", (object) new XAttribute((XName) "Name", (object) bandedListGroup.Group.Name));
      BandedListMapper.AddBoolean(xelement, "PageBreakAtStart", new bool?(pageBreakLocation.AtStart), DefaultValues3.PageBreakAtStart);
      BandedListMapper.AddBoolean(xelement, "PageBreakAtEnd", new bool?(pageBreakLocation.AtEnd), DefaultValues3.PageBreakAtEnd);
      BandedListMapper.AddBoolean(xelement, "KeepTogether", bandedListGroup.KeepTogether, false);
      BandedListMapper.AddBoolean(xelement, "PreventOrphanedHeader", bandedListGroup.PreventOrphanedHeader, DefaultValues3.BandedListPreventOrphanedHeader);
      BandedListMapper.AddBoolean(xelement, "PreventOrphanedFooter", bandedListGroup.PreventOrphanedFooter, DefaultValues3.BandedListPreventOrphanedFooter);
      BandedListMapper.AddBoolean(xelement, "NewSection", bandedListGroup.Group.NewSection, false);
      BandedListMapper.WriteHeader(xelement, bandedListGroup.Header);
      BandedListMapper.WriteFooter(xelement, bandedListGroup.Footer);
      BandedListMapper.AddVisibility(xelement, bandedListGroup.Visibility);
      return xelement;
    }

    /// <summary>
    /// Produces a Style element containing only the BackgroundColor of the given style.
    /// </summary>
    private static XElement CreateStyleElement(Style style)
    {
      return new XElement(BandedListMapper.ReportNamespace + "Style", (object) new XElement(BandedListMapper.ReportNamespace + "BackgroundColor", (object) style.BackgroundColor));
    }

    /// <summary>
    /// Reads Hidden and ToggleItem, defaulting to the expression "false" and an empty string;
    /// CreateVisibilityElement omits exactly these defaults.
    /// </summary>
    private static Visibility ReadVisibility(XElement config)
    {
      return new Visibility()
      {
        Hidden = BandedListMapper.GetValue<ExpressionInfo>(config, "Hidden", ExpressionInfo.Parse("false")),
        ToggleItem = BandedListMapper.GetValue<string>(config, "ToggleItem", string.Empty)
      };
    }

    /// <summary>
    /// Returns null when both Hidden and ToggleItem are at their defaults, so AddVisibility can
    /// skip the element entirely.
    /// </summary>
    private static XElement CreateVisibilityElement(Visibility visibility)
    {
      // Hidden is compared against the same parsed "false" expression ReadVisibility uses as its
      // default, keeping both sides consistent.
      XElement hidden = visibility.Hidden == ExpressionInfo.Parse("false") ? (XElement) null : new XElement(BandedListMapper.ReportNamespace + "Hidden", (object) visibility.Hidden);
      XElement toggleItem = visibility.ToggleItem == string.Empty ? (XElement) null : new XElement(BandedListMapper.ReportNamespace + "ToggleItem", (object) visibility.ToggleItem);
      if (hidden == null && toggleItem == null)
        return (XElement) null;
      XElement xelement = new XElement(BandedListMapper.ReportNamespace + "Visibility");
      if (hidden != null)
        xelement.Add((object) hidden);
      if (toggleItem != null)
        xelement.Add((object) toggleItem);
      return xelement;
    }

    /// <summary>
    /// Wraps an item in a one-element sequence, or returns an empty sequence for null, so query
    /// expressions can treat an optional element as zero or one.
    /// </summary>
    private static IEnumerable<T> Yield<T>(this T item) where T : class
    {
      if ((object) item != null)
        return (IEnumerable<T>) new T[1]{ item };
      return Enumerable.Empty<T>();
    }

    /// <summary>
    /// Returns the value of the first attribute whose local name matches, ignoring namespace, or an
    /// empty string when none does.
    /// </summary>
    private static string GetAttributeValue(this XElement elem, string name)
    {
      return elem.Attributes().FirstOrDefault<XAttribute>((Func<XAttribute, bool>) (t => t.Name.LocalName == name))?.Value ?? string.Empty;
    }

    /// <summary>
    /// Returns the first direct child whose local name matches, ignoring namespace, or null; deeper
    /// descendants are not searched.
    /// </summary>
    private static XElement GetElement(this XElement root, string name)
    {
      return root.Elements().FirstOrDefault<XElement>((Func<XElement, bool>) (e => e.Name.LocalName == name));
    }

    /// <summary>
    /// Returns the parsed text of a named child, or defval when the child is missing.
    /// </summary>
    private static T GetValue<T>(this XElement root, string path, T defval)
    {
      XElement xelement = BandedListMapper.GetElement(root, path);
      if (xelement != null)
        return BandedListMapper.ParseValue<T>(xelement.Value, defval);
      return defval;
    }

    /// <summary>
    /// Converts element text to T, returning defval for null or empty text.
    /// </summary>
    private static T ParseValue<T>(string s, T defval)
    {
      if (string.IsNullOrEmpty(s))
        return defval;
      Type conversionType = typeof (T);
      // Enum.Parse is case-sensitive here and throws on text that names no member.
      if (conversionType.IsEnum)
        return (T) Enum.Parse(conversionType, s);
      if (conversionType == typeof (Length))
        return (T) (object) (Length) s;
      if (conversionType == typeof (ExpressionInfo))
        return (T) (object) (ExpressionInfo) s;
      // Remaining types go through Convert.ChangeType, which throws FormatException when the text
      // cannot be converted.
      return (T) Convert.ChangeType((object) s, typeof (T));
    }

    /// <summary>
    /// Writes a boolean element only when the value is set and differs from defaultValue, so the
    /// reader's default restores the omitted value.
    /// </summary>
    private static void AddBoolean(this XElement parent, string xmlName, bool? prop, bool defaultValue)
    {
      // Example: prop null or prop true with default true writes nothing, while prop false with
      // default true writes the element.
      if (!prop.HasValue || prop.GetValueOrDefault() == defaultValue & prop.HasValue)
        return;
      XElement xelement = new XElement(BandedListMapper.ReportNamespace + xmlName, (object) prop);
      parent.Add((object) xelement);
    }

    /// <summary>
    /// Writes a length only when it is valid and not zero.
    /// </summary>
    private static void AddLength(this XElement parent, string xmlName, Length length)
    {
      if (!length.IsValid || length.Equals(Length.Zero))
        return;
      XElement xelement = new XElement(BandedListMapper.ReportNamespace + xmlName, (object) length.ToString());
      parent.Add((object) xelement);
    }

    /// <summary>
    /// Adds a Visibility element only when v is non-null and CreateVisibilityElement found a
    /// non-default field.
    /// </summary>
    private static void AddVisibility(this XElement parent, Visibility v)
    {
      if (v == null)
        return;
      XElement xelement = BandedListMapper.CreateVisibilityElement(v);
      if (xelement == null)
        return;
      parent.Add((object) xelement);
    }

    /// <summary>
    /// Writes a string element only for non-empty values; GetValue on read returns an empty string
    /// for the missing element.
    /// </summary>
    private static void AddString(this XElement parent, string xmlName, string value)
    {
      if (string.IsNullOrEmpty(value))
        return;
      XElement xelement = new XElement(BandedListMapper.ReportNamespace + xmlName, (object) value);
      parent.Add((object) xelement);
    }

    /// <summary>
    /// Name index over a custom item, built once per ToBandedList call, that maps item names to
    /// items and grouping names to their Grouping and SortByCollection.
    /// </summary>
    private class ItemLookup
    {
      private readonly CustomReportItem source;
      private readonly IDictionary<string, PageReportModel.ReportItem> items;
      private readonly IDictionary<string, Grouping> groupings;
      private readonly IDictionary<string, SortByCollection> sortings;

      /// <summary>
      /// Indexes every DataGrouping in the nested row grouping tree together with the item's own
      /// ReportItems.
      /// </summary>
      public ItemLookup(CustomReportItem source)
      {
        this.source = source;
        // Flatten walks each grouping's DataGroupings so nested groups and the innermost details
        // grouping are all included.
        IEnumerable<DataGrouping> allGroupings = ((IEnumerable<DataGrouping>) source.CustomData.DataRowGroupings).Flatten<DataGrouping>((Func<DataGrouping, IEnumerable<DataGrouping>>) (g => g.DataGroupings));
        Dictionary<string, PageReportModel.ReportItem> reportItems = allGroupings.SelectMany<DataGrouping, PageReportModel.ReportItem>((Func<DataGrouping, IEnumerable<PageReportModel.ReportItem>>) (g => g.ReportItems)).ToDictionary<PageReportModel.ReportItem, string, PageReportModel.ReportItem>((Func<PageReportModel.ReportItem, string>) (t => t.Name), (Func<PageReportModel.ReportItem, PageReportModel.ReportItem>) (t => t));
        // Items found in groupings take precedence; an item in source.ReportItems is added only
        // when no grouping already holds that name. ToDictionary throws if source.ReportItems
        // itself repeats a name.
        this.items = (IDictionary<string, PageReportModel.ReportItem>) ((IEnumerable<PageReportModel.ReportItem>) reportItems.Values).Concat<PageReportModel.ReportItem>(((IEnumerable<PageReportModel.ReportItem>) source.ReportItems).Where<PageReportModel.ReportItem>((Func<PageReportModel.ReportItem, bool>) (t => !reportItems.ContainsKey(t.Name)))).ToDictionary<PageReportModel.ReportItem, string, PageReportModel.ReportItem>((Func<PageReportModel.ReportItem, string>) (t => t.Name), (Func<PageReportModel.ReportItem, PageReportModel.ReportItem>) (t => t));
        // Groupings and sortings are keyed by the same grouping name that CreateGroup reads from
        // the Group element's Name attribute.
        this.groupings = (IDictionary<string, Grouping>) allGroupings.ToDictionary<DataGrouping, string, Grouping>((Func<DataGrouping, string>) (dg => dg.Grouping.Name), (Func<DataGrouping, Grouping>) (dg => dg.Grouping));
        this.sortings = (IDictionary<string, SortByCollection>) allGroupings.ToDictionary<DataGrouping, string, SortByCollection>((Func<DataGrouping, string>) (dg => dg.Grouping.Name), (Func<DataGrouping, SortByCollection>) (dg => dg.Sorting));
      }

      /// <summary>
      /// Returns the item with that name, or null when none exists; CreateGroup and FillBand rely
      /// on the null to skip unresolved references.
      /// </summary>
      public PageReportModel.ReportItem FindItem(string name)
      {
        PageReportModel.ReportItem reportItem;
        if (!this.items.TryGetValue(name, out reportItem))
          return (PageReportModel.ReportItem) null;
        return reportItem;
      }

      public Grouping FindGrouping(string groupName)
      {
        Grouping grouping;
        if (!this.groupings.TryGetValue(groupName, out grouping))
          return (Grouping) null;
        return grouping;
      }

      public SortByCollection FindSortBy(string groupName)
      {
        SortByCollection sortByCollection;
        if (!this.sortings.TryGetValue(groupName, out sortByCollection))
          return (SortByCollection) null;
        return sortByCollection;
      }
    }
  }
}
