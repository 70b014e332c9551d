/*
 * Carries commands between processes over .NET Remoting. An IpcRemotingCommandServer registers an
 * IPC channel and publishes itself under its URI. A client registers its own channel when
 * constructed; Connect then obtains a proxy and subscribes the client's EventProxy to the server's
 * CommandExecuted. When a client invokes a command, the server calls each subscriber in turn, and
 * each EventProxy raises its local event, which its client re-raises as
 * IpcServerCallbackEventHandler. On the asynchronous path subscribers run one at a time, each
 * advancing the chain by calling Complete on the args.
 */
using System;
using System.Collections;
using System.Runtime.Serialization.Formatters;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Security.Principal;

namespace GrapeCity.SpreadSheet.Design.Common
{
    /// <summary>
    /// Client that reaches the server over a named IPC port.
    /// </summary>
    public class IpcRemotingCommandClient : RemotingCommandClient
    {
        private string _serverPortName;

        /// <summary>
        /// Initializes a new instance of the IPCNetRemotingClient class.
        /// </summary>
        /// <param name="serverPortName">The server port name.</param>
        /// <param name="objectURI">objectURI are registered on the server-side.</param>
        public IpcRemotingCommandClient(string clientName, string serverPortName, string objectURI)
            : base(clientName, objectURI)
        {
            this._serverPortName = serverPortName;
        }

        /// <summary>
        /// Builds a two-way IPC channel: besides the client sink, it gets a server sink at full
        /// type filtering for messages arriving in this process, and authorizedGroup is set to the
        /// current Windows account name.
        /// </summary>
        internal override IChannel CreateClientChannel()
        {
            BinaryClientFormatterSinkProvider clientSinkProvider = new BinaryClientFormatterSinkProvider();
            BinaryServerFormatterSinkProvider serverSinkProvider = new BinaryServerFormatterSinkProvider();
            serverSinkProvider.TypeFilterLevel = TypeFilterLevel.Full;
            IDictionary props = new Hashtable();
            props["name"] = this.ClientName;
            props["authorizedGroup"] = GetCurrentUserAccountName();
            return new IpcChannel(props, clientSinkProvider, serverSinkProvider);
        }

        private static string GetCurrentUserAccountName()
        {
            using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
            {
                return identity.Name;
            }
        }

        public override string ServerObjectURI
        {
            get { return ("ipc://" + _serverPortName + "/" + this.ObjectURI); }
        }
    }

    /// <summary>
    /// Client that reaches a server on the local machine over TCP; its TcpClientChannel only sends
    /// and, unlike the IPC client, has no server sink for incoming messages.
    /// </summary>
    public class TcpRemotingCommandClient : RemotingCommandClient
    {
        private int _port; //not a member of the parent

        public TcpRemotingCommandClient(string clientName, string objectURI, int port)
            : base(clientName, objectURI)
        {
            this._port = port;

        }
        internal override IChannel CreateClientChannel()
        {
            return new TcpClientChannel(ClientName, new BinaryClientFormatterSinkProvider());
        }

        public override string ServerObjectURI
        {
            get { return ("tcp://localhost:" + this._port + "/" + this.ObjectURI); }
        }

    }

    /// <summary>
    /// Shared client logic: owns the remote proxy, the connection flag, and the EventProxy through
    /// which server callbacks reach IpcServerCallbackEventHandler. Call Connect before invoking,
    /// because until then the invoke methods do nothing.
    /// </summary>
    public abstract class RemotingCommandClient
    {
        private ICommandServerObject _remoteServerObject;
        private EventProxy _eventProxy; //used as an event-shim/proxy
        private IChannel _clientChannel;
        private string _objectURI;
        private bool _connected;
        private string _clientName;

        public RemotingCommandClient(string clientName, string objectURI)
        {
            this._clientName = clientName;
            this._objectURI = objectURI;
            // A channel already registered under ClientName is reused; _clientChannel then stays
            // null, and the channel belongs to whoever registered it.
            IChannel chnl = ChannelServices.GetChannel(ClientName);
            if (chnl == null)
            {
                // This virtual call runs before the derived constructor body, so overrides may use
                // ClientName and ObjectURI but not fields the derived class sets itself.
                _clientChannel = CreateClientChannel(); 
                ChannelServices.RegisterChannel(_clientChannel, false);
            }
            _eventProxy = new EventProxy();
            _eventProxy.CommandExecuted += new GlobalCommands.GlobalEventHandler(eventProxy_CommandExecuted);
        }

        public bool IsConnected { get { return _connected; } }

        public string ClientName { get { return _clientName; } }
        public string ObjectURI { get { return _objectURI; } }

        public virtual String ServerObjectURI { get { return String.Empty; } }

        internal virtual IChannel CreateClientChannel()
        {
            return null;
        }

        public void Connect()
        {
            if (_connected) return;

            try
            {
                // Create the remote object reference
                _remoteServerObject =
                  (ICommandServerObject)Activator.GetObject(
                    typeof(ICommandServerObject), ServerObjectURI);

                // Subscribing is the first call that actually goes to the server, so an
                // unreachable server surfaces here and leaves IsConnected false without an
                // exception.
                _remoteServerObject.CommandExecuted
                    += new GlobalCommands.GlobalEventHandler(this._eventProxy.LocallyHandleCommandExecuted);

                _connected = true;
            }
            catch (Exception)
            {
                _connected = false;
            }
        }

        public void Disconnect()
        {
            if (!_connected) return;

            try
            {
                // Unregister from the event
                _remoteServerObject.CommandExecuted
                    -= new GlobalCommands.GlobalEventHandler(this._eventProxy.LocallyHandleCommandExecuted);

                // Unregisters the channel this instance created; _connected ends false whether or
                // not a step throws.
                ChannelServices.UnregisterChannel(_clientChannel);
                _connected = false;
            }
            catch (Exception)
            {
                _connected = false;
            }
        }

        public void InvokeServerCommand(GlobalCommandExecutedEventArgs e)
        {
            if (!_connected) return;
            // Synchronous: returns after every server subscriber has run, and the first handler
            // exception the server collects is thrown here.
            _remoteServerObject.InvokeCommand(e);
        }

        public RemoteTask InvokeServerCommandAsync(GlobalCommandExecutedEventArgs e)
        {
            // A disconnected client gets an already completed task.
            if (!_connected) return RemoteTask.CompletedTask;
            return _remoteServerObject.InvokeCommandAsync(e);
        }

        #region Forward the event from the client-side

        private void eventProxy_CommandExecuted(object sender, GlobalCommandExecutedEventArgs e)
        {
            this.RaiseCallbackEvent(e);
        }

        /// <summary>
        /// Raised with this client as sender for each command the server delivers through the
        /// EventProxy.
        /// </summary>
        public event GlobalCommands.GlobalEventHandler IpcServerCallbackEventHandler;

        private void RaiseCallbackEvent(GlobalCommandExecutedEventArgs e)
        {
            if (this.IpcServerCallbackEventHandler != null)
                IpcServerCallbackEventHandler(this, e);
        } 
        #endregion
    }

    /// <summary>
    /// Server object published over IPC; it passes each command it receives to every
    /// CommandExecuted subscriber, normally each client's EventProxy, either synchronously or as an
    /// ordered asynchronous chain.
    /// </summary>
    public class IpcRemotingCommandServer : MarshalByRefObject, ICommandServerObject
    {
        private IpcServerChannel _serverChannel;
        private ObjRef _internalRef;
        private bool _serverActive;
        private string _serverName;
        private string _portName;
        private string _serverURI;

        #region ICommandServerObject Members

        public RemoteTask InvokeCommandAsync(GlobalCommandExecutedEventArgs e)
        {
            return SafeInvokeCommandExecutedAsync(e).AsRemoteTask();
        }

        #endregion

        #region Async Invoke CommandExceuted
        private async Task SafeInvokeCommandExecutedAsync(GlobalCommandExecutedEventArgs e)
        {
            // An inactive server, or one with no subscribers, returns an already completed task.
            if (!_serverActive || this.CommandExecuted == null) return;
            var invocations = this.CommandExecuted.GetInvocationList();
            var tcs = new TaskCompletionSource<Object>();
            // Both handler slots start at the first subscriber; the closure advances them as the
            // chain proceeds.
            var closure = new SafeInvokeCommandExecutedClosure()
            {
                Parent = this,
                CompletionSource = tcs,
                Exceptions = new List<Exception>(),
                pGlobalCommandExecutedAsync = (GlobalCommands.GlobalEventHandler)invocations[0],
                pLocallyHandleCommandExecuted = (GlobalCommands.GlobalEventHandler)invocations[0],
                Invocations = invocations,
                Args = e
            };

            var continutions = new Queue<GlobalCommands.GlobalEventHandler>();
            // The queue holds one advancing step per subscriber after the first, then
            // CompleteTask. With three subscribers it holds two steps plus CompleteTask, and each
            // subscriber's Complete call dequeues the next entry. Every subscriber must call
            // Complete once, as EventProxy.LocallyHandleCommandExecuted does, or the task never
            // finishes.
            for (int i = 1; i < invocations.Length; i++)
                continutions.Enqueue(new GlobalCommands.GlobalEventHandler(closure.CallLocallyHandleCommandExecuted));
            continutions.Enqueue(new GlobalCommands.GlobalEventHandler(closure.CompleteTask));
            e.Continuations = continutions;
            e.Source = this;

            // Starts subscriber 0 directly; the remaining subscribers run from the continuations.
            closure.CallGlobalCommandExecuted();

            await tcs.Task;
        }

        /// <summary>
        /// Holds the chain's state between steps; as a MarshalByRefObject, its continuation
        /// delegates reach this instance by reference when the args cross a remoting boundary.
        /// </summary>
        private class SafeInvokeCommandExecutedClosure : MarshalByRefObject
        {
            public IpcRemotingCommandServer Parent;
            public List<Exception> Exceptions;
            public GlobalCommands.GlobalEventHandler pGlobalCommandExecutedAsync;
            public GlobalCommands.GlobalEventHandler pLocallyHandleCommandExecuted;
            public Delegate[] Invocations;
            public int Index;
            public GlobalCommandExecutedEventArgs Args;
            public TaskCompletionSource<object> CompletionSource;

            public void CallGlobalCommandExecuted()
            {
                pGlobalCommandExecutedAsync(Parent, Args);
            }

            public void CallLocallyHandleCommandExecuted(object sender, GlobalCommandExecutedEventArgs e)
            {
                // Settles the outcome of the subscriber that just finished before moving on.
                HandleError(e, pGlobalCommandExecutedAsync);
                // Index counts the subscribers started; ++Index moves to the next one, and both
                // slots point at it so CompleteTask can attribute a failure of the last
                // subscriber.
                pGlobalCommandExecutedAsync = pLocallyHandleCommandExecuted = (GlobalCommands.GlobalEventHandler)Invocations[++Index];
                pLocallyHandleCommandExecuted(Parent, Args);
            }

            public void CompleteTask(object sender, GlobalCommandExecutedEventArgs e)
            {
                // With a single subscriber both slots still hold invocation 0, so its outcome is
                // judged here.
                HandleError(e, pLocallyHandleCommandExecuted);
                if (Exceptions == null)
                {
                    CompletionSource.SetResult(null);
                }
                else if (Exceptions.Count > 0)
                {
                    // All collected exceptions fault the task together, whereas the synchronous
                    // path throws only the first.
                    CompletionSource.SetException(Exceptions);
                }
                else
                {
                    CompletionSource.SetResult(null);
                }

            }

            void HandleError(GlobalCommandExecutedEventArgs e, GlobalCommands.GlobalEventHandler source)
            {
                // A RemotingException marks a dead client, whose handler is unsubscribed instead
                // of failing the task; clearing the field afterwards keeps one subscriber's error
                // from being counted again at the next step.
                if (e.UnhandledException is RemotingException)
                {
                    Parent.CommandExecuted -= source;
                }
                else if (e.UnhandledException != null)
                {
                    Exceptions.Add(e.UnhandledException);
                }
                e.UnhandledException = null;
            }
        }

        #endregion


        /// <summary>
        /// Initializes a new instance of the IPCNetRemotingServer class.
        /// </summary>
        /// <param name="serverName">Specifies the name of the remote server.</param>
        /// <param name="portName">Specifies the name of the port mapped to this server.</param>
        /// <param name="serverURI">Specifies the URI of the remote server.</param>
        public IpcRemotingCommandServer(String serverName, String portName, String serverURI)
        {
            this._serverName = serverName;
            this._portName = portName;
            this._serverURI = serverURI;
        }

        public event GlobalCommands.GlobalEventHandler CommandExecuted;

        /// <summary>
        /// Starts this remoting server.
        /// </summary>
        public void StartServer()
        {
            if (!this._serverActive)
            {

                IDictionary props = new Hashtable();
                props["name"] = this._serverName;
                props["portName"] = this._portName;
                // Restricts the channel to the current Windows account, matching the IPC client.
                props["authorizedGroup"] = GetCurrentUserAccountName();

                BinaryServerFormatterSinkProvider sinkProvider = new BinaryServerFormatterSinkProvider();
                sinkProvider.TypeFilterLevel = TypeFilterLevel.Full;
                this._serverChannel =
                  new IpcServerChannel(props, sinkProvider);
                try
                {
                    //Register the channel
                    ChannelServices.RegisterChannel(this._serverChannel, false);

                    //Type that is exposed to the server
                    Type commonInterfaceType = typeof(ICommandServerObject);

                    //Register the type as a Singleton object
                    RemotingConfiguration.RegisterWellKnownServiceType(commonInterfaceType, this._serverURI, WellKnownObjectMode.Singleton);
                    // Publishes this instance so every client shares it and its event.
                    // _serverActive becomes true only when all registration steps succeed, so
                    // after a failed start the invoke methods do nothing.
                    this._internalRef = RemotingServices.Marshal(this, this._serverURI);
                    this._serverActive = true;
                }
                catch (RemotingException)
                {
                    // Port already in use....keep going.
                    return;
                }
                catch (Exception)
                {
                    // Don't crash because visual studio is closing down
                    return;
                }
            }
        }

        private static string GetCurrentUserAccountName()
        {
            using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
            {
                return identity.Name;
            }
        }

        /// <summary>
        /// Stops this remoting server from listening.
        /// This method is called prior to terminating this application.
        /// </summary>
        public void StopServer()
        {
            if (this._serverActive)
            {
                try
                {
                    RemotingServices.Disconnect(this);
                    ChannelServices.UnregisterChannel(this._serverChannel);
                }
                catch (Exception)
                {
                    // don't crash. This is the typical scenario if visual studio
                    // is being shut down.
                }

                // Cleared even if disconnecting failed, so a later StartServer builds and
                // registers a fresh channel.
                this._serverActive = false;
            }
        }

        /// <summary>
        /// When overridden in a derived class, 
        /// returns a lifetime service object to control the lifetime policy for this instance.
        /// </summary>
        /// <returns>An object of type System.Runtime.Remoting.Lifetime.ILease used to control the lifetime policy for this instance.</returns>
        public override Object InitializeLifetimeService()
        {
            // Our object never dies
            ILease objRemoteLease = (ILease)base.InitializeLifetimeService();
            if (objRemoteLease.CurrentState == LeaseState.Initial)
            {
                // we set the listener's initial lease time to zero so that
                // our remoting object stays alive until we decide to 
                // explicitly kill it
                objRemoteLease.InitialLeaseTime = TimeSpan.Zero;
            }
            return objRemoteLease;
        }

        #region ICommandServerObject Members

        /// <summary>
        /// Methods invoked by client who wants to raise event
        /// </summary>
        /// <param name="e"></param>
        public void InvokeCommand(GlobalCommandExecutedEventArgs e)
        {
            SafeInvokeCommandExecuted(e);
        }

        private void SafeInvokeCommandExecuted(GlobalCommandExecutedEventArgs e)
        {
            // Returns without effect when the server is inactive or has no subscribers.
            if (!this._serverActive || this.CommandExecuted == null) return;
            GlobalCommands.GlobalEventHandler command = null;
            var invocations = this.CommandExecuted.GetInvocationList();
            var exceptions = new List<Exception>();
            // Each subscriber is called separately, so one failure doesn't stop the rest; command
            // holds the current delegate so a dead client's handler can be removed.
            foreach (Delegate del in invocations)
            {
                try
                {
                    command = (GlobalCommands.GlobalEventHandler)del;
                    command(this, e);
                }
                catch (RemotingException)
                {
                    // removing dead clients                   
                    this.CommandExecuted -= command;
                }
                catch (Exception ex)
                {
                    exceptions.Add(ex);
                }
            }

            if (exceptions.Count > 0)
            {
                // Only the first collected exception reaches the caller, after all subscribers
                // have run. For example, if subscriber 2 of 3 is dead and subscriber 3 throws,
                // subscriber 2 is unsubscribed and subscriber 3's exception is thrown.
                throw exceptions[0];
            }
        }

        #endregion
    }


    #region EventProxy

    /// <summary>
    /// Client-side event shim of IPC-based Remoting.
    /// </summary>
    public class EventProxy : MarshalByRefObject
    {
        /// <summary>
        /// event from client-side
        /// </summary>
        public event GlobalCommands.GlobalEventHandler CommandExecuted;

        /// <summary>
        /// Prevent lease timeout
        /// </summary>
        /// <returns>Not Used</returns>
        public override object InitializeLifetimeService()
        {
            // Never die
            return null;
        }

        /// <summary>
        /// Called by the server for each command. Handler exceptions are stored on the args instead
        /// of going back to the server, and Complete always runs so the server's asynchronous chain
        /// advances to the next subscriber.
        /// </summary>
        public void LocallyHandleCommandExecuted(object sender, GlobalCommandExecutedEventArgs e)
        {
            try
            {
                if (this.CommandExecuted != null) CommandExecuted(this, e);
            }
            catch(Exception ex)
            {
                e.UnhandledException = ex;
            }
            finally
            {
                e.Complete();
            }
        }
    }

    #endregion
}
