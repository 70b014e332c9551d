/*
 * Holds one value and raises PropertyChanged named "Value" when the setter stores a different one.
 */
using System.ComponentModel;

namespace GrapeCity.Viewer.Common.Model
{
    public sealed class Observable<T> : INotifyPropertyChanged
    {
        private T _value;

        public Observable()
        {
        }

        public Observable(T value)
        {
            _value = value;
        }

        public T Value
        {
            get { return _value; }
            set
            {
                // Static object.Equals treats two nulls as equal, so assigning an equal value
                // neither stores it nor raises the event.
                if (Equals(value, _value))
                {
                    return;
                }

                this._value = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Value"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
