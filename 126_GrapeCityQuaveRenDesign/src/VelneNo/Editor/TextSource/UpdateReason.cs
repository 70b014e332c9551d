namespace VelneNo.Editor.TextSource
{
	/// <summary>
	/// update reason
	/// </summary>
	internal enum UpdateReason
	{
		/// <summary>
		/// navigate
		/// </summary>
		Navigate,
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
		/// unBreak
		/// </summary>
		UnBreak,
		/// <summary>
		/// deleteBlock
		/// </summary>
		DeleteBlock,
		/// <summary>
		/// insertBlock
		/// </summary>
		InsertBlock,
		/// <summary>
		/// other
		/// </summary>
		Other
	}
}
