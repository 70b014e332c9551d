/*
 * IsClosed is true while Execute runs an action and is reset even if it throws; ExecuteIfOpen
 * skips actions requested meanwhile.
 */
using System;

namespace GrapeCity.QuaveRen
{
	public sealed class Latch
	{
		public bool IsClosed { get; private set; }

		public void Execute(Action action)
		{
			IsClosed = true;
			try
			{
				action();
			}
			finally
			{
				IsClosed = false;
			}
		}

		public void ExecuteIfOpen(Action action)
		{
			if (IsClosed) return;
			Execute(action);
		}
	}
}
