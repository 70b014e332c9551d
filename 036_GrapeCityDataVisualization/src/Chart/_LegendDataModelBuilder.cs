/*
 * Abstract base for legend data model builders that stores an optional adopter for subclasses to
 * pass to the models they build. Each subclass supplies _buildLegendDataModel.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Text.Json;
namespace GrapeCity.DataVisualization.Chart
{
    ///<summary>
    ///Class _LegendDataModelBuilder.
    ///<para>全名：GrapeCity.DataVisualization.Chart._LegendDataModelBuilder。</para>
    ///</summary>
    public abstract class _LegendDataModelBuilder : ILegendDataModelBuilder
    {
        /// <summary>
        /// Null when the constructor's default is used; subclasses pass it on unchanged.
        /// </summary>
        protected ILegendAdopter _adopter;
        
        public abstract ILegendDataModel _buildLegendDataModel(ILegendDefinition legendEncodingDefinition, ILegendOptionPickPolicy legendOptionPickPolicy);
        
        public _LegendDataModelBuilder(ILegendAdopter adopter = null)
        {
            _adopter = adopter;
        }
    }
}
