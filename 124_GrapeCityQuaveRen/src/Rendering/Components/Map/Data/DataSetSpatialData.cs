/*
 * Turns the rows of a spatial data scope into map shapes, each matched against a row of a layer
 * data scope. The constructor only prepares lazy values: the layer lookup table built from the
 * binding expressions, the field name array and the element list. No scope is read until Data is
 * first read. Reading Data walks the spatial rows and keeps those whose spatial field evaluates to
 * a GeoShape. For each kept row it builds a key from the spatial key expressions, looks it up in
 * the shared layer table, and pairs the shape with an evaluator over both rows.
 */
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Components.Map.Data
{
    internal sealed class DataSetSpatialData : ISpatialDataProvider
    {
        private Lazy<string[]> _fieldNames;
        private readonly Lazy<AnalyticalData> _analyticalData;
        private readonly Lazy<IItemCollection<SpatialData>> _elements;

        public DataSetSpatialData(
            IEnumerable<MapBindingFieldPair> bindingFieldPairs,
            IDataScopeInternal spatialScope,
            IDataScopeInternal layerScope,
            ExpressionInfo spatialFieldName,
            IEnumerable<string> fieldNames)
        {
            if (bindingFieldPairs == null)
                throw new ArgumentNullException(nameof(bindingFieldPairs));

            // Layer query fields list
            var fieldBindings = bindingFieldPairs.Select(x => x.BindingExpression).ToList();
            // A constant field name such as Region becomes the expression =Fields!Region.Value,
            // which is evaluated against each spatial row; non-constant names are used as given.
            // The list keeps the order of bindingFieldPairs, so spatial key i lines up with layer
            // binding i in the lookup key.
            var spatialKeys = bindingFieldPairs.Select(x => x.FieldName != null && x.FieldName.IsConstant ? (ExpressionInfo)("=" + GenerateFieldValueExpression((string)x.FieldName)) : x.FieldName).ToList();

            _analyticalData = new Lazy<AnalyticalData>(() => new AnalyticalData(layerScope, fieldBindings));
            _fieldNames = new Lazy<string[]>(() => fieldNames.ToArray());

            ExpressionInfo fieldTemplate = spatialFieldName != null && spatialFieldName.IsConstant ? (ExpressionInfo)("=" + GenerateFieldValueExpression((string)spatialFieldName)) : spatialFieldName;
            // Data is empty when the spatial field name is null or converts to an empty string.
            _elements = new Lazy<IItemCollection<SpatialData>>(
                () => (string.IsNullOrEmpty((string)spatialFieldName)
                    ? Enumerable.Empty<SpatialData>()
                    : ResolveElements(spatialScope, spatialKeys, fieldTemplate, _fieldNames)).ToItemCollection());
        }

        public IEnumerable<SpatialData> Data => _elements.Value;

        private IEnumerable<SpatialData> ResolveElements(IDataScopeInternal? spatialScope, IEnumerable<ExpressionInfo> fieldBindings, ExpressionInfo fieldTemplate, Lazy<string[]> fieldNames)
        {
            if (spatialScope == null)
                yield break;

            var dataTemplate = fieldBindings.ToList();
            foreach (var spatialEvaluator in AnalyticalData.GetMembers(spatialScope))
            {
                if (spatialEvaluator.Evaluate(fieldTemplate) is GeoShape shape)
                {
                    var lookupKeys = new DataKey(dataTemplate.Select(x => spatialEvaluator.Evaluate(x)).ToArray());
                    // A null result means no layer row has this key; the shape is still returned,
                    // with false as its last argument.
                    var layerEvaluator = _analyticalData.Value.Lookup(lookupKeys);
                    yield return new SpatialData(shape, CreateTokenEvaluator(fieldNames, spatialEvaluator, layerEvaluator), layerEvaluator != null);
                }
            }
        }

        /// <summary>
        /// The layer evaluator may be null here; the last argument evaluates a named field against
        /// the spatial row using the same expression form as the keys.
        /// </summary>
        private static IExpressionEvaluatorService CreateTokenEvaluator(
            Lazy<string[]> fieldNames,
            IExpressionEvaluatorService spatialEvaluator,
            IExpressionEvaluatorService? layerEvaluator) => new TokenEvaluator(layerEvaluator, () => fieldNames.Value, name => spatialEvaluator.Evaluate((ExpressionInfo)("=" + GenerateFieldValueExpression(name))));

        /// <summary>
        /// Names that pass IsValidCLRIdentifier use the bang form; others, such as "Sales 2020" or
        /// "_id", use the quoted Item form.
        /// </summary>
        internal static string GenerateFieldValueExpression(string fieldName) =>
            IsValidCLRIdentifier(fieldName)
                ? string.Format("Fields!{0}.Value", fieldName)
                : string.Format("Fields.Item(\"{0}\").Value", fieldName);

        private static bool IsValidCLRIdentifier(string identifier)
        {
            if (string.IsNullOrEmpty(identifier))
                return false;

            // A leading digit or underscore sends the name to the quoted form, even when the rest
            // is letters and digits.
            if (char.IsDigit(identifier, 0) || identifier[0] == '_')
                return false;

            for (var i = 0; i < identifier.Length; i++)
            {
                if (!char.IsLetterOrDigit(identifier, i) && identifier[i] != '_')
                    return false;
            }

            return true;
        }
    }
}
