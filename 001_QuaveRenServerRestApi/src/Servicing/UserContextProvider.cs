using QuaveRen.Server.Security;
using IServiceProvider = QuaveRen.Server.Servicing.IServiceProvider;

namespace QuaveRen.Server.RestApi.Servicing
{
    /// <summary>
    /// Gives the user context of the server-wide services it is made with: there is no request
    /// behind them, so the security provider's administrator context, or null without a provider.
    /// </summary>
    internal sealed class UserContextProvider : IUserContextProvider
    {
        private readonly IServiceProvider _serviceProvider;

        public UserContextProvider(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        public UserContext GetUserContext()
        {
            return _serviceProvider.Get<ISecurityProvider>()?.GetAdminContext();
        }
    }
}
