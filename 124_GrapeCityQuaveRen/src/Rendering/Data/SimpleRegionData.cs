/*
 * Plain data scope for a region's content or for a list group member. It holds a display name and,
 * for hierarchical list members, the member one level up.
 */
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.Enterprise.Data.DataEngine;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Data
{
    internal sealed class SimpleRegionData : DataScopeBase
    {
        private readonly string _name;

        public SimpleRegionData(string name, Content content, DataTree<object>.Scope scope, IEvaluationContext evaluationContext, IDataScope parent = null, IDataScopeInternal parentLevel = null, ContentInfo contentInfo = null)
            : base(content, scope, evaluationContext, new[] { parent }, contentInfo)
        {
            _name = name;
            ParentLevel = parentLevel;
        }

        /// <summary>
        /// Set only for hierarchical list members. It is null for top-level members and for scopes
        /// created any other way.
        /// </summary>
        public IDataScopeInternal ParentLevel { get; private set; }

        public override string Name => _name;
    }
}
