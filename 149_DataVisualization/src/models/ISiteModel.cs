/*
 * Describes one axis's data extent: name, min, max, data type, ordinal flag and distinct value
 * count, and it formats values as labels.
 */
using DataVisualization.core;

namespace DataVisualization.models
{
	internal interface ISiteModel
	{
		string name { get; }
		double min { get; }
		double max { get; }
		DataType? dataType { get; }
		bool isOrdinal { get; set; }
		double valueCount { get; }
		string labelFromValue(object value, string format);
	}
}
