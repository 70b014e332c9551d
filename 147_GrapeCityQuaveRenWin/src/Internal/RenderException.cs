/*
 * Signals a rendering failure, with a message and optionally the exception that caused it.
 */
using System;

namespace GrapeCity.QuaveRen.Win.Internal
{
	internal class RenderException : Exception
	{
		public RenderException(string message) : base(message)
		{
		}

		public RenderException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
