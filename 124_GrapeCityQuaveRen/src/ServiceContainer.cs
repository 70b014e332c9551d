using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.Servicing;

namespace GrapeCity.QuaveRen
{
    /// <summary>
    /// Implements a simple service container.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class ServiceContainer : IServiceContainer, IServiceProvider
    {
        /// <summary>
        /// A table of service instances, indexed by type.
        /// </summary>
        private readonly Dictionary<Type, object> _services;
        /// <summary>
        /// A parent service provider, used for resolving services not directly provided by this container.
        /// </summary>
        private readonly IServiceProvider _parent;

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceContainer"/> class without a parent service provider.
        /// </summary>
        public ServiceContainer() : this((IServiceContainer) null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceContainer"/> class with a specified parent service provider.
        /// </summary>
        /// <param name="parent">The parent service provider.</param>
        public ServiceContainer(IServiceContainer parent) : this((IServiceProvider) parent)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceContainer"/> class with a specified parent service provider.
        /// </summary>
        /// <param name="parent">The parent service provider.</param>
        public ServiceContainer(IServiceProvider parent)
        {
            // The parent may be null; GetService then resolves only from this container.
            _services = new Dictionary<Type, object>();
            _parent = parent;
        }

        /// <summary>
        /// Gets the parent service provider that is used for resolving services not directly provided by this container.
        /// </summary>
        private IServiceProvider Parent => _parent;

        /// <summary>
        /// Adds a service to this container.
        /// </summary>
        /// <param name="serviceType">The type of service to be added.</param>
        /// <param name="serviceInstance">An instance of the service that implements the type specified in <paramref name="serviceType"/>.</param>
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

        /// <summary>
        /// Removes a service from this container.
        /// </summary>
        /// <param name="serviceType">The type of service to be removed.</param>
        public void RemoveService(Type serviceType)
        {
            // Removing an unregistered type is a no-op and never touches the parent.
            _services.Remove(serviceType);
        }

        /// <summary>
        /// Gets the service object of the specified type.
        /// </summary>
        /// <param name="serviceType">The type of service to be retrieved.</param>
        /// <returns>The service instance.</returns>
        public object GetService(Type serviceType)
        {
            // Services added here shadow the parent's; only a type missing here falls through to
            // the parent, and with no parent the result is null.
            if (!_services.TryGetValue(serviceType, out object service))
            {
                service = Parent?.GetService(serviceType);
            }

            return service;
        }
    }
}
