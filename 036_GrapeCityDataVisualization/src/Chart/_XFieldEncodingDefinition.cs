using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// Represents an X-field value.
	/// </summary>
	public class _XFieldEncodingDefinition : _EncodingDefinition, IXFieldEncodingDefinition
	{
		readonly IDataFieldDefinition _fieldDefinition;

		/// <param name="plotDefinition">The plot definition.</param>
		/// <param name="fieldDefinition">The field of the X-value.</param>
		/// <param name="excludeNulls">Determines whether to hide null values.</param>
		public _XFieldEncodingDefinition(IPlotDefinition plotDefinition, IDataFieldDefinition fieldDefinition, ISortDefinition sortDefinition, bool excludeNulls) : base(plotDefinition)
		{
			_excludeNulls = excludeNulls;
			_sortDefinition = sortDefinition;
			_fieldDefinition = fieldDefinition;
		}
		/// <summary>
		/// Determines whether to hide null values.
		/// </summary>
		public bool _excludeNulls { get; private set; }
		public ISortDefinition _sortDefinition { get; private set; }
		/// <returns>The data field definition.</returns>
		public IDataFieldDefinition _getXDataFieldDefinition()
		{
			return _fieldDefinition;
		}
		public string _getIdentifier()
		{
			return _fieldDefinition._dataField._name;
		}
		public string _getLabel()
		{
			return _fieldDefinition._label;
		}
		public override bool equalsWith(IEncodingDefinition definition)
		{
			if(this == definition) return true;
			else if(!base.equalsWith(definition)) return false;
			else if(definition is IXFieldEncodingDefinition) {
				var definition2 = definition as IXFieldEncodingDefinition;
				if(definition2 != null) {
					return this._excludeNulls == definition2._excludeNulls && _SortDefinitionEqualityComparer._sortDefinitionEqualityComparer._equalsWith(_sortDefinition, definition2._sortDefinition) && _getXDataFieldDefinition().equalsWith(definition2._getXDataFieldDefinition());
				}
			}
			return false;
		}
	}
}
