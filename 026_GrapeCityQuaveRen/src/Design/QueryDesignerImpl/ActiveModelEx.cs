/*
 * Gives model objects a property-change notification that carries the old and new values next to
 * the standard name-only INotifyPropertyChanged event. A subclass calls RaisePropertyChanged,
 * which builds one PropertyNotificationEventArgs and passes that same object to PropertyModified
 * and then to PropertyChanged. The Listen extension attaches a PropertyModified handler that
 * reacts to a single property name and returns an IDisposable built around the matching
 * unsubscribe.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl
{
    internal sealed class PropertyNotificationEventArgs : PropertyChangedEventArgs
    {
        public PropertyNotificationEventArgs(string propertyName, object oldValue, object newValue)
          : base(propertyName)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }
        public object OldValue { get; private set; }
        public object NewValue { get; private set; }
    }

    internal class ActiveModelEx : IPropertyNotification, INotifyPropertyChanged
    {
        public event EventHandler<PropertyNotificationEventArgs> PropertyModified;
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName, object oldValue, object newValue)
        {
            PropertyNotificationEventArgs args = new PropertyNotificationEventArgs(propertyName, oldValue, newValue);
            // Each handler is copied to a local before the null check, so an unsubscribe between
            // the check and the call cannot leave a null delegate to invoke.
            EventHandler<PropertyNotificationEventArgs> h1 = PropertyModified;
            if (h1 != null)
                h1(this, args);
            PropertyChangedEventHandler h2 = PropertyChanged;
            if (h2 != null)
                h2(this, args);
        }

        protected void RaisePropertyChanged<T>(Expression<Func<T>> propertyGetter, T oldValue, T newValue)
        {
            // Only a member-access body works: () => Name yields "Name", while any other body
            // throws InvalidCastException.
            string propertyName = ((MemberExpression)propertyGetter.Body).Member.Name;
            RaisePropertyChanged(propertyName, oldValue, newValue);
        }
    }

    internal static class ActiveModelExExtensions
    {
        public static IDisposable Listen<TModel, TValue>(
          this TModel model, Expression<Func<TModel, TValue>> property,
          Action<TModel, TValue, TValue> action)
          where TModel : IPropertyNotification
        {
            var propertyName =
              GrapeCity.Viewer.Common.Model.ActiveModelListenExtensions.GetPropertyName(model, property);
            var handler = new EventHandler<PropertyNotificationEventArgs>(
              (sender, args) =>
              {
                  if (args.PropertyName == propertyName)
                  {
                      // The action receives the captured model rather than the sender, and both
                      // values are cast from object to TValue.
                      action(model, (TValue)args.OldValue, (TValue)args.NewValue);
                  }
              });
            model.PropertyModified += handler;

            return DisposablesCollection.From(
              () => model.PropertyModified -= handler);
        }
    }
}
