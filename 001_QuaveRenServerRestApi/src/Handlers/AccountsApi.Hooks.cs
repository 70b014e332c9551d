using QuaveRen.Server.Security;

namespace QuaveRen.Server.RestApi.Handlers
{
    partial class AccountsApi
    {
        /// <summary>Called after a successful login; a build of the server may add what it does.</summary>
        partial void OnLogin(UserDescription userDescription);
    }
}
