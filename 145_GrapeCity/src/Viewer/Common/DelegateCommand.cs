/*
 * Adapts delegates to the command pattern used by WPF-style bindings, through IDelegateCommand.
 * The generic class casts the untyped parameter to TParm before calling the stored action or
 * predicate, and a missing predicate counts as always executable. The non-generic subclass wraps
 * parameterless delegates and ignores the parameter. NullDelegateCommand never runs, is never
 * executable and never raises events.
 */
using System;

namespace GrapeCity.Viewer.Common
{
	public class DelegateCommand<TParm> : IDelegateCommand
	{
		private readonly Predicate<TParm> _canExecute;
		private readonly Action<TParm> _execute;

		public DelegateCommand(Action<TParm> executeAction, Predicate<TParm> canExecute)
		{
			if (executeAction == null)
			{
				// The action is required, but canExecute may be null.
				throw new ArgumentNullException("executeAction");
			}
			_execute = executeAction;
			_canExecute = canExecute;
		}

		public DelegateCommand(Action<TParm> executeAction) : this(executeAction, null)
		{
		}

		/// <summary>
		///   此处暴露给 WPF Command 调用，我们需要把参数进行类型转换后传递给待执行 Action
		///   <see cref="M:System.Windows.Input.ICommand.CanExecute(System.Object)" />
		/// </summary>
		public bool CanExecute(object parameter)
		{
			// The cast throws InvalidCastException if parameter is not a TParm. It also throws for
			// null when TParm is a non-nullable value type.
			return _canExecute == null || _canExecute((TParm) parameter);
		}

		/// <summary>
		///   此处暴露给 WPF Command 调用，我们需要把参数进行类型转换后传递给待执行 Action
		///   <see cref="M:System.Windows.Input.ICommand.Execute(System.Object)" />
		/// </summary>
		public void Execute(object parameter)
		{
			_execute((TParm) parameter);
		}

		/// <summary>
		/// Raised only through RaiseCanExecuteChanged; bound controls re-query CanExecute when it
		/// fires.
		/// </summary>
		public event EventHandler CanExecuteChanged;

		/// <summary>
		///   See <see cref="M:System.Windows.Input.ICommand.CanExecuteChanged" />
		/// </summary>
		protected virtual void OnCanExecuteChanged(EventArgs e)
		{
			// Copied to a local so a handler removed on another thread between the check and the
			// call cannot cause a null invocation.
			var handler = CanExecuteChanged;
			if (handler != null) handler(this, e);
		}

		/// <summary>
		///   在外部，我们可以让 <seealso cref="P:System.Windows.Input.ICommand.CanExecute" />
		///   的返回结果变成一个可变的值， 这样 WPF 每次调用 CanExecute() 判断 Command 是否可用时都会触发 CanExecute
		///   中委托的调用
		/// </summary>
		public void RaiseCanExecuteChanged()
		{
			OnCanExecuteChanged(EventArgs.Empty);
		}
	}

	public sealed class DelegateCommand : DelegateCommand<object>
	{
		/// <summary>
		/// One shared instance is enough because the class holds no state.
		/// </summary>
		public static readonly IDelegateCommand NullCommand = new NullDelegateCommand();

		/// <summary>
		///   一个没有参数的  DelegateCommand 构造函数
		/// </summary>
		public DelegateCommand(Action executeAction, Func<bool> canExecute) :
			base(o => executeAction(), o1 => canExecute())
		{
		}

		/// <summary>
		/// Passes no predicate, so CanExecute is always true for this command.
		/// </summary>
		public DelegateCommand(Action executeAction) : base(o => executeAction())
		{
		}
	}

	public sealed class NullDelegateCommand : IDelegateCommand
	{
		#region Implementation of ICommand

		public void Execute(object parameter)
		{
		}

		public bool CanExecute(object parameter)
		{
			// Always false, so controls bound to this command stay disabled.
			return false;
		}

		/// <summary>
		/// Subscriptions are dropped, since this command's state never changes.
		/// </summary>
		public event EventHandler CanExecuteChanged
		{
			add { }
			remove { }
		}

		#endregion

		#region Implementation of IDelegateCommand

		public void RaiseCanExecuteChanged()
		{
		}

		#endregion
	}
}
