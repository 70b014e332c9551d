using System;
using GrapeCity.QuaveRen.Diagnostics.ExceptionManagement;

namespace GrapeCity.QuaveRen.Diagnostics
{
	/// <summary>
	/// This exception is typically raised by the QuaveRen Developer.
	/// </summary>
	[Serializable]
	internal class DdrException : BaseApplicationException
	{
		/// <summary>
		/// Class constructor.
		/// </summary>
		public DdrException()
		{
		}

		/// <summary>
		///  Class constructor.
		/// </summary>
		/// <param name="message">Exception message.</param>
		public DdrException(String message) : base(message)
		{
		}

		/// <summary>
		/// Class constructor.
		/// </summary>
		/// <param name="message">Exception message.</param>
		/// <param name="inner">Inner exception.</param>
		public DdrException(String message, Exception inner) : base(message, inner)
		{
		}

		/// <summary>
		/// Constructor for deserialization.
		/// </summary>
		protected DdrException( 
			System.Runtime.Serialization.SerializationInfo info,
			System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{}
	}
}
