/*
 * Sealed exception signalling an invalid version number, carrying only a message.
 */
using System;

namespace QuaveRen.Server.RestApi
{
    internal sealed class InvalidVersionNumberException : Exception
    {
        public InvalidVersionNumberException(string message) : base(message) { }
    }
}
