/*
 * Holds one member scope of a region: a data tree scope evaluated against the given content under
 * a fixed name. The optional parent becomes the single base parent scope, and ParentLevel links
 * hierarchy members to their enclosing level.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.Def;

namespace GrapeCity.QuaveRen.Rendering.Data
{
	internal sealed class SimpleRegionData : DataScopeBase
	{
		private readonly string _name;

		public SimpleRegionData(string name, Content content, DataTree<object>.Scope scope, IEvaluationContext evaluationContext, IDataScope parent = null, IDataScopeInternal parentLevel = null)
			:base(content, scope, evaluationContext, parent == null ? null : new[] { parent })
		{
			_name = name;
			ParentLevel = parentLevel;
		}

		public IDataScopeInternal ParentLevel { get; private set; }

		public override string Name { get { return _name; } }
	}
}
