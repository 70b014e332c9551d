/*
 * Returns a color string for an index, which defaults to zero.
 */
namespace DataVisualization.models
{
	internal interface IColorProvider
	{
		string getColor(double index = 0);
	}
}
