/*
 * Stores an action and its argument, and runs the action when disposed, so a using block runs it
 * on exit, even when an exception leaves the block.
 */
using System;

namespace GrapeCity.QuaveRen.Core.Document.CanvasSerialization
{
#pragma warning disable 1591

	internal sealed class ActionScope<T0> : IDisposable
	{
		private readonly Action<T0> _action;
		private readonly T0 _parameter;
		
		public ActionScope(Action<T0> action, T0 parameter)
		{
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}

			this._action = action;
			this._parameter = parameter;
		}

		public void Dispose()
		{
			// Each Dispose call runs the action again; nothing stops repeated calls.
			this._action(this._parameter);
		}
	}

#pragma warning restore 1591
}
