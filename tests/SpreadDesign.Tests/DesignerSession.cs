using System;
using System.Reflection;
using Microsoft.DotNet.DesignTools.Client;
using Microsoft.DotNet.DesignTools.Protocol;
using Microsoft.DotNet.DesignTools.Runtime.Infrastructure;

namespace SpreadDesign.Tests
{
    /// <summary>A design server and its Visual Studio client, loaded with the project's own assemblies as the hosts load them.</summary>
    internal sealed class DesignerSession
    {
        public static readonly Assembly ProtocolAssembly = typeof(GrapeCity.Win.Spread.Protocol.Names.NotificationNames).Assembly;
        public static readonly Assembly ClientAssembly = typeof(GrapeCity.Win.Spread.RemoteClient.Editor.MarkerEditor).Assembly;
        public static readonly Assembly ServerAssembly = typeof(GrapeCity.Win.Spread.Design.Surface.Core.Editors.TouchZoomSnapPointsEditor).Assembly;

        public DesignerSession()
        {
            var protocol = new DesignToolsProtocol(new[] { ProtocolAssembly });
            Server = new DesignToolsServer(protocol, null, new[] { ServerAssembly });
            Client = new DesignToolsClient(Server, new[] { ClientAssembly });
        }

        public DesignToolsServer Server { get; }
        public DesignToolsClient Client { get; }
    }
}
