using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.QuaveRen.Rdl.Validation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace GrapeCity.QuaveRen.PageReportModel
{
	using Resources = GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources;

    /// <summary>
    /// A corner cell of a tablix
    /// </summary>
    [
    ToolboxItem(false)
    ]
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
    public sealed class TablixCorner : ReportComponent, IReportComponentContainer, IValidateable
    {
        private readonly TablixItems<TablixCornerRow> _tablixCornerRows;

        /// <summary>
        /// Construct a new tablix corner
        /// </summary>
        public TablixCorner()
        {
            _tablixCornerRows = new TablixItems<TablixCornerRow>(this);
        }

        /// <summary>
        /// The rows of the tablix corner
        /// </summary>
        public TablixItems<TablixCornerRow> TablixCornerRows
        {
            get { return _tablixCornerRows; }
        }
        /// <summary>
        /// Validate the component.
        /// </summary>
        /// <param name="context">Current validation context.</param>
        /// <returns>Array of validation entries.</returns>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));

#pragma warning disable RCS1186 // Use Regex instance instead of static method.
            ArrayList entries = new ArrayList();
            Dictionary<int, Length> levels = GetHierarchyLevels(((Tablix)Parent).TablixColumnHierarchy.TablixMembers);
            // The column hierarchy yields one level per distinct header start offset plus a final
            // entry for the total depth, so the corner needs one row per header level. Example:
            // header starts at 0 and 0.25in give three entries, so two corner rows are expected.
            if (TablixCornerRows.Count != levels.Count - 1)
            {
                var message = Resources.ErrorTablesCornerInvalidRow;
                entries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
            }
            Dictionary<int, Length> rowLevels = GetHierarchyLevels(((Tablix)Parent).TablixRowHierarchy.TablixMembers);
            // Same rule across: every corner row must have one cell per row-header level, using
            // the row hierarchy's level count minus the trailing total-depth entry.
            if (TablixCornerRows.Any(r => r.TablixCornerCell.Count != rowLevels.Count - 1))
            {
                var message = Resources.ErrorTablixCornerRowHasInvalidCells;
                entries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
            }
            int rowCount = TablixCornerRows.Count;
            // Reads the first row, if any, to size the grid. Column count is taken from the first
            // row only; a longer later row is not walked past this width, and a shorter one is
            // walked only to its own width.
            int colCount = rowCount > 0 ? TablixCornerRows[0].TablixCornerCell.Count : 0;
            // Marks grid positions covered by a span from an earlier cell; a covered position must
            // hold no contents of its own.
            var cells = new bool[rowCount, colCount];
            for (int r = 0; r < rowCount; r++)
            {
                TablixCornerRow tcr = TablixCornerRows[r];
                for (int c = 0; c < colCount && c < tcr.TablixCornerCell.Count; c++)
                {
                    TablixCornerCell cell = tcr.TablixCornerCell[c];
                    if (cells[r, c])
                    {
                        if (cell.CellContents != null)
                        {
                            var message = Resources.ErrorMergedCellNotEmpty;
                            entries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), cell));
                        }
                    }
                    else
                    {
                        if (cell.CellContents != null)
                        {
                            // Every position the span covers is marked; positions past the grid
                            // edge are not. A span of 1 or less marks nothing.
                            for (int i = 0; i < cell.CellContents.RowSpan && r + i < rowCount; i++)
                                for (int j = 0; j < cell.CellContents.ColSpan && c + j < colCount; j++)
                                    if (i > 0 || j > 0)
                                        cells[r + i, c + j] = true;
                            // The check that flags a page break inside a data region reports it
                            // with the empty-cell warning text.
                            if (ReportComponentChecks.HasPageBreakInDataRegion(cell.CellContents))
                            {
                                var message = Resources.WarnCellIsEmpty;
                                entries.Add(new ValidationEntry(Severity.Warning, message, cell));
                            }
                        }
                    }
                }
            }
            return (ValidationEntry[])entries.ToArray(typeof(ValidationEntry));
#pragma warning restore RCS1186 // Use Regex instance instead of static method.
        }
        /// <summary>
        /// Returns levels keyed 0..n-1 by ascending header start offset, plus key n holding the
        /// deepest end offset of any branch. With no headers at all the result is the single entry
        /// {0: the deepest end offset}, so Count - 1 is 0.
        /// </summary>
        private static Dictionary<int, Length> GetHierarchyLevels(IEnumerable<TablixMember> members)
        {
            var maxDistance = Length.Zero;
            var collectedDistances = new HashSet<Length>();

            foreach (var m in members)
            {
                var dst = CollectDistances(m, Length.Zero, collectedDistances);
                if (dst > maxDistance)
                    maxDistance = dst;
            }

            // Offsets are sorted so the dictionary key is the level index, from the outermost
            // header inward.
            Dictionary<int, Length> levels = collectedDistances.OrderBy(d => d).Select((d, i) => new { Index = i, Distance = d }).ToDictionary(a => a.Index, a => a.Distance);

            // The extra entry is why callers compare counts against levels.Count - 1.
            levels.Add(levels.Count, maxDistance);

            return levels;
        }
        /// <summary>
        /// Records the start offset of every header in the subtree and returns the farthest end
        /// offset reached below this member.
        /// </summary>
        private static Length CollectDistances(TablixMember member, Length start, HashSet<Length> distances)
        {
            if (member.TablixHeader != null)
            {
                // Offsets within 5 twips of one already recorded count as the same level, so small
                // rounding differences between sibling branches do not create extra levels.
                if (!distances.Any(d => Math.Abs(d.ToTwips() - start.ToTwips()) < 5))
                {
                    distances.Add(start);
                }
            }
            // A member without a header contributes no end offset of its own; its end comes only
            // from its children.
            var end = member.TablixHeader != null ? start + member.TablixHeader.Size : Length.Zero;

            if (member.TablixMembers != null)
            {
                foreach (var sm in member.TablixMembers)
                {
                    // Children start where this member's header ends, or at the same offset when
                    // it has no header.
                    var dst = CollectDistances(sm, start + (member.TablixHeader != null ? member.TablixHeader.Size : Length.Zero), distances);
                    if (dst > end)
                        end = dst;
                }
            }

            return end;
        }

        /// <inheritdoc/>
        public ReportComponentCollection Components
        {
            get
            {
                IReportComponent[] components = TablixCornerRows.ToArray();
                return new ReportComponentCollection(components);
            }
        }
    }

    /// <summary>
    /// A row of a tablix corner
    /// </summary>
    [
    ToolboxItem(false)
    ]
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
    public sealed class TablixCornerRow : ReportComponent, IReportComponentContainer, IValidateable
    {
        private readonly TablixItems<TablixCornerCell> _tablixCornerCell;

        /// <summary>
        /// Construct a new tablix corner row.
        /// </summary>
        public TablixCornerRow()
        {
            _tablixCornerCell = new TablixItems<TablixCornerCell>(this);
        }

        /// <summary>
        /// The cells in the corner row
        /// </summary>
        public TablixItems<TablixCornerCell> TablixCornerCell
        {
            get { return _tablixCornerCell; }
        }
        /// <summary>
        /// Validate the component.
        /// </summary>
        /// <param name="context">Current validation context.</param>
        /// <returns>Array of validation entries.</returns>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            var entries = new ArrayList();

            if (TablixCornerCell.Count < 1)
            {
                var ex = ValidationReportException.MissingRequiredElement(nameof(TablixCornerRow), nameof(TablixCornerCell));
                entries.Add(new ValidationEntry(Severity.Error, ex.Message, ex, this));
            }
            else
            {
                // Find the enclosing tablix
                Tablix tablix = null;
                // Walks up the container chain to the first Tablix. If none is found, tablix stays
                // null and the next loop throws NullReferenceException.
                for (IReportComponentContainer cont = this.Parent; cont != null; cont = cont.Parent)
                {
                    tablix = cont as Tablix;
                    if (tablix != null)
                        break;
                }

                // This part checks to make sure there are enough cells in the corner
                // to describe all the row headers. 
                int cols = 0;
                // The widest row-header branch sets the minimum cell count, e.g. a group header
                // over a detail header gives 2.
                foreach (var tm in tablix.TablixRowHierarchy.TablixMembers)
                {
                    cols = Math.Max(cols, GetHeaderCount(tm));
                }
                if (cols > TablixCornerCell.Count)
                {
                    var message = Resources.ErrorTablixCornerRowHasInvalidCells;
                    entries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
                }
            }
            return (ValidationEntry[])entries.ToArray(typeof(ValidationEntry));
        }

        /// <summary>
        /// Counts header levels on the deepest path below a member: 1 for its own header plus the
        /// maximum over its children. A null member counts 0.
        /// </summary>
        private static int GetHeaderCount(TablixMember tablixMember)
        {
            int headers = 0;
            if (tablixMember != null && tablixMember.TablixHeader != null)
                ++headers;
            if (tablixMember != null && tablixMember.TablixMembers != null)
            {
                int cols = 0;
                foreach (var tm in tablixMember.TablixMembers)
                {
                    cols = Math.Max(cols, GetHeaderCount(tm));
                }
                headers += cols;
            }
            return headers;
        }
        /// <inheritdoc/>
        public ReportComponentCollection Components
        {
            get
            {
                IReportComponent[] components = TablixCornerCell.ToArray();
                return new ReportComponentCollection(components);
            }
        }
    }
    /// <summary>
    /// This implements a cell of <see cref="TablixCornerRow"/>.
    /// </summary>
    [
    ToolboxItem(false)
    ]
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
    public sealed class TablixCornerCell : ReportComponent, IReportComponentContainer, IValidateable
    {
        /// <summary>
        /// Setting contents re-parents the new value but leaves the previous contents' Parent
        /// unchanged, unlike TablixHeader.
        /// </summary>
        private CellContents _cellContents;

        /// <summary>
        /// Construct a new tablix corner cell
        /// </summary>
        public TablixCornerCell()
        {
        }

        /// <summary>
        /// The cell contents of the corner cell
        /// </summary>
        public CellContents CellContents
        {
            get { return _cellContents; }
            set
            {
                _cellContents = value;
                if (_cellContents != null)
                    _cellContents.Parent = this;
            }
        }
        /// <summary>
        /// Validate the component.
        /// </summary>
        /// <param name="context">Current validation context.</param>
        /// <returns>Array of validation entries.</returns>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));

#pragma warning disable RCS1186 // Use Regex instance instead of static method.
            var entries = new ArrayList();
            if (CellContents != null)
            {
                if (ReportComponentChecks.HasPageBreakInDataRegion(CellContents))
                {
                    var message = Resources.WarnCellIsEmpty;
                    entries.Add(new ValidationEntry(Severity.Warning, message, this));
                }
            }
            return (ValidationEntry[])entries.ToArray(typeof(ValidationEntry));
#pragma warning restore RCS1186 // Use Regex instance instead of static method.
        }
        /// <inheritdoc/>
        public ReportComponentCollection Components
        {
            get
            {
                if (_cellContents != null)
                    return new ReportComponentCollection(new IReportComponent[] { _cellContents });
                return new ReportComponentCollection(new IReportComponent[0]);
            }
        }
    }

    /// <summary>
    /// This class implements a tablix hierarchy.
    /// </summary>
    [
    ToolboxItem(false)]
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
    public sealed class TablixHierarchy : ReportComponent, IReportComponentContainer, IValidateable
    {
        private readonly TablixItems<TablixMember> _tablixMembers;

        /// <summary>
        /// Construct a new TablixHierarchy.
        /// </summary>
        public TablixHierarchy()
        {
            _tablixMembers = new TablixItems<TablixMember>(this);
        }

        /// <summary>
        /// The members of the hierarchy
        /// </summary>
        public TablixItems<TablixMember> TablixMembers
        {
            get { return _tablixMembers; }
        }

        /// <inheritdoc/>
        public ReportComponentCollection Components
        {
            get
            {
                IReportComponent[] components = TablixMembers.ToArray();
                return new ReportComponentCollection(components);
            }
        }

        /// <summary>
        /// Validate the TablixHierarchy
        /// </summary>
        /// <param name="context">Current validation context.</param>
        /// <returns>Array of validation entries.</returns>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            var entries = new List<ValidationEntry>();

            if (!this.EnsureHierarchySizeIsSameForAllBranches())
            {
                var message = Resources.ErrorTablixHierarchyInvalidSize;
                entries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
            }

            return entries.ToArray();
        }

        private bool EnsureHierarchySizeIsSameForAllBranches()
        {
            // Valid when every leaf branch ends at the same cumulative header size, i.e. all
            // branches give at most one distinct value. An empty hierarchy has no branches and
            // passes.
            return !GetBranchSizes(this.TablixMembers, 0).Distinct().Skip(1).Any();
        }

        /// <summary>
        /// Yields, for each leaf member, the summed header sizes in whole twips from the root down
        /// to it. The sizes are added unrounded and only the sum is rounded to the nearest twip.
        /// </summary>
        private static IEnumerable<int> GetBranchSizes(IEnumerable<TablixMember> tablixMembers, double start)
        {
            foreach (var m in tablixMembers)
            {
                var tlxStart = start;
                if (m.TablixHeader != null)
                    tlxStart += m.TablixHeader.Size.ToTwips();

                // Assumes TablixMembers is never null, which the TablixMember constructor and
                // private setter guarantee.
                if (m.TablixMembers.Any())
                {
                    foreach (var branchSize in GetBranchSizes(m.TablixMembers, tlxStart))
                        yield return branchSize;
                }
                else
                {
                    yield return (int)Math.Round(tlxStart);
                }
            }
        }
    }

    /// <summary>
    /// This class implements a tablix member.
    /// </summary>
    [
    ToolboxItem(false)]
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
    public sealed class TablixMember : ReportComponent, IReportComponentContainer, IValidateable, IScopeDefinition
    {
        /// <summary>
        /// Construct a new TablixMember.
        /// </summary>
        public TablixMember()
        {
            CustomProperties = new CustomPropertyDefinitionCollection();
            DataElementOutput = DataElementOutput.Auto;
            DataElementName = string.Empty;
            KeepWithGroup = KeepWithGroup.None;
            Sorting = new SortByCollection();
            Visibility = new Visibility();
            TablixMembers = new TablixItems<TablixMember>(this);
        }

        /// <summary>
        /// The grouping of the tablix member
        /// </summary>
        public Grouping Grouping { get; set; }

        /// <summary>
        /// The sortings of the tablix member
        /// </summary>
        public SortByCollection Sorting { get; private set; }

        /// <summary>
        /// The visibility of the tablix member
        /// </summary>
        public Visibility Visibility { get; set; }

        /// <summary>
        /// The members of the tablix member.
        /// </summary>
        public TablixItems<TablixMember> TablixMembers { get; private set; }

        /// <summary>
        /// The content of the header of the tablix member.
        /// </summary>
        public TablixHeader TablixHeader { get; set; }

        /// <summary>
        /// Custom properties of the tablix member.
        /// </summary>
        public CustomPropertyDefinitionCollection CustomProperties { get; private set; }

        /// <summary>
        /// Whether the tablix member may contain fixed data.
        /// </summary>
        public bool FixedData { get; set; }

        /// <summary>
        /// Whether the tablix member may contain no rows.
        /// </summary>
        public bool HideIfNoRows { get; set; }

        /// <summary>
        /// Keep the group together on one page.
        /// </summary>
        public KeepWithGroup KeepWithGroup { get; set; }

        /// <summary>
        /// Whether to repeat the header row when something is rendered over-flowing to new page.
        /// </summary>
        public bool RepeatOnNewPage { get; set; }

        /// <summary>
        /// Whether the tablix member is an extra total and should be ignored during rendering.
        /// </summary>
        public bool IsExtraTotal { get; set; }

        /// <summary>
        /// Size of an "extra total".
        /// </summary>
        public Length? ExtraTotalSize { get; set; }

        /// <summary>
        /// Whether the tablix member is zero width or height. Zero-width members are not valid in the XML but accepted for compatibility.
        /// </summary>
        public bool IsZeroSpan { get; set; }

        /// <summary>
        /// Name of the data element for the tablix cell.
        /// </summary>
        public string DataElementName { get; set; }

        /// <summary>
        /// Output data elements for the tablix cell.
        /// </summary>
        public DataElementOutput DataElementOutput { get; set; }

        /// <summary>
        /// Keep the tablix cell and all its cells together on the same page.
        /// </summary>
        public bool KeepTogether { get; set; }

        /// <summary>
        /// Validate the component.
        /// </summary>
        /// <param name="context">Current validation context.</param>
        /// <returns>Array of validation entries.</returns>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));
            ArrayList entries = new ArrayList();
#pragma warning disable RCS1186 // Use Regex instance instead of static method.
            // An empty DataElementName is an error only when the header holds a report item;
            // otherwise the name is optional. A non-empty name must be a valid CLR identifier.
            if (string.IsNullOrEmpty(DataElementName))
            {
                if (TablixHeader != null && TablixHeader.CellContents != null && TablixHeader.CellContents.ReportItem != null)
                {
                    var message = Resources.ErrorInvalidDataElementName;
                    entries.Add(new ValidationEntry(Severity.Error, message, this));
                }
            }
            else if (!ReportComponentChecks.IsValidCLRIdentifier(DataElementName))
            {
                var message = Resources.ErrorInvalidDataElementName;
                entries.Add(new ValidationEntry(Severity.Error, message, this));
            }
            return (ValidationEntry[])entries.ToArray(typeof(ValidationEntry));
#pragma warning restore RCS1186 // Use Regex instance instead of static method.
        }

        /// <inheritdoc/>
        public ReportComponentCollection Components
        {
            get
            {
                ArrayList list = new ArrayList();
                if (TablixHeader != null)
                    list.Add(TablixHeader);
                if (TablixMembers != null)
                    list.AddRange(TablixMembers.ToArray());
                return new ReportComponentCollection((IReportComponent[])list.ToArray(typeof(IReportComponent)));
            }
        }

        #region IScopeDefinition Implementation
        string IScopeDefinition.ScopeName
        {
            get
            {
                // An ungrouped member yields an empty scope name.
                if (Grouping == null)
                    return "";
                return Grouping.Name;
            }
        }

        IScopeDefinition IScopeDefinition.ParentScope
        {
            get
            {
                var parent = Parent;
                // Skips containers that are not scopes, so the parent scope may be several levels
                // up; returns null if no scope encloses this member.
                while (!(parent is IScopeDefinition) && parent != null)
                    parent = parent.Parent;

                return parent as IScopeDefinition;
            }
        }

        IEnumerable IScopeDefinition.ChildScopes
        {
            get
            {
                var list = new ArrayList();
                if (TablixMembers != null)
                {
                    foreach (TablixMember tablixMember in TablixMembers)
                        list.Add(tablixMember);
                }

                // Child scopes are the nested members first, then any header report item that is
                // itself a scope.
                foreach (var i in ((IScopeDefinition)this).ReportItemsInScope)
                {
                    if (i is IScopeDefinition)
                        list.Add(i);
                }

                return list;
            }
        }

        IEnumerable IScopeDefinition.ReportItemsInScope
        {
            get
            {
                if(TablixHeader != null)
                {
                    if(TablixHeader.CellContents != null)
                    {
                        if (TablixHeader.CellContents.ReportItem != null)
                            return new ReportItem[] { TablixHeader.CellContents.ReportItem };
                    }
                }
                return new ReportItem[0];
            }
        }
        #endregion
    }

    /// <summary>
    /// This class implements a TablixHeader
    /// </summary>
    [
    ToolboxItem(false)
    ]
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
    public sealed class TablixHeader : ReportComponent, IReportComponentContainer, IValidateable
    {
        private Length _size;
        private CellContents _cellContents;

        /// <summary>
        /// Construct a new TablixHeader.
        /// </summary>
        public TablixHeader()
        {
        }

        /// <summary>
        /// The size of the header.
        /// </summary>
        public Length Size
        {
            get { return _size; }
            set { _size = value; }
        }

        /// <summary>
        /// The cell contents of the tablix header.
        /// </summary>
        public CellContents CellContents
        {
            get { return _cellContents; }
            set
            {
                // Detaches the previous contents so it no longer points at this header before the
                // new value is attached.
                if (_cellContents != null)
                    _cellContents.Parent = null;

                _cellContents = value;

                if (_cellContents != null)
                    _cellContents.Parent = this;
            }
        }
        /// <summary>
        /// Validate the component.
        /// </summary>
        /// <param name="context">Current validation context.</param>
        /// <returns>Array of validation entries.</returns>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));
#pragma warning disable RCS1186 // Use Regex instance instead of static method.
            var entries = new ArrayList();
            if (CellContents != null)
            {
                if (ReportComponentChecks.HasPageBreakInDataRegion(CellContents))
                {
                    var message = Resources.WarnCellIsEmpty;
                    entries.Add(new ValidationEntry(Severity.Warning, message, this));
                }
            }
            else
            {
                // Unlike a corner cell, a header must always have contents.
                var ex = ValidationReportException.MissingRequiredElement(nameof(TablixHeader), nameof(CellContents));
                entries.Add(new ValidationEntry(Severity.Error, ex.Message, ex, this));
            }
            return (ValidationEntry[])entries.ToArray(typeof(ValidationEntry));
#pragma warning restore RCS1186 // Use Regex instance instead of static method.
        }
        /// <inheritdoc/>
        public ReportComponentCollection Components
        {
            get
            {
                if (_cellContents != null)
                    return new ReportComponentCollection(new IReportComponent[] { this.CellContents });
                return new ReportComponentCollection(new IReportComponent[0]);
            }
        }
    }

    /// <summary>
    /// This class implements the CellContents claass for tablix cells and tablix header cells.
    /// </summary>
    [
    ToolboxItem(false),
    EditorBrowsable(EditorBrowsableState.Never)
    ]
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
    public sealed class CellContents : ReportComponent, IReportComponentContainer
    {
        /// <summary>
        /// Spans default to 1, meaning the cell covers only its own position; validators mark extra
        /// positions only for spans above 1.
        /// </summary>
        private int _colSpan = 1;
        private int _rowSpan = 1;
        private ReportItem _reportItem;

        /// <summary>
        /// The column span of the cell.
        /// </summary>
        public int ColSpan
        {
            get { return _colSpan; }
            set { _colSpan = value; }
        }

        /// <summary>
        /// The row span of the cell.
        /// </summary>
        public int RowSpan
        {
            get { return _rowSpan; }
            set { _rowSpan = value; }
        }

        /// <summary>
        /// The report item of the tablix cell.
        /// </summary>
        public ReportItem ReportItem
        {
            get { return _reportItem; }
            set { _reportItem = value; }
        }

        /// <inheritdoc/>
        public ReportComponentCollection Components
        {
            get
            {
                if (ReportItem != null)
                    return new ReportComponentCollection(new IReportComponent[] { this.ReportItem });
                return new ReportComponentCollection(new IReportComponent[0]);
            }
        }

        /// <summary>
        /// Construct a new CellContents.
        /// </summary>
        public CellContents()
        {
        }
    }

    /// <summary>
    /// This class implements a tablix body.
    /// </summary>
    [
    ToolboxItem(false)
    ]
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
    public sealed class TablixBody : ReportComponent, IReportComponentContainer, IValidateable
    {
        private readonly IList<TablixColumn> _tablixColumns;
        private readonly TablixItems<TablixRow> _tablixRows;

        /// <summary>
        /// Construct a new TablixBody.
        /// </summary>
        public TablixBody()
        {
            _tablixColumns = new List<TablixColumn>();
            _tablixRows = new TablixItems<TablixRow>(this);
        }

        /// <summary>
        /// The columns of the tablix body.
        /// </summary>
        public IList<TablixColumn> TablixColumns
        {
            get
            {
                return _tablixColumns;
            }
        }

        /// <summary>
        /// The rows of the tablix body.
        /// </summary>
        public TablixItems<TablixRow> TablixRows
        {
            get { return _tablixRows; }
        }
        /// <summary>
        /// Validate the component.
        /// </summary>
        /// <param name="context">Current validation context.</param>
        /// <returns>Array of validation entries.</returns>
        public ValidationEntry[] Validate(ValidationContext context)
        {
#pragma warning disable RCS1186 // Use Regex instance instead of static method.
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            var entries = new ArrayList();

            // Validation assumes the body sits directly in a Tablix; any other parent leaves tlx
            // null and the leaf counts below throw.
            Tablix tlx = Parent as Tablix;

            var rowCount = TablixRows.Count;
            if (rowCount == 0)
            {
                var ex = ValidationReportException.MissingRequiredElement(nameof(TablixBody), "TablixRows");
                entries.Add(new ValidationEntry(Severity.Error, ex.Message, ex, this));
            }

            var colCount = TablixColumns.Count;
            if (colCount == 0)
            {
                var ex = ValidationReportException.MissingRequiredElement(nameof(TablixBody), "TablixColumns");
                entries.Add(new ValidationEntry(Severity.Error, ex.Message, ex, this));
            }

            // Each leaf member of the column hierarchy needs its own body column, so fewer columns
            // than leaves is an error; extra columns are not flagged.
            var leafColumnCount = GetLeafCount(tlx.TablixColumnHierarchy, out var hasDynamicColumns, out var hasColumnHeaders);
            if (colCount < leafColumnCount)
            {
                var message = string.Format(Resources.ErrorTablixBodyInvalidColumns);
                entries.Add(new ValidationEntry(Severity.Error, message, this));
            }

            foreach (TablixRow tr in this._tablixRows)
            {
                // Every body row must have a cell for each leaf column.
                if (tr.TablixCells.Count < leafColumnCount)
                {
                    var message = Resources.ErrorTablixBodyRowHasInvalidCells;
                    entries.Add(new ValidationEntry(Severity.Error, message, tr));
                }
            }

            var leafRowCount = GetLeafCount(tlx.TablixRowHierarchy, out var hasDynamicRows, out var hasRowHeaders);
            if (rowCount < leafRowCount)
            {
                var message = Resources.ErrorTablixBodyInvalidRows;
                entries.Add(new ValidationEntry(Severity.Error, message, this));
            }

            // Indicate whether to do the empty cells check
            bool checkCells = hasDynamicColumns || hasRowHeaders || hasDynamicRows;

            // Marks positions covered by an earlier cell's RowSpan or ColSpan; such positions must
            // be empty, all others must have contents.
            var cells = new bool[rowCount, colCount];
            for (int r = 0; r < rowCount; r++)
            {
                TablixRow tr = this._tablixRows[r];
                for (int c = 0; c < colCount && c < tr.TablixCells.Count; c++)
                {
                    // Walks the row up to the body column count or its own cell count, whichever
                    // is smaller.
                    TablixCell tc = tr.TablixCells[c];
                    if (cells[r, c])
                    {
                        if (tc.CellContents != null)
                        {
                            var message = Resources.ErrorTablixCellMergedNotEmpty;
                            entries.Add(new ValidationEntry(Severity.Error, message, tc));
                        }
                    }
                    else
                    {
                        if (tc.CellContents == null)
                        {
                            var ex = ValidationReportException.MissingRequiredElement(nameof(TablixCell), nameof(CellContents));
                            // The missing-contents entry points at the body rather than the cell.
                            entries.Add(new ValidationEntry(Severity.Error, ex.Message, ex, this));
                        }
                        else
                        {
                            // Every position the span covers is marked; positions beyond the
                            // last row or column are not.
                            for (int i = 0; i < tc.CellContents.RowSpan && r + i < rowCount; i++)
                                for (int j = 0; j < tc.CellContents.ColSpan && c + j < colCount; j++)
                                    if (i > 0 || j > 0)
                                        cells[r + i, c + j] = true;
                            if (checkCells && ReportComponentChecks.HasPageBreakInDataRegion(tc.CellContents))
                            {
                                var message = Resources.WarnCellIsEmpty;
                                entries.Add(new ValidationEntry(Severity.Warning, message, tc));
                            }
                        }
                    }
                }
            }
            return (ValidationEntry[])entries.ToArray(typeof(ValidationEntry));
#pragma warning restore RCS1186 // Use Regex instance instead of static method.
        }

        /// <summary>
        /// Counts members with no children via an explicit stack; traversal order does not matter
        /// since only the count and two flags are returned. hasRowHeaders means any header was
        /// found, in either hierarchy.
        /// </summary>
        private static int GetLeafCount(TablixHierarchy tablixHierarchy, out bool hasDynamicGrouping, out bool hasRowHeaders)
        {
            int count = 0;
            hasDynamicGrouping = false;
            hasRowHeaders = false;
            Stack<TablixMember> stk = new Stack<TablixMember>();
            foreach (TablixMember tabmem in tablixHierarchy.TablixMembers)
            {
                stk.Push(tabmem);
            }
            while (stk.Count > 0)
            {
                TablixMember tabmem = stk.Pop();
                if (tabmem.Grouping != null)
                    hasDynamicGrouping = true;
                if (tabmem.TablixHeader != null)
                    hasRowHeaders = true;

                if (tabmem.TablixMembers != null && tabmem.TablixMembers.Count > 0)
                {
                    foreach (TablixMember tabmem2 in tabmem.TablixMembers)
                        stk.Push(tabmem2);
                }
                else
                {
                    count++;
                }
            }
            return count;
        }
        /// <inheritdoc/>
        public ReportComponentCollection Components
        {
            get
            {
                IReportComponent[] components = TablixRows.ToArray();
                return new ReportComponentCollection(components);
            }
        }
    }

    /// <summary>
    /// This class implements a tablix column.
    /// </summary>
    public sealed class TablixColumn
    {
        private Length _width;

        /// <summary>
        /// Construct a new TablixColumn.
        /// </summary>
        public TablixColumn()
        {
        }

        /// <summary>
        /// The width of the column.
        /// </summary>
        public Length Width
        {
            get { return _width; }
            set
            {
                // Width and Height go through the same length check before being stored, so an
                // invalid value never replaces the previous one.
                ArgumentValidator.ValidateLength(value);
                _width = value;
            }
        }
    }

    /// <summary>
    /// This class impelements a tablix row.
    /// </summary>
    [
    ToolboxItem(false)
    ]
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
    public sealed class TablixRow : ReportComponent, IReportComponentContainer
    {
        private Length _height;
        private readonly TablixItems<TablixCell> _tablixCells;

        /// <summary>
        /// Construct a new TablixRow.
        /// </summary>
        public TablixRow()
        {
            _tablixCells = new TablixItems<TablixCell>(this);
        }

        /// <summary>
        /// The height of the row.
        /// </summary>
        public Length Height
        {
            get { return _height; }
            set
            {
                ArgumentValidator.ValidateLength(value);
                _height = value;
            }
        }

        /// <summary>
        /// The cells of the row.
        /// </summary>
        public TablixItems<TablixCell> TablixCells
        {
            get { return _tablixCells; }
        }

        /// <inheritdoc/>
        public ReportComponentCollection Components
        {
            get
            {
                IReportComponent[] components = TablixCells.ToArray();
                return new ReportComponentCollection(components);
            }
        }
    }
}
