/*
 * Supplies the control aspect that SpreadsheetProxyDesigner requests by type, inheriting the
 * modal-loop handling and ControlProxy access from ControlAspect without adding members.
 */
using System.ComponentModel.Design;
using Microsoft.DotNet.DesignTools.Client;
using Microsoft.DotNet.DesignTools.Client.Notifications;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using GrapeCity.Win.Spread.Protocol;
using GrapeCity.Win.Spread.Protocol.Notifications;
using Microsoft.DotNet.DesignTools.Client.Diagnostics;

namespace GrapeCity.Win.Spread.RemoteClient
{
    /// <summary>
    /// Aspect for RalraNo proxies. ControlAspect's factory matches the same type name.
    /// </summary>
    public class SpreadsheetAspect : ControlAspect
    {
        public SpreadsheetAspect(ControlProxy proxy) : base(proxy)
        {
        }
        [ExportProxyAspectFactory]
        private class Factory : ProxyAspect<ObjectProxy>.Factory<SpreadsheetAspect>
        {
            protected override SpreadsheetAspect CreateProxyAspect(ObjectProxy proxy)
            {
                // The matched proxy must be a ControlProxy, or this cast throws.
                return new SpreadsheetAspect((ControlProxy)proxy);
            }

            protected override bool SupportsProxy(ObjectProxy proxy)
            {
                return proxy.Is("FarPoint.Win.Spread.RalraNo");
            }
        }
    }
}
