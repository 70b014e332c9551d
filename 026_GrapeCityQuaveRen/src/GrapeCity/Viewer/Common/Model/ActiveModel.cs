/*
 * Base for observable models. A derived setter calls SetProperty, which stores the new value only
 * when it differs, raises PropertyChanged with the member name taken from a lambda, and then runs
 * an optional callback. Subscribing and unsubscribing go through virtual hooks, so subclasses can
 * change how handlers are kept.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using GrapeCity.Viewer.Common.Model.Interactivity;
using System.Windows;

namespace GrapeCity.Viewer.Common.Model
{
    public abstract class ActiveModel : INotifyPropertyChanged
    {
        protected PropertyChangedEventHandler PropertyChangedHandler;

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { AddPropertyChanged(value); }
            remove { RemovePropertyChanged(value); }
        }

        protected virtual void AddPropertyChanged(PropertyChangedEventHandler value)
        {
            PropertyChangedHandler += value;
        }

        protected virtual void RemovePropertyChanged(PropertyChangedEventHandler value)
        {
            PropertyChangedHandler -= value;
        }

        protected void SetProperty<T>(Expression<Func<T>> propertyGetter, ref T holder, T value)
        {
            SetProperty(propertyGetter, ref holder, value, null);
        }

        protected void SetProperty<T>(Expression<Func<T>> propertyGetter, ref T holder, T value, Action<T> onChangeAction)
        {
            // The static Equals also compares nulls, so assigning an equal value raises no event
            // and skips the callback.
            if (Equals(value, holder)) return;
            holder = value;
            // The event fires before the callback, so listeners already see the new value when
            // onChangeAction runs.
            RaisePropertyChanged(propertyGetter);
            if (onChangeAction != null)
                onChangeAction(value);
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            // A local copy is taken so a handler removed between the null check and the call
            // cannot leave a null delegate to invoke.
            var eh = PropertyChangedHandler;
            if (eh != null)
            {
                eh(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected void RaisePropertyChanged<T>(Expression<Func<T>> propertyGetter)
        {
            // The lambda body must be a member access such as () => Zoom; any other shape throws
            // InvalidCastException here.
            var expr = (MemberExpression)propertyGetter.Body;
            var name = expr.Member.Name;
            RaisePropertyChanged(name);
        }

        protected static void UpdateCommandStatus(params IDelegateCommand[] cmds)
        {
            // Each command raises its CanExecuteChanged so bound controls query CanExecute again.
            Array.ForEach(cmds, cmd => cmd.RaiseCanExecuteChanged());
        }
    }
}
