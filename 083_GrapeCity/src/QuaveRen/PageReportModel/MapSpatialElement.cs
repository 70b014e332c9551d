using System.Collections.Generic;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents the base class for the polygon, the point and the line definition.
    /// </summary>
	public abstract class MapSpatialElement
    {
        /// <summary>
        /// Gets or sets the name of the data field containing the vector data.
        /// </summary>
        /// <value>The name of the data field containing the vector data.</value>
        public string VectorData { get; set; }

        /// <summary>
        /// Gets the list of the map fields' names corresponding to this spatial element.
        /// </summary>
        /// <value>The list of the map fields' name.</value>
        public ICollection<MapField> MapFields => _mapFields;

        /// <summary>
        /// Created once and read-only, so MapFields is never null and callers add to or remove from
        /// this same list rather than replacing it.
        /// </summary>
        private readonly ICollection<MapField> _mapFields = new List<MapField>();
    }
}
