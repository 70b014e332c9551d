/*
 * Gives spatial data consumers a layer's data region name and spatial data designer; a null layer
 * designer yields null for both.
 */
using GrapeCity.QuaveRen.PageReportModel;
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	class SpatialDataProvider : IMapSpatialDataProvider
	{
		VectorLayerDesigner _layerDesigner;
		public SpatialDataProvider(VectorLayerDesigner layerDesigner)
		{
			_layerDesigner = layerDesigner;
		}

		public string DataRegionName => _layerDesigner?.DataRegionName;
		public VectorLayerDesigner.SpatialDataDesigner SpatialData => _layerDesigner?.SpatialData;
	}
}
