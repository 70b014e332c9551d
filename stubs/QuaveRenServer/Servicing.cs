// Stand-in for the report server's service registry (QuaveRen.Server.Servicing), which the server
// program fills at its start and hands to the REST API: a container of instances and lazily made
// singletons, falling back to its parent.
using System;
using System.Collections.Generic;

namespace QuaveRen.Server.Servicing
{
    public interface IServiceProvider
    {
        /// <summary>The service of type T, or null when there is none.</summary>
        T Get<T>() where T : class;
    }

    public interface IServiceContainer : IServiceProvider
    {
        void Insert<T>(T instance) where T : class;
        void Insert<T>(Func<T> factory) where T : class;
    }

    public sealed class NullServiceProvider : IServiceProvider
    {
        public static readonly NullServiceProvider Instance = new NullServiceProvider();

        NullServiceProvider() { }

        public T Get<T>() where T : class => null;
    }

    public class ServiceContainer : IServiceContainer
    {
        readonly IServiceProvider _parent;
        readonly Dictionary<Type, Lazy<object>> _services = new Dictionary<Type, Lazy<object>>();

        public ServiceContainer(IServiceProvider parent = null)
        {
            _parent = parent ?? NullServiceProvider.Instance;
        }

        public void Insert<T>(T instance) where T : class
        {
            lock (_services)
                _services[typeof(T)] = new Lazy<object>(() => instance);
        }

        public void Insert<T>(Func<T> factory) where T : class
        {
            lock (_services)
                _services[typeof(T)] = new Lazy<object>(factory);
        }

        public T Get<T>() where T : class
        {
            Lazy<object> service;
            lock (_services)
                if (!_services.TryGetValue(typeof(T), out service))
                    return _parent.Get<T>();
            return (T)service.Value;
        }
    }
}
