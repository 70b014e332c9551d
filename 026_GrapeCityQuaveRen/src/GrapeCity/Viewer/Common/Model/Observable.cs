using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace GrapeCity.Viewer.Common.Model
{
  /// <summary>
  /// This is not intended to use outside of GrapeCity.Viewer.Common assembly.
  /// </summary>
  /// <typeparam name="T">value type</typeparam>
  public sealed class Observable<T> : INotifyPropertyChanged
  {
    /// <summary>
    /// The stored value starts as default(T) when the parameterless constructor is used, and no
    /// notification is raised for it.
    /// </summary>
    private T _value;

		/// <summary>Provides initialization without value specified.</summary>
		public Observable() {}

    /// <summary>Provides initialization by specifying value.</summary>
    public Observable(T value)
    {
      _value = value;
    }

    /// <summary>Value.</summary>
    public T Value
    {
      get { return _value; }
      set
      {
        // Equal values are dropped so that listeners only hear of real changes; object.Equals also
        // covers two nulls.
        if (object.Equals(value, _value)) return;
        _value = value;
        if (PropertyChanged != null)
          PropertyChanged(this, new PropertyChangedEventArgs("Value"));
      }
    }

    /// <summary>Notification of property changed.</summary>
    public event PropertyChangedEventHandler PropertyChanged;
  }

  /// <summary>
  /// Observable extenstions.
  /// </summary>
  public static class ObservableExtensions
  {
    /// <summary>
    /// Creates observable value.
    /// </summary>
    /// <typeparam name="T">Type</typeparam>
    /// <param name="value">Value.</param>
    /// <returns>Observable value.</returns>
    public static Observable<T> AsObservable<T>(this T value)
    {
      // Going through the setter raises no event here, because no handler can be attached yet.
      return new Observable<T> { Value = value };
    }

    /// <summary>
    /// Creates observable collection from list.
    /// </summary>
    /// <typeparam name="T">Type.</typeparam>
    /// <param name="list">List.</param>
    /// <returns>Observable collection.</returns>
    public static ObservableCollection<T> AsObservableCollection<T>(this IList<T> list)
    {
      // The collection copies the list's items, so later changes to the list do not show up in it.
      return new ObservableCollection<T>(list);
    }
  }
}
