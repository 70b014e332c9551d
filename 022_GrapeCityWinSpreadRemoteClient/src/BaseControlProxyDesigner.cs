/*
 * Holds the state shared by the control designers. After the base initialization, it fetches one
 * control aspect from the designer's proxy and caches the designer host and selection service,
 * exposing all three through read-only properties. Subclasses change only which aspect type is
 * fetched, by overriding the virtual hook that Initialize calls.
 */
using GrapeCity.Win.Spread.RemoteClient;
using Microsoft.DotNet.DesignTools.Client.Designers;
using Microsoft.DotNet.DesignTools.Client.Diagnostics;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.RemoteClient
{
    public class BaseControlProxyDesigner : ParentControlProxyDesigner
    {
        private IDesignerHost designerHost;
        private ControlAspect Control;
        private ISelectionService selectionService;
        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            // Called after base.Initialize; the virtual call lets a subclass choose which aspect
            // type is fetched and stored here.
            this.Control = InitializeAspectProxy();
            // The as casts leave a field null when the service is absent, so users of DesignerHost
            // and SelectionService must check for null.
            this.designerHost = GetService(typeof(IDesignerHost)) as IDesignerHost;
            this.selectionService = GetService(typeof(ISelectionService)) as ISelectionService;
        }
        protected virtual ControlAspect InitializeAspectProxy()
        {
            // With no proxy the hook returns null, so Aspect is null too.
            var proxy = this.Proxy;
            if (proxy != null)
            {
                return proxy.GetAspect<ControlAspect>();
            }
            return null;
        }
        public ControlAspect Aspect
        {
            get
            {
                return Control;
            }
        }
        public IDesignerHost DesignerHost
        {
            get
            {
                return this.designerHost;
            }
        }
        public ISelectionService SelectionService
        {
            get
            {
                return this.selectionService;
            }
        }
    }
}
