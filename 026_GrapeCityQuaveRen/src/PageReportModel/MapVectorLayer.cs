namespace GrapeCity.QuaveRen.PageReportModel
{
    using System.Collections.Generic;
    using System.Linq;
    using GrapeCity.Enterprise.Data.DataEngine.Expressions;

    /// <summary>
    /// Represents a vector layer in a map data region.
    /// </summary>
    public abstract class MapVectorLayer : MapLayer
    {
        /// <summary>
        /// Specifies the default value of the <see cref="DataElementOutput"/> property.
        /// </summary>
        public const DataElementOutput DefaultDataElementOutput = PageReportModel.DataElementOutput.Output;

        /// <summary>
        /// Initializes a new instance of the <see cref="MapVectorLayer"/> class.
        /// </summary>
        protected MapVectorLayer()
        {
            // This sets the same value as DefaultDataElementOutput; if that constant changes, this
            // line has to change with it.
            DataElementOutput = PageReportModel.DataElementOutput.Output;
        }

        /// <summary>
        /// Gets or sets the name of the embedded <see cref="MapDataRegion"/> that contains the user data. This property is required when <see cref="MapSpatialData"/> is an expression.
        /// </summary>
        public string MapDataRegionName { get; set; }

        /// <summary>
        /// Gets a collection of <see cref="MapBindingFieldPair"/> objects to pair user data with spatial data by comparing field values.
        /// </summary>
        public IList<MapBindingFieldPair> MapBindingFieldPairs { get { return _mapBindingFieldPairs; } }
        /// <summary>
        /// The collection is created once and is read-only as a field, so callers change its
        /// contents but can never replace it, and GetExpressions can enumerate it without a null
        /// check.
        /// </summary>
        readonly IList<MapBindingFieldPair> _mapBindingFieldPairs = new List<MapBindingFieldPair>();

        /// <summary>
        /// Gets a collection of <see cref="MapFieldDefinition"/> objects to create data fields for spatial data.
        /// </summary>
        public IList<MapFieldDefinition> MapFieldDefinitions { get { return _mapFieldDefinitions; } }
        /// <summary>
        /// Like the binding pairs, this list always exists; it is not part of GetExpressions, so
        /// field definitions add nothing to the checked expressions.
        /// </summary>
        readonly IList<MapFieldDefinition> _mapFieldDefinitions = new List<MapFieldDefinition>();

        /// <summary>
        /// Gets or sets a <see cref="MapSpatialData"/> object that contains spatial data.
        /// </summary>
        public MapSpatialData MapSpatialData { get; set; }

        /// <summary>
        /// Gets an enumerable object so that you can access all elements of <see cref="MapVectorLayer"/>.
        /// </summary>
        public abstract IEnumerable<MapSpatialElement> Elements { get; }

        /// <summary>
        /// Gets or sets the name of the data element where spatial data will be stored.
        /// </summary>
        public string DataElementName { get; set; }

        /// <summary>
        /// Specifies whether the data element must be always present (<see cref="PageReportModel.DataElementOutput.Output"/>) or only when <see cref="DataElementName"/> evaluates to a non-empty string (<see cref="PageReportModel.DataElementOutput.ContentsOnly"/>).
        /// </summary>
        public DataElementOutput DataElementOutput { get; set; }

        /// <summary>
        /// GetExpressions method is used to collect expressions.
        /// </summary>
        /// <returns>Expressions collection.</returns>
        internal override IEnumerable<ExpressionInfo> GetExpressions()
        {
            // MapSpatialData may be null, so an empty sequence takes its place; the binding pairs
            // list is never null and needs no such guard.
            return base.GetExpressions()
                .Concat(MapSpatialData?.GetExpressions() ?? Enumerable.Empty<ExpressionInfo>())
                .Concat(MapBindingFieldPairs.SelectMany(p=> p.GetExpressions()));
        }
    }
}
