/*
 * Turns a chart's series and category groupings into two trees of member definitions. Each
 * grouping list is folded, last to first, into a chain of Level objects. MakeDefinitions then
 * walks that chain recursively, emitting one node per static member, or a single node when the
 * level is dynamic. An empty grouping list is replaced by one static member, so each tree gets at
 * least one node. For one-figure charts, the series tree hangs beneath the category leaves, and
 * the value members become a single member grouped on the constant expression =1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class ChartMemberDefinition
	{
		public struct ChartDef
		{
			public readonly ChartMemberDefinition[] CategoryMembers;
			public readonly ChartMemberDefinition[] SeriesMembers;

			public ChartDef(ChartMemberDefinition[] categoryMembers, ChartMemberDefinition[] seriesMembers)
			{
				CategoryMembers = categoryMembers;
				SeriesMembers = seriesMembers;
			}
		}

		/// <summary>
		/// One grouping in a chain. ChildLevel is the next grouping in the original order, or null
		/// at the end. Only series levels set Style.
		/// </summary>
		private class Level
		{
			public Level(SeriesGrouping grouping, Level childLevel)
			{
				ChildLevel = childLevel;
				Style = grouping.Style;
				StaticMembers = grouping.StaticSeries;
				Dynamic = grouping.DynamicSeries;
			}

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
			/// <summary>
			/// With no static members, the level falls back to its dynamic grouping.
			/// </summary>
			public bool IsStatic => StaticMembers != null && StaticMembers.Count > 0;

			public bool IsCategory { get; private set; }
		}

		public Grouping Grouping { get; private set; }
		public SortByCollection Sorting { get; private set; }
		public ExpressionInfo Label { get; private set; }
		public Style Style { get; private set; }
		public ChartMemberDefinition[] Children { get; private set; }

		public bool IsCategory { get; private set; }

		/// <summary>
		/// For a dynamic member, this is inherited from the nearest static ancestor, or 0 at the
		/// top.
		/// </summary>
		public int StaticIndex { get; private set; }

		public static ChartDef MakeDefinition(PageReportModel.Chart chart)
		{
			var seriesDefinitions = MakeSeriesDefinitions(chart.SeriesGroupings).ToArray();
			IEnumerable<ChartMemberDefinition> leafMembers = null;
			ChartMemberDefinition[] valueMembers;
			// The same series definition instances become the children of every deepest category
			// member.
			if (chart.IsOneFigureChart())
			{
				leafMembers = seriesDefinitions;
				valueMembers = new[] {MakeLeafDefinition()};
			}
			else
				valueMembers = seriesDefinitions;
			return new ChartDef(
				MakeCategoryDefinitions(chart.CategoryGroupings, leafMembers).ToArray(),
				valueMembers);
		}

		private static ChartMemberDefinition MakeLeafDefinition()
		{
			return new ChartMemberDefinition(
					new Level(new SeriesGrouping
					{
						DynamicSeries = { Grouping = { Name = "OneFigureChartGrouping", GroupExpressions = { ExpressionInfo.FromString("=1") } } }
					}, null), ExpressionInfo.EmptyString, null, 0);
		}

		private static IEnumerable<ChartMemberDefinition> MakeSeriesDefinitions(IEnumerable<SeriesGrouping> groupings)
		{
			// For groupings [A, B], Reverse and Aggregate wrap B first with a null child, then
			// wrap A with child B, giving the chain A then B.
			return MakeDefinitions(OrIfEmpty(groupings, new[]{ new SeriesGrouping {StaticSeries = {new StaticMember()}} })
				.Reverse()
				.Aggregate((Level)null, (child, g) => new Level(g, child)));
		}

		private static IEnumerable<ChartMemberDefinition> MakeCategoryDefinitions(IEnumerable<CategoryGrouping> groupings, IEnumerable<ChartMemberDefinition> leafMembers = null)
		{
			return MakeDefinitions(OrIfEmpty(groupings, new[] {new CategoryGrouping {StaticCategories = {new StaticMember()}}})
				.Reverse()
				.Aggregate((Level)null, (child, g) => new Level(g, child)), leafMembers);
		}

		private static IEnumerable<ChartMemberDefinition> MakeDefinitions(Level level, IEnumerable<ChartMemberDefinition> leafMembers = null, int parentStaticMemberIndex = 0)
		{
			if (level == null)
				return leafMembers ?? Enumerable.Empty<ChartMemberDefinition>();
			if (level.IsStatic)
				return level.StaticMembers.Select((m, i) => new ChartMemberDefinition(level, m.Label, MakeDefinitions(level.ChildLevel, leafMembers, i), i));
			// A dynamic level yields one node and passes the parent's static index through
			// unchanged.
			var def = new ChartMemberDefinition(level, level.Dynamic.Label, MakeDefinitions(level.ChildLevel, leafMembers, parentStaticMemberIndex), parentStaticMemberIndex);
			return new[] { def };
		}

		private ChartMemberDefinition(Level level, ExpressionInfo label, IEnumerable<ChartMemberDefinition> kids, int staticMemberIndex)
		{
			// Static members carry no grouping or sorting, which is what IsStatic below tests.
			Grouping = level.IsStatic ? null : level.Dynamic.Grouping;
			Sorting = level.IsStatic ? null : level.Dynamic.Sorting;
			Label = label;
			Style = level.Style;
			Children = (kids ?? Enumerable.Empty<ChartMemberDefinition>()).ToArray();
			IsCategory = level.IsCategory;
			StaticIndex = staticMemberIndex;
		}

		public string GroupName => Grouping == null ? string.Empty : Grouping.Name;

		public bool IsStatic => Grouping == null;

		/// <summary>
		/// Yields the sequence, then the fallback only when the sequence produced nothing. The
		/// sequence is enumerated just once.
		/// </summary>
		private static IEnumerable<T> OrIfEmpty<T>(IEnumerable<T> sequence, IEnumerable<T> fallback)
		{
			var count = 0;
			foreach (var item in sequence)
			{
				yield return item;
				count++;
			}
			if (count != 0)
				yield break;
			foreach (var item in fallback)
				yield return item;
		}
	}
}
