using Valtatia.RestLib.Base;

namespace Valtatia.RestLib
{
    /// <summary>The service answered 404 Not Found. The message is the reply's body text.</summary>
    public class ApiNotFoundException : ApiException
    {
        public ApiNotFoundException(string strResponse) : base(strResponse) { }
    }

    /// <summary>The service answered 401 Unauthorized. The message is the reply's body text.</summary>
    public class ApiUnauthorizedException : ApiException
    {
        public ApiUnauthorizedException(string strResponse) : base(strResponse) { }
    }

    /// <summary>The service answered 400 Bad Request. The message is the reply's body text.</summary>
    public class ApiBadRequestException : ApiException
    {
        public ApiBadRequestException(string strResponse) : base(strResponse) { }
    }

    /// <summary>The service answered 500 Internal Server Error. The message is the reply's body text.</summary>
    public class ApiInternalServerErrorException : ApiException
    {
        public ApiInternalServerErrorException(string strResponse) : base(strResponse) { }
    }

    /// <summary>The service answered with any other status that is not a success. The message is the reply's body text.</summary>
    public class ApiOtherException : ApiException
    {
        public ApiOtherException(string strResponse) : base(strResponse) { }
    }
}
