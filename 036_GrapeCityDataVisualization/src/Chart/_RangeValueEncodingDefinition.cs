using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	public abstract class _RangeValueEncodingDefinition : _ValueEncodingDefinition, IRangeValueEncodingDefinition
	{

		/// <param name="plotDefinition">The plot definition of the element.</param>
		/// <param name="lowerFieldDefinition">The field of the lower bound.</param>
		/// <param name="upperFieldDefinition">The field of the upper bound.</param>
		/// <param name="excludeNulls">Determines whether to hide null values.</param>
		public _RangeValueEncodingDefinition(IPlotDefinition plotDefinition, IDataFieldDefinition lowerFieldDefinition, IDataFieldDefinition upperFieldDefinition, bool excludeNulls) : base(plotDefinition, excludeNulls, null)
		{
			_lowerFieldDefinition = lowerFieldDefinition;
			_upperFieldDefinition = upperFieldDefinition;
		}
		/// <summary>
		/// The field of the lower bound.
		/// </summary>
		public IDataFieldDefinition _lowerFieldDefinition { get; private set; }
		/// <summary>
		/// The field of the upper bound.
		/// </summary>
		public IDataFieldDefinition _upperFieldDefinition { get; private set; }

		public override string _getIdentifier()
		{
			return _lowerFieldDefinition._dataField._name + "," + _upperFieldDefinition._dataField._name;
		}
		public override string _getLabel()
		{
			return _lowerFieldDefinition._label + "," + _upperFieldDefinition._label;
		}
		public override bool equalsWith(IEncodingDefinition definition)
		{
			if(this == definition) return true;
			else if(!base.equalsWith(definition)) return false;
			else if(definition is IRangeValueEncodingDefinition) {
				var definition2 = definition as IRangeValueEncodingDefinition;
				if(definition2 != null) {
					return _lowerFieldDefinition.equalsWith(definition2._lowerFieldDefinition) && _upperFieldDefinition.equalsWith(definition2._upperFieldDefinition);
				}
			}
			return false;
		}
	}
}
