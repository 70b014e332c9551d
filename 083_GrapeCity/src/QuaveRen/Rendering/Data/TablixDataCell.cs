/*
 * A data scope for a single tablix cell or member header; all its state and behaviour come from
 * DataScopeBase.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.Def;

namespace GrapeCity.QuaveRen.Rendering.Data
{
    internal sealed class TablixDataCell : DataScopeBase
    {
        public TablixDataCell(Content def, DataTree<object>.Scope scope, IEvaluationContext evaluationContext, IDataScope[] parents)
            : base(def, scope, evaluationContext, parents)
        {
        }
    }
}
