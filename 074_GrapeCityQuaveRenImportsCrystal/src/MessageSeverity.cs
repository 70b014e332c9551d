namespace GrapeCity.QuaveRen.Imports.Crystal
{
	/// <summary>
	/// Warning lets import continue; Error means the import cannot be processed.
	/// </summary>
	internal enum MessageSeverity
	{
		/// <summary>
		/// Import information level.
		/// </summary>
		Warning = 0,

		/// <summary>
		/// An error level - import cannot be processed.
		/// </summary>
		Error = 1
	}
}
