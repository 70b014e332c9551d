/*
 * Exception for rendering failures that carries a required message and, optionally, the exception
 * that caused it.
 */
using System;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class RenderingFailureException : Exception
	{
		public RenderingFailureException(string message)
			: base(message)
		{
		}

		public RenderingFailureException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
