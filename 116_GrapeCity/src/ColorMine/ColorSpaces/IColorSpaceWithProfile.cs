/*
 * Pairs a color-space value with a Uri naming its color profile.
 */
using System;

namespace ColorMine.ColorSpaces
{
	internal interface IColorSpaceWithProfile
	{
		IColorSpace Color { get; set; }
		Uri Profile { get; set; }
	}
}
