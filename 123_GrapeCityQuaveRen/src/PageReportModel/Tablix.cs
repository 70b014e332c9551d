/*
 * Models a tablix data region built from an optional corner, a body, and separate row and column
 * member hierarchies, all parented to the tablix (the corner when it is assigned). Components
 * collects the report items placed directly in corner cells, header cells at any hierarchy depth
 * and body cells. ReportItemsInScope expands each part recursively, and ChildScopes adds the
 * top-level members. Setting PageBreak or ActionInfo also updates inherited page-break flags and
 * Action. Validate runs ValidateCommon, which checks page-break and hierarchy rules, and then the
 * base data-region checks.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	using Resources = GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources;

    /// <summary>
    /// Tablix.
    /// </summary>
    [DisplayNameKey("TablixDisplayName")]
    [ToolboxItem(false)]
    public sealed class Tablix : DataRegion, IReportComponentContainer
    {
        /// <summary>
        /// Optional: it may stay null, and the setter only parents a corner that is not null.
        /// </summary>
        private TablixCorner _tablixCorner;
        private LayoutDirection _layoutDirection;
        private int _groupsBeforeRowHeader;
        private bool _repeatColumnHeaders;
        private bool _repeatRowHeaders;
        private bool _fixedColumnHeaders;
        private bool _fixedRowHeaders;
        private bool _omitBorderOnPageBreak;
        /// <summary>
        /// Starts non-null, but the inherited PageBreakAtStart and PageBreakAtEnd flags are derived
        /// from it only when the PageBreak setter runs.
        /// </summary>
        private PageBreak _pageBreak = new PageBreak();

        private readonly SortByCollection _sorting = new SortByCollection();
        /// <summary>
        /// The body and both hierarchies are created once and never replaced, so the Parent set in
        /// the constructor holds for their whole lifetime.
        /// </summary>
        private readonly TablixBody _tablixBody = new TablixBody();
        private readonly TablixHierarchy _columnHierarchy = new TablixHierarchy();
        private readonly TablixHierarchy _rowHierarchy = new TablixHierarchy();

        private ActionInfo _actionInfo;

        private int _frozenRows;
        private int _frozenColumns;
        private bool _repeatToFill;

        /// <summary>
        /// Parenting happens here because the three parts are readonly and have no setter that
        /// could do it later.
        /// </summary>
        public Tablix() : base()
        {
            _tablixBody.Parent = this;
            _columnHierarchy.Parent = this;
            _rowHierarchy.Parent = this;
        }
        /// <summary>
        /// Values pass through ArgumentValidator.ValidateInteger before they are stored;
        /// FrozenColumns and GroupsBeforeRowHeaders follow the same pattern.
        /// </summary>
        public int FrozenRows
        {
            get { return _frozenRows; }
            set
            {
                ArgumentValidator.ValidateInteger(value);
                _frozenRows = value;
            }
        }

        public int FrozenColumns
        {
            get { return _frozenColumns; }
            set
            {
                ArgumentValidator.ValidateInteger(value);
                _frozenColumns = value;
            }
        }

        public TablixCorner TablixCorner
        {
            get
            {
                return _tablixCorner;
            }
            set
            {
                _tablixCorner = value;
                if (_tablixCorner != null)
                {
                    _tablixCorner.Parent = this;
                }
            }
        }

        public TablixBody TablixBody
        {
            get
            {
                return _tablixBody;
            }
        }

        public TablixHierarchy TablixColumnHierarchy
        {
            get
            {
                return _columnHierarchy;
            }
        }

        public TablixHierarchy TablixRowHierarchy
        {
            get
            {
                return _rowHierarchy;
            }
        }

        public LayoutDirection LayoutDirection
        {
            get { return _layoutDirection; }
            set
            {
                // The value is checked by ArgumentValidator against the LayoutDirection type
                // before it is stored.
                ArgumentValidator.ValidateEnum(value, typeof(LayoutDirection));
                _layoutDirection = value;
            }
        }

        /// <summary>
        /// Backed by _groupsBeforeRowHeader.
        /// </summary>
        public int GroupsBeforeRowHeaders
        {
            get { return _groupsBeforeRowHeader; }
            set 
            {
                ArgumentValidator.ValidateInteger(value);
                _groupsBeforeRowHeader = value; 
            }
        }

        public bool OmitBorderOnPageBreak
        {
            get { return _omitBorderOnPageBreak; }
            set { _omitBorderOnPageBreak = value; }
        }

        public bool RepeatColumnHeaders
        {
            get { return _repeatColumnHeaders; }
            set { _repeatColumnHeaders = value; }
        }

        public bool RepeatRowHeaders
        {
            get { return _repeatRowHeaders; }
            set { _repeatRowHeaders = value; }
        }

        public bool FixedColumnHeaders
        {
            get { return _fixedColumnHeaders; }
            set { _fixedColumnHeaders = value; }
        }

        public bool FixedRowHeaders
        {
            get { return _fixedRowHeaders; }
            set { _fixedRowHeaders = value; }
        }

        public bool RepeatToFill
        {
            get { return _repeatToFill; }
            set { _repeatToFill = value; }
        }

        public bool CanScroll { get; set; }

        public Length BottomMargin { get; set; }

        public Length LeftMargin { get; set; }

        public Length RightMargin { get; set; }

        public Length TopMargin { get; set; }

        /// <summary>
        /// The setter keeps the inherited flags in step with BreakLocation. StartAndEnd sets both
        /// flags true, Start sets only PageBreakAtStart, End sets only PageBreakAtEnd, and any
        /// other location clears both. A null value is stored as is and leaves both flags
        /// unchanged.
        /// </summary>
        public PageBreak PageBreak
        {
            get
            {
                return _pageBreak;
            }
            set
            {
                if (value != null)
                {
                    PageBreakAtStart = value.BreakLocation == BreakLocation.Start || value.BreakLocation == BreakLocation.StartAndEnd;
                    PageBreakAtEnd = value.BreakLocation == BreakLocation.End || value.BreakLocation == BreakLocation.StartAndEnd;
                }
                _pageBreak = value;
            }
        }

        public SortByCollection Sorting
        {
            get { return _sorting; }
        }

        /// <summary>
        /// Assigning sets the inherited Action to the first entry of Actions, or to null when
        /// Actions is empty. Assigning null leaves Action as it was.
        /// </summary>
        public ActionInfo ActionInfo
        {
            get {return _actionInfo;}
            set 
            {
                if(value != null)
                {
                    Action = value.Actions.FirstOrDefault();
                }
                _actionInfo = value;
            }
        }

        /// <summary>
        /// Implementation of IReportComponentContainer.
        /// </summary>
        public ReportComponentCollection Components
        {
            // The order is corner cells, column headers, row headers, then body cells. Header
            // members are flattened through every nesting level, and cells whose CellContents or
            // ReportItem is null are dropped before the cast. For example, a corner with one
            // filled cell, two column headers and a 2x2 body with one empty cell yields six
            // components. With no corner, there are no corner entries. Only the item placed
            // directly in each cell is returned; items nested inside it are left to
            // ReportItemsInScope.
            get 
            {
                // Child report items can be found within the corner via the rows/cells.
                var txCornerRI = (this.TablixCorner?.TablixCornerRows ?? Enumerable.Empty<TablixCornerRow>())
                    .SelectMany(
                        row => row.TablixCornerCell,
                        (row, cell) => cell.CellContents?.ReportItem);

                // Child report items can be found within the column members (spanning headers).
                var ttmRI = TablixColumnHierarchy.TablixMembers.Flatten(c => c.TablixMembers)
                    .Select(m => new {m, m.TablixHeader})
                    .Where(a => a.TablixHeader != null)
                    .Select(a => a.TablixHeader.CellContents?.ReportItem);

                // Child report items can be found within the row members (side headers).
                var ttmRI1 = TablixRowHierarchy.TablixMembers.Flatten(c => c.TablixMembers)
                    .Select(m => new {m, m.TablixHeader})
                    .Where(a => a.TablixHeader != null)
                    .Select(a => a.TablixHeader.CellContents?.ReportItem);

                // Child report items can be found within the tablix body.
                var tbRI = TablixBody.TablixRows.SelectMany(row => row.TablixCells,
                    (row, cell) => cell.CellContents?.ReportItem);

                var all = txCornerRI.Concat(ttmRI).Concat(ttmRI1).Concat(tbRI)
                    .Where(x => x != null)
                    .Cast<IReportComponent>().ToArray();
                return new ReportComponentCollection(all);
            }
        }

        public BandLayoutOptions BandLayoutOptions { get; set; }

        /// <summary>
        /// The top-level row members come first, then the top-level column members; nested members
        /// are not added here. Next, every item from ReportItemsInScope that implements
        /// IScopeDefinition is added, which includes items inside nested data regions. The foreach
        /// casts each element to ReportItem, so an element of any other type would throw.
        /// </summary>
        public override IEnumerable ChildScopes
        {
            get 
            { 
                //Table, matrix and tablix might contain table groups, matrix groups and tablix dynamic cells.
                ArrayList childScopes = new ArrayList();

                childScopes.AddRange(TablixRowHierarchy.TablixMembers);
                childScopes.AddRange(TablixColumnHierarchy.TablixMembers);
                foreach (ReportItem r in this.ReportItemsInScope)
                {
                    if (r is IScopeDefinition)
                    {
                        childScopes.Add(r);
                    }
                }
                return childScopes;
            }
        }

        /// <summary>
        /// Returns all of the report items in the scope of the current instance. if any report items are data regions, then their report items are in scope as well.
        /// </summary>
        public override IEnumerable ReportItemsInScope
        {
            get 
            {
                // Parts are read in the order corner, body, row hierarchy, column hierarchy, and a
                // new list is built on every read. The corner is skipped when it is null.
                ArrayList reportItemsInScope = new ArrayList();

                //all the reportItems nested within cell contents:
                if (this.TablixCorner != null)
                {
                    foreach (var r in RomUtils.GetReportItemsFromScopeRecursively(TablixCorner.Components))
                    {
                        reportItemsInScope.Add(r);
                    }
                }

                foreach (var r in RomUtils.GetReportItemsFromScopeRecursively(TablixBody.Components))
                {
                    reportItemsInScope.Add(r);
                }

                foreach (var r in RomUtils.GetReportItemsFromScopeRecursively(TablixRowHierarchy.Components))
                {
                    reportItemsInScope.Add(r);
                }

                foreach (var r in RomUtils.GetReportItemsFromScopeRecursively(TablixColumnHierarchy.Components))
                {
                    reportItemsInScope.Add(r);
                }

                return reportItemsInScope;
            }
        }

        public override ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new System.ArgumentNullException(nameof(context));

            // Common checks come first, then the DataRegion base checks. The ArrayList is
            // converted to a typed ValidationEntry array at the end.
            ArrayList validationEntries = new ArrayList();
            validationEntries.AddRange(ValidateCommon(context));
            validationEntries.AddRange(base.Validate(context));

            return (ValidationEntry[])validationEntries.ToArray(typeof(ValidationEntry));
        }

        /// <summary>
        /// Unlike Validate, this method does not check context for null; context is used only by
        /// the visibility check at the end. Every other entry targets this tablix or one of its
        /// members.
        /// </summary>
        public ValidationEntry[] ValidateCommon(ValidationContext context)
        {
            ArrayList validationEntries = new ArrayList();

            // When the tablix itself starts a new section, one information entry is added if the
            // container reports a new-section item name. One more is added for each row member, at
            // any depth, whose grouping also starts a new section.
            if (NewSection)
            {
                string om = ReportComponentChecks.GetFirstNewSectionNameInContainer(this);
                if (!string.IsNullOrEmpty(om))
                {
                    string errorMessage = string.Format(Resources.Tablix_PageBreakOnTablix, Name, om);
                    validationEntries.Add(new ValidationEntry(Severity.Information, errorMessage, this));
                }
                foreach (var tm in GetAllTablixMembers(TablixRowHierarchy.TablixMembers))
                {
                    if ((tm.Grouping != null) && (tm.Grouping.NewSection))
                    {
                        string errorMessage = string.Format(Resources.Tablix_PageBreakOnTablixGroup, Name, tm.Grouping.Name);
                        validationEntries.Add(new ValidationEntry(Severity.Information, errorMessage, this));
                    }
                }
            }
            else
            {
                // When the tablix has no section break, two or more row groupings with NewSection
                // produce a single information entry, and one or none produce nothing. With three
                // such groupings, the entry is still added only once.
                int countPagebreak = 0;
                foreach (var tm in GetAllTablixMembers(TablixRowHierarchy.TablixMembers))
                {
                    if ((tm.Grouping != null) && (tm.Grouping.NewSection))
                    {
                        countPagebreak++;
                    }
                }
                if (countPagebreak > 1)
                {
                    string errorMessage = string.Format(Resources.Tablix_TooLowPrecedenceGrouping, Name);
                    validationEntries.Add(new ValidationEntry(Severity.Information, errorMessage, this));
                }
            }


            // Each column member at any depth is checked. RepeatOnNewPage and any KeepWithGroup
            // other than None are errors, a detail grouping may not have grouped descendants, and
            // a static member may not carry sorting.
            foreach (var columnHierarchyMember in GetAllTablixMembers(TablixColumnHierarchy.TablixMembers))
            {
                if (columnHierarchyMember.RepeatOnNewPage)
                {
                    string errorMessage = Resources.Tablix_RepeatOnNewPageOnColumnGroup;
                    validationEntries.Add(new ValidationEntry(Severity.Error, errorMessage,
                        new System.InvalidOperationException(errorMessage), columnHierarchyMember));
                }

                if (columnHierarchyMember.KeepWithGroup != KeepWithGroup.None)
                {
                    string errorMessage = Resources.Tablix_KeepWithGroupOfAboveOfNextOnColumnGroup;
                    validationEntries.Add(new ValidationEntry(Severity.Error, errorMessage,
                        new System.InvalidOperationException(errorMessage),
                        columnHierarchyMember));
                }

                if (columnHierarchyMember.Grouping != null)
                {
                    if (IsDetail(columnHierarchyMember.Grouping))
                    {
                        if (columnHierarchyMember.TablixMembers != null)
                        {
                            // Descendants are searched at every depth, and one error is added per
                            // grouped descendant, targeted at that descendant.
                            foreach (TablixMember childTm in GetAllTablixMembers(columnHierarchyMember.TablixMembers))
                            {
                                if (childTm.Grouping != null)
                                {
                                    string errorMessage = Resources.Tablix_NestedDynamicColumnHeaders;
                                    validationEntries.Add(new ValidationEntry(Severity.Error, errorMessage,
                                        new System.InvalidOperationException(errorMessage),
                                        childTm));
                                }
                            }
                        }
                    }
                }
                else if (columnHierarchyMember.Sorting.Count > 0)
                {
                    string errorMessage = Resources.Tablix_SortExpressionsCanBeAppliedOnlyToDynamicHeaders;
                    validationEntries.Add(new ValidationEntry(Severity.Error, errorMessage,
                        new System.InvalidOperationException(errorMessage),
                        columnHierarchyMember));
                }
            } // foreach column hierarchy member

            // Row members follow similar rules. A grouped member may not set KeepWithGroup, a
            // detail grouping may not have grouped descendants (reported with the nested-headers
            // message), and a static member may not carry sorting.
            foreach (var rowHierarchyMember in GetAllTablixMembers(TablixRowHierarchy.TablixMembers))
            {
                if (rowHierarchyMember.Grouping != null)
                {
                    if (rowHierarchyMember.KeepWithGroup != KeepWithGroup.None)
                    {
                        string errorMessage = Resources.Tablix_KeepWithGroupOfAboveOfNextOnStaticOuterGrouping;
                        validationEntries.Add(new ValidationEntry(Severity.Error, errorMessage,
                            new System.InvalidOperationException(errorMessage),
                            rowHierarchyMember));
                    }

                    if (IsDetail(rowHierarchyMember.Grouping))
                    {
                        if (rowHierarchyMember.TablixMembers != null)
                        {
                            foreach (TablixMember childTm in GetAllTablixMembers(rowHierarchyMember.TablixMembers))
                            {
                                if (childTm.Grouping != null)
                                {
                                    string errorMessage = Resources.Tablix_NestedDynamicColumnHeaders;
                                    validationEntries.Add(new ValidationEntry(Severity.Error, errorMessage,
                                        new System.InvalidOperationException(errorMessage),
                                        childTm));
                                }
                            }
                        }
                    }
                }
                else if (rowHierarchyMember.Sorting.Count > 0)
                {
                    string errorMessage = Resources.Tablix_SortExpressionsCanBeAppliedOnlyToDynamicHeaders;
                    validationEntries.Add(new ValidationEntry(Severity.Error, errorMessage,
                        new System.InvalidOperationException(errorMessage),
                        rowHierarchyMember));
                }

                // This check applies whether or not the member is grouped: one error is added per
                // grouped descendant, each targeted at the member itself. A member with a
                // non-detail grouping, KeepWithGroup set and two grouped descendants therefore
                // receives three errors in total.
                if (rowHierarchyMember.KeepWithGroup != KeepWithGroup.None)
                {
                    foreach (var innerTm in GetAllTablixMembers(rowHierarchyMember.TablixMembers)
                        .Where(innerTm => innerTm.Grouping != null))
                    {
                        string errorMessage = Resources.Tablix_KeepWithGroupOfAboveOfNextOnHiddenGrouping;
                        validationEntries.Add(new ValidationEntry(Severity.Error, errorMessage,
                            new System.InvalidOperationException(errorMessage),
                            rowHierarchyMember));
                    }
                }
            } // foreach row hierarchy member

            // Visibility is inherited, and its entries come last.
            validationEntries.AddRange(Visibility.Validate(context));

            return (ValidationEntry[])validationEntries.ToArray(typeof(ValidationEntry));
        }

        /// <summary>
        /// A grouping with no group expressions counts as detail. So does one whose first
        /// expression is the empty string, whatever expressions follow it.
        /// </summary>
        private static bool IsDetail(Grouping grouping)
        {
            return grouping.GroupExpressions.Count == 0 ||
                   grouping.GroupExpressions[0].IsEmptyString;
        }

        /// <summary>
        /// Walks the members depth first, using an explicit stack instead of recursion, and yields
        /// lazily, with parents before their children. Siblings come out last to first because they
        /// are pushed in order. For example, top-level members A and B, with A holding A1 and A2,
        /// yield B, A, A2, A1. Here the order only affects the order of validation entries.
        /// </summary>
        private static IEnumerable<TablixMember> GetAllTablixMembers(TablixItems<TablixMember> tablixMembers)
        {
            Stack<TablixMember> stack = new Stack<TablixMember>();
            foreach (TablixMember tablixMember in tablixMembers)
            {
                stack.Push(tablixMember);
            }

            while (stack.Count > 0)
            {
                TablixMember tm = stack.Pop();
                yield return tm;

                if (tm.TablixMembers != null)
                {
                    foreach (TablixMember childTm in tm.TablixMembers)
                    {
                        stack.Push(childTm);
                    }
                }
            }

            yield break;
        }
    } // class Tablix

    /// <summary>
    /// Band layout options.
    /// </summary>
    public class BandLayoutOptions
    {
        /// <summary>
        /// Default row count.
        /// </summary>
        public int RowCount { get; set; }

        /// <summary>
        /// Default column count.
        /// </summary>
        public int ColumnCount { get; set; }

        /// <summary>
        /// Format cover flow.
        /// </summary>
        public CoverFlow CoverFlow { get; set; }

        /// <summary>
        /// Format play axis.
        /// </summary>
        public PlayAxis PlayAxis { get; set; }

        /// <summary>
        /// Format tabstrip.
        /// </summary>
        public TabStrip TabStrip { get; set; }
    }

    /// <summary>
    /// Tabstrip format.
    /// </summary>
    public class TabStrip
    {
        /// <summary>
        /// Defines how to handle navigation item (links or images).
        /// </summary>
        public NavigationItem NavigationItem { get; set; }

        /// <summary>
        /// Slider format.
        /// </summary>
        public Slider Slider { get; set; }
    }

    /// <summary>
    /// PlayAxis format.
    /// </summary>
    public class PlayAxis
    {
        /// <summary>
        /// Slider format.
        /// </summary>
        public Slider Slider { get; set; }

        /// <summary>
        /// Dock option name (Top, Bottom, Left, Right).
        /// </summary>
        public string DockingOption { get; set; }
    }

    /// <summary>
    /// CoverFlow format settings.
    /// </summary>
    public class CoverFlow
    {
        /// <summary>
        /// Defines how to handle navigation item (links or images).
        /// </summary>
        public NavigationItem NavigationItem { get; set; }

        /// <summary>
        /// Slider format.
        /// </summary>
        public Slider Slider { get; set; }
    }
}
