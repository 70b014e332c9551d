using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel.Chart;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Describes a source for MapVectorLayer's data as a map shapefile.
    /// </summary>
    public sealed class MapShapefile : MapSpatialData
    {
        /// <summary>
        /// Readonly, so MapFieldNames always returns this same list and callers edit its items in
        /// place.
        /// </summary>
        private readonly IList<ExpressionInfo> _mapFieldNames = new List<ExpressionInfo>();

        /// <summary>
        /// Gets / sets the path of the shapefile.
        /// </summary>
        [ExpressionBaseType(typeof(string))]
        public ExpressionInfo Source { get; set; }

        /// <summary>
        /// Gets the collection of names for the data fields to use to match with the details to be plotted on the map.
        /// </summary>
        public IList<ExpressionInfo> MapFieldNames => _mapFieldNames;

        /// <summary>
        /// The source path comes first, then each field name in list order; with no field names
        /// only the path is yielded.
        /// </summary>
        internal override IEnumerable<ExpressionInfo> GetExpressions()
        {
            yield return Source;
            foreach (var expression in MapFieldNames)
            {
                yield return expression;
            }
        }
    }
}
