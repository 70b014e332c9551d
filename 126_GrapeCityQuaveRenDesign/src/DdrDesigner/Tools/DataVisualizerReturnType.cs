/*
 * Says whether a data visualizer produces a color or an image.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	internal enum DataVisualizerReturnType
	{
		Color,
		Image
	}
}
