/*
 * Marks itself closed while an action runs and reopens afterwards, even if the action throws, so
 * ExecuteIfOpen skips actions started during another one.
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
			if (IsClosed)
				return;
			Execute(action);
		}
	}
}
