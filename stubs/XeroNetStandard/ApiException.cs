// Stand-in for the accounting API client's error (Xero.NetStandard.OAuth2.Exceptions.ApiException):
// a refused call with its HTTP status and the answer's body.
using System;

namespace Xero.NetStandard.OAuth2.Exceptions
{
    public class ApiException : Exception
    {
        public ApiException(int errorCode, string message, object errorContent) : base(message)
        {
            ErrorCode = errorCode;
            ErrorContent = errorContent;
        }

        public int ErrorCode { get; }

        public object ErrorContent { get; }
    }
}
