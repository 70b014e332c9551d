// Stand-in for the protocol catalogue of the designer SDK (Microsoft.DotNet.DesignTools.Protocol): the endpoints
// and notifications that the loaded assemblies export through MEF, found by type or by name.
using System;
using System.Collections.Generic;
using System.Composition.Hosting;
using System.Linq;
using System.Reflection;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Protocol.Notifications;

namespace Microsoft.DotNet.DesignTools.Protocol
{
    public sealed class DesignToolsProtocol
    {
        private readonly Dictionary<string, Endpoint> _endpoints = new Dictionary<string, Endpoint>();
        private readonly Dictionary<string, Notification> _notifications = new Dictionary<string, Notification>();

        public DesignToolsProtocol(IEnumerable<Assembly> assemblies)
        {
            using var container = new ContainerConfiguration()
                .WithAssemblies(assemblies.Append(typeof(DesignToolsProtocol).Assembly).Distinct())
                .CreateContainer();
            foreach (var endpoint in container.GetExports<Endpoint>())
                _endpoints.Add(endpoint.Name, endpoint);
            foreach (var notification in container.GetExports<Notification>())
                _notifications.Add(notification.Name, notification);
        }

        public IEnumerable<Endpoint> Endpoints => _endpoints.Values;

        public T GetEndpoint<T>() where T : Endpoint
            => _endpoints.Values.OfType<T>().FirstOrDefault()
               ?? throw new InvalidOperationException($"No endpoint of type {typeof(T)} is exported.");

        public Endpoint GetEndpoint(string name)
            => _endpoints.TryGetValue(name, out var endpoint) ? endpoint
               : throw new InvalidOperationException($"No endpoint is named '{name}'.");

        public Endpoint GetEndpointFor(Type requestType)
            => _endpoints.Values.FirstOrDefault(e => e.RequestType == requestType)
               ?? throw new InvalidOperationException($"No endpoint takes a {requestType}.");

        public Notification GetNotification(string name)
            => _notifications.TryGetValue(name, out var notification) ? notification
               : throw new InvalidOperationException($"No notification is named '{name}'.");
    }
}

namespace Microsoft.DotNet.DesignTools.Protocol.Exceptions
{
    /// <summary>A request whose handler failed on the design server.</summary>
    public class RemoteRequestException : Exception
    {
        public RemoteRequestException(string endpointName, string message)
            : base($"The design server failed to handle '{endpointName}': {message}") => EndpointName = endpointName;

        public string EndpointName { get; }
    }
}
