using System;
using System.Runtime.Serialization;

using GrapeCity.QuaveRen.Serializer.Internal;

namespace GrapeCity.QuaveRen.Imports.Rpx
{
	/// <summary>
	/// Represents exception that may occur during rpx report conversion.
	/// </summary>
	[Serializable]
	public class RpxImportException : Exception
	{
		/// <summary>
		/// Shortcut for the two-argument form with no inner exception.
		/// </summary>
		internal RpxImportException(string message)
			: this(message, null)
		{
		}

		/// <summary>
		/// Both constructors are internal, so only this assembly can raise the error; callers catch
		/// it but do not create it.
		/// </summary>
		internal RpxImportException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RpxImportException"/>
		///  class with serialized data.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/>
		/// that holds the serialized object data about the exception being thrown.</param>
		/// <param name="context">The <see cref="StreamingContext"/>
		/// that contains contextual information about the source or destination.</param>
		protected RpxImportException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
