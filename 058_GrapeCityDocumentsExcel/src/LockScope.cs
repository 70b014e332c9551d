/*
 * Holds a formula engine's thread flag, and optionally its SyncRoot monitor lock, for a using
 * block; disposing releases the lock and resets the engine's thread state, once.
 */
using System;

#pragma warning disable
namespace GrapeCity.Documents.Excel
{
	internal sealed class LockScope : IDisposable
	{
		public LockScope(FormulaEngine engine, bool takeLock, bool threadFlag)
		{
			this.engine = engine;
			engine.SetThreadFlag(threadFlag);
			if (takeLock)
			{
				// lockTaken becomes true only if the lock is acquired, so Dispose exits only a
				// held lock.
				System.Threading.Monitor.Enter(engine.SyncRoot, ref this.lockTaken);
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			System.GC.SuppressFinalize(this);
		}
		private void Dispose(bool disposing)
		{
			// Later Dispose calls do nothing.
			if (this.disposed) return;
			if (this.lockTaken) System.Threading.Monitor.Exit(engine.SyncRoot);
			engine.ResetThread();
			this.disposed = true;
		}
		~LockScope()
		{
			this.Dispose(false);
		}

		private readonly FormulaEngine engine;
		private bool disposed;
		private readonly bool lockTaken;
	}
}
