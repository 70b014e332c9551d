/*
 * Data scope for a subreport region. Its base scope is the list's own scope, and the subreport
 * definition and list data are exposed alongside it.
 */
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.Enterprise.Data.DataEngine;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Data
{
    internal sealed class SubreportData : DataScopeBase
    {
        public SubreportData(Subreport def, DataTree<object>.List region, IEvaluationContext evaluationContext, IDataScope parent)
            : base(def.Content, region.Scope, evaluationContext, new[] { parent })
        {
            Definition = def;
            Region = region;
        }

        public Subreport Definition { get; private set; }

        public DataTree<object>.List Region { get; private set; }

        /// <summary>
        /// The first group of the list, or null when the list has no groups.
        /// </summary>
        public DataTree<object>.Scope ReportData
        {
            get { return Region.Groups.FirstOrDefault(); }
        }
    }
}
