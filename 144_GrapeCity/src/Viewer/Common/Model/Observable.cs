/*
 * Wraps one value so that replacing it raises PropertyChanged for "Value". The extensions wrap a
 * value in an Observable or copy a list into an ObservableCollection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace GrapeCity.Viewer.Common.Model
{
    public sealed class Observable<T> : INotifyPropertyChanged
    {
        public Observable()
        {
        }

        /// <summary>
        /// Seeds the value without raising PropertyChanged.
        /// </summary>
        public Observable(T value)
        {
            _value = value;
        }

        public T Value
        {
            get { return _value; }
            set
            {
                // object.Equals also handles nulls; assigning an equal value raises nothing.
                if (Equals(value, _value)) return;
                _value = value;
                if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("Value"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private T _value;
    }

    public static class ObservableExtensions
    {
        public static Observable<T> AsObservable<T>(this T value)
        {
            // The initializer goes through the setter, but nothing can be subscribed yet, so no
            // event is raised.
            return new Observable<T> { Value = value };
        }

        public static ObservableCollection<T> AsObservableCollection<T>(this IList<T> list)
        {
            // The items are copied; later changes to the source list are not reflected.
            return new ObservableCollection<T>(list);
        }
    }
}
