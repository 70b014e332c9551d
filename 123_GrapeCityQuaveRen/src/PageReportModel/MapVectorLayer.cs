using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

// ReSharper disable once CheckNamespace
namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents a map layer for vector data.
    /// </summary>
    public abstract class MapVectorLayer : MapLayer
    {
        /// <summary>
        /// The lists are readonly and exposed without setters, so callers change their contents and
        /// never replace them.
        /// </summary>
        private readonly IList<MapBindingFieldPair> _mapBindingFieldPairs = new List<MapBindingFieldPair>();

        private readonly IList<MapFieldDefinition> _mapFieldDefinitions = new List<MapFieldDefinition>();

        public const DataElementOutput DefaultDataElementOutput = PageReportModel.DataElementOutput.Output;

        protected MapVectorLayer()
        {
            // Sets the same value as DefaultDataElementOutput, so a new layer renders an element
            // in XML output.
            DataElementOutput = PageReportModel.DataElementOutput.Output;
        }

        public string MapDataRegionName { get; set; }

        public IList<MapBindingFieldPair> MapBindingFieldPairs => _mapBindingFieldPairs;

        public IList<MapFieldDefinition> MapFieldDefinitions => _mapFieldDefinitions;

        public MapSpatialData MapSpatialData{ get; set; }

        /// <summary>
        /// Gets or sets the name of the data element for the layer.
        /// </summary>
        public string DataElementName { get; set; }
        /// <summary>
        /// Gets or sets a string that specifies the options for a data element in XML output. 
        /// When rendering to XML format, this property determines whether an element is rendered for a layer.
        /// </summary>
        public DataElementOutput DataElementOutput { get; set; }

        /// <summary>
        /// Each concrete layer supplies its own spatial elements.
        /// </summary>
        public abstract IEnumerable<MapSpatialElement> Elements { get; }


        /// <summary>
        /// Spatial data may be null and then adds nothing; field definitions are not included, only
        /// binding field pairs.
        /// </summary>
        internal override IEnumerable<ExpressionInfo> GetExpressions() =>
            base.GetExpressions()
                .Concat(MapSpatialData != null ? MapSpatialData.GetExpressions() : Enumerable.Empty<ExpressionInfo>())
                .Concat(MapBindingFieldPairs.SelectMany(p => p.GetExpressions()));
    }
}
