using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    /// <summary>
    /// Describes a position in the matrix all components rendered in this position
    /// </summary>
    internal sealed class MatrixMember
    {
        private bool m_isColumnMember;
        private bool m_isExtraTotal;
        private int m_staticIndex;
        private int m_groupingIndex;
        private int m_bodyIndex;
        private GrapeCity.QuaveRen.PageReportModel.ReportComponentContainer m_header;
        private GrapeCity.QuaveRen.PageReportModel.Grouping m_grouping;
        private GrapeCity.QuaveRen.PageReportModel.SortByCollection m_sorting;
        private MatrixMember[] m_children;
        private bool m_isSubtotal;
        private GrapeCity.QuaveRen.PageReportModel.Length m_size;
        private GrapeCity.QuaveRen.PageReportModel.Visibility m_visibility;

        public bool IsColumnMember
        {
            get
            {
                return this.m_isColumnMember;
            }
            private set
            {
                this.m_isColumnMember = value;
            }
        }

        /// <summary>
        /// <see cref="IsColumnMember"/> negation.
        /// </summary>
        public bool IsRowMember { get { return !IsColumnMember; } }

        /// <summary>
        /// Gets a value indicating whether is a sustotal that should be rendered as additional in place
        /// of a dynamic grouping that has non-static visibility expression.
        /// </summary>
        public bool IsExtraTotal
        {
            get
            {
                return this.m_isExtraTotal;
            }
            private set
            {
                this.m_isExtraTotal = value;
            }
        }

        /// <summary>
        /// Index of static column or row within dynamic column or row or -1 for dynamic position.
        /// </summary>
        public int StaticIndex
        {
            get
            {
                return this.m_staticIndex;
            }
            private set
            {
                this.m_staticIndex = value;
            }
        }

        /// <summary>
        /// Top-level row or column grouping index.
        /// </summary>
        public int GroupingIndex
        {
            get
            {
                return this.m_groupingIndex;
            }
            private set
            {
                this.m_groupingIndex = value;
            }
        }

        /// <summary>
        /// Row or column index used in Matrix body.
        /// </summary>
        /// <remarks>
        /// Multiple positions can have the same body index.
        /// </remarks>
        public int BodyIndex
        {
            get
            {
                return this.m_bodyIndex;
            }
            private set
            {
                this.m_bodyIndex = value;
            }
        }

        /// <summary>
        /// Row or column header rendered at the current position. Can be dynamic or static.
        /// </summary>
        public PageReportModel.ReportComponentContainer Header
        {
            get
            {
                return this.m_header;
            }
            private set
            {
                this.m_header = value;
            }
        }

        /// <summary>
        /// The top row or column dynamic grouping this header position corresponds to.
        /// </summary>
        public PageReportModel.Grouping Grouping
        {
            get
            {
                return this.m_grouping;
            }
            private set
            {
                this.m_grouping = value;
            }
        }

        /// <summary>
        /// Sorting expression set for <see cref="Grouping"/>.
        /// </summary>
        public PageReportModel.SortByCollection Sorting
        {
            get
            {
                return this.m_sorting;
            }
            private set
            {
                this.m_sorting = value;
            }
        }

        /// <summary>
        /// Child header positions.
        /// </summary>
        /// <remarks>
        /// May be empty for static positions.
        /// May contain more than one if there are dynamic children that have a static sibling.
        /// </remarks>
        public MatrixMember[] Children
        {
            get
            {
                return this.m_children;
            }
            private set
            {
                this.m_children = value;
            }
        }

        /// <summary>
        /// True for static header positions, false for dynamic.
        /// </summary>
        public bool IsStatic { get { return Grouping == null; } }

        /// <summary>
        /// True when there are no child positions.
        /// </summary>
        public bool IsLeaf { get { return !Children.Any(); } }

        /// <summary>
        /// Whether <see cref="Header"/> corresponds to a subtotal position.
        /// </summary>
        /// <remarks>
        /// False when subtotal is, for example, rendered as a filler position.
        /// </remarks>
        public bool IsSubtotal
        {
            get
            {
                return this.m_isSubtotal;
            }
            private set
            {
                this.m_isSubtotal = value;
            }
        }

        /// <summary>
        /// <see cref="Header"/> as subtotal, or null if <see cref="Header"/> is not a subtotal.
        /// </summary>
        public PageReportModel.Subtotal Subtotal { get { return Header as PageReportModel.Subtotal; } }

        /// <summary>
        /// A height of <see cref="Header"/> if <see cref="IsColumnMember"/> is true. A width otherwise.
        /// </summary>
        public PageReportModel.Length Size
        {
            get
            {
                return this.m_size;
            }
            private set
            {
                this.m_size = value;
            }
        }

        /// <summary>
        /// The visibility to evaluate for this position; null for static positions.
        /// </summary>
        public PageReportModel.Visibility Visibility
        {
            get
            {
                return this.m_visibility;
            }
            private set
            {
                this.m_visibility = value;
            }
        }

        /// <summary>
        /// Returns <see cref="Grouping"/>'s ID or empty string if <see cref="Grouping"/> is null.
        /// </summary>
        /// <remarks>
        /// Though groups have IDs, name is used for compatibility with legacy renderer.
        /// </remarks>
        public string GroupName { get { return Grouping?.Name ?? String.Empty; } }

        /// <remarks>
        /// Two positions are equal when they have the same <see cref="GroupName"/>
        /// and the same <see cref="GroupingIndex"/>.
        /// </remarks>
        public static readonly IEqualityComparer<MatrixMember> EqualityComparer = new MatrixMemberComparer();

        /// <summary>
        /// Returns the body index for a newly built level.
        /// </summary>
        private delegate int IndexFunction(GroupLevel level);

        /// <summary>
        /// A fresh counter is captured in each delegate, so calls on one axis never shift the
        /// other's indexes.
        /// </summary>
        private static IndexFunction CreateIndexFunction()
        {
            // Each axis gets its own counter, so row and column body indexes both start at 0.
            var counter = new IndexCounter() { index = 0 };
            return new IndexFunction(counter.NextLeafIndex);
        }

        public static MatrixLayoutSource GetMatrixDef(PageReportModel.Matrix matrix, PageReportModel.Report report)
        {
            // Row levels are built before column levels, each with its own counter.
            MatrixMember.GroupLevel[] o = BuildLevels(matrix.RowGroupings, 0, CreateIndexFunction(),
                t => t.StaticRows, isColumn: false).ToArray();
            MatrixMember.GroupLevel[] j = BuildLevels(matrix.ColumnGroupings, 0, CreateIndexFunction(),
                t => t.StaticColumns, isColumn: true).ToArray();

            // Rows and columns are both built with the full member set, including dynamic levels.
            MatrixMember.GroupLevel[] b = o;

            return new MatrixLayoutSource(matrix, CreateMembers(b), CreateMembers(j), report);
        }

        private sealed class IndexCounter
        {
            public int index;

            internal int NextLeafIndex(MatrixMember.GroupLevel m)
            {
                // Indexes run 0, 1, 2 ... in the order leaf levels are constructed, which is
                // depth-first because child levels are built eagerly in the GroupLevel
                // constructor.
                return m.IsLeaf ? index++ : -1;
            }
        }

        /// <summary>
        /// Builds the levels for groupings from the given index down to the last, nesting each
        /// deeper grouping under every level of the one above.
        /// </summary>
        private static IEnumerable<GroupLevel> BuildLevels<T0>(IList<T0> groupings, int index, IndexFunction indexFn, Func<T0, PageReportModel.StaticRowColumnCollection> getStatics, bool isColumn) where T0 : class
        {
            if (index < groupings.Count)
            {
                T0 g = groupings[index];
                var statics = getStatics(g);
                // A grouping with statics yields one level per static, each with its own copy of
                // the child levels, so the subtree below is repeated once per static and its
                // leaves get distinct body indexes.
                if (statics.Any())
                    return statics.Select(
                        (t, i) => new GroupLevel(index, i, indexFn, isColumn, rowGrouping: g as PageReportModel.RowGrouping,
                            columnGrouping: g as PageReportModel.ColumnGrouping, staticMember: t,
                            childLevels: BuildLevels(groupings, index + 1, indexFn, getStatics, isColumn)));

                // No statics: a single dynamic level, marked by a static index of -1.
                var children = BuildLevels(groupings, index + 1, indexFn, getStatics, isColumn);
                return new[]
                {
                    new GroupLevel(index, -1, indexFn, isColumn, rowGrouping: g as PageReportModel.RowGrouping,
                        columnGrouping: g as PageReportModel.ColumnGrouping, staticMember: null, childLevels: children),
                };
            }
            else
            {
                // Recursion ends past the last grouping; levels built here are leaves.
                return Enumerable.Empty<GroupLevel>();
            }
        }

        /// <summary>
        /// Flattens the members of every level in order, keeping sibling order.
        /// </summary>
        private static IEnumerable<MatrixMember> CreateMembers(IEnumerable<GroupLevel> levels, bool onlyStatic = false)
        {
            return levels.SelectMany(t => CreateLevelMembers(t, onlyStatic));
        }

        /// <summary>
        /// Yields zero, one or two members per level: the group, its subtotal, or both.
        /// </summary>
        private static IEnumerable<MatrixMember> CreateLevelMembers(GroupLevel level, bool onlyStatic = false)
        {
            while (level != null)
            {
                // Static positions never get a subtotal; their children are built normally.
                if (level.IsStatic)
                    return new[] { new MatrixMember(level.Static, level, CreateMembers(level.ChildLevels, onlyStatic)) };

                // In static-only mode dynamic levels are skipped and their children are lifted
                // into the parent's list.
                if (onlyStatic)
                    // Children of level can only be static because all of its childless siblings are dynamic.
                    return CreateMembers(level.ChildLevels, onlyStatic: true);

                // A subtotal's children are only the static descendants, because a subtotal
                // collapses every dynamic grouping under it.
                var subtotal = level.Dynamic.Subtotal != null ? new MatrixMember(level.Dynamic.Subtotal, level, CreateMembers(level.ChildLevels, onlyStatic: true), new PageReportModel.Visibility(), isExtraTotal: false) : null;
                if (subtotal == null)
                    // If original group didn't have subtotal, we should add it only if there is a chance
                    // it will be hidden - a dynamic visibiity or toggling set via group's visibility
                    if (!string.IsNullOrEmpty(level.Visibility.ToggleItem) || !level.Visibility.Hidden.IsConstant)
                    {
                        var syntotal = new PageReportModel.Subtotal()
                        {
                            Position = PageReportModel.SubtotalPosition.Before,
                            // Subtotal only needs parent access, which won't ever change
                            Parent = level.Dynamic.Parent,
                        };
                        var visibility = new PageReportModel.Visibility()
                        {
                            // original group is not always hidden, but the subtotal must be hidden
                            Hidden = level.Visibility.Hidden.Not(),
                            // also toggling among duplicated subtotals makes all subtotals visible in HTML
                            // (in fact there's a hack to generate HTML with subtotal visible, so this is 
                            //  when the result is as expected)
                            ToggleItem = level.Visibility.ToggleItem,
                        };
                        // Marked as extra so callers can tell it from a subtotal defined on the
                        // group.
                        subtotal = new MatrixMember(syntotal, level, CreateMembers(level.ChildLevels, onlyStatic: true), visibility, isExtraTotal: true);
                    };

                // A group that is constantly hidden is replaced by its subtotal, or drops out
                // entirely when there is none.
                if (level.Hidden)
                {
                    if (subtotal != null)
                        return new[] { subtotal };
                }
                else
                {
                    var clone = new MatrixMember(level.Dynamic, level, CreateMembers(level.ChildLevels));
                    if (subtotal != null)
                        return subtotal.Subtotal.Position == PageReportModel.SubtotalPosition.Before
                            ? new[] { subtotal, clone }
                            : new[] { clone, subtotal };
                    else
                        return new[] { clone };
                }
                // Reached only for a hidden group without a subtotal; the loop never repeats.
                break;
            }

            // An empty result removes this position and its whole subtree from the header.
            return Enumerable.Empty<MatrixMember>();
        }

        /// <summary>
        /// Copies the position data from the level; grouping and sorting are kept only for dynamic
        /// group headers.
        /// </summary>
        private MatrixMember(PageReportModel.ReportComponentContainer header, GroupLevel level, IEnumerable<MatrixMember> children, PageReportModel.Visibility visibility = null, bool isExtraTotal = false)
        {
            Header = header;
            StaticIndex = level.StaticIndex;
            GroupingIndex = level.GroupIndex;
            BodyIndex = level.BodyIndex;
            IsColumnMember = level.IsColumn;
            IsExtraTotal = isExtraTotal;
            IsSubtotal = Header is PageReportModel.Subtotal;
            // Subtotals and statics keep no grouping, so IsStatic is true for them and GroupName
            // is empty.
            Grouping = level.IsStatic || IsSubtotal ? null : level.Dynamic.Grouping;
            Sorting = level.IsStatic || IsSubtotal ? null : level.Dynamic.Sorting;
            Size = level.Size;
            // A passed visibility overrides the group's own, which is how an added subtotal gets
            // the inverted condition.
            Visibility = visibility ?? level.Visibility;
            // A null child list becomes an empty array, so IsLeaf never sees null.
            Children = (children ?? Enumerable.Empty<MatrixMember>()).ToArray();
        }

        /// <summary>
        /// Describes a position in the matrix header used by <see cref="MatrixLayoutSource"/>.
        /// </summary>
        /// <remarks>
        /// Used for building a tree matrix definition; cheched against Visibility expression
        /// to determine actual Header visibility.
        /// Member representing an object that can have a static equivalent,
        /// e.g. row grouping or row. In case of grouping, static and grouping members
        /// store the same object. Static will be null for groupings.
        /// </remarks>
        private class GroupLevel
        {
            private int m_groupIndex;
            private int m_staticIndex;
            private int m_bodyIndex;
            private PageReportModel.RowGrouping m_rowGrouping;
            private PageReportModel.ColumnGrouping m_columnGrouping;
            private IEnumerable<MatrixMember.GroupLevel> m_childLevels;
            private bool m_isColumn;
            private PageReportModel.StaticRowColumn m_static;

            public GroupLevel(int groupIndex, int staticIndex, IndexFunction bodyIndex, bool isColumn, PageReportModel.RowGrouping rowGrouping, PageReportModel.ColumnGrouping columnGrouping, PageReportModel.StaticRowColumn staticMember, IEnumerable<MatrixMember.GroupLevel> childLevels)
            {
                IsColumn = isColumn;
                GroupIndex = groupIndex;
                StaticIndex = staticIndex;
                UnderlyingRowGrouping = rowGrouping;
                UnderlyingColumnGrouping = columnGrouping;
                Static = staticMember;
                // Materialised to an array so the lazy child sequence is enumerated once and the
                // same level objects are kept.
                ChildLevels = (childLevels ?? Enumerable.Empty<MatrixMember.GroupLevel>()).ToArray();
                // Leaf levels take the next counter value; non-leaf levels first receive -1 from
                // the counter, then are reassigned below, so only leaves consume indexes.
                BodyIndex = bodyIndex(this);
                if (!IsLeaf)
                {
                    // A level with children uses the body index of its first leaf descendant.
                    BodyIndex = ChildLevels.Flatten(t => t.ChildLevels).First(t => t.IsLeaf).BodyIndex;
                }
            }

            /// <summary>
            /// Index of a top-level row or column grouping.
            /// </summary>
            public int GroupIndex
            {
                get
                {
                    return this.m_groupIndex;
                }
                private set
                {
                    this.m_groupIndex = value;
                }
            }

            /// <summary>
            /// Index of static row or column within dynamic, top-level grouping.
            /// </summary>
            public int StaticIndex
            {
                get
                {
                    return this.m_staticIndex;
                }
                private set
                {
                    this.m_staticIndex = value;
                }
            }

            /// <summary>
            /// Body index of the corresponding cell.
            /// </summary>
            public int BodyIndex
            {
                get
                {
                    return this.m_bodyIndex;
                }
                private set
                {
                    this.m_bodyIndex = value;
                }
            }

            /// <summary>
            /// Underlying row grouping. Only one of this or <see cref="UnderlyingColumnGrouping"/> can be non-null.
            /// </summary>
            private PageReportModel.RowGrouping UnderlyingRowGrouping
            {
                get
                {
                    return this.m_rowGrouping;
                }
                set
                {
                    this.m_rowGrouping = value;
                }
            }

            /// <summary>
            /// Underlying column grouping. Only one of this or <see cref="UnderlyingRowGrouping"/> can be non-null.
            /// </summary>
            private PageReportModel.ColumnGrouping UnderlyingColumnGrouping
            {
                get
                {
                    return this.m_columnGrouping;
                }
                set
                {
                    this.m_columnGrouping = value;
                }
            }

            /// <summary>
            /// Children of the top level group.
            /// </summary>
            public IEnumerable<MatrixMember.GroupLevel> ChildLevels
            {
                get
                {
                    return this.m_childLevels;
                }
                private set
                {
                    this.m_childLevels = value;
                }
            }

            public bool IsColumn
            {
                get
                {
                    return this.m_isColumn;
                }
                private set
                {
                    this.m_isColumn = value;
                }
            }

            /// <summary>
            /// Underlying static member. Null for dynamic members.
            /// </summary>
            public PageReportModel.StaticRowColumn Static
            {
                get
                {
                    return this.m_static;
                }
                private set
                {
                    this.m_static = value;
                }
            }

            /// <summary>
            /// True if <see cref="Static"/> is not null.
            /// </summary>
            public bool IsStatic { get { return Static != null; } }
            public bool IsLeaf { get { return !ChildLevels.Any(); } }

            /// <summary>
            /// Underlying grouping.
            /// </summary>
            public PageReportModel.DynamicColumnsRows Dynamic
            {
                get
                {
                    if (IsStatic)
                        return null;
                    // Exactly one underlying grouping is expected here; if both are null this
                    // throws.
                    return UnderlyingRowGrouping != null ? (PageReportModel.DynamicColumnsRows)UnderlyingRowGrouping.DynamicRows : UnderlyingColumnGrouping.DynamicColumns;
                }
            }

            public PageReportModel.Length Size
            {
                get
                {
                    // Row headers are sized by width and column headers by height.
                    return UnderlyingRowGrouping != null ? UnderlyingRowGrouping.Width : UnderlyingColumnGrouping.Height;
                }
            }

            public PageReportModel.Visibility Visibility
            {
                get
                {
                    // Static levels have no visibility of their own, which makes Hidden false for
                    // them.
                    return Dynamic == null ? null : Dynamic.Visibility;
                }
            }

            /// <summary>
            /// Returns value of static position visibility.
            /// </summary>
            public bool Hidden
            {
                get
                {
                    if (Visibility == null)
                        return false;

                    // Only a constant condition with no toggle can be resolved here; anything else
                    // is settled at render time and counts as not hidden.
                    if (string.IsNullOrEmpty(Visibility.ToggleItem) && Visibility.Hidden.IsConstant)
                        return Convert.ToBoolean(Visibility.Hidden.EvalConst(false), CultureInfo.InvariantCulture);
                    return false;
                }
            }
        }

        /// <summary>
        /// Comparer behind <see cref="EqualityComparer"/>.
        /// </summary>
        private class MatrixMemberComparer : IEqualityComparer<MatrixMember>
        {
            public bool Equals(MatrixMember x, MatrixMember y)
            {
                // Statics and subtotals compare only by grouping index, because their group name
                // is empty.
                return x.GroupName == y.GroupName && x.GroupingIndex == y.GroupingIndex;
            }

            public int GetHashCode(MatrixMember obj)
            {
                // The hash uses the name only; members equal by name and index therefore still
                // share a hash.
                return obj.GroupName?.GetHashCode() ?? 0;
            }
        }
    }
}
