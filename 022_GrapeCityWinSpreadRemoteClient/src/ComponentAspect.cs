/*
 * Gives a design-time component proxy an aspect that reacts to two notifications: beginning and
 * ending a modal message loop in this process. The constructor subscribes both handlers through
 * events whose accessors forward to the proxy's named handler registration, and the proxy's
 * Disposed event removes them again. The begin handler finds a non-public static Application
 * method by reflection and invokes it. The end handler does the same for the ending method, then
 * brings this process's main window forward if another window is in the foreground.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Microsoft.DotNet.DesignTools.Client;
using Microsoft.DotNet.DesignTools.Client.Notifications;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using System.Reflection;
using GrapeCityWinSpread = GrapeCity.Win.Spread;
using Microsoft.DotNet.DesignTools.Protocol.Notifications;
using GrapeCity.Win.Spread.Protocol;
using GrapeCity.Win.Spread.Protocol.Notifications;

namespace GrapeCity.Win.Spread.RemoteClient
{
    public class ComponentAspect : ProxyAspect<Microsoft.DotNet.DesignTools.Client.Proxies.ComponentProxy>
    {
        /// <summary>
        /// Exported as an aspect factory. CreateProxyAspect casts to ComponentProxy, so any proxy
        /// that passes SupportsProxy must be one.
        /// </summary>
        [ExportProxyAspectFactory]
        private class Factory : ProxyAspect<ObjectProxy>.Factory<ComponentAspect>
        {
            protected override ComponentAspect CreateProxyAspect(ObjectProxy proxy)
            {
                return new ComponentAspect((ComponentProxy)proxy);
            }

            protected override bool SupportsProxy(ObjectProxy proxy)
            {
                return proxy.Is("FarPoint.Win.Spread.SheetView");
            }
        }
        /// <summary>
        /// Each aspect instance caches these lookups on first use, so reflection runs once per
        /// handler; a null result is looked up again on the next notification.
        /// </summary>
        private MethodInfo beginLoopMethodInfo;
        private MethodInfo endLoopMethodInfo;
        [DllImport("user32.dll", EntryPoint = "BringWindowToTop", SetLastError = true)]
        static extern bool BringWindowToTop(IntPtr hWnd);
        [DllImport("user32.dll", EntryPoint = "GetForegroundWindow", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr GetForegroundWindow();
        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool SetForegroundWindow(IntPtr hWnd);
        [DllImport("user32.dll", EntryPoint = "ShowWindow")]
        static extern int ShowWindow(IntPtr hwnd, int nCmdShow);
        protected ComponentAspect(Microsoft.DotNet.DesignTools.Client.Proxies.ComponentProxy proxy) : base(proxy)
        {
            this.Proxy.Disposed += OnComponentProxyDisposed;
            // Subscribing here goes through the custom add accessors below, so the handlers end up
            // registered with the proxy under the notification names.
            this.BeginModalMessageLoopRequested += ComponentAspect_BeginModalMessageLoopRequested;
            this.EndModalMessageLoopRequested += ComponentAspect_EndModalMessageLoopRequested;
        }
        /// <summary>
        /// Runs when the proxy raises the begin notification; the name and data arguments are not
        /// used.
        /// </summary>
        private void ComponentAspect_BeginModalMessageLoopRequested(object sender, string name, BeginModalMessageLoopNotification.Data data)
        {
            try
            {
                if (beginLoopMethodInfo == null)
                {
                    //在.net 4.7.2中，BeginModalMessageLoop是一個靜態方法
                    beginLoopMethodInfo = typeof(Application).GetMethod("BeginModalMessageLoop", BindingFlags.NonPublic | BindingFlags.Static);
                }
                // The method is static, so the target and the argument list are null. If GetMethod
                // found nothing, Invoke on null throws and the empty catch swallows it, so no loop
                // is begun.
                beginLoopMethodInfo.Invoke(null, null);
            } catch
            {

            }
        }
        private void ComponentAspect_EndModalMessageLoopRequested(object sender, string name, EndModalMessageLoopNotification.Data data)
        {
            try
            {
                if (endLoopMethodInfo == null)
                {
                    //在.net 4.7.2中，EndModalMessageLoop是一個靜態方法
                    endLoopMethodInfo = typeof(Application).GetMethod("EndModalMessageLoop", BindingFlags.NonPublic | BindingFlags.Static);
                }
                endLoopMethodInfo.Invoke(null, null);
                // Acts only when the process main window differs from the current foreground
                // window, so a window that is already in front is left alone.
                IntPtr activeWindow = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
                IntPtr foreWin = GetForegroundWindow();
                if (activeWindow != foreWin)
                {
                    // Three Win32 calls in a row, whose return values are ignored; any exception
                    // from them is swallowed by the catch below.
                    SetForegroundWindow(activeWindow);
                    ShowWindow(activeWindow, 5);
                    BringWindowToTop(activeWindow);
                }
            }
            catch
            {

            }
        }
        private void OnComponentProxyDisposed(object sender, EventArgs e)
        {
            // Unhooks only while the proxy is reachable, because the remove accessors call
            // RemoveHandler on this.Proxy.
            if (this.Proxy != null)
            {
                this.Proxy.Disposed -= OnComponentProxyDisposed;
                this.BeginModalMessageLoopRequested -= ComponentAspect_BeginModalMessageLoopRequested;
                this.EndModalMessageLoopRequested -= ComponentAspect_EndModalMessageLoopRequested;
            }
        }

        /// <summary>
        /// No delegate field backs this event: add and remove pass the handler straight to the
        /// proxy under the BeginModalMessageLoop notification name, so the proxy holds the
        /// subscription.
        /// </summary>
        internal event NotificationHandler<BeginModalMessageLoopNotification.Data> BeginModalMessageLoopRequested
        {
            add
            {
                this.Proxy.AddHandler("FarPoint.Win.Spread.RalraNo/BeginModalMessageLoop", value);
            }

            remove
            {
                this.Proxy.RemoveHandler("FarPoint.Win.Spread.RalraNo/BeginModalMessageLoop", value);
            }
        }
        /// <summary>
        /// The same forwarding for the EndModalMessageLoop name; add and remove use one string, so
        /// unsubscribing undoes subscribing.
        /// </summary>
        internal event NotificationHandler<EndModalMessageLoopNotification.Data> EndModalMessageLoopRequested
        {
            add
            {
                this.Proxy.AddHandler("FarPoint.Win.Spread.RalraNo/EndModalMessageLoop", value);
            }

            remove
            {
                this.Proxy.RemoveHandler("FarPoint.Win.Spread.RalraNo/EndModalMessageLoop", value);
            }
        }
        /// <summary>
        /// Hides the base Proxy with the narrower type; the cast holds because the constructor
        /// accepts only a ComponentProxy.
        /// </summary>
        public new Microsoft.DotNet.DesignTools.Client.Proxies.ComponentProxy Proxy
        {
            get
            {
                return (ComponentProxy)base.Proxy;
            }
        }
    }
}
