/*
 * Parses a string into a DateTime using a format string.
 */
using DataVisualization.core;

namespace DataVisualization.models
{
	internal interface IDateParser
	{
		DateTime parse(string value, string format);
	}
}
