/*
 * Base class for view models that report property changes: subclasses store values through
 * SetProperty, which ignores equal values, assigns the field, raises PropertyChanged with the name
 * read from a property lambda, then runs an optional callback. Subscriptions go through
 * overridable add/remove hooks into one shared delegate.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace GrapeCity.Viewer.Common.Model
{
	public abstract class ActiveModel : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged
		{
			add { AddPropertyChanged(value); }
			remove { RemovePropertyChanged(value); }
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
			// This is the static object.Equals, so two nulls count as equal and no event fires.
			if (Equals(value, holder))
			{
				return;
			}

			holder = value;
			// The notification runs before the callback, so subscribers see the new value first.
			RaisePropertyChanged(propertyGetter);
			if (onChangeAction != null)
			{
				onChangeAction(value);
			}
		}

		protected void RaisePropertyChanged(string propertyName)
		{
			// Copying to a local keeps the null check and the call on the same delegate even if a
			// handler is removed in between.
			var handler = PropertyChangedHandler;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		protected void RaisePropertyChanged<T>(Expression<Func<T>> propertyGetter)
		{
			// The lambda body must be a plain member access such as () => Name; any other shape
			// makes this cast throw InvalidCastException.
			var propertyName = ((MemberExpression)propertyGetter.Body).Member.Name;
			RaisePropertyChanged(propertyName);
		}

		protected static void UpdateCommandStatus(params IDelegateCommand[] cmds)
		{
			// Raising CanExecuteChanged on each command lets bound controls ask again whether the
			// command can run.
			Array.ForEach(cmds, (cmd) => { cmd.RaiseCanExecuteChanged(); });
		}
	}
}
