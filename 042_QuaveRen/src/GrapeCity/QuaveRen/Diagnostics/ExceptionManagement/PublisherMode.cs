namespace GrapeCity.QuaveRen.Diagnostics.ExceptionManagement
{
	/// <summary>
	/// Managed setting used to turn exception publisher off or on.
	/// </summary>
	internal enum PublisherMode
	{
		/// <summary>
		/// This publisher is off.
		/// </summary>
		Off = 0,

		/// <summary>
		/// This publisher is on
		/// </summary>
		On
	}
}
