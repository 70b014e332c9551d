/*
 * Adapts a VectorLayerDesigner to IMapSpatialDataProvider by forwarding its data region name and
 * spatial data.
 */
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
    internal class SpatialDataProvider : IMapSpatialDataProvider
    {
        private readonly VectorLayerDesigner _layerDesigner;

        public SpatialDataProvider(VectorLayerDesigner layerDesigner)
        {
            _layerDesigner = layerDesigner;
        }

        /// <summary>
        /// Null-conditional access makes a provider built with a null layer designer return null
        /// here instead of throwing.
        /// </summary>
        public string DataRegionName => _layerDesigner?.DataRegionName;
        public VectorLayerDesigner.SpatialDataDesigner SpatialData => _layerDesigner?.SpatialData;
    }
}
