/*
 * Holds the measurements of each line of a multi-line string together with their overall size;
 * both properties are set only in the constructor.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{

    public class _MultiLineStringMetricsResult:IMultiLineStringMetricsResult
	{
		public ISize size { get; private set; }
		public List<ILineStringMetricsResult> lineMetricsResults { get; private set; }

		public _MultiLineStringMetricsResult(List<ILineStringMetricsResult> lineMetricsResults, ISize size)
		{
			// The caller's list goes through slice before it is stored.
			this.lineMetricsResults = lineMetricsResults.slice();
			this.size = size;
		}
	}
}
