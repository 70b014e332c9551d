using System;

namespace GrapeCity.QuaveRen.Chart.Core.Objects
{
	/// <summary>
	/// Thrown when the chart area is too small to lay out and draw.
	/// </summary>
	internal class NotEnoughSpaceException : Exception
	{
		/// <summary>
		/// Generate a new NotEnoughSpaceException.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		public NotEnoughSpaceException(string message) : base(message) { }   
	}
}
