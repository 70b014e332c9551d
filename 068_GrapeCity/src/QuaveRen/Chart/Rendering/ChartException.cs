/*
 * Exception type for chart rendering errors that carries only a message.
 */
using System;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal class ChartException : Exception
	{
		public ChartException(string message) : base(message)
		{
		}
	}
}
