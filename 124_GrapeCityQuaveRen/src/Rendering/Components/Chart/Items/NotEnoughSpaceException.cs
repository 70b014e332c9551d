using System;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
    /// <summary>
    /// The exception that is thrown when there is not enough space for element rendering
    /// </summary>
    internal sealed class NotEnoughSpaceException : Exception
    {
        /// <summary>
        /// The exception that is thrown when there is not enough space for element rendering
        /// </summary>
        /// <param name="message">Message</param>
        public NotEnoughSpaceException(string message) : base(message)
        {
        }
    }
}
