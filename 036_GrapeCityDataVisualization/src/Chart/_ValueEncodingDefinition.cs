/*
 * Base for value encodings that carry a plot definition, a flag for hiding nulls and an optional
 * sort definition, and leave identifier and label text to subclasses.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// Represents a generic value.
	/// </summary>
	public abstract class _ValueEncodingDefinition : _EncodingDefinition, IValueEncodingDefinition
	{
		public abstract string _getIdentifier();
		public abstract string _getLabel();
		public _ValueEncodingDefinition(IPlotDefinition plotDefinition, bool excludeNulls, ISortDefinition sortDefinition = default) : base(plotDefinition)
		{
			_excludeNulls = excludeNulls;
			_sortDefinition = sortDefinition;
		}
		/// <summary>
		/// Determines whether to hide null values.
		/// </summary>
		public bool _excludeNulls { get; private set; }
		public ISortDefinition _sortDefinition { get; private set; }
		/// <summary>
		/// Equal when it is the same object, or when the base check passes, the other is a value
		/// encoding, the null flags match and the shared sort comparer finds both sorts equal.
		/// Subclasses add their own field checks on top.
		/// </summary>
		public override bool equalsWith(IEncodingDefinition definition)
		{
			if(this == definition) return true;
			else if(!base.equalsWith(definition)) return false;
			else if(definition is IValueEncodingDefinition) {
				var definition2 = definition as IValueEncodingDefinition;
				if(definition2 != null) {
					return this._excludeNulls == definition2._excludeNulls && _SortDefinitionEqualityComparer._sortDefinitionEqualityComparer._equalsWith(_sortDefinition, definition2._sortDefinition);
				}
			}
			return false;
		}
	}
}
