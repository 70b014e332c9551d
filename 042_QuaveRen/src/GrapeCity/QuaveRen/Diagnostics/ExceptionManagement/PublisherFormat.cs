using System;

namespace GrapeCity.QuaveRen.Diagnostics.ExceptionManagement
{
	/// <summary>
	/// An enumeration representing exception publisher format.
	/// </summary>
	internal enum PublisherFormat
	{
		/// <summary>
		/// Publishing by exceptions.
		/// </summary>
		Exception = 0,

		/// <summary>
		/// Publishing by XML exception description.
		/// </summary>
		Xml
	}
}
