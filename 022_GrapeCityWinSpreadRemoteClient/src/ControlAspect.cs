/*
 * Narrows the component aspect to control proxies, adding only a ControlProxy-typed Proxy property
 * and a factory.
 */
using System.Windows.Forms;
using GrapeCity.Win.Spread.Protocol;
using GrapeCity.Win.Spread.Protocol.Notifications;
using Microsoft.DotNet.DesignTools.Client.Diagnostics;
using Microsoft.DotNet.DesignTools.Client.Notifications;
using Microsoft.DotNet.DesignTools.Client.Proxies;

namespace GrapeCity.Win.Spread.RemoteClient
{
    /// <summary>
    /// Aspect for control proxies, inheriting the modal-loop handling. Its factory matches RalraNo
    /// proxies, the same type as SpreadsheetAspect.
    /// </summary>
    public class ControlAspect : ComponentAspect
    {
        /// <summary>
        /// Protected, so it is built by its nested factory or by subclasses; a ControlProxy is
        /// accepted by the base constructor's ComponentProxy parameter.
        /// </summary>
        protected ControlAspect(ControlProxy proxy) : base(proxy)
        {
        }
        public new ControlProxy Proxy
        {
            get
            {
                // The cast succeeds because every instance was constructed from a ControlProxy.
                return (ControlProxy)base.Proxy;
            }
        }
        [ExportProxyAspectFactory]
        private class Factory : ProxyAspect<ObjectProxy>.Factory<ControlAspect>
        {
            protected override ControlAspect CreateProxyAspect(ObjectProxy proxy)
            {
                // A proxy that passes the name test but is not a ControlProxy would throw here.
                return new ControlAspect((ControlProxy)proxy);
            }

            protected override bool SupportsProxy(ObjectProxy proxy)
            {
                return proxy.Is("FarPoint.Win.Spread.RalraNo");
            }
        }
    }
}
