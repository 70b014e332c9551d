/*
 * An ApplicationException subclass that carries only a message.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	using System;

	internal class RenderingException : ApplicationException
	{
		public RenderingException(string message)
			: base(message)
		{
		}
	}
}
