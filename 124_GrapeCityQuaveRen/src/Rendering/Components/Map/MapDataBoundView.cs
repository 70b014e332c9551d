/*
 * Works out which spatial elements a data-bound map view centers on. These are the elements of
 * visible vector layers whose matching data row is marked as data-bound.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	internal class MapDataBoundView : MapElementViewBase<PageReportModel.MapDataBoundView>
	{
		public MapDataBoundView(PageReportModel.MapDataBoundView definition, IMap map, IExpressionEvaluatorService evaluator) : base(definition, map, evaluator)
		{
		}

		protected override IEnumerable<IMapSpatialElement> FindElementsToCenter(
			PageReportModel.MapDataBoundView definition, IMap map, IExpressionEvaluatorService evaluator)
		{
			// Layers that are not MapVectorLayer are skipped, and only layers passing
			// IsLayerVisible contribute elements.
			return map.Layers.OfType<MapVectorLayer>().Where(IsLayerVisible).SelectMany(GetLayerDataBoundElements);
		}

		private IEnumerable<IMapSpatialElement> GetLayerDataBoundElements(MapVectorLayer mapVectorLayer)
		{
			// Elements are materialized so each data row can be paired with the element at the
			// same index, so row i describes element i. The data sequence must not be longer than
			// this array, or indexing throws. Example: rows [bound, unbound, bound] yield elements
			// 0 and 2.
			var elements = mapVectorLayer.Elements.ToArray();
			return mapVectorLayer.DataProvider.Data
				.Select((data, i) => (Data: data, Element: elements[i]))
				.Where(x => x.Data.IsDataBound)
				.Select(x => x.Element);
		}
	}
}
