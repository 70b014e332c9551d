/*
 * Turns a matrix's row and column groupings into trees of members used to lay out the matrix.
 * GetMatrixDef first builds a HierarchyLevel tree per axis: each grouping level contributes one
 * node per static row or column, or one dynamic node when it has no statics. A shared counter
 * gives leaf levels sequential body indices. MakeMembers then converts levels into MatrixMember
 * nodes. It adds declared subtotals, adds extra subtotals for toggled or expression-hidden groups,
 * and drops groups that are constantly hidden. MatrixDef collects both axes and derives the body
 * cell count and the depth of each axis.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
    internal sealed class MatrixMember
    {
        private delegate int IndexFn(HierarchyLevel level);

        /// <summary>
        /// Each call makes a fresh counter captured by the closure, so rows and columns number
        /// their leaves independently from 0. Leaves take the next number in the order they are
        /// constructed; non-leaves get -1, which HierarchyLevel then replaces.
        /// </summary>
        private static IndexFn MakeIndexFn()
        {
            var index = 0;
            return m => m.IsLeaf ? index++ : -1;
        }

        public static MatrixDef GetMatrixDef(Matrix matrix, Report report)
        {
            var rows = MakeLevels(matrix.RowGroupings, 0, MakeIndexFn(), t => t.StaticRows, false).ToArray();
            var cols = MakeLevels(matrix.ColumnGroupings, 0, MakeIndexFn(), t => t.StaticColumns, true).ToArray();

            return new MatrixDef(matrix, MakeMembers(rows), MakeMembers(cols), report);
        }

        /// <summary>
        /// Each recursion goes one grouping deeper. Example: two row groupings, the first with two
        /// static rows and the second dynamic with none. The result is two level-0 nodes, each with
        /// its own level-1 dynamic child. Those children are leaves and get body indices 0 and 1,
        /// and their parents copy them.
        /// </summary>
        private static IEnumerable<HierarchyLevel> MakeLevels<T>(
            IList<T> groupings,
            int index,
            IndexFn indexFn,
            Func<T, StaticRowColumnCollection> getStatics,
            bool isColumn)
            where T : class
        {
            if (index >= groupings.Count)
                return Enumerable.Empty<HierarchyLevel>();

            var g = groupings[index];
            var col = getStatics(g);

            if (col.Any())
            {
                // The lambda calls MakeLevels again for every static, so each static gets its own
                // child nodes rather than sharing one subtree.
                return col.Select((t, i) => new HierarchyLevel(index, i, indexFn, isColumn, g as RowGrouping, g as ColumnGrouping, t,
                    MakeLevels(groupings, index + 1, indexFn, getStatics, isColumn)));
            }

            var child = MakeLevels(groupings, index + 1, indexFn, getStatics, isColumn);
            return new[] {new HierarchyLevel(index, -1, indexFn, isColumn, g as RowGrouping, g as ColumnGrouping, null, child)};
        }

        private static IEnumerable<MatrixMember> MakeMembers(IEnumerable<HierarchyLevel> levels, bool onlyStatic = false)
        {
            return levels.SelectMany(t => MakeMembers(t, onlyStatic));
        }

        /// <summary>
        /// onlyStatic is used beneath subtotals, so a subtotal's subtree keeps static members but
        /// none of the nested dynamic groups.
        /// </summary>
        private static IEnumerable<MatrixMember> MakeMembers(HierarchyLevel level, bool onlyStatic = false)
        {
            if (level == null)
                return Enumerable.Empty<MatrixMember>();
            if (level.IsStatic)
                return new[] {new MatrixMember(level.Static, level, MakeMembers(level.ChildLevels, onlyStatic))};
            if (onlyStatic)
                return MakeMembers(level.ChildLevels, true);

            var subtotal = level.Dynamic.Subtotal != null
                ? new MatrixMember(level.Dynamic.Subtotal, level, MakeMembers(level.ChildLevels, true),
                    new Visibility())
                : null;
            if (subtotal == null)
            {
                // With no declared subtotal, a group that can be toggled, or whose Hidden is an
                // expression, gets an extra subtotal placed above it. That subtotal's Hidden is
                // the negation of the group's, so it shows while the group is hidden.
                if ((!String.IsNullOrEmpty(level.Visibility?.ToggleItem)) ||
                    (!(level.Visibility?.Hidden.IsConstant ?? true)))
                {
                    var extraSubtotal = new Subtotal() {Position = SubtotalPosition.Above};
                    extraSubtotal.Parent = level.Dynamic.Parent;
                    var visibility = level.Visibility != null
                        ? new Visibility
                        {
                            Hidden = level.Visibility.Hidden.Not(),
                            ToggleItem = level.Visibility.ToggleItem
                        }
                        : new Visibility();
                    subtotal = new MatrixMember(extraSubtotal, level, MakeMembers(level.ChildLevels, true),
                        visibility, true);
                }
            }

            // A group hidden by a constant true with no toggle item emits only its subtotal, if
            // any.
            if (!level.Hidden)
            {
                var member = new MatrixMember(level.Dynamic, level, MakeMembers(level.ChildLevels, false));
                if (subtotal != null)
                    return subtotal.Subtotal.Position != SubtotalPosition.Above ? new[] {member, subtotal} : new[] {subtotal, member};
                return new[] {member};
            }

            return subtotal != null ? new[] {subtotal} :  Enumerable.Empty<MatrixMember>();
        }

        private class HierarchyLevel
        {
            public HierarchyLevel(
                int groupIndex,
                int staticIndex,
                IndexFn bodyIndex,
                bool isColumn,
                RowGrouping rowGrouping,
                ColumnGrouping columnGrouping,
                StaticRowColumn staticMember,
                IEnumerable<HierarchyLevel> childLevels)
            {
                IsColumn = isColumn;
                GroupIndex = groupIndex;
                StaticIndex = staticIndex;
                RowGrouping = rowGrouping;
                ColumnGrouping = columnGrouping;
                Static = staticMember;
                ChildLevels = (childLevels ?? Enumerable.Empty<HierarchyLevel>()).ToArray();
                // The counter runs after ChildLevels has been materialised, so child leaves are
                // numbered before their parent. A non-leaf then takes the body index of the first
                // leaf that Flatten finds below it.
                BodyIndex = bodyIndex(this);
                if (!IsLeaf)
                {
                    var firstLeaf = ChildLevels.Flatten(t => t.ChildLevels).First(t => t.IsLeaf);
                    BodyIndex = firstLeaf.BodyIndex;
                }
            }

            public int GroupIndex { get; private set; }
            public int StaticIndex { get; private set; }
            public int BodyIndex { get; private set; }

            private RowGrouping RowGrouping { get; set; }
            private ColumnGrouping ColumnGrouping { get; set; }

            public IEnumerable<HierarchyLevel> ChildLevels { get; private set; }

            public bool IsColumn { get; private set; }

            public StaticRowColumn Static { get; private set; }
            public bool IsStatic => Static != null;
            public bool IsLeaf => !ChildLevels.Any();

            /// <summary>
            /// A static level has no dynamic part; otherwise this is the dynamic rows or columns of
            /// whichever grouping is set.
            /// </summary>
            public DynamicColumnsRows Dynamic => IsStatic ? null : RowGrouping != null ? (DynamicColumnsRows) RowGrouping.DynamicRows : ColumnGrouping.DynamicColumns;

            public Length Size => RowGrouping != null ? (Length) RowGrouping.Width : ColumnGrouping.Height;

            public Visibility Visibility => Dynamic?.Visibility;

            /// <summary>
            /// True only when Visibility exists, has no toggle item, and Hidden is a constant that
            /// evaluates to true.
            /// </summary>
            public bool Hidden =>
                    Visibility != null &&
                    String.IsNullOrEmpty(Visibility.ToggleItem) && Visibility.Hidden.IsConstant &&
                        Convert.ToBoolean(Visibility.Hidden.EvalConst(false), System.Globalization.CultureInfo.InvariantCulture);
        }

        public bool IsColumnMember { get; private set; }
        public bool IsRowMember => !IsColumnMember;
        public bool IsExtraTotal { get; private set; }
        public int StaticIndex { get; private set; }
        public int GroupingIndex { get; private set; }
        public int BodyIndex { get; private set; }
        public ReportComponentContainer Header { get; private set; }
        public Grouping Grouping { get; private set; }
        public SortByCollection Sorting { get; private set; }
        public MatrixMember[] Children { get; private set; }

        public bool IsStatic => Grouping == null;

        public bool IsLeaf => !Children.Any();

        public bool IsSubtotal { get; private set; }

        public Subtotal Subtotal => Header as Subtotal;

        public Length Size { get; private set; }

        public Visibility Visibility { get; private set; }

        /// <summary>
        /// Grouping and Sorting are null for static members and for subtotals, so IsStatic is also
        /// true for subtotals. Visibility takes the explicit argument first, then the level's
        /// visibility, then a new default.
        /// </summary>
        private MatrixMember(
            ReportComponentContainer header,
            HierarchyLevel level,
            IEnumerable<MatrixMember> children,
            Visibility visibility = null, bool isExtraTotal = false)
        {
            Header = header;
            StaticIndex = level.StaticIndex;
            GroupingIndex = level.GroupIndex;
            BodyIndex = level.BodyIndex;
            IsColumnMember = level.IsColumn;
            IsExtraTotal = isExtraTotal;
            IsSubtotal = header is Subtotal;
            Grouping = level.IsStatic || IsSubtotal ? null : level.Dynamic.Grouping;
            Sorting = level.IsStatic || IsSubtotal ? null : level.Dynamic.Sorting;
            Size = level.Size;
            Visibility = visibility ?? level.Visibility ?? new Visibility();
            Children = (children ?? Enumerable.Empty<MatrixMember>()).ToArray();
        }

        /// <summary>
        /// Members are equal when they share GroupName and GroupingIndex. Hashing on GroupName
        /// alone stays consistent with that. Static members and subtotals all have an empty
        /// GroupName.
        /// </summary>
        private class MatrixMemberComparer : IEqualityComparer<MatrixMember>
        {
            public bool Equals(MatrixMember x, MatrixMember y)
            {
                return x.GroupName == y.GroupName && x.GroupingIndex == y.GroupingIndex;
            }

            public int GetHashCode(MatrixMember obj)
            {
                return obj.GroupName?.GetHashCode() ?? 0;
            }
        }

        public static readonly IEqualityComparer<MatrixMember> EqualityComparer = new MatrixMemberComparer();

        public string GroupName => Grouping?.Name ?? string.Empty;
    }

    internal sealed class MatrixDef
    {
        public MatrixDef(Matrix matrix, IEnumerable<MatrixMember> rows, IEnumerable<MatrixMember> cols, Report context)
        {
            Matrix = matrix;
            Rows = (rows ?? Enumerable.Empty<MatrixMember>()).ToArray();
            Cols = (cols ?? Enumerable.Empty<MatrixMember>()).ToArray();
            // MatrixMember does not override Equals, so Union drops only repeated instances.
            // BodyCount is one more than the highest body index found on either axis.
            BodyCount = Rows.Recurse(m => m.Children).Union(Cols.Recurse(m => m.Children)).Max(m => m.BodyIndex) + 1;
            Context = context;
            // Both axes need at least one top-level member, because Max over an empty sequence
            // throws InvalidOperationException.
            ColLevelCount = Cols.Max(f => f.Recurse(t => t.Children).Count()) + 1;
            RowLevelCount = Rows.Max(f => f.Recurse(t => t.Children).Count()) + 1;
        }

        public int ColLevelCount { get; }
        public int RowLevelCount { get; }
        public Matrix Matrix { get; }
        public MatrixMember[] Rows { get; }
        public MatrixMember[] Cols { get; }
        public int BodyCount { get; }
        public Report Context { get; }
    }
}
