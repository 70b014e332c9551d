using System.Windows;

namespace GrapeCity.QuaveRen.Framework.Behaviors
{
  /// <summary>
  /// Represents a component that can be attached to an object.
  /// </summary>
  public abstract class Behavior<T>: DependencyObject, IBehavior
    where T : DependencyObject
  {
    private T _host;

    /// <summary>
    /// Connects to the specified associated object.
    /// </summary>
    /// <param name="host">The host object to attach to.</param>
    protected abstract void Attach(T host);

    /// <summary>
    /// Invokes on host detached event
    /// </summary>
    /// <param name="host">The host object to detach from.</param>
    protected abstract void Detach(T host);

    /// <summary>
    /// Setting this detaches from the old host before attaching the new one, so a behavior never
    /// has handlers on two hosts.
    /// </summary>
    DependencyObject IBehavior.HostObject
    {
      get
      {
        return _host;
      }
      set
      {
        if (_host != null)
        {
          Detach(_host);
        }
        // A host that is not a T throws InvalidCastException after the old host has already been
        // detached.
        _host = (T) value;
        if (_host != null)
        {
          Attach(_host);
        }
      }
    }

    /// <summary>
    /// Gets the host object.
    /// </summary>
    public T HostObject
    {
      get { return _host; }
    }
  }
}
