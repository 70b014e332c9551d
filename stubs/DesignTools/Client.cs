// Stand-in for the client side of the designer SDK (Microsoft.DotNet.DesignTools.Client.*), which runs in Visual
// Studio: the connection to the design server, proxies for the server's objects with their aspects and
// notification handlers, view-model clients, proxy designers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Composition;
using System.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Microsoft.DotNet.DesignTools.Client.Notifications;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using Microsoft.DotNet.DesignTools.Protocol;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Protocol.Exceptions;
using Microsoft.DotNet.DesignTools.Protocol.Notifications;
using Microsoft.DotNet.DesignTools.Protocol.Values;
using Microsoft.DotNet.DesignTools.Runtime.Infrastructure;

namespace Microsoft.DotNet.DesignTools.Client
{
    /// <summary>The client's connection to one design server; each request goes through the data pipe.</summary>
    public sealed class DesignToolsClient : IRequestSender, IObjectHandleResolver
    {
        private readonly DesignToolsServer _server;
        private readonly Dictionary<int, ObjectProxy> _proxies = new Dictionary<int, ObjectProxy>();
        private readonly List<IProxyAspectFactory> _aspectFactories;

        /// <param name="clientAssemblies">The client-side assemblies whose aspect factories are exported.</param>
        public DesignToolsClient(DesignToolsServer server, IEnumerable<Assembly> clientAssemblies)
        {
            _server = server ?? throw new ArgumentNullException(nameof(server));
            using var container = new ContainerConfiguration().WithAssemblies(clientAssemblies).CreateContainer();
            _aspectFactories = container.GetExports<IProxyAspectFactory>().ToList();
            _server.NotificationSent += OnNotification;
        }

        public DesignToolsProtocol Protocol => _server.Protocol;

        public TResponse SendRequest<TResponse>(Request request) where TResponse : Response
        {
            var endpoint = Protocol.GetEndpointFor(request.GetType());
            var stream = new MemoryStream();
            new DataPipeWriter(stream, this).WriteRoot(request);
            var reply = new MemoryStream(_server.HandleRequest(endpoint.Name, stream.ToArray()));
            var header = new BinaryReader(reply, Encoding.UTF8);
            if (!header.ReadBoolean())
                throw new RemoteRequestException(endpoint.Name, header.ReadString());
            return (TResponse)endpoint.ReadResponse(new DataPipeReader(reply, this));
        }

        /// <summary>The proxy of a server object (the same proxy for the same object).</summary>
        public ObjectProxy GetProxy(object serverObject) => (ObjectProxy)((IObjectHandleResolver)this).GetObject(_server.GetHandle(serverObject));

        int IObjectHandleResolver.GetHandle(object value)
            => value is ObjectProxy proxy && proxy.Client == this ? proxy.Handle
               : throw new InvalidOperationException($"A {value.GetType()} is no proxy of this designer's server and can't be sent.");

        object IObjectHandleResolver.GetObject(int handle)
        {
            if (!_proxies.TryGetValue(handle, out var proxy))
            {
                var target = _server.GetObject(handle);
                var typeNames = new List<string>();
                for (var type = target.GetType(); type != null; type = type.BaseType) typeNames.Add(type.FullName);
                typeNames.AddRange(target.GetType().GetInterfaces().Select(i => i.FullName));
                proxy = target switch
                {
                    System.Windows.Forms.Control _ => new ControlProxy(this, handle, typeNames),
                    IComponent _ => new ComponentProxy(this, handle, typeNames),
                    Enum e => new EnumProxy(this, handle, typeNames, Convert.ToUInt64(e)),
                    _ => new ObjectProxy(this, handle, typeNames),
                };
                _proxies.Add(handle, proxy);
            }
            return proxy;
        }

        internal object CreateAspect(ObjectProxy proxy, Type aspectType)
        {
            var factory = _aspectFactories.FirstOrDefault(f => f.AspectType == aspectType && f.SupportsProxy(proxy))
                          ?? _aspectFactories.FirstOrDefault(f => aspectType.IsAssignableFrom(f.AspectType) && f.SupportsProxy(proxy));
            return factory?.CreateProxyAspect(proxy);
        }

        internal ObjectProxy NewEnumValue(EnumProxy proxy, ulong value)
        {
            var enumType = _server.GetObject(proxy.Handle).GetType();
            return GetProxy(Enum.ToObject(enumType, value));
        }

        private void OnNotification(int handle, string name, byte[] data)
        {
            var proxy = (ObjectProxy)((IObjectHandleResolver)this).GetObject(handle);
            var notification = Protocol.GetNotification(name);
            proxy.Raise(name, notification.ReadData(new DataPipeReader(new MemoryStream(data), this)));
        }
    }
}

namespace Microsoft.DotNet.DesignTools.Client.Notifications
{
    public delegate void NotificationHandler<TData>(object sender, string name, TData data) where TData : NotificationData;
}

namespace Microsoft.DotNet.DesignTools.Client.Proxies
{
    /// <summary>The client's stand-in for an object that lives on the design server.</summary>
    public class ObjectProxy
    {
        private readonly IReadOnlyList<string> _typeNames;
        private readonly Dictionary<Type, object> _aspects = new Dictionary<Type, object>();
        private readonly Dictionary<string, Delegate> _handlers = new Dictionary<string, Delegate>();

        internal ObjectProxy(DesignToolsClient client, int handle, IReadOnlyList<string> typeNames)
        {
            Client = client;
            Handle = handle;
            _typeNames = typeNames;
        }

        public DesignToolsClient Client { get; }
        internal int Handle { get; }
        public Protocol.Proxies.TypeIdentity TypeIdentity => new Protocol.Proxies.TypeIdentity(_typeNames[0]);

        /// <summary>Whether the server object is of the named type, a type derived from it, or implements it.</summary>
        public bool Is(string typeName) => _typeNames.Contains(typeName);

        public T GetAspect<T>() where T : class
            => TryGetAspect(out T aspect) ? aspect : throw new InvalidOperationException($"No {typeof(T)} aspect supports this {_typeNames[0]} proxy.");

        public bool TryGetAspect<T>(out T aspect) where T : class
        {
            if (!_aspects.TryGetValue(typeof(T), out var value))
            {
                value = Client.CreateAspect(this, typeof(T));
                if (value != null) _aspects.Add(typeof(T), value);
            }
            aspect = value as T;
            return aspect != null;
        }

        public void AddHandler<TData>(string notificationName, NotificationHandler<TData> handler) where TData : NotificationData
        {
            _handlers.TryGetValue(notificationName, out var existing);
            _handlers[notificationName] = Delegate.Combine(existing, handler);
        }

        public void RemoveHandler<TData>(string notificationName, NotificationHandler<TData> handler) where TData : NotificationData
        {
            if (_handlers.TryGetValue(notificationName, out var existing))
                _handlers[notificationName] = Delegate.Remove(existing, handler);
        }

        internal void Raise(string name, NotificationData data)
        {
            if (_handlers.TryGetValue(name, out var handler))
                handler?.DynamicInvoke(this, name, data);
        }

        public override string ToString() => $"{_typeNames[0]} proxy #{Handle}";
    }

    public class ComponentProxy : ObjectProxy, IComponent
    {
        internal ComponentProxy(DesignToolsClient client, int handle, IReadOnlyList<string> typeNames) : base(client, handle, typeNames) { }

        public ISite Site { get; set; }
        public event EventHandler Disposed;

        public void Dispose() => Disposed?.Invoke(this, EventArgs.Empty);
    }

    public class ControlProxy : ComponentProxy
    {
        internal ControlProxy(DesignToolsClient client, int handle, IReadOnlyList<string> typeNames) : base(client, handle, typeNames) { }
    }

    /// <summary>A proxy for an enum value of the server.</summary>
    public class EnumProxy : ObjectProxy
    {
        private readonly ulong _value;

        internal EnumProxy(DesignToolsClient client, int handle, IReadOnlyList<string> typeNames, ulong value) : base(client, handle, typeNames) => _value = value;

        /// <summary>The value as the client's enum type <typeparamref name="T"/>, bit for bit.</summary>
        public object AsEnumValue<T>() where T : Enum => Enum.ToObject(typeof(T), _value);

        /// <summary>A proxy for the server's enum value of the same type with the given bits.</summary>
        public ObjectProxy NewValue(ulong value) => Client.NewEnumValue(this, value);
    }

    public interface IProxyAspectFactory
    {
        Type AspectType { get; }
        bool SupportsProxy(ObjectProxy proxy);
        object CreateProxyAspect(ObjectProxy proxy);
    }

    /// <summary>Behaviour that the client adds to the proxies of one kind of server object.</summary>
    public abstract class ProxyAspect<TProxy> where TProxy : ObjectProxy
    {
        protected ProxyAspect(TProxy proxy) => Proxy = proxy ?? throw new ArgumentNullException(nameof(proxy));

        public TProxy Proxy { get; }
        public DesignToolsClient Client => Proxy.Client;

        public abstract class Factory<TAspect> : IProxyAspectFactory where TAspect : ProxyAspect<TProxy>
        {
            protected abstract TAspect CreateProxyAspect(ObjectProxy proxy);
            protected abstract bool SupportsProxy(ObjectProxy proxy);

            Type IProxyAspectFactory.AspectType => typeof(TAspect);
            bool IProxyAspectFactory.SupportsProxy(ObjectProxy proxy) => SupportsProxy(proxy);
            object IProxyAspectFactory.CreateProxyAspect(ObjectProxy proxy) => CreateProxyAspect(proxy);
        }
    }

    [MetadataAttribute, AttributeUsage(AttributeTargets.Class)]
    public sealed class ExportProxyAspectFactoryAttribute : ExportAttribute
    {
        public ExportProxyAspectFactoryAttribute() : base(typeof(IProxyAspectFactory)) { }
    }
}

namespace Microsoft.DotNet.DesignTools.Client.Views
{
    /// <summary>The client of one server-side view model: requests go to the server that owns it.</summary>
    public abstract class ViewModelClient
    {
        protected ViewModelClient(ObjectProxy viewModel) => ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));

        public ObjectProxy ViewModel { get; }
        public DesignToolsClient Client => ViewModel.Client;
    }
}

namespace Microsoft.DotNet.DesignTools.Client.Designers
{
    /// <summary>A designer, in Visual Studio, for a component that lives on the design server.</summary>
    public class ComponentProxyDesigner : ComponentDesigner
    {
        public ComponentProxy Proxy => Component as ComponentProxy;
    }

    public class ParentControlProxyDesigner : ComponentProxyDesigner
    {
        public new ControlProxy Proxy => Component as ControlProxy;
    }
}

namespace Microsoft.DotNet.DesignTools.Protocol.Proxies
{
    using Microsoft.DotNet.DesignTools.Client.Proxies;

    /// <summary>The identity of a server-side type, as the client knows it.</summary>
    public sealed class TypeIdentity
    {
        public TypeIdentity(string fullName) => FullName = fullName;

        public string FullName { get; }
        public string Name => FullName.Substring(FullName.LastIndexOfAny(new[] { '.', '+' }) + 1);

        public override string ToString() => FullName;
    }

    public static class TypeIdentityExtensions
    {
        /// <summary>The server-side type of a proxy, or the type of a local object.</summary>
        public static TypeIdentity GetTypeIdentity(this object instance)
            => instance is ObjectProxy proxy ? proxy.TypeIdentity : new TypeIdentity(instance.GetType().FullName);
    }
}
