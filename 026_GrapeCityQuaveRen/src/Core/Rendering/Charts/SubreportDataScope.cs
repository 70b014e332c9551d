/*
 * A data scope over a subreport's data region that keeps the subreport definition and gives access
 * to the region's first group.
 */
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.Enterprise.Data.DataEngine;
using System.Linq;
using Df = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using Dt = GrapeCity.Enterprise.Data.DataEngine.DataTree<object>;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class SubreportDataScope : DataScopeBase
	{
		public SubreportDataScope( Df.Subreport def, Dt.List region, IEvaluationContext evaluationContext, IDataScope parent )
			: base( def.Content, region.Scope, evaluationContext, new[] { parent } )
		{
			Definition = def;
			Region = region;
		}

		public Df.Subreport Definition { get; private set; }

		public Dt.List Region { get; private set; }

		/// <summary>
		/// The default value when the region has no groups.
		/// </summary>
		public Dt.Scope ReportData { get => Region.Groups.FirstOrDefault(); }
	}
}
