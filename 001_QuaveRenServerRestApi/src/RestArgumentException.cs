/*
 * Invalid-request exception that names a bad REST parameter.
 */
namespace QuaveRen.Server.RestApi
{
    internal sealed class RestArgumentException: InvalidRequestException
    {
        /// <summary>
        /// Both constructors format InvalidRestArgument with the parameter name and a message,
        /// which is empty when omitted.
        /// </summary>
        public RestArgumentException(string paramName) : base(string.Format(Resources.SR.InvalidRestArgument, paramName, string.Empty)) { }
        public RestArgumentException(string paramName, string message) : base(string.Format(Resources.SR.InvalidRestArgument, paramName, message)) { }
    }
}
