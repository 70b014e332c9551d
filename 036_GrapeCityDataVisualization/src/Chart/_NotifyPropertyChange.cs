/*
 * Holds a single property change callback, set through a write-only property where each assignment
 * replaces the previous one, and invokes it with this object and the property name when one is
 * set.
 */
using System.ComponentModel;
namespace GrapeCity.DataVisualization.Chart
{
    public class _NotifyPropertyChange : INotifyPropertyChanged
    {
        private _PropertyChangedEventHandler _propertyChanged;
        public _PropertyChangedEventHandler propertyChanged
        {
            set
            {
                this._propertyChanged = value;
            }
        }
        public virtual void _onPropertyChanged(string propertyName)
        {
            if (this._propertyChanged != null)
            {
                this._propertyChanged(this, propertyName);
            }
        }
    }
}
