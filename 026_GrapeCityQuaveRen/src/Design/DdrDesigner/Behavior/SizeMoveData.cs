/*
 * Flag enums for the keyboard modifier state and for the sizing and moving an item allows; CanMove
 * and CanSize each join the two per-axis bits.
 */
using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Behavior
{
	[Flags]
	internal enum KeyState
	{
		None = 0,
		Shift = 1 << 2,
		Control = 1 << 3,
		Alt = 1 << 5,
	}

	[Flags]
	internal enum SizeMoveCapabilities
	{
		None = 0,
		CanSizeVertically = 1 << 0,
		CanSizeHorizontally = 1 << 1,
		CanMoveHorizontally = 1 << 2,
		CanMoveVertically = 1 << 3,
		CanMove = CanMoveHorizontally | CanMoveVertically,
		CanSize = CanSizeVertically | CanSizeHorizontally,
	}
}
