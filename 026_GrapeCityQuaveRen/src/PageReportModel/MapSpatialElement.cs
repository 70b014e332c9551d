/*
 * Abstract base pairing vector data, kept as a plain string rather than an expression, with a list
 * of map fields.
 */
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    public abstract class MapSpatialElement
    {
        public string VectorData { get; set; }

        /// <summary>
        /// Property has no setter, but callers can add or remove fields in the list.
        /// </summary>
        public ICollection<MapField> MapFields => _mapFields;

        private readonly ICollection<MapField> _mapFields = new List<MapField>();
    }
}
