/*
 * Wraps a list data region and its group definition as a data scope, and turns each group instance
 * in the region into a GroupMember. Members can come out flat or, in region order, with a parent
 * link worked out from each group's Level() value. One field index map is built from the group
 * content and handed to every member, so they all find field positions the same way.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering;
using Df = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using Ex = GrapeCity.Enterprise.Data.DataEngine.Expressions;
using Dt = GrapeCity.Enterprise.Data.DataEngine.DataTree<object>;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class GroupDataScope : DataScopeBase, DataRegionScope, IDataScopeInternal
	{
		/// <summary>
		/// Shared with every member created here; the hierarchy walk also uses it to find where the
		/// Level() value sits in each group's values.
		/// </summary>
		private readonly FieldIndexMap levelScopeInfo;

		public GroupDataScope( Df.List def, Dt.List region, IEvaluationContext evaluationContext, IDataScope parent = null )
			: base( def.Content, region.Scope, evaluationContext, new[] { parent } )
		{
			if( def == null )
				throw new ArgumentNullException( nameof( def ) );
			if( region == null )
				throw new ArgumentNullException( nameof( region ) );

			Definition = def;
			Region = region;
			levelScopeInfo = new FieldIndexMap( Definition.GroupContent );
		}

		public override string Name { get { return Definition.Name; } }

		public int MemberCount { get { return Region.Groups.Count; } }

		public Df.List Definition { get; private set; }

		public Dt.List Region { get; private set; }

		public IEnumerable<GroupMember> GetMembers()
		{
			return Region.Groups.Select( member => CreateMember( member ) );
		}

		public GroupMember CreateMember( Dt.Scope scope, IDataScopeInternal parentLevel = null )
		{
			return new GroupMember( Definition.Group.Name, Definition.GroupContent, scope, EvaluationContext, this, parentLevel, levelScopeInfo );
		}

		public bool NoRows { get => !Region.Groups.Any(); }

		/// <summary>
		/// Gets hierarchy members with parent-child relationship.
		/// </summary>
		public IEnumerable<GroupMember> GetHierarchyMembers()
		{
			var stack = new Stack<IDataScopeInternal>();
			// Resolved once and then used as the index into Values, both for the current group and
			// for the scopes already on the stack.
			int levelField = levelScopeInfo.GetFieldIndex(LevelField);
			foreach( var member in Region.Groups )
			{
				int level = Convert.ToInt32(member.Values[levelField], CultureInfo.InvariantCulture);
				var parentLevel = GetCurrentParentLevel(stack, level, levelField);
				var result = CreateMember(member, parentLevel);
				// The member is yielded before it is pushed, so its own parent is found first and
				// later, deeper groups can then find it on the stack.
				yield return result;
				stack.Push(result);
			}
		}

		/// <summary>
		/// Pops every scope at the same or a deeper level and returns the first shallower one. For
		/// example, with levels 0,1,2,1 the last group pops the 2 and the 1 and gets the level 0
		/// group as parent. Returns null when the stack empties, as for top-level groups.
		/// </summary>
		private static IDataScopeInternal GetCurrentParentLevel(Stack<IDataScopeInternal> levels, int level, int levelField)
		{
			while (levels.Count > 0)
			{
				IDataScopeInternal current = levels.Peek();
				if (GetLevel(current, levelField) >= level)
					levels.Pop();
				else
					return current;
			}
			return null;
		}

		private static int GetLevel(IDataScopeInternal scope, int i)
		{
			return  Convert.ToInt32(scope.Scope.Values[i], CultureInfo.InvariantCulture);
		}

		private static readonly GrapeCity.Enterprise.Data.Expressions.ExpressionInfo LevelField = "=Level()";
	}
}
