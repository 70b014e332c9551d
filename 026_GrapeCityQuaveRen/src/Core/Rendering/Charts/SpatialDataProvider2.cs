using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components.Map.Data;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Provide spatial data based on provided template of expressions
	/// </summary>
	internal class SpatialDataProvider2 : ISpatialDataProvider
	{
		/// <summary>Creates spatial data provider</summary>
		/// <param name="data">source of data</param>
		/// <param name="dataExp">Expression's info for spatial data evaluation</param>
		public SpatialDataProvider2(IDataScopeInternal data, ExpressionInfo dataExp)
		{
			// One SpatialData is made per expanded member; members whose expression does not yield
			// a GeoShape still get an entry, with a null shape.
			Data = ScopeLookup.ExpandScopes(data).Select(member => new
			{
				member = member,
				shape = member.Evaluate(dataExp) as GeoShape
			}).Select(b => new SpatialData(b.shape, (IExpressionEvaluatorService)b.member, true)).ToArray();
		}

		/// <summary>Collection of SpatialData</summary>
		public IEnumerable<SpatialData> Data { get; private set; }
	}
}
