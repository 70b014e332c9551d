using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	/// <summary>
	/// The fields a map layer's data offers, for the field lists of the layer's properties (the field list converters
	/// in ConvertersExpressionInfoConverters.cs) and the defaults of a new binding field pair (VectorLayerDesigner).
	/// Written from those callers: the layer comes through the IMapSpatialDataProvider service its designers serve.
	/// Spatial fields are the names of the spatial data's fields: the embedded field definitions, the chosen shapefile
	/// fields, or the fields of the spatial data set (a data region source has none of its own). Analytical fields are
	/// the fields of the data set of the layer's map data region, as field expressions ("=Fields!Name.Value").
	/// Dataset fields are the names of the spatial data set's fields.
	/// </summary>
	internal static class MapFieldsResolver
	{
		public static List<string> GetMapLayerFields(ITypeDescriptorContext context, LayerFieldType fieldType, Func<string, string> spatialFieldFormatter)
		{
			if (context == null) return new List<string>();
			var provider = (context.Instance as IServiceProvider)?.GetService(typeof(IMapSpatialDataProvider)) as IMapSpatialDataProvider
				?? Utils.GetServiceFromTypeDescriptorContext(typeof(IMapSpatialDataProvider), context) as IMapSpatialDataProvider;
			// The layer's map is the selected report item while its layers are edited.
			var selection = Utils.GetServiceFromTypeDescriptorContext(typeof(ISelectionService), context) as ISelectionService;
			var host = Utils.GetServiceFromTypeDescriptorContext(typeof(IDesignerHost), context) as IServiceProvider;
			return GetMapLayerFields(provider, selection?.PrimarySelection as PageReportModel.Map, host, fieldType, spatialFieldFormatter);
		}

		public static List<string> GetMapLayerFields(VectorLayerDesigner layerDesigner, LayerFieldType fieldType, Func<string, string> spatialFieldFormatter)
		{
			if (layerDesigner == null) return new List<string>();
			return GetMapLayerFields(new SpatialDataProvider(layerDesigner), layerDesigner.Map, layerDesigner.Site, fieldType, spatialFieldFormatter);
		}

		private static List<string> GetMapLayerFields(IMapSpatialDataProvider provider, PageReportModel.Map map, IServiceProvider services,
			LayerFieldType fieldType, Func<string, string> spatialFieldFormatter)
		{
			var result = new List<string>();
			if (provider == null) return result;
			var report = services == null ? null : Utils.GetReportFromServiceProvider(services);
			if (fieldType == LayerFieldType.All || fieldType == LayerFieldType.Analytical)
				result.AddRange(GetAnalyticalFields(provider, map, report));
			if (fieldType == LayerFieldType.All || fieldType == LayerFieldType.Spatial)
				result.AddRange(GetSpatialFields(provider.SpatialData, report).Select(x => spatialFieldFormatter == null ? x : spatialFieldFormatter(x)));
			if (fieldType == LayerFieldType.Dataset && provider.SpatialData != null)
				result.AddRange(GetDataSetFields(report, provider.SpatialData.DataSetName));
			return result;
		}

		private static IEnumerable<string> GetAnalyticalFields(IMapSpatialDataProvider provider, PageReportModel.Map map, Report report)
		{
			if (map == null || string.IsNullOrEmpty(provider.DataRegionName)) return Enumerable.Empty<string>();
			var dataRegion = map.MapDataRegions.FirstOrDefault(x => x.Name == provider.DataRegionName);
			if (dataRegion == null) return Enumerable.Empty<string>();
			return GetDataSetFields(report, dataRegion.DataSetName).Select(x => "=Fields!" + x + ".Value");
		}

		private static IEnumerable<string> GetSpatialFields(VectorLayerDesigner.SpatialDataDesigner spatialData, Report report)
		{
			if (spatialData == null) return Enumerable.Empty<string>();
			switch (spatialData.Type)
			{
				case VectorLayerDesigner.SpatialDataDesigner.SpatialDataSourceType.Embedded:
					return spatialData.FieldDefinitions.Select(x => x.Name).Where(x => !string.IsNullOrEmpty(x));
				case VectorLayerDesigner.SpatialDataDesigner.SpatialDataSourceType.File:
					return spatialData.ShapeFileFieldNames.Select(x => spatialData.EvaluateAsString(x.FieldName)).Where(x => !string.IsNullOrEmpty(x));
				case VectorLayerDesigner.SpatialDataDesigner.SpatialDataSourceType.DataSet:
					return GetDataSetFields(report, spatialData.DataSetName);
				default:
					return Enumerable.Empty<string>();
			}
		}

		private static IEnumerable<string> GetDataSetFields(Report report, string dataSetName)
		{
			if (report == null || string.IsNullOrEmpty(dataSetName)) return Enumerable.Empty<string>();
			var dataSet = report.DataSets.Cast<IDataSet>().FirstOrDefault(x => x.Name == dataSetName);
			return dataSet == null ? Enumerable.Empty<string>() : dataSet.Fields.Select(x => x.Name).ToList();
		}
	}
}
