/*
 * Stores one service instance per type key. Callers register with AddService<T>, look up with
 * GetService<T> and unregister with RemoveService<T>.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Viewer.Common;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
    internal sealed class ServiceContainer : IServiceContainer
    {
        public void AddService<T>(T serviceInstance)
        {
            // Dictionary.Add throws ArgumentException if a service is already registered under T,
            // so remove it first to replace it.
            _services.Add(typeof(T), serviceInstance);
        }

        public void RemoveService<T>()
        {
            // Removing a type that was never added is a no-op.
            _services.Remove(typeof(T));
        }

        public T GetService<T>()
        {
            // An unregistered type yields default(T), which is null for reference types, rather
            // than throwing.
            if (!_services.TryGetValue(typeof(T), out var value))
                return default;

            return (T) value;
        }

        private readonly IDictionary<Type, object> _services = new Dictionary<Type, object>();
    }
}
