/*
 * Publishes this object through .NET Remoting so that clients can subscribe to CommandExecuted and
 * receive commands raised on the server. StartServer reuses the channel registered as
 * "tcpvsdesignpackage", or builds one through CreateServerChannel. It then marshals this instance
 * under the object URI, and StopServer undoes both steps. The _serverActive flag makes starting
 * and stopping repeatable, and no event is raised while it is false. Both invoke methods run
 * through SafeInvokeCommandExecuted, which calls the handlers one at a time.
 */
namespace GrapeCity.SpreadSheet.Design.Common
{
    using System;
    using System.Runtime.Remoting;
    using System.Runtime.Remoting.Channels;
    using System.Collections.Generic;

    /// <summary>
    /// Base implementation of a server-side Remoting Command Server.
    /// </summary>
    public abstract class RemotingCommandServer : MarshalByRefObject, ICommandServerObject
    {
        /// <summary>
        /// Set in StartServer and unregistered in StopServer, even when the channel was found
        /// already registered rather than created here.
        /// </summary>
        private IChannel _serverChannel;
        private System.Runtime.Remoting.ObjRef _internalRef;
        private bool _serverActive;
        private string _serverName;
        private string _objectURI;

        /// <summary>
        /// Creates a new instance of <see cref="RemotingCommandServer"/>.
        /// </summary>
        /// <param name="serverName">The server name.</param>
        /// <param name="objectURI">The object URI.</param>
        public RemotingCommandServer(string serverName, string objectURI)
        {
            _serverName = serverName;
            _objectURI = objectURI;
        }

        /// <summary>
        /// Gets the object URI.
        /// </summary>
        public string ObjectURI
        {
            get { return _objectURI; }
        }

        /// <summary>
        /// Gets the name of the server.
        /// </summary>
        public string ServerName
        {
            get { return _serverName; }
        }

        /// <summary>
        /// Occurs when a command is executed.
        /// </summary>
        public event GlobalCommands.GlobalEventHandler CommandExecuted;

        /// <summary>
        /// Invokes the <see cref="CommandExecuted"/> event to all server subscribers.
        /// </summary>
        /// <param name="e">A <see cref="GlobalCommandExecutedEventArgs"/> to pass to the <see cref="CommandExecuted"/> event.</param>
        public void InvokeCommand(GlobalCommandExecutedEventArgs e)
        {
            SafeInvokeCommandExecuted(e);
        }

        /// <summary>
        /// Runs the handlers as <see cref="InvokeCommand"/> does; the first handler's exception faults the returned task.
        /// </summary>
        public RemoteTask InvokeCommandAsync(GlobalCommandExecutedEventArgs e)
        {
            try
            {
                SafeInvokeCommandExecuted(e);
                // Also reached when the server is inactive or has no subscribers, because no
                // handler ran.
                return RemoteTask.CompletedTask;
            }
            catch (Exception ex)
            {
                // The first handler failure comes back as a faulted task instead of propagating to
                // the caller.
                return System.Threading.Tasks.Task.FromException(ex).AsRemoteTask();
            }
        }

        /// <summary>
        /// Starts the server.
        /// </summary>
        public void StartServer()
        {
            // A repeated call returns here, so the channel and the object are not registered
            // twice.
            if (_serverActive)
            {
                return;
            }

            try
            {
                // GetChannel returns the channel already registered under this name, or null, so a
                // second listener is created only when none exists.
                _serverChannel = ChannelServices.GetChannel("tcpvsdesignpackage");

                if (_serverChannel == null)
                {
                    _serverChannel = CreateServerChannel();

                    if (_serverChannel == null)
                    {
                        // Without a channel the server stays inactive, so a later StartServer call
                        // tries again.
                        return;
                    }

                    ChannelServices.RegisterChannel(_serverChannel, false);
                }

                RemotingConfiguration.RegisterWellKnownServiceType(typeof (ICommandServerObject), _objectURI,
                    WellKnownObjectMode.Singleton);
                
                _internalRef = RemotingServices.Marshal(this, _objectURI);

                // Set only after every step succeeds, so an exception caught below leaves the
                // server inactive.
                _serverActive = true;
            }
            catch (RemotingException)
            {
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Stops the server.
        /// </summary>
        public void StopServer()
        {
            if (!_serverActive)
            {
                return;
            }

            try
            {
                RemotingServices.Disconnect(this);
                ChannelServices.UnregisterChannel(_serverChannel);
            }
            catch (Exception)
            {
            }

            // Cleared even if the teardown threw, so the next StartServer call rebuilds
            // everything.
            _serverActive = false;
        }

        private void SafeInvokeCommandExecuted(GlobalCommandExecutedEventArgs e)
        {
            if (!_serverActive)
            {
                return;
            }

            if (CommandExecuted == null)
            {
                return;
            }

            GlobalCommands.GlobalEventHandler handler = null;
            // Looping over this snapshot lets the loop unsubscribe handlers without disturbing the
            // iteration.
            Delegate[] handlers = CommandExecuted.GetInvocationList();
            List<Exception> exceptions = new List<Exception>();

            foreach (Delegate hnd in handlers)
            {
                try
                {
                    handler = (GlobalCommands.GlobalEventHandler)hnd;
                    handler(this, e);
                }
                catch (RemotingException)
                {
                    // A subscriber whose remote call fails is removed, so later commands skip it,
                    // and the remaining handlers still run.
                    CommandExecuted -= handler;
                }
                catch (Exception ex)
                {
                    exceptions.Add(ex);
                }
            }

            if (exceptions.Count > 0)
            {
                // Every handler has already run at this point. For example, if handlers two and
                // three throw, all three run and only the exception from handler two is rethrown.
                throw exceptions[0];
            }
        }

        /// <inheritdoc/>
        public override object InitializeLifetimeService()
        {
            System.Runtime.Remoting.Lifetime.ILease lease = (System.Runtime.Remoting.Lifetime.ILease)base.InitializeLifetimeService();

            if (lease.CurrentState == System.Runtime.Remoting.Lifetime.LeaseState.Initial)
            {
                // A zero initial lease time gives an infinite lease, so the marshalled server is
                // not released while it is idle.
                lease.InitialLeaseTime = TimeSpan.Zero;
            }
            return lease;
        }

        /// <summary>
        /// Returning null here means the base class starts only if the named channel is already
        /// registered; the TCP subclass overrides this to build one.
        /// </summary>
        internal virtual IChannel CreateServerChannel()
        {
            return null;
        }
    }
}
