using System.Linq;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// Represents a generic X/Y value from a collection of objects.
	/// </summary>
	/// <seealso cref="_ValueEncodingDefinition" />
	public class _XyValueEncodingDefinition : _ValueEncodingDefinition, IXyValueEncodingDefinition
	{
		readonly IXFieldEncodingDefinition _xFieldDefinition;
		readonly IDataFieldDefinition _fieldDefinition;
		/// <param name="plotDefinition">The plot definition of the element.</param>
		/// <param name="xFieldDefinition">The X definition of the chart.</param>
		/// <param name="fieldDefinition">The value field definition.</param>
		/// <param name="excludeNulls">Determines whether to hide null values.</param>
		public _XyValueEncodingDefinition(IPlotDefinition plotDefinition, IXFieldEncodingDefinition xFieldDefinition, IDataFieldDefinition fieldDefinition, ISortDefinition sortDefinition, bool excludeNulls) : base(plotDefinition, excludeNulls, sortDefinition)
		{
			_xFieldDefinition = xFieldDefinition;
			_fieldDefinition = fieldDefinition;
		}
		/// <returns>The value field definition.</returns>
		public IDataFieldDefinition _getDataFieldDefinition()
		{
			return _fieldDefinition;
		}
		/// <returns>The X field of the chart.</returns>
		public IXFieldEncodingDefinition _getXFieldEncodingDefinition()
		{
			return _xFieldDefinition;
		}
		public override string _getIdentifier()
		{
			return _fieldDefinition._dataField._name;
		}
		public override string _getLabel()
		{
			return _fieldDefinition._label;
		}
		public override bool equalsWith(IEncodingDefinition definition)
		{
			if(this == definition) return true;
			else if(!base.equalsWith(definition)) return false;
			else if(definition is IXyValueEncodingDefinition) {
				var definition2 = definition as IXyValueEncodingDefinition;
				if(definition2 != null) {
					return _getDataFieldDefinition().equalsWith(definition2._getDataFieldDefinition()) && _getXFieldEncodingDefinition().equalsWith(definition2._getXFieldEncodingDefinition());
				}
			}
			return false;
		}
	}
}
