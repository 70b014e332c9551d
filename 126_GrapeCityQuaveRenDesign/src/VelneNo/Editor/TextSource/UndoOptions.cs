using System;

namespace VelneNo.Editor.TextSource
{
	/// <summary>
	/// undo options
	/// </summary>
	[Flags]
	internal enum UndoOptions
	{
		/// <summary>
		/// none
		/// </summary>
		None = 0x0000,
		/// <summary>
		/// allowUndo
		/// </summary>
		AllowUndo = 0x0001,
		/// <summary>
		/// groupUndo
		/// </summary>
		GroupUndo = 0x0002,
		/// <summary>
		/// undoNavigations
		/// </summary>
		UndoNavigations = 0x0004,
		/// <summary>
		/// undoAfterSave
		/// </summary>
		UndoAfterSave = 0x0008,
		/// <summary>
		/// ungroupBreaks
		/// </summary>
		UngroupBreaks = 0x0010
	}
}
