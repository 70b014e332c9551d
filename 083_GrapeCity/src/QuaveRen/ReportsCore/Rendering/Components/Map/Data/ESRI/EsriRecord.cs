/*
 * Pairs one geographic shape with its attribute record, holding both in properties that are set
 * only by the constructor.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map.Data.Dbf;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map.Data.ESRI
{
    public class EsriRecord
    {
        /// <summary>
        /// Neither argument is checked, so either property may end up null.
        /// </summary>
        public EsriRecord(GeoShape shape, IDbfRecord data)
        {
            this.Shape = shape;
            this.Data = data;
        }

        public GeoShape Shape { get; private set; }

        public IDbfRecord Data { get; private set; }
    }
}
