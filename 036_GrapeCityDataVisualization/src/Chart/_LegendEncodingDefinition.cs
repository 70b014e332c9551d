/*
 * Base legend definition that stores what a legend was built from: the plot, legend type, visual
 * type, label, optional format, sort definition and the builder that produces its data model. Only
 * the plot definition can be changed after construction.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _LegendEncodingDefinition : ILegendDefinition
    {
        public _LegendEncodingDefinition(
                        IPlotDefinition plotDefinition, LegendType legendType, 
                        string legendVisualType, string label, ISortDefinition sortDefinition, 
                        ILegendDataModelBuilder legendDataModelBuilder, string format = null)
        {
            _plotDefinition = plotDefinition;
            _legendType = legendType;
            _legendVisualType = legendVisualType;
            _label = label;
            _format = format;
            _sortDefinition = sortDefinition;
            _legendDataModelBuilder = legendDataModelBuilder;
        }

        public IPlotDefinition _plotDefinition { get; set; }

        public LegendType _legendType { get; private set; }

        public string _legendVisualType { get; private set; }

        public string _label { get; private set; }

        public string _format { get; private set; }

        public ILegendDataModelBuilder _legendDataModelBuilder { get; private set; }
        public ISortDefinition _sortDefinition { get; private set; }

        /// <summary>
        /// Compares the plot definition by reference before the class check, and ignores label,
        /// format, sort and legend type. Two definitions from different options on the same plot
        /// are therefore equal at this level, and subclasses add their own checks.
        /// </summary>
        public virtual bool equalsWith(ILegendDefinition definition)
        {
            if (this == definition)
            {
                return true;
            }

            if (_plotDefinition != definition._plotDefinition)
            {
                return false;
            }

            if (!(definition is _LegendEncodingDefinition))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns null for every name.
        /// </summary>
        public IQueryInterface queryInterface(string name)
        {
            return null;
        }
    }
}
