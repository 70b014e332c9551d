/*
 * Converts a banded-list custom report item between the page-report model and a design object with
 * header, footer, details and group bands. In the model, the band layout lives in an XML string
 * and the data groupings live in nested custom data. Reading parses that XML and builds a
 * ReportContext that indexes report items, groupings and sort lists by name. Each band's item
 * references and each group's name are then resolved through the context. Writing goes the other
 * way: groups become a chain of nested data groupings that ends in a details grouping, band items
 * are copied into those groupings, and the layout settings are written back as XML that leaves out
 * values equal to their defaults. Every lookup helper matches elements and attributes by local
 * name only, so namespaced and unnamespaced XML are read alike.
 */
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
  using GrapeCity.QuaveRen.PageReportModel;
  using GrapeCity.QuaveRen.Rdl.Json.Mapper;
  using GrapeCity.QuaveRen.Rdl.Tools;
  using GrapeCity.Enterprise.Data.DataEngine.Extensions;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Xml.Linq;
  using Design = GrapeCity.QuaveRen.Rdl.Json.Design;
  using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;
  using Model = GrapeCity.QuaveRen.PageReportModel;

  /// <summary>
  /// Provides support for the <see cref="Model.CustomReportItem"/> banded list report item.
  /// </summary>
  internal static class BandedListConverter
  {
    /// <summary>
    /// Namespace given to every element written back to XML; reading never checks it, because all
    /// lookups compare local names only.
    /// </summary>
    private static readonly XNamespace Ns = "http://schemas.reporting.example/reporting/2005/02/reportdefinition";

    #region To Json

    /// <summary>
    /// Converts the custom report item to the banded list.
    /// </summary>
    /// <param name="bandedList">The banded list to convert.</param>
    /// <exception cref="ArgumentNullException">bandedList</exception>
    internal static Design.BandedList ToBandedList(Model.CustomReportItem bandedList)
    {
      // A null item is rejected before the context is built, since the context reads its custom
      // data and report items straight away.
      if (bandedList == null)
        throw new ArgumentNullException(nameof(bandedList));
      
      // Built first, because every band and group conversion below resolves item references and
      // group names through this index of the item's nested groupings.
      var context = new ReportContext(bandedList);
      // XElement.Parse throws on malformed XML; the root may be the config element itself or an
      // element that wraps it.
      var bandedListXml = XElement.Parse(bandedList.InnerXml);
      
      // Accepts the config either as the root or as a direct child of the root named
      // BandedListConfig.
      var bandedListConfig = bandedListXml.Name.LocalName == "BandedListConfig"
        ? bandedListXml
        : bandedListXml.GetElement("BandedListConfig");
     
      // Any setting missing from the config takes its default: the ReportDefaults2 values, Next
      // for NewPage, false for NewSection and an empty OverflowName.
      var result = new Design.BandedList
      {
        PageBreak = ReportConverter.ConvertPageBreak(bandedListConfig.GetElement("PageBreakAtStart", ReportDefaults2.PageBreakAtStart), bandedListConfig.GetElement("PageBreakAtEnd", ReportDefaults2.PageBreakAtEnd)),
        NewPage = bandedListConfig.GetValueOrDefault("NewPage", StartNewPage.Next),
        NewSection = bandedListConfig.GetElement("NewSection", false),
        PreventOrphanedHeader = bandedListConfig.GetElement("PreventOrphanedHeader", ReportDefaults2.BandedListPreventOrphanedHeader),
        PreventOrphanedFooter = bandedListConfig.GetElement("PreventOrphanedFooter", ReportDefaults2.BandedListPreventOrphanedFooter),
        Filters = ReportConverter.ConvertFilters(bandedList.CustomData.Filters),
        DataSetName = bandedList.CustomData.DataSetName,
        DataElementName = bandedList.DataElementName,
        FixedWidth = bandedListConfig.GetLength("FixedWidth"),
        FixedHeight = bandedListConfig.GetLength("FixedHeight"),
        OverflowName = bandedListConfig.GetValueOrDefault("OverflowName", string.Empty),
        Header = bandedListConfig.GetElement("HeaderBand")?.ConvertToBandedListHeader(context),
        Footer = bandedListConfig.GetElement("FooterBand")?.ConvertToBandedListFooter(context),
        Details = bandedListConfig.GetElement("Details")?.ConvertToBandedListDetails(context),
      };
      // Common report item properties are applied after the banded-list settings, and KeepTogether
      // is assigned after this call, so the config value is the one left on the result if the
      // common conversion also sets it.
      ReportConverter.ConvertReportItem(result, bandedList);
      result.KeepTogether = bandedListConfig.GetElement("KeepTogether", false);
      result.DataSetParameters.AddRange(bandedList.CustomData.DataSetParameters);
      // When the custom property is absent, the null-conditional leaves ConsumeWhiteSpace null
      // rather than the default.
      result.ConsumeWhiteSpace = bandedList.CustomProperties["ConsumeWhiteSpace"]?.Value.ToBoolean(ReportDefaults2.ConsumeWhiteSpace);
      // Each child of the Groups element becomes one group, in document order; without a Groups
      // element, EmptyIfNull yields nothing and Groups is an empty array, not null.
      result.Groups = bandedListConfig
        .GetElement("Groups")
        .EmptyIfNull()
        .SelectMany(g => g.Elements(), (_, f) => context.CreateBandedListGroupFrom(f)).ToArray();
      return result;
    }

    /// <summary>
    /// An absent element is converted from a null string, so the caller gets whatever Length yields
    /// for null instead of Length.Zero.
    /// </summary>
    private static Length GetLength(this XElement node, string name)
    {
      var lengthNode = node.GetElement(name);

      return lengthNode is not null
        ? (Length)lengthNode.Value
        : (Length)(string)null;
    }

    /// <summary>
    /// The text must pass bool.TryParse, so only "true" or "false" in any letter case counts; "1",
    /// "yes" or empty text fall back to defaultValue.
    /// </summary>
    private static bool GetElement(this XElement node, string name, bool defaultValue)
    {
      var valueNode = node.GetElement(name);
      if (valueNode != null && bool.TryParse(valueNode.Value, out var result))
        return result;
      return defaultValue;
    }

    /// <summary>
    /// A nested PageBreak element wins, and its BreakLocation defaults to None; without it the
    /// older PageBreakAtStart and PageBreakAtEnd flags are combined by ReportConverter.
    /// </summary>
    private static BreakLocation? GetPageBreak(this XElement node)
    {
      var pageBreakElement = node.GetElement("PageBreak");
      if(pageBreakElement != null)
        return pageBreakElement.GetValueOrDefault("BreakLocation", BreakLocation.None);
      return ReportConverter.ConvertPageBreak(node.GetElement("PageBreakAtStart", ReportDefaults2.PageBreakAtStart), node.GetElement("PageBreakAtEnd", ReportDefaults2.PageBreakAtEnd));
    }

    /// <summary>
    /// Fills the settings shared by header, footer and details bands; the specific converters set
    /// their own flags before calling this.
    /// </summary>
    private static void ConvertTo(this Design.BandedListBand band, ReportContext context, XElement node)
    {
      band.CanGrow = node.GetElement("CanGrow", ReportDefaults2.BandCanGrow);
      band.CanShrink = node.GetElement("CanShrink", ReportDefaults2.BandCanShrink);
      band.PageBreak = node.GetPageBreak();
      // NewPage is read only from inside the PageBreak element; when that element is absent this
      // gives default(StartNewPage), the enum's zero value, rather than Next.
      band.NewPage = node.GetElement("PageBreak")?.GetValueOrDefault("NewPage", StartNewPage.Next) ?? default(StartNewPage);
      band.KeepTogether = node.GetElement("KeepTogether", ReportDefaults2.BandKeepTogether);
      // Goes through ConvertTo, so empty text also yields Length.Zero, and any other text is cast
      // to Length.
      band.Height = node.GetValueOrDefault("Height", Length.Zero);
      // Missing Visibility or Action elements still give non-null default objects, so later writes
      // can compare their fields.
      band.Visibility = node.GetElement("Visibility")?.ConvertToVisibility() ?? new Visibility();
      band.Action = node.GetElement("Action")?.ConvertToAction() ?? new Design.Action();
      
      // Each child of ReportItems carries a Name attribute that is looked up in the context;
      // references with no matching item are dropped, and the rest keep document order.
      band.ReportItems = node.GetElement("ReportItems")
        .EmptyIfNull()
        .SelectMany(_ => _.Elements(), (_, item) => new { reference = item, item = (ReportItem)null })
        .Select(_ => new { _.reference, item = context.FindItem(_.reference.GetValueOrDefault("Name")) })
        .Where(_ => _.item != null)
        .Select(_ => _.item).ToArray();
    }

    /// <summary>
    /// Header bands add RepeatOnNewPage, false by default, on top of the shared band settings.
    /// </summary>
    private static Design.BandedListHeader ConvertToBandedListHeader(this XElement node, ReportContext context)
    {
      var result = new Design.BandedListHeader()
      {
        RepeatOnNewPage = node.GetElement("RepeatOnNewPage", false),
      };
      result.ConvertTo(context, node);
      
      return result;
    }

    private static Design.BandedListDetails ConvertToBandedListDetails(this XElement node, ReportContext context)
    {
      var result = new Design.BandedListDetails();
      result.ConvertTo(context, node);
      return result;
    }

    /// <summary>
    /// Footer bands add RepeatOnNewPage and PrintAtBottom, the latter defaulting to
    /// ReportDefaults2.PrintAtBottom.
    /// </summary>
    private static Design.BandedListFooter ConvertToBandedListFooter(this XElement node, ReportContext context)
    {
      var result = new Design.BandedListFooter()
      {
        RepeatOnNewPage = node.GetElement("RepeatOnNewPage", false),
        PrintAtBottom = node.GetElement("PrintAtBottom", ReportDefaults2.PrintAtBottom)
      };
      result.ConvertTo(context, node);
      return result;
    }

    /// <summary>
    /// The Group element's Name attribute links it to a model data grouping of the same name, from
    /// which the grouping and the sort list are taken; a missing attribute gives an empty name.
    /// </summary>
    private static Design.BandedListGroup CreateBandedListGroupFrom(this ReportContext context, XElement node)
    {
      var name = node.GetValueOrDefault("Name");
      var grouping = context.FindGrouping(name);
      // A name with no sort list gives null, which is replaced below by an empty SortByCollection.
      var sorting = context.FindSortBy(name);

      var result = new Design.BandedListGroup()
      {
        Header = node.GetElement("HeaderBand")?.ConvertToBandedListHeader(context),
        Footer = node.GetElement("FooterBand")?.ConvertToBandedListFooter(context),
        Group = ReportConverter.ConvertGrouping(grouping),
        KeepTogether = node.GetElement("KeepTogether", false),
        PreventOrphanedHeader = node.GetElement("PreventOrphanedHeader", ReportDefaults2.BandedListPreventOrphanedHeader),
        PreventOrphanedFooter = node.GetElement("PreventOrphanedFooter", ReportDefaults2.BandedListPreventOrphanedFooter),
        SortExpressions = ReportConverter.ConvertSorting(sorting ?? new SortByCollection()),
        Visibility = node.GetElement("Visibility")?.ConvertToVisibility() ?? new Visibility()
      };
      // NewSection is stored on the converted grouping, but its value comes from the Group
      // element, because the writer clears it on the model grouping and keeps it in the XML.
      result.Group.NewSection = node.GetElement("NewSection", false);

      return result;
    }

    #endregion
  
    #region To PageReportModel

    /// <summary>
    /// Inverse of ToBandedList: builds the custom data from groups and details, the XML from the
    /// layout settings, and copies header and footer items into the item's own ReportItems.
    /// </summary>
    internal static Model.CustomReportItem ToCustomReportItem(Design.BandedList bandedList)
    {
      if (bandedList == null)
        throw new ArgumentNullException(nameof(bandedList));

      var result = new Model.CustomReportItem
      {
        Type = "BandedList",
        CustomData = CreateCustomData(bandedList),
        InnerXml = CreateInnerXmlFrom(bandedList)
      };

      // Only header and footer items go into ReportItems here; details and group band items are
      // placed in the data groupings by CreateCustomData.
      result.Add(bandedList.Header);
      result.Add(bandedList.Footer);
      ReportConverter.ConvertReportItem(result, bandedList);
      result.CustomProperties.AddRange(CreateCustomProperties(bandedList));
      return result;
    }

    private static Model.CustomPropertyDefinitionCollection CreateCustomProperties(Design.BandedList bandedList)
    {
      var result = new Model.CustomPropertyDefinitionCollection();
      // ConsumeWhiteSpace is stored only when it differs from the default, and then as its string
      // form.
      if (bandedList.ConsumeWhiteSpace != ReportDefaults2.ConsumeWhiteSpace)
        result.AddIfNotNullOrEmpty("ConsumeWhiteSpace", (ExpressionInfo)bandedList.ConsumeWhiteSpace.ToString());
      return result;
    }

    private static Model.CustomData CreateCustomData(Design.BandedList bandedList)
    {
      var result = new Model.CustomData
      {
        DataSetName = bandedList.DataSetName,
      };
      result.DataSetParameters.AddRange(bandedList.DataSetParameters);
      result.Filters.AddRange(ReportConverter.ConvertFilters(bandedList.Filters ?? new Design.Filter[0]));

      // Each group adds its grouping to the current collection and returns that grouping's
      // children, so the groups nest in list order. For example, groups A and B give
      // DataRowGroupings [A], A's children [B], and B's children [details]; with no groups,
      // details sits directly in DataRowGroupings.
      var dataGroupings = result.DataRowGroupings;
      foreach (var group in bandedList.Groups ?? new Design.BandedListGroup[0])
      {
        dataGroupings = GetBandDataGrouingFrom(dataGroupings, group);
      }
      // The details grouping gets no Grouping, only the details band's items, and is always added
      // even when Details is null.
      var details = new DataGrouping();
      SetBandDataGroupingTo(details, bandedList.Details);
      dataGroupings.Add(details);

      return result;
    }

    /// <summary>
    /// Returns the new grouping's own DataGroupings, which becomes the collection that the next
    /// group or the details grouping is added to.
    /// </summary>
    private static DataGroupingCollection GetBandDataGrouingFrom(DataGroupingCollection bandDataGroupings, Design.BandedListGroup group)
    {
      var grouping = group.Group;
      var bandDataGrouping = new Model.DataGrouping
      {
        Grouping = ReportConverter.ConvertGrouping(grouping),
      };
      // NewSection is always cleared on the model grouping; the design value is written to the
      // Group element instead and read back from there.
      bandDataGrouping.Grouping.NewSection = false;
      bandDataGrouping.Sorting.AddRange(ReportConverter.ConvertSorting(group.SortExpressions));
      // The group's header and footer items both land in this one data grouping, header first.
      SetBandDataGroupingTo(bandDataGrouping, group.Header);
      SetBandDataGroupingTo(bandDataGrouping, group.Footer);
      bandDataGroupings.Add(bandDataGrouping);

      return bandDataGrouping.DataGroupings;
    }

    /// <summary>
    /// A null band adds nothing, and a band whose ReportItems is null adds an empty array.
    /// </summary>
    private static void SetBandDataGroupingTo(DataGrouping bandDataGrouping, Design.BandedListBand band)
    {
      if (band != null)
        bandDataGrouping.ReportItems.AddRange(band.ReportItems ?? new Model.ReportItem[0]);
    }

    private static void Add(this Model.CustomReportItem result, Design.BandedListBand band)
    {
      if (band != null)
        result.ReportItems.AddRange(band.ReportItems ?? new Model.ReportItem[0]);
    }

    private static string CreateInnerXmlFrom(Design.BandedList bandedList)
    {
      // A null PageBreak becomes the enum default before it is split into start and end flags.
      var pageBreak = ReportConverter.ConvertPageBreak(bandedList.PageBreak.GetValueOrDefault());
      var config = new XElement(Ns + "BandedListConfig");
      // Common settings of the custom report items.
      config.SaveTo(pageBreak.AtStart, "PageBreakAtStart", ReportDefaults2.PageBreakAtStart);
      config.SaveTo(pageBreak.AtEnd, "PageBreakAtEnd", ReportDefaults2.PageBreakAtEnd);
      // Writes NewPage only when it is set and not Next, which matches the Next default used when
      // reading.
      config.SaveTo(bandedList.NewPage);

      // Specific settings of the banded lists.
      config.SaveTo(bandedList.KeepTogether, "KeepTogether", false);
      config.SaveTo(bandedList.PreventOrphanedHeader, "PreventOrphanedHeader", ReportDefaults2.BandedListPreventOrphanedHeader);
      config.SaveTo(bandedList.PreventOrphanedFooter, "PreventOrphanedFooter", ReportDefaults2.BandedListPreventOrphanedFooter);
      config.SaveTo(bandedList.NewSection, "NewSection", false);
      config.SaveTo(bandedList.FixedWidth, "FixedWidth");
      config.SaveTo(bandedList.FixedHeight, "FixedHeight");
      config.SaveTo("OverflowName", bandedList.OverflowName);

      // Children are written as header, footer, groups, details; the readers find them by name, so
      // this order does not affect reading here.
      SaveHeaderTo(config, bandedList.Header);
      SaveFooterTo(config, bandedList.Footer);
      SaveGroupsTo(config, bandedList.Groups);
      SaveDetailsTo(config, bandedList.Details);

      return config.ToString();
    }

    /// <summary>
    /// Writes the band's Height when it is valid and non-zero, its item references, the flags that
    /// differ from their defaults, a PageBreak element, Visibility, Action and a Style element.
    /// </summary>
    private static void SaveBandTo(XElement element, Design.BandedListBand band)
    {
      element.SaveTo(band.Height, "Height");
      element.SaveTo(band.ReportItems);
      element.SaveTo(band.CanGrow, "CanGrow", ReportDefaults2.BandCanGrow);
      element.SaveTo(band.CanShrink, "CanShrink", ReportDefaults2.BandCanShrink);
      element.SaveTo(band.KeepTogether, "KeepTogether", ReportDefaults2.BandKeepTogether);
      element.SaveTo(band.PageBreak, band.NewPage);
      element.SaveTo(band.Visibility);
      element.SaveTo(band.Action);
      // Every band gets a Style element built from a newly constructed Style, whatever the band's
      // own settings are.
      element.Add(CreateStyle(new Style()));
    }

    private static void SaveTo(this XElement element, StartNewPage? newPage)
    {
      if (newPage != null && newPage != StartNewPage.Next)
        element.SaveTo("NewPage", newPage.ToString());
    }
    
    /// <summary>
    /// The PageBreak element exists only for a break location other than None, and NewPage is
    /// nested inside it, so a NewPage value is written only together with a break.
    /// </summary>
    private static void SaveTo(this XElement element, BreakLocation? pageBreak, StartNewPage? newPage)
    {
      if (pageBreak == null || pageBreak == BreakLocation.None)
        return;
      var pageBreakElement = new XElement(Ns + "PageBreak");
      pageBreakElement.SaveTo("BreakLocation", pageBreak.ToString());
      pageBreakElement.SaveTo(newPage);
      
      element.Add(pageBreakElement);
    }
    private static void SaveTo(this XElement element, IEnumerable<Model.ReportItem> reportItems)
    {
      if(reportItems == null || !reportItems.Any())
        return;
      // Only the item names are written, as ReportItemReference attributes; on reading they are
      // matched against the items held in the data groupings and the item's own ReportItems.
      element.Add(new XElement(Ns + "ReportItems", reportItems.Select(_ => new XElement(Ns + "ReportItemReference", new XAttribute("Name", _.Name)))));
    }
    private static void SaveHeaderTo(XElement element, Design.BandedListHeader header)
    {
      if (header is null)
        return;
      var headerElement = new XElement(Ns + "HeaderBand", "");
      SaveBandTo(headerElement, header);
      headerElement.SaveTo(header.RepeatOnNewPage, "RepeatOnNewPage", false);
      element.Add(headerElement);
    }

    private static void SaveDetailsTo(XElement element, Design.BandedListDetails details)
    {
      if (details is null)
        return;
      var detailsElement = new XElement(Ns + "Details");
      SaveBandTo(detailsElement, details);
      element.Add(detailsElement);
    }

    private static void SaveFooterTo(XElement element, Design.BandedListFooter footer)
    {
      if (footer is null)
        return;
      var footerElement = new XElement(Ns + "FooterBand");
      SaveBandTo(footerElement, footer);
      footerElement.SaveTo(footer.RepeatOnNewPage, "RepeatOnNewPage", false);
      footerElement.SaveTo(footer.PrintAtBottom, "PrintAtBottom", ReportDefaults2.PrintAtBottom);
      element.Add(footerElement);
    }

    private static void SaveGroupsTo(XElement element, IEnumerable<Design.BandedListGroup> groups)
    {
      if (groups is null)
        return;
      // A non-null but empty group list still writes an empty Groups element; each group is mapped
      // through the BandedListGroup overload of CreateXmlElementFrom.
      var groupsElement = new XElement(Ns + "Groups", groups.Select(CreateXmlElementFrom));
      element.Add(groupsElement);
    }

    private static XElement CreateXmlElementFrom(Design.BandedListGroup group)
    {
      // The Name attribute must match the data grouping name written by GetBandDataGrouingFrom,
      // since reading uses it to find the grouping and its sorting again.
      var result = new XElement(Ns + "Group", new XAttribute("Name", group.Group.Name));
      result.SaveTo(group.Group.PageBreak, group.Group.NewPage);
      result.SaveTo(group.KeepTogether, "KeepTogether", false);
      result.SaveTo(group.PreventOrphanedHeader, "PreventOrphanedHeader", ReportDefaults2.BandedListPreventOrphanedHeader);
      result.SaveTo(group.PreventOrphanedFooter, "PreventOrphanedFooter", ReportDefaults2.BandedListPreventOrphanedFooter);
      result.SaveTo(group.Group.NewSection, "NewSection", false);
      SaveHeaderTo(result, group.Header);
      SaveFooterTo(result, group.Footer);
      // Group-level settings that the model grouping does not keep (page break, NewSection, orphan
      // control, visibility) are stored here in the XML.
      result.SaveTo(group.Visibility);
      return result;
    }

    /// <summary>
    /// Only BackgroundColor is written; it comes from the given style.
    /// </summary>
    private static XElement CreateStyle(Model.Style style)
    {
      return new XElement(
        Ns + "Style",
        new XElement(Ns + "BackgroundColor", style.BackgroundColor));
    }

    /// <summary>
    /// Missing elements give Hidden as the parsed expression "false" and an empty ToggleItem, the
    /// same values that CreateXmlElementOrNullFrom treats as defaults.
    /// </summary>
    private static Visibility ConvertToVisibility(this XElement node)
    {
      var result = new Visibility
      {
        Hidden = node.GetValueOrDefault("Hidden", ExpressionInfo.Parse("false")),
        ToggleItem = node.GetValueOrDefault("ToggleItem", string.Empty)
      };

      return result;
    }

    /// <summary>
    /// Returns null when both Hidden and ToggleItem hold their defaults, so no Visibility element
    /// is added; otherwise only the non-default children are written.
    /// </summary>
    private static XElement CreateXmlElementOrNullFrom(this Visibility visibility)
    {
      // The comparison uses ExpressionInfo's != operator against a freshly parsed "false".
      var hiddenElement = visibility.Hidden != ExpressionInfo.Parse("false")
        ? new XElement(Ns + "Hidden", visibility.Hidden)
        : null;
      var toggleElement = visibility.ToggleItem != string.Empty
        ? new XElement(Ns + "ToggleItem", visibility.ToggleItem)
        : null;

      if (hiddenElement != null || toggleElement != null)
      {
        var result = new XElement(Ns + "Visibility");
        if (hiddenElement != null)
          result.Add(hiddenElement);
        if (toggleElement != null)
          result.Add(toggleElement);
        return result;
      }
      return null;
    }

    private static Design.Action ConvertToAction(this XElement node)
    {
      // BookmarkLink and Hyperlink become empty expressions when absent, while Drillthrough, Slice
      // and ApplyParameters stay null when their elements are absent.
      var result = new Design.Action
      {
        BookmarkLink = (ExpressionInfo)node.GetValueOrDefault("BookmarkLink", string.Empty),
        Drillthrough = node.GetElement("Drillthrough")?.ConvertToDrillthrough(),
        Slice = node.GetElement("Slice")?.ConvertToSlice(),
        Hyperlink = (ExpressionInfo)node.GetValueOrDefault("Hyperlink", string.Empty),
        ApplyParameters = node.GetElement("ApplyParameters")?.ConvertToApplyParameters(),
      };
      return result;
    }

    /// <summary>
    /// Without a Parameters child the result is null; parameter entries without a Name attribute
    /// are dropped.
    /// </summary>
    private static Design.ApplyParameters ConvertToApplyParameters(this XElement element)
    {
      var parametersElement = element.GetElement("Parameters");
      if (parametersElement is null)
        return null;

      var parameters = parametersElement.Elements()
        .Select(ConvertToApplyParameter)
        .Where(_ => _ != null).ToArray();
      return new Design.ApplyParameters()
      {
        Parameters = parameters
      };
    }

    /// <summary>
    /// The Name attribute is required, otherwise null is returned. A missing Value becomes
    /// ExpressionInfo.EmptyString. Type is parsed case-insensitively, and a missing or unknown name
    /// gives the enum's default.
    /// </summary>
    private static ApplyParameter ConvertToApplyParameter(this XElement element)
    {
      var name = element.Attribute("Name")?.Value;
      if (name is null)
        return null;
      var valueText = element.GetElement("Value")?.Value;
      var typeString = element.GetElement("Type")?.Value;
      return new ApplyParameter()
      {
        Name = name,
        Value = valueText is null ? ExpressionInfo.EmptyString : ExpressionInfo.FromString(valueText),
        Type = Enum.TryParse(typeString, true, out ApplyParameterType typeValue) ? typeValue : default
      };
    }

    /// <summary>
    /// Mirrors ConvertToApplyParameters: without Slicers the result is null, and slicers without a
    /// Name are left out.
    /// </summary>
    private static Design.Slice ConvertToSlice(this XElement element)
    {
      var slicersElement = element.GetElement("Slicers");
      if (slicersElement is null)
        return null;

      var slicers = slicersElement.Elements()
        .Select(ConvertToSlicer)
        .Where(_ => _ != null);
      return new Design.Slice()
      {
        Slicers = slicers.ToArray()
      };
    }

    private static Slicer ConvertToSlicer(this XElement element)
    {  
      var name = element.Attribute("Name")?.Value;
      if (name is null)
        return null;
      var valueText = element.GetElement("Value")?.Value;
      var typeString = element.GetElement("Type")?.Value;
      return new Slicer()
      {
        Name = name,
        Value = valueText is null ? ExpressionInfo.EmptyString : ExpressionInfo.FromString(valueText),
        Type = Enum.TryParse(typeString, true, out SliceType typeValue) ? typeValue : default
      };
    }

    /// <summary>
    /// Returns null only when the bookmark link, drillthrough report name and hyperlink are empty
    /// or missing, and the slicer and apply-parameter arrays exist and are empty.
    /// </summary>
    private static XElement CreateXmlElementOrNullFrom(this Design.Action action)
    {
      if (action?.BookmarkLink?.IsEmptyString != false
          && action?.Drillthrough?.ReportName?.IsEmptyString != false
          && action?.Hyperlink?.IsEmptyString != false
          && action?.Slice?.Slicers?.Length == 0
          && action?.ApplyParameters?.Parameters?.Length == 0)
        return null;
      var result = new XElement(Ns + "Action");
      result.SaveTo("BookmarkLink", action.BookmarkLink);
      result.SaveTo(action.Drillthrough);
      result.SaveTo("Hyperlink", action.Hyperlink);
      result.SaveTo(action.Slice);
      result.SaveTo(action.ApplyParameters);
      return result;
    }

    private static void SaveTo(this XElement element, Design.ApplyParameters applyParameters)
    {
      // Nothing is written for a null ApplyParameters or one with zero parameters.
      if (applyParameters is null || applyParameters.Parameters.Length == 0)
        return;
      var applyParametersElement = new XElement(Ns + "ApplyParameters");
      var parametersElement = new XElement(Ns + "Parameters");
      applyParametersElement.Add(parametersElement);
      foreach (var parameter in applyParameters.Parameters)
      {
        parametersElement.Add(CreateXmlElementFrom(parameter));
      }

      element.Add(applyParametersElement);
    }

    private static XElement CreateXmlElementFrom(ApplyParameter parameter)
    {
      var result = new XElement(Ns + "Parameter");
      result.SetAttributeValue("Name", parameter.Name);
      // Value and Type are written only when they differ from EmptyString and the enum default,
      // the values the reader fills in when they are missing.
      if (parameter.Value != ExpressionInfo.EmptyString)
        result.SetElementValue(Ns + "Value", parameter.Value);
      if (parameter.Type != default)
        result.SetElementValue(Ns + "Type", parameter.Type.ToString());
      return result;
    }

    private static void SaveTo(this XElement element, Design.Slice slice)
    {
      if (slice is null || slice.Slicers.Length == 0)
        return;
      var sliceElement = new XElement(Ns + "Slice");
      var slicersElement = new XElement(Ns + "Slicers");
      sliceElement.Add(slicersElement);
      foreach (var slicer in slice.Slicers)
      {
        slicersElement.Add(CreateXmlElementFrom(slicer));
      }

      element.Add(sliceElement);
    }

    private static XElement CreateXmlElementFrom(Slicer slicer)
    {
      var result = new XElement(Ns + "Slicer");
      result.SetAttributeValue("Name", slicer.Name);
      // As for apply parameters, an empty value and a default type are left out so that they read
      // back unchanged.
      if (slicer.Value != ExpressionInfo.EmptyString)
        result.SetElementValue(Ns + "Value", slicer.Value);
      if (slicer.Type != default)
        result.SetElementValue(Ns + "Type", slicer.Type.ToString());
      return result;
    }

    /// <summary>
    /// Each child of Parameters becomes a parameter; a missing Parameters element gives an empty
    /// array, and a missing ReportName an empty expression.
    /// </summary>
    private static Design.Drillthrough ConvertToDrillthrough(this XElement element)
    {
      var result = new Design.Drillthrough
      {
        Parameters = element.GetElement("Parameters")
          .EmptyIfNull()
          .SelectMany(_ => _.Elements(), (_, parameter) => parameter.ConvertToParameter())
          .ToArray(),
        ReportName = (ExpressionInfo)element.GetValueOrDefault("ReportName", string.Empty)
      };
      return result;
    }
    
    /// <summary>
    /// Omit defaults to the parsed expression "false" and Value to an empty expression; the name
    /// comes from the Name attribute.
    /// </summary>
    private static Design.Parameter ConvertToParameter(this XElement element)
    {
      var result = new Design.Parameter
      {
        ParameterName = element.GetValueOrDefault("Name"),
        Omit = element.GetValueOrDefault("Omit", ExpressionInfo.Parse("false")),
        Value = (ExpressionInfo)element.GetValueOrDefault("Value", string.Empty),
      };
      return result;
    }

    private static void SaveTo(this XElement element, Design.Drillthrough drillthrough)
    {
      // A drillthrough is written only when its report name is present and non-empty; its
      // parameters alone are not enough.
      if (drillthrough?.ReportName?.IsEmptyString != false)
        return;
      var result = new XElement(Ns + "Drillthrough");
      result.SaveTo(drillthrough.Parameters);
      result.SaveTo("ReportName", drillthrough.ReportName);
      element.Add(result);
    }

    private static void SaveTo(this XElement element, Design.Parameter[] parameters)
    {
      if (parameters is null || parameters.Length == 0)
        return;
      // The whole list is skipped when the first parameter has no name; later parameters are not
      // checked here.
      if (String.IsNullOrEmpty(parameters[0].ParameterName))
        return;
      // CreateXmlElementFrom returns null for parameters with neither Omit nor Value, and XElement
      // ignores null content, so those parameters are left out.
      var parametersElement = new XElement(Ns + "Parameters", parameters.Select(CreateXmlElementFrom));
      element.Add(parametersElement);
    }

    private static XElement CreateXmlElementFrom(Design.Parameter parameter)
    {
      // Omit is written only when it is set, non-empty and not the expression "false"; the Value
      // element is left out for an empty expression.
      var omitElement = parameter.Omit == null || parameter.Omit.Expression.Length == 0 || parameter.Omit == ExpressionInfo.Parse("false") 
        ? null 
        : new XElement(Ns + "Omit", parameter.Omit);
      var valueElement = parameter.Value == (ExpressionInfo)string.Empty ? null : new XElement(Ns + "Value", parameter.Value);
      if (omitElement != null || valueElement != null)
      {
        var result = new XElement(Ns + "Parameter", new XAttribute("Name", parameter.ParameterName));
        if (omitElement != null)
          result.Add(omitElement);
        if(valueElement != null)
          result.Add(valueElement);
        return result;
      }

      return null;
    }

    #endregion

    #region Extensibility
    
    /// <summary>
    /// Turns an optional object into a sequence of zero or one items, so SelectMany can walk the
    /// children of an element that may be absent.
    /// </summary>
    private static IEnumerable<T> EmptyIfNull<T>(this T element) where T : class
    {
      return element is null ? Enumerable.Empty<T>() : new[] { element };
    }


    /// <summary>
    /// Matches the attribute by local name and returns an empty string when it is missing, never
    /// null.
    /// </summary>
    private static string GetValueOrDefault(this XElement node, string name)
    {
      return node.Attributes().FirstOrDefault(attr => attr.Name.LocalName == name)?.Value ?? string.Empty;
    }

    /// <summary>
    /// Searches only direct children, returns the first whose local name matches, and ignores
    /// namespaces.
    /// </summary>
    private static XElement GetElement(this XElement node, string name)
    {
      return node.Elements().FirstOrDefault(element => element.Name.LocalName == name);
    }

    /// <summary>
    /// A missing element gives defaultValue, and ConvertTo also returns it for empty text.
    /// </summary>
    private static T GetValueOrDefault<T>(this XElement node, string name, T defaultValue)
    {
      var element = node.GetElement(name);
      return element is not null ? ConvertTo(element.Value, defaultValue) : defaultValue;
    }

    /// <summary>
    /// Enums go through Enum.Parse, which is case-sensitive and throws on an unknown name. Length
    /// and ExpressionInfo use their explicit string conversions, and other types use
    /// Convert.ChangeType; for example, "true" with a bool default becomes true.
    /// </summary>
    private static T ConvertTo<T>(string value, T defaultValue)
    {
      if (string.IsNullOrEmpty(value))
        return defaultValue;
      var type = typeof(T);
      if (type.IsEnum)
        return (T)Enum.Parse(type, value);
      if (type == typeof(Length))
        return (T)(object)(Length)value;
      if (type == typeof(ExpressionInfo))
        return (T)(object)(ExpressionInfo)value;
  
      return (T)Convert.ChangeType(value, typeof(T));
    }
    
    /// <summary>
    /// Creates a new <see cref="XElement" /> from Json if value is not default.
    /// </summary>
    /// <param name="element">The element for which to add a value.</param>
    /// <param name="name">The name of the element to add.</param>
    /// <param name="value">The value to add.</param>
    /// <param name="defaultValue">The default value of this element.</param>
    private static void SaveTo(this XElement element, bool? value, string name, bool defaultValue)
    {
      // A null value or one equal to the default writes nothing; XElement writes the boolean as
      // "true" or "false", which bool.TryParse accepts when reading.
      if (value == null || value == defaultValue)
        return;
       
      var child = new XElement(Ns + name, value);
      element.Add(child);
    }
    
    /// <summary>
    /// Creates a new <see cref="XElement" /> from Json if value is not default.
    /// </summary>
    /// <param name="element">The element for which to add a value.</param>
    /// <param name="name">The name of the element to add.</param>
    /// <param name="value">The value to add.</param>
    private static void SaveTo(this XElement element, Length value, string name)
    {
      // Invalid and zero lengths are left out; reading a missing FixedWidth or FixedHeight
      // converts a null string, and a missing Height gives Length.Zero.
      if(!value.IsValid || value.Equals(Length.Zero))
        return;
      
      var child = new XElement(Ns + name, value.ToString());
      element.Add(child);
    }

    /// <summary>
    /// Nothing is added when the visibility is null or holds only default values.
    /// </summary>
    private static void SaveTo(this XElement element, Visibility value)
    {
      if (value is null)
        return;
      var valueNode = value.CreateXmlElementOrNullFrom();
      if (valueNode is null)
        return;
      element.Add(valueNode);
    }

    /// <summary>
    /// Nothing is added when the action is null or CreateXmlElementOrNullFrom finds nothing to
    /// write.
    /// </summary>
    private static void SaveTo(this XElement element, Design.Action value)
    {
      if (value is null)
        return;
      var valueNode = value.CreateXmlElementOrNullFrom();
      if (valueNode is null)
        return;
      element.Add(valueNode);
    }

    /// <summary>
    /// Creates a new <see cref="XElement" /> from Json if value is not default.
    /// </summary>
    /// <param name="element">The element for which to add a value.</param>
    /// <param name="name">The name of the element to add.</param>
    /// <param name="value">The value to add.</param>
    private static void SaveTo(this XElement element, string name, string value)
    {
      // Null and empty strings write nothing, matching the empty-string defaults used when
      // reading.
      if(string.IsNullOrEmpty(value))
        return;

      var child = new XElement(Ns + name, value);
      element.Add(child);
    }

    private static void SaveTo(this XElement element, string name, ExpressionInfo value)
    {
      // Null and empty-string expressions write nothing; the others are written as their string
      // form.
      if(value is null || value.IsEmptyString)
        return;

      var child = new XElement(Ns + name, value.ToString());
      element.Add(child);
    }
    #endregion

    /// <summary>
    /// Index built once per conversion from the model item, which lets bands and groups refer to
    /// items and groupings by name.
    /// </summary>
    private class ReportContext
    {
      private readonly IDictionary<string, Model.ReportItem> _items;
      private readonly IDictionary<string, Grouping> _groupings;
      private readonly IDictionary<string, SortByCollection> _sortings;

      public ReportContext(Model.CustomReportItem source)
      {
        // All data groupings at every nesting depth, gathered through their DataGroupings
        // children.
        var dataGroupings = source.CustomData.DataRowGroupings.Flatten<DataGrouping>(g => g.DataGroupings);
        // Item names must be unique across all groupings, because ToDictionary throws on a
        // duplicate key.
        var groupItems = dataGroupings
          .SelectMany(g => g.ReportItems)
          .ToDictionary(item => item.Name, item => item);
        // Items in groupings take precedence; a top-level item is added only if no grouping
        // already holds an item of that name. For example, groups holding A and B plus ReportItems
        // B and C give A, B (from the groups) and C.
        _items = groupItems.Values
          .Concat(source.ReportItems.Where(item => !groupItems.ContainsKey(item.Name)))
          .ToDictionary(item => item.Name, item => item);
        // Groupings and sort lists share the grouping name as their key, so each grouping name
        // must be unique as well.
        _groupings = dataGroupings.ToDictionary(g => g.Grouping.Name, g => g.Grouping);
        _sortings = dataGroupings.ToDictionary(g => g.Grouping.Name, g => g.Sorting);
      }

      public Model.ReportItem FindItem(string name)
      {
        // Unknown names give null, which the band conversion filters out; names read through
        // GetValueOrDefault are never null.
        return _items.TryGetValue(name, out var item) ? item : null;
      }

      public Grouping FindGrouping(string groupName)
      {
        // An unknown group name gives null, which is passed straight to
        // ReportConverter.ConvertGrouping.
        return _groupings.TryGetValue(groupName, out var grouping) ? grouping : null;
      }

      public SortByCollection FindSortBy(string groupName)
      {
        // An unknown group name gives null, which the caller replaces with an empty
        // SortByCollection.
        return _sortings.TryGetValue(groupName, out var sorting) ? sorting : null;
      }
    }
  }
}
