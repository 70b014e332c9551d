using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map
{
    /// <summary>
    /// Represents an abstract map element.
    /// </summary>
    public interface IMapSpatialElement
    {
        /// <summary>
        /// Gets the name of the element.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the shape which defines coordinates and geometry type. 
        /// </summary>
        GeoShape Shape { get; }

        /// <summary>
        /// Gets horizontal shift value.
        /// </summary>
        double OffsetX { get; }

        /// <summary>
        /// Gets vertical shift value.
        /// </summary>
        double OffsetY { get; }

        /// <summary>
        /// Gets transparency value.
        /// </summary>
        double Transparency { get; }

        /// <summary>
        /// Gets shadow intensity.
        /// </summary>
        double ShadowIntensity { get; }

        /// <summary>
        /// Gets click action.
        /// </summary>
        IAction Action { get; }

        /// <summary>
        /// Gets hidden property for dynamic visibility.
        /// </summary>
        bool Hidden { get; }

        /// <summary>
        /// Gets the data element name for the element.
        /// </summary>
        string DataElementLabel { get; }

        /// <summary>
        /// Gets the data element identifier.
        /// </summary>
        string DataElementName { get; }

        /// <summary>
        /// Gets an output format for the data element.
        /// </summary>
        DataElementOutput DataElementOutput { get; }

        /// <summary>
        /// Gets the enumeration of the spatial element.
        /// </summary>
        IEnumerable<KeyValuePair<string, object>> Values { get; }
    }
}
