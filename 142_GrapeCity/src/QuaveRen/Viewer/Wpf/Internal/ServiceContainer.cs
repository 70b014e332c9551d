/*
 * Keeps one instance per exact type argument, so a lookup must use the same T that was used at
 * registration.
 */
using System.Collections.Generic;
using GrapeCity.Viewer.Common;

namespace GrapeCity.QuaveRen.Viewer.Wpf.Internal
{
  internal sealed class ServiceContainer : IServiceContainer
  {
    #region IServiceContainer Members

    public void AddService<T>(T serviceInstance)
    {
      // Dictionary.Add throws if T is already registered, so remove it first to replace it.
      _services.Add(typeof(T), serviceInstance);
    }

    public void RemoveService<T>()
    {
      _services.Remove(typeof(T));
    }

    public T GetService<T>()
    {
      object result;
      if (_services.TryGetValue(typeof(T), out result))
        return (T) result;
      // An unregistered T returns default(T), null for reference types, rather than throwing.
      return default(T);
    }

    #endregion

    readonly IDictionary<System.Type, object> _services = new Dictionary<System.Type, object>();
  }
}
