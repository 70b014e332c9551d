using System.Collections.Generic;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents single source spatial data.
    /// </summary>
    public sealed class MapSpatialDataSet : MapSpatialData
    {
        /// <summary>
        /// Readonly and created up front, so MapFieldNames is never null and callers fill this same
        /// list in place; it starts empty.
        /// </summary>
        private readonly IList<ExpressionInfo> _mapFieldNames = new List<ExpressionInfo>();

        /// <summary>
        /// Dataset name that contain the spatial data.
        /// </summary>
        [Rdl.ExpressionBaseType(typeof(string))]
        public ExpressionInfo DataSetName { get; set; }

        /// <summary>
        /// Name of spatial field in the dataset.
        /// </summary>
        [Rdl.ExpressionBaseType(typeof(string))]
        public ExpressionInfo SpatialField { get; set; }

        /// <summary>
        /// Final dataset field names to match spatial data and render on map.
        /// </summary>
        public IList<ExpressionInfo> MapFieldNames => _mapFieldNames;

        /// <inheritdoc />
        internal override IEnumerable<ExpressionInfo> GetExpressions()
        {
            // The two fixed expressions come first and are yielded even when unset, so a consumer
            // may receive null entries from here.
            yield return DataSetName;
            yield return SpatialField;
            
            // An empty list adds nothing after the two fixed expressions; duplicate names are
            // yielded once each.
            foreach (var mapFieldName in _mapFieldNames)
            {
                yield return mapFieldName;
            }
        }
    }
}
