/*
 * Line style flags; BeyondEol|InvertColors = 3 sets both.
 */
using System;

namespace VelneNo.Editor
{
	[Flags]
	internal enum LineStyleOptions
	{
		None = 0,
		BeyondEol = 0x0001,
		InvertColors = 0x0002
	}
}
