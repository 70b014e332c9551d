/*
 * Wraps a subreport's evaluated list region as a data scope under one parent, using the
 * definition's content for evaluation.
 */
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.Def;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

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
		/// The subreport's data is taken from the first group scope, or the default value when the
		/// region has no groups.
		/// </summary>
		public DataTree<object>.Scope ReportData { get { return Region.Groups.FirstOrDefault(); } }
	}
}
