/*
 * Groups behaviors so they can be attached to one host as a unit. Setting HostObject forwards the
 * host to every behavior already in the collection. The CollectionChanged handler keeps later
 * additions and removals in step: new items get the current host, and removed items have their
 * host cleared.
 */
using System.Windows;
using GrapeCity.Viewer.Common;

namespace GrapeCity.QuaveRen.Framework.Behaviors
{
  /// <summary>
  /// Represents behaviors collection.
  /// </summary>
  public class BehaviorCollection : ObservableCollection<IBehavior>, IBehavior
  {
    private DependencyObject _hostObject;

    /// <summary>
    /// Initializes a new instance of BehaviorCollection type.
    /// </summary>
    public BehaviorCollection()
    {
      CollectionChanged += OnCollectionChanged;
    }

    private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
    {
      // Until a host is set, added items are only stored, not attached. They receive the host when
      // HostObject is later assigned.
      if (_hostObject == null)
      {
        return;
      }
      foreach (IBehavior behavior in args.OldItems ?? new IBehavior[0])
      {
        behavior.HostObject = null;
      }

      foreach (IBehavior behavior in args.NewItems ?? new IBehavior[0])
      {
        behavior.HostObject = _hostObject;
      }
    }

    #region IBehavior Members


    /// <summary>
    /// Gets the host object.
    /// </summary>
    public DependencyObject HostObject
    {
      get { return _hostObject; }
      set
      {
        // ReSharper disable once ReferenceEqualsWithValueType
        if (_hostObject == value)
        {
          return;
        }
        foreach (var behavior in this)
        {
          behavior.HostObject = value;
        }
        _hostObject = value;
      }
    }

    #endregion
  }
}
