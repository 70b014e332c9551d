using System;

namespace GrapeCity.QuaveRen.Servicing
{
    /// <summary>
    /// Interface with functions for adding and removing service objects.
    /// For internal use only.
    /// </summary>
    public interface IServiceContainer : IServiceProvider
    {        
        /// <summary>
        /// Services are keyed by Type, the same key used by IServiceProvider.GetService.
        /// </summary>
        void AddService(Type serviceType, object serviceInstance);        
        void RemoveService(Type serviceType);
    }   
}
