/*
 * Finds a query for a data source. A shared collection, created on first request, is seeded with
 * `_ItemsQueryBuilder._defaultBuilder`. It tries its builders in `_objects` order and returns the
 * first non-null query. Plugins join only when they implement `IQueryBuilder`.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;
namespace GrapeCity.DataVisualization.Chart
{
	public class _BuildInQueryBuilderCollection : _BuildInObjectCollection<IQueryBuilder>
	{
		private static _BuildInQueryBuilderCollection defaultCollection;

		public const string _pluginType = "Query";

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public static _BuildInQueryBuilderCollection _defaultBuildInQueryBuilders()
		{
			if (defaultCollection == null)
			{
				defaultCollection = new _BuildInQueryBuilderCollection(new List<IQueryBuilder>
				{
					_ItemsQueryBuilder._defaultBuilder
				}, "Query");
			}
			return defaultCollection;
		}

		public _BuildInQueryBuilderCollection(List<IQueryBuilder> objects, string type)
			: base(objects, type)
		{
		}

		protected override IQueryBuilder _convert(IPlugin plugin)
		{
			if (plugin is IQueryBuilder)
			{
				return plugin as IQueryBuilder;
			}
			return null;
		}

		/// <summary>
		/// `pluginCollection` may stay null; it is passed both to `_objects` and to every builder's
		/// `_buildQuery`.
		/// </summary>
		public IQuery _dataSourceQuery(IDataSource dataSource, List<IConfigPluginOption> options, PluginCollection pluginCollection = null)
		{
			foreach (_BuildInObjectInfo<IQueryBuilder> @object in _objects(options, pluginCollection))
			{
				IQuery query = @object.item._buildQuery(dataSource, pluginCollection);
				if (query != null)
				{
					return query;
				}
			}
			// No builder produced a query, so callers receive null and must handle it.
			return null;
		}
	}
}
