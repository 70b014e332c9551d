/*
 * Exception for requests the REST layer rejects, carrying only a message.
 */
using System;

namespace QuaveRen.Server.RestApi
{
    internal class InvalidRequestException : Exception
    {
        public InvalidRequestException(string message) : base(message) { }
    }
}
