/*
 * Exception for decoder failures, carrying a message and, optionally, the exception that caused
 * it.
 */
namespace DataDynamics.EvviRio.Decoder
{
    using System;

    internal class HTMLDocumentException : Exception
    {
        public HTMLDocumentException(string message) : base(message)
        {
        }

        public HTMLDocumentException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
