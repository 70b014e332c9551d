/*
 * Builds the render-time tablix model from a report tablix definition and its data scope. The
 * constructor copies layout settings from the definition, then builds the row and column
 * hierarchies. Header sizes in twips are turned into per-level lengths, and each header is mapped
 * onto the number of levels it spans. Group instances are expanded into member nodes lazily, and
 * static members whose children are all filtered out are dropped when they have nothing to show.
 * The leaf members of each hierarchy give the body's row and column counts, and the frozen row and
 * column counts are limited to the number of header levels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.ReportsCore.ReportObjectModel;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Tablix
{
    internal sealed class Tablix : DataRegionItemBase, ITablix
    {
        internal IItemCollection<TablixMemberNode> RowLeafs { get; private set; }
        internal IItemCollection<TablixMemberNode> ColumnLeafs { get; private set; }

        public PageReportModel.Tablix Definition => (PageReportModel.Tablix)ReportItemDefinition;

        public TablixDataScope Data => (TablixDataScope)DataScope;

        public Tablix(IReportItemProgram<PageReportModel.ReportItem> program, TablixDataScope dataScope)
            : base(program, dataScope)
        {
            var definition = (PageReportModel.Tablix)program.Definition;

            FixedColumnHeaders = definition.FixedColumnHeaders;
            FixedRowHeaders = definition.FixedRowHeaders;
            RepeatColumnHeaders = definition.RepeatColumnHeaders;
            RepeatRowHeaders = definition.RepeatRowHeaders;
            GroupsBeforeRowHeaders = definition.GroupsBeforeRowHeaders;
            LayoutDirection = (TablixLayoutDirection)definition.LayoutDirection;
            OmitBorderOnPageBreak = definition.OmitBorderOnPageBreak;
            FrozenRows = definition.FrozenRows;
            FrozenColumns = definition.FrozenColumns;
            RepeatToFill = definition.RepeatToFill;
            TopMargin = definition.TopMargin;
            LeftMargin = definition.LeftMargin;
            RightMargin = definition.RightMargin;
            BottomMargin = definition.BottomMargin;

            // Both flags are fixed to false here, whatever the definition says.
            HideStaticsIfNoRows = false;

            CanScroll = false;

            // This runs last because it reads Definition, and the frozen counts it limits must
            // already be set above.
            InitializeInternal(dataScope);
        }

        private void InitializeInternal(TablixDataScope data)
        {
            // Each array holds one entry per header level, giving that level's length in twips.
            // Member creation and the frozen-count limits below share these arrays.
            int[] rowLenghts = CollectLevelSizes(Definition.TablixRowHierarchy.TablixMembers);
            int[] columnLenghts = CollectLevelSizes(Definition.TablixColumnHierarchy.TablixMembers);

            var rowFilterInfo = CollectChildrenFilterInfo(Definition.TablixRowHierarchy);
            var columnFilterInfo = CollectChildrenFilterInfo(Definition.TablixColumnHierarchy);

            var rm = data.RowMembers;
            var cm = data.ColumnMembers;
            var rows = CreateMembers(Definition.TablixRowHierarchy.TablixMembers, rm, isColumn: false, startSpan: 0, rowLenghts, rowFilterInfo);
            var columns = CreateMembers(Definition.TablixColumnHierarchy.TablixMembers, cm, isColumn: true, startSpan: 0, columnLenghts, columnFilterInfo);

            // The member sequences are deferred queries, so no member node is built until a
            // hierarchy is enumerated.
            RowHierarchy = new TablixHierarchyModel(rows, rowLenghts);
            ColumnHierarchy = new TablixHierarchyModel(columns, columnLenghts);

            // Row leaves pass true for leavesFirst and column leaves pass false.
            RowLeafs = CollectLeafs(RowHierarchy.MemberCollection.Cast<TablixMemberNode>(), true).ToLazyItemCollection();
            ColumnLeafs = CollectLeafs(ColumnHierarchy.MemberCollection.Cast<TablixMemberNode>(), false).ToLazyItemCollection();

            // The number of frozen rows is limited by the number of column header levels, and the
            // number of frozen columns by the number of row header levels.
            if (FrozenRows > columnLenghts.Count())
            {
                FrozenRows = columnLenghts.Count();
            }

            if (FrozenColumns > rowLenghts.Count())
            {
                FrozenColumns = rowLenghts.Count();
            }

            // The body is created only after the hierarchies and leaf collections are assigned,
            // and it receives this tablix.
            Body = new TablixBody2(this);
            var cornerDef = Definition.TablixCorner;
            // A corner model is built from the corner definition and the data scope's corner only
            // when the definition has a corner.
            Corner = cornerDef.IfNotNull<TablixCorner, ITablixCorner>(tc => new TablixCornerModel(RenderingContext, cornerDef, data.Corner));
        }

        /// <summary>
        /// Example: a header of 1440 twips with a child header of 720 gives the boundary 2160, and
        /// a sibling header of 2160 gives the same boundary. The set holds {1440, 2160}, and the
        /// differences give [1440, 720], which is two levels.
        /// </summary>
        internal static int[] CollectLevelSizes(IEnumerable<TablixMember> tablixMembers)
        {
            var lengths = new HashSet<int>();
            CollectCellBoundaries(tablixMembers, offset: 0, lengths: lengths);
            var offsets = lengths.OrderBy(length => length).ToArray();
            // Note: collect lengths for row- and columns- levels
            return offsets.Select((o, i) => i > 0 ? o - offsets[i - 1] : o).Where(i => i > 1).ToArray();
        }

        private static void CollectCellBoundaries(IEnumerable<TablixMember> tablixMembers, int offset, HashSet<int> lengths)
        {
            // Extra-total members, and everything beneath them, add no boundaries.
            foreach (var tablixMemberDefinition in tablixMembers.Where(m => m.IsExtraTotal == false))
            {
                var start = offset;
                if (tablixMemberDefinition.TablixHeader != null)
                {
                    // Sizes are rounded to whole twips, so equal header edges fall on the same set
                    // entry.
                    var size = (int)Math.Round(tablixMemberDefinition.TablixHeader.Size.ToTwips());
                    if (size > 0)
                    {
                        // A header with zero or negative size adds no boundary, and its children
                        // start at the same offset as the header.
                        start = offset + size;
                        lengths.Add(offset + size);
                    }
                }
                if (tablixMemberDefinition.TablixMembers.Count > 0)
                    CollectCellBoundaries(tablixMemberDefinition.TablixMembers, start, lengths);
            }
        }


        /// <summary>
        /// Maps every member in the hierarchy to true when it has children and each child is either
        /// a group with filters or is itself mapped to true.
        /// </summary>
        private static Dictionary<TablixMember, bool> CollectChildrenFilterInfo(PageReportModel.TablixHierarchy hierarchyDef)
        {
            var res = new Dictionary<TablixMember, bool>();
            foreach (var memberDef in hierarchyDef.TablixMembers)
            {
                CollectChildrenFilterInfo(memberDef, res);
            }

            return res;
        }

        private static void CollectChildrenFilterInfo(TablixMember memberDef, Dictionary<TablixMember, bool> filterInfo)
        {
            var childrenDefs = memberDef.TablixMembers;
            // Children are visited before their parent is added, so the filterInfo[x] lookup below
            // always finds an entry. Dictionary.Add throws if the same member object is reached
            // twice.
            foreach (var cd in childrenDefs)
            {
                CollectChildrenFilterInfo(cd, filterInfo);
            }

            filterInfo.Add(memberDef, childrenDefs.Count > 0 && childrenDefs.All(x => (x.Grouping?.Filters.Any() ?? false) || filterInfo[x]));
        }

        /// <summary>
        /// True when the member has at least one static child, or a collection child that in turn
        /// has one. A collection with no instances counts as empty.
        /// </summary>
        private static bool NotEmpty(ITablixMember tablixMember) => tablixMember.Children.Any(x => x.IsCollection == false || NotEmpty(x));

        private IEnumerable<ITablixMember> CreateMembers(IEnumerable<TablixMember> memberDefs, IEnumerable<TablixMemberScope> dataMembers, bool isColumn, int startSpan, int[] spanLengths, Dictionary<TablixMember, bool> childrenFilterInfo)
        {
            // The result is a deferred query, so enumerating it again creates new member nodes.
            return memberDefs.ZipEx(dataMembers, (t, d) => new { Def = t, Data = d }).Select(m => new { Member = CreateMember(m.Def, m.Data, isColumn, startSpan, spanLengths, childrenFilterInfo), FilterInfo = childrenFilterInfo[m.Def] })
                .Where(b => b.Member.IsCollection || !b.FilterInfo || NotEmpty(b.Member)).Select(b => b.Member);
        }

        /// <summary>
        /// A data member that is a collection becomes a collection node with span 0, and each of
        /// its instances becomes its own node. Any other data member becomes a single node. In both
        /// cases, children start at startSpan + spanCount, which is the level just after this
        /// header.
        /// </summary>
        private ITablixMember CreateMember(TablixMember definition, TablixMemberScope dataMember, bool isColumn, int startSpan, int[] spanLengths, Dictionary<TablixMember, bool> childrenFilterInfo)
        {
            var flags = new TablixMemberNode.Flags { IsColumn = isColumn, IsStatic = definition.Grouping == null, IsCollection = dataMember.IsCollection };
            var childrenDefs = definition.TablixMembers;

            var spanCount = CalculateSpanCount(definition, startSpan, spanLengths);

            if (flags.IsCollection)
            {
                var childFlags = new TablixMemberNode.Flags() { IsColumn = isColumn };
                // The last argument is true only for a recursive hierarchy when the next instance
                // is missing or is not at a deeper level than this one.
                Func<IEnumerable<ITablixMember>> childsFn = () => dataMember.Members.SelectWithNext<TablixMemberScope, ITablixMember>((child, nextChild) => new TablixMemberNode(RenderingContext, definition, child, childFlags, spanCount,
                        () => childrenDefs.Count > 0
                                  ? CreateMembers(childrenDefs, child.Members, isColumn, startSpan + spanCount, spanLengths, childrenFilterInfo)
                                  : Enumerable.Empty<ITablixMember>(),
                        definition.IsRecurciveHierarchy() && (nextChild == null || !(nextChild.GetLevel() > child.GetLevel()))))
                    .Where(tablixMember => tablixMember.IsCollection || !childrenFilterInfo[definition] || NotEmpty(tablixMember));
                return new TablixMemberNode(RenderingContext, definition, dataMember, flags, 0, childsFn, false);
            }

            Func<IEnumerable<ITablixMember>> membersFn = () => childrenDefs.Count > 0
                                     ? CreateMembers(childrenDefs, dataMember.Members, isColumn, startSpan + spanCount, spanLengths, childrenFilterInfo)
                                     : Enumerable.Empty<ITablixMember>();
            return new TablixMemberNode(RenderingContext, definition, dataMember, flags, spanCount, membersFn, false);
        }

        /// <summary>
        /// Takes away level lengths from the header size, starting at startSpan, while more than
        /// Length+1 twips remain and levels are left. Example: lengths [1440, 720] with startSpan
        /// 0. A size of 2160 uses both levels and returns 2, while 1440 returns 1.
        /// </summary>
        private static int CalculateSpanCount(TablixMember member, int startSpan, int[] spanLengths)
        {
            // An extra-total size, when set, takes the place of the header size. A member with
            // neither, or with a size that is not positive, spans no levels.
            var size = (member.ExtraTotalSize ?? member.TablixHeader?.Size)?.ToTwips() ?? 0f;
            if (size <= 0)
            {
                return 0;
            }

            var i = spanLengths.Length + 1;
            var endIndex = startSpan;
            while (size > i && endIndex < spanLengths.Length)
            {
                size -= spanLengths[endIndex];
                endIndex++;
            }
            var spanCount = endIndex - startSpan;
            return spanCount;
        }

        private static IEnumerable<TablixMemberNode> CollectLeafs(IEnumerable<TablixMemberNode> members, bool leavesFirst = false)
        {
            // A leaf is a static member with no children. Collection nodes are never leaves, but
            // their children are searched.
            return members.CollectLeafNodes(x => !x.IsCollection && x.Children.Count == 0, x => x.Children.Cast<TablixMemberNode>(), leavesFirst);
        }

        public IBandLayoutOptions BandLayoutOptions { get; private set; }
        public TablixLayoutDirection LayoutDirection { get; private set; }
        /// <summary>
        /// Both counts come from the lazy leaf collections built in InitializeInternal.
        /// </summary>
        public int Columns => ColumnLeafs.Count;
        public int Rows => RowLeafs.Count;
        public ITablixCorner Corner { get; private set; }
        public ITablixHierarchy ColumnHierarchy { get; private set; }
        public ITablixHierarchy RowHierarchy { get; private set; }
        public ITablixBody Body { get; private set; }
        public Length BottomMargin { get; private set; }
        public Length LeftMargin { get; private set; }
        public Length RightMargin { get; private set; }
        public Length TopMargin { get; private set; }
        public bool FixedColumnHeaders { get; private set; }
        public bool FixedRowHeaders { get; private set; }
        public int GroupsBeforeRowHeaders { get; private set; }
        public bool CanScroll { get; private set; }
        public bool HideStaticsIfNoRows { get; private set; }
        public bool OmitBorderOnPageBreak { get; private set; }
        public bool RepeatColumnHeaders { get; private set; }
        public bool RepeatRowHeaders { get; private set; }
        public bool RepeatToFill { get; private set; }
        public int FrozenRows { get; private set; }
        public int FrozenColumns { get; private set; }

        /// <summary>
        /// With no visibility settings the tablix is shown. When a toggle item exists and its state
        /// has changed in this scope, the result of the Hidden expression is inverted.
        /// </summary>
        public override bool Hidden
        {
            get
            {
                var visibility = Definition.Visibility;
                if (visibility != null)
                {
                    if (string.IsNullOrEmpty(visibility.ToggleItem) || !DataScope.IsToggleStateChanged(RenderingContext, Definition, visibility.ToggleItem))
                    {
                        return Program.Hidden.Invoke(DataScope);
                    }
                    return !Program.Hidden.Invoke(DataScope);
                }
                return false;
            }
        }
    }
}
