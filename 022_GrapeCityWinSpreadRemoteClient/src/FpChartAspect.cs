/*
 * Registers a control aspect for proxies of the chart control type named in the factory, adding
 * nothing beyond ControlAspect. FpChartProxyDesigner requests it by type.
 */
using GrapeCity.Win.Spread.Protocol;
using GrapeCity.Win.Spread.Protocol.Notifications;
using Microsoft.DotNet.DesignTools.Client;
using Microsoft.DotNet.DesignTools.Client.Notifications;
using Microsoft.DotNet.DesignTools.Client.Proxies;

namespace GrapeCity.Win.Spread.RemoteClient
{
    public class FpChartAspect : ControlAspect
    {
        public FpChartAspect(ControlProxy proxy) : base(proxy)
        {
        }
        [ExportProxyAspectFactory]
        private class Factory : ProxyAspect<ObjectProxy>.Factory<FpChartAspect>
        {
            protected override FpChartAspect CreateProxyAspect(ObjectProxy proxy)
            {
                return new FpChartAspect((ControlProxy)proxy);
            }

            protected override bool SupportsProxy(ObjectProxy proxy)
            {
                // A single exact type-name test; matching proxies are cast to ControlProxy.
                return proxy.Is("FarPoint.Win.Chart.FpChart");
            }
        }
    }
}
