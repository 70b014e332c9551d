/*
 * Makes the shared control designer fetch the ribbon bar aspect when it initializes.
 */
using Microsoft.DotNet.DesignTools.Client.Designers;

namespace GrapeCity.Win.Spread.RemoteClient
{
    public class RibbonBarProxyDesigner : BaseControlProxyDesigner
    {
        protected override ControlAspect InitializeAspectProxy()
        {
            var proxy = this.Proxy;
            if (proxy != null)
            {
                return proxy.GetAspect<RibbonBarAspect>();
            }
            return null;
        }
    }
}
