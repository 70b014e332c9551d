/*
 * Holds at most one service instance per type in a dictionary keyed by the generic type argument.
 */
using GrapeCity.Viewer.Common;
using System.Collections.Generic;
using System;

namespace GrapeCity.QuaveRen.Viewer.Win
{
  internal sealed class WindowsServiceContainer : IServiceContainer
  {
    private readonly IDictionary<Type, object> _services = new Dictionary<Type, object>();

    public void AddService<T>(T serviceInstance)
    {
      // The key is typeof(T), not the instance's runtime type, so lookups must use the same T;
      // adding a duplicate throws.
      _services.Add(typeof(T), serviceInstance);
    }

    public void RemoveService<T>()
    {
      _services.Remove(typeof(T));
    }

    public T GetService<T>()
    {
      // An unregistered type returns default(T), which is null for interfaces.
      return (T)(_services.TryGetValue(typeof(T), out object service)
        ? service
        : default(T));
    }
  }
}
