/*
 * Flags for the sides and dimensions a location helper covers; each single value is one bit.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer
{
    [Flags]
	internal enum LocationHelperType
	{
		None = 0,
		Height = 0x1,
		Width = 0x2,
		/// <summary>
		/// Size is Height | Width, value 0x3, and Sides below is the four side bits, value 0x3C.
		/// </summary>
		Size = Height | Width,
		Left = 0x4,
		Right = 0x8,
		Top = 0x10,
		Bottom = 0x20,
		Sides = Left | Right | Top | Bottom,
	}
}
