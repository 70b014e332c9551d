/*
 * Generic base for the aspects here: the type parameter only carries a constraint, while the base
 * class is the library aspect over ObjectProxy.
 */
using GrapeCity.Win.Spread.RemoteClient;
using Microsoft.DotNet.DesignTools.Client;
using Microsoft.DotNet.DesignTools.Client.Proxies;

namespace GrapeCity.Win.Spread.RemoteClient
{
    public abstract class ProxyAspect<T> : Microsoft.DotNet.DesignTools.Client.Proxies.ProxyAspect<ObjectProxy> where T : ObjectProxy
    {
        protected ProxyAspect(ObjectProxy proxy) : base(proxy)
        {
        }
    }
}
