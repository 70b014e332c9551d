namespace GrapeCity.QuaveRen.Imports.Crystal
{
	/// <summary>
	/// Severity level of an import message.
	/// </summary>
	internal enum MessageSeverity
	{
		/// <summary>
		/// Warning message that indicates condition that needs to be reviewed by the user
		/// but does not prevent the imported report from being usable in rendering.
		/// </summary>
		Warning,

		/// <summary>
		/// Error that occurred during the import phase.
		/// </summary>
		Error
	}
}
