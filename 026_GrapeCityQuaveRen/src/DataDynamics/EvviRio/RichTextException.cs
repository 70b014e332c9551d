/*
 * Exception type whose two constructors pass message and inner exception straight to Exception.
 */
using System;

namespace DataDynamics.EvviRio
{
	internal class RichTextException : Exception
	{
		public RichTextException(string message)
			: base(message)
		{
		}

		public RichTextException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
