using System.Linq;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// Represents a range number value with a lower and upper bound from a collection of objects.
	/// </summary>
	public class _NumberRangeValueEncodingDefinition : _RangeValueEncodingDefinition, IRangeValueEncodingDefinition
	{

		/// <param name="plotDefinition">The plot definition of the element.</param>
		/// <param name="lowerFieldDefinition">The field of the lower bound.</param>
		/// <param name="upperFieldDefinition">The field of the upper bound.</param>
		/// <param name="excludeNulls">Determines whether to hide null values.</param>
		public _NumberRangeValueEncodingDefinition(IPlotDefinition plotDefinition, INumberDataFieldDefinition lowerFieldDefinition, INumberDataFieldDefinition upperFieldDefinition, bool excludeNulls) : base(plotDefinition, lowerFieldDefinition, upperFieldDefinition, excludeNulls)
		{
		}
	}
}
