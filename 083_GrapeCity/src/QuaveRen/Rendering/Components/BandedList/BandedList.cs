/*
 * Builds the render-time tree of a banded list from a custom report item. The constructor loads
 * the banded-list definition and then calls Init, which reads the first row hierarchy of the
 * tablix data and turns its members into either groups or detail bands. Each BandedListGroup then
 * recurses: it pairs the next group definition with the first nested data grouping, and a level
 * without group expressions ends the chain with detail bands. Most layout flags are passed
 * straight through from the loaded definition. Definition must be set before Init runs, because
 * Init and every DetailBand read it.
 */
using GrapeCity.QuaveRen.Rendering.Components.Lists;
using System;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.BandedList;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.Rendering.Data;
using SmartAssembly.Attributes;
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rendering.Components.BandedList
{
    [SmartAssembly.Attributes.DoNotObfuscateAttribute]
    [Designer("GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList.BandedListDesigner, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(IDesigner))]
    internal sealed class BandedList : ReportItem, IBandedList
    {
        /// <summary>
        /// The data scope must be TablixData, since it is cast for Init; any other scope type
        /// throws InvalidCastException here.
        /// </summary>
        public BandedList(IReportItemProgram<PageReportModel.ReportItem> program, IDataScopeInternal dataScope) : base(program, dataScope)
        {
            var item = (PageReportModel.CustomReportItem)ReportItemDefinition;
            // This assignment has to come before Init, which reads Definition.Header, Footer and
            // Groups, and whose DetailBand instances read Definition.Details.
            Definition = BandedListLoader.FromCustomReportItem(item, program.RenderingContext.ReportStore);
            Init(item, (TablixData)dataScope);
        }

        public PageReportModel.BandedList Definition { get; private set; }

        /// <summary>
        /// Graphics rendering gets a new BandedListGraphicalRenderer on every call; any other
        /// renderer type is resolved by the base ReportItem.
        /// </summary>
        public override object GetRenderer(Type rendererType)
        {
            if (rendererType == typeof(IGraphicsRenderer))
                return new BandedListGraphicalRenderer();
            else
                return base.GetRenderer(rendererType);
        }

        public IHeaderBand Header { get; private set; }

        public IFooterBand Footer { get; private set; }

        public IItemCollection<IBandedListGroup> Groups { get; private set; }

        public IItemCollection<IBand> Details { get; private set; }

        public bool PreventOrphanedHeader => Definition.PreventOrphanedHeader;

        public bool PreventOrphanedFooter => Definition.PreventOrphanedFooter;

        public bool PageBreakAtStart => Definition.PageBreakAtStart;

        public bool PageBreakAtEnd => Definition.PageBreakAtEnd;

        public bool NewSection => Definition.NewSection;

        public Length FixedWidth => Definition.FixedWidth;

        public Length FixedHeight => Definition.FixedHeight;

        public string OverflowName => Definition.OverflowName;

        public override bool KeepTogether => Definition.KeepTogether;

        /// <summary>
        /// When the report-level ConsumeContainerWhitespace is on, this is always true. Otherwise
        /// the custom property decides: "true" or "TRUE" give true, while "yes" or a missing
        /// property give false.
        /// </summary>
        public bool ConsumeWhiteSpace
        {
            get
            {
                if (!ParentReport.ConsumeContainerWhitespace)
                {
                    if (Definition.CustomProperties["ConsumeWhiteSpace"] != null)
                    {
                        return Definition.CustomProperties["ConsumeWhiteSpace"].Value.ToString().Equals("True",
                            StringComparison.InvariantCultureIgnoreCase);
                    }
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Fills Header, Footer, Groups and Details; Header and Footer stay null when the
        /// definition has none.
        /// </summary>
        private void Init(PageReportModel.CustomReportItem item, TablixData data)
        {
            if (Definition.Header != null)
                Header = new HeaderBand(this, Definition.Header, data);
            if (Definition.Footer != null)
                Footer = new FooterBand(this, Definition.Footer, data);

            // Returning here leaves both collections empty rather than null, so callers can
            // enumerate them without checks.
            if (!data.Data.Body.Any())
            {
                //Data bound, but hides all items
                Groups = ItemCollectionExtensions.Empty<IBandedListGroup>();
                Details = ItemCollectionExtensions.Empty<IBand>();
                return;
            }

            // Only the first row member hierarchy is used; First() throws if the data has none.
            var dataRows = data.RowMembers.First();
            // At the top level only the first group definition and the first data row grouping are
            // paired; deeper levels are matched inside BandedListGroup by the definition's index.
            if (Definition.Groups.Any())
            {
                var grouping = item.CustomData.DataRowGroupings[0];
                var def = Definition.Groups.First();
                // Each top-level data member becomes one group, built eagerly with
                // ToItemCollection, so the whole group tree is created here.
                Groups = dataRows.Members.Select(m => new BandedListGroup(this, def, m, grouping)).Cast<IBandedListGroup>().ToItemCollection();
                Details = ItemCollectionExtensions.Empty<IBand>();
            }
            else
            {
                Groups = ItemCollectionExtensions.Empty<IBandedListGroup>();
                // Without groups, each row member becomes a DetailBand, collected through
                // ToLazyItemCollection instead of ToItemCollection.
                Details = dataRows.Members.Select(m => new DetailBand(this, m)).ToLazyItemCollection<IBand>();
            }
        }
    }

    /// <summary>
    /// One group instance per data member at one nesting level, holding its own header, footer and
    /// either nested subgroups or detail bands.
    /// </summary>
    internal sealed class BandedListGroup : RenderComponent, IBandedListGroup
    {
        private readonly BandedList _owner;
        private readonly PageReportModel.DataGrouping _dataGrouping;

        public BandedListGroup(BandedList list, PageReportModel.BandedListGroup definition, TablixDataMember dataMember, PageReportModel.DataGrouping dataGrouping)
        {
            if (list == null)
                throw new ArgumentNullException(nameof(list));
            if (definition == null)
                throw new ArgumentNullException(nameof(definition));
            if (dataMember == null)
                throw new ArgumentNullException(nameof(dataMember));
            if (dataGrouping == null)
                throw new ArgumentNullException(nameof(dataGrouping));
            _owner = list;
            _dataGrouping = dataGrouping;
            Definition = definition;

            if (definition.Header != null)
            {
                GroupHeader = new HeaderBand(list, definition.Header, dataMember);
                // A group header may not both repeat on each new page and force a page break after
                // itself; that combination throws, naming the band's data scope.
                if (GroupHeader.RepeatOnNewPage && GroupHeader.PageBreakAtEnd)
                    throw new InvalidOperationException($"HeaderBand of '{((HeaderBand)GroupHeader).DataScope.Name}' cannot force a page break at end and repeat on each page.");
            }
            if (definition.Footer != null)
            {
                GroupFooter = new FooterBand(list, definition.Footer, dataMember);
                // The same rule in mirror form for footers: repeating on new pages together with a
                // page break before the footer throws.
                if (GroupFooter.RepeatOnNewPage && GroupFooter.PageBreakAtStart)
                    throw new InvalidOperationException($"FooterBand of '{((FooterBand)GroupFooter).DataScope.Name}' cannot force a page break at start and repeat on each page.");
            }

            // Steps through a single collection child. A member whose only child is a collection
            // of 3 members yields those 3; a member with 2 direct children yields the 2.
            var nextMember = dataMember.Members.Count == 1 && dataMember.Members[0].IsCollection ? dataMember.Members[0].Members : dataMember.Members;
            var subGroup = dataGrouping.DataGroupings.FirstOrDefault();
            // Recursion goes on only when the first nested data grouping has group expressions;
            // otherwise this level holds detail bands.
            if (subGroup != null && subGroup.Grouping != null && subGroup.Grouping.GroupExpressions.Any())
            {
                // Group definitions must be ordered by nesting depth: the subgroup uses the entry
                // right after this one, so there must be one entry per nested level.
                var nextGroup = list.Definition.Groups[list.Definition.Groups.IndexOf(definition) + 1];
                SubGroups = nextMember.Select(m => new BandedListGroup(list, nextGroup, m, subGroup)).Cast<IBandedListGroup>().ToItemCollection();
                Details = ItemCollectionExtensions.Empty<IBand>();
            }
            else
            {
                SubGroups = ItemCollectionExtensions.Empty<IBandedListGroup>();
                // Details here are built eagerly, unlike the top-level details in BandedList.Init.
                Details = nextMember.Select(m => new DetailBand(_owner, m)).ToItemCollection<IBand>();
            }
        }

        public PageReportModel.BandedListGroup Definition { get; private set; }

        public string Name => Definition.Name;

        public IHeaderBand GroupHeader { get; private set; }

        public IFooterBand GroupFooter { get; private set; }

        public bool PageBreakAtStart => Definition.PageBreakAtStart;

        public bool PageBreakAtEnd => Definition.PageBreakAtEnd;

        public bool NewSection => Definition.NewSection;

        /// <summary>
        /// Groups report themselves as never hidden.
        /// </summary>
        public bool Hidden => false;

        public bool KeepTogether => Definition.KeepTogether;

        public bool PreventOrphanedHeader => Definition.PreventOrphanedHeader;

        public bool PreventOrphanedFooter => Definition.PreventOrphanedFooter;

        public IItemCollection<IBandedListGroup> SubGroups { get; private set; }
        public IItemCollection<IBand> Details { get; private set; }

        public string DataCollectionName
        {
            get
            {
                string groupCollection = _dataGrouping.Grouping.DataCollectionName;

                // Falls back to the element name plus "_Collection". With no collection name and
                // an element name of "Region", this gives "Region_Collection".
                return !string.IsNullOrEmpty(groupCollection) ? groupCollection : $"{DataElementName}_Collection";
            }
        }

        public string DataElementName
        {
            get
            {
                string dataElementName = _dataGrouping.Grouping.DataElementName;

                // Without an explicit data element name, the group's definition Name is used,
                // which also feeds DataCollectionName.
                return !string.IsNullOrEmpty(dataElementName) ? dataElementName : Name;
            }
        }

        /// <summary>
        /// The grouping's output setting is converted with the owning list's item definition as
        /// context.
        /// </summary>
        public DataElementOutput DataElementOutput => RenderTools.ConvertRdlDataElementOutput(_dataGrouping.Grouping.DataElementOutput, _owner.ReportItemDefinition);
    }
}
