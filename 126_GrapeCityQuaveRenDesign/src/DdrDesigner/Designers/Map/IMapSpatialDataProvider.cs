/*
 * Pairs a data region name with its vector layer's spatial data designer.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	internal interface IMapSpatialDataProvider
	{
		string DataRegionName { get; }
		VectorLayerDesigner.SpatialDataDesigner SpatialData { get; }
	}
}
