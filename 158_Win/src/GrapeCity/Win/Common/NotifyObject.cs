using System;
using System.ComponentModel;

namespace GrapeCity.Win.Common
{
    /// <summary>
    /// Base of the settings objects that tell their owner when a property changes (157's TextFormat, YearMonthFormat);
    /// written from those subclasses, which call OnPropertyChanged with the property's name. Serializable as they are.
    /// </summary>
    [Serializable]
    internal abstract class NotifyObject : INotifyPropertyChanged
    {
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
