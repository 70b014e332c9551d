/*
 * Supplies a UserContext through one parameterless method.
 */
using QuaveRen.Server.Security;

namespace QuaveRen.Server.RestApi.Servicing
{
    internal interface IUserContextProvider
    {
        UserContext GetUserContext();
    }
}
