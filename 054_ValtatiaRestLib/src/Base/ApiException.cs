using System;

namespace Valtatia.RestLib.Base
{
    /// <summary>
    /// Base of the exceptions RestfulRequestor throws for a reply whose status is not a success, so
    /// callers can catch them all at once.
    /// </summary>
    public abstract class ApiException : Exception
    {
        protected ApiException(string strResponse) : base(strResponse)
        {
        }
    }
}
