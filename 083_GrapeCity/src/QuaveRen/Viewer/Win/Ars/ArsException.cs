/*
 * Exception type for ARS viewer errors. It offers the three standard constructors, each passing
 * its arguments to Exception unchanged.
 */
using System;

namespace GrapeCity.QuaveRen.Viewer.Win.Ars
{
    public class ArsException : Exception
    {
        public ArsException()
        {
        }
        public ArsException(string message) : base(message)
        {
        }
        public ArsException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
