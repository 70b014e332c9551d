/*
 * Turns a chart's series and category groupings into two trees of chart members. Each grouping
 * list is first folded into a chain of levels, with the first grouping outermost. A recursive walk
 * then expands every level: a level with static members yields one member per static member, and
 * any other level yields one dynamic member. Each member's children come from the next level down.
 * An empty grouping list is replaced by a single static member, and for a one-figure chart the
 * series tree is hung under the leaves of the category tree.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
    internal sealed class ChartMember
    {
        public struct ChartDef
        {
            public readonly ChartMember[] CategoryMembers;
            public readonly ChartMember[] SeriesMembers;

            public ChartDef(ChartMember[] categoryMembers, ChartMember[] seriesMembers)
            {
                CategoryMembers = categoryMembers;
                SeriesMembers = seriesMembers;
            }
        }

        /// <summary>
        /// Series members are built first because a one-figure chart needs them as leaves of the
        /// category tree; the same member objects then sit under every category leaf, and the
        /// series side is replaced by a single member.
        /// </summary>
        public static ChartDef MakeDefinition(Chart chart)
        {
            var seriesMembers = Hierarchy(chart.SeriesGroupings).ToArray();
            IEnumerable<ChartMember> popupCategories = null;

            if (chart.IsOneFigureChart())
            {
                popupCategories = seriesMembers;
                seriesMembers = new[] { MakeOneFigureChartSeriesMember() };
            }

            var categoryMembers = Hierarchy(chart.CategoryGroupings, popupCategories).ToArray();

            return new ChartDef(categoryMembers, seriesMembers);
        }

        private static ChartMember MakeOneFigureChartSeriesMember()
        {
            // The only group expression is the constant =1, so all rows fall into one group; the
            // member has an empty label and static index zero.
            return new ChartMember(new Level(new SeriesGrouping
                {
                    DynamicSeries = {Grouping = {Name = "OneFigureChartGrouping", GroupExpressions = { ExpressionInfo.FromString("=1") }}}
                }, null), 
                ExpressionInfo.EmptyString,
                null,
                0
            );
        }

        private class Level
        {
            public Level(SeriesGrouping grouping, Level childLevel)
            {
                ChildLevel = childLevel;
                Style = grouping.Style;
                StaticMembers = grouping.StaticSeries;
                Dynamic = grouping.DynamicSeries;
            }

            /// <summary>
            /// Category levels never set Style, so members built from them carry a null style.
            /// </summary>
            public Level(CategoryGrouping grouping, Level childLevel)
            {
                ChildLevel = childLevel;
                StaticMembers = grouping.StaticCategories;
                Dynamic = grouping.DynamicCategories;
                IsCategory = true;
            }

            public Style Style { get; private set; }
            public StaticMemberCollection StaticMembers { get; private set; }
            public DynamicCategoriesSeries Dynamic { get; private set; }
            public Level ChildLevel { get; private set; }
            public bool IsStatic => StaticMembers != null && StaticMembers.Count > 0;
            public bool IsCategory { get; private set; }
        }

        /// <summary>
        /// Reverse plus Aggregate seeded with null nests the groupings so the first becomes the
        /// outermost level: for [A, B] it builds Level(B) first, then Level(A) with B as its child.
        /// </summary>
        private static IEnumerable<ChartMember> Hierarchy(IEnumerable<SeriesGrouping> groupings) => Hierarchy(IfEmpty(groupings, new[] { new SeriesGrouping { StaticSeries = { new StaticMember() } } }).Reverse().Aggregate<SeriesGrouping, Level>(null, (child, g) => new Level(g, child)));

        private static IEnumerable<ChartMember> Hierarchy(IEnumerable<CategoryGrouping> groupings, IEnumerable<ChartMember> leafMembers = null) => Hierarchy(IfEmpty(groupings, new[] { new CategoryGrouping { StaticCategories = { new StaticMember() }} }).Reverse().Aggregate<CategoryGrouping, Level>(null, (child, g) => new Level(g, child)), leafMembers);

        /// <summary>
        /// Recursion ends past the last level, where the leaf members, or nothing, become the
        /// children. Static members pass their own position i down as the static index, while a
        /// dynamic level passes on its parent's index. For a static level with two members above a
        /// dynamic one, the result is two members indexed 0 and 1, each holding one dynamic child
        /// with the same index.
        /// </summary>
        private static IEnumerable<ChartMember> Hierarchy(Level level, IEnumerable<ChartMember> leafMembers = null, int parentStaticMemberIndex = 0)
        {
            if (level == null)
            {
                return leafMembers ?? Enumerable.Empty<ChartMember>();
            }

            if (level.IsStatic)
            {
                return level.StaticMembers.Select((m, i) =>
                    new ChartMember(level, m.Label, Hierarchy(level.ChildLevel, leafMembers, i), i) );
            }

            var member = new ChartMember(level, level.Dynamic.Label, Hierarchy(level.ChildLevel, leafMembers, parentStaticMemberIndex), parentStaticMemberIndex);
            return new[] { member };
        }

        public Grouping Grouping { get; private set; }
        public SortByCollection Sorting { get; private set; }
        public ExpressionInfo Label { get; private set; }
        public Style Style { get; private set; }
        public ChartMember[] Children { get; private set; }
        public bool IsCategory { get; private set; }
        public int StaticIndex { get; private set; }

        private ChartMember(Level level, ExpressionInfo label, IEnumerable<ChartMember> kids, int staticMemberIndex)
        {
            Grouping = level.IsStatic ? null : level.Dynamic.Grouping;
            Sorting = level.IsStatic ? null : level.Dynamic.Sorting;
            Label = label;
            Style = level.Style;
            // ToArray forces the lazy child sequence from Hierarchy, so the whole subtree is built
            // when this member is constructed.
            Children = (kids ?? Enumerable.Empty<ChartMember>()).ToArray();
            IsCategory = level.IsCategory;
            StaticIndex = staticMemberIndex;
        }

        public string GroupName => Grouping == null ? string.Empty : Grouping.Name;

        public bool IsStatic => Grouping == null;

        /// <summary>
        /// Yields seq1 in order and falls back to seq2 only when seq1 produced nothing, enumerating
        /// seq1 once.
        /// </summary>
        private static IEnumerable<T> IfEmpty<T>(IEnumerable<T> seq1, IEnumerable<T> seq2)
        {
            int count = 0;
            foreach (T t in seq1)
            {
                yield return t;
                count++;
            }
            if (count == 0)
                foreach (T t in seq2)
                    yield return t;
        }
    }
}
