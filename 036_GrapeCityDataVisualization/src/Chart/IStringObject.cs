/*
 * A pair of strings, a type and a value, both of which can be set.
 */
using System;

namespace GrapeCity.DataVisualization.Chart
{
	public interface IStringObject
	{
		String type { get; set; }
		String value { get; set; }
	}
}
