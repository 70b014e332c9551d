using System;

namespace DataDynamics.EvviRio
{
	/// <summary>
	/// RichText exception
	/// </summary>
	internal class RichTextException : Exception
	{
		/// <summary>
		/// Constructs instance
		/// </summary>
		public RichTextException(string message) : base(message)
		{
		}

		/// <summary>
		/// Constructs instance
		/// </summary>
		public RichTextException(string message,Exception innerException) : base(message,innerException)
		{
		}
	}
}
