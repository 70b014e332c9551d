/*
 * Exceptions that carry a message about bad report or theme content. The error middleware maps
 * them to 500 with the InvalidReportContent or InvalidThemeContent code.
 */
using System;

namespace GrapeCity.QuaveRen.Aspnet.Designer
{
	public class InvalidReportContentException : Exception
	{
		public InvalidReportContentException(string message) : base(message)
		{
		}
	}

	public class InvalidThemeContentException : Exception
	{
		public InvalidThemeContentException(string message) : base(message)
		{
		}
	}
}
