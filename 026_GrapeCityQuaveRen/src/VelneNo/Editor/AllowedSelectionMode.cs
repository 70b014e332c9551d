/*
 * Flags for the allowed selection kinds; Stream | Block is 3.
 */
using System;

namespace VelneNo.Editor
{
	#region AllowedSelectionMode
	[Flags]
	internal enum AllowedSelectionMode
	{
		None	= 0,
		Stream	= 1,
		Block 	= 2,
	}
	#endregion
}
