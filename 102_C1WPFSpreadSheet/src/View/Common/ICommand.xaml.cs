using System;
using System.Windows.Input;

#if MVVM
namespace C1.WPF.SpreadSheet.View.Common
#else
namespace C1.WPF.SpreadSheet
#endif
{
	/// <summary>
	/// Command proxy.
	/// </summary>
	public class C1DelegateCommand : ICommand
	{
		private readonly Predicate<object> _canExecute;
		private readonly Action<object> _execute;

		/// <summary>
		/// Occurs when custom commands need to requery if they can execute
		/// </summary>
		public event EventHandler CanExecuteChanged;

		/// <summary>
		/// Initializes a new instance of the <see cref="C1DelegateCommand"/> class.
		/// Creates new command that can always execute.
		/// </summary>
		/// <param name="execute">The execution logic.</param>
		public C1DelegateCommand(Action<object> execute)
			: this(execute, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="C1DelegateCommand"/> class.
		/// </summary>
		/// <param name="execute">The execution logic.</param>
		/// <param name="canExecute">The execution status logic.</param>
		public C1DelegateCommand(Action<object> execute, Predicate<object> canExecute)
		{
			_execute = execute;
			_canExecute = canExecute;
		}

		/// <summary>
		/// Determines whether this <see cref="C1DelegateCommand"/> can execute with the specified parameter.
		/// </summary>
		/// <param name="parameter">Command parameter.</param>
		/// <returns>
		/// True if this command can be executed; otherwise, false.
		/// </returns>
		public bool CanExecute(object parameter)
		{
			if (_canExecute == null)
			{
				return true;
			}
			return _canExecute(parameter);
		}

		/// <summary>
		/// Executes the command by invoking the _execute delegate
		/// </summary>
		/// <param name="parameter">Command parameter.</param>
		public void Execute(object parameter)
		{
			_execute(parameter);
		}

		/// <summary>
		/// Raises the CanExecuteChanged event
		/// </summary>
		public void RaiseCanExecuteChanged()
		{
            var handler = CanExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
	}
}
