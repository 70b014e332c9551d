/*
 * Flags for the allowed selection modes; Stream|Block (3) allows both.
 */
using System;

namespace VelneNo.Editor
{
	[Flags]
	internal enum AllowedSelectionMode
	{
		None = 0,
		Stream = 1,
		Block = 2
	};
}
