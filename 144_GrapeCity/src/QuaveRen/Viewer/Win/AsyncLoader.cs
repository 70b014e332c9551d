/*
 * Runs one work delegate on a BackgroundWorker and reports the outcome: finishedCallback receives
 * whether cancellation was requested, and exceptionHandler receives any exception the work threw.
 * CancelAsync sets a flag that skips work not yet started, calls the graceful-shutdown action, and
 * asks the worker to cancel after the grace period. Dispose removes the event handlers and
 * suppresses later completion callbacks.
 */
using System;
using System.ComponentModel;
using System.Threading;
using GrapeCity.Viewer.Common;

namespace GrapeCity.QuaveRen.Viewer.Win
{
	internal class AsyncLoader : IDisposable
	{
		private BackgroundWorker _worker;
		private Timer _gracePeriodTimer;
		private bool _pendingCancellation;
		private int _gracePeriod;
		private Action _gracefulShutdown;
		private bool _disposed;

		private readonly DisposablesCollection _disposablesCollection = new DisposablesCollection();

		public void LoadAsync(Action work, Action<bool> finishedCallback, Action<Exception> exceptionHandler, int gracePeriodMs)
		{
			LoadAsync(work, finishedCallback, exceptionHandler, gracePeriodMs, () => { });
		}

		public void LoadAsync(Action work, Action<bool> finishedCallback, Action<Exception> exceptionHandler, int gracePeriodMs, Action gracefulShutDown)
		{
			if (work == null) throw new ArgumentNullException("work");
			if (finishedCallback == null) throw new ArgumentNullException("finishedCallback");
			if (gracefulShutDown == null) throw new ArgumentNullException("gracefulShutDown");
			if (exceptionHandler == null) throw new ArgumentNullException("exceptionHandler");
			if (gracePeriodMs < 1) throw new ArgumentException("gracePeriod must be >= 1 ms");

			_gracePeriod = gracePeriodMs;
			_gracefulShutdown = gracefulShutDown;
			_pendingCancellation = false;
			DoAsync(work, finishedCallback, exceptionHandler);
		}

		private void DoAsync(Action work, Action<bool> finishedCallback, Action<Exception> exceptionHandler)
		{
			var worker = new BackgroundWorker();
			worker.WorkerSupportsCancellation = true;

			RunWorkerCompletedEventHandler runCallback = (_, e) =>
			{
				// After Dispose, neither callback runs for a load that completes later.
				if (_disposed)
				{
					return;
				}

				// An exception thrown by the work arrives in e.Error; otherwise finishedCallback
				// receives _pendingCancellation, and the flag is then reset for the next load.
				if (e.Error != null)
				{
					exceptionHandler(e.Error);
				}
				else finishedCallback(_pendingCancellation);

				_pendingCancellation = false;
			};
			worker.RunWorkerCompleted += runCallback;
			_disposablesCollection.Add(() => worker.RunWorkerCompleted -= runCallback);
			DoWorkEventHandler doCallback = (sender, e) =>
			{
				// Work that has not yet begun when cancellation is requested is skipped entirely.
				if (!_pendingCancellation)
				{
					work();
				}
			};
			worker.DoWork += doCallback;
			_disposablesCollection.Add(() => worker.DoWork -= doCallback);
			_worker = worker;
			_worker.RunWorkerAsync();
		}

		public void CancelAsync()
		{
			// Calling again while a cancellation is pending throws; the flag is cleared only by
			// the completion callback.
			if (_pendingCancellation)
			{
				throw new InvalidOperationException("work already pending cancellation");
			}

			_pendingCancellation = true;
			_gracefulShutdown();
			// This is a one-shot timer: it fires once after _gracePeriod ms, since
			// Timeout.Infinite disables repeats. It requests worker cancellation if that is still
			// pending, then disposes itself.
			_gracePeriodTimer = new Timer(_ =>
			{
				if (_pendingCancellation && _worker != null) _worker.CancelAsync();

				if (_gracePeriodTimer != null)
				{
					_gracePeriodTimer.Dispose();
					_gracePeriodTimer = null;
				}
			}, null, _gracePeriod, Timeout.Infinite);
		}

		public bool PendingCancellation
		{
			get { return _pendingCancellation; }
		}

		public void Dispose()
		{
			_disposed = true;
			if (_gracePeriodTimer != null)
			{
				_gracePeriodTimer.Dispose();
				_gracePeriodTimer = null;
			}

			if (_worker != null)
			{
				_worker.Dispose();
				_worker = null;
			}

			_disposablesCollection.Dispose();
		}
	}
}
