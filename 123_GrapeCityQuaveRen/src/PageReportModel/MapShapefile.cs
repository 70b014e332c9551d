using System.Collections.Generic;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// A specialization of the MapSpatialData element to embed a shapefile into a report.
    /// </summary>
    public sealed class MapShapefile : MapSpatialData
    {
        /// <summary>
        /// Created once and exposed without a setter, so callers change the list's contents but can
        /// never replace the list.
        /// </summary>
        private readonly IList<ExpressionInfo> _mapFieldNames = new List<ExpressionInfo>();

        /// <summary>
        /// Initializes a new instance of the <see cref="MapShapefile"/> class.
        /// </summary>
        public MapShapefile()
        {
        }

        /// <summary>
        /// Sets the name of the source file to embed, or to specify the latitude offset for points and the width for lines and polygons of the spatial map. Expressions are allowed.
        /// </summary>
        [ExpressionBaseType(typeof(string))]
        public ExpressionInfo Source { get; set; }

        /// <summary>
        /// Identifier of the spatial elements in the MapVectorLayer containing this shapefile.
        /// </summary>
        public IList<ExpressionInfo> MapFieldNames => _mapFieldNames;

        internal override IEnumerable<ExpressionInfo> GetExpressions()
        {
            // Source is yielded first even when null, and the field names follow in list order.
            // Because this is an iterator, the list is read lazily during enumeration.
            yield return Source;
            foreach (var mapFieldName in MapFieldNames)
            {
                yield return mapFieldName;
            }
        }
    }
}
