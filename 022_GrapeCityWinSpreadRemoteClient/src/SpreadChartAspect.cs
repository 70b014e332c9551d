/*
 * Attaches an aspect to spread chart component proxies. It derives from ComponentAspect, not
 * ControlAspect, so the matched proxy is cast to ComponentProxy.
 */
using GrapeCity.Win.Spread.Protocol;
using GrapeCity.Win.Spread.Protocol.Notifications;
using Microsoft.DotNet.DesignTools.Client;
using Microsoft.DotNet.DesignTools.Client.Notifications;
using Microsoft.DotNet.DesignTools.Client.Proxies;

namespace GrapeCity.Win.Spread.RemoteClient
{
    public class SpreadChartAspect : ComponentAspect
    {
        public SpreadChartAspect(ComponentProxy proxy) : base(proxy)
        {
        }
        [ExportProxyAspectFactory]
        private class Factory : ProxyAspect<ObjectProxy>.Factory<SpreadChartAspect>
        {
            protected override SpreadChartAspect CreateProxyAspect(ObjectProxy proxy)
            {
                return new SpreadChartAspect((ComponentProxy)proxy);
            }

            protected override bool SupportsProxy(ObjectProxy proxy)
            {
                // A single exact type-name test; the modal-loop handlers come from the base
                // constructor.
                return proxy.Is("FarPoint.Win.Spread.Chart.SpreadChart");
            }
        }
    }
}
