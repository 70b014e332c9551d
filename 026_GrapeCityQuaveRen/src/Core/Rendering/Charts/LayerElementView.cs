/*
 * Picks the spatial elements of one named map layer, and MapViewBase bounds them to centre the
 * view. The layer name is evaluated first. A null name, a missing or invisible layer, or a layer
 * that is not a vector layer yields an empty set. With no binding pairs, every element of the
 * vector layer is returned. Otherwise only elements whose data row matches every binding are kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Expressions;
using ExpressionService = GrapeCity.QuaveRen.Expressions.IExpressionEvaluatorService;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class LayerElementView : MapViewBase<PageReportModel.MapElementView>
	{
		public LayerElementView(PageReportModel.MapElementView definition, Extensibility.Rendering.Components.Map.IMap map, ExpressionService evaluator)
			: base(definition, map, evaluator)
		{
		}

		protected override IEnumerable<Extensibility.Rendering.Components.Map.IMapSpatialElement> GetSpatialElements(PageReportModel.MapElementView definition, Extensibility.Rendering.Components.Map.IMap map,
			ExpressionService evaluator)
		{
			var layerName = evaluator.Evaluate<string>(definition.LayerName);

			if (layerName == null)
			{
				return new Extensibility.Rendering.Components.Map.IMapSpatialElement[0];
			}

			// The match ignores case and culture, so "States" finds a layer named "states", and
			// the first match wins.
			var layer = map.Layers.FirstOrDefault(x => StringComparer.InvariantCultureIgnoreCase.Equals(x.Name, layerName));
			if (layer == null || !IsLayerVisible(layer))
			{
				return new Extensibility.Rendering.Components.Map.IMapSpatialElement[0];
			}

			if (!(layer is GrapeCity.QuaveRen.Rendering.Components.Map.MapVectorLayer vectorLayer))
			{
				return new Extensibility.Rendering.Components.Map.IMapSpatialElement[0];
			}

			if (definition.MapBindingFieldPairs.Count == 0)
			{
				return vectorLayer.Elements.ToArray();
			}
			// Pairs whose evaluated field name is null or empty are dropped. If all of them are
			// dropped, All over an empty array is true and every element passes the filter below.
			var bindings = definition.MapBindingFieldPairs.Select(binding =>
			{
				var fieldName = evaluator.Evaluate<string>(binding.FieldName, null);

				var expr = string.IsNullOrEmpty(fieldName)
					? null
					: GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString("#" + fieldName);
				return new Tuple<GrapeCity.Enterprise.Data.Expressions.ExpressionInfo, object>(expr, evaluator.Evaluate(binding.BindingExpression));
			}).Where(binding => null != binding.Item1).ToArray();
			var elements = vectorLayer.Elements.ToArray();

			// Each data row is paired with the element at the same index. A row is kept when its
			// scope's value for every field equals the evaluated binding value by object.Equals,
			// so boxed values of different types, such as 5 and 5.0, do not match.
			return vectorLayer.DataProvider.Data.Select((data, i) => new Tuple<GrapeCity.QuaveRen.Rendering.Components.Map.Data.SpatialData, Extensibility.Rendering.Components.Map.IMapSpatialElement>(data, elements[i]))
				.Where<Tuple<GrapeCity.QuaveRen.Rendering.Components.Map.Data.SpatialData, Extensibility.Rendering.Components.Map.IMapSpatialElement>>(x => bindings.All(binding => object.Equals(x.Item1.Scope.Evaluate(binding.Item1), binding.Item2)))
				.Select(x => x.Item2);
		}
	}
}
