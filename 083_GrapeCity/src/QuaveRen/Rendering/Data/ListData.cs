/*
 * Adapts a list region of a data tree into a named data scope that pairs the list definition with
 * the evaluated region. Each group scope of the region becomes a SimpleRegionData built from the
 * definition's group name and group content. GetMembers yields these members flat.
 * GetHierarchyMembers also links each member to the nearest earlier member whose Level() value is
 * lower, using a stack as it walks the groups in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.Def;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using System.Globalization;

namespace GrapeCity.QuaveRen.Rendering.Data
{
	internal sealed class ListData : DataScopeBase, IDataRegionScope
	{
		public Enterprise.Data.DataEngine.Def.List Definition { get; private set; }

		public DataTree<object>.List Region { get; private set; }

		public ListData(Enterprise.Data.DataEngine.Def.List def, DataTree<object>.List region, IEvaluationContext evaluationContext, IDataScope parent = null)
			: base(def.Content, region.Scope, evaluationContext, parent == null ? null : new[] { parent })
		{
			if (def == null)
				throw new ArgumentNullException(nameof (def));
			if (region == null)
				throw new ArgumentNullException(nameof (region));
			Definition = def;
			Region = region;
		}

		public override string Name { get { return Definition.Name; } }

		/// <summary>
		/// One member per group scope; this is 0 when the region has no groups.
		/// </summary>
		public int MemberCount { get { return Region.Groups.Count; } }

		public IEnumerable<SimpleRegionData> GetMembers()
		{
			return Region.Groups.Select(member => CreateMember(member, null));
		}

		/// <summary>
		/// Every member gets this list as its parent scope. In this class, only the hierarchy walk
		/// passes a non-null parentLevel.
		/// </summary>
		public SimpleRegionData CreateMember(DataTree<object>.Scope scope, IDataScopeInternal parentLevel = null)
		{
			return new SimpleRegionData(Definition.Group.Name, Definition.GroupContent, scope, EvaluationContext, this, parentLevel);
		}

		public bool NoRows { get { return !Region.Groups.Any(); } }

		#region Hierarchy members

		private static readonly ExpressionInfo LevelExpr = "=Level()";

		public IEnumerable<SimpleRegionData> GetHierarchyMembers()
		{
			// Position of the Level() value inside each group scope's values, found through the
			// group content's field for that expression.
			int levelField = Definition.GroupContent.IndexOfField(LevelExpr);
			// Holds earlier members that may still be ancestors of later ones. Each member is
			// pushed only after it is yielded, so it becomes a candidate parent once the consumer
			// moves past it.
			var levels = new Stack<IDataScopeInternal>();
			foreach (var scope in Region.Groups)
			{
				int level = Convert.ToInt32(scope.Values[levelField], CultureInfo.InvariantCulture);
				var parentLevel = GetParentLevel(levels, level, levelField);
				var data = CreateMember(scope, parentLevel);
				yield return data;
				levels.Push(data);
			}
		}

		/// <summary>
		/// Pops members at the same or a deeper level until it finds a shallower one. For levels
		/// 0,1,2,1, the fourth member pops the level-2 and level-1 entries and gets the level-0
		/// member as its parent. The result is null when the stack empties.
		/// </summary>
		private static IDataScopeInternal GetParentLevel(Stack<IDataScopeInternal> levels, int level, int levelField)
		{
			while (levels.Count > 0)
			{
				var prevLevel = levels.Peek();
				int prevLevelValue = GetInt32(prevLevel, levelField);
				if (prevLevelValue >= level)
					levels.Pop();
				else
					return prevLevel;
			}
			return null;
		}

		private static int GetInt32(IDataScopeInternal scope, int i)
		{
			return Convert.ToInt32(scope.Scope.Values[i], CultureInfo.InvariantCulture);
		}

		#endregion
	}
}
