using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using System.Linq;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// A DataRegion presents and retrieves data using a specific layout that enables the user to visualize or
    /// edit data in meaningful ways. It serves as the data-bound region, data scope, and naming scope boundary for its contents.
    /// </summary>
    [ToolboxItem(false)]
    [ResourceDisplayName("TablixDisplayName")]
    public sealed class Tablix : DataRegion, IReportComponentContainer
    {
        #region Fields

        private TablixCorner _tablixCorner;
        private readonly TablixBody _tablixBody = new TablixBody();
        private readonly TablixHierarchy _columnHierarchy = new TablixHierarchy();
        private readonly TablixHierarchy _rowHierarchy = new TablixHierarchy();
        private LayoutDirection _layoutDirection;
        private int _groupsBeforeRowHeader;
        private bool _repeatColumnHeaders;
        private bool _repeatRowHeaders;
        private bool _fixedColumnHeaders;
        private bool _fixedRowHeaders;
        private bool _omitBorderOnPageBreak;
        private PageBreak _pageBreak = new PageBreak();
        private readonly SortByCollection _sorting = new SortByCollection();
        private ActionInfo _actionInfo;
        private readonly CustomPropertyDefinitionCollection _customProperties = new CustomPropertyDefinitionCollection();
        private ExpressionInfo _pageName;
        private int _frozenRows;
        private int _frozenColumns;
        private bool _repeatToFill;
        #endregion //Fields

        /// <summary>
        /// The <see cref="Tablix"/> constructor.  Class initializer.
        /// </summary>
        public Tablix()
        {
            // The body and both hierarchies are created once and never replaced, so their parent
            // link is set here; the corner is optional and gets its parent in its setter instead.
            _tablixBody.Parent = this;
            _columnHierarchy.Parent = this;
            _rowHierarchy.Parent = this;
        }

        #region Properties

        /// <summary>
        /// A non-negative integer that describes the number of rows that are always displayed at the top when rendering in a interactive view.
        /// The default value is 0. 
        /// </summary>
        public int FrozenRows
        {
            get
            {
                return _frozenRows;
            }
            set
            {
                Validator2.ValidateInteger(value);
                _frozenRows = value;
            }
        }

        /// <summary>
        /// A non-negative integer that describes the number of columns that are always displayed at the left when rendering in an interactive view.
        /// The default value is 0. 
        /// </summary>
        public int FrozenColumns
        {
            get
            {
                return _frozenColumns;
            }
            set
            {
                Validator2.ValidateInteger(value);
                _frozenColumns = value;
            }
        }

        /// <summary>
        /// A rectangle that defines the upper left corner of a tablix.
        /// </summary>
        public TablixCorner TablixCorner
        {
            get { return _tablixCorner; }
            set
            {
                _tablixCorner = value;
                if (_tablixCorner != null)
                {
                    _tablixCorner.Parent = this;
                }
            }
        }

        /// <summary>
        /// Groups the members that make up the body of a tablix.
        /// </summary>
        public TablixBody TablixBody { get { return _tablixBody; } }

        /// <summary>
        /// Groups the members that make up the columns of a tablix.
        /// </summary>
        public TablixHierarchy TablixColumnHierarchy { get { return _columnHierarchy; } }

        /// <summary>
        /// Groups the members that make up the rows of a tablix.
        /// </summary>
        public TablixHierarchy TablixRowHierarchy { get { return _rowHierarchy; } }

        /// <summary>
        /// Indicates the dominant flow of a tablix.
        /// </summary>
        /// <value>Possible values are: <see cref="LayoutDirection.LTR"/>, <see cref="LayoutDirection.RTL"/>.
        /// <para>The default value is <see cref="LayoutDirection.LTR"/>.</para></value>
        /// <remarks>Configurations where the column headers are on the right hand side is not supported.3</remarks>
        public LayoutDirection LayoutDirection
        {
            get { return _layoutDirection; }
            set { Validator2.ValidateEnum(value, typeof(LayoutDirection)); _layoutDirection = value; }
        }

        /// <summary>
        /// The number of inner row groups following which the row header will repeat. This setting is optional and the
        /// default value is the number of innermost row groups. 
        /// </summary>
        public int GroupsBeforeRowHeaders
        {
            get { return _groupsBeforeRowHeader; }
            set { Validator2.ValidateInteger(value); _groupsBeforeRowHeader = value; }
        }

        /// <summary>
        /// Boolean value indicating whether the separator border between tablix members which are on a page break
        /// is suppressed or not. The default value is False.
        /// </summary>
        public bool OmitBorderOnPageBreak
        {
            get { return _omitBorderOnPageBreak; }
            set { _omitBorderOnPageBreak = value; }
        }

        /// <summary>
        /// A Boolean value where (false = no repeat on page) that indicates whether to repeat column headers on consecutive rendering
        /// pages when a table requires more than one page to render. Default value is True.
        /// </summary>
        public bool RepeatColumnHeaders
        {
            get { return _repeatColumnHeaders; }
            set { _repeatColumnHeaders = value; }
        }

        /// <summary>
        /// A Boolean value where (false = no repeat on page) that indicates whether to repeat row headers on consecutive rendering
        /// pages when a table requires more than one page to render. This is an optional setting, and the default value is true.
        /// </summary>
        public bool RepeatRowHeaders
        {
            get { return _repeatRowHeaders; }
            set { _repeatRowHeaders = value; }
        }

        /// <summary>
        /// The delay-rendering override for the Tablix. When false the tablix will be buffered, and all of the headers can be trusted to be correct.
        /// This is a conditional Design Tier requirement.
        /// </summary>
        public bool FixedColumnHeaders
        {
            get { return _fixedColumnHeaders; }
            set { _fixedColumnHeaders = value; }
        }

        /// <summary>
        /// The delay-rendering override for the Tablix. When false the tablix will be buffered, and all of the headers can be trusted to be correct.
        /// This is a conditional Design Tier requirement.
        /// </summary>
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

        /// <summary>
        /// Gets or sets a value that indicates whether the tablix can scroll.
        /// </summary>
        public bool CanScroll { get; set; }

        /// <summary>
        /// The Length type that types the bottom margin of the Tablix.
        /// </summary>
        public Length BottomMargin { get; set; }

        /// <summary>
        /// The Length type that types left margin of the Tablix.
        /// </summary>
        public Length LeftMargin { get; set; }

        /// <summary>
        /// Gets or sets the Length type that types right margin of the Tablix.
        /// </summary>
        public Length RightMargin { get; set; }

        /// <summary>
        /// The Length type that types top margin of the Tablix.
        /// </summary>
        public Length TopMargin { get; set; }

        /// <summary>
        /// Gets or sets a collection of page break properties.
        /// </summary>
        public PageBreak PageBreak
        {
            get { return _pageBreak; }
            set
            {
                if (value != null)
                {
                    // Keeps the inherited PageBreakAtStart and PageBreakAtEnd flags in step with
                    // the break location; StartAndEnd sets both. A null value clears the break but
                    // leaves both flags as they were.
                    PageBreakAtStart = value.BreakLocation == BreakLocation.Start || value.BreakLocation == BreakLocation.StartAndEnd ;
                    PageBreakAtEnd = value.BreakLocation == BreakLocation.End || value.BreakLocation == BreakLocation.StartAndEnd;
                }
                _pageBreak = value;
            }
        }

        /// <summary>
        /// Gets a <see cref="SortByCollection"/> of sort properties.
        /// </summary>
        public SortByCollection Sorting { get { return _sorting; } }

        /// <summary>
        /// A collection of actions <see cref="ActionInfo"/> to be performed when the user invokes the item in the report.
        /// Example: When a user hovers over a text box containing an employee name, the full name of the employee could be displayed.
        /// </summary>
        public ActionInfo ActionInfo
        {
            get
            {
                return _actionInfo;
            }
            set
            {
                if (value != null)
                {
                    // Mirrors the first action into the inherited Action property, or null if the
                    // collection is empty. Assigning null leaves Action unchanged.
                    Action = value.Actions.FirstOrDefault();
                }
                _actionInfo = value;
            }
        }

        /// <summary>
        /// Gets a <see cref="CustomPropertyDefinitionCollection"/>, additional report-defined properties for the data region.
        /// </summary>
        public CustomPropertyDefinitionCollection CustomProperties { get { return _customProperties; } }

        /// <summary>
        /// The collection of report items contained by the <see cref="Tablix"/>.
        /// </summary>
        public ReportComponentCollection Components
        {
            get
            {
                var corner = TablixCorner;
                var cornerRows = corner?.TablixCornerRows;
                // Corner cells are read row by row and yield null when a cell has no contents;
                // those nulls are filtered out at the end rather than here.
                var cornerCells = (cornerRows ?? Enumerable.Empty<TablixCornerRow>()).SelectMany(row => row.TablixCornerCell, (row, cell) => cell.CellContents?.ReportItem);
                // Walks every level of the column hierarchy, so nested group headers are included
                // too, not only the top members. Members without a header add nothing.
                var columnHeadersCells = TablixColumnHierarchy.TablixMembers.Flatten(c => c.TablixMembers)
                    .Select(m => new { m, h = m.TablixHeader })
                    .Where(b => b.h != null)
                    .Select(b => b.h.CellContents?.ReportItem);
                var rowHeadersCells = TablixRowHierarchy.TablixMembers.Flatten(c => c.TablixMembers)
                    .Select(m => new { m, h = m.TablixHeader })
                    .Where(b => b.h != null)
                    .Select(b => b.h.CellContents?.ReportItem);
                var cells = TablixBody.TablixRows.SelectMany(row => row.TablixCells, (row, cell) => cell.CellContents?.ReportItem);
                // The order is corner, column headers, row headers, body. It is built on each
                // call, so the result is a snapshot and adding to it does not change the tablix.
                return new ReportComponentCollection(cornerCells.Concat(columnHeadersCells).Concat(rowHeadersCells).Concat(cells).Where(x => x != null).Cast<IReportComponent>().ToArray());
            }
        }

        /// <summary>
        /// Gets or sets the BandList properties of the <see cref="Tablix"/>.
        /// </summary>
        public BandLayoutOptions BandLayoutOptions { get; set; }
        #endregion // Properties

        #region Overrides

        /// <summary>
        /// Gets an IEnumerable that contains all the scopes from the report. 
        /// </summary>
        /// <returns>An IEnumerable that contains all the scopes of the report.</returns>
        public override IEnumerable ChildScopes
        {
            get
            {
                ArrayList children = new ArrayList();

                // Only the top-level members of each hierarchy are added here; nested members are
                // treated as scopes of their parents.
                children.AddRange(TablixRowHierarchy.TablixMembers);
                children.AddRange(TablixColumnHierarchy.TablixMembers);
                // Items that do not define a scope of their own are skipped.
                foreach (ReportItem ri in ReportItemsInScope)
                {
                    if (!(ri is IScopeDefinition))
                        continue;
                    children.Add(ri);
                }
                return children;
            }

        }

        /// <summary>
        /// Gets the items in scope.
        /// </summary>
        /// <returns>
        /// An <b>IEnumerable</b> that contains all of the report items in scope.
        /// </returns>
        public override IEnumerable ReportItemsInScope
        {
            get
            {
                ArrayList itemsInScope = new ArrayList();
                // The corner is optional, while the body and hierarchies always exist, so only the
                // corner needs a null check.
                if (TablixCorner != null)
                {
                    foreach (ReportItem ri in RomUtils.GetReportItemsFromScopeRecursively(TablixCorner.Components))
                    {
                        itemsInScope.Add(ri);
                    }
                }
                foreach (ReportItem ri in RomUtils.GetReportItemsFromScopeRecursively(TablixBody.Components))
                {
                    itemsInScope.Add(ri);
                }
                foreach (ReportItem ri in RomUtils.GetReportItemsFromScopeRecursively(TablixRowHierarchy.Components))
                {
                    itemsInScope.Add(ri);
                }
                foreach (ReportItem ri in RomUtils.GetReportItemsFromScopeRecursively(TablixColumnHierarchy.Components))
                {
                    itemsInScope.Add(ri);
                }
                return itemsInScope;
            }
        }

        /// <summary>
        /// Validates the Tablix
        /// </summary>
        /// <param name="context">Report context.</param>
        /// <returns>An array of ValidationEntry validation entries. A corresponding element of this array will have an error for this item if
        /// this item either is invalid or has a child issue. I.e. each item in the tree will be represented by an array, with each item in the
        /// tree's error (including this one) contained in that array, whether this item or a child is invalid. The length of the returned array
        /// should and must always match the length of the input objects array.</returns>
        public override ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            ArrayList list = new ArrayList();
            // Tablix-specific entries come before the ones from the base class.
            list.AddRange(ValidateCommon(context));
            list.AddRange(base.Validate(context));

            return (ValidationEntry[])list.ToArray(typeof(ValidationEntry));
        }
        #endregion // Overrides

        #region Other

        /// <summary>
        /// Tablix specific validation
        /// </summary>
        /// <param name="context">Validation context</param>
        /// <returns>entries</returns>
        public ValidationEntry[] ValidateCommon(ValidationContext context)
        {
            ArrayList list = new ArrayList();

            // A sectionbreak can 'breakon' at most 1 member
            if (NewSection)
            {
                string name = ReportValidationHelpers.GetNewSectionNameFromContainer(this);
                if (!string.IsNullOrEmpty((name)))
                {
                    string errorString = string.Format(Resources.ChildDataRegionHasNewSectionSet, Name, name);
                    list.Add(new ValidationEntry(Severity.Information, errorString, this));
                }
                // Only the row hierarchy is checked for section breaks; column groups are not
                // examined.
                foreach (TablixMember member in GetAllTablixMembers(TablixRowHierarchy.TablixMembers))
                {
                    if ((member.Grouping != null) && (member.Grouping.NewSection))
                    {
                        string errorString = string.Format(Resources.ChildGroupHasNewSectionSet, Name, member.Grouping.Name);
                        list.Add(new ValidationEntry(Severity.Information, errorString, this));
                    }
                }
            }
            else
            {
                int newSectionCount = 0;
                foreach (TablixMember member in GetAllTablixMembers(TablixRowHierarchy.TablixMembers))
                {
                    if ((member.Grouping != null) && (member.Grouping.NewSection))
                    {
                        newSectionCount++;
                    }
                }
                // A single row group with a section break is allowed; only two or more are
                // reported.
                if (newSectionCount > 1)
                {
                    string errorString = string.Format(Resources.SeveralGroupsHasNewSectionSet, Name);
                    list.Add(new ValidationEntry(Severity.Information, errorString, this));
                }
            }

            // Every column member at every depth is checked, not just the top level.
            foreach (TablixMember member in GetAllTablixMembers(TablixColumnHierarchy.TablixMembers))
            {
                // A column group cannot have the RepeatOnNewPage
                if (member.RepeatOnNewPage == true)
                {
                    var invalidOpex = new InvalidOperationException(Resources.InvalidTablixMemberColumnRepeatOnNewPage);
                    list.Add(new ValidationEntry(Severity.Error, Resources.InvalidTablixMemberColumnRepeatOnNewPage, invalidOpex, member));
                }

                // A column group cannot have the KeepWith
                if (member.KeepWithGroup != KeepWithGroup.None)
                {
                    var invalidOpex = new InvalidOperationException(Resources.InvalidTablixMemberColumnKeepWithGroup);
                    list.Add(new ValidationEntry(Severity.Error, Resources.InvalidTablixMemberColumnKeepWithGroup, invalidOpex, member));
                }

                // Static Groups don't have groups, so they can't have children or sorts
                if (member.Grouping != null)
                {
                    // Below a detail group, any descendant that has its own grouping is reported
                    // against that descendant.
                    if (IsDetail(member.Grouping) && member.TablixMembers != null)
                    {
                        foreach (var tablixMember in GetAllTablixMembers(member.TablixMembers))
                        {
                            if (tablixMember.Grouping != null)
                            {
                                var invalidOpex = new InvalidOperationException(Resources.InvalidTablixMemberGroupDetailAncestor);
                                list.Add(new ValidationEntry(Severity.Error, Resources.InvalidTablixMemberGroupDetailAncestor, invalidOpex, tablixMember));
                            }
                        }
                    }
                }
                else if (member.Sorting.Count > 0)
                {
                    var invalidOpex = new InvalidOperationException(Resources.InvalidTablixMemberSortingWithoutGroup);
                    list.Add(new ValidationEntry(Severity.Error, Resources.InvalidTablixMemberSortingWithoutGroup, invalidOpex, member));
                }
            }

            foreach (TablixMember member in GetAllTablixMembers(TablixRowHierarchy.TablixMembers))
            {
                if (member.Grouping != null)
                {
                    // In the row hierarchy a dynamic member, one that has a grouping, may not keep
                    // with a group; static members may.
                    if (member.KeepWithGroup != KeepWithGroup.None)
                    {
                        var invalidOpex = new InvalidOperationException(Resources.InvalidTablixMemberDynamicKeepWithGroup);
                        list.Add(new ValidationEntry(Severity.Error, Resources.InvalidTablixMemberDynamicKeepWithGroup, invalidOpex, member));
                    }
                    if (IsDetail(member.Grouping) && member.TablixMembers != null)
                    {
                        foreach (var tablixMember in GetAllTablixMembers(member.TablixMembers))
                        {
                            if (tablixMember.Grouping != null)
                            {
                                var invalidOpex = new InvalidOperationException(Resources.InvalidTablixMemberGroupDetailAncestor);
                                list.Add(new ValidationEntry(Severity.Error, Resources.InvalidTablixMemberGroupDetailAncestor, invalidOpex, tablixMember));
                            }
                        }
                    }
                }
                else if (member.Sorting.Count > 0)
                {
                    var invalidOpex = new InvalidOperationException(Resources.InvalidTablixMemberSortingWithoutGroup);
                    list.Add(new ValidationEntry(Severity.Error, Resources.InvalidTablixMemberSortingWithoutGroup, invalidOpex, member));
                }

                // A static member that keeps with a group may not contain dynamic descendants.
                // Each offending descendant adds one entry, but the entry points to this member,
                // so the same member can be reported several times.
                if (member.KeepWithGroup != KeepWithGroup.None)
                {
                    // Unlike the detail checks above, there is no null check on the child
                    // collection here.
                    foreach (var tablixMember in GetAllTablixMembers(member.TablixMembers))
                    {
                        if (tablixMember.Grouping != null)
                        {
                            var invalidOpex = new InvalidOperationException(Resources.InvalidTablixMemberDynamicDescendantKeepWithGroup);
                            list.Add(new ValidationEntry(Severity.Error, Resources.InvalidTablixMemberDynamicDescendantKeepWithGroup, invalidOpex, member));
                        }
                    }
                }
            }

            // Visibility is validated last, so its entries come after every tablix-specific entry.
            list.AddRange(Visibility.Validate(context));

            return (ValidationEntry[])list.ToArray(typeof(ValidationEntry));
        }

        /// <summary>
        /// A grouping counts as detail when it has no expressions, or when its first expression is
        /// empty. Only the first expression is looked at.
        /// </summary>
        private static bool IsDetail(Grouping grouping)
        {
            return grouping.GroupExpressions.Count == 0
                   || grouping.GroupExpressions[0].IsEmptyString;
        }

        /// <summary>
        /// Uses an explicit stack rather than recursion, so deep hierarchies cannot overflow the
        /// call stack. Order is depth first, but siblings come out in reverse; the validation above
        /// does not depend on that order.
        /// </summary>
        private static IEnumerable<TablixMember> GetAllTablixMembers(TablixItems<TablixMember> tablixMembers)
        {
            var stack = new Stack<TablixMember>();

            foreach (var tablixMember in tablixMembers)
            {
                stack.Push(tablixMember);
            }

            // Each member is yielded before its children are pushed, so a caller that stops early
            // never walks the rest of the tree.
            while (stack.Count > 0)
            {
                var currentNode = stack.Pop();

                yield return currentNode;
                if (currentNode.TablixMembers != null)
                {
                    foreach (var tablixMember in currentNode.TablixMembers)
                    {
                        stack.Push(tablixMember);
                    }
                }
            }
        }
        #endregion // Other
    }

    public class BandLayoutOptions
    {
        public BandLayoutOptions() { }
        public int RowCount { get; set; }
        public int ColumnCount { get; set; }
        public CoverFlow CoverFlow { get; set; }
        public PlayAxis PlayAxis { get; set; }
        public TabStrip TabStrip { get; set; }
    }

    public class TabStrip
    {
        public TabStrip() { }
        public NavigationItem NavigationItem { get; set; }
        public Slider Slider { get; set; }
    }

    public class PlayAxis
    {
        public PlayAxis() { }
        public Slider Slider { get; set; }
        public string DockingOption { get; set; }
    }

    public class CoverFlow
    {
        public CoverFlow() { }
        public NavigationItem NavigationItem { get; set; }
        public Slider Slider { get; set; }
    }

    public class Slider
    {
        public Slider() { }
        public bool Hidden { get; set; }
        public LabelData LabelData { get; set; }
    }

    public class LabelData
    {
        public LabelData() { }
        public string DataSetName { get; set; }
        public string Key { get; set; }
        public string Label { get; set; }
    }

    public class NavigationItem
    {
        public NavigationItem() { }
        public string ReportItemReference { get; set; }
        public ReportItem ReportItem { get; set; }
    }
}
