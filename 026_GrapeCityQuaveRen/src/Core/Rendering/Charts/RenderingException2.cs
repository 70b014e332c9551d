/*
 * Exception that the dBase reader throws for malformed files, read failures, use after disposal
 * and bad values.
 */
using System;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class RenderingException2 : Exception
	{
		public RenderingException2()
		{
		}

		public RenderingException2(string msg)
			: base(msg)
		{
		}

		public RenderingException2(string msg, Exception internalException)
			: base(msg, internalException)
		{
		}
	}
}
