namespace GrapeCity.QuaveRen
{
	using System;

	/// <summary>
	/// Represents logical "latch".
	/// </summary>
	public sealed class Latch
	{
		/// <summary>
		/// Gets value indicating whether latch is closed.
		/// </summary>
		public bool IsClosed { get; private set; }

		/// <summary>
		/// Executes specified action with the latch closed for the duration of action
		/// execution.
		/// </summary>
		/// <param name="action">Action to execute.</param>
		public void Execute(Action action)
		{
			// The latch is closed during the action so that ExecuteIfOpen calls made from inside
			// it are skipped.
			this.IsClosed = true;

			try
			{
				action();
			}
			finally
			{
				// Reopened even when the action throws, so one failure cannot leave later actions
				// blocked; a nested Execute also reopens it when the inner call ends.
				this.IsClosed = false;
			}
		}

		/// <summary>
		/// Executes specified action if the latch is not closed.
		/// </summary>
		/// <param name="action">Action to execute.</param>
		public void ExecuteIfOpen(Action action)
		{
			// Not thread-safe: the check and the closing are separate steps.
			if (this.IsClosed) return;

			this.Execute(action);
		}
	}
}
