using System;

namespace VelneNo.Editor.CodeCompletion
{
	/// <summary>
	/// codeCompletionFlags
	/// </summary>
	[Flags]
	internal enum CodeCompletionFlags
	{
		/// <summary>
		/// none
		/// </summary>
		None = 0x0000,
		/// <summary>
		/// closeOnEscape
		/// </summary>
		CloseOnEscape = 0x0001,
		/// <summary>
		/// acceptOnEnter
		/// </summary>
		AcceptOnEnter = 0x0002,
		/// <summary>
		/// closeOnMouseLeave
		/// </summary>
		CloseOnMouseLeave = 0x0004,
		/// <summary>
		/// closeOnLostFocus
		/// </summary>
		CloseOnLostFocus = 0x0008,
		/// <summary>
		/// acceptOnClick
		/// </summary>
		AcceptOnClick = 0x0010,
		/// <summary>
		/// acceptOnDblClick
		/// </summary>
		AcceptOnDblClick = 0x0020,
		/// <summary>
		/// feetToScreen
		/// </summary>
		FeetToScreen = 0x0040,
		/// <summary>
		/// keepActive
		/// </summary>
		KeepActive = 0x0080,
		/// <summary>
		/// acceptOnDelimiter
		/// </summary>
		AcceptOnDelimiter = 0x0100,
		/// <summary>
		/// acceptOnTab
		/// </summary>
		AcceptOnTab = 0x0200,
		/// <summary>
		/// acceptOnSpace
		/// </summary>
		AcceptOnSpace = 0x0400
	}
}
