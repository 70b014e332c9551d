namespace SemanticModelDataProvider.Aggregates
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Enterprise.Data.DataEngine.Aggregates;

    /// <summary>
    /// This class is responsible for preserving the aggregate function from
    /// Command Text when building semantic command text.
    /// THIS CLASS MUST NOT CHANGE FOR SEMANTIC MODEL FIELD QUERY BUILDER COMPATIBILITY
    /// </summary>
    internal sealed class MappedAggregateDataProvider : IAggregateDataProvider
    {
        /// <summary>
        /// A field name - aggregate function map.
        /// </summary>
        private readonly Dictionary<string, AggregateFunction> _attributeNameAggregateMap;

        /// <summary>
        /// Initializes a new instance of the <see cref="MappedAggregateDataProvider" /> class.
        /// </summary>
        /// <param name="attributeNameAggregateMap">A field name - aggregate function map.</param>
        internal MappedAggregateDataProvider(
            Dictionary<string, AggregateFunction> attributeNameAggregateMap)
        {
            if (attributeNameAggregateMap == null)
            {
                throw new ArgumentNullException("attributeNameAggregateMap");
            }

            // The map is kept by reference, not copied, so later changes to the dictionary show
            // through this provider.
            this._attributeNameAggregateMap = attributeNameAggregateMap;
        }

        /// <summary>
        /// Gets the AggregateFunction for the specified field name.
        /// </summary>
        /// <param name="fieldName">Field name</param>
        /// <returns>The associated aggregate function</returns>
        public AggregateFunction GetAggregateFunction(string fieldName)
        {
            // A field missing from the map is reported as Empty, so the reader returns its plain
            // value instead of building an aggregate.
            return this._attributeNameAggregateMap.ContainsKey(fieldName)
                ? this._attributeNameAggregateMap[fieldName]
                : AggregateFunction.Empty;
        }
    }
}
