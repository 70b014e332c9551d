/*
 * Routes named commands to CommandExecuted handlers across the AppDomains of one process. A call
 * made outside the default domain is forwarded through a DesignerProxy created in the default
 * domain. A call made inside the default domain goes through a proxy in each registered designer
 * domain, or raises the event locally when none is registered. The default domain is found by
 * enumerating the process's domains through COM and is then cached. Handler failures are stored on
 * the args instead of being thrown, and Complete on the args then runs any queued continuation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.InteropServices;

namespace GrapeCity.SpreadSheet.Design.Common
{
    public static class GlobalCommands
    {
        public delegate void GlobalEventHandler(object sender, GlobalCommandExecutedEventArgs e);
        #region fields

        public const string VS11_Designer_Process = "XDesProc.exe";
        static AppDomain _defaultAppDomain = null;
        /// <summary>
        /// Kept per AppDomain; an entry leaves on DomainUnload or when touching it throws
        /// AppDomainUnloadedException.
        /// </summary>
        static List<AppDomain> _wpfDesignerDomains = new List<AppDomain>();

        #endregion

        #region static functions

        public static void InvokeCommand(object sender, GlobalCommandExecutedEventArgs args)
        {
            Type t = typeof(DesignerProxy);
            if (!AppDomain.CurrentDomain.IsDefaultAppDomain())
            {
                // If the default domain can't be found, the command is dropped without raising
                // anything.
                if (DefaultAppDomain == null) return;

                // A new proxy is created inside the default domain on each call, so
                // OnCommandExecuted runs there and reaches the handlers subscribed in that
                // domain's copy of this static class.
                var proxy = DefaultAppDomain.CreateInstanceAndUnwrap(
                    t.Assembly.FullName, t.FullName) as DesignerProxy;
                proxy.InvokeCommand(sender, args);
            }
            else
            {
                if (_wpfDesignerDomains.Count > 0)
                {
                    for (int i = 0; i < _wpfDesignerDomains.Count; i++)
                    {
                        try
                        {
                            AppDomain domain = _wpfDesignerDomains[i];
                            var proxy = domain.CreateInstanceAndUnwrap(
                               t.Assembly.FullName, t.FullName) as DesignerProxy;
                            proxy.InvokeCommand(sender, args);
                        }
                        catch (AppDomainUnloadedException)
                        {
                            // Stepping i back keeps the loop from skipping an entry: with three
                            // domains and index 1 unloaded, i goes to 0, and the next pass reads
                            // the former third domain at index 1.
                            _wpfDesignerDomains.RemoveAt(i);
                            i--;
                        }
                    }
                }
                else
                {
                    // No designer domain is registered, so handlers in this domain receive the
                    // command directly.
                    GlobalCommands.OnCommandExecuted(sender, args);
                }

            }
        }

        public static void InvokeCommand(object sender, string command, params string[] parameters)
        {
            GlobalCommandExecutedEventArgs args = new GlobalCommandExecutedEventArgs()
            {
                Command = command,
                Parameters = parameters
            };

            InvokeCommand(sender, args);
        }

        static AppDomain DefaultAppDomain
        {
            get
            {
                // Only a non-null result is cached, so a failed lookup is retried on the next
                // access.
                if (_defaultAppDomain == null)
                {
                    _defaultAppDomain = GetDefaultAppDomain();
                }
                return _defaultAppDomain;
            }
        }

        private static AppDomain GetDefaultAppDomain()
        {
            var hEnum = IntPtr.Zero;
            // Activates the COM class with this CLSID as mscoree.ICorRuntimeHost and walks its
            // domain enumeration until a null domain ends it or the default domain turns up.
            Type t = Type.GetTypeFromCLSID(new Guid("CB2F6723-AB3A-11D2-9C40-00C04FA30A3E"));
            if (t == null)
            {
                return null;
            }
            mscoree.ICorRuntimeHost host = Activator.CreateInstance(t) as mscoree.ICorRuntimeHost;
            try
            {
                host.EnumDomains(out hEnum);
                object domain = null;
                do
                {
                    host.NextDomain(hEnum, out domain);
                    if (domain == null) break;

                    var domainInstance = domain as AppDomain;
                    if (domainInstance != null && domainInstance.IsDefaultAppDomain()) return domainInstance;
                } while (true);

                return null;
            }
            finally
            {
                // Runs on every exit, including the early return of a match, so the enumeration is
                // closed and the COM object released.
                host.CloseEnum(hEnum);
                Marshal.ReleaseComObject(host);
            }
        }

        public static IList<AppDomain> GetAppDomains()
        {
            var hEnum = IntPtr.Zero;
            Type t = Type.GetTypeFromCLSID(new Guid("CB2F6723-AB3A-11D2-9C40-00C04FA30A3E"));
            if (t == null)
            {
                return null;
            }

            mscoree.ICorRuntimeHost host = Activator.CreateInstance(t) as mscoree.ICorRuntimeHost;
            var appDomains = new List<AppDomain>();
            try
            {
                host.EnumDomains(out hEnum);
                object domain = null;
                for (;;)
                {
                    host.NextDomain(hEnum, out domain);
                    if (domain == null) break;

                    // Because of the direct cast, any failure during the walk lands in the catch
                    // and yields null rather than a partial list.
                    var domainInstance = (AppDomain)domain;
                    appDomains.Add(domainInstance);
                }

                return appDomains;
            }
            catch
            {
                return null;
            }
            finally
            {
                host.CloseEnum(hEnum);
                Marshal.ReleaseComObject(host);
            }
        }
        

        #endregion

        #region Global Event


        public static event GlobalEventHandler CommandExecuted;

        static void OnCommandExecuted(object sender, GlobalCommandExecutedEventArgs e)
        {
            try
            {
                // A throwing handler stops the later handlers in this invocation list; its
                // exception is kept on the args for the caller or a continuation to inspect.
                if (CommandExecuted != null) CommandExecuted(sender, e);
            }
            catch (Exception ex)
            {
               e.UnhandledException = ex;
            }
            finally
            {
                // Complete runs after every outcome, so an asynchronous chain queued on the args
                // moves to its next step.
                e.Complete();
            }
        }

        public static void AddWPFDesignerDomain(AppDomain domain)
        {
            // There is no duplicate check: adding a domain twice makes InvokeCommand call into it
            // twice, so callers can test with ContainsWPFDesignerDomain first.
            _wpfDesignerDomains.Add(domain);
            domain.DomainUnload += new EventHandler(domain_DomainUnload);
        }

        public static bool ContainsWPFDesignerDomain(AppDomain domain)
        {
            // The loop also prunes entries whose domain throws AppDomainUnloadedException,
            // stepping i back as the fan-out loop does.
            for (int i = 0; i < _wpfDesignerDomains.Count(); i++)
            {
                AppDomain appDomain = null;
                try
                {
                    appDomain = _wpfDesignerDomains[i];
                    if (appDomain != null && appDomain.Equals(domain))
                    {
                        return true;
                    }
                }
                catch (AppDomainUnloadedException)
                {
                    _wpfDesignerDomains.RemoveAt(i);
                    i--;
                }
            }
            return false;
        }

        private static void domain_DomainUnload(object sender, EventArgs e)
        {
            var appDomain = (AppDomain)sender;
            _wpfDesignerDomains.Remove(appDomain);
        }

        #endregion

        #region DesignerProxy
        /// <summary>
        /// Proxy object for cross AppDomain command handing.
        /// </summary>
        [ComVisible(true), Guid("13BE2A88-DF51-463F-87EA-63CC0ACF0A64")]
        class DesignerProxy : MarshalByRefObject, IDesignerProxy, ICustomQueryInterface
        {
            #region IDesignerProxy Members

            /// <summary>
            /// Runs in the domain the proxy was created in, so the event fires on that domain's
            /// static handlers.
            /// </summary>
            public void InvokeCommand(object sender, GlobalCommandExecutedEventArgs e)
            {
                GlobalCommands.OnCommandExecuted(sender, e);
                // Mirrors the flag onto the proxy for callers that read it there after the
                // cross-domain call.
                this.Handled = e.Handled;
            }
            
            public bool Handled { get; set; }
            #endregion

            #region ICustomQueryInterface Members
            CustomQueryInterfaceResult ICustomQueryInterface.GetInterface(ref Guid iid, out IntPtr ppv)
            {
                // Fake .NET Framework behavior of returning failre for
                // any type of IRemoteDispatch request
                if (iid == new Guid("C3FCC19E-A970-11d2-8B5A-00A0C9B7C9C4"))
                {
                    ppv = IntPtr.Zero;
                    return CustomQueryInterfaceResult.Failed;
                }
                else
                {
                    // Any other interface is left to the runtime's normal lookup.
                    ppv = IntPtr.Zero;
                    return CustomQueryInterfaceResult.NotHandled;
                }
            }
            #endregion
        }
        #endregion
    }

    /// <summary>
    /// Derives from MarshalByRefObject, so handlers in another domain or process work on a
    /// reference, and the caller sees their changes to Handled or ReturnValue.
    /// </summary>
    public class GlobalCommandExecutedEventArgs : MarshalByRefObject
    {
        public bool Handled { get; set; }
        public string Command { get; set; }
        public string[] Parameters { get; set; }
        public string ReturnValue { get; set; }

        #region remoting internal support

        public Queue<GlobalCommands.GlobalEventHandler> Continuations { get; set; }
        public object Source { get; set; }
        public Exception UnhandledException { get; set; }

        public bool Complete()
        {
            // Returns false when no continuation is queued, as on the synchronous paths; otherwise
            // each call advances the chain by exactly one step.
            if (Continuations == null || Continuations.Count < 1) return false;
            var continuation = Continuations.Dequeue();
            continuation(Source, this);
            return true;
        }

        #endregion

    }
}
