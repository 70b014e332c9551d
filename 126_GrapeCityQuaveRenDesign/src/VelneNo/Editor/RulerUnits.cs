/*
 * The units a ruler can measure in: metric, inch, pixel or character.
 */
namespace VelneNo.Editor
{
	internal enum RulerUnits
	{
		Milimeters,
		Inches,
		Pixels,
		Characters
	};
}
