/*
 * Base encoding definition that remembers the plot it belongs to. Two definitions count as equal
 * when they are the same object or share the same plot instance.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _EncodingDefinition : IEncodingDefinition
    {
        private IPlotDefinition _backingField_of__plotDefinition;

        public IPlotDefinition _plotDefinition { get => _backingField_of__plotDefinition; set => _backingField_of__plotDefinition = value; }

        public _EncodingDefinition(IPlotDefinition plotDefinition)
        {
            _plotDefinition = plotDefinition;
        }
        public virtual bool equalsWith(IEncodingDefinition definition)
        {
            if (this == definition)
            {
                return true;
            }
            // Plots are compared by reference, not by content.
            return _plotDefinition == definition._plotDefinition;
        }
    }
}
