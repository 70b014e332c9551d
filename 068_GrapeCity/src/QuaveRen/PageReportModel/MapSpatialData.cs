using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel.Chart;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Describes a source for MapVectorLayer's data.
    /// </summary>
    public abstract class MapSpatialData
    {
        /// <summary>
        /// Each source lists every expression it owns so the saver can visit them; a derived source
        /// that adds an expression must add it here too.
        /// </summary>
        internal abstract IEnumerable<ExpressionInfo> GetExpressions();
    }

    /// <summary>
    /// Describes a source for MapVectorLayer's data as a map SpatialData Set .
    /// </summary>
    public sealed class MapSpatialDataSet : MapSpatialData
    {
        /// <summary>
        /// The order is data set name, spatial field, then the field names in list order; either
        /// property may be null, and it is yielded as is.
        /// </summary>
        internal override IEnumerable<ExpressionInfo> GetExpressions()
        {
            yield return DataSetName;
            yield return SpatialField;
            // Reads the backing list, so an empty list yields only the two leading expressions.
            foreach (var expression in _mapFieldNames)
            {
                yield return expression;
            }
        }

        /// <summary>
        /// Gets the collection of names for the data fields to use to match with the details to be plotted on the map.
        /// </summary>
		public IList<ExpressionInfo> MapFieldNames => _mapFieldNames;

        /// <summary>
        /// Readonly, so the list instance lives as long as the source; callers change its items
        /// through MapFieldNames, never swap the list.
        /// </summary>
        private readonly IList<ExpressionInfo> _mapFieldNames = new List<ExpressionInfo>();

        /// <summary>
        /// Gets / sets the Name of the DataSet.
        /// </summary>
        [ExpressionBaseType(typeof(string))]
        public ExpressionInfo DataSetName { get; set; }

        /// <summary>
        /// Gets / sets the Name of the Spatial Field in the DataSet.
        /// </summary>
        [ExpressionBaseType(typeof(string))]
        public ExpressionInfo SpatialField { get; set; }
    }

    /// <summary>
    /// Describes a source for MapVectorLayer's data as an embedded VectorData.
    /// </summary>
    public sealed class MapSpatialDataRegion : MapSpatialData
    {
        /// <summary>
        /// Gets or sets a VectorData instance.
        /// </summary>
        [ExpressionBaseType(typeof(string))]
        public ExpressionInfo VectorData { get; set; }

        /// <summary>
        /// The embedded data is the region's only expression, so it always yields exactly one item,
        /// which may be null.
        /// </summary>
        internal override IEnumerable<ExpressionInfo> GetExpressions()
        {
            yield return VectorData;
        }
    }

    /// <summary>
    /// Abstract base class to describe a source for MapVectorLayer's data as MapSpatialElement.
    /// </summary>
    public abstract class MapSpatialElement
    {
        /// <summary>
        /// Gets / sets a reference to a DataSet name and the VectorData field name in the named DataSet that contains the spatial data.
        /// </summary>
        public string VectorData { get; set; }

        /// <summary>
        /// Gets a collection of MapField objects that describes the field names to match with the data to plot on a map, but you can also use these fields to match other information, such as color.
        /// </summary>
        public System.Collections.Generic.ICollection<MapField> MapFields => _mapFields;
        /// <summary>
        /// Created once with the element; MapFields exposes this same list, so added fields stay
        /// with the element.
        /// </summary>
        private readonly ICollection<MapField> _mapFields = new List<MapField>();
    }
}
