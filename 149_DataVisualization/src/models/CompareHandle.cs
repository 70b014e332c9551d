/*
 * A delegate that compares two objects and returns a double.
 */
namespace DataVisualization.models
{
	internal delegate double CompareHandle(object a, object b);
}
