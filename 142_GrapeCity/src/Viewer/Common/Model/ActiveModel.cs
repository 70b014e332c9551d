using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;

namespace GrapeCity.Viewer.Common.Model
{
	/// <summary>
	///   <para>Represents the base class for the data model classes which supports notification.</para>
	/// </summary>
	public abstract class ActiveModel : INotifyPropertyChanged
	{
		/// <summary>
		///   <para>Occurs when a property value changes.</para>
		/// </summary>
		protected PropertyChangedEventHandler PropertyChangedHandler;

		/// <summary>
		/// Subscriptions are routed through virtual methods so derived models can change how
		/// handlers are stored, while RaisePropertyChanged still reads PropertyChangedHandler.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged
		{
			add => this.AddPropertyChanged(value);
			remove => this.RemovePropertyChanged(value);
		}

		/// <summary>
		///   <para>Adds the specified PropertyChangedEventHandler method to the invocation list.</para>
		/// </summary>
		/// <param name="value">
		///   <para>The specified PropertyChangedEventHandler method.</para>
		/// </param>
		protected virtual void AddPropertyChanged(PropertyChangedEventHandler value)
		{
			this.PropertyChangedHandler += value;
		}

		/// <summary>
		///   <para>Removes the specified PropertyChangedEventHandler method from the invocation list.</para>
		/// </summary>
		/// <param name="value">
		///   <para>The specified PropertyChangedEventHandler method.</para>
		/// </param>
		protected virtual void RemovePropertyChanged(PropertyChangedEventHandler value)
		{
			this.PropertyChangedHandler -= value;
		}

		/// <summary>
		/// <para>Sets the specified property and raises the <see cref="E:GrapeCity.Viewer.Common.Model.ActiveModel.PropertyChanged" /> event.</para>
		/// </summary>
		/// <param name="propertyGetter">
		///   <para>An expression which returns the accessed property.</para>
		/// </param>
		/// <param name="holder">
		///   <para>A type-specific variable used to store the property value.</para>
		/// </param>
		/// <param name="value">
		///   <para>A new value for the property.</para>
		/// </param>
		/// <typeparam name="T">
		///   <para>The type of an argument.</para>
		/// </typeparam>
		protected void SetProperty<T>(Expression<Func<T>> propertyGetter, ref T holder, T value)
		{
			this.SetProperty(propertyGetter, ref holder, value, (Action<T>)null);
		}

		/// <summary>
		/// <para>Sets the specified property and raises the <see cref="E:GrapeCity.Viewer.Common.Model.ActiveModel.PropertyChanged" /> event.</para>
		/// </summary>
		/// <param name="propertyGetter">
		///   <para>An expression which returns the accessed property.</para>
		/// </param>
		/// <param name="holder">
		///   <para>A type-specific variable used to store the property value.</para>
		/// </param>
		/// <param name="value">
		///   <para>A new value for the property.</para>
		/// </param>
		/// <param name="onChangeAction">
		///   <para>The change action for the property.</para>
		/// </param>
		/// <typeparam name="T">
		///   <para>The type of an argument.</para>
		/// </typeparam>
		protected void SetProperty<T>(Expression<Func<T>> propertyGetter, ref T holder, T value, Action<T> onChangeAction)
		{
			// Equality goes through object.Equals, so value types are boxed and compared by their
			// Equals override, and two nulls count as equal; an unchanged value neither notifies
			// nor runs the follow-up action.
			if (object.Equals((object)value, (object)holder))
				return;
			holder = value;
			// Listeners are notified after the field is assigned, so a handler that reads the
			// property sees the new value; the follow-up action runs only after every listener has
			// returned.
			this.RaisePropertyChanged<T>(propertyGetter);
			if (onChangeAction == null)
				return;
			onChangeAction(value);
		}

		/// <summary>
		///   <para>Raises the <see cref="E:GrapeCity.Viewer.Common.Model.ActiveModel.PropertyChanged" /> event for the specified property.</para>
		/// </summary>
		/// <param name="propertyName">
		///   <para>The property name.</para>
		/// </param>
		protected void RaisePropertyChanged(string propertyName)
		{
			// Copying the delegate to a local first means a handler removed on another thread
			// between the null check and the call cannot leave a null to invoke.
			PropertyChangedEventHandler propertyChanged = this.PropertyChangedHandler;
			if (propertyChanged == null)
				return;
			propertyChanged((object)this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		///   <para>Raises the <see cref="E:GrapeCity.Viewer.Common.Model.ActiveModel.PropertyChanged" /> event for the specified property.</para>
		/// </summary>
		/// <param name="propertyGetter">
		///   <para>An expression which returns the accessed property.</para>
		/// </param>
		/// <typeparam name="T">
		///   <para>The type of an argument.</para>
		/// </typeparam>
		protected void RaisePropertyChanged<T>(Expression<Func<T>> propertyGetter)
		{
			// The body must be a bare member access such as () => Name; a converted or computed
			// expression is not a MemberExpression and makes this cast throw InvalidCastException.
			this.RaisePropertyChanged(((MemberExpression)propertyGetter.Body).Member.Name);
		}

		/// <summary>
		///   <para>Raises the CanExecuteChanged event for the specified command.</para>
		/// </summary>
		/// <param name="cmds">
		///   <para>An array of commands.</para>
		/// </param>
		protected static void UpdateCommandStatus(params IDelegateCommand[] cmds)
		{
			// Commands are refreshed in array order; a null entry throws NullReferenceException
			// and stops the remaining commands from being refreshed.
			Array.ForEach<IDelegateCommand>(cmds, (Action<IDelegateCommand>)(cmd => cmd.RaiseCanExecuteChanged()));
		}
	}
}
