/*
 * A data scope for one group instance, carrying the group's name and, when built by the hierarchy
 * walk, a link to its parent level.
 */
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.Enterprise.Data.DataEngine;
using Df = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using Dt = GrapeCity.Enterprise.Data.DataEngine.DataTree<object>;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class GroupMember : DataScopeBase
	{
		private readonly string name;

		public GroupMember( string name, Df.Content content, Dt.Scope scope, IEvaluationContext evaluationContext, IDataScope parent = null, IDataScopeInternal parentLevel = null, FieldIndexMap contentInfo = null )
			: base( content, scope, evaluationContext, new[] { parent }, contentInfo )
		{
			this.name = name;
			// Stays null for top-level groups and for members made without a parent level, as
			// GetMembers does.
			ParentLevel = parentLevel;
		}

		public IDataScopeInternal ParentLevel { get; private set; }

		public override string Name { get { return name; } }
	}
}
