using System;

namespace VelneNo.Editor.TextSource
{
	/// <summary>
	/// navigate options
	/// </summary>
	[Flags]
	internal enum NavigateOptions
	{
		/// <summary>
		/// none
		/// </summary>
		None = 0x0000,
		/// <summary>
		/// beyondEol
		/// </summary>
		BeyondEol = 0x0001,
		/// <summary>
		/// beyondEof
		/// </summary>
		BeyondEof = 0x0002,
		/// <summary>
		/// upAtLineBegin
		/// </summary>
		UpAtLineBegin = 0x0004,
		/// <summary>
		/// downAtLineEnd
		/// </summary>
		DownAtLineEnd = 0x0008,
		/// <summary>
		/// moveOnRightButton
		/// </summary>
		MoveOnRightButton = 0x0010,
		/// <summary>
		/// keepCaret
		/// </summary>
		KeepCaret = 0x0020
	}
}
