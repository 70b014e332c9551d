// Stand-in for the design server process that Visual Studio starts for out-of-process Windows Forms design
// (Microsoft.DotNet.DesignTools.Runtime.Infrastructure): it keeps the table of objects that the client sees as
// proxies, dispatches each request read from the data pipe to the handler exported for its endpoint name, opens
// the collection editors exported by name, and sends object notifications back to the client.
using System;
using System.Collections.Generic;
using System.Composition;
using System.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Microsoft.DotNet.DesignTools.Editors;
using Microsoft.DotNet.DesignTools.Protocol;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Protocol.Notifications;
using Microsoft.DotNet.DesignTools.Protocol.Values;
using Microsoft.DotNet.DesignTools.Services;

namespace Microsoft.DotNet.DesignTools.Runtime.Infrastructure
{
    public sealed partial class DesignToolsServer : IObjectHandleResolver, INotificationService, IServiceProvider
    {
        private readonly List<object> _objects = new List<object>();
        private readonly Dictionary<object, int> _handles = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);
        private readonly Dictionary<string, Func<IRequestHandler>> _handlers = new Dictionary<string, Func<IRequestHandler>>();
        private readonly Dictionary<string, CollectionEditorFactory> _editorFactories = new Dictionary<string, CollectionEditorFactory>();
        private readonly IServiceProvider _services;
        private readonly Assembly[] _assemblies;

        public class NamedMetadata
        {
            [System.ComponentModel.DefaultValue(null)] public string EndpointName { get; set; }
            [System.ComponentModel.DefaultValue(null)] public string EditorName { get; set; }
        }

        /// <param name="protocol">The endpoints both sides share.</param>
        /// <param name="services">The designer host's services; may be null.</param>
        /// <param name="assemblies">The server-side assemblies whose handlers and editors are exported.</param>
        public DesignToolsServer(DesignToolsProtocol protocol, IServiceProvider services, IEnumerable<Assembly> assemblies)
        {
            Protocol = protocol;
            _services = services;
            _assemblies = assemblies.ToArray();
            var container = new ContainerConfiguration().WithAssemblies(_assemblies.Append(typeof(DesignToolsServer).Assembly).Distinct())
                .WithExport(this).CreateContainer();
            foreach (var handler in container.GetExports<ExportFactory<IRequestHandler, NamedMetadata>>())
                _handlers.Add(handler.Metadata.EndpointName, () => handler.CreateExport().Value);
            foreach (var factory in container.GetExports<Lazy<CollectionEditorFactory, NamedMetadata>>())
                _editorFactories.Add(factory.Metadata.EditorName, factory.Value);
        }

        public DesignToolsProtocol Protocol { get; }

        /// <summary>Raised for each object notification: the object's handle, the name, and the data as written to the pipe.</summary>
        public event Action<int, string, byte[]> NotificationSent;

        public int GetHandle(object value)
        {
            if (!_handles.TryGetValue(value, out int handle))
            {
                handle = _objects.Count;
                _objects.Add(value);
                _handles.Add(value, handle);
            }
            return handle;
        }

        public object GetObject(int handle)
            => handle >= 0 && handle < _objects.Count ? _objects[handle]
               : throw new InvalidOperationException($"No object has the handle {handle}.");

        /// <summary>Reads a request for the named endpoint, runs its handler, and writes the response (or the failure).</summary>
        public byte[] HandleRequest(string endpointName, byte[] request)
        {
            var output = new MemoryStream();
            var writer = new BinaryWriter(output, Encoding.UTF8);
            try
            {
                var endpoint = Protocol.GetEndpoint(endpointName);
                if (!_handlers.TryGetValue(endpointName, out var handler))
                    throw new InvalidOperationException("no handler is exported for it");
                var response = handler().HandleRequest(endpoint.ReadRequest(new DataPipeReader(new MemoryStream(request), this)));
                writer.Write(true);
                writer.Flush();
                new DataPipeWriter(output, this).WriteRoot(response);
            }
            catch (Exception ex)
            {
                output.SetLength(0);
                writer.Write(false);
                writer.Write((ex is TargetInvocationException t ? t.InnerException : ex).Message);
                writer.Flush();
            }
            return output.ToArray();
        }

        public void SendObjectNotification(string name, object instance, NotificationData data)
        {
            var stream = new MemoryStream();
            new DataPipeWriter(stream, this).WriteRoot(data);
            NotificationSent?.Invoke(GetHandle(instance), name, stream.ToArray());
        }

        /// <summary>Opens the collection editor exported under <paramref name="editorName"/> on a value and returns its view model.</summary>
        public CollectionEditorViewModel CreateCollectionEditorViewModel(string editorName, object value)
        {
            if (!_editorFactories.TryGetValue(editorName, out var factory))
                throw new InvalidOperationException($"No collection editor is exported as '{editorName}'.");
            var viewModel = factory.CreateViewModel(this, value?.GetType());
            viewModel.EditValue = value;
            return viewModel;
        }

        public object GetService(Type serviceType)
        {
            if (serviceType.IsInstanceOfType(this)) return this;
            return _services?.GetService(serviceType);
        }

        private sealed class ReferenceEqualityComparer : IEqualityComparer<object>
        {
            public static readonly ReferenceEqualityComparer Instance = new ReferenceEqualityComparer();
            public new bool Equals(object x, object y) => ReferenceEquals(x, y);
            public int GetHashCode(object obj) => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
        }
    }
}

namespace Microsoft.DotNet.DesignTools.Services
{
    public interface INotificationService
    {
        void SendObjectNotification(string name, object instance, NotificationData data);
    }

    public static class ServiceProviderExtensions
    {
        public static T GetRequiredService<T>(this IServiceProvider provider) where T : class
            => provider.GetService(typeof(T)) as T ?? throw new InvalidOperationException($"The service {typeof(T)} is not available.");
    }
}
