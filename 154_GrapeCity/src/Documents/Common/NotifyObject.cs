/*
 * Raises PropertyChanged with the name a derived class passes to OnPropertyChanged; when there are
 * no subscribers, nothing happens.
 */
using System.ComponentModel;

namespace GrapeCity.Documents.Common
{
    public abstract class NotifyObject
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
