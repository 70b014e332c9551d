/*
 * Names the four sides of a border as byte-sized enum values.
 */
namespace GrapeCity.QuaveRen
{
	internal enum BorderEdges : byte
	{
		Top,
		Left,
		Right,
		Bottom
	}
}
