/*
 * Stock point data that holds high, low, open and close as data values, each of which is also
 * available as a nullable double through a getter.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{

	public interface IStockValuePointDataModel : ICartesianPointDataModel
	{
		DataValueType high { get; }

		DataValueType low { get; }

		DataValueType open { get; }

		DataValueType close { get; }

		double? _getHigh();

		double? _getLow();

		double? _getOpen();

		double? _getClose();
	}
}
