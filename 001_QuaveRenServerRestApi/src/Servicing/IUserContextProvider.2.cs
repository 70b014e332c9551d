/*
 * Returns a user context through a single parameterless method.
 */
using QuaveRen.Server.Security;

namespace QuaveRen.Server.RestApi.Servicing
{
    internal interface IUserContextProvider
    {
        UserContext GetUserContext();
    }
}
