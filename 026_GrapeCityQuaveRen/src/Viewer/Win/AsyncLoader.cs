using System;
using System.ComponentModel;
using System.Threading;
using GrapeCity.Viewer.Common;

namespace GrapeCity.QuaveRen.Viewer.Win
{
	/// <summary>
	/// Wraps and simplifies cancellation of a background activity
	/// with respect to any UI updates the background activity may perform.
	///
	/// Recognizes the fact that some activities must be performed to completion
	/// such that cancelling them and exiting would result in a memory leak
	/// and/or unusable state (unused DocumentSetup temp file, for example)
	///
	/// The user of this class must check for a pending cancellation whenever the UI is updated and exit
	/// normally if pending cancellation is true.
	/// </summary>
	internal class AsyncLoader: IDisposable
	{

	/// <summary>
	/// Holds one unsubscribe action per handler attached in DoAsync, so Dispose detaches the
	/// handlers of every worker this loader has started.
	/// </summary>
	readonly DisposablesCollection _disposablesCollection = new DisposablesCollection();
		BackgroundWorker? _worker; // BackgroundWorker reused so workItem delegate need not know its hosting thread
		Timer? _gracePeriodTimer;
		bool _pendingCancellation;
		int _gracePeriod; // in milliseconds
		Action? _gracefulShutdown; // called from UI thread 

		bool _disposed;

		/// <summary>
		/// loadAsync without a gracefulShutDown callback
		/// </summary>
		public void LoadAsync(Action work, Action<bool> finishedCallback, Action<Exception> exceptionHandler, int gracePeriodMs)
		{
			// A no-op shutdown is passed so that the non-null check on gracefulShutDown still
			// holds.
			LoadAsync(work, finishedCallback, exceptionHandler, gracePeriodMs, () => {/* noop */});
		}


		/// <summary>
		///  Loads and handles a task accordingly with its given params.
		/// </summary>
		/// <param name="work">background work possibly updating same UI as specified by finishedCallback
		/// the work is canceled whenever cancel is called
		///</param>
		/// <param name="finishedCallback">always called on the main thread when work finishes due to completion, of successful cancellation</param>
		/// <param name="exceptionHandler">invoked when work throws an exception</param>
		/// <param name="gracePeriodMs">how long to wat before considering cancelling</param>
		/// <param name="gracefulShutDown">called from UI thread to perform whatever shutdown the background work requires</param>
		public void LoadAsync(Action work, Action<bool> finishedCallback, Action<Exception> exceptionHandler, int gracePeriodMs, Action gracefulShutDown)
		{
			if (work == null)
				throw new ArgumentNullException(nameof(work));
			if (finishedCallback == null)
				throw new ArgumentNullException(nameof(finishedCallback));
			if (gracefulShutDown == null)
				throw new ArgumentNullException(nameof(gracefulShutDown));
			if (exceptionHandler == null)
				throw new ArgumentNullException(nameof(exceptionHandler));
			// The grace period becomes the due time of a one-shot timer, so it must be at least 1
			// ms.
			if (gracePeriodMs < 1)
				throw new ArgumentException("gracePeriod must be >= 1 ms");

			_gracePeriod = gracePeriodMs;
			_gracefulShutdown = gracefulShutDown;
			// Clears a cancellation flag left over from a previous run, which lets CancelAsync be
			// called again for this run.
			_pendingCancellation = false;

			DoAsync(work, finishedCallback, exceptionHandler);
		}

		private void DoAsync(Action work, Action<bool> finishedCallback, Action<Exception> exceptionHandler)
		{
			// Each call creates a new worker. Only the latest one is kept in _worker, so the grace
			// timer can cancel only the latest run.
			BackgroundWorker worker = new BackgroundWorker { WorkerSupportsCancellation = true };
			RunWorkerCompletedEventHandler runCallback = (_, e) =>
			{
				// Once disposed, completion is ignored, so neither callback touches the UI.
				if (_disposed)
					return;

				if (e.Error != null)
					exceptionHandler(e.Error);
				else
					finishedCallback(_pendingCancellation);

				_pendingCancellation = false;
			};
			worker.RunWorkerCompleted += runCallback;
			_disposablesCollection.Add(() => worker.RunWorkerCompleted -= runCallback);
			DoWorkEventHandler doCallback = (b, j) =>
			{
				// If cancellation was requested before the worker thread started, the work is
				// skipped entirely and finishedCallback later receives true.
				if (!_pendingCancellation)
					work();
			};
			worker.DoWork += doCallback;
			_disposablesCollection.Add(() => worker.DoWork -= doCallback);
			_worker = worker;
			_worker.RunWorkerAsync();
		}


		/// <summary>
		/// Adds a graceful cancel that starts the grace period.  
		/// When the grace period expires, the background operation is cancelled.
		/// </summary>
		public void CancelAsync()
		{
			// Only one cancellation per run is allowed. The completion callback clears the flag,
			// and a second call before that throws.
			if (_pendingCancellation)
				throw new InvalidOperationException("work already pending cancellation");

			_pendingCancellation = true;

			// trigger a graceful shutdown so the background work can cease
			_gracefulShutdown();

			// If the work has not exited close to the grace period expiration,
			// request the work be cancelled outright
			_gracePeriodTimer = new Timer(
				_ =>
				{
					// This runs on a thread-pool thread. If completion has already cleared the
					// flag, no cancel is requested. A period of -1 makes the timer fire only once.
					if (_pendingCancellation && _worker != null)
						_worker.CancelAsync();

					if (_gracePeriodTimer == null)
						return;
					_gracePeriodTimer.Dispose();
					_gracePeriodTimer = null;
				},
				null,
				_gracePeriod,
				-1);
		}

		public bool PendingCancellation => _pendingCancellation;

		public void Dispose()
		{
			// Set first so that a completion arriving during or after disposal is ignored.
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
