/*
 * Holds one value and raises PropertyChanged with the name "Value" each time the setter changes
 * it; assigning an equal value raises nothing.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Viewer.Common.Model
{
    public sealed class Observable<T> : INotifyPropertyChanged
    {
        T _value;

        public Observable()
        {
        }

        public Observable(T value)
        {
            _value = value;
        }

        public T Value 
        {
            get
            {
                return _value;
            }
            set
            {
                // Object.Equals handles nulls, so assigning null over null, or 5 over 5, changes
                // nothing and raises no event.
                if (Object.Equals(value, _value))
                    return;

                _value = value;

                var h = PropertyChanged;
                if (h != null)
                    h(this, new PropertyChangedEventArgs("Value"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
