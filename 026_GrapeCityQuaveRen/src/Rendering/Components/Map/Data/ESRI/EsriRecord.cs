using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;
using GrapeCity.QuaveRen.Rendering.Components.Map.Data.Dbf;

namespace GrapeCity.QuaveRen.Rendering.Components.Map.Data.ESRI
{
    /// <summary>   A record in ESRI data storage.
    ///             Consists of ESRI shape and associated dBase record. </summary>
    public class EsriRecord
    {
        /// <summary>   Initializes a new instance of the <see cref="EsriRecord"/> class. </summary>
        /// <param name="shape">    The ESRI shape. </param>
        /// <param name="data">     dBase record. </param>
        public EsriRecord(GeoShape shape, IDbfRecord data)
        {
            // Neither argument is checked, so either property may hold null; the shape and record
            // are paired only by being passed together here.
            Shape = shape;
            Data = data;
        }

        /// <summary>   Gets the ESRI shape. </summary>
        /// <value> The ESRI shape. </value>
        public GeoShape Shape { get; private set; }

        /// <summary>   Gets the dBase record. </summary>
        /// <value> The dBase record. </value>
        public IDbfRecord Data { get; private set; }
    }
}
