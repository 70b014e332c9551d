using System;

namespace VelneNo.Editor.TextSource
{
	/// <summary>
	/// indent options
	/// </summary>
	[Flags]
	internal enum IndentOptions
	{
		/// <summary>
		/// none
		/// </summary>
		None = 0x0000,
		/// <summary>
		/// autoIndent
		/// </summary>
		AutoIndent = 0x0001,
		/// <summary>
		/// smartIndent
		/// </summary>
		SmartIndent = 0x0002,
		/// <summary>
		/// usePrevIndent
		/// </summary>
		UsePrevIndent = 0x0004,
		/// <summary>
		/// jumpToIndent
		/// </summary>
		JumpToIndent = 0x0008
	}
}
