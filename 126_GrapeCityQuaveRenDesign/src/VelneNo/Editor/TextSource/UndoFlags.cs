using System;

namespace VelneNo.Editor.TextSource
{
	/// <summary>
	/// undo flags
	/// </summary>
	[Flags]
	internal enum UndoFlags : byte
	{
		/// <summary>
		/// none
		/// </summary>
		None = 0x00,
		/// <summary>
		/// firstTime
		/// </summary>
		FirstTime = 0x01,
		/// <summary>
		/// saved
		/// </summary>
		Saved = 0x02
	}
}
