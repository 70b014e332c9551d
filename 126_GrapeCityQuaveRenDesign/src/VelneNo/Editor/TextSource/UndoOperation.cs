namespace VelneNo.Editor.TextSource
{
	/// <summary>
	/// undo operation
	/// </summary>
	internal enum UndoOperation
	{
		/// <summary>
		/// insert
		/// </summary>
		Insert,
		/// <summary>
		/// delete
		/// </summary>
		Delete,
		/// <summary>
		/// break
		/// </summary>
		Break,
		/// <summary>
		/// unbreak
		/// </summary>
		UnBreak,
		/// <summary>
		/// insertBlock
		/// </summary>
		InsertBlock,
		/// <summary>
		/// deleteBlock
		/// </summary>
		DeleteBlock,
		/// <summary>
		/// navigate
		/// </summary>
		Navigate,
		/// <summary>
		/// navigateEx
		/// </summary>
		NavigateEx,
		/// <summary>
		/// undoBlock
		/// </summary>
		UndoBlock,
		/// <summary>
		/// unknown
		/// </summary>
		Unknown
	}
}
