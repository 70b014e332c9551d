/*
 * Pairs map shapes with data-layer rows by evaluating matching key expressions on both sides. The
 * constructor only sets up lazy values; the first read of Data expands the spatial scope and
 * evaluates the shape field on each expanded scope. Each GeoShape found gets a composite key from
 * the pairs' field names, which is looked up in a ScopeLookup built over the layer scope with the
 * pairs' binding expressions. The result is cached, so later reads reuse the same collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components.Map.Data;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class SpatialDataProvider3 : ISpatialDataProvider
	{
		public SpatialDataProvider3(IEnumerable<MapBindingFieldPair> bindingFieldPairs, IDataScopeInternal spatialScope, IDataScopeInternal layerScope, ExpressionInfo spatialFieldName, IEnumerable<string> fieldNames)
		{
			bool flag = bindingFieldPairs == null;
			if (flag)
			{
				throw new ArgumentNullException("bindingFieldPairs");
			}
			// The two lists stay index-aligned per pair: binding expressions are evaluated on
			// layer rows and field names on spatial rows. Constant field names are rewritten into
			// field-reference expressions so each row yields its own value instead of the literal
			// name.
			List<ExpressionInfo> fieldBindings = bindingFieldPairs.Select((MapBindingFieldPair x) => x.BindingExpression).ToList<ExpressionInfo>();
			List<ExpressionInfo> spatialKeys = bindingFieldPairs.Select((MapBindingFieldPair x) => (x.FieldName != null && x.FieldName.IsConstant) ? (ExpressionInfo)("=" + SpatialDataProvider3.FormatFieldReference(x.FieldName)) : x.FieldName).ToList<ExpressionInfo>();
			this.scopeLookup = new Lazy<ScopeLookup>(() => new ScopeLookup(layerScope, fieldBindings));
			this.lazyFieldNames = new Lazy<string[]>(() => fieldNames.ToArray<string>());
			ExpressionInfo fieldTemplate = (spatialFieldName != null && spatialFieldName.IsConstant) ? ("=" + SpatialDataProvider3.FormatFieldReference(spatialFieldName)) : spatialFieldName;
			// A null or empty shape field name gives an empty collection without touching either
			// scope.
			this.data = new Lazy<IItemCollection<SpatialData>>(() => string.IsNullOrEmpty(spatialFieldName) ? Enumerable.Empty<SpatialData>().ToItemCollection<SpatialData>() : this.GetSpatialData(spatialScope, spatialKeys, fieldTemplate, this.lazyFieldNames).ToItemCollection<SpatialData>());
		}

		public IEnumerable<SpatialData> Data
		{
			get
			{
				return this.data.Value;
			}
		}

		private IEnumerable<SpatialData> GetSpatialData(IDataScopeInternal spatialScope, IEnumerable<ExpressionInfo> fieldBindings, ExpressionInfo fieldTemplate, Lazy<string[]> fieldNames)
		{
			if (spatialScope == null)
			{
				yield break;
			}
			List<ExpressionInfo> bindings = fieldBindings.ToList<ExpressionInfo>();
			// Scopes that evaluate to anything other than a GeoShape are skipped silently.
			foreach (IDataScopeInternal spatialEvaluator in ScopeLookup.ExpandScopes(spatialScope))
			{
				object obj = spatialEvaluator.Evaluate(fieldTemplate);
				GeoShape geoShape = obj as GeoShape;
				bool flag = geoShape == null;
				if (!flag)
				{
					// Key parts follow the binding-pair order. A null lookup result marks an
					// unmatched shape through the last SpatialData argument.
					IDataScopeInternal scope = this.scopeLookup.Value.Lookup(new CompositeKey((from x in bindings
					select spatialEvaluator.Evaluate(x)).ToArray<object>()));
					yield return new SpatialData(geoShape, SpatialDataProvider3.CreateEvaluator(fieldNames, spatialEvaluator, scope), scope != null);
				}
			}
		}

		private static IExpressionEvaluatorService CreateEvaluator(Lazy<string[]> fieldNames, IExpressionEvaluatorService spatialEvaluator, IExpressionEvaluatorService layerEvaluator)
		{
			// The layer evaluator may be null for unmatched shapes. The field callback formats a
			// name as a reference and evaluates it on the spatial scope.
			return new FieldExpressionEvaluator(layerEvaluator, () => fieldNames.Value, (string x) => spatialEvaluator.Evaluate("=" + SpatialDataProvider3.FormatFieldReference(x)));
		}

		internal static string FormatFieldReference(string fieldName)
		{
			// "Region_1" gives Fields!Region_1.Value, while "2nd col" gives Fields.Item("2nd
			// col").Value.
			return SpatialDataProvider3.IsSimpleIdentifier(fieldName) ? string.Format("Fields!{0}.Value", fieldName) : string.Format("Fields.Item(\"{0}\").Value", fieldName);
		}

		/// <summary>
		/// Returns false for an empty name, a leading digit, a leading underscore, or any character
		/// other than a letter, digit or underscore, so "_id" takes the Item form.
		/// </summary>
		private static bool IsSimpleIdentifier(string identifier)
		{
			bool flag = string.IsNullOrEmpty(identifier);
			if (flag)
			{
				return false;
			}
			bool flag2 = char.IsDigit(identifier, 0);
			if (flag2)
			{
				return false;
			}
			char c = identifier[0];
			bool flag3 = c == '_';
			if (flag3)
			{
				return false;
			}
			for (int i = 0; i < identifier.Length; i++)
			{
				bool flag4 = !char.IsLetterOrDigit(identifier, i);
				if (flag4)
				{
					bool flag5 = identifier[i] != '_';
					if (flag5)
					{
						return false;
					}
				}
			}
			return true;
		}

		private readonly Lazy<ScopeLookup> scopeLookup;

		private readonly Lazy<GrapeCity.QuaveRen.Extensibility.Rendering.Components.IItemCollection<SpatialData>> data;

		private Lazy<string[]> lazyFieldNames;
	}
}
