/*
 * Registers a control aspect for the ribbon bar proxy type, inheriting the modal-loop handling and
 * the ControlProxy-typed Proxy. RibbonBarProxyDesigner fetches it by type.
 */
using GrapeCity.Win.Spread.Protocol;
using GrapeCity.Win.Spread.Protocol.Notifications;
using Microsoft.DotNet.DesignTools.Client;
using Microsoft.DotNet.DesignTools.Client.Notifications;
using Microsoft.DotNet.DesignTools.Client.Proxies;

namespace GrapeCity.Win.Spread.RemoteClient
{
    public class RibbonBarAspect : ControlAspect
    {
        public RibbonBarAspect(ControlProxy proxy) : base(proxy)
        {
        }
        [ExportProxyAspectFactory]
        private class Factory : ProxyAspect<ObjectProxy>.Factory<RibbonBarAspect>
        {
            protected override RibbonBarAspect CreateProxyAspect(ObjectProxy proxy)
            {
                return new RibbonBarAspect((ControlProxy)proxy);
            }

            protected override bool SupportsProxy(ObjectProxy proxy)
            {
                // This name sits outside the Spread namespace that the other factories test.
                return proxy.Is("GrapeCity.Spreadsheet.WinForms.Ribbon.RibbonBar");
            }
        }
    }
}
