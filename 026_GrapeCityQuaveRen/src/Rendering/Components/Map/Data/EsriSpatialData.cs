/*
 * Supplies a map vector layer's spatial elements from an ESRI shapefile. On first read of Data,
 * the shapefile named by the evaluated Source is decoded. Each record is matched to a data scope
 * by a composite key built from its attribute values for the layer's field bindings. Each record
 * is then wrapped with an evaluator that resolves field names against that record's attributes.
 * Field names, the scope lookup and the element list are each built at most once through Lazy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map.Data.ESRI;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Map.Data.ESRI;

namespace GrapeCity.QuaveRen.Rendering.Components.Map.Data
{
	using MapVectorLayer = GrapeCity.QuaveRen.PageReportModel.MapVectorLayer;
	using MapPolygonLayer = GrapeCity.QuaveRen.PageReportModel.MapPolygonLayer;
	using MapLineLayer = GrapeCity.QuaveRen.PageReportModel.MapLineLayer;
	using MapPointLayer = GrapeCity.QuaveRen.PageReportModel.MapPointLayer;
	using MapSpatialElement = GrapeCity.QuaveRen.PageReportModel.MapSpatialElement;
	using MapPoint = GrapeCity.QuaveRen.PageReportModel.MapPoint;
	using MapLine = GrapeCity.QuaveRen.PageReportModel.MapLine;
	using MapPolygon = GrapeCity.QuaveRen.PageReportModel.MapPolygon;
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class EsriSpatialData : ISpatialDataProvider
	{
		private readonly MapShapefile _shapefile;
		private readonly Lazy<string[]> _fieldNames;
		private readonly ICollection<MapBindingFieldPair> _fieldBindings;
		private readonly Lazy<ScopeLookup> _analyticalData;
		private readonly Lazy<Extensibility.Rendering.Components.IItemCollection<SpatialData>> _elements;

		public EsriSpatialData(
			MapVectorLayer definition,
			MapShapefile shapefile,
			IExpressionEvaluatorService evaluator,
			IDataScopeInternal layerScope)
		{
			if (definition == null) throw new ArgumentNullException(nameof(definition));
			_fieldBindings = definition.MapBindingFieldPairs;
			if (shapefile == null) throw new ArgumentNullException(nameof(shapefile));
			_shapefile = shapefile;
			// The evaluator falls back to the layer scope. If both are null, field names evaluate
			// to null and ResolveElements yields nothing because the source URL is null.
			IExpressionEvaluatorService eval = evaluator ?? layerScope;
			_fieldNames = new Lazy<string[]>(() => _shapefile.MapFieldNames.Select(x => eval?.Evaluate<string>(x)).ToArray());
			// Scope keys are the binding expressions in _fieldBindings order, so record keys must
			// be built in that same order.
			_analyticalData = new Lazy<ScopeLookup>(() => new ScopeLookup(layerScope, _fieldBindings.Select(x => x.BindingExpression)));
			_elements = new Lazy<Extensibility.Rendering.Components.IItemCollection<SpatialData>>(() => ResolveElements(eval).ToItemCollection());
		}

		/// <summary>
		/// The first access decodes the shapefile using the evaluator captured in the constructor.
		/// </summary>
		public IEnumerable<SpatialData> Data => _elements.Value;

		private IExpressionEvaluatorService LookupRecordScope(EsriRecord record, IExpressionEvaluatorService evaluator)
		{
			// Cannot lookup scope for record in a list-less environment
			if (evaluator == null)
				return null;
			// There is one key part per binding, in order. For example, bindings on fields Name
			// and Code give the key (record["Name"], record["Code"]). A missing attribute
			// contributes the field name itself.
			var key = new CompositeKey(_fieldBindings.Select(x => LookupRecordAttribute(record, evaluator.Evaluate<string>(x.FieldName))).ToArray());
			return _analyticalData.Value.Lookup(key);
		}

		public IEnumerable<SpatialData> ResolveElements(IExpressionEvaluatorService evaluator)
		{
			var url = evaluator?.Evaluate<string>(_shapefile.Source);
			if (String.IsNullOrEmpty(url))
				return Enumerable.Empty<SpatialData>();

			// Source must be an absolute URI; a relative path yields no data.
			Uri uri;
			// Only an absolute URI whose local path names an existing file yields records.
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || !File.Exists(uri.LocalPath))
				return Enumerable.Empty<SpatialData>();

			var records = EsriDataDecoder.Decode(uri.LocalPath);
			// The third SpatialData argument records whether a matching data scope was found for
			// the record.
			return records
				.Select(record => new { record, scope = LookupRecordScope(record, evaluator) })
				.Select(_ => new { _, newScope = new FieldExpressionEvaluator(_.scope, GetTokens, x => LookupRecordAttribute(_.record, x)) })
				.Select(_ => new SpatialData(_._.record.Shape, _.newScope, _._.scope != null));
		}

		private static object LookupRecordAttribute(EsriRecord record, string name)
		{
			while (record?.Data == null) return name;
			try
			{
				var value = record.Data[name];
				// A missing or DBNull attribute falls back to the requested name instead of null.
				if (value == null || value == DBNull.Value) return name;
				return value;
			}
			catch (RenderingException2 ex)
			{
				// A lookup failure is logged and then also falls back to the name.
				Trace.TraceWarning("Failed to lookup record attribute {0}: {1}", name, ex.Message);
				return name;
			}
		}

		/// <summary>
		/// Hands the lazily evaluated shapefile field names to each record's
		/// FieldExpressionEvaluator.
		/// </summary>
		private string[] GetTokens() => _fieldNames.Value;
	}
}
