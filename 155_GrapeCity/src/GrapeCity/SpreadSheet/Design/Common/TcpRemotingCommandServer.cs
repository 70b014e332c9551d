namespace GrapeCity.SpreadSheet.Design.Common
{
    using System;
    using System.Collections;
    using System.Runtime.Remoting.Channels;
    using System.Runtime.Remoting.Channels.Tcp;
    using System.Runtime.Serialization.Formatters;

    /// <summary>
    /// Base implementation of a server-side TCP Remoting Command Server.
    /// </summary>
    public class TcpRemotingCommandServer : RemotingCommandServer
    {
        public int _port;

        /// <summary>
        /// Creates a new instance of <see cref="TcpRemotingCommandServer"/>.
        /// </summary>
        /// <param name="serverName">The server name.</param>
        /// <param name="objectURI">The object URI.</param>
        /// <param name="port">The TCP port.</param>
        public TcpRemotingCommandServer(string serverName, string objectURI, int port)
            : base(serverName, objectURI)
        {
            _port = port;
        }

        internal override IChannel CreateServerChannel()
        {
            BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();

            // Full is needed: clients subscribe delegates to CommandExecuted and pass the
            // MarshalByRef event arguments. Requests from other machines are refused instead.
            serverProvider.TypeFilterLevel = TypeFilterLevel.Full;

            try
            {
                IDictionary props = new Hashtable();
                props["name"] = ServerName;
                props["port"] = _port;
                props["rejectRemoteRequests"] = true;
                TcpServerChannel channel = new TcpServerChannel(props, serverProvider);

                return channel;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
