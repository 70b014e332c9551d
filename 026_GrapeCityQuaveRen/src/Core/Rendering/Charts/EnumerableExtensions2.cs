using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Helpers for slicing a list and enumerating a sequence on a worker thread.
	/// </summary>
	internal static class EnumerableExtensions2
	{
		/// <summary>
		/// Yields at most count items from startIndex, stopping early at the end of the list; a
		/// start past the end yields nothing.
		/// </summary>
		public static IEnumerable<T> Range<T>(this IList<T> list, int startIndex, int count)
		{
			for (int index = startIndex; index < list.Count && index < startIndex + count; index++)
			{
				yield return list[index];
			}
		}

		/// <summary>
		/// IEnumerable wrapper for cancellation token (124's EnumerableExtension, another version of
		/// this class, holds it too)
		/// </summary>
		public static IEnumerable<T> WithCancellation<T>(this IEnumerable<T> items, CancellationToken token)
		{
			foreach (var item in items)
			{
				// The token is checked after the next item is fetched, so that fetch happens even once
				// cancelled; the sequence then ends quietly.
				if (token.IsCancellationRequested)
				{
					yield break;
				}

				yield return item;
			}
		}

		/// <summary>
		/// Runs src on a worker thread and yields its items as they arrive. The worker stops after
		/// the next item once the token is cancelled.
		/// </summary>
		public static IEnumerable<T> ForceInBackground<T>(this IEnumerable<T> src, CancellationToken cancelationToken)
		{
			ManualResetEvent stopEvent = new ManualResetEvent(false);
			ManualResetEvent readyEvent = new ManualResetEvent(false);
			Exception iteratorException = null;
			ConcurrentQueue<T> buffer = new ConcurrentQueue<T>();
			Thread thread = new Thread(new ParameterizedThreadStart(state =>
			{
				try
				{
					foreach (T item in src)
					{
						buffer.Enqueue(item);
						// Signals after each item so the consumer wakes as soon as anything is
						// queued.
						readyEvent.Set();
						if (cancelationToken.IsCancellationRequested)
						{
							break;
						}
					}
				}
				catch (Exception ex)
				{
					// The worker's exception is kept here and rethrown on the consumer's thread
					// once the loop ends.
					iteratorException = ex;
				}
				// Set on completion, failure and cancellation alike, so the consumer's loop always
				// ends.
				stopEvent.Set();
			}));
			try
			{
				thread.Start();
				WaitHandle[] waitHandles = new WaitHandle[]
				{
					readyEvent,
					stopEvent
				};
				// Index 0 means items are ready; a set stop event or the ten-minute timeout ends
				// the loop, and the timeout is reported rather than ending the items early.
				int waitResult;
				while ((waitResult = WaitHandle.WaitAny(waitHandles, 600000)) == 0)
				{
					T item;
					while (buffer.Count > 0 && buffer.TryDequeue(out item))
					{
						yield return item;
					}
					// Resetting after draining means an item queued after the drain is yielded on
					// the next wake, or by the last drain below once the worker has stopped.
					readyEvent.Reset();
				}
				if (waitResult == WaitHandle.WaitTimeout)
					throw new TimeoutException();
				T rest;
				while (buffer.Count > 0 && buffer.TryDequeue(out rest))
				{
					yield return rest;
				}
				if (iteratorException != null)
				{
					throw iteratorException;
				}
				thread.Join(600000);
				waitHandles = null;
			}
			finally
			{
				try
				{
					// Runs when the consumer stops early or the wait times out, so a worker still
					// running is aborted.
					if (thread.IsAlive)
					{
						thread.Abort();
					}
				}
				catch (PlatformNotSupportedException)
				{
				}
			}
		}
	}
}
