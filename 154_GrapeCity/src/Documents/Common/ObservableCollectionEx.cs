using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Specialized;
using GrapeCity.Documents.Common.Localization;

namespace GrapeCity.Documents.Common
{
  /// <summary>
  /// An observable collection that can suppress its change notifications. While BeginUpdate calls
  /// outnumber EndUpdate calls, collection and property change events are dropped and the Changed
  /// flag is left as it is. AddSilent wraps a single Add in such a pair.
  /// </summary>
  internal class ObservableCollectionEx<TItem> : ObservableCollection<TItem>, IObservableCollectionEx
  {
    #region changed
    private bool _changed = false;

    protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
    {
      // Only notifications that are raised mark the collection as changed; suppressed ones set
      // nothing and are not replayed by EndUpdate.
      if (_updateLevel == 0)
      {
        base.OnCollectionChanged(e);
        _changed = true;
      }
    }

    protected override void OnPropertyChanged(PropertyChangedEventArgs e)
    {
      if (_updateLevel == 0)
      {
        base.OnPropertyChanged(e);
        _changed = true;
      }
    }

    /// <summary>
    /// True if anything was changed since the flag was cleared.
    /// </summary>
    public bool Changed
    {
      get => _changed;
      // Any assignment clears the flag, whatever value is assigned.
      set => _changed = false;
    }
    #endregion

    #region Silent
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void AddSilent(TItem item)
    {
      BeginUpdate();
      Add(item);
      EndUpdate();
    }

    int _updateLevel;

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void BeginUpdate()
    {
      _updateLevel++;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void EndUpdate()
    {
      _updateLevel--;
    }
    #endregion
  }
}
