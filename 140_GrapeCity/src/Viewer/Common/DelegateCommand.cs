using System;
using System.Threading;

namespace GrapeCity.Viewer.Common
{
	/// <summary>
	/// Defines a command that does nothing and can never be executed.
	/// </summary>
	public sealed class NullDelegateCommand : IDelegateCommand
	{
		///<see cref="ICommand"/>
		public void Execute(object parameter)
		{
		}

		///<see cref="ICommand"/>
		public bool CanExecute(object parameter)
		{
			return false;
		}

		///<see cref="ICommand"/>
		public event EventHandler CanExecuteChanged
		{
			// Subscriptions are discarded because the state never changes, so no handler is held
			// or ever raised.
			add { }
			remove { }
		}

		///<see cref="ICommand"/>
		public void RaiseCanExecuteChanged()
		{
		}
	}

	/// <summary>
	/// A command whose sole purpose is to relay its functionality to other objects by invoking delegates. 
	/// The default return value for the CanExecute method is 'true'.<br></br> 
	/// This class allows you to accept command parameters in the Execute and CanExecute callback methods.
	/// </summary>
	/// <typeparam name="TParm">Input command parameter</typeparam>
	public class DelegateCommand<TParm> : IDelegateCommand
	{
		private readonly Predicate<TParm> _canExecute;
		private readonly Action<TParm> _execute;

		/// <summary>
		/// Initializes a new instance of <see cref="DelegateCommand{T}"/>
		/// </summary>
		/// <param name="executeAction"><see cref="Action{T}"/> that will execute</param>
		/// <param name="canExecute"><see cref="Predicate{T}"/> that checks if execute action can execute</param>
		public DelegateCommand(Action<TParm> executeAction, Predicate<TParm> canExecute)
		{
			// Only the execute delegate is required; a null canExecute means "always allowed".
			if (executeAction == null)
			{
				throw new ArgumentNullException("executeAction");
			}

			_execute = executeAction;
			_canExecute = canExecute;
		}

		/// <summary>
		/// Initializes a new instance of <see cref="DelegateCommand{T}"/>
		/// </summary>
		/// <param name="executeAction"><see cref="Action{T}"/> that will execute</param>
		public DelegateCommand(Action<TParm> executeAction) : this(executeAction, null)
		{
		}

		///<see cref="ICommand"/>
		public bool CanExecute(object parameter)
		{
			// With no predicate the command is always executable. The cast throws
			// InvalidCastException for a parameter of another type, and NullReferenceException for
			// null when TParm is a non-nullable value type.
			return _canExecute == null || _canExecute((TParm)parameter);
		}

		///<see cref="ICommand"/>
		public void Execute(object parameter)
		{
			_execute((TParm)parameter);
		}

		private EventHandler _canExecuteChanged;

		///<see cref="ICommand"/>
		public event EventHandler CanExecuteChanged
		{
			add
			{
				EventHandler canExecuteChanged = _canExecuteChanged;
				EventHandler eventHandler;
				do
				{
					eventHandler = canExecuteChanged;
					// Lock-free subscribe: retry until no other thread has replaced the handler
					// list between the read and the swap, so concurrent adds are never lost.
					canExecuteChanged = Interlocked.CompareExchange(ref _canExecuteChanged, (EventHandler)Delegate.Combine(eventHandler, value), eventHandler);
				} while (canExecuteChanged != eventHandler);
			}
			remove
			{
				EventHandler canExecuteChanged = _canExecuteChanged;
				EventHandler eventHandler;
				do
				{
					eventHandler = canExecuteChanged;
					// Same retry loop for removal; removing a handler that was never added leaves
					// the list unchanged.
					canExecuteChanged = Interlocked.CompareExchange(ref _canExecuteChanged, (EventHandler)Delegate.Remove(eventHandler, value), eventHandler);
				} while (canExecuteChanged != eventHandler);
			}
		}

		///<summary>
		/// Raises <see cref="CanExecuteChanged"/> event
		///</summary>
		///<param name="e">Event data</param>
		protected virtual void OnCanExecuteChanged(EventArgs e)
		{
			// Copy the field first so a handler removed on another thread cannot turn it null
			// between the check and the call.
			var handler = _canExecuteChanged;

			handler?.Invoke(this, e);
		}

		///<see cref="ICommand"/>
		public void RaiseCanExecuteChanged()
		{
			OnCanExecuteChanged(EventArgs.Empty);
		}
	}
}
