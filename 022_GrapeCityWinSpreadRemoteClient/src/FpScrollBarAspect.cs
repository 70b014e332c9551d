/*
 * One control aspect type serves three scroll bar proxy types chosen by the factory's name tests.
 * It has no members beyond its constructor and factory.
 */
using GrapeCity.Win.Spread.Protocol;
using GrapeCity.Win.Spread.Protocol.Notifications;
using Microsoft.DotNet.DesignTools.Client;
using Microsoft.DotNet.DesignTools.Client.Notifications;
using Microsoft.DotNet.DesignTools.Client.Proxies;

namespace GrapeCity.Win.Spread.RemoteClient
{
    public class FpScrollBarAspect : ControlAspect
    {
        public FpScrollBarAspect(ControlProxy proxy) : base(proxy)
        {
        }
        [ExportProxyAspectFactory]
        private class Factory : ProxyAspect<ObjectProxy>.Factory<FpScrollBarAspect>
        {
            protected override FpScrollBarAspect CreateProxyAspect(ObjectProxy proxy)
            {
                return new FpScrollBarAspect((ControlProxy)proxy);
            }

            protected override bool SupportsProxy(ObjectProxy proxy)
            {
                // Matches when any of the three type names applies; the || tests stop at the first
                // match.
                return proxy.Is("FarPoint.Win.Spread.FpScrollBar") || proxy.Is("FarPoint.Win.Spread.SpreadHScrollBar") || proxy.Is("FarPoint.Win.Spread.SpreadVScrollBar");
            }
        }
    }
}
