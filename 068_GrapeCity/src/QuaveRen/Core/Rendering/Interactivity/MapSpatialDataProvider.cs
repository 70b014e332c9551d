/*
 * Pairs each shape from a spatial data scope with the layer data row whose binding values match
 * it, and exposes the results as SpatialData items. The constructor only sets up lazy values: the
 * layer lookup, the field name array and the item collection are built when Data is first read.
 * EnumerateSpatialData walks the spatial rows, evaluates each row's geometry, builds a key from
 * the row's binding values and looks up the matching layer row. CreateEvaluator then gives each
 * item an evaluator over both rows. Constant field names are turned into field reference
 * expressions by BuildFieldReference.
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
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
	internal sealed class MapSpatialDataProvider : ISpatialDataProvider
	{
		public MapSpatialDataProvider(IEnumerable<MapBindingFieldPair> bindingFieldPairs, IDataScopeInternal spatialScope, IDataScopeInternal layerScope, ExpressionInfo spatialFieldName, IEnumerable<string> fieldNames)
		{
			if (bindingFieldPairs != null)
			{
				List<ExpressionInfo> fieldBindings = bindingFieldPairs.Select(delegate (MapBindingFieldPair x)
				{
					return x.BindingExpression;
				}).ToList<ExpressionInfo>();
				// Constant field names become expressions, so a constant Region becomes
				// =Fields!Region.Value; non-constant names are kept as they are, and null stays
				// null.
				List<ExpressionInfo> spatialKeys = bindingFieldPairs.Select(x => (x.FieldName != null && x.FieldName.IsConstant) ? (ExpressionInfo)("=" + MapSpatialDataProvider.BuildFieldReference((string)x.FieldName)) : x.FieldName).ToList<ExpressionInfo>();
				// The lookup is built from the pairs' binding expressions in pair order, and keys
				// made in EnumerateSpatialData follow that same order.
				this.layerLookup = new Lazy<DataLookup>(() => new DataLookup(layerScope, fieldBindings));
				Func<string[]> func = delegate ()
				{
					return fieldNames.ToArray<string>();
				};
				this.fieldNamesLazy = new Lazy<string[]>(func);
				ExpressionInfo fieldTemplate = (spatialFieldName != null && spatialFieldName.IsConstant) ? (ExpressionInfo)("=" + MapSpatialDataProvider.BuildFieldReference((string)spatialFieldName)) : spatialFieldName;
				// A null or empty spatial field name gives an empty collection without reading
				// either scope.
				this.spatialItems = new Lazy<IItemCollection<SpatialData>>(() => ItemCollectionExtensions.ToItemCollection<SpatialData>(string.IsNullOrEmpty((string)spatialFieldName) ? Enumerable.Empty<SpatialData>() : this.EnumerateSpatialData(spatialScope, spatialKeys, fieldTemplate, this.fieldNamesLazy)));
				return;
			}
			// Only bindingFieldPairs is checked here; the other arguments are used later, inside
			// the lazy values.
			throw new ArgumentNullException("bindingFieldPairs");
		}

		public IEnumerable<SpatialData> Data
		{
			get
			{
				return this.spatialItems.Value;
			}
		}

		private IEnumerable<SpatialData> EnumerateSpatialData(IDataScopeInternal spatialScope, IEnumerable<ExpressionInfo> fieldBindings, ExpressionInfo fieldTemplate, Lazy<string[]> fieldNames)
		{
			if (spatialScope == null)
			{
				yield break;
			}
			// The bindings are put into a list once, so the Select is not enumerated again for
			// every row.
			List<ExpressionInfo> bindings = fieldBindings.ToList<ExpressionInfo>();
			foreach (IDataScopeInternal spatialContext in DataLookup.ajrq(spatialScope))
			{
				GeoShape geometry = spatialContext.Evaluate(fieldTemplate) as GeoShape;
				// Rows whose geometry value is null or not a GeoShape are skipped and yield no
				// item.
				if (geometry == null)
				{
					continue;
				}
				// The key holds the spatial field values of the spatial row, in binding order;
				// a null result means no layer row matched, which is passed on as the third
				// argument.
				IDataScopeInternal layerScope = this.layerLookup.Value.Lookup(new LookupKey(bindings.Select(x => spatialContext.Evaluate(x)).ToArray<object>()));
				// The flag is true only when a layer row matched the key.
				yield return new SpatialData(geometry, MapSpatialDataProvider.CreateEvaluator(fieldNames, spatialContext, layerScope), layerScope != null);
			}
		}

		private static IExpressionEvaluatorService CreateEvaluator(Lazy<string[]> fieldNames, IExpressionEvaluatorService spatialEvaluator, IExpressionEvaluatorService layerEvaluator)
		{
			// The composite gets the layer row, which may be null, and the deferred field names.
			// Named fields are read from the spatial row after being turned into field reference
			// expressions.
			return new CompositeEvaluator(layerEvaluator, () => fieldNames.Value, (string x) => spatialEvaluator.Evaluate((ExpressionInfo)("=" + MapSpatialDataProvider.BuildFieldReference(x))));
		}

		internal static string BuildFieldReference(string fieldName)
		{
			// Names that fail the identifier check, such as Sales Region with its space, use the
			// Item form Fields.Item("Sales Region").Value.
			if (!MapSpatialDataProvider.IsValidIdentifier(fieldName))
			{
				return string.Format("Fields.Item(\"{0}\").Value", fieldName);
			}
			return string.Format("Fields!{0}.Value", fieldName);
		}

		private static bool IsValidIdentifier(string identifier)
		{
			// Null or empty is invalid. So is a name with a leading digit or underscore, such as
			// 9a or _id, or one with any character other than a letter, digit or underscore.
			if (!string.IsNullOrEmpty(identifier))
			{
				if (char.IsDigit(identifier, 0))
				{
					return false;
				}
				if (identifier[0] == '_')
				{
					return false;
				}
				for (int num = 0; num < identifier.Length; num++)
				{
					if (!char.IsLetterOrDigit(identifier, num) && identifier[num] != '_')
					{
						return false;
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Built on first use and shared by all items, so the layer scope is indexed once.
		/// </summary>
		private readonly Lazy<DataLookup> layerLookup;

		private readonly Lazy<IItemCollection<SpatialData>> spatialItems;

		/// <summary>
		/// The field names are copied to an array once and shared by every item's evaluator.
		/// </summary>
		private Lazy<string[]> fieldNamesLazy;
	}
}
