/*
 * Registers a control aspect for proxies of the NameBox type name. The class adds no members
 * beyond its constructor and factory, and NameTextBoxProxyDesigner fetches it by type.
 */
using GrapeCity.Win.Spread.Protocol;
using GrapeCity.Win.Spread.Protocol.Notifications;
using Microsoft.DotNet.DesignTools.Client;
using Microsoft.DotNet.DesignTools.Client.Notifications;
using Microsoft.DotNet.DesignTools.Client.Proxies;

namespace GrapeCity.Win.Spread.RemoteClient
{
    public class NameTextBoxAspect : ControlAspect
    {
        public NameTextBoxAspect(ControlProxy proxy) : base(proxy)
        {
        }
        [ExportProxyAspectFactory]
        private class Factory : ProxyAspect<ObjectProxy>.Factory<NameTextBoxAspect>
        {
            protected override NameTextBoxAspect CreateProxyAspect(ObjectProxy proxy)
            {
                return new NameTextBoxAspect((ControlProxy)proxy);
            }

            protected override bool SupportsProxy(ObjectProxy proxy)
            {
                // The test uses the NameBox type name, which differs from this class's own name.
                return proxy.Is("FarPoint.Win.Spread.NameBox");
            }
        }
    }
}
