/*
 * Stores one service instance per type, keyed by the generic argument given to AddService rather
 * than by the instance's runtime type.
 */
namespace GrapeCity.QuaveRen.Viewer.Win
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Viewer.Common;

    internal sealed class WindowsServiceContainer : IServiceContainer
    {
        public void AddService<T>(T serviceInstance)
        {
            // Dictionary.Add throws if a service for the same type is already registered.
            _services.Add(typeof (T), serviceInstance);
        }

        public void RemoveService<T>()
        {
            _services.Remove(typeof (T));
        }

        public T GetService<T>()
        {
            object service;
            // A type that was never added, or has been removed, yields default(T), which is null
            // for interfaces.
            return _services.TryGetValue(typeof(T), out service) ? (T) service : default(T);
        }

        private readonly IDictionary<Type,object> _services = new Dictionary<Type, object>();
    }
}
