/*
 * Flags choosing rulers; Horizonal|Vertical = 3 selects both.
 */
using System;

namespace VelneNo.Editor
{
	[Flags]
	internal enum EditRulers
	{
		None = 0,
		Horizonal = 0x0001,
		Vertical = 0x0002
	};
}
