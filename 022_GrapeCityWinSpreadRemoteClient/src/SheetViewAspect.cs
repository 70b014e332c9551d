/*
 * Attaches an aspect to sheet view component proxies. It inherits the modal-loop notification
 * handling from ComponentAspect and adds no members of its own.
 */
using Microsoft.DotNet.DesignTools.Client.Notifications;
using Microsoft.DotNet.DesignTools.Protocol.Notifications.Wrappers;
using Microsoft.DotNet.DesignTools.Client.Diagnostics;
using GrapeCity.Win.Spread.Protocol;
using GrapeCity.Win.Spread.Protocol.Notifications;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using GrapeCityWinSpread = GrapeCity.Win.Spread;


namespace GrapeCity.Win.Spread.RemoteClient
{
    public class SheetViewAspect : ComponentAspect
    {
        public SheetViewAspect(ComponentProxy proxy) : base(proxy)
        {
        }
        [ExportProxyAspectFactory]
        private class Factory : ProxyAspect<ObjectProxy>.Factory<SheetViewAspect>
        {
            protected override SheetViewAspect CreateProxyAspect(ObjectProxy proxy)
            {
                // The cast is to ComponentProxy because this aspect derives from ComponentAspect,
                // not ControlAspect.
                return new SheetViewAspect((ComponentProxy)proxy);
            }

            protected override bool SupportsProxy(ObjectProxy proxy)
            {
                // ComponentAspect's own factory tests the same type name, so both factories accept
                // these proxies.
                return proxy.Is("FarPoint.Win.Spread.SheetView");
            }
        }
    }
}
