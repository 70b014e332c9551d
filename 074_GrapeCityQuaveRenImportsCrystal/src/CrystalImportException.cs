using System;
using System.Runtime.Serialization;

namespace GrapeCity.QuaveRen.Imports.Crystal
{
	/// <summary>
	/// Base exception of the Crystal import.
	/// Throws during the report import by <see cref="CrystalConverter"/>.
	/// </summary>
	[Serializable]
	public class CrystalImportException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CrystalImportException" /> class.
		/// </summary>
		/// <param name="message">The message.</param>
		internal CrystalImportException(string message) : this(message, null)
		{
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="CrystalImportException" /> class.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="innerException">The inner exception.</param>
		internal CrystalImportException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CrystalImportException"/> class.
		/// </summary>
		/// <param name="info">The serialization info.</param>
		/// <param name="context">The streaming context.</param>
		protected CrystalImportException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
