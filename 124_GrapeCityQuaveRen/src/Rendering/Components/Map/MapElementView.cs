/*
 * Chooses the spatial elements a map view centers on: the elements of a named, visible vector
 * layer, filtered by binding pairs that compare each element's data row with expected values. Data
 * rows and elements are paired by position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Map.Data;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal class MapElementView : MapElementViewBase<PageReportModel.MapElementView>
    {
        public MapElementView(PageReportModel.MapElementView definition, IMap map, IExpressionEvaluatorService evaluator)
            : base(definition, map, evaluator)
        {
        }

        protected override IEnumerable<IMapSpatialElement> FindElementsToCenter(PageReportModel.MapElementView definition, IMap map, IExpressionEvaluatorService evaluator)
        {
            // A null layer name yields no elements. Layer names match case-insensitively under the
            // invariant culture, and the first match wins.
            var layerName = evaluator.Evaluate<string>(definition.LayerName);
            if (layerName == null)
                return new IMapSpatialElement[0];

            var layer = map.Layers.FirstOrDefault(l => StringComparer.InvariantCultureIgnoreCase.Equals(l.Name, layerName));
            if (layer == null || !IsLayerVisible(layer))
                return new IMapSpatialElement[0];

            var vectorLayer = layer as MapVectorLayer;
            if (vectorLayer == null)
                return new IMapSpatialElement[0];

            if (definition.MapBindingFieldPairs.Count == 0)
                return vectorLayer.Elements.ToArray();

            // Each pair becomes a lookup expression, formed by prefixing the evaluated field name
            // with "#", plus the value it must equal. Pairs whose field name evaluates to null or
            // empty are dropped.
            var bindings = definition.MapBindingFieldPairs.Select(binding =>
            {
                var expression = evaluator.Evaluate<string>(binding.FieldName, null);
                return new
                {
                    Lookup   = string.IsNullOrEmpty(expression) ? null : ExpressionInfo.FromString("#" + expression),
                    Value    = evaluator.Evaluate(binding.BindingExpression),
                }; 
            }).Where(binding => binding.Lookup != null).ToArray();

            var elements = vectorLayer.Elements.ToArray();

            // Row i belongs to element i, so a provider with more rows than elements makes
            // elements[i] throw. An element stays when every binding's lookup on its row equals
            // the expected value by object.Equals. If every binding was dropped, All is true and
            // every paired element stays.
            return vectorLayer.DataProvider.Data.Select((data, i) => new
            {
                 Data = data,
                 Element = elements[i],
            }).Where(x => bindings.All(binding => object.Equals(x.Data.Scope.Evaluate(binding.Lookup), binding.Value)))
                .Select(x => x.Element);
        }
    }
}
