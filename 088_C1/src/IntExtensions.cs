/*
 * Turns an integer into a square Size with that value as both width and height.
 */
using System.Drawing;

internal static class IntExtensions
{
	public static Size ToSquareSize(this int size)
	{
		return new Size(size, size);
	}
}
