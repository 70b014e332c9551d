using System.Collections.Generic;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents map spatial element.
    /// </summary>
    public abstract class MapSpatialElement
    {
        /// <summary>
        /// Inline spatial data which is WKB in string format.
        /// </summary>
        public string VectorData { get; set; }

        /// <summary>
        /// Collection of <see cref="MapField"/> that holds spatial data.
        /// </summary>
        public ICollection<MapField> MapFields => _mapFields;
        /// <summary>
        /// Readonly and created up front, so MapFields is never null; callers add fields to this
        /// list rather than replacing it.
        /// </summary>
        private readonly ICollection<MapField> _mapFields = new List<MapField>();
    }
}
