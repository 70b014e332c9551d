/*
 * Turns the elements embedded in a vector map layer into spatial data items. The constructor picks
 * the polygon, line or point list by layer type and puts off the rest until Data is first read. At
 * that point each element's base64 vector data is decoded, and elements with no shape are dropped.
 * Each remaining element is then matched to a scope through the layer's field bindings, and any
 * custom templates are attached. Field values are stored as strings and are converted to the types
 * declared in the layer's field definitions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Map.Data.WellKnown;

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
	public class EmbeddedSpatialData : ISpatialDataProvider
	{
		private readonly IDictionary<string, MapDataType> _fieldDefinitions;
		private readonly Lazy<string[]> _fieldNames;
		private readonly ICollection<MapBindingFieldPair> _fieldBindings;
		private readonly Lazy<ScopeLookup> _analyticalData;
		private readonly Lazy<IItemCollection<SpatialData>> _elements;

		public EmbeddedSpatialData(MapVectorLayer definition, IDataScopeInternal layerScope)
		{
			if (definition == null)
			{
				throw new ArgumentNullException(nameof(definition));
			}

			// ToDictionary throws if two definitions share the exact same name. Keys are compared
			// case-sensitively here.
			_fieldDefinitions = definition.MapFieldDefinitions.ToDictionary(x => x.Name, x => x.DataType);
			_fieldNames = new Lazy<string[]>(() => _fieldDefinitions.Select(x => x.Key).ToArray());
			_fieldBindings = definition.MapBindingFieldPairs;

			IEnumerable<MapSpatialElement> elements;
			if (definition is MapPolygonLayer polygonLayer)
			{
				elements = polygonLayer.MapPolygons.Cast<MapSpatialElement>();
			}
			else if (definition is MapLineLayer lineLayer)
			{
				elements = lineLayer.MapLines.Cast<MapSpatialElement>();
			}
			else if (definition is MapPointLayer pointLayer)
			{
				elements = pointLayer.MapPoints.Cast<MapSpatialElement>();
			}
			else
			{
				throw new InvalidOperationException("Unknown layer type: " + definition.GetType().Name);
			}

			// Built on first use only, which happens in LookupElementScope when an evaluator is
			// present. Its key parts come in the order of _fieldBindings, the same order
			// LookupElementScope uses for its key.
			_analyticalData = new Lazy<ScopeLookup>(() => new ScopeLookup(layerScope, _fieldBindings.Select(x => x.BindingExpression)));

			var evaluator = layerScope;
			// The whole pipeline runs once, on the first read of Data. An element whose vector
			// data is empty or fails to decode is left out of the result.
			_elements = new Lazy<IItemCollection<SpatialData>>(() => elements
				.Select(el => new { el, shape = Parse(el.VectorData) })
				.Where(b => b.shape != null)
				.Select(b => new {shape = b, scope = LookupElementScope(b.el, evaluator)})
				.Select(b =>
				{
					// The item counts as data-bound only when a matching scope was found. Field
					// tokens resolve against this element's own fields.
					var data = new TemplatedSpatialData(
						b.shape.shape,
						new FieldExpressionEvaluator(b.scope, GetTokens, x => LookupFieldValue(b.shape.el, x)),
						b.scope != null);
					return InsertTemplate(data, b.shape.el);
				})
				.ToItemCollection());
		}

		public IEnumerable<SpatialData> Data => _elements.Value;

		/// <summary>
		/// Returns null instead of throwing for empty or undecodable input. The error is written to
		/// the trace.
		/// </summary>
		private static GeoShape Parse(string data)
		{
			if (string.IsNullOrEmpty(data))
			{
				return null;
			}
			try
			{
				return WkCoder.FromBase64String(data);
			}
			catch (Exception exc)
			{
				Trace.TraceError("The geospatial item cannot be parsed. " + exc.Message);
			}
			return null;
		}

		/// <summary>
		/// A template is set only when its flag expression evaluates to true, and a missing result
		/// defaults to false. For polygons, the shape template and the center marker template are
		/// chosen independently. Elements of any other type are returned unchanged.
		/// </summary>
		private static SpatialData InsertTemplate(TemplatedSpatialData data, MapSpatialElement element)
		{
			switch (element)
			{
				case MapPoint point when data.Scope.Evaluate(point.UseCustomPointTemplate, false):
					data.Template = point.MapPointTemplate;
					break;
				case MapLine line when data.Scope.Evaluate(line.UseCustomLineTemplate, false):
					data.Template = line.MapLineTemplate;
					break;
				case MapPolygon polygon:
					if (data.Scope.Evaluate(polygon.UseCustomPolygonTemplate, false))
					{
						data.Template = polygon.MapPolygonTemplate;
					}
					if (data.Scope.Evaluate(polygon.UseCustomCenterPointTemplate, false))
					{
						data.MarkerTemplate = polygon.MapCenterPointTemplate;
					}
					break;
			}

			return data;
		}

		/// <summary>
		/// Builds a composite key with one part per binding, in binding order. Each part is this
		/// element's value for the field whose name the binding's FieldName expression yields. With
		/// no evaluator, no scope is looked up and null is returned.
		/// </summary>
		private IExpressionEvaluatorService LookupElementScope(MapSpatialElement el, IExpressionEvaluatorService evaluator)
		{
			if (evaluator == null)
			{
				return null;
			}

			var eval = new CompositeKey(_fieldBindings.Select(x => LookupFieldValue(el, evaluator.Evaluate<string>(x.FieldName)))
				.ToArray());
			return _analyticalData.Value.Lookup(eval);
		}

		private string[] GetTokens() => _fieldNames.Value;

		private object LookupFieldValue(MapSpatialElement el, string fieldName)
		{
			// Field names match case-insensitively, and the first match wins.
			var field = el.MapFields.FirstOrDefault(f => string.Compare(f.Name, fieldName, StringComparison.OrdinalIgnoreCase) == 0);
			// If the exact-case definition is missing, the definition is found case-insensitively
			// instead. First throws when no definition matches at all.
			return field?.Value == null ? null : ChangeType(field.Value, _fieldDefinitions.TryGetValue(field.Name, out var type) ? type : _fieldDefinitions.First(d => string.Compare(d.Key, field.Name, StringComparison.OrdinalIgnoreCase) == 0).Value);
		}

		private static object ChangeType(string value, MapDataType dataType)
		{
			try
			{
				// Invariant culture makes "3.5" parse the same in every locale. Input such as
				// "abc" for Integer ends in the catch below.
				return Convert.ChangeType(value, ToTypeCode(dataType), CultureInfo.InvariantCulture);
			}
			catch (Exception exc)
			{
				// A failed conversion yields null rather than an exception. That includes an
				// unmapped data type, because ToTypeCode runs inside the try.
				Trace.TraceWarning("Failed to convert field value {0} to type {1}: {2}", value, dataType, exc.Message);
				return null;
			}
		}

		private static TypeCode ToTypeCode(MapDataType type)
		{
			switch (type)
			{
				case MapDataType.String:
					return TypeCode.String;
				case MapDataType.Boolean:
					return TypeCode.Boolean;
				case MapDataType.DateTime:
					return TypeCode.DateTime;
				case MapDataType.Integer:
					// Integer maps to Int32 and Float to Single, so out-of-range values fail in
					// Convert.ChangeType.
					return TypeCode.Int32;
				case MapDataType.Float:
					return TypeCode.Single;
				case MapDataType.Decimal:
					return TypeCode.Decimal;
				default:
					throw new ArgumentOutOfRangeException(nameof(type));
			}
		}

		/// <summary>
		/// Spatial data that also carries the element's custom templates. Each template stays null
		/// unless InsertTemplate sets it.
		/// </summary>
		private class TemplatedSpatialData : SpatialData, IMapPointData
		{
			public TemplatedSpatialData(GeoShape shape, IExpressionEvaluatorService scope, bool isDataBound) : base(shape, scope, isDataBound)
			{
			}

			public MapSpatialElementTemplate Template { get; set; }
			public MapSpatialElementTemplate MarkerTemplate { get; set; }
		}
	}
}
