/*
 * Turns an action into an IDisposable that runs the action, with a stored argument, on its first
 * Dispose only.
 */
using System;

namespace GrapeCity.QuaveRen
{
	internal sealed class DisposeAction<P> : IDisposable
	{
		private Action<P> _action;
		private readonly P _value;

		public DisposeAction()
		{
			_action = null;
		}

		public DisposeAction(Action<P> action, P parameter)
		{
			if (action == null)
				throw new ArgumentNullException("action");
			
			_action = action;
			_value = parameter;
		}

		public void Dispose()
		{
			if (_action != null)
			{
				_action(_value);
				// Cleared after the call, so later Dispose calls do nothing.
				_action = null;
			}
		}
	}

	static class DisposeAction
	{
		static public IDisposable Create(Action action)
		{
			return new DisposeAction<bool>(_ => action(), true);
		}

		/// <summary>
		/// Built with no action, so disposing it does nothing.
		/// </summary>
		static public IDisposable Empty = new DisposeAction<bool>();
	}
}
