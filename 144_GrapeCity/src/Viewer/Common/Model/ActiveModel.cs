/*
 * Base for bindable models: SetProperty stores a value and raises PropertyChanged only when the
 * value actually differs. The property name comes from a lambda such as () => Title rather than
 * from a string. Subscriptions go through virtual add and remove methods, so subclasses can change
 * how handlers are kept.
 */
using System;
using System.Windows;

namespace GrapeCity.Viewer.Common.Model
{
    using System.ComponentModel;
    using System.Linq.Expressions;

    /// <summary>
    ///     Notifies changes to a property for two-way binding support.
    /// </summary>
    public abstract class ActiveModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Notifies when a Property has changed for a two way binding.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add {
                AddPropertyChanged(value);
            }
            remove {
                RemovePropertyChanged(value);
            }
        }

        protected PropertyChangedEventHandler PropertyChangedHandler;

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
            // object.Equals is used, so null equals null and value types compare by value; an
            // equal value skips both the event and onChangeAction.
            if (Equals(value, holder))
                return;

            // The field is written before the event so that handlers reading the property see the
            // new value; onChangeAction runs after the handlers.
            holder = value;
            RaisePropertyChanged(propertyGetter);

            if(onChangeAction != null)
                onChangeAction(value);
        }

        /// <summary>
        /// Raises all property changed event handlers.
        /// </summary>
        /// <param name="propertyName">The name of the member that has changed.</param>
        protected void RaisePropertyChanged(string propertyName)
        {
            var handlers = PropertyChangedHandler;
            if(handlers != null)
                handlers(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void RaisePropertyChanged<T>(Expression<Func<T>> propertyGetter)
        {
            // The lambda body must be a member access such as a property; any other body makes
            // this cast throw InvalidCastException.
            var member = (MemberExpression)propertyGetter.Body;
            var memberName = member.Member.Name;
            RaisePropertyChanged(memberName);
        }

        static protected void UpdateCommandStatus(params IDelegateCommand[] cmds)
        {
            Array.ForEach(cmds, cmd => cmd.RaiseCanExecuteChanged());
        }
    }
}
