/*
 * Describes a category axis for a parallel plot that also carries the data field it reads. It
 * passes the plot, null-exclusion and sort settings to the base category definition, with null as
 * the last base argument, and adds only the field accessor.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ParallelCategoryEncodingDefinition: _CategoryEncodingDefinition, IParallelCategoryEncodingDefinition
    {
        private readonly IDataFieldDefinition _dataFieldDefinition;

        public _ParallelCategoryEncodingDefinition(IPlotDefinition plotDefinition, IDataFieldDefinition dataFieldDefinition, Boolean excludeNulls, ISortDefinition sortDefinition):
            base(plotDefinition, excludeNulls, sortDefinition, null)
        {
            this._dataFieldDefinition = dataFieldDefinition;
        }

        public IDataFieldDefinition _getDataFieldDefinition()
        {
            return this._dataFieldDefinition;
        }

    }
}
