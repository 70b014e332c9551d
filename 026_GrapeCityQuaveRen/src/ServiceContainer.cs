/*
 * Keeps service instances keyed by their type and answers lookups from its own map first, then
 * from an optional parent provider, so containers can be chained with a child's entries hiding the
 * parent's.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.Servicing;

namespace GrapeCity.QuaveRen
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class ServiceContainer : IServiceContainer, IServiceProvider
    {
        readonly Dictionary<Type, object> _services;
        readonly IServiceProvider _parent;

        /// <summary>
        /// The cast picks the IServiceContainer overload, which passes the same null on as a
        /// provider, leaving the container with no parent.
        /// </summary>
        public ServiceContainer() : this((IServiceContainer)null)
        {
        }

        public ServiceContainer(IServiceContainer parent) : this((IServiceProvider)parent)
        {
        }

        public ServiceContainer(IServiceProvider parent)
        {
            _services = new Dictionary<Type, object>();
            _parent = parent;
        }

        IServiceProvider Parent => _parent;

        public void AddService(Type serviceType, object serviceInstance)
        {
            if (serviceType == null)
                throw new ArgumentNullException(nameof(serviceType));
            if (serviceInstance == null)
                throw new ArgumentNullException(nameof(serviceInstance));
            // Dictionary.Add throws if the type is already registered, so replacing a service
            // needs RemoveService first.
            _services.Add(serviceType, serviceInstance);
        }

        public void RemoveService(Type serviceType)
        {
            // Removing an unregistered type does nothing, and the parent's entries are never
            // touched.
            _services.Remove(serviceType);
        }

        public object GetService(Type serviceType)
        {
            object service;
            // The parent is asked only on a local miss; the result is null when neither container
            // holds the type.
            if (!_services.TryGetValue(serviceType, out service) && Parent != null)
                service = Parent.GetService(serviceType);
            return service;
        }
    }
}
