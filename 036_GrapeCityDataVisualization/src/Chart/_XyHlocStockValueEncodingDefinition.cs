/*
 * Extends the HLOC stock encoding definition with an x field encoding that is fixed at
 * construction. Equality adds a comparison of that x field to the base comparison.
 */
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Chart
{
    public class _XyHlocStockValueEncodingDefinition : _HlocStockValueEncodingDefinition, IHlocStockValueEncodingDefinition, IXyStyleValueEncodingDefinition
    {
        private readonly IXFieldEncodingDefinition _xFieldDefinition;

        public _XyHlocStockValueEncodingDefinition(IPlotDefinition plotDefinition, IXFieldEncodingDefinition xFieldDefinition, INumberDataFieldDefinition highField, INumberDataFieldDefinition lowField, INumberDataFieldDefinition openField, INumberDataFieldDefinition closeField, bool excludeNulls) : base(plotDefinition, highField, lowField, openField, closeField, excludeNulls)
        {
            this._xFieldDefinition = xFieldDefinition;
        }
        public IXFieldEncodingDefinition _getXFieldEncodingDefinition()
        {
            return this._xFieldDefinition;
        }
        /// <summary>
        /// Returns true for the same reference. Otherwise the base comparison must pass, and the
        /// other definition must be an IXyStyleValueEncodingDefinition whose x field encoding
        /// equals this one's. Any other type of definition gives false.
        /// </summary>
        public override bool equalsWith(IEncodingDefinition definition)
        {
            if (this == definition)
            {
                return true;
            }
            if (!base.equalsWith(definition))
            {
                return false;
            }
            if (definition is IXyStyleValueEncodingDefinition)
            {
                IXyStyleValueEncodingDefinition _definition = definition as IXyStyleValueEncodingDefinition;
                if (_definition != null)
                {
                    // The x fields are compared with their own equalsWith, not by reference.
                    return this._getXFieldEncodingDefinition().equalsWith(_definition._getXFieldEncodingDefinition());
                }
            }
            return false;
        }
    }
}
