namespace GrapeCity.QuaveRen.Imports.Access
{
	using System;
	using System.Runtime.Serialization;

	/// <summary>
	/// Represents the access import exception.
	/// </summary>
	[Serializable]
	public class AccessImportException : System.Exception
	{
		internal AccessImportException(string message)
			: this(message, null)
		{ }

		internal AccessImportException(string message, Exception innerException)
			: base(message, innerException)
		{ }

		/// <summary>
		/// Initializes a new <see cref="AccessImportException"/> instance.
		/// </summary>
		/// <param name="info">All the data for serialization.</param>
		/// <param name="context">The source of the serialization stream.</param>
		protected AccessImportException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{ }
	}
}
