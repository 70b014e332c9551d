/*
 * Registers a control aspect for proxies of the FormulaTextBox type name. It inherits the
 * modal-loop handling and ControlProxy access unchanged, and FormulaTextBoxProxyDesigner fetches
 * it by type.
 */
using GrapeCity.Win.Spread.Protocol;
using GrapeCity.Win.Spread.Protocol.Notifications;
using Microsoft.DotNet.DesignTools.Client;
using Microsoft.DotNet.DesignTools.Client.Notifications;
using Microsoft.DotNet.DesignTools.Client.Proxies;

namespace GrapeCity.Win.Spread.RemoteClient
{
    public class FormulaTextBoxAspect : ControlAspect
    {
        public FormulaTextBoxAspect(ControlProxy proxy) : base(proxy)
        {
        }
        [ExportProxyAspectFactory]
        private class Factory : ProxyAspect<ObjectProxy>.Factory<FormulaTextBoxAspect>
        {
            protected override FormulaTextBoxAspect CreateProxyAspect(ObjectProxy proxy)
            {
                return new FormulaTextBoxAspect((ControlProxy)proxy);
            }

            protected override bool SupportsProxy(ObjectProxy proxy)
            {
                // A single exact type-name test; CreateProxyAspect then casts the proxy to
                // ControlProxy.
                return proxy.Is("FarPoint.Win.Spread.FormulaTextBox");
            }
        }
    }
}
