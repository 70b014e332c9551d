/*
 * Makes the shared control designer fetch the name box aspect on initialization. Everything else,
 * including the cached host and selection service, is inherited from BaseControlProxyDesigner.
 */
using System.ComponentModel.Design;
using System.Windows.Forms;
using Microsoft.DotNet.DesignTools.Client;
using Microsoft.DotNet.DesignTools.Client.Designers;
using Microsoft.DotNet.DesignTools.Client.Diagnostics;
using Microsoft.DotNet.DesignTools.Client.Notifications;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using Microsoft.DotNet.DesignTools.Commands;
using Microsoft.DotNet.DesignTools.Designers.Actions;
using Microsoft.DotNet.DesignTools.Editors;
using Microsoft.DotNet.DesignTools.Utilities.Serializers;
using GrapeCity.Win.Spread.RemoteClient;

namespace GrapeCity.Win.Spread.RemoteClient
{
    public class NameTextBoxProxyDesigner : BaseControlProxyDesigner
    {
        protected override ControlAspect InitializeAspectProxy()
        {
            var proxy = this.Proxy;
            if (proxy != null)
            {
                // NameTextBoxAspect derives from ControlAspect, so the base field can hold the
                // result.
                return proxy.GetAspect<NameTextBoxAspect>();
            }
            return null;
        }
    }
}
